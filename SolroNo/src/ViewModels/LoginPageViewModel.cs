/*
 * Drives a login screen: it holds the entered email and password, validates them, signs in through
 * the auth service and then carries out actions the user began before logging in. OnNavigatingTo
 * collects that pending state from navigation parameters, such as quiz answers and score, a case
 * or goal to save, maturity question ids, a target page, a case object and a goal number. After a
 * successful sign-in, Login submits or saves each pending item, reloads account, case and goal
 * data, and navigates to the requested page or the profile page. Both commands use their IsActive
 * flag to ignore repeated taps while a run is still going.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using SolroNo.Core.Command;
using SolroNo.Extensions;
using SolroNo.Helpers;
using SolroNo.Models;
using SolroNo.Services;
using Xamarin.Essentials;
using Strings = SolroNo.Resources.Strings;

namespace SolroNo.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        private IPageDialogService dialogService;
        private IAuthService authService;
        private IAccountService accountService;
        private ICaseService caseService;
        private IToastService toastService;
        private IQuizService quizService;
        private IPopupDialogService popupDialogService;
        private IGoalService goalService;
        private IMaturityService maturityService;
        private IDeviceService deviceService;
        private IDilemmaService dilemmaService;
        /// <summary>
        /// Pending state set by OnNavigatingTo; a field keeps its default (null or 0) when its key
        /// is absent, and Login tests those defaults to decide what to replay.
        /// </summary>
        private SubmitAnswersCommand.Answer[] answers;
        private int score;
        private long? caseId;
        private string page;
        private long goalId;
        private Case caseObject;
        private int goalNumber;
        private List<int> questionIds;
        private DelegateCommand loginCommand;
        private DelegateCommand forgotPasswordCommand;
        private string email;
        private string password;
        private bool isForgotPasswordVisible;
        /// <summary>
        /// The forgot-password button starts visible while the forgot-password area starts hidden.
        /// </summary>
        private bool isForgotPasswordButtonVisible = true;

        public LoginPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAuthService authService, IAccountService accountService
            , ICaseService caseService, IToastService toastService, IQuizService quizService, IPopupDialogService popupDialogService,
            IGoalService goalService, IMaturityService maturityService, IDeviceService deviceService, IDilemmaService dilemmaService) : base(navigationService)
        {
            this.dialogService = dialogService;
            this.authService = authService;
            this.accountService = accountService;
            this.caseService = caseService;
            this.toastService = toastService;
            this.quizService = quizService;
            this.popupDialogService = popupDialogService;
            this.goalService = goalService;
            this.maturityService = maturityService;
            this.deviceService = deviceService;
            this.dilemmaService = dilemmaService;
            // Login and ForgotPassword are async void, so the command returns before their work
            // ends; each method guards itself with the command's IsActive flag instead.
            LoginCommand = new DelegateCommand(Login);
            ForgotPasswordCommand = new DelegateCommand(ForgotPassword);
        }

        public DelegateCommand LoginCommand
        {
            get => loginCommand;
            set
            {
                // Raises PropertyChanged only when a different command instance is assigned.
                if (Equals(loginCommand, value)) return;
                loginCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand ForgotPasswordCommand
        {
            get => forgotPasswordCommand;
            set
            {
                if (Equals(forgotPasswordCommand, value)) return;
                forgotPasswordCommand = value;
                RaisePropertyChanged();
            }
        }

        public string Email
        {
            get => email;
            set
            {
                // Ordinal comparison, so a change in letter case alone still counts as a change
                // and raises PropertyChanged.
                if (string.Equals(email, value, StringComparison.Ordinal)) return;
                email = value;
                RaisePropertyChanged();
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (string.Equals(password, value, StringComparison.Ordinal)) return;
                password = value;
                RaisePropertyChanged();
            }
        }

        public bool IsForgotPasswordButtonVisible
        {
            get => isForgotPasswordButtonVisible;
            set
            {
                if (isForgotPasswordButtonVisible == value) return;
                isForgotPasswordButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsForgotPasswordVisible
        {
            get => isForgotPasswordVisible;
            set
            {
                if (isForgotPasswordVisible == value) return;
                isForgotPasswordVisible = value;
                RaisePropertyChanged();
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Restores the status bar colour when leaving the login page.
            deviceService.ResetStatusBarColor();
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Every key is optional, and fields are never cleared here, so a value from an earlier
            // navigation to this same instance stays in place when a later navigation omits that
            // key.
            if (parameters.ContainsKey("answers"))
            {
                answers = (SubmitAnswersCommand.Answer[])parameters["answers"];
            }
            if (parameters.ContainsKey("score"))
            {
                score = (int)parameters["score"];
            }
            if (parameters.ContainsKey("caseId"))
            {
                // Once the key is present, caseId is non-null even when the value is 0, so Login
                // will still try to save that case.
                caseId = parameters.Get<long>("caseId");
            }
            if (parameters.ContainsKey("page"))
            {
                page = parameters.Get<string>("page");
            }
            if (parameters.ContainsKey("goalId"))
            {
                // A goalId of 0 is treated by Login as "no goal to save".
                goalId = (long)parameters["goalId"];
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
        }

        private async void Login()
        {
            // Ignores the tap while a previous login is still running.
            if (LoginCommand.IsActive) return;
                LoginCommand.IsActive = true;

            // A failed check clears the flag before returning, so the next tap can try again.
            if (!ValidateFields())
            {
                LoginCommand.IsActive = false;
                return;
            }

            await ShowLoader();

            if ((await authService.Login(email, password)).IsSuccess)
            {
                // With stored answers, they are submitted together with the score and the case
                // list is reloaded; without them, the quiz result is fetched instead.
                if (answers != null && answers.Any())
                {
                    await quizService.SubmitAnswers(new SubmitAnswersCommand()
                        { Answers = answers, Score = score });
                    await caseService.GetCaseList(true);
                }
                else
                {
                    await quizService.GetQuizResult(true);
                }

                if (caseId != null)
                {
                    // The cast is valid because caseId was just checked for null.
                    await caseService.SaveCase(new FlagCaseCommand{ CaseId = (long)caseId });
                }

                if (goalId != 0)
                {
                    await goalService.SaveGoal(new IdCommand { Id = goalId });
                }

                if (questionIds != null && questionIds.Any())
                {
                    // questionIds only decides whether this step runs; what is sent is the token
                    // the maturity service already holds.
                    await maturityService.SaveScore(new MaturitySaveScoreCommand() { Token = maturityService.GetSavedToken() });
                    await maturityService.GetScore(null, true);
                }
                // Not awaited, so the following loads begin without waiting for it.
                dilemmaService.SubmitDilemmasAnswered();
                await accountService.GetUserDetails(true);
                await caseService.GetCaseList(true);
                await caseService.GetSavedCases(true);

                await goalService.GetGoals(true);

                // Loads goals numbered 1 to 17 one after another: i runs from 0 to 16 and i + 1
                // gives the goal number.
                for (var i = 0; i < 17; i++)
                {
                    await goalService.GetGoalByNumber(i + 1, true);
                }

                var parameters = new NavigationParameters();

                if (caseObject != null)
                {
                    // Swaps the incoming case for its matching entry, by Id, in the case list; if
                    // none matches, FirstOrDefault returns null and null is passed under "case".
                    var cases = await caseService.GetCaseList(false);
                    caseObject = cases.Data.FirstOrDefault(e => e.Id == caseObject.Id);
                    parameters.Add("case", caseObject);
                }

                if (goalNumber > 0)
                {
                    parameters.Add("goalNumber", goalNumber);
                }
                
                await HideLoader();

                // Picks the destination: for goalNumber 3 and page "X" the route is
                // "/NavigationPage/DashboardPage/GoalListPage/X"; with only a page it is
                // "/NavigationPage/DashboardPage/X"; otherwise it is the profile page, which gets
                // no parameters. The leading "/" makes each route absolute, replacing the
                // navigation stack.
                if (goalNumber > 0 && !string.IsNullOrEmpty(page))
                {
                    await NavigationService.NavigateAsync($"/NavigationPage/DashboardPage/GoalListPage/{page}",
                        parameters);
                }
                else if (!string.IsNullOrEmpty(page))
                {
                    await NavigationService.NavigateAsync($"/NavigationPage/DashboardPage/{page}", parameters);
                }
                else
                {
                    await NavigationService.NavigateAsync($"/NavigationPage/DashboardPage/ProfilePage");
                }
            }
            else
            {
                await HideLoader();
                // Without internet access a generic error is shown; any other failed login is
                // reported as a wrong email or password.
                if(Connectivity.NetworkAccess != NetworkAccess.Internet)
                    toastService.Show(Strings.SomethingWentWrong);
                else
                    toastService.Show(Strings.InvalidEmailOrPassword);
            }

            // Reached after both the success and the failure branch, letting the button be used
            // again.
            LoginCommand.IsActive = false;
        }

        /// <summary>
        /// Pushes the forgot-password page onto the current stack, blocking double taps until that
        /// navigation finishes.
        /// </summary>
        private async void ForgotPassword()
        {
            if (ForgotPasswordCommand.IsActive) return;
            ForgotPasswordCommand.IsActive = true;
            await NavigationService.NavigateAsync("ForgotPasswordPage");
            ForgotPasswordCommand.IsActive = false;
        }

        /// <summary>
        /// Checks in this order (empty email, email format, empty password) and stops at the first
        /// failure, showing a single prompt. The prompt is not awaited, so false comes back
        /// immediately while the prompt is still shown.
        /// </summary>
        private bool ValidateFields()
        {
            if (string.IsNullOrEmpty(email))
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, $"{Strings.EmailAddress} {Strings.IsRequired}");
                return false;
            }

            if (!EmailValidator.IsEmailValid(email))
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, $"{Strings.EmailInvalid}");
                return false;
            }

            if (string.IsNullOrEmpty(password))
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, $"{Strings.Password} {Strings.IsRequired}");
                return false;
            }
            return true;
        }
    }
}
