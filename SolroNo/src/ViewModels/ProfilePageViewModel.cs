/*
 * Backs the profile screen, which shows the user's greeting, quiz and certification state and the
 * app version, and sends taps on to other pages. On each arrival it copies any quiz, case and goal
 * parameters it was handed into fields. It then loads the user's details once with an await and
 * again in a background task, and each successful load fills the bound properties. Login and
 * GoToCreateProfile forward the stored parameters, so context gathered before this page reaches
 * the sign-in or sign-up flow. Most navigation commands use their own IsActive flag as a busy
 * guard, so repeated taps start only one navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SolroNo.Core.Command;
using SolroNo.Extensions;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;

namespace SolroNo.ViewModels
{
    public class ProfilePageViewModel : ViewModelBase
    {
        private readonly IPageDialogService dialogService;
        private readonly IAccountService accountService;
        private readonly ICachingService cachingService;
        private readonly IAuthService authService;
        private readonly IHttpService httpService;
        private readonly ISessionService sessionService;
        private readonly IPopupDialogService popupDialogService;
        private readonly IDeviceService deviceService;

        /// <summary>
        /// These fields hold the navigation context received in OnNavigatingTo. A key missing from
        /// a later visit's parameters leaves the old value in place, so context survives between
        /// visits. Login and GoToCreateProfile read these fields back to rebuild their parameters.
        /// </summary>
        private SubmitAnswersCommand.Answer[] answers;
        private int score;
        private string page;
        private long goalId;
        private Case caseObject;
        private int goalNumber;
        private List<int> questionIds;
        private DelegateCommand goToEditProfileCommand;
        private DelegateCommand goToFavoriteCasesCommand;
        private DelegateCommand goToTermsAndConditionsCommand;
        private DelegateCommand goToContactUsCommand;
        private DelegateCommand goToQuizResultCommand;
        private DelegateCommand goToCreateProfileCommand;
        private DelegateCommand logoutCommand;
        private DelegateCommand loginCommand;
        private DelegateCommand goToCompletionCommand;
        private DelegateCommand goToFeedbackPageCommand;
        private bool isLoggedIn;
        private bool hasQuizTaken;
        private string welcomeName;
        private string welcomeText;
        private bool isCertified;
        private string appVersion;
        /// <summary>
        /// Nullable, so a received id of 0 still counts as present and is forwarded, unlike goalId,
        /// where 0 is treated as no value.
        /// </summary>
        private long? caseId;

        /// <summary>
        /// Eight of the injected services are stored in fields. phoneService is read only here, to
        /// build AppVersion, and navigationService goes to the base class.
        /// </summary>
        public ProfilePageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAccountService accountService,
            ICachingService cachingService,
            IAuthService authService,
            IHttpService httpService,
            IPhoneService phoneService,
            ISessionService sessionService,
            IPopupDialogService popupDialogService,
            IDeviceService deviceService)
            : base(navigationService)
        {
            this.dialogService = dialogService;
            this.accountService = accountService;
            this.cachingService = cachingService;
            this.authService = authService;
            this.httpService = httpService;
            this.sessionService = sessionService;
            this.popupDialogService = popupDialogService;
            this.deviceService = deviceService;

            // The commands are created once here. Their setters would still raise change
            // notifications if a command were replaced later.
            GoToEditProfileCommand = new DelegateCommand(GoToEditProfile);
            GoToFavoriteCasesCommand = new DelegateCommand(GoToFavoriteCases);
            GoToTermsAndConditionsCommand = new DelegateCommand(GoToTermsAndConditions);
            GoToContactUsCommand = new DelegateCommand(GoToContactUs);
            GoToQuizResultCommand = new DelegateCommand(GoToQuizResult);
            GoToCreateProfileCommand = new DelegateCommand(GoToCreateProfile);
            LogoutCommand = new DelegateCommand(Logout);
            LoginCommand = new DelegateCommand(Login);
            GoToCompletionCommand = new DelegateCommand(GoToCompletion);
            GoToFeedbackPageCommand = new DelegateCommand(GoToFeedbackPage);

            // Produces text of the form "Ver <VersionString> (<BuildString>)", set once for the
            // lifetime of this view model.
            AppVersion = $"Ver {phoneService.VersionString} ({phoneService.BuildString})";
        }

        public DelegateCommand GoToEditProfileCommand
        {
            get => goToEditProfileCommand;
            set
            {
                // Skipping equal values keeps bindings from being told about changes that did not
                // happen. Every property setter below follows the same pattern.
                if (Equals(goToEditProfileCommand, value))
                {
                    return;
                }

                goToEditProfileCommand = value;
                OnPropertyChanged(nameof(GoToEditProfileCommand));
            }
        }

        public DelegateCommand GoToFavoriteCasesCommand
        {
            get => goToFavoriteCasesCommand;
            set
            {
                if (Equals(goToFavoriteCasesCommand, value))
                {
                    return;
                }

                goToFavoriteCasesCommand = value;
                OnPropertyChanged(nameof(GoToFavoriteCasesCommand));
            }
        }

        public DelegateCommand GoToTermsAndConditionsCommand
        {
            get => goToTermsAndConditionsCommand;
            set
            {
                if (Equals(goToTermsAndConditionsCommand, value))
                {
                    return;
                }

                goToTermsAndConditionsCommand = value;
                OnPropertyChanged(nameof(GoToTermsAndConditionsCommand));
            }
        }

        public DelegateCommand GoToContactUsCommand
        {
            get => goToContactUsCommand;
            set
            {
                if (Equals(goToContactUsCommand, value))
                {
                    return;
                }

                goToContactUsCommand = value;
                OnPropertyChanged(nameof(GoToContactUsCommand));
            }
        }

        public DelegateCommand GoToQuizResultCommand
        {
            get => goToQuizResultCommand;
            set
            {
                if (Equals(goToQuizResultCommand, value))
                {
                    return;
                }

                goToQuizResultCommand = value;
                OnPropertyChanged(nameof(GoToQuizResultCommand));
            }
        }

        public DelegateCommand GoToCreateProfileCommand
        {
            get => goToCreateProfileCommand;
            set
            {
                if (Equals(goToCreateProfileCommand, value))
                {
                    return;
                }

                goToCreateProfileCommand = value;
                OnPropertyChanged(nameof(GoToCreateProfileCommand));
            }
        }

        public DelegateCommand LogoutCommand
        {
            get => logoutCommand;
            set
            {
                if (Equals(logoutCommand, value))
                {
                    return;
                }

                logoutCommand = value;
                OnPropertyChanged(nameof(LogoutCommand));
            }
        }

        public DelegateCommand LoginCommand
        {
            get => loginCommand;
            set
            {
                if (Equals(loginCommand, value))
                {
                    return;
                }

                loginCommand = value;
                OnPropertyChanged(nameof(LoginCommand));
            }
        }

        public DelegateCommand GoToCompletionCommand
        {
            get => goToCompletionCommand;
            set
            {
                if (Equals(goToCompletionCommand, value))
                {
                    return;
                }

                goToCompletionCommand = value;
                OnPropertyChanged(nameof(GoToCompletionCommand));
            }
        }

        public DelegateCommand GoToFeedbackPageCommand
        {
            get => goToFeedbackPageCommand;
            set
            {
                if (Equals(goToFeedbackPageCommand, value))
                {
                    return;
                }

                goToFeedbackPageCommand = value;
                OnPropertyChanged(nameof(GoToFeedbackPageCommand));
            }
        }

        public bool IsLoggedIn
        {
            get => isLoggedIn;
            set
            {
                if (isLoggedIn == value)
                {
                    return;
                }

                isLoggedIn = value;
                OnPropertyChanged(nameof(IsLoggedIn));
            }
        }

        public bool HasQuizTaken
        {
            get => hasQuizTaken;
            set
            {
                if (hasQuizTaken == value)
                {
                    return;
                }

                hasQuizTaken = value;
                OnPropertyChanged(nameof(HasQuizTaken));
            }
        }

        public string WelcomeName
        {
            get => welcomeName;
            set
            {
                // Ordinal comparison means strings that differ only by letter case still count as
                // a change and raise the notification.
                if (string.Equals(welcomeName, value, StringComparison.Ordinal))
                {
                    return;
                }

                welcomeName = value;
                OnPropertyChanged(nameof(WelcomeName));
            }
        }

        public string WelcomeText
        {
            get => welcomeText;
            set
            {
                if (string.Equals(welcomeText, value, StringComparison.Ordinal))
                {
                    return;
                }

                welcomeText = value;
                OnPropertyChanged(nameof(WelcomeText));
            }
        }

        public bool IsCertified
        {
            get => isCertified;
            set
            {
                if (isCertified == value)
                {
                    return;
                }

                isCertified = value;
                OnPropertyChanged(nameof(IsCertified));
            }
        }

        public string AppVersion
        {
            get => appVersion;
            set
            {
                if (string.Equals(appVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                appVersion = value;
                OnPropertyChanged(nameof(AppVersion));
            }
        }

        /// <summary>
        /// Prism calls this before the page appears. Because it is async void, the caller does not
        /// wait for the user lookup below, and no exception from it is returned to the caller.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Each key is read only when present, so a partial parameter set updates just the
            // matching fields.
            if (parameters.ContainsKey("profileText"))
            {
                WelcomeText = parameters.Get<string>("profileText");
            }

            if (parameters.ContainsKey("answers"))
            {
                // Unlike the other keys, this value is cast directly instead of read through
                // Get<T>.
                answers = (SubmitAnswersCommand.Answer[])parameters["answers"];
            }

            if (parameters.ContainsKey("score"))
            {
                score = parameters.Get<int>("score");
            }

            if (parameters.ContainsKey("caseId"))
            {
                caseId = parameters.Get<long>("caseId");
            }

            if (parameters.ContainsKey("goalId"))
            {
                goalId = parameters.Get<long>("goalId");
            }

            if (parameters.ContainsKey("page"))
            {
                page = parameters.Get<string>("page");
            }

            if (parameters.ContainsKey("case"))
            {
                caseObject = parameters.Get<Case>("case");
            }

            if (parameters.ContainsKey("goalNumber"))
            {
                goalNumber = parameters.Get<int>("goalNumber");
            }

            if (parameters.ContainsKey("questionIds"))
            {
                questionIds = parameters.Get<List<int>>("questionIds");
            }

            // This lookup is awaited first, so the page fills from its result before the
            // background sync starts. A failed response leaves the properties as they were.
            var response = await accountService.GetUserDetails(false);

            if (response.IsSuccess)
            {
                UpdatePageInfo(response.Data);
            }

            // Started only after the first update, so a successful second lookup overwrites the
            // same properties with its result.
            SyncUserDetails();
        }

        private async void GoToFeedbackPage()
        {
            await NavigationService.NavigateAsync("FeedbackPage");
        }

        /// <summary>
        /// Example: a user named "Sam" gives WelcomeName "Hi Sam", and a null name gives "Hi ". Any
        /// successful lookup sets IsLoggedIn to true.
        /// </summary>
        void UpdatePageInfo(User user)
        {
            WelcomeName = "Hi " + user.Name;
            HasQuizTaken = user.HasQuizTaken;
            IsLoggedIn = true;
            IsCertified = user.IsCertified;
        }

        void SyncUserDetails()
        {
            // The task is discarded, so nothing awaits it and an exception thrown inside it does
            // not reach this class.
            var _ = Task.Run(async () =>
            {
                // When the auth check reports no logged-in user, the second lookup is skipped and
                // the values from the first one stay.
                if (!await authService.IsLoggedIn())
                {
                    return;
                }

                var response = await accountService.GetUserDetails(true);

                if (response.IsSuccess)
                {
                    UpdatePageInfo(response.Data);
                }
            });
        }

        /// <summary>
        /// The IsActive flag acts as a busy guard: a second tap while NavigateAsync is still
        /// pending returns at once. The flag is cleared after navigation finishes, so the command
        /// works again later. The other GoTo methods below repeat this pattern.
        /// </summary>
        private async void GoToCompletion()
        {
            if (GoToCompletionCommand.IsActive)
            {
                return;
            }

            GoToCompletionCommand.IsActive = true;

            await NavigationService.NavigateAsync("CompletionPage");

            GoToCompletionCommand.IsActive = false;
        }

        private async void GoToEditProfile()
        {
            if (GoToEditProfileCommand.IsActive)
            {
                return;
            }

            GoToEditProfileCommand.IsActive = true;

            await NavigationService.NavigateAsync("EditProfilePage");

            GoToEditProfileCommand.IsActive = false;
        }

        private async void GoToFavoriteCases()
        {
            if (GoToFavoriteCasesCommand.IsActive)
            {
                return;
            }

            GoToFavoriteCasesCommand.IsActive = true;

            await NavigationService.NavigateAsync("MyIdeaBankPage");

            GoToFavoriteCasesCommand.IsActive = false;
        }

        private async void GoToTermsAndConditions()
        {
            if (GoToTermsAndConditionsCommand.IsActive)
            {
                return;
            }

            GoToTermsAndConditionsCommand.IsActive = true;

            await NavigationService.NavigateAsync("LegalContractPage");

            GoToTermsAndConditionsCommand.IsActive = false;
        }

        private async void GoToContactUs()
        {
            if (GoToContactUsCommand.IsActive)
            {
                return;
            }

            GoToContactUsCommand.IsActive = true;

            await NavigationService.NavigateAsync("ContactUsPage");

            GoToContactUsCommand.IsActive = false;
        }

        private async void GoToQuizResult()
        {
            if (GoToQuizResultCommand.IsActive)
            {
                return;
            }

            GoToQuizResultCommand.IsActive = true;

            await NavigationService.NavigateAsync("QuizPage");

            GoToQuizResultCommand.IsActive = false;
        }

        /// <summary>
        /// The guard check sits before the try, so a tap while a logout is already running returns
        /// without clearing the flag the first call set.
        /// </summary>
        private async void Logout()
        {
            if (LogoutCommand.IsActive)
            {
                return;
            }

            try
            {
                // The flag is set inside the try, so the finally clears it on every exit after
                // this point, including a declined confirmation.
                LogoutCommand.IsActive = true;
                var confirmed = await popupDialogService.ConfirmAsync(Strings.Confirmation, Strings.LogoutConfirmation);

                if (!confirmed)
                {
                    // Declining returns early, but the finally still resets the status bar color
                    // and clears the flag.
                    return;
                }

                // The session is destroyed before navigating. The leading slash makes Prism
                // navigate absolutely, replacing the navigation stack with NavigationPage and then
                // StartPage.
                sessionService.DestroySession();
                await NavigationService.NavigateAsync("/NavigationPage/StartPage");
            }
            finally
            {
                deviceService.ResetStatusBarColor();
                LogoutCommand.IsActive = false;
            }
        }

        private async void GoToCreateProfile()
        {
            if (GoToCreateProfileCommand.IsActive)
            {
                return;
            }

            GoToCreateProfileCommand.IsActive = true;

            // Forwards only values that were received: answers with score when answers is
            // non-empty, caseId whenever it has a value, goalId when nonzero, page when non-empty,
            // case when set, goalNumber when positive, and questionIds when non-empty.
            var navigationParameters = new NavigationParameters();

            // Score travels only with answers. For example, an empty answers array with a score of
            // 7 forwards neither key.
            if (answers != null && answers.Any())
            {
                navigationParameters.Add("answers", answers);
                navigationParameters.Add("score", score);
            }

            if (caseId.HasValue)
            {
                navigationParameters.Add("caseId", caseId);
            }

            if (goalId != 0)
            {
                navigationParameters.Add("goalId", goalId);
            }

            if (!string.IsNullOrEmpty(page))
            {
                navigationParameters.Add("page", page);
            }

            if (caseObject != null)
            {
                navigationParameters.Add("case", caseObject);
            }

            if (goalNumber > 0)
            {
                navigationParameters.Add("goalNumber", goalNumber);
            }

            if (questionIds != null && questionIds.Any())
            {
                navigationParameters.Add("questionIds", questionIds);
            }

            await NavigationService.NavigateAsync("CreateProfilePage", navigationParameters);

            // Cleared only after NavigateAsync completes, so taps made while CreateProfilePage is
            // opening are ignored.
            GoToCreateProfileCommand.IsActive = false;
        }

        private async void Login()
        {
            if (LoginCommand.IsActive)
            {
                return;
            }

            LoginCommand.IsActive = true;

            // The same filtering rules as in GoToCreateProfile apply, so LoginPage receives the
            // same filtered context that CreateProfilePage would.
            var navigationParameters = new NavigationParameters();

            if (answers != null && answers.Any())
            {
                navigationParameters.Add("answers", answers);
                navigationParameters.Add("score", score);
            }

            if (caseId.HasValue)
            {
                navigationParameters.Add("caseId", caseId);
            }

            if (goalId != 0)
            {
                navigationParameters.Add("goalId", goalId);
            }

            if (!string.IsNullOrEmpty(page))
            {
                navigationParameters.Add("page", page);
            }

            if (caseObject != null)
            {
                navigationParameters.Add("case", caseObject);
            }

            if (goalNumber > 0)
            {
                navigationParameters.Add("goalNumber", goalNumber);
            }

            if (questionIds != null && questionIds.Any())
            {
                navigationParameters.Add("questionIds", questionIds);
            }

            // The flag is reset only after this await, so a double tap opens a single LoginPage.
            await NavigationService.NavigateAsync("LoginPage", navigationParameters);

            LoginCommand.IsActive = false;
        }
    }
}
