/*
 * Backs a dashboard screen that lists cases and routes the user to the other parts of the app. On
 * a fresh navigation it shows the case list first, then reloads the quiz set, cases, maturity
 * areas and dilemma subjects, and reads user flags. On back navigation it reads keys returned by
 * other pages to refresh, re-filter or reload user details. CaseList, the busy flags and every
 * command are bindable properties that raise change notifications. Each navigation command uses
 * its IsActive flag as a re-entry guard, and the session-expiry handler is attached in the
 * constructor and detached in Destroy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Views;
using Prism.Services;

namespace SolroNo.ViewModels
{
    public class DashboardPageViewModel : ViewModelBase
    {
        readonly ICaseService caseService;
        readonly IAuthService authService;
        readonly IAccountService accountService;
        readonly IQuizService quizService;
        readonly ISessionService sessionService;
        readonly IToastService toastService;
        readonly IMaturityService maturityService;
        readonly IDilemmaService dilemmaService;
        readonly IDeviceService deviceService;
        /// <summary>
        /// Goal selection last returned under the "filters" key, or null until one arrives. Refresh
        /// re-applies it, and ShowFilter sends it back out as "oldList".
        /// </summary>
        IEnumerable<Goal> filters;
        /// <summary>
        /// Backing field for CaseList. It stays null until a successful case list request assigns
        /// it.
        /// </summary>
        List<Case> _caseList;
        DelegateCommand _goToProfileCommand;
        DelegateCommand _goToFavoritesCommand;
        DelegateCommand _showFilterCommand;
        DelegateCommand<Case> _caseTappedCommand;
        DelegateCommand _goToQuizPageCommand;
        DelegateCommand _refreshCommand;
        DelegateCommand _goToCompletionPageCommand;
        DelegateCommand _goToGoalListPageCommand;
        DelegateCommand _goToCasesVisitedCommand;
        DelegateCommand _goToCaseListCommand;
        DelegateCommand _goToDilemmaStartPageCommand;
        DelegateCommand _goToMaturityStartPageCommand;
        bool _isLoading;
        bool _hasQuizTaken;
        bool _isRefreshing;
        bool _isCertified;
        bool _isCasesVisited;

        public DashboardPageViewModel(INavigationService navigationService,
                                     ICaseService caseService,
                                     IAuthService authService,
                                     IAccountService accountService,
                                     IQuizService quizService,
                                     ISessionService sessionService,
                                     IToastService toastService,
                                     IMaturityService maturityService,
                                     IDilemmaService dilemmaService,
                                     IDeviceService deviceService) : base(navigationService)
        {
            this.caseService = caseService;
            this.authService = authService;
            this.accountService = accountService;
            this.quizService = quizService;
            this.sessionService = sessionService;
            this.toastService = toastService;
            this.maturityService = maturityService;
            this.dilemmaService = dilemmaService;
            this.deviceService = deviceService;

            // Each command is created once here and bound by the view. The public setters exist,
            // but nothing in this class replaces a command afterwards.
            GoToProfileCommand = new DelegateCommand(GoToProfile);
            GoToFavoritesCommand = new DelegateCommand(GoToFavorites);
            CaseTappedCommand = new DelegateCommand<Case>(CaseTapped);
            GoToQuizPageCommand = new DelegateCommand(GoToQuizPage);
            ShowFilterCommand = new DelegateCommand(ShowFilter);
            RefreshCommand = new DelegateCommand(Refresh);
            GoToCompletionPageCommand = new DelegateCommand(GoToCompletionPage);
            GoToGoalListPageCommand = new DelegateCommand(GoToGoalListPage);
            GoToCasesVisitedCommand = new DelegateCommand(GoToCasesVisited);
            GoToCaseListCommand = new DelegateCommand(GoToCaseList);
            GoToDilemmaStartPageCommand = new DelegateCommand(GoToDilemmaStartPage);
            GoToMaturityStartPageCommand = new DelegateCommand(GoToMaturityStartPage);
            // Removing before adding keeps exactly one subscription for this instance. Removing a
            // handler that was never attached has no effect.
            sessionService.SessionExpireEvents -= SessionService_SessionExpireEvents;
            sessionService.SessionExpireEvents += SessionService_SessionExpireEvents;
        }

        /// <summary>
        /// Acts only when GetAccessToken returns a non-empty token. So an expiry event with no
        /// stored token does nothing. Otherwise the session is destroyed at once, and the visible
        /// steps run on the UI thread.
        /// </summary>
        private async void SessionService_SessionExpireEvents(object sender, SessionExpireArgs e)
        {
            if (!string.IsNullOrEmpty(await authService.GetAccessToken()))
            {
                sessionService.DestroySession();
            

                // The toast, the navigation and the status bar reset are UI work, so they are
                // posted to the main thread. The three-second delay leaves the toast readable
                // before the page changes.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    toastService.Show("Your session have expired. Logging out...");
                    await Task.Delay(TimeSpan.FromSeconds(3));
                    // The leading slash makes Prism treat this as an absolute URI. It rebuilds the
                    // stack as a new NavigationPage rooted at DashboardPage instead of pushing
                    // onto the current one.
                    await NavigationService.NavigateAsync("/NavigationPage/DashboardPage");
                    deviceService.ResetStatusBarColor();
                });
            }
        }

        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            switch (parameters.GetNavigationMode())
            {
                case NavigationMode.New:
                    // Not awaited, because LoadCaseList is async void. Its list request (with
                    // false) and the IsLoading toggling run alongside the awaited requests below.
                    LoadCaseList();
                    // These four calls run one after another, and their results are discarded
                    // here. Each is awaited only for what it does inside its service.
                    await quizService.GetQuestionnaireSet(true);
                    await caseService.GetCaseList(true);
                    await maturityService.GetAreas(true);
                    await dilemmaService.GetSubjects(true);

                    // The maturity score and the saved cases are requested only for a logged-in
                    // user, and each is guarded by its own login check.
                    if (await authService.IsLoggedIn())
                        await maturityService.GetScore(null, true);
                    if (await authService.IsLoggedIn())
                        await caseService.GetSavedCases();

                    // If this request fails, IsCertified and IsCasesVisited keep their previous
                    // values, which are false on first load.
                    var userData = await accountService.GetUserDetails();
                    if (userData.IsSuccess)
                    {
                        IsCertified = userData.Data.IsCertified;   
                        IsCasesVisited = userData.Data.IsCasesVisited;
                    }
                    break;
                case NavigationMode.Back:
                    // "hasSaved" and "hasChanged" are checked independently, so both present and
                    // true runs Refresh twice. Their values must be bool, because the cast throws
                    // for any other type.
                    if (parameters.ContainsKey("hasSaved"))
                        if ((bool)parameters["hasSaved"])
                            Refresh();

                    if (parameters.ContainsKey("hasChanged"))
                        if ((bool)parameters["hasChanged"])
                            Refresh();

                    if (parameters.ContainsKey("filters"))
                    {
                        // The value must be an IEnumerable<Goal>, because the as-cast gives null
                        // for anything else. It is stored before filtering so later refreshes can
                        // re-apply it.
                        var filters = parameters["filters"] as IEnumerable<Goal>;
                        this.filters = filters;
                        ApplyFilter(filters);
                    }

                    // Only the presence of the key is tested, so any value triggers a forced
                    // reload of user details. The same holds for "isCasesVisited" below.
                    if (parameters.ContainsKey("isCertified"))
                    {
                        RefreshUserDetails();
                    }

                    if (parameters.ContainsKey("isCasesVisited"))
                    {
                        RefreshUserDetails();
                    }
                    break;
            }
        }

        /// <summary>
        /// Detaching the handler means the session service no longer keeps a reference to this view
        /// model. An expiry after destruction then cannot trigger its logout navigation.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            sessionService.SessionExpireEvents -= SessionService_SessionExpireEvents;
        }

        /// <summary>
        /// Builds the union of cases that match any goal, either as the main goal or inside Goals.
        /// Example: for goals 3 and 5, a case with MainGoal 3 and Goals [5] is added twice and then
        /// collapsed by Distinct. The result is sorted by MainGoal ascending, and the stable
        /// OrderBy keeps ties in the order collected. An empty goal sequence yields an empty
        /// CaseList. If the case request fails, the list is left unchanged.
        /// </summary>
        async void ApplyFilter(IEnumerable<Goal> goals)
        {
            var cachedCaseData = await caseService.GetCaseList(false);
            if (cachedCaseData.IsSuccess)
            {
                List<Case> newCases = new List<Case>();
                var oldCases = cachedCaseData.Data;

                foreach (var goal in goals)
                {
                    var result = oldCases.FindAll(e => { return e.MainGoal == goal.GoalNo || e.Goals.Contains(goal.GoalNo);});
                    if (result != null)
                    {
                        newCases.AddRange(result);
                    }
                }

                CaseList = newCases.Distinct().OrderBy(e => e.MainGoal).ToList();
            }
        }

        /// <summary>
        /// Replaces CaseList with the full list from GetCaseList(false), with no filter applied. On
        /// failure the current list stays.
        /// </summary>
        async void RefreshCached()
        {
            var cachedCaseData = await caseService.GetCaseList(false);
            if (cachedCaseData.IsSuccess)
            {
                CaseList = cachedCaseData.Data;
            }
        }

        /// <summary>
        /// IsRefreshing wraps only the forced request, so a bound refresh indicator stops before
        /// the list updates. With a non-empty filter, CaseList is first set to the full list and
        /// then replaced by ApplyFilter. For a moment the unfiltered list is visible.
        /// </summary>
        async void Refresh()
        {
            IsRefreshing = true;
            var caseData = await caseService.GetCaseList(true);
            IsRefreshing = false;
            if (caseData.IsSuccess)
            {
                CaseList = caseData.Data;
            }

            // ApplyFilter reads cases with false rather than true. It filters whatever that call
            // returns after the forced reload above.
            if (filters != null && filters.Any())
                ApplyFilter(filters);
        }

        /// <summary>
        /// Unlike the first load in OnNavigatingTo, this passes true to GetUserDetails. It is used
        /// when a returned page reports a change in certification or visited status.
        /// </summary>
        async void RefreshUserDetails()
        {
            var userData = await accountService.GetUserDetails(true);
            if (userData.IsSuccess)
            {
                IsCertified = userData.Data.IsCertified;
                IsCasesVisited = userData.Data.IsCasesVisited;
            }
        }

        /// <summary>
        /// IsLoading is true only while the request is pending. On failure CaseList keeps its prior
        /// value, which is null on first load.
        /// </summary>
        async void LoadCaseList()
        {
            IsLoading = true;
            var caseData = await caseService.GetCaseList(false);
            IsLoading = false;
            if (caseData.IsSuccess)
            {
                CaseList = caseData.Data;
            }
        }

        /// <summary>
        /// List&lt;T&gt; does not override Equals, so this comparison is by reference. Assigning
        /// the same list instance raises no notification even if its contents changed. ApplyFilter
        /// always supplies a new list.
        /// </summary>
        public List<Case> CaseList
        {
            get { return _caseList; }
            set
            {
                if (Equals(CaseList, value)) return;

                _caseList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// All command properties follow this pattern: setting an equal instance is ignored, and a
        /// new one raises PropertyChanged with the caller's member name.
        /// </summary>
        public DelegateCommand GoToProfileCommand
        {
            get => _goToProfileCommand;
            set
            {
                if (Equals(_goToProfileCommand, value)) return;

                _goToProfileCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToFavoritesCommand
        {
            get => _goToFavoritesCommand;
            set
            {
                if (Equals(_goToFavoritesCommand, value)) return;

                _goToFavoritesCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand ShowFilterCommand
        {
            get => _showFilterCommand;
            set
            {
                if (Equals(_showFilterCommand, value)) return;

                _showFilterCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand<Case> CaseTappedCommand
        {
            get => _caseTappedCommand;
            set
            {
                if (Equals(_caseTappedCommand, value)) return;

                _caseTappedCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToQuizPageCommand
        {
            get => _goToQuizPageCommand;
            set
            {
                if (Equals(_goToQuizPageCommand, value)) return;

                _goToQuizPageCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value)) return;

                _refreshCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToCompletionPageCommand
        {
            get => _goToCompletionPageCommand;
            set
            {
                if (Equals(_goToCompletionPageCommand, value)) return;

                _goToCompletionPageCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToGoalListPageCommand
        {
            get => _goToGoalListPageCommand;
            set
            {
                if (Equals(_goToGoalListPageCommand, value)) return;

                _goToGoalListPageCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToCasesVisitedCommand
        {
            get => _goToCasesVisitedCommand;
            set
            {
                if (Equals(_goToCasesVisitedCommand, value)) return;

                _goToCasesVisitedCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToCaseListCommand
        {
            get => _goToCaseListCommand;
            set
            {
                if (Equals(_goToCaseListCommand, value)) return;

                _goToCaseListCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToDilemmaStartPageCommand
        {
            get => _goToDilemmaStartPageCommand;
            set
            {
                if (Equals(_goToDilemmaStartPageCommand, value)) return;

                _goToDilemmaStartPageCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToMaturityStartPageCommand
        {
            get => _goToMaturityStartPageCommand;
            set
            {
                if (Equals(_goToMaturityStartPageCommand, value)) return;

                _goToMaturityStartPageCommand = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                // Every bool property below uses the same check, so PropertyChanged fires only
                // when the value actually flips.
                if (_isLoading == value) return;
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public bool HasQuizTaken
        {
            get { return _hasQuizTaken; }
            set
            {
                if (_hasQuizTaken == value) return;
                _hasQuizTaken = value;
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                if (_isRefreshing == value) return;
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public bool IsCertified
        {
            get { return _isCertified; }
            set
            {
                if (_isCertified == value) return;
                _isCertified = value;
                OnPropertyChanged();
            }
        }

        public bool IsCasesVisited
        {
            get { return _isCasesVisited; }
            set
            {
                if (_isCasesVisited == value) return;
                _isCasesVisited = value;
                OnPropertyChanged();
            }
        }

        async void GoToProfile()
        {
            // The IsActive guard makes a second tap return early while this navigation is still
            // awaited. The flag is cleared only after NavigateAsync completes.
            if (GoToProfileCommand.IsActive) return;
            GoToProfileCommand.IsActive = true;

            // Passes ProfilePage both as the target and under the "page" key, together with the
            // not-logged-in text.
            var parameters = new ParameterBuilder().Add("profileText", Strings.YouAreNotLoggedIn).
                                                    Add("page", "ProfilePage").Build();
            await NavigationService.NavigateAsync("ProfilePage", parameters);

            GoToProfileCommand.IsActive = false;
        }

        async void GoToCompletionPage()
        {
            if (GoToCompletionPageCommand.IsActive) return;
            GoToCompletionPageCommand.IsActive = true;

            await NavigationService.NavigateAsync("CompletionPage");
            GoToCompletionPageCommand.IsActive = false;
        }

        async void GoToFavorites()
        {
            if (GoToFavoritesCommand.IsActive) return;
            GoToFavoritesCommand.IsActive = true;

            // A logged-in user goes straight to MyIdeaBankPage. Otherwise ProfilePage opens with
            // the saved-cases text and "page" set to MyIdeaBankPage.
            if (await authService.IsLoggedIn())
            {
                await NavigationService.NavigateAsync("MyIdeaBankPage");
            }
            else
            {
                var parameters = new ParameterBuilder().Add("profileText", Strings.ToViewSavedCasesText).
                                                        Add("page", "MyIdeaBankPage").Build();
                await NavigationService.NavigateAsync("ProfilePage", parameters);
            }
            GoToFavoritesCommand.IsActive = false;
        }

        async void GoToDilemmaStartPage()
        {
            if (GoToDilemmaStartPageCommand.IsActive) return;
            GoToDilemmaStartPageCommand.IsActive = true;

            await NavigationService.NavigateAsync("DilemmaStartPage");
            GoToDilemmaStartPageCommand.IsActive = false;
        }

        async void GoToMaturityStartPage()
        {
            if (GoToMaturityStartPageCommand.IsActive) return;
            GoToMaturityStartPageCommand.IsActive = true;

            // A logged-out user keeps this newly constructed response, so the branch below depends
            // on its Data.
            DataResponse<List<MaturityScore>> maturityScore = new DataResponse<List<MaturityScore>>();
            if (await authService.IsLoggedIn())
            {
                maturityScore = await maturityService.GetScore();
            }

            var maturityAreas = await maturityService.GetAreas();
            // MaturityQuizPage opens only when a score list with at least one entry exists. It
            // receives both score and areas, and "fromFavorites" is added only when IsSaved
            // returns true. In every other case MaturityStartPage opens.
            if (maturityScore.Data != null && maturityScore.Data.Any())
            {
                var isSaved = await maturityService.IsSaved(maturityScore.Data);
                var parameters = new NavigationParameters();
                parameters.Add("maturityScore", maturityScore.Data);
                parameters.Add("MaturityAreas", maturityAreas.Data);
                if (isSaved)
                {
                    parameters.Add("fromFavorites", true);
                }

                await NavigationService.NavigateAsync("MaturityQuizPage", parameters);
            }
            else
            {
                await NavigationService.NavigateAsync("MaturityStartPage");
            }

            GoToMaturityStartPageCommand.IsActive = false;
        }

        async void CaseTapped(Case @case)
        {
            if (CaseTappedCommand.IsActive) return;
            CaseTappedCommand.IsActive = true;
            // A fake case opens the quiz instead of a case page. GoToQuizPage is async void and is
            // not awaited, so this command's flag clears while that navigation is still running
            // under its own guard.
            if (@case.IsFakeCase)
            {
                GoToQuizPage();
            }
            else
            {
                // A real case is passed under the "case" key to CasePage.
                var parameters = new ParameterBuilder().Add("case", @case).Build();
                await NavigationService.NavigateAsync("CasePage", parameters);

            }

            CaseTappedCommand.IsActive = false;
        }

        async void ShowFilter()
        {
            if (ShowFilterCommand.IsActive) return;
            ShowFilterCommand.IsActive = true;

            // Sends the current selection, null if none has been returned yet, to the popup. A
            // returned selection is picked up through the "filters" key in OnNavigatingTo.
            var parameters = new ParameterBuilder().Add("oldList", filters).Build();
            await NavigationService.NavigateAsync("FilterCasePopup", parameters);

            ShowFilterCommand.IsActive = false;
        }

        async void GoToQuizPage()
        {
            if (GoToQuizPageCommand.IsActive) return;
            GoToQuizPageCommand.IsActive = true;

            await NavigationService.NavigateAsync("QuizPage");

            GoToQuizPageCommand.IsActive = false;
        }

        async void GoToGoalListPage()
        {
            if (GoToGoalListPageCommand.IsActive) return;
            GoToGoalListPageCommand.IsActive = true;

            await NavigationService.NavigateAsync("GoalListPage");
            GoToGoalListPageCommand.IsActive = false;
        }

        async void GoToCasesVisited()
        {
            if (GoToCasesVisitedCommand.IsActive) return;
            GoToCasesVisitedCommand.IsActive = true;

            // Opens an external page through Xamarin.Essentials. The toolbar is white, and the
            // control color comes from the application resource "DarkNavy", which must exist for
            // the cast to succeed.
            await Browser.OpenAsync(new Uri("https://www.goals-partner.example"), new BrowserLaunchOptions()
            {
                PreferredToolbarColor = Color.White,
                PreferredControlColor = (Color)Application.Current.Resources["DarkNavy"]
            });
            GoToCasesVisitedCommand.IsActive = false;
        }

        async void GoToCaseList()
        {
            if (GoToCaseListCommand.IsActive) return;
            GoToCaseListCommand.IsActive = true;

            // Same guard pattern as the other navigation commands: a repeat tap is ignored until
            // CaseListPage navigation completes.
            await NavigationService.NavigateAsync("CaseListPage");
            GoToCaseListCommand.IsActive = false;
        }
    }
}
