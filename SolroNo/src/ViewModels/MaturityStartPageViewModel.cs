/*
 * Loads the maturity areas when the page is navigated to, and a command passes that list on to the
 * maturity quiz page. Loading runs in two passes. Init fetches the areas without forcing a refresh
 * and publishes them. Refresh then fetches again with forceRefresh and republishes only when the
 * contents differ. A failed service response becomes an empty list, so the view gets an empty list
 * rather than an error.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolroNo.Models;
using SolroNo.Services;

namespace SolroNo.ViewModels
{
    public class MaturityStartPageViewModel : ViewModelBase
    {
        ////////////////////////////////////////////////////////////////////////////////////
        #region Construction
        ////////////////////////////////////////////////////////////////////////////////////

        private readonly IMaturityService maturityService;
        public MaturityStartPageViewModel(
            INavigationService navigationService,
            IMaturityService maturityService)
        : base(navigationService)
        {
            this.maturityService = maturityService;
            // The command's IsActive flag is reused by GoToMaturityQuiz as a busy flag, so
            // repeated taps are dropped.
            GoToMaturityQuizCommand = new DelegateCommand(GoToMaturityQuiz);
        }
        #endregion

        ////////////////////////////////////////////////////////////////////////////////////
        #region Lifecycle Events
        ////////////////////////////////////////////////////////////////////////////////////

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Init is async void and is not awaited, so navigation finishes while the areas are
            // still loading.
            Init();
        }
        #endregion

        ////////////////////////////////////////////////////////////////////////////////////
        #region Methods
        ////////////////////////////////////////////////////////////////////////////////////

        private async void Init()
        {
            // The first pass uses the service's default, non-forced fetch, so something can be
            // shown before the forced fetch in Refresh completes.
            MaturityAreas = await GetData();
            Refresh();
        }

        private async void Refresh()
        {
            List<MaturityArea> data = await GetData(true);
            // List equality in the setter compares references, so it would raise PropertyChanged
            // for every new list. Comparing element by element with MaturityArea's equality keeps
            // an identical result from rebinding the view.
            if (!MaturityAreas.SequenceEqual(data))
            {
                MaturityAreas = data;
            }
        }

        private async Task<List<MaturityArea>> GetData(bool forceRefresh = false)
        {
            var response = await maturityService.GetAreas(forceRefresh);
            if (response.IsSuccess)
            {
                return response.Data;
            }
            else
            {
                // A failed response yields an empty list instead of null, so SequenceEqual in
                // Refresh always has a list to compare.
                return new List<MaturityArea>();
            }
        }

        async void GoToMaturityQuiz()
        {
            if (GoToMaturityQuizCommand.IsActive)
            {
                return;
            }
            // IsActive stays true until NavigateAsync completes, so a second tap during navigation
            // returns early.
            GoToMaturityQuizCommand.IsActive = true;

            var nav = new NavigationParameters
            {
                { "MaturityAreas", this.MaturityAreas }
            };

            // The relative ../ path makes Prism navigate from the parent, so the quiz page takes
            // this page's place in the stack; MaturityAreas is sent as currently loaded.
            await NavigationService.NavigateAsync("../MaturityQuizPage", nav);
            GoToMaturityQuizCommand.IsActive = false;
        }
        #endregion

        ////////////////////////////////////////////////////////////////////////////////////
        #region Properties
        ////////////////////////////////////////////////////////////////////////////////////
        private DelegateCommand goToMaturityQuizCommand;
        public DelegateCommand GoToMaturityQuizCommand
        {
            get => goToMaturityQuizCommand;
            set
            {
                if (Equals(goToMaturityQuizCommand, value))
                {
                    return;
                }
                goToMaturityQuizCommand = value;
                RaisePropertyChanged();
            }
        }
        private List<MaturityArea> maturityAreas;
        public List<MaturityArea> MaturityAreas
        {
            get => maturityAreas;
            set
            {
                if (Equals(MaturityAreas, value))
                {
                    return;
                }
                maturityAreas = value;
                RaisePropertyChanged();
            }
        }
        #endregion

    }
}
