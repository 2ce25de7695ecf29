/*
 * Sets a new password after a reset. The email arrives as a navigation parameter, and Submit
 * checks the form, verifies the code against that email, then changes the password with a reset
 * token from IAuthService. Each step stops at its first failure and hides the loader; success
 * shows a toast, waits a second and navigates to the login page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SolroNo.Resources;
using SolroNo.Core.Command;
using SolroNo.Core.Constants;
using SolroNo.Models;
using SolroNo.Services;
using Xamarin.Essentials;

namespace SolroNo.ViewModels
{
    public class ChangePasswordPageViewModel : ViewModelBase
    {
        private IPageDialogService dialogService;
        private IAuthService authService;
        private IAccountService accountService;
        private IToastService toastService;
        private IPopupDialogService popupDialogService;
        /// <summary>
        /// Taken from the "email" navigation parameter; it stays null if none was passed.
        /// </summary>
        private string email;

        private DelegateCommand submitCommand;
        private string newPassword;
        private string confrimNewPassword;
        private string verificationCode;

        public ChangePasswordPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAuthService authService,
            IAccountService accountService,
            IToastService toastService,
            IPopupDialogService popupDialogService)
            : base(navigationService)
        {
            this.dialogService = dialogService;
            this.authService = authService;
            this.accountService = accountService;
            this.toastService = toastService;
            this.popupDialogService = popupDialogService;
            SubmitCommand = new DelegateCommand(Submit);
        }

        public DelegateCommand SubmitCommand
        {
            get { return submitCommand; }
            set
            {
                if (Equals(submitCommand, value))
                {
                    return;
                }

                submitCommand = value;
                OnPropertyChanged(nameof(SubmitCommand));
            }
        }

        public string NewPassword
        {
            get { return newPassword; }
            set
            {
                // Ordinal comparison, so only an exact character match skips the change
                // notification.
                if (string.Equals(newPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                newPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public string ConfirmNewPassword
        {
            get { return confrimNewPassword; }
            set
            {
                if (string.Equals(confrimNewPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                confrimNewPassword = value;
                OnPropertyChanged(nameof(ConfirmNewPassword));
            }
        }

        public string VerificationCode
        {
            get { return verificationCode; }
            set
            {
                if (string.Equals(verificationCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                verificationCode = value;
                OnPropertyChanged(nameof(VerificationCode));
            }
        }


        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (parameters.ContainsKey("email"))
            {
                this.email = (string)parameters["email"];
            }
        }

        /// <summary>
        /// VerificationCode is not checked locally; it is sent as is, as the Password of a User
        /// holding the stored email.
        /// </summary>
        private async void Submit()
        {
            var valid = ValidateFields();
            if (!valid)
            {
                return;
            }

            var user = new User()
            {
                Email = email,
                Password = VerificationCode
            };
            await ShowLoader();
            var verificationResponse = await authService.VerifyVerificationCode(user);
            if (!verificationResponse.IsSuccess)
            {
                await HideLoader();
                toastService.Show(Strings.VerificationCodeInvalid);
                return;
            }
            var resetPasswordCommand = new ResetPasswordCommand()
            {
                NewPassword = this.NewPassword
            };
            // The token is fetched only after verification succeeds, and it is sent with the new
            // password.
            resetPasswordCommand.ResetPasswordToken = await authService.GetResetPasswordToken();
            var resetPasswordResponse = await accountService.ChangePassword(resetPasswordCommand);
            if (!resetPasswordResponse.IsSuccess)
            {
                await HideLoader();
                // A failed change shows a toast only when there is no internet access; otherwise
                // the page stays as it is with no message.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    toastService.Show(Strings.SomethingWentWrong);
                }
                return;
            }
            toastService.Show("Change password successful. Login in with your new password.");
            // The one-second delay keeps the toast visible before the page is left.
            await Task.Delay(1000);
            // The leading slash makes this an absolute Prism navigation, so the stack is replaced
            // by the login page and the user can't go back here.
            await this.NavigationService.NavigateAsync("/NavigationPage/LoginPage");
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which shows a prompt without awaiting
        /// it and returns false. For example, "password", if it meets the minimum length, passes
        /// the letter test but has no digit, so it gets the PasswordRequirement message. The match
        /// check comes last, after both fields are known to be non-blank.
        /// </summary>
        private bool ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(NewPassword))
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.NewPassword + " " + Strings.IsRequired);
                return false;
            }

            if (NewPassword.Length < Constant.MinimumPasswordLength)
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.PasswordMinLength ?? "");
                return false;
            }

            // char.IsNumber accepts any Unicode numeric character, not only 0 to 9.
            if (NewPassword.Any(char.IsLetter) == false || NewPassword.Any(char.IsNumber) == false)
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.PasswordRequirement ?? "");
                return false;
            }

            if (string.IsNullOrWhiteSpace(ConfirmNewPassword))
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.ConfirmNewPassword + " " + Strings.IsRequired);
                return false;
            }

            if (NewPassword != ConfirmNewPassword)
            {
                popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.PasswordAndConfirmDoNotMatch ?? "");
                return false;
            }

            return true;
        }
    }
}
