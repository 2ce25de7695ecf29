/*
 * Start screen view model that, on each navigation to it, loads the case list and then goals 1
 * through 17 one after another. It also offers commands that open the home page and the dashboard
 * page.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Enums;
using SolroNo.Services;

namespace SolroNo.ViewModels
{
    public class StartPageViewModel : ViewModelBase
    {
        readonly ICaseService caseService;
        readonly IGoalService goalService;

        public StartPageViewModel(INavigationService navigationService, ICaseService caseService, IGoalService goalService)
            : base(navigationService)
        {
            this.caseService = caseService;
            this.goalService = goalService;

            CasesCommand = new DelegateCommand(Cases);
            HomeCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("HomePage"));
            Console.WriteLine(NavigationService.GetNavigationUriPath());
        }

        #region -- Public properties --
        DelegateCommand homeCommand;
        public DelegateCommand HomeCommand
        {
            get => homeCommand;
            set
            {
                if (Equals(homeCommand, value))
                    return;
                homeCommand = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand casesCommand;
        public DelegateCommand CasesCommand
        {
            get => casesCommand;
            set
            {
                if (Equals(casesCommand, value))
                    return;
                casesCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion


        #region -- Overrides --
        /// <summary>
        /// The service calls run one at a time and their results are not kept here; the loop makes
        /// seventeen awaited calls, for goal numbers 1 to 17 inclusive.
        /// </summary>
        public async override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            await caseService.GetCaseList();
            for (int i = 1; i <= 17; i++)
                await goalService.GetGoalByNumber(i);
        }
        #endregion


        #region -- Private helpers --
        /// <summary>
        /// IsActive acts as a re-entry guard: a second tap while the dashboard navigation is still
        /// being awaited returns immediately, so DashboardPage is pushed only once.
        /// </summary>
        async void Cases()
        {
            if (CasesCommand.IsActive)
                return;
            CasesCommand.IsActive = true;
            await NavigationService.NavigateAsync("DashboardPage");
            CasesCommand.IsActive = false;
        }
        #endregion
    }
}
