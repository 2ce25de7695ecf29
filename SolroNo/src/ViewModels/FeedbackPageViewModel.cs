/*
 * Collects free-text feedback and sends it as a FeedbackCommand through IAccountService. On
 * success it clears the text, confirms with a toast, and goes back to the previous page after a
 * two-second pause.
 */
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Core;
using SolroNo.Core.Command;
using SolroNo.Models;
using SolroNo.Services;
using SolroNo.Resources;
using System.Threading.Tasks;

namespace SolroNo.ViewModels {
    public class FeedbackPageViewModel : ViewModelBase {
        private IAccountService accountService;
        private IToastService toastService;
        private DelegateCommand sendFeedbackCommand;
        private string feedbackText;

        public FeedbackPageViewModel (INavigationService navigationService,
            IAccountService accountService,
            IToastService toastService
            ) : base (navigationService) {
            this.accountService = accountService;
            this.toastService = toastService;
            SendFeedbackCommand = new DelegateCommand (SendFeedback);
        }

        public DelegateCommand SendFeedbackCommand {
            get => sendFeedbackCommand;
            set {
                if (Equals (SendFeedbackCommand, value)) {
                    return;
                }

                sendFeedbackCommand = value;
                OnPropertyChanged ();
            }
        }

        public string FeedbackText {
            get => feedbackText;
            set {
                if (string.Equals (FeedbackText, value)) {
                    return;
                }

                feedbackText = value;
                OnPropertyChanged ();
            }
        }

        /// <summary>
        /// IsActive blocks repeated taps while a send is pending, so the feedback is submitted once.
        /// </summary>
        private async void SendFeedback () {
            // This check runs before the busy flag and only rejects null or "". Text made only of
            // spaces passes and is sent.
            if (string.IsNullOrEmpty (FeedbackText)) {
                toastService.Show ("Feedback cannot be empty.");
                return;
            }

            if (SendFeedbackCommand.IsActive) {
                return;
            }

            SendFeedbackCommand.IsActive = true;
            await ShowLoader ();
            DataResponse<Response> response = await accountService.SendFeedback (new FeedbackCommand {
                Text = FeedbackText
            });
            await HideLoader ();

            // Only a success clears the text. On failure the typed feedback stays, so it can be
            // sent again.
            if (response.IsSuccess) {
                FeedbackText = null;
                toastService.Show ("Feedback sent!");
                // IsActive is still true during this two-second wait and the back navigation, so
                // taps in that time are ignored as well.
                await Task.Delay (2000);
                await NavigationService.GoBackAsync ();
            } else {
                toastService.Show (Strings.SomethingWentWrong);
            }

            SendFeedbackCommand.IsActive = false;
        }
    }
}
