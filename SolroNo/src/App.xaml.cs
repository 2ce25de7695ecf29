/*
 * Boots the Xamarin.Forms app on Prism with the DryIoc container. Prism first calls RegisterTypes,
 * which maps each page to its view model for navigation, registers the services as singletons and
 * then restores a cached authorization on the HTTP service. OnInitialized then loads the XAML,
 * starts App Center analytics and crash reporting, clears secure storage when the local cache
 * looks freshly wiped, and navigates to the start page inside a navigation page. The cache check
 * and the navigation both rely on MonkeyCache being keyed to the application id set just before
 * the lookup.
 */
using System.Collections.Generic;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Plugin.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SolroNo.Services;
using SolroNo.Services.Implementation;
using SolroNo.ViewModels;
using SolroNo.Views;
using Rg.Plugins.Popup.Extensions;
using SolroNo.Models;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms.Xaml;
using SolroNo.Constants;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace SolroNo
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The parameterless constructor passes a null initializer, so no platform-specific
        /// registrations are added.
        /// </summary>
        public App() : this(null) { }

        /// <summary>
        /// Platform projects pass their own initializer so Prism can add their registrations to the
        /// container.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer) { }

        protected override async void OnInitialized()
        {
            InitializeComponent();

            // Analytics and Crashes are both handed to the same start call, so one call sets up
            // event tracking and crash reporting for both platforms.
            AppCenter.Start("ios={IOS_APP_SECRET};android={ANDROID_APP_SECRET}", typeof(Analytics), typeof(Crashes));

            // This runs before the first navigation, so the start page never reads secure storage
            // that this step is about to wipe.
            CheckClearSecureStorage();

            // The "NavigationPage/StartPage" URI pushes StartPage inside the registered
            // NavigationPage, which gives later pages a navigation stack to push onto.
            await NavigationService.NavigateAsync("NavigationPage/StartPage");

        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            RegisterPages(containerRegistry);
            RegisterServices(containerRegistry);
            
            // Resolving works here only because RegisterServices has already run; the HTTP service
            // is a singleton, so the authorization it restores stays on the same instance that
            // later consumers receive.
            Container.Resolve<IHttpService>().SetCachedAuthorization();
        }

        private void RegisterPages(IContainerRegistry registry)
        {

            registry.RegisterPopupNavigationService();
            // NavigationPage is registered without a view model because it only serves as the
            // container segment in navigation URIs.
            registry.RegisterForNavigation<NavigationPage>();
            // Each pairing lets the navigation service build the page and attach its view model by
            // the page's name.
            registry.RegisterForNavigation<StartPage, StartPageViewModel>();
            registry.RegisterForNavigation<DashboardPage, DashboardPageViewModel>();
            registry.RegisterForNavigation<CreateProfilePage, CreateProfilePageViewModel>();
            registry.RegisterForNavigation<ForgotPasswordPage, ForgotPasswordPageViewModel>();
            registry.RegisterForNavigation<ChangePasswordPage, ChangePasswordPageViewModel>();
            registry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            registry.RegisterForNavigation<HomePage, HomePageViewModel>();
            registry.RegisterForNavigation<ProfilePage, ProfilePageViewModel>();
            registry.RegisterForNavigation<EditProfilePage, EditProfilePageViewModel>();
            registry.RegisterForNavigation<QuizPage, QuizPageViewModel>();
            registry.RegisterForNavigation<MyIdeaBankPage, MyIdeaBankPageViewModel>();
            registry.RegisterForNavigation<CasePage, CasePageViewModel>();
            registry.RegisterForNavigation<LoadingPage, LoadingPageViewModel>();
            registry.RegisterForNavigation<CompassAboutPage, CompassAboutPageViewModel>();
            registry.RegisterForNavigation<FilterCasePopup, FilterCasePopupViewModel>();
            registry.RegisterForNavigation<GoalPage, GoalPageViewModel>();
            registry.RegisterForNavigation<CompletionPage, CompletionPageViewModel>();
            registry.RegisterForNavigation<LegalContractPage, LegalContractPageViewModel>();
            registry.RegisterForNavigation<ContactUsPage, ContactUsPageViewModel>();
            registry.RegisterForNavigation<GoalListPage, GoalListPageViewModel>();
            registry.RegisterForNavigation<FeedbackPage, FeedbackPageViewModel>();
            registry.RegisterForNavigation<CustomDialogPage, CustomDialogPageViewModel>();
            registry.RegisterForNavigation<CaseListPage, CaseListPageViewModel>();
            registry.RegisterForNavigation<DilemmaStartPage, DilemmaStartPageViewModel>();
            registry.RegisterForNavigation<DilemmaQuestionnairePage, DilemmaQuestionnairePageViewModel>();
            registry.RegisterForNavigation<MaturityStartPage, MaturityStartPageViewModel>();
            registry.RegisterForNavigation<MaturityQuizPage, MaturityQuizPageViewModel>();
        }

        private void RegisterServices(IContainerRegistry registry)
        {
            registry.RegisterPopupNavigationService();
            // RegisterSingleton makes the container hand out one shared instance of each service
            // for the app's lifetime, so state such as session or cache data is shared across all
            // view models.
            registry.RegisterSingleton<IAuthService, AuthService>();
            registry.RegisterSingleton<IAccountService, AccountService>();
            registry.RegisterSingleton<IHttpService, HttpService>();
            registry.RegisterSingleton<IPhoneService, PhoneService>();
            registry.RegisterSingleton<IQuizService, QuizService>();
            registry.RegisterSingleton<IGoalService, GoalService>();
            registry.RegisterSingleton<ICompassService, CompassService>();
            registry.RegisterSingleton<ICachingService, CachingService>();
            registry.RegisterSingleton<ICaseService, CaseService>();
            registry.RegisterSingleton<ISessionService, SessionService>();
            registry.RegisterSingleton<IPopupDialogService, PopupDialogService>();
            registry.RegisterSingleton<ILogService, LogService>();
            registry.RegisterSingleton<IDilemmaService, DilemmaService>();
            registry.RegisterSingleton<IMaturityService, MaturityService>();
            registry.RegisterSingleton<IExportService, ExportService>();
        }

        private void CheckClearSecureStorage()
        {
            // The application id has to be set before Barrel.Current is first used, because it
            // decides which cache store is opened.
            MonkeyCache.SQLite.Barrel.ApplicationId = "SolroNo";

            //if they deleted the app the cache gets wiped 
            //but the secure storage stuff does not
            //so check for something in the cache, if
            //it's not there you reinstalled or deleted the
            //app so wipe it all out
            var cachedCases = MonkeyCache.SQLite.Barrel.Current.Get<List<Case>>(CacheKeys.GetCase);
            // A null result means nothing is stored under the case cache key, and that is the
            // signal used to treat this as a fresh install.
            if (cachedCases == null)
            {
                SecureStorage.RemoveAll();
            }
        }
    }
}
