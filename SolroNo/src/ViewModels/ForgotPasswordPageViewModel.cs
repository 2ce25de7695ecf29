/*
 * Starts a password reset. Submit checks that the email is present and matches
 * Constants.EmailRegex. It then sends a ForgotPasswordCommand with the trimmed email through
 * IAccountService, wrapped in RespondWithLoader. On success it navigates to ChangePasswordPage
 * with the trimmed email under the key "email". SubmitCommand.IsActive stays set for the whole
 * attempt, so repeated taps do nothing until it ends.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SolroNo.Core;
using SolroNo.Core.Command;
using SolroNo.Models;
using SolroNo.Services;
using SolroNo.Resources;

namespace SolroNo.ViewModels {
    public class ForgotPasswordPageViewModel : ViewModelBase {
        private IPageDialogService dialogService;
        private IAccountService accountService;
        private IToastService toastService;
        private IPopupDialogService popupDialogService;
        private DelegateCommand submitCommand;
        private string email;

        public ForgotPasswordPageViewModel (INavigationService navigationService, IPageDialogService dialogService, IAccountService accountService, IToastService toastService, IPopupDialogService popupDialogService) : base (navigationService) {
            this.dialogService = dialogService;
            this.accountService = accountService;
            this.toastService = toastService;
            this.popupDialogService = popupDialogService;
            SubmitCommand = new DelegateCommand (Submit);
        }

        public DelegateCommand SubmitCommand {
            get => submitCommand;
            set {
                if (Equals (SubmitCommand, value)) {
                    return;
                }

                submitCommand = value;
                OnPropertyChanged ();
            }
        }

        public string Email {
            get => email;
            set {
                if (string.Equals (Email, value)) {
                    return;
                }

                email = value;
                OnPropertyChanged ();
            }
        }

        private async void Submit () {
            if (SubmitCommand.IsActive) {
                return;
            }

            SubmitCommand.IsActive = true;
      // Clearing IsActive after a validation failure lets the user correct the email and submit
      // again.
      if (!ValidateFields()) {
        SubmitCommand.IsActive = false;
        return;
      }
      
            DataResponse<Response> response = await RespondWithLoader<DataResponse<Response>>(async () => await accountService.ForgotPassword(new ForgotPasswordCommand { Email = Email.Trim () }));
            if (!response.IsSuccess) {
                // Only the exact server message "Invalid email." produces a toast. Any other
                // failure ends silently, apart from re-enabling the command.
                if (response.ErrorMessage == "Invalid email.") {
                    toastService.Show (Strings.EmailInvalid);
                }

                SubmitCommand.IsActive = false;
                return;
            }

            // Trimming here matches the value sent to the service, so the next page receives the
            // same address.
            NavigationParameters parameters = new NavigationParameters { 
                { "email", Email.Trim () }
            };
            await NavigationService.NavigateAsync ("ChangePasswordPage", parameters);
            SubmitCommand.IsActive = false;
        }

        /// <summary>
        /// Stops at the first failing check and shows one prompt, which is not awaited. If the
        /// EmailInvalid string is null, an empty message is shown instead.
        /// </summary>
        private bool ValidateFields () {
            if (string.IsNullOrEmpty (Email)) {
        popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.EmailAddress + " " + Strings.IsRequired);
        return false;
      }

            if (!ValidateEmail ()) {
        popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.EmailInvalid??"");
        return false;
      }

            return true;
        }

        private bool ValidateEmail () {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex (Constants.Constants.EmailRegex);
            return regex.IsMatch (Email.Trim ());
        }
    }
}
