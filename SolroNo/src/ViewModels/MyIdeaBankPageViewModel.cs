/*
 * Shows the user's saved favorites, which are cases, goals and a maturity score. The user can
 * select several of them to delete or to mail as an HTML report, and tapping one opens its
 * matching detail page. Favorites load from the account service on a new navigation and reload on
 * pull-to-refresh, or on leaving the page after a change. Deletion and back navigation share
 * state: Delete sets hasChanged, and CanNavigate copies hasChanged, goalNumber and isHelpful into
 * the back parameters for the previous page. Selection lives on each Favorite's IsSelected flag,
 * which Select toggles and which Delete and CompileReport read.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SolroNo.Core.Command;
using SolroNo.Extensions;
using SolroNo.Models;
using SolroNo.Services;
using System.Linq;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;
using Xamarin.Forms;
using SolroNo.Resources;

namespace SolroNo.ViewModels
{
    /// <summary>
    /// IConfirmNavigation makes Prism call CanNavigate before this page is left, which is where the
    /// back parameters are added.
    /// </summary>
    public class MyIdeaBankPageViewModel : ViewModelBase, IConfirmNavigation
    {
        ////////////////////////////////////////////////////////////////////////////////////
        #region Construction
        ////////////////////////////////////////////////////////////////////////////////////

        private readonly ICaseService caseService;
        private readonly IToastService toastService;
        private readonly IAccountService accountService;
        private readonly IGoalService goalService;
        private readonly IPageDialogService dialogService;
        private readonly IPopupDialogService popupDialogService;
        private readonly IMaturityService maturityService;
        private readonly IExportService exportService;

        public MyIdeaBankPageViewModel(
            INavigationService navigationService,
            ICaseService caseService,
            IToastService toastService,
            IAccountService accountService,
            IGoalService goalService,
            IPageDialogService dialogService,
            IPopupDialogService popupDialogService,
            IMaturityService maturityService,
            IExportService exportService
        ) : base(navigationService)
        {
            this.caseService = caseService;
            this.toastService = toastService;
            this.accountService = accountService;
            this.goalService = goalService;
            this.dialogService = dialogService;
            this.popupDialogService = popupDialogService;
            this.maturityService = maturityService;
            this.exportService = exportService;

            // The commands are created once here. FavoriteTapped and CompileReport use their own
            // command's IsActive flag as a busy guard against repeated taps.
            SelectCommand = new DelegateCommand<Favorite>(Select);
            FavoriteTappedCommand = new DelegateCommand<Favorite>(FavoriteTapped);
            CompileReportCommand = new DelegateCommand(CompileReport);
            RefreshCommand = new DelegateCommand(Refresh);
            DeleteCommand = new DelegateCommand(Delete);

           

        }
        #endregion

        private DelegateCommand<Favorite> goToDilemmaStartPageCommand;
        public DelegateCommand<Favorite> GoToDilemmaStartPageCommand
        {
            get => goToDilemmaStartPageCommand;
            set
            {
                if (Equals(GoToDilemmaStartPageCommand, value))
                {
                    return;
                }
                goToDilemmaStartPageCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand<Favorite> selectCommand;
        public DelegateCommand<Favorite> SelectCommand
        {
            get => selectCommand;
            set
            {
                if (Equals(SelectCommand, value))
                {
                    return;
                }
                selectCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand<Favorite> favoriteTappedCommand;
        public DelegateCommand<Favorite> FavoriteTappedCommand
        {
            get => favoriteTappedCommand;
            set
            {
                if (Equals(FavoriteTappedCommand, value))
                {
                    return;
                }
                favoriteTappedCommand = value;
                RaisePropertyChanged();
            }
        }


        private DelegateCommand compileReportCommand;
        public DelegateCommand CompileReportCommand
        {
            get => compileReportCommand;
            set
            {
                if (Equals(compileReportCommand, value))
                {
                    return;
                }
                compileReportCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand refreshCommand;
        public DelegateCommand RefreshCommand
        {
            get => refreshCommand;
            set
            {
                if (Equals(refreshCommand, value))
                {
                    return;
                }
                refreshCommand = value;
                RaisePropertyChanged();
            }
        }


        private DelegateCommand deleteCommand;
        public DelegateCommand DeleteCommand
        {
            get => deleteCommand;
            set
            {
                if (Equals(deleteCommand, value))
                {
                    return;
                }
                deleteCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// hasChanged is set by Delete or by a page returning here, and CanNavigate reports it when
        /// this page is left backwards.
        /// </summary>
        bool hasChanged;
        Case currentCase;
        /// <summary>
        /// goalNumber arrives with the navigation parameters and is handed back only when
        /// hasChanged is true.
        /// </summary>
        int goalNumber;
        /// <summary>
        /// isHelpful is only received from a returning page and passed on when going back; this
        /// class does not change it otherwise.
        /// </summary>
        bool isHelpful;

        #region Properties
        bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }
                isRefreshing = value;
                RaisePropertyChanged();
            }
        }

        bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value)
                {
                    return;
                }
                isLoading = value;
                RaisePropertyChanged();
            }
        }

        double label1FontSize;
        public double Label1FontSize
        {
            get => label1FontSize;
            set
            {
                if (label1FontSize == value)
                {
                    return;
                }
                label1FontSize = value;
                RaisePropertyChanged();
            }
        }

        double label2FontSize;
        public double Label2FontSize
        {
            get => label2FontSize;
            set
            {
                if (label2FontSize == value)
                {
                    return;
                }
                label2FontSize = value;
                RaisePropertyChanged();
            }
        }
        #endregion


        ////////////////////////////////////////////////////////////////////////////////////
        #region Lifecycle Events
        ////////////////////////////////////////////////////////////////////////////////////

        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Only a new navigation loads data. Returning from a child page takes in what that
            // page reported and does not reload the list.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Font sizes are chosen once per new navigation, from the screen width at that
                // moment.
                ApplyFontSizeAdjustments();

                if (parameters.ContainsKey("currentCase"))
                {
                    currentCase = parameters.Get<Case>("currentCase");
                }
                if (parameters.ContainsKey("goalNumber"))
                {
                    goalNumber = parameters.Get<int>("goalNumber");
                }

                // IsLoading covers only the first load, while pull-to-refresh uses IsRefreshing.
                IsLoading = true;
                await LoadData();
                IsLoading = false;
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                if (parameters.ContainsKey("hasChanged"))
                {
                    // The value reported by the page being left replaces the local flag, so it is
                    // then passed on by CanNavigate.
                    hasChanged = parameters.Get<bool>("hasChanged");

                }
                if (parameters.ContainsKey("isHelpful"))
                {
                    isHelpful = parameters.Get<bool>("isHelpful");
                }
            }
        }

        public bool CanNavigate(INavigationParameters parameters)
        {
            // Do only when backing
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // hasChanged is always added. goalNumber and a forced reload follow only when it
                // is true, and the reload is queued on the UI thread so it does not hold up this
                // navigation, which is always allowed.
                parameters.Add("hasChanged", hasChanged);
                if (hasChanged)
                {
                    parameters.Add("goalNumber", goalNumber);
                    RefreshFireAndForget();
                }
                parameters.Add("isHelpful", isHelpful);

            }
            return true;
        }
        #endregion


        ////////////////////////////////////////////////////////////////////////////////////
        #region Commands and Events
        ////////////////////////////////////////////////////////////////////////////////////
        async Task LoadData(bool forceRefresh = false)
        {

            // On success the whole collection is replaced with a new ObservableCollection. On
            // failure Favorites keeps its previous value, and a toast appears unless the failure
            // is an authorization one.
            var response = await accountService.GetFavorites(forceRefresh);

            if (response.IsSuccess)
            {
                Favorites = new ObservableCollection<Favorite>(response.Data);
            }
            else if (!response.IsUnauthorized)
            {
                toastService.Show("Something went wrong. Please try again.");
            }
        }

        void ApplyFontSizeAdjustments()
        {
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // The width in device-independent units is pixels divided by density. For example, 640
            // px at density 2 gives 320, which picks the Small size, while 750 px at density 2
            // gives 375, which picks Default.
            var width = mainDisplayInfo.Width / mainDisplayInfo.Density;
            if (width <= 320)
            {
                Label1FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                Label2FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            }
            else
            {
                Label1FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                Label2FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            }
        }

        void Select(Favorite item)
        {
            // Tapping the selection control toggles the flag on the Favorite itself, so the
            // selection survives until the collection is replaced.
            item.IsSelected = !item.IsSelected;
        }
        async void Refresh()
        {
            IsRefreshing = true;
            // forceRefresh true asks the service for fresh data; IsRefreshing is cleared whether
            // the load succeeds or shows a toast.
            await LoadData(true);
            IsRefreshing = false;
        }

        /// <summary>
        /// Queues LoadData on the UI thread without awaiting it, so Favorites is set there and its
        /// errors surface there.
        /// </summary>
        void RefreshFireAndForget()
        {
            Device.BeginInvokeOnMainThread(async () => await LoadData(true));
        }


        async void FavoriteTapped(Favorite item)
        {
            if (FavoriteTappedCommand.IsActive)
            {
                return;
            }
            FavoriteTappedCommand.IsActive = true;

            // Each favorite type goes to its own page with fromFavorites set. A type outside these
            // three cases navigates nowhere but still clears IsActive below.
            switch (item.Type)
            {
                case FavoriteType.Case:
                    {
                        // The Case is rebuilt from the favorite's fields. IsFlagged is taken from
                        // IsFavorite and MainGoal from GoalNumber.
                        var favoriteCase = new Case
                        {
                            Id = item.Id,
                            MainGoal = item.GoalNumber,
                            Color = item.Color,
                            Goals = item.Goals,
                            IsFlagged = item.IsFavorite,
                            CaseContents1 = item.CaseContents1,
                            CaseContents2 = item.CaseContents2,
                            Segments = item.Segments,
                            Company = item.Company,
                            IsGoalFlaggedAsHelpful = item.IsGoalFlaggedAsHelpful
                        };
                        var parameters = new ParameterBuilder()
                            .Add("case", favoriteCase)
                            .Add("fromFavorites", true)
                            .Build();
                        await NavigationService.NavigateAsync("CasePage", parameters);
                    }
                    break;


                case FavoriteType.Goal:
                    var goalParameters = new ParameterBuilder()
                        .Add("goalNumber", item.GoalNumber)
                        .Add("fromFavorites", true)
                        .Build();
                    await NavigationService.NavigateAsync("GoalPage", goalParameters);
                    break;

                case FavoriteType.Maturity:
                    var maturityParameters = new ParameterBuilder()
                        .Add("maturityScore", item.Score)
                        .Add("fromFavorites", true)
                        .Build();
                    // Only the saved score is passed, so the quiz page receives no areas from
                    // here.
                    await NavigationService.NavigateAsync("MaturityQuizPage", maturityParameters);
                    break;
            }
            FavoriteTappedCommand.IsActive = false;
        }

        private ObservableCollection<Favorite> favorites;
        public ObservableCollection<Favorite> Favorites
        {
            get => favorites;
            set
            {
                if (Equals(Favorites, value))
                {
                    return;
                }
                favorites = value;
                RaisePropertyChanged();
            }
        }

        int GetSelectedCount()
        {
            // Nothing is selected while the favorites have not loaded.
            return Favorites?.Count(e => e.IsSelected) ?? 0;
        }

        bool SelectedAny()
        {
            return GetSelectedCount() > 0;
        }

        void ClearSelected()
        {
            foreach (var favorite in Favorites)
            {
                favorite.IsSelected = false;
            }
        }

        async void Delete()
        {
            // Nothing happens beyond a toast unless at least one favorite is selected.
            if (!SelectedAny())
            {
                toastService.Show(Resources.Strings.AtLeastOneCase);
                return;
            }

            var count = GetSelectedCount();
            var title = "Confirmation";
            // The selected count only chooses between the singular and plural confirmation text.
            var text = count > 1 ? Strings.DeleteTheseCase : Strings.DeleteThisCase;
            var yes = await popupDialogService.ConfirmAsync(title, text);
            if (!yes)
            {
                return;
            }

            await ShowLoader();
            // selectedList is a lazy query over Favorites, so Favorites must stay unmodified until
            // the loop ends. Successful deletions are recorded by removing items from the copy
            // newList instead.
            var selectedList = Favorites.Where(e => e.IsSelected);
            var newList = Favorites.ToList();

            // Delete all the ones that are selected

            foreach (var favorite in selectedList)
            {
                DataResponse<Core.Response> response = null;
                // Cases and goals are deleted by the favorite's Id, while the maturity score is
                // unsaved without an id.
                switch (favorite.Type)
                {
                    case FavoriteType.Case:
                        response = await caseService.DeleteSavedCase(new IdCommand { Id = favorite.Id });
                        break;

                    case FavoriteType.Goal:
                        response = await goalService.DeleteFlaggedGoal(new IdCommand { Id = favorite.Id });
                        break;

                    case FavoriteType.Maturity:
                        response = await maturityService.UnsaveScore();
                        break;
                }
                // Only a successful response removes the favorite from newList, so a failed one
                // stays in the view and stays selected. For example, with three favorites, two
                // selected and one of those deletes failing, newList ends with two items.
                if (response.IsSuccess)
                {
                    newList.Remove(favorite);
                }
            }

            // Clear out all the ones that aren't in the local
            var removeList = Favorites.ToList();
            // The loop walks a copy because Favorites changes inside it. Removing from the same
            // ObservableCollection lets the bound list see each individual removal.
            foreach (var itemToRemove in removeList)
            {
                if (!newList.Contains(itemToRemove))
                {
                    Favorites.Remove(itemToRemove);
                }
            }

            RaisePropertyChanged("Favorites");

            // currentCase came in with the navigation parameters. Its IsFavorite is cleared when
            // its Id no longer appears among the remaining favorites.
            if (currentCase != null)
            {
                if (!newList.Any(e => e.Id == currentCase.Id))
                {
                    currentCase.IsFavorite = false;
                }
            }

            // Force our goals to update
            await goalService.GetGoals(true);

            // The loader is hidden only after the goal list has also been refreshed.
            await HideLoader();
            // hasChanged is set after every confirmed delete run, whatever the individual results
            // were, so leaving the page triggers a reload.
            hasChanged = true;
        }


        async void CompileReport()
        {
            // Every return path below resets IsActive, so the command becomes usable again after
            // each attempt.
            if (CompileReportCommand.IsActive)
            {
                return;
            }
            CompileReportCommand.IsActive = true;

            if (!SelectedAny())
            {
                this.toastService.Show(Resources.Strings.AtLeastOneCase);
                CompileReportCommand.IsActive = false;
                return;
            }

            // The cached user details are allowed here, and they supply both the greeting name and
            // the only recipient.
            var userDetails = await accountService.GetUserDetails(forceRefresh: false);
            // Without the details there is no recipient, so the report is not composed.
            if (!userDetails.IsSuccess)
            {
                this.toastService.Show(Strings.SomethingWentWrong);
                CompileReportCommand.IsActive = false;
                return;
            }
            var name = userDetails.Data.Name;
            // Construct body
            var body = $"{Strings.Hi} {name},<br><br>";
            // The body is built as HTML, with <br> for line breaks, <b> for titles and <a> for
            // links.
            body += $"{Strings.EmailHeader}<br><br>";
            body += $"{Strings.EmailHeader2}<br><br>";
            // Only selected favorites are added, in list order. Each becomes a labelled block
            // followed by a link.
            foreach (var favorite in Favorites)
            {
                if (favorite.IsSelected)
                {
                    if (favorite.Type == FavoriteType.Case)
                    {
                        body += $"{Strings.Case}: <b>{favorite.Company}</b><br>";
                        // A case link joins a fixed base with PdfPath. Only the plain-text copy
                        // has spaces encoded as %20, while the href keeps the raw path.
                        body += $"{Strings.ClickThis} <a href=\"{"https://navigator.example" + favorite.PdfPath}\">{Strings.Link}</a> {Strings.OrUseThisURL}: {("https://navigator.example" + favorite.PdfPath.Replace(" ", "%20"))}<br><br>";
                    }
                    else if (favorite.Type == FavoriteType.Goal)
                    {
                        body += $"{Strings.Goal}: <b>{favorite.GoalNumber} - {favorite.Title}</b><br>";
                        // A goal uses its own Url, treated the same way: raw in the href and
                        // space-encoded in the visible text.
                        body += $"{Strings.ClickThis} <a href=\"{favorite.Url}\">{Strings.Link}</a> {Strings.OrUseThisURL}: {favorite.Url.Replace(" ", "%20")}<br><br>";
                    }
                    else if (favorite.Type == FavoriteType.Maturity)
                    {
                        // The maturity PDF name is fetched each time a selected maturity favorite
                        // is reached, with its own loader. An empty or null name leaves that
                        // section out of the mail.
                        await ShowLoader();
                        var filename = await maturityService.GetMaturityPDF();
                        if (!string.IsNullOrEmpty(filename))
                        {
                            body += $"{Strings.MaturityHeaderEmail}<br>";
                            body += $"{Strings.ClickThis} <a href=\"{filename}\">{Strings.Link}</a> {Strings.OrUseThisURL}: {filename}<br><br>";
                        }
                        await HideLoader();

                    }
                }
            }
            // A fixed footer with the app store links and a further reference follows every
            // report, whatever was selected.
            body += $"<br>Get the Global Goals Business Navigator App here:<br>";
            body += $"iOS: https://itunes.apple.com/app/id0000000000<br>";
            body += $"Android: https://play.google.com/store/apps/details?id=com.example.navigator<br><br>";
            body += $"For more about business opportunities and additional case studies, click here https://www.partner.example";



            try
            {
                // BodyFormat is Html because the body relies on tags. The user's own email is the
                // only entry in To.
                var message = new EmailMessage
                {
                    Subject = Resources.Strings.EmailTitle,
                    Body = body,
                    To = new List<string> { userDetails.Data.Email },
                    BodyFormat = EmailBodyFormat.Html

                };
                // Email.ComposeAsync opens the device's mail composer with the message filled in,
                // and the user sends it from there.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
                this.toastService.Show("No e-mail client installed.");
            }

            // The flag is cleared after the composer opens or after the missing-client toast.
            CompileReportCommand.IsActive = false;

        }
        #endregion
    }
}
