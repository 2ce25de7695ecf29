/*
 * Drives the detail page for one case passed in as "case": it prepares the goal list for display,
 * logs the visit, and lets the user save the case or open a goal. On leaving backwards it may also
 * ask whether the goal is helpful. The incoming Case object is changed in place, with its MainGoal
 * put in front of Goals, so originalGoals keeps the earlier array and puts it back before a back
 * navigation. Flags gathered while the page is open (hasSaved, hasChanged, isCasesVisited and the
 * helpful flag) are written into the outgoing navigation parameters by CanNavigateAsync, and the
 * previous page reads them there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SolroNo.Extensions;
using SolroNo.Core.Command;
using SolroNo.Models;
using SolroNo.Services;
using SolroNo.Core.Constants;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;

namespace SolroNo.ViewModels
{
    public class CasePageViewModel : ViewModelBase, IConfirmNavigationAsync
    {
        /// <summary>
        /// Display item for one goal of the case; IsPrimary marks entries equal to the case's
        /// MainGoal.
        /// </summary>
        public class GoalsWrapper
        {
            public int GoalId { get; set; }
            public bool IsPrimary { get; set; }
        }

        private readonly ICaseService caseService;
        private readonly IToastService toastService;
        private readonly IAuthService authService;
        private readonly IPageDialogService dialogService;
        private readonly IGoalService goalService;
        private readonly IPopupDialogService popupDialogService;
        private readonly IAccountService accountService;
        private readonly ILogService logService;

        private Case currentCase;
        private DelegateCommand goToHomePageCommand;
        private DelegateCommand saveCaseCommand;
        private DelegateCommand<object> goToGoalCommand;
        private bool hasSaved;
        /// <summary>
        /// The Goals array as received, before the main goal is put in front; restoring it leaves
        /// that field of the shared Case object as it arrived.
        /// </summary>
        private int[] originalGoals;
        private bool isCertified;
        /// <summary>
        /// Set from a "goBack" parameter; when true, CanNavigateAsync skips the helpful question
        /// and the hasSaved, isCertified and isHelpful parameters.
        /// </summary>
        private bool hasAsked;
        /// <summary>
        /// Set once a visit has been logged or the goal flagged as helpful, and reported as
        /// "hasChanged" so the list page refreshes.
        /// </summary>
        private bool hasChanged;
        private bool isCasesVisited;
        private GoalsWrapper[] goals;
        private bool fromFavorites;

        public Case CurrentCase
        {
            get { return currentCase; }
            private set
            {
                if (Equals(currentCase, value))
                {
                    return;
                }

                currentCase = value;
                OnPropertyChanged(nameof(CurrentCase));
            }
        }

        public DelegateCommand GoToHomePageCommand
        {
            get { return goToHomePageCommand; }
            set
            {
                if (Equals(goToHomePageCommand, value))
                {
                    return;
                }

                goToHomePageCommand = value;
                OnPropertyChanged(nameof(GoToHomePageCommand));
            }
        }

        public DelegateCommand SaveCaseCommand
        {
            get { return saveCaseCommand; }
            set
            {
                if (Equals(saveCaseCommand, value))
                {
                    return;
                }

                saveCaseCommand = value;
                OnPropertyChanged(nameof(SaveCaseCommand));
            }
        }


        public DelegateCommand<object> GoToGoalCommand
        {
            get { return goToGoalCommand; }
            set
            {
                if (Equals(GoToGoalCommand, value))
                {
                    return;
                }

                goToGoalCommand = value;
                OnPropertyChanged(nameof(GoToGoalCommand));
            }
        }

        public GoalsWrapper[] Goals
        {
            get { return goals; }
            set
            {
                if (Equals(Goals, value))
                {
                    return;
                }

                goals = value;
                OnPropertyChanged(nameof(Goals));
            }
        }

        public bool FromFavorites
        {
            get { return fromFavorites; }
            set
            {
                if (fromFavorites == value)
                {
                    return;
                }

                fromFavorites = value;
                OnPropertyChanged(nameof(FromFavorites));
            }
        }

        public CasePageViewModel(INavigationService navigationService,
            ICaseService caseService,
            IToastService toastService,
            IAuthService authService,
            IGoalService goalService,
            IPageDialogService dialogService,
            IPopupDialogService popupDialogService,
            IAccountService accountService,
             ILogService logService)
            : base(navigationService)
        {
            this.caseService = caseService;
            this.toastService = toastService;
            this.authService = authService;
            this.dialogService = dialogService;
            this.goalService = goalService;
            this.popupDialogService = popupDialogService;
            this.accountService = accountService;
            this.logService = logService;

            GoToHomePageCommand = new DelegateCommand(GoToHomePage);
            SaveCaseCommand = new DelegateCommand(SaveCase);
            GoToGoalCommand = new DelegateCommand<object>(GoToGoal);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            var mode = parameters.GetNavigationMode();
            if (mode == NavigationMode.New)
            {
                if (parameters.ContainsKey("case"))
                {
                    var @case = (Case)parameters["case"];

                    // Example: MainGoal 4 and Goals {7, 9} become {4, 7, 9}, giving three wrappers
                    // with only the one for 4 marked primary. If MainGoal also appears in Goals,
                    // each matching wrapper is marked, because the loop checks every entry.
                    originalGoals = @case.Goals;
                    var finalGoals = new List<int>(@case.Goals);
                    finalGoals.Insert(0, @case.MainGoal);
                    @case.Goals = finalGoals.ToArray();
                    this.Goals = @case.Goals.Select(e => new GoalsWrapper()
                    {
                        GoalId = e,
                    })
                    .ToArray();
                    foreach (var goal in this.Goals)
                    {
                        if (goal.GoalId == @case.MainGoal)
                        {
                            goal.IsPrimary = true;
                        }
                    }

                    CurrentCase = @case;
                    // The favorite state shown here starts from IsFlagged and is then changed
                    // locally by SaveCase.
                    CurrentCase.IsFavorite = CurrentCase.IsFlagged;
                    // Not awaited; the log call runs while navigation goes on.
                    logService.Log(LogType.Case, @case.Id).FireAndForget();
                }

                if (parameters.ContainsKey("fromFavorites"))
                {
                    FromFavorites = (bool)parameters["fromFavorites"];
                }
            }

            // Read on every navigation mode, so a returning page can set it; it is forwarded back
            // only when true.
            if (parameters.ContainsKey("isCertified"))
            {
                this.isCertified = (bool)parameters["isCertified"];
            }

            if (parameters.ContainsKey("isHelpful"))
            {
                // Reads CurrentCase, so a "isHelpful" parameter is only safe once a case has been
                // set on a New navigation.
                // A page that only passes its own unset flag (MyIdeaBankPage) must not clear it.
                this.CurrentCase.IsGoalFlaggedAsHelpful |= (bool)parameters["isHelpful"];
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The visit is logged only for unread cases. hasChanged is set whatever the response,
            // while isCasesVisited is set only when the response Data is true.
            if (!CurrentCase.IsRead)
            {
                await Task.Run(async () =>
                {
                    var caseVisitResponse = await caseService.LogCaseV2(new FlagCaseCommand { CaseId = this.CurrentCase.Id });
                    if (caseVisitResponse.Data == true)
                    {
                        isCasesVisited = true;
                    }

                    hasChanged = true;
                });
            }

            var mode = parameters.GetNavigationMode();
            if (mode == NavigationMode.Back && parameters.ContainsKey("goBack"))
            {
                // The flag is set before GoBackAsync because that call runs CanNavigateAsync,
                // which checks hasAsked.
                this.hasAsked = (bool)parameters["goBack"];
                // Undoes the main-goal insert here too, as the question that would undo it is skipped.
                this.CurrentCase.Goals = originalGoals;
                await NavigationService.GoBackAsync();

            }
        }

        /// <summary>
        /// Restores the original Goals first, so the array is back on every return path. The prompt
        /// is skipped when the goal is already flagged, the user is not logged in, the case was
        /// already read, or the page was opened from favorites. Every path returns true, so callers
        /// get no decision from the result.
        /// </summary>
        private async Task<bool> AskIfCaseIsHelpful()
        {
            this.CurrentCase.Goals = originalGoals;

            // Already flagged as helpful
            if (CurrentCase.IsGoalFlaggedAsHelpful)
            {
                return true;
            }

            if (!await authService.IsLoggedIn())
            {
                return true;
            }

            if (CurrentCase.IsRead)
            {
                return true;
            }

            if (FromFavorites == true)
            {
                return true;
            }

            var result = await popupDialogService.ConfirmAsync(
                    "Confirmation",
                    "Could this goal create opportunities for your business?");
            // Only a yes flags the goal and marks hasChanged; a no leaves everything as it was.
            if (result)
            {
                await ShowLoader();
                await FlagCurrentCaseAsHelpful();
                await HideLoader();
                hasChanged = true;
            }
            return true;
        }

        /// <summary>
        /// Flags the case's MainGoal, not the case itself. Favorites are reloaded only after
        /// success, while goals are reloaded either way.
        /// </summary>
        private async Task FlagCurrentCaseAsHelpful()
        {
            var response = await goalService.FlagAsHelpful(new HelpfulGoalCommand() { GoalId = CurrentCase.MainGoal });

            if (response.IsSuccess)
            {
                CurrentCase.IsGoalFlaggedAsHelpful = true;
                await accountService.GetFavorites(true);
            }

            await goalService.GetGoals(true);
        }
        /// <summary>
        /// Always returns true, so navigation is never cancelled; the method only adds parameters.
        /// isCasesVisited and hasChanged are added on every mode, and the rest only on a back
        /// navigation not already answered through "goBack". The helpful question is awaited before
        /// "isHelpful" is added, so that parameter carries the answer.
        /// </summary>
        public async Task<bool> CanNavigateAsync(INavigationParameters parameters)
        {
            var mode = parameters.GetNavigationMode();

            if (isCasesVisited)
            {
                parameters.Add("isCasesVisited", true);
            }

            if (mode == NavigationMode.Back && !hasAsked)
            {
                parameters.Add("hasSaved", hasSaved);

                if (isCertified)
                {
                    parameters.Add("isCertified", isCertified);
                }

                await AskIfCaseIsHelpful();
                parameters.Add("isHelpful", this.CurrentCase.IsGoalFlaggedAsHelpful);
            }
            parameters.Add("hasChanged", hasChanged);
            return true;
        }

        private async void GoToGoal(object commandParameter)
        {
            if (GoToGoalCommand.IsActive)
            {
                return;
            }

            GoToGoalCommand.IsActive = true;
            // The command parameter must be a boxed int; any other type throws here.
            var goalNumber = (int)commandParameter;
            var parameters = new ParameterBuilder()
                             .Add("goalNumber", goalNumber)
                             .Add("fromFavorites", this.FromFavorites)
                             .Build();

            await NavigationService.NavigateAsync("GoalPage", parameters);
            GoToGoalCommand.IsActive = false;
        }

        /// <summary>
        /// IsActive guards against double taps. When logged in, a case already marked favorite
        /// opens MyIdeaBankPage instead of being saved again. Otherwise the case is saved,
        /// favorites and the case list are reloaded with true, and hasSaved is set so the list page
        /// refreshes on return. Logged-out users go to ProfilePage with the case id and the page to
        /// continue to.
        /// </summary>
        private async void SaveCase()
        {
            if (SaveCaseCommand.IsActive)
            {
                return;
            }

            SaveCaseCommand.IsActive = true;
            if (await authService.IsLoggedIn())
            {
                if (this.CurrentCase.IsFavorite)
                {
                    var parameters = new ParameterBuilder()
                                    .Add("currentCase", CurrentCase)
                                    .Build();

                    await NavigationService.NavigateAsync("MyIdeaBankPage", parameters);
                    SaveCaseCommand.IsActive = false;
                }
                else
                {
                    await ShowLoader();
                    var response = await caseService.SaveCase(new FlagCaseCommand() { CaseId = this.CurrentCase.Id });
                    if (response.IsSuccess)
                    {
                        await accountService.GetFavorites(true);
                        await caseService.GetCaseList(true);
                        CurrentCase.IsFavorite = true;
                        hasSaved = true;
                    }

                    await HideLoader();
                }
            }
            else
            {
                var parameters = new ParameterBuilder()
                                .Add("profileText", "To save this case you need to log in")
                                .Add("caseId", CurrentCase.Id)
                                .Add("page", $"MyIdeaBankPage")
                                .Build();

                await NavigationService.NavigateAsync("ProfilePage", parameters);
            }

            SaveCaseCommand.IsActive = false;
        }



        /// <summary>
        /// Guarded by IsActive like the other commands; it hands the current case to HomePage.
        /// </summary>
        private async void GoToHomePage()
        {
            if (GoToHomePageCommand.IsActive)
            {
                return;
            }

            GoToHomePageCommand.IsActive = true;

            var parameters = new ParameterBuilder()
                             .Add("currentCase", CurrentCase)
                             .Build();

            await NavigationService.NavigateAsync("HomePage", parameters);
            GoToHomePageCommand.IsActive = false;
        }
    }
}
