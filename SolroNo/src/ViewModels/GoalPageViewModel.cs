/*
 * Shows one goal's details, loaded by the number passed in navigation parameters, and lets the
 * user save that goal. It also reports the visit, whose answer can mark the goal as certified. On
 * a new navigation, LoadGoal sets GoalNumber before its first await, so the visit call that
 * follows already sees the new number. SaveGoal either opens the saved-ideas page for a goal that
 * is already saved, or saves it, or sends a logged-out user to the profile page. isCertified is
 * handed back to the previous page through CanNavigate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Core;
using SolroNo.Core.Command;
using SolroNo.Resources;
using SolroNo.Extensions;
using SolroNo.Models;
using SolroNo.Services;
using SolroNo.Core.Constants;
using Goal = SolroNo.Models.Goal;

namespace SolroNo.ViewModels
{
    /// <summary>
    /// IConfirmNavigation is the synchronous form, so Prism calls CanNavigate before this page is
    /// left.
    /// </summary>
    public class GoalPageViewModel : ViewModelBase, IConfirmNavigation
    {
        private readonly IGoalService goalService;
        private readonly IToastService toastService;
        private readonly IAuthService authService;
        private readonly IAccountService accountService;
        private readonly ILogService logService;
        /// <summary>
        /// Becomes true only when VisitGoal succeeds and returns true, and nothing sets it back to
        /// false.
        /// </summary>
        private bool isCertified;
        private int goalNumber;
        private string heading;
        private string subHeading;
        private string overview;
        private bool isHelpful;
        private bool fromFavorites;
        private List<Goal.Target> targets;
        private List<Goal.Fact> facts;
        private DelegateCommand saveGoalCommand;

        public GoalPageViewModel(
            INavigationService navigationService,
            IGoalService goalService,
            IToastService toastService,
            IAuthService authService,
            IAccountService accountService,
            ILogService logService)
            : base(navigationService)
        {
            this.goalService = goalService;
            this.toastService = toastService;
            this.authService = authService;
            this.accountService = accountService;
            this.logService = logService;

            SaveGoalCommand = new DelegateCommand(SaveGoal);
        }

        /// <summary>
        /// An async void override, so Prism does not wait for the visit call to finish before the
        /// page appears.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            var navigationMode = parameters.GetNavigationMode();

            if (parameters.ContainsKey("fromFavorites"))
            {
                FromFavorites = (bool) parameters["fromFavorites"];
            }

            if (parameters.ContainsKey("goalNumber"))
            {
                var number = (int) parameters["goalNumber"];
                // LoadGoal is async void and is not awaited. Its synchronous start still assigns
                // GoalNumber before the VisitGoal call below reads it.
                LoadGoal(number);

                // The log call is not awaited, so page setup never waits on it.
                logService.Log(LogType.Goal, number)
                    .FireAndForget();
            }

            // Only a fresh navigation reports the visit, so returning to this page from a page
            // above it does not report the visit again.
            if (navigationMode == NavigationMode.New)
            {
                var response = await goalService.VisitGoal(new VisitGoalCommand
                {
                    GoalIds = new long[] {GoalNumber}
                });

                // Data is a bool. Only a successful true answer is stored, so a failure or a false
                // answer leaves isCertified as it was.
                if (response.IsSuccess && response.Data)
                {
                    isCertified = response.Data;
                }
            }
        }

        /// <summary>
        /// Mirrors GoalListPageViewModel.CanNavigateAsync: it adds the flag only on Back and only
        /// when it is true, and it always allows leaving.
        /// </summary>
        public bool CanNavigate(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back && isCertified)
            {
                parameters.Add("isCertified", isCertified);
            }

            return true;
        }

        private async void SaveGoal()
        {
            // Ignores taps while a save is in progress. The finally block clears the flag on every
            // exit path, including the early return and any exception.
            if (SaveGoalCommand.IsActive)
            {
                return;
            }

            try
            {
                SaveGoalCommand.IsActive = true;

                var isLoggedIn = await authService.IsLoggedIn();

                if (isLoggedIn)
                {
                    // A goal that is already saved is not saved again; the tap opens the
                    // saved-ideas page for it instead.
                    if (IsHelpful)
                    {
                        var navParams = new ParameterBuilder()
                            .Add("goalNumber", GoalNumber)
                            .Build();

                        await NavigationService.NavigateAsync("MyIdeaBankPage", navParams);
                        return;
                    }

                    var response = await RespondWithLoader(() =>
                        goalService.SaveGoal(new IdCommand {Id = GoalNumber}));

                    // The goal and the favorites are both requested again whether or not the save
                    // succeeded.
                    await goalService.GetGoalByNumber(GoalNumber, true);
                    await accountService.GetFavorites(true);

                    if (response.IsSuccess)
                    {
                        // IsHelpful is flipped only on success, so a failed save leaves the button
                        // in its unsaved state.
                        IsHelpful = true;

                        RefreshGoal();
                    }
                }
                else
                {
                    // After logging in, the profile page gets the message to show, the goal as a
                    // long, and the page to continue to.
                    var navParams = new ParameterBuilder()
                        .Add("profileText", "To save this goal you need to log in")
                        .Add("goalId", Convert.ToInt64(GoalNumber))
                        .Add("page", "MyIdeaBankPage")
                        .Build();

                    await NavigationService.NavigateAsync("ProfilePage", navParams);
                }
            }
            finally
            {
                SaveGoalCommand.IsActive = false;
            }
        }

        /// <summary>
        /// The task is not awaited or kept, so its result and any exception are not observed here.
        /// </summary>
        private void RefreshGoal()
        {
            // The user isn't waiting on this, so let's do it in a background thread
            Task.Run(() =>
            {
                goalService.GetGoalByNumber(GoalNumber, true);
            });
        }

        /// <summary>
        /// On failure it shows a toast and returns, leaving the previously shown heading, lists and
        /// IsHelpful unchanged. GoalNumber has still been updated by then.
        /// </summary>
        private async void LoadGoal(int goalNumber)
        {
            GoalNumber = goalNumber;

            var result = await goalService.GetGoalByNumber(goalNumber, false);

            if (!result.IsSuccess)
            {
                toastService.Show(Strings.SomethingWentWrong);
                return;
            }

            var goal = result.Data;

            Heading = goal.Title;
            SubHeading = goal.Subtitle;
            Overview = goal.Overview;
            Targets = goal.TargetList;
            Facts = goal.FactList;
            // IsFavorite drives IsHelpful, which decides whether SaveGoal saves the goal or opens
            // the saved-ideas page.
            IsHelpful = goal.IsFavorite;
        }

        public int GoalNumber
        {
            get => goalNumber;
            set
            {
                if (GoalNumber == value)
                {
                    return;
                }

                goalNumber = value;
                OnPropertyChanged();
            }
        }

        public string Heading
        {
            get => heading;
            set
            {
                // Ordinal comparison treats two nulls as equal, so clearing an empty heading
                // raises no notification.
                if (string.Equals(Heading, value, StringComparison.Ordinal))
                {
                    return;
                }

                heading = value;
                OnPropertyChanged();
            }
        }

        public string SubHeading
        {
            get => subHeading;
            set
            {
                if (string.Equals(SubHeading, value, StringComparison.Ordinal))
                {
                    return;
                }

                subHeading = value;
                OnPropertyChanged();
            }
        }

        public string Overview
        {
            get => overview;
            set
            {
                if (string.Equals(Overview, value, StringComparison.Ordinal))
                {
                    return;
                }

                overview = value;
                OnPropertyChanged();
            }
        }
        
        public bool IsHelpful
        {
            get => isHelpful;
            set
            {
                if (isHelpful == value)
                {
                    return;
                }

                isHelpful = value;
                OnPropertyChanged();
            }
        }
        
        public bool FromFavorites
        {
            get => fromFavorites;
            set
            {
                if (fromFavorites == value)
                {
                    return;
                }

                fromFavorites = value;
                OnPropertyChanged();
            }
        }

        public List<Goal.Target> Targets
        {
            get => targets;
            set
            {
                if (Equals(Targets, value))
                {
                    return;
                }

                targets = value;
                OnPropertyChanged();
            }
        }
        public List<Goal.Fact> Facts
        {
            get => facts;
            set
            {
                if (Equals(Facts, value))
                {
                    return;
                }

                facts = value;
                OnPropertyChanged();
            }
        }
        
        public DelegateCommand SaveGoalCommand
        {
            get => saveGoalCommand;
            set
            {
                if (Equals(saveGoalCommand, value))
                {
                    return;
                }

                saveGoalCommand = value;
                OnPropertyChanged();
            }
        }
    }
}
