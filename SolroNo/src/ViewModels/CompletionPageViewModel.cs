/*
 * Backs a completion screen: when first navigated to, it fetches goals from the goal service,
 * keeps only those flagged as helpful and assigns each a row and column in a three-column grid
 * before exposing them through Goals. Bound commands open external web pages in the system
 * browser, compose an email to a resource-defined address, or navigate to GoalPage with a tapped
 * goal's number. The tap, website and email handlers use their own command's IsActive flag as a
 * busy marker, set before the awaited work and cleared after it, so repeated taps during that work
 * are ignored. IsLoading is true only while the goal fetch is awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;
using Xamarin.Forms;

namespace SolroNo.ViewModels
{
    public class CompletionPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected through the constructor; supplies the goal list read in OnNavigatingTo.
        /// </summary>
        private IGoalService goalService;
        /// <summary>
        /// Used here only to tell the user when the device cannot compose email.
        /// </summary>
        private IToastService toastService;

        public CompletionPageViewModel(INavigationService navigationService, IGoalService goalService, IToastService toastService) : base(navigationService)
        {
            this.goalService = goalService;
            this.toastService = toastService;

            // Each command wraps one private handler below, and those handlers read back their own
            // command's IsActive, so the commands are assigned before any binding can invoke them.
            GoToShopCommand = new DelegateCommand(GoToShop);
            GoalTappedCommand = new DelegateCommand<object>(GoalTapped);
            WebsiteCommand = new DelegateCommand(Website);
            EmailCommand = new DelegateCommand(Email);
        }

        /// <summary>
        /// This is async void because it overrides a Prism hook; the caller does not await it, so
        /// the page can appear while goals are still loading.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            
            var navigationMode = parameters.GetNavigationMode();
            // Only a fresh (New) navigation loads data; navigating back to this page keeps the
            // current Goals instead of fetching and laying them out again.
            if (navigationMode != NavigationMode.New) return;
            
            IsLoading = true;
            
            // The filter, layout and assignment below all run after this await, so Goals changes
            // once, already holding the complete grid.
            DataResponse<List<Goal>> goalsResponse = await goalService.GetGoals(false);
            IsLoading = false;
            
            // Only goals with IsFlaggedAsHelpful pass the filter, and the order they come back in
            // from the service decides their grid positions.
            Goals = GenerateGrid(goalsResponse.Data.Where(e => e.IsFlaggedAsHelpful).ToList());
        }

        /// <summary>
        /// Opens the shop page with a DarkNavy toolbar and white controls; DarkNavy is read from
        /// the application resources by key and cast to Color, so that resource must exist.
        /// </summary>
        private async void GoToShop()
        {
            await Browser.OpenAsync("https://www.google.com",
                new BrowserLaunchOptions
                {
                    PreferredToolbarColor = (Color)Application.Current.Resources["DarkNavy"],
                    PreferredControlColor = Color.White
                });
        }

        /// <summary>
        /// Lays goals out left to right in rows of three by writing Row and Column onto each goal,
        /// then returns the same list instance. For five goals the positions are (row 0, col 0),
        /// (0,1), (0,2), (1,0), (1,1). An empty list comes back unchanged.
        /// </summary>
        private List<Goal> GenerateGrid(List<Goal> list)
        {
            var column = 0;
            var row = 0;

            foreach (var goal in list)
            {
                // The wrap check runs before assignment, so the first goal still lands at row 0,
                // column 0, and each row holds at most three goals.
                if (column > 2)
                {
                    column = 0;
                    row++;
                }
                
                goal.Row = row;
                goal.Column = column;
                
                column++;
            }

            return list;
        }

        private IEnumerable<Goal> GenerateGoals()
        {
            return new List<Goal>
            {
                new Goal() {Column = 0, Row = 0, GoalNo = 1},
                new Goal() {Column = 1, Row = 0, GoalNo = 2},
                new Goal() {Column = 2, Row = 0, GoalNo = 3},
                new Goal() {Column = 0, Row = 1, GoalNo = 4},
                new Goal() {Column = 1, Row = 1, GoalNo = 5},
                new Goal() {Column = 2, Row = 1, GoalNo = 6},
                new Goal() {Column = 0, Row = 2, GoalNo = 7},
                new Goal() {Column = 1, Row = 2, GoalNo = 8},
                new Goal() {Column = 2, Row = 2, GoalNo = 9},
                new Goal() {Column = 0, Row = 3, GoalNo = 10},
                new Goal() {Column = 1, Row = 3, GoalNo = 11},
                new Goal() {Column = 2, Row = 3, GoalNo = 12},
                new Goal() {Column = 0, Row = 4, GoalNo = 13},
                new Goal() {Column = 1, Row = 4, GoalNo = 14},
                new Goal() {Column = 2, Row = 4, GoalNo = 15},
                new Goal() {Column = 0, Row = 5, GoalNo = 16},
                new Goal() {Column = 1, Row = 5, GoalNo = 17}
            };
        }

        /// <summary>
        /// The command parameter must be a boxed int goal number; the cast throws for any other
        /// type.
        /// </summary>
        private async void GoalTapped(object commandParameter)
        {
            // A tap arriving while an earlier navigation is still being awaited is dropped.
            if (GoalTappedCommand.IsActive) return;
            GoalTappedCommand.IsActive = true;
            
            var goalNumber = (int) commandParameter;
            
            var parameters = new ParameterBuilder().Add("goalNumber", goalNumber).Build();
            // GoalPage receives the number under the key goalNumber.
            await NavigationService.NavigateAsync("GoalPage", parameters);

            // Cleared only once navigation completes, which reopens the command to taps.
            GoalTappedCommand.IsActive = false;
        }

        /// <summary>
        /// Opens the platform mail composer addressed to Strings.InfoBRAROTOEmail; a device without
        /// email support gets a toast instead.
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
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
                toastService.Show("No e-mail client installed.");
            }
            
            // Reached after both success and the handled unsupported case, so the button can be
            // used again.
            EmailCommand.IsActive = false;
        }

        /// <summary>
        /// Uses white toolbar and DarkNavy controls, the reverse of GoToShop's colors.
        /// </summary>
        private async void Website()
        {
            if (WebsiteCommand.IsActive) return;
            WebsiteCommand.IsActive = true;
            
            await Browser.OpenAsync("https://www.studio-site.example",
                new BrowserLaunchOptions
                {
                    PreferredToolbarColor = Color.White,
                    PreferredControlColor = (Color)Application.Current.Resources["DarkNavy"]
                });
            
            WebsiteCommand.IsActive = false;
        }


        private List<Goal> goals = new List<Goal>();

        /// <summary>
        /// Assigning a different list raises change notification so the bound grid redraws;
        /// assigning the same instance does nothing, so in-place edits to the list are not
        /// announced.
        /// </summary>
        public List<Goal> Goals
        {
            get { return goals; }
            set
            {
                if (Equals(Goals, value)) return;
                
                goals = value;
                OnPropertyChanged(nameof(Goals));
            }
        }

        private DelegateCommand goToShopCommand;

        public DelegateCommand GoToShopCommand
        {
            get { return goToShopCommand; }
            set
            {
                if (Equals(goToShopCommand, value)) return;
                
                goToShopCommand = value;
                OnPropertyChanged(nameof(GoToShopCommand));
            }
        }

        private DelegateCommand<object> goalTappedCommand;

        public DelegateCommand<object> GoalTappedCommand
        {
            get { return goalTappedCommand; }
            set
            {
                if (Equals(GoalTappedCommand, value)) return;
                
                goalTappedCommand = value;
                OnPropertyChanged(nameof(GoalTappedCommand));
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

        private bool isLoading;

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                // Notification fires only when the value actually flips, so the paired true and
                // false assignments around the fetch produce one change each.
                if (isLoading == value) return;
                
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
    }
}
