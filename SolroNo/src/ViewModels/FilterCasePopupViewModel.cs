/*
 * Backs a popup where the user picks one or more of 17 goals to filter cases by. On a New
 * navigation it builds a fresh goal grid, copies the selection from an optional "oldList"
 * parameter by GoalNo, and sets IsCleared when nothing is selected. Tapping a goal flips its
 * IsSelected, and ToggleSelection selects or clears all goals at once. ApplyFilter returns the
 * selected goals to the previous page under "filters", or shows a toast and stays open when none
 * is selected.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;

namespace SolroNo.ViewModels {
    public class FilterCasePopupViewModel : ViewModelBase {
        private readonly IToastService toastService;
        private List<Goal> filterList;
        private DelegateCommand<Goal> filterTappedCommand;
        private DelegateCommand applyFilterCommand;
        private DelegateCommand toggleSelectionCommand;
        private bool isCleared;
        public FilterCasePopupViewModel (INavigationService navigationService, IToastService toastService) :
            base (navigationService) {
            this.toastService = toastService;
            FilterTappedCommand = new DelegateCommand<Goal> (FilterTapped);
            ApplyFilterCommand = new DelegateCommand (ApplyFilter);
            ToggleSelectionCommand = new DelegateCommand (ToggleSelection);
        }

        public override void OnNavigatingTo (INavigationParameters parameters) {
            base.OnNavigatingTo (parameters);
            // Navigation in any other mode leaves FilterList and its selection as they were.
            if (parameters.GetNavigationMode () == NavigationMode.New) {
                IEnumerable<Goal> goals = GenerateGoals ();
                if (parameters.ContainsKey ("oldList")) {
                    IEnumerable<Goal> oldList = parameters["oldList"] as IEnumerable<Goal>;
                    // GenerateGoals returns new instances, so the earlier selection is carried
                    // over by matching GoalNo rather than by reusing the old objects.
                    PreserveFilter (goals, oldList);
                }

                FilterList = new List<Goal> (goals);
                // IsCleared is worked out only here. It is true only when no goal in the new list
                // is selected.
                IsCleared = FilterList.All (e => e.IsSelected == false);
            }
        }

        private void FilterTapped (Goal goal) {
            // Only this goal's own flag changes; IsCleared keeps its value.
            goal.IsSelected = !goal.IsSelected;
        }

        private void ApplyFilter () {
            // Where is deferred, so the selection is read when the receiving page enumerates
            // "filters", not when this line runs.
            IEnumerable<Goal> filters = FilterList.Where (e => e.IsSelected);
            if (filters.Any ()) {
                INavigationParameters navigationParameters = new ParameterBuilder ()
                    .Add ("filters", filters)
                    .Build ();

                // The returned task is not awaited, so ApplyFilter finishes before the back
                // navigation completes.
                NavigationService.GoBackAsync (navigationParameters);
            } else {
                this.toastService.Show (Strings.PleaseSelectGoal);
            }
        }

        private void ToggleSelection () {
            // IsCleared flips first, and every goal is then set to the opposite of it. Starting
            // from false, one tap deselects all 17 goals and sets IsCleared to true; a second tap
            // selects all of them and sets it back to false.
            IsCleared = !IsCleared;
            FilterList.ForEach (e => { e.IsSelected = !IsCleared; });
        }

        private void PreserveFilter (IEnumerable<Goal> goals, IEnumerable<Goal> oldList) {
            // If "oldList" is missing or of another type, the as cast gives null and the default
            // selection is kept.
            if (oldList == null) {
                return;
            }

            foreach (Goal goal in goals) {
                // Goals found in oldList become selected and all others are set to unselected. For
                // example, an old list with GoalNo 3 and 9 selects exactly those two.
                goal.IsSelected = oldList.Any (e => e.GoalNo == goal.GoalNo);
            }
        }

        private IEnumerable<Goal> GenerateGoals () {
            // Goals sit in a three-column grid where GoalNo = Row * 3 + Column + 1. Row 1, Column
            // 0 is goal 4, and goal 17 lands at Row 5, Column 1, so the last row has two goals.
            return new List<Goal> {
                new Goal {
                Column = 0,
                Row = 0,
                GoalNo = 1,
                LocalImageName = Images.IcGoal1
            }, new Goal {
                Column = 1,
                Row = 0,
                GoalNo = 2,
                LocalImageName = Images.IcGoal2
            }, new Goal {
                Column = 2,
                Row = 0,
                GoalNo = 3,
                LocalImageName = Images.IcGoal3
            }, new Goal {
                Column = 0,
                Row = 1,
                GoalNo = 4,
                LocalImageName = Images.IcGoal4
            }, new Goal {
                Column = 1,
                Row = 1,
                GoalNo = 5,
                LocalImageName = Images.IcGoal5
            }, new Goal {
                Column = 2,
                Row = 1,
                GoalNo = 6,
                LocalImageName = Images.IcGoal6
            }, new Goal {
                Column = 0,
                Row = 2,
                GoalNo = 7,
                LocalImageName = Images.IcGoal7
            }, new Goal {
                Column = 1,
                Row = 2,
                GoalNo = 8,
                LocalImageName = Images.IcGoal8
            }, new Goal {
                Column = 2,
                Row = 2,
                GoalNo = 9,
                LocalImageName = Images.IcGoal9
            }, new Goal {
                Column = 0,
                Row = 3,
                GoalNo = 10,
                LocalImageName = Images.IcGoal10
            }, new Goal {
                Column = 1,
                Row = 3,
                GoalNo = 11,
                LocalImageName = Images.IcGoal11
            }, new Goal {
                Column = 2,
                Row = 3,
                GoalNo = 12,
                LocalImageName = Images.IcGoal12
            }, new Goal {
                Column = 0,
                Row = 4,
                GoalNo = 13,
                LocalImageName = Images.IcGoal13
            }, new Goal {
                Column = 1,
                Row = 4,
                GoalNo = 14,
                LocalImageName = Images.IcGoal14
            }, new Goal {
                Column = 2,
                Row = 4,
                GoalNo = 15,
                LocalImageName = Images.IcGoal15
            }, new Goal {
                Column = 0,
                Row = 5,
                GoalNo = 16,
                LocalImageName = Images.IcGoal16
            }, new Goal {
                Column = 1,
                Row = 5,
                GoalNo = 17,
                LocalImageName = Images.IcGoal17
            }
            };
        }

        /// <summary>
        /// Setters in this class ignore a reference-equal value and raise PropertyChanged only when
        /// the field changes.
        /// </summary>
        public List<Goal> FilterList {
            get => filterList;
            set {
                if (Equals (FilterList, value)) {
                    return;
                }

                filterList = value;
                OnPropertyChanged ();
            }
        }

        public DelegateCommand<Goal> FilterTappedCommand {
            get => filterTappedCommand;
            set {
                if (Equals (FilterTappedCommand, value)) {
                    return;
                }

                filterTappedCommand = value;
                OnPropertyChanged ();
            }
        }

        public DelegateCommand ApplyFilterCommand {
            get => applyFilterCommand;
            set {
                if (Equals (applyFilterCommand, value)) {
                    return;
                }

                applyFilterCommand = value;
                OnPropertyChanged ();
            }
        }        
        
        public DelegateCommand ToggleSelectionCommand {
            get => toggleSelectionCommand;
            set {
                if (Equals (toggleSelectionCommand, value)) {
                    return;
                }

                toggleSelectionCommand = value;
                OnPropertyChanged ();
            }
        }

        public bool IsCleared {
            get => isCleared;
            set {
                if (isCleared == value) {
                    return;
                }

                isCleared = value;
                OnPropertyChanged ();
            }
        }
    }
}
