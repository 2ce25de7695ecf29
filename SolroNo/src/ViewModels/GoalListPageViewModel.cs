/*
 * Shows a fixed grid of 17 goal tiles and opens the goal page for the tile that is tapped. The
 * list is built once, when the page is first opened, and the tapped goal's number is passed on in
 * the "goalNumber" parameter. An isCertified flag arrives in back-navigation parameters, as
 * GoalPageViewModel.CanNavigate adds them. It is stored here and added again when this page is
 * itself left by going back, so the flag can travel up more than one level.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Core;
using SolroNo.Models;
using SolroNo.Services;

namespace SolroNo.ViewModels
{
    /// <summary>
    /// Prism calls CanNavigateAsync through IConfirmNavigationAsync before this page is left, which
    /// is where isCertified is passed further back.
    /// </summary>
    public class GoalListPageViewModel : ViewModelBase, IConfirmNavigationAsync
    {
        private readonly IGoalService goalService;
        private readonly IAuthService authService;
        /// <summary>
        /// Set only from back-navigation parameters and never reset, so once true it stays true for
        /// the life of this instance.
        /// </summary>
        private bool isCertified;
        private DelegateCommand<object> goalCommand;
        private ObservableCollection<Goal> goals;
        private double boxSize;
        private bool isLoading;

        public GoalListPageViewModel(
            INavigationService navigationService,
            IGoalService goalService,
            IAuthService authService)
            : base(navigationService)
        {
            this.goalService = goalService;
            this.authService = authService;
            // The command is created once, and its IsActive flag is the guard that Goal uses
            // against repeated taps.
            GoalCommand = new DelegateCommand<object>(Goal);
        }
        
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // The list is built only on a fresh navigation, so coming back from a goal keeps the
            // same collection instance and does not rebuild the grid.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                Goals = GenerateGoals();
               
            }

            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // Back navigation that does not carry the key leaves the stored flag unchanged; a
                // value that is not a bool would make the cast throw.
                if (parameters.ContainsKey("isCertified"))
                {
                    isCertified = (bool) parameters["isCertified"];
                }
            }
        }

        /// <summary>
        /// Always returns true, so it never blocks leaving the page. A false flag is never added,
        /// so the previous page keeps whatever value it already had.
        /// </summary>
        public new async Task<bool> CanNavigateAsync(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back && isCertified)
            {
                parameters.Add("isCertified", isCertified);
            }

            return true;
        }

        private async void Goal(object commandParameter)
        {
            // A second tap while the first navigation is still being awaited returns here, so only
            // one GoalPage is pushed.
            if (GoalCommand.IsActive)
            {
                return;
            }

            GoalCommand.IsActive = true;

            // The bound command parameter must be a boxed int, such as a Goal's GoalNo, or this
            // cast throws.
            var goalNumber = (int) commandParameter;

            // GoalPageViewModel reads this "goalNumber" key to load the goal.
            var navParams = new ParameterBuilder()
                .Add("goalNumber", goalNumber)
                .Build();
            
            await NavigationService.NavigateAsync("GoalPage", navParams);

            // Cleared only after the awaited navigation completes, which re-enables taps.
            GoalCommand.IsActive = false;
        }

        private ObservableCollection<Goal> GenerateGoals()
        {
            // The goals run row by row across 3 columns, so GoalNo = Row * 3 + Column + 1. For
            // example, Row 5 and Column 1 give 5 * 3 + 1 + 1 = 17. The last row holds only two
            // tiles.
            return new ObservableCollection<Goal>
            {
                new Goal {Column = 0, Row = 0, GoalNo = 1},
                new Goal {Column = 1, Row = 0, GoalNo = 2},
                new Goal {Column = 2, Row = 0, GoalNo = 3},
                new Goal {Column = 0, Row = 1, GoalNo = 4},
                new Goal {Column = 1, Row = 1, GoalNo = 5},
                new Goal {Column = 2, Row = 1, GoalNo = 6},
                new Goal {Column = 0, Row = 2, GoalNo = 7},
                new Goal {Column = 1, Row = 2, GoalNo = 8},
                new Goal {Column = 2, Row = 2, GoalNo = 9},
                new Goal {Column = 0, Row = 3, GoalNo = 10},
                new Goal {Column = 1, Row = 3, GoalNo = 11},
                new Goal {Column = 2, Row = 3, GoalNo = 12},
                new Goal {Column = 0, Row = 4, GoalNo = 13},
                new Goal {Column = 1, Row = 4, GoalNo = 14},
                new Goal {Column = 2, Row = 4, GoalNo = 15},
                new Goal {Column = 0, Row = 5, GoalNo = 16},
                new Goal {Column = 1, Row = 5, GoalNo = 17}
            };
        }

        public DelegateCommand<object> GoalCommand
        {
            get => goalCommand;
            set
            {
                // Equals compares by reference here, so assigning the same command instance raises
                // no change notification.
                if (Equals(GoalCommand, value))
                {
                    return;
                }

                goalCommand = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Goal> Goals
        {
            get => goals;
            set
            {
                if (Equals(Goals, value))
                {
                    return;
                }

                goals = value;
                OnPropertyChanged();
            }
        }
        
        public double BoxSize
        {
            get => boxSize;
            set
            {
                // Compares doubles exactly, so any different value, however small the difference,
                // raises PropertyChanged.
                if (BoxSize == value)
                {
                    return;
                }

                boxSize = value;
                OnPropertyChanged();
            }
        }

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
                OnPropertyChanged();
            }
        }
    }
}
