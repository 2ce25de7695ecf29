/*
 * Drives a contact screen whose bound commands either open one of three fixed web pages in the
 * system browser or start an email to one of two resource-defined addresses. Each handler guards
 * itself with its own command's IsActive flag, set before the awaited call and cleared after it,
 * so a repeated tap while the browser or composer is opening is ignored. All browser pages use a
 * white toolbar with the DarkNavy application color for controls. Email failures caused by missing
 * device support are reported through the injected toast service.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SolroNo.ViewModels
{
    public class ContactUsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Shows the message when email composition is unsupported on the device.
        /// </summary>
        private IToastService toastService;
        
        public ContactUsPageViewModel(INavigationService navigationService, IToastService toastService) : base(navigationService)
        {
            this.toastService = toastService;

            // Each command is bound to one handler, and those handlers test their own command's
            // IsActive, so all five exist before any can run.
            EmailCommand = new DelegateCommand(Email);
            WebsiteCommand = new DelegateCommand(Website);
            Website3BCommand = new DelegateCommand(Website3B);
            Email3BCommand = new DelegateCommand(Email3B);
            WebsiteDifCommand = new DelegateCommand(WebsiteDif);
        }

        /// <summary>
        /// Addresses the composer to Strings.InfoBRAROTOEmail; the user still writes and sends the
        /// message in the mail app.
        /// </summary>
        private async void Email()
        {
            if (EmailCommand.IsActive) return;
            EmailCommand.IsActive = true;
            
            try
            {
                var message = new EmailMessage
                {
                    To = new List<string>() {Strings.InfoBRAROTOEmail}
                };
                // Throws FeatureNotSupportedException when the device cannot compose mail; that
                // case becomes a toast below.
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
                toastService.Show("No e-mail client installed.");
            }
            
            // Reset in both the opened and the unsupported paths so the button works again.
            EmailCommand.IsActive = false;
        }
        
        /// <summary>
        /// Same flow as Email, but addressed to Strings.Email3B and guarded by its own command, so
        /// the two email buttons do not block each other.
        /// </summary>
        private async void Email3B()
        {
            if (Email3BCommand.IsActive) return;
            Email3BCommand.IsActive = true;
            
            try
            {
                var message = new EmailMessage
                {
                    To = new List<string>() {Strings.Email3B}
                };
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
                toastService.Show("No e-mail client installed.");
            }
            
            Email3BCommand.IsActive = false;
        }

        private async void Website()
        {
            // The flag is cleared only after OpenAsync returns, which blocks repeat taps while the
            // browser is launching.
            if (WebsiteCommand.IsActive) return;
            WebsiteCommand.IsActive = true;
            
            await Browser.OpenAsync("https://www.network-site.example/",
                new BrowserLaunchOptions
                {
                    PreferredToolbarColor = Color.White,
                    PreferredControlColor = (Color)Application.Current.Resources["DarkNavy"]
                });
            
            WebsiteCommand.IsActive = false;
        }
        
        /// <summary>
        /// Identical to Website except for the target page and its separate busy flag.
        /// </summary>
        private async void Website3B()
        {
            if (Website3BCommand.IsActive) return;
            Website3BCommand.IsActive = true;
            
            await Browser.OpenAsync("https://www.studio-site.example",
                new BrowserLaunchOptions
                {
                    PreferredToolbarColor = Color.White,
                    PreferredControlColor = (Color)Application.Current.Resources["DarkNavy"]
                });
            
            Website3BCommand.IsActive = false;
        }
        
        /// <summary>
        /// Opens the foundation page with the same colors as the other links; DarkNavy is read from
        /// the application resources by key, so that resource must exist.
        /// </summary>
        private async void WebsiteDif()
        {
            if (WebsiteDifCommand.IsActive) return;
            WebsiteDifCommand.IsActive = true;
            
            await Browser.OpenAsync("https://www.foundation-site.example/english/about-the-foundation",
                new BrowserLaunchOptions
                {
                    PreferredToolbarColor = Color.White,
                    PreferredControlColor = (Color)Application.Current.Resources["DarkNavy"]
                });

            
            WebsiteDifCommand.IsActive = false;
        }

        private string loremIpsum;

        public string LoremIpsum
        {
            get { return loremIpsum; }
            set
            {
                // Ordinal comparison means a value differing only in letter case counts as a
                // change and raises notification, while assigning null to a null field does
                // nothing.
                if (String.Equals(loremIpsum, value, StringComparison.Ordinal)) return;
                
                loremIpsum = value;
                OnPropertyChanged(nameof(LoremIpsum));
            }
        }

        /// <summary>
        /// The command backing fields change only through their properties, which notify the view
        /// whenever a new instance is assigned.
        /// </summary>
        private DelegateCommand emailCommand;

        public DelegateCommand EmailCommand
        {
            get { return emailCommand; }
            set
            {
                if (Equals(emailCommand, value)) return;
                
                emailCommand = value;
                OnPropertyChanged(nameof(EmailCommand));
            }
        }

        private DelegateCommand websiteCommand;

        public DelegateCommand WebsiteCommand
        {
            get { return websiteCommand; }
            set
            {
                if (Equals(websiteCommand, value)) return;
                
                websiteCommand = value;
                OnPropertyChanged(nameof(WebsiteCommand));
            }
        }

        private DelegateCommand website3BCommand;

        public DelegateCommand Website3BCommand
        {
            get { return website3BCommand; }
            set
            {
                if (Equals(website3BCommand, value)) return;
                
                website3BCommand = value;
                OnPropertyChanged(nameof(Website3BCommand));
            }
        }
        
        private DelegateCommand email3BCommand;

        public DelegateCommand Email3BCommand
        {
            get { return email3BCommand; }
            set
            {
                if (Equals(email3BCommand, value)) return;
                
                email3BCommand = value;
                OnPropertyChanged(nameof(Email3BCommand));
            }
        }

        private DelegateCommand websiteDifCommand;

        public DelegateCommand WebsiteDifCommand
        {
            get { return websiteDifCommand; }
            set
            {
                if (Equals(websiteDifCommand, value)) return;
                
                websiteDifCommand = value;
                OnPropertyChanged(nameof(WebsiteDifCommand));
            }
        }
    }
}
