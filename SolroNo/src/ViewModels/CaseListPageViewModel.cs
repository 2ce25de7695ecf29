/*
 * Backs the case list screen: it loads cases from ICaseService, narrows them by goal filters
 * returned from a filter popup, and opens a case page on tap. Navigation parameters drive reloads:
 * arriving new loads the full list, and returning with "filters" stores and applies them. A true
 * "hasSaved" or "hasChanged" triggers Refresh, which reapplies any stored filter. The
 * "isCasesVisited" flag picked up from a returning page is kept and passed on when this page is
 * itself left backwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Models;
using SolroNo.Services;

namespace SolroNo.ViewModels
{
    public class CaseListPageViewModel : ViewModelBase, IConfirmNavigation
    {
        private readonly ICaseService caseService;

        private List<Case> caseList;
        private DelegateCommand refreshCommand;
        private DelegateCommand<Case> caseTappedCommand;
        private DelegateCommand showFilterCommand;
        private bool isRefreshing;
        /// <summary>
        /// Set when CasePage reports that every case has now been visited; passed on to
        /// DashboardPage when going back.
        /// </summary>
        private bool isCasesVisited;
        /// <summary>
        /// Last goal selection returned from FilterCasePopup, null until one comes back; it is
        /// handed back to the popup as "oldList" and reapplied after each Refresh.
        /// </summary>
        IEnumerable<Goal> filters;

        public List<Case> CaseList
        {
            get { return caseList; }
            set
            {
                // List<T> does not override Equals, so this only skips reassigning the same
                // instance; every freshly built list raises CaseList.
                if (Equals(CaseList, value))
                {
                    return;
                }

                caseList = value;
                OnPropertyChanged(nameof(CaseList));
            }
        }


        public DelegateCommand RefreshCommand
        {
            get { return refreshCommand; }
            set
            {
                if (Equals(refreshCommand, value))
                {
                    return;
                }

                refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }


        public DelegateCommand<Case> CaseTappedCommand
        {
            get { return caseTappedCommand; }
            set
            {
                if (Equals(CaseTappedCommand, value))
                {
                    return;
                }

                caseTappedCommand = value;
                OnPropertyChanged(nameof(CaseTappedCommand));
            }
        }


        public DelegateCommand ShowFilterCommand
        {
            get { return showFilterCommand; }
            set
            {
                if (Equals(showFilterCommand, value))
                {
                    return;
                }

                showFilterCommand = value;
                OnPropertyChanged(nameof(ShowFilterCommand));
            }
        }

        public CaseListPageViewModel(INavigationService navigationService, ICaseService caseService)
            : base(navigationService)
        {
            this.caseService = caseService;
            CaseTappedCommand = new DelegateCommand<Case>(CaseTapped);
            ShowFilterCommand = new DelegateCommand(ShowFilter);
            RefreshCommand = new DelegateCommand(Refresh);
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }

                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            var mode = parameters.GetNavigationMode();
            if (mode == NavigationMode.New)
            {
                LoadCaseList();
            }
            else if (mode == NavigationMode.Back)
            {
                // Only the key's presence matters, not its value, and the OR keeps the flag once
                // set, so later returns without the key don't clear it.
                isCasesVisited |= parameters.ContainsKey("isCasesVisited");
                if (parameters.ContainsKey("filters"))   // apply filter when return back
                {
                    var filters = parameters["filters"] as IEnumerable<Goal>;

                    this.filters = filters;
                    ApplyFilter(filters);
                }
            }

            // The two checks are independent, so a return carrying both flags as true runs Refresh
            // twice.
            if (parameters.ContainsKey("hasSaved") && (bool)parameters["hasSaved"])
            {
                Refresh();
            }

            if (parameters.ContainsKey("hasChanged") && (bool)parameters["hasChanged"])
            {
                Refresh();
            }
        }

        public bool CanNavigate(INavigationParameters parameters)
        {
            // Always returns true, so navigation is never blocked; the method only forwards the
            // visited flag to the page being returned to.
            if (parameters.GetNavigationMode() == NavigationMode.Back && isCasesVisited)
            {
                parameters.Add("isCasesVisited", true);
            }

            return true;
        }

        /// <summary>
        /// Fetches the list again rather than filtering CaseList, so narrowing an already narrowed
        /// list doesn't lose cases. A case is kept when its MainGoal or any entry in Goals matches
        /// a selected GoalNo. An empty goals sequence gives an empty list, and a failed fetch
        /// leaves CaseList as it was.
        /// </summary>
        private async void ApplyFilter(IEnumerable<Goal> goals)
        {
            var response = await caseService.GetCaseList(false);

            if (response.IsSuccess)
            {
                var newCaseList = new List<Case>();

                var casesList = response.Data;


                // A case matching several goals is added once per goal: with goals 3 and 5, a case
                // with MainGoal 3 and Goals {5} is added twice here, and Distinct collapses the
                // two.
                foreach (var goal in goals)
                {
                    var res = casesList.FindAll((e) => e.MainGoal == goal.GoalNo || e.Goals.Contains(goal.GoalNo));
                    if (res != null)
                    {
                        newCaseList.AddRange(res);
                    }
                }

                // Ordering by MainGoal groups the results by their main goal, whichever selected
                // goal matched them.
                CaseList = newCaseList.Distinct().OrderBy((e) => e.MainGoal).ToList();


            }
        }

        private async void LoadCaseList()
        {
            var response = await caseService.GetCaseList(false);

            if (response.IsSuccess)
            {
                this.CaseList = response.Data;
            }
        }

        private async void CaseTapped(Case @case)
        {
            // IsActive is a re-entry guard, so a double tap opens only one CasePage; it is cleared
            // once NavigateAsync completes.
            if (CaseTappedCommand.IsActive)
            {
                return;
            }

            CaseTappedCommand.IsActive = true;
            var parameters = new ParameterBuilder().Add("case", @case).Build();
            await NavigationService.NavigateAsync("CasePage", parameters);
            CaseTappedCommand.IsActive = false;
        }

        private async void ShowFilter()
        {
            if (ShowFilterCommand.IsActive)
            {
                return;
            }

            ShowFilterCommand.IsActive = true;
            var parameters = new ParameterBuilder()
                             .Add("oldList", filters)
                             .Build();

            await NavigationService.NavigateAsync("FilterCasePopup", parameters);
            ShowFilterCommand.IsActive = false;
        }

        /// <summary>
        /// Unlike the other loads, this passes true to GetCaseList and toggles IsRefreshing around
        /// the call for the bound indicator. The full list is set first, then narrowed again by
        /// ApplyFilter, which makes its own GetCaseList(false) call.
        /// </summary>
        private async void Refresh()
        {
            this.IsRefreshing = true;
            var response = await caseService.GetCaseList(true);
            this.IsRefreshing = false;
            if (response.IsSuccess)
            {
                this.CaseList = response.Data;
            }

            if (this.filters != null)
            {
                // Skipping an empty selection keeps the full list instead of the empty one
                // ApplyFilter would produce.
                if (this.filters.Any())
                {
                    ApplyFilter(this.filters);
                }
            }
        }
    }
}
