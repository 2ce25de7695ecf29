/*
 * Lets the signed-in user edit their name and email. On the first navigation, the current details
 * are fetched from IAccountService and copied into the bound properties. Save validates the
 * fields, sends an UpdateUserCommand with the email trimmed, and reports the outcome by toast.
 * Required-field and format failures are shown through the popup dialog service instead.
 * SaveCommand.IsActive is set for the length of each save, so repeated taps are ignored.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SolroNo.Core.Command;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;

namespace SolroNo.ViewModels {
    public class EditProfilePageViewModel : ViewModelBase {
        private IPageDialogService dialogService;
        private IAccountService accountService;
        private IToastService toastService;
        private IPopupDialogService popupDialogService;
        private DelegateCommand saveCommand;
        private string name;
        private string email;
        private string companyName;
        private string companyDesignation;

        public EditProfilePageViewModel (INavigationService navigationService, IPageDialogService dialogService, IAccountService accountService, IToastService toastService, IPopupDialogService popupDialogService) : base (navigationService) {
            this.dialogService = dialogService;
            this.accountService = accountService;
            this.toastService = toastService;
            this.popupDialogService = popupDialogService;
            SaveCommand = new DelegateCommand (Save);
        }

        public DelegateCommand SaveCommand {
            get => saveCommand;
            set {
                if (Equals (SaveCommand, value)) {
                    return;
                }

                saveCommand = value;
                OnPropertyChanged ();
            }
        }

        /// <summary>
        /// Setters in this class skip equal values, so PropertyChanged is raised only when a value
        /// really changes.
        /// </summary>
        public string Name {
            get => name;
            set {
                if (string.Equals (Name, value)) {
                    return;
                }

                name = value;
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

 public string CompanyName {
  get => companyName;
  set {
   if (string.Equals(CompanyName, value)) {
    return;
   }

   companyName = value;
   OnPropertyChanged();
  }
 }

 public string CompanyDesignation {
  get => companyDesignation;
  set {
   if (string.Equals(CompanyDesignation, value)) {
    return;
   }

    companyDesignation = value;
    OnPropertyChanged();
   }
  }


  public override async void OnNavigatingTo (INavigationParameters parameters) {
            base.OnNavigatingTo (parameters);
            // In any other navigation mode, whatever the user has typed is kept instead of being
            // reloaded from the server.
            if (parameters.GetNavigationMode () != NavigationMode.New) {
                return;
            }

            DataResponse<User> response = await accountService.GetUserDetails ();
            if (response.IsSuccess) {
                // The company fields are not on the page; they are kept to be sent back unchanged.
                Name = response.Data.Name;
                Email = response.Data.Email;
                CompanyName = response.Data.CompanyName;
                CompanyDesignation = response.Data.Designation;
            }
        }

        private async void Save () {
            if (SaveCommand.IsActive) {
                return;
            }

            SaveCommand.IsActive = true;
            // A failed validation must clear IsActive here; otherwise SaveCommand would stay
            // blocked for the rest of the page's life.
            if (!ValidateFields ()) {
                SaveCommand.IsActive = false;
                return;
            }

            await ShowLoader ();
            DataResponse<bool> response = await accountService.UpdateDetails (new UpdateUserCommand {
                Name = Name,
                    Email = Email.Trim (),
                    CompanyName = CompanyName,
                    Designation = CompanyDesignation
            });
            await HideLoader ();
            // Network state is read after the call and is only looked at when Data is false.
            var access = Connectivity.NetworkAccess;
            // The outcome depends on response.Data and connectivity. True shows UpdateSuccess.
            // False with no Internet access shows SomethingWentWrong. False while online is
            // treated as the email being taken, so a rejected update on a working connection shows
            // EmailAlreadyRegistered.
            if (response.Data) {
                toastService.Show (Strings.UpdateSuccess);
            } else if (access != NetworkAccess.Internet) {
                toastService.Show (Strings.SomethingWentWrong);
            } else {
                toastService.Show (Strings.EmailAlreadyRegistered);
            }

            SaveCommand.IsActive = false;
        }

        /// <summary>
        /// Checks run in order: Name present, Email present, Email format. They stop at the first
        /// failure and show one prompt. The prompt is not awaited, so false is returned while it is
        /// still showing. Whitespace-only values pass the presence checks, because IsNullOrEmpty
        /// does not treat spaces as empty.
        /// </summary>
        private bool ValidateFields () {
            if (string.IsNullOrEmpty (Name)) {
          popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.Name + " " + Strings.IsRequired);
          return false;
      }

            if (string.IsNullOrEmpty (Email)) {
          popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.EmailAddress + " " + Strings.IsRequired);
          return false;
      }

            if (!ValidateEmail ()) {
          popupDialogService.PromptAsync(Strings.IncorrectFields, Strings.EmailInvalid);
          return false;
      }

            return true;
        }

        private bool ValidateEmail () {
            // The pattern comes from Constants.EmailRegex, and a new Regex is built on each call.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex (Constants.Constants.EmailRegex);
            // Surrounding spaces pass the check; Save sends the trimmed value.
            return regex.IsMatch (Email.Trim ());
        }
    }
}
