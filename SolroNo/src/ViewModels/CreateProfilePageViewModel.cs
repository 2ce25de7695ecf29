/*
 * Validates a sign-up form, then creates the user: it registers the credentials, registers the
 * account details, logs in, and then replays any pending work that the previous page passed in.
 * That pending work can be quiz answers, a flagged case, a goal or a maturity score.
 * OnNavigatingTo copies the incoming navigation parameters into fields, and Register reads those
 * fields later. Register refreshes the user, case and goal caches, then navigates to the dashboard
 * or to a page named by the caller. CanNavigateAsync asks for confirmation before a back
 * navigation, unless goBack was passed. RegisterCommand.IsActive blocks double taps and is cleared
 * on every return path of Register.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SolroNo.Core.Command;
using SolroNo.Core.Constants;
using SolroNo.Helpers;
using SolroNo.Models;
using SolroNo.Services;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;

namespace SolroNo.ViewModels
{
	public class CreateProfilePageViewModel : ViewModelBase, IConfirmNavigationAsync
	{
		private readonly IPageDialogService dialogService;
		private readonly IAuthService authService;
		private readonly IAccountService accountService;
		private readonly IQuizService quizService;
		private readonly IToastService toastService;
		private readonly ICaseService caseService;
		private readonly IPopupDialogService popupDialogService;
		private readonly IGoalService goalService;
		private readonly IMaturityService maturityService;
		private readonly IDeviceService deviceService;
		private readonly IDilemmaService dilemmaService;

		/// <summary>
		/// Handed over by the previous page through OnNavigatingTo, and submitted by Register only
		/// once the new user is logged in.
		/// </summary>
		private SubmitAnswersCommand.Answer[] answers;
		private int score;
		private long? caseId;

		/// <summary>
		/// page names the destination route; goBack makes OnNavigatedTo leave at once without
		/// asking; a goalId of 0 means no goal to save.
		/// </summary>
		private string page;
		private bool goBack;
		private long goalId;

		/// <summary>
		/// caseObject and goalNumber are forwarded to the destination page; questionIds is only
		/// checked for being non-empty, to decide whether to save the maturity score.
		/// </summary>
		private Case caseObject;
		private int goalNumber;
		private List<int> questionIds;

		public CreateProfilePageViewModel(
				INavigationService navigationService,
				IPageDialogService dialogService,
				IAuthService authService,
				IAccountService accountService,
				IQuizService quizService,
				IToastService toastService,
				ICaseService caseService,
				IPopupDialogService popupDialogService,
				IGoalService goalService,
				IMaturityService maturityService,
				IDeviceService deviceService,
				IDilemmaService dilemmaService) : base(navigationService)
		{
			this.dialogService = dialogService;
			this.authService = authService;
			this.accountService = accountService;
			this.quizService = quizService;
			this.toastService = toastService;
			this.caseService = caseService;
			this.popupDialogService = popupDialogService;
			this.goalService = goalService;
			this.maturityService = maturityService;
			this.deviceService = deviceService;
			this.dilemmaService = dilemmaService;

			RegisterCommand = new DelegateCommand(Register);
		}

		DelegateCommand registerCommand;
		public DelegateCommand RegisterCommand
		{
			get => registerCommand;
			set
			{
				if (Equals(registerCommand, value))
					return;

				registerCommand = value;
				OnPropertyChanged();
			}
		}

		#region Properties

		string companyName;
		/// <summary>
		/// Sent as CompanyName and Designation in the account registration command.
		/// </summary>
		string CompanyName
		{
			get => companyName;
			set
			{
				if (string.Equals(companyName, value, StringComparison.Ordinal))
					return;

				companyName = value;
				OnPropertyChanged();
			}
		}

		string companyDesignation;
		string CompanyDesignation
		{
			get => companyDesignation;
			set
			{
				if (string.Equals(companyDesignation, value, StringComparison.Ordinal))
					return;

				companyDesignation = value;
				OnPropertyChanged();
			}
		}

		string name;
		public string Name
		{
			get => name;
			set
			{
				if (string.Equals(name, value, StringComparison.Ordinal))
					return;

				name = value;
				OnPropertyChanged();
			}
		}

		string email;
		public string Email
		{
			get => email;
			set
			{
				if (string.Equals(email, value, StringComparison.Ordinal))
					return;

				email = value;
				OnPropertyChanged();
			}
		}

		string password;
		public string Password
		{
			get => password;
			set
			{
				if (string.Equals(password, value, StringComparison.Ordinal))
					return;

				password = value;
				OnPropertyChanged();
			}
		}

		string confirmPassword;
		public string ConfirmPassword
		{
			get => confirmPassword;
			set
			{
				if (string.Equals(confirmPassword, value, StringComparison.Ordinal))
					return;

				confirmPassword = value;
				OnPropertyChanged();
			}
		}

		#endregion

		/// <summary>
		/// Each key is read only if present, so a missing key leaves the field as it was. The casts
		/// unbox exactly, so a caseId passed as an int instead of a long throws
		/// InvalidCastException.
		/// </summary>
		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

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
				caseId = (long)parameters["caseId"];
			}

			if (parameters.ContainsKey("page"))
			{
				page = (string)parameters["page"];
			}

			if (parameters.ContainsKey("goalId"))
			{
				goalId = (long)parameters["goalId"];
			}

			if (parameters.ContainsKey("goBack"))
			{
				goBack = (bool)parameters["goBack"];
			}

			if (parameters.ContainsKey("case"))
			{
				caseObject = (Case)parameters["case"];
			}

			if (parameters.ContainsKey("goalNumber"))
			{
				goalNumber = (int)parameters["goalNumber"];
			}
			if (parameters.ContainsKey("questionIds"))
			{
				questionIds = (List<int>)parameters["questionIds"];
			}
		}

		/// <summary>
		/// Forward navigation, such as the jump to the dashboard after registering, always passes.
		/// A back navigation passes without a prompt when goBack is set, so the automatic
		/// GoBackAsync in OnNavigatedTo is not stopped. Otherwise the popup's answer decides.
		/// </summary>
		public async Task<bool> CanNavigateAsync(INavigationParameters parameters)
		{
			return
				   parameters.GetNavigationMode() != NavigationMode.Back ||
				   goBack ||
				   await AskBeforeLeaving();
		}

		public override async void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);

			if (goBack)
			{
				await NavigationService.GoBackAsync();
			}
		}

		async Task<bool> AskBeforeLeaving()
		{
			return await popupDialogService.ConfirmAsync(Resources.Strings.Confirmation, Resources.Strings.RegistrationConfirmation);
		}

		/// <summary>
		/// Each step waits for the one before it. The order is credential sign-up, then the account
		/// record with the trimmed email, then login, so the later saves run as the new user. A
		/// failure in any of the first three stops the sequence.
		/// </summary>
		async void Register()
		{
			if (RegisterCommand.IsActive)
				return;

			RegisterCommand.IsActive = true;

			// Read before the calls so that a failed RegisterAuth can be told apart: with no
			// internet it shows a generic message, and otherwise the failure is reported as an
			// email that is already registered.
			var internetAccess = Connectivity.NetworkAccess;

			var isValid = await ValidateFields();

			if (!isValid)
			{
				RegisterCommand.IsActive = false;
				return;
			}

			// The loader appears only after validation passes, and each failure path below hides
			// it before showing its toast.
			await ShowLoader();

			var registerResponse = await authService.RegisterAuth(Email, Password);

			if (!registerResponse.IsSuccess)
			{
				await HideLoader();

				if (internetAccess != NetworkAccess.Internet)
				{
					toastService.Show(Resources.Strings.SomethingWentWrong);
				}
				else
				{
					toastService.Show(Resources.Strings.EmailAlreadyRegistered);
				}

				RegisterCommand.IsActive = false;
				return;
			}

			var command = new UpdateUserCommand
			{
				CompanyName = CompanyName,
				Designation = CompanyDesignation,
				Email = Email.Trim(),
				Name = Name
			};

			var response = await accountService.Register(command);

			if (!response.IsSuccess)
			{
				await HideLoader();

				toastService.Show(Resources.Strings.GenericError);
				RegisterCommand.IsActive = false;
				return;
			}

			var loginResponse = await authService.Login(Email, Password);

			if (!loginResponse.IsSuccess)
			{
				await HideLoader();

				toastService.Show(Resources.Strings.GenericError);
				RegisterCommand.IsActive = false;
				return;
			}

			// The results of these saves are not checked, so a failure here does not stop
			// registration or navigation.
			if (answers != null && answers.Any())
			{
				await quizService.SubmitAnswers(new SubmitAnswersCommand
				{
					Answers = answers,
					Score = score
				}, default);
			}

			if (caseId != null)
			{
				await caseService.SaveCase(new FlagCaseCommand
				{
					CaseId = (long)caseId
				}, default);
			}

			// A goalId of 0 means no goal was passed. After saving, the goal list and the goal's own
			// cached copy are fetched again with forceRefresh true.
			if (goalId != 0)
			{
				await goalService.SaveGoal(new IdCommand
				{
					Id = goalId
				}, default);

				await goalService.GetGoals(true, default);
				await goalService.GetGoalByNumber((int)goalId, true);
			}

			if (questionIds != null && questionIds.Any())
			{
				// The score is saved using the token stored by the maturity service rather than
				// the questionIds themselves.
				var token = maturityService.GetSavedToken();

				await maturityService.SaveScore(new MaturitySaveScoreCommand
				{
					Token = token
				});
			}

			// The caches are refreshed with forceRefresh true, so the destination page shows the
			// new user's data rather than data cached before login.
			dilemmaService.SubmitDilemmasAnswered();
			await accountService.GetUserDetails(true);
			await caseService.GetCaseList(true, default);
			await caseService.GetSavedCases(true, default);

			var parameters = new NavigationParameters();

			if (caseObject != null)
			{
				parameters.Add("case", caseObject);
			}

			if (goalNumber > 0)
			{
				parameters.Add("goalNumber", goalNumber);
			}

			await HideLoader();

			// The leading "/" makes the route absolute, which replaces the navigation stack, so
			// the user cannot go back to this page. For example, goalNumber 3 with page "X" goes
			// to /NavigationPage/DashboardPage/GoalListPage/X, page "X" with goalNumber 0 goes to
			// /NavigationPage/DashboardPage/X, and an empty page goes to the dashboard.
			if (goalNumber > 0 && !string.IsNullOrEmpty(page))
			{
				await NavigationService.NavigateAsync($"/NavigationPage/DashboardPage/GoalListPage/{page}", parameters);
			}
			else if (!string.IsNullOrEmpty(page))
			{
				await NavigationService.NavigateAsync($"/NavigationPage/DashboardPage/{page}", parameters);
			}
			else
			{
				await NavigationService.NavigateAsync("/NavigationPage/DashboardPage");
			}

			deviceService.ResetStatusBarColor();
			// Cleared only after navigation, so taps made while the page is still switching are
			// ignored.
			RegisterCommand.IsActive = false;
		}

		/// <summary>
		/// The checks run in order and stop at the first failure, showing one prompt. For example,
		/// "abcdefgh" with enough length fails the letter-and-digit rule. char.IsNumber also
		/// accepts non-ASCII numerals. Blank but non-empty names pass.
		/// </summary>
		private async Task<bool> ValidateFields()
		{
			if (string.IsNullOrEmpty(Name))
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.Name} {Resources.Strings.IsRequired}");
				return false;
			}

			if (string.IsNullOrEmpty(Email))
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.EmailAddress} {Resources.Strings.IsRequired}");
				return false;
			}

			// Only the trimmed address is validated, and it is the trimmed address that is sent.
			var isEmailValid = EmailValidator.IsEmailValid(Email.Trim());

			if (!isEmailValid)
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.EmailInvalid}");
				return false;
			}

			if (string.IsNullOrEmpty(Password))
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.Password} {Resources.Strings.IsRequired}");
				return false;
			}

			if (Password.Length < Constant.MinimumPasswordLength)
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.PasswordMinLength}");
				return false;
			}

			var isAlphaNumeric = Password.Any(char.IsLetter) && Password.Any(char.IsNumber);

			if (!isAlphaNumeric)
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.PasswordRequirement}");
				return false;
			}

			if (string.IsNullOrEmpty(ConfirmPassword))
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.ConfirmPassword} {Resources.Strings.IsRequired}");
				return false;
			}

			// Ordinal comparison, so the two passwords must match character for character,
			// including case.
			if (Password != ConfirmPassword)
			{
				await popupDialogService.PromptAsync(Resources.Strings.IncorrectFields, $"{Resources.Strings.PasswordAndConfirmDoNotMatch}");
				return false;
			}

			return true;
		}
	}
}
