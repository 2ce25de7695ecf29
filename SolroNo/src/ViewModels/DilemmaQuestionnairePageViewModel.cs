/*
 * View model for a questionnaire page built on Prism and Xamarin.Forms, where the user works
 * through a list of dilemma subjects and picks one option for each. The subjects arrive as
 * navigation parameters, are reordered and shuffled, and the selected subject's options are copied
 * into Dilemmas, the list the page binds to. Taps on options only change IsChecked there. Leaving
 * a subject by tapping another, pressing Next or going to feedback copies the checked state back
 * into the subject as DTOs, marks it completed, saves all subjects, and submits them when the user
 * is logged in. DilemmaSubjects, SelectedDilemma and Dilemmas are shared by every handler and must
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SolroNo.Models;
using SolroNo.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using SolroNo.Extensions;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;
using SolroNo.Helpers;

namespace SolroNo.ViewModels
{
    public class DilemmaQuestionnairePageViewModel : ViewModelBase, IConfirmNavigation
    {
        private readonly ICaseService caseService;
        private readonly IDilemmaService dilemmaService;
        private readonly IAuthService authService;
        /// <summary>
        /// Command fields are created once in the constructor; the IsActive flag on some of them is
        /// used as a guard against overlapping navigations.
        /// </summary>
        private DelegateCommand<object> goalCommand;
        private DelegateCommand<Case> caseTappedCommand;
        private DelegateCommand<Dilemma> dilemmaTappedCommand;
        private DelegateCommand goToFeedbackCommand;
        private List<DilemmaSubject> dilemmaSubjects;
        private List<Dilemma> dilemmas;
        /// <summary>
        /// The subject whose options are shown; the Id lookups in DilemmaSubjects assume it is a
        /// member of that list.
        /// </summary>
        private DilemmaSubject selectedDilemma;
        /// <summary>
        /// Bound to a subject tap; a non-null value triggers the subject switch through
        /// OnPropertyChanged.
        /// </summary>
        private DilemmaSubject tappedDilemma;
        private List<Case> caseList;
        /// <summary>
        /// The subject that the Next button will move to, always taken as the first uncompleted
        /// subject other than the current one.
        /// </summary>
        private DilemmaSubject nextDilemma;
        private bool isNextVisible;
        private bool isResultVisible;
        private bool isResultNextButtonVisible = false;
        private String nextText = "Thank you - continue to next dilemma";
        private DelegateCommand nextCommand;
        private ObservableCollection<Goal> goals;
        private bool isScrollDisabled;

        public DilemmaQuestionnairePageViewModel(INavigationService navigationService,
                                                     ICaseService caseService,
                                                     IDilemmaService dilemmaService,
                                                     IAuthService authService)
                                                     : base(navigationService)
        {
            this.caseService = caseService;
            this.dilemmaService = dilemmaService;
            this.authService = authService;

            CaseTappedCommand = new DelegateCommand<Case>(CaseTapped);
            DilemmaTappedCommand = new DelegateCommand<Dilemma>(DilemmaTapped);
            NextCommand = new DelegateCommand(Next);
            GoToFeedbackCommand = new DelegateCommand(GoToFeedback);
            GoalCommand = new DelegateCommand<object>(Goal);
        }

        /// <summary>
        /// Lets every navigation away proceed, and puts the current subjects in the outgoing
        /// parameters so the next page gets them with their completion state.
        /// </summary>
        public bool CanNavigate(INavigationParameters parameters)
        {
            parameters.Add("DilemmaSubjects", DilemmaSubjects);
            return true;
        }

        /// <summary>
        /// Routing the TappedDilemma change here, after the base notification, makes the setter the
        /// entry point for switching subjects.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            if (args.PropertyName == nameof(TappedDilemma))
            {
                HandleTappedDilemmaChanged();
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Setup runs on every arrival: the start page opens this page with a New navigation
            // carrying the subjects, and coming back runs it again.
            LoadCaseList();
            // LoadCaseList is async void and is not awaited, so CaseList is filled in whenever the
            // service answers, possibly after this method has returned.
            Goals = GenerateGoals();

            if (parameters.ContainsKey("DilemmaSubjects"))
            {
                DilemmaSubjects = (List<DilemmaSubject>)parameters["DilemmaSubjects"];

                // Every subject starts in the fixed hex colour; only the selected one is given the
                // LightMaroon resource colour below.
                foreach (DilemmaSubject dilemmaSubject in DilemmaSubjects)
                {
                    dilemmaSubject.Color = Color.FromHex("#8D8D8D");
                }

                if (parameters.ContainsKey("SelectedDilemma"))
                {
                    SelectedDilemma = (DilemmaSubject)parameters["SelectedDilemma"];

                    // Moves the chosen subject to the front, then the completed ones are moved in
                    // front of it. Example: [A,B,C,D], selected C, B completed gives [C,A,B,D],
                    // then [B,C,A,D].
                    var seletectedDilemma = DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id);
                    DilemmaSubjects.Remove(seletectedDilemma);
                    DilemmaSubjects.Insert(0, seletectedDilemma);

                    var completedDilemmas = new List<DilemmaSubject>();

                    foreach (var dilemma in DilemmaSubjects)
                    {
                        if (dilemma.IsCompleted)
                        {
                            completedDilemmas.Add(dilemma);
                        }
                    }

                    foreach (var completed in completedDilemmas)
                    {
                        DilemmaSubjects.Remove(completed);
                    }

                    // InsertRange keeps the completed subjects in the order they were found, so a
                    // selected subject that is already completed stays first among them.
                    DilemmaSubjects.InsertRange(0, completedDilemmas);

                    var firstDilemmaSubject = DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id);
                    firstDilemmaSubject.Color = (Color)Application.Current.Resources["LightMaroon"];

                    foreach (var dilemmaSubject in DilemmaSubjects)
                    {
                        // Sorting by a fresh Guid per element gives each subject's options a
                        // random order on every arrival.
                        var randomizedDtoList = dilemmaSubject.Dilemmas.OrderBy(x => Guid.NewGuid()).ToList();
                        dilemmaSubject.Dilemmas = null;
                        dilemmaSubject.Dilemmas = randomizedDtoList;
                    }

                    // Only runs when a selected subject was passed; otherwise Dilemmas keeps its
                    // previous value.
                    SetDilemmas();
                }
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Re-raises the notification so bindings pick up SelectedDilemma once the page is
            // shown.
            RaisePropertyChanged("SelectedDilemma");

            IsScrollDisabled = true;

            // Deferred query: it is re-evaluated each time it is enumerated, so it reflects
            // completion flags at that moment.
            var uncompleted = DilemmaSubjects.Where(e => !e.IsCompleted);

            // With every subject completed, the feedback button replaces Next.
            if (!uncompleted.Any())
            {
                NextText = "Thank you - go to the feedback...";
                IsResultNextButtonVisible = true;
            }
            else
            {
                // If any option of the current subject is already checked or saved as selected,
                // Next is offered, pointing at the first other uncompleted subject.
                foreach (var dilemma in Dilemmas)
                {
                    if (dilemma.IsChecked || dilemma.IsSelected)
                    {
                        var remaining = uncompleted.ToList();
                        remaining.Remove(SelectedDilemma);
                        NextDilemma = remaining.FirstOrDefault();
                        IsNextVisible = true;
                    }
                }
            }

            IsScrollDisabled = false;

        }

        /// <summary>
        /// The IsActive check drops taps that arrive while a navigation from this command is still
        /// in progress; the flag is cleared only after NavigateAsync completes.
        /// </summary>
        private async void Goal(object commandParameter)
        {
            if (GoalCommand.IsActive)
                return;

            GoalCommand.IsActive = true;

            // The command parameter must be a boxed int; any other type makes this unboxing cast
            // throw.
            var goalNumber = (int)commandParameter;

            var parameters = new ParameterBuilder().Add("goalNumber", goalNumber).Build();

            await NavigationService.NavigateAsync("GoalPage", parameters);

            GoalCommand.IsActive = false;
        }

        private async void CaseTapped(Case @case)
        {
            if (CaseTappedCommand.IsActive)
                return;

            CaseTappedCommand.IsActive = true;

            var parameters = new ParameterBuilder().Add("case", @case).Build();

            await NavigationService.NavigateAsync("CasePage", parameters);

            CaseTappedCommand.IsActive = false;
        }

        /// <summary>
        /// Builds the 17 goal tiles for a three-column grid: goal n sits at Column (n-1)%3 and Row
        /// (n-1)/3, so goal 17 is at column 1, row 5.
        /// </summary>
        private ObservableCollection<Goal> GenerateGoals()
        {
            return new ObservableCollection<Goal>
            {
                new Goal{Column = 0, Row = 0, GoalNo = 1},
                new Goal{Column = 1, Row = 0, GoalNo = 2},
                new Goal{Column = 2, Row = 0, GoalNo = 3},
                new Goal{Column = 0, Row = 1, GoalNo = 4},
                new Goal{Column = 1, Row = 1, GoalNo = 5},
                new Goal{Column = 2, Row = 1, GoalNo = 6},
                new Goal{Column = 0, Row = 2, GoalNo = 7},
                new Goal{Column = 1, Row = 2, GoalNo = 8},
                new Goal{Column = 2, Row = 2, GoalNo = 9},
                new Goal{Column = 0, Row = 3, GoalNo = 10},
                new Goal{Column = 1, Row = 3, GoalNo = 11},
                new Goal{Column = 2, Row = 3, GoalNo = 12},
                new Goal{Column = 0, Row = 4, GoalNo = 13},
                new Goal{Column = 1, Row = 4, GoalNo = 14},
                new Goal{Column = 2, Row = 4, GoalNo = 15},
                new Goal{Column = 0, Row = 5, GoalNo = 16},
                new Goal{Column = 1, Row = 5, GoalNo = 17},
            };
        }

        /// <summary>
        /// Switches the shown subject to the tapped one, first storing the current subject's answer
        /// if an option is checked.
        /// </summary>
        private async void HandleTappedDilemmaChanged()
        {
            if (TappedDilemma == null)
                return;

            IsNextVisible = false;

            // The answer is stored only when an option is checked; leaving a subject with nothing
            // checked leaves it uncompleted and unsaved.
            foreach (var dilemma in Dilemmas)
            {
                if (dilemma.IsChecked)
                {
                    // IsSelected in the stored DTOs takes each option's IsChecked, which is how a
                    // pick survives switching subjects.
                    DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id).Dilemmas = Dilemmas.Select(e => new DilemmaDTO
                    {
                        Description = e.Description,
                        Id = e.Id,
                        IsSelected = e.IsChecked
                    }).ToList(); ;

                    SelectedDilemma.IsCompleted = true;

                    dilemmaService.SaveDilemmaAnswered(DilemmaSubjects);

                    if (await authService.IsLoggedIn())
                    {
                        dilemmaService.SubmitDilemmasAnswered();
                    }
                }
            }

            // From here SelectedDilemma is the tapped subject, so the recolouring and SetDilemmas
            // below work on it.
            SelectedDilemma = TappedDilemma;

            foreach (var dilemmaSubject in DilemmaSubjects)
            {
                dilemmaSubject.Color = Color.FromHex("#8D8D8D");
            }

            DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id).Color = (Color)Application.Current.Resources["LightMaroon"];

            SetDilemmas();

            // Returning to an already answered subject shows Next at once, unless the feedback
            // button is already showing.
            if(SelectedDilemma.IsCompleted && !IsResultNextButtonVisible)
            {
                IsNextVisible = true;

                var uncompleted = DilemmaSubjects.Where(e => !e.IsCompleted).ToList();
                uncompleted.Remove(SelectedDilemma);
                NextDilemma = uncompleted.FirstOrDefault();
            }

            // Clearing the tap lets the same subject be tapped again later; the resulting
            // notification re-enters this method and returns at the null check.
            TappedDilemma = null;
        }

        /// <summary>
        /// Builds new view items from the selected subject's DTOs; both IsSelected and IsChecked
        /// come from the saved IsSelected, so an answered subject reopens with its pick checked.
        /// </summary>
        private void SetDilemmas()
        {
            Dilemmas = SelectedDilemma.Dilemmas.Select(e => new Dilemma
            {
                Id = e.Id,
                Description = e.Description,
                IsSelected = e.IsSelected,
                IsChecked = e.IsSelected
            }).ToList();
        }

        /// <summary>
        /// Single choice: all options are unchecked before the tapped one is checked.
        /// </summary>
        private void DilemmaTapped(Dilemma dilemma)
        {
            foreach (var item in Dilemmas)
            {
                item.IsChecked = false;
            }

            dilemma.IsChecked = true;

            // A count of 1 means only one subject is still open, so the feedback button is offered
            // in place of Next.
            var list = DilemmaSubjects.Where(e => !e.IsCompleted).ToList();

            if (list != null && list.Count == 1)
            {
                NextText = "Thank you - go to the feedback...";
                IsResultNextButtonVisible = true;
            }
            else
            {
                // Next stays hidden once the feedback button is showing, so the two are not shown
                // together.
                if (!IsResultNextButtonVisible)
                {
                    IsNextVisible = true;
                }

                list.Remove(SelectedDilemma);
                NextDilemma = list.FirstOrDefault();
            }
        }

        /// <summary>
        /// A failed response leaves CaseList unchanged.
        /// </summary>
        private async void LoadCaseList()
        {
            var response = await caseService.GetCaseList(false);

            if (response.IsSuccess)
            {
                CaseList = response.Data;
            }
        }

        private async void Next()
        {
            // Next is hidden first, so it stays hidden if the step fails.
            IsNextVisible = false;

            try
            {
                // The completion flag is set before the uncompleted list is built, so the current
                // subject is already excluded from it.
                SelectedDilemma.IsCompleted = true;

                DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id).Dilemmas = Dilemmas.Select(e => new DilemmaDTO
                {
                    Description = e.Description,
                    Id = e.Id,
                    IsSelected = e.IsChecked
                }).ToList();

                dilemmaService.SaveDilemmaAnswered(DilemmaSubjects);

                if (await authService.IsLoggedIn())
                {
                    dilemmaService.SubmitDilemmasAnswered();
                }

                var uncompleted = DilemmaSubjects.Where(e => !e.IsCompleted).ToList();

                uncompleted.Remove(SelectedDilemma);

                // Moves to the first remaining uncompleted subject; if none remains this is null
                // and the Id lookup below throws, which the empty catch absorbs with no subject
                // switch.
                SelectedDilemma = uncompleted.FirstOrDefault();

                foreach (var dilemmaSubject in DilemmaSubjects)
                {
                    dilemmaSubject.Color = Color.FromHex("#8D8D8D");
                }

                DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id).Color = (Color)Application.Current.Resources["LightMaroon"];

                SetDilemmas();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Stores the last answer the same way as Next, then shows the result view on this page
        /// instead of navigating.
        /// </summary>
        private async void GoToFeedback()
        {
            SelectedDilemma.IsCompleted = true;

            DilemmaSubjects.FirstOrDefault(e => e.Id == SelectedDilemma.Id).Dilemmas = Dilemmas.Select(e => new DilemmaDTO
            {
                Description = e.Description,
                Id = e.Id,
                IsSelected = e.IsChecked
            }).ToList();

            dilemmaService.SaveDilemmaAnswered(DilemmaSubjects);

            if (await authService.IsLoggedIn())
            {
                dilemmaService.SubmitDilemmasAnswered();
            }

            IsResultVisible = true;
        }

        /// <summary>
        /// Each property setter below returns early when the value is unchanged and otherwise
        /// raises a change notification for its own name.
        /// </summary>
        public DelegateCommand<object> GoalCommand
        {
            get => goalCommand;
            set
            {
                if (Equals(GoalCommand, value))
                    return;

                goalCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand<Case> CaseTappedCommand
        {
            get => caseTappedCommand;
            set
            {
                if (Equals(CaseTappedCommand, value))
                    return;

                caseTappedCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand<Dilemma> DilemmaTappedCommand
        {
            get => dilemmaTappedCommand;
            set
            {
                if (Equals(DilemmaTappedCommand, value))
                    return;

                dilemmaTappedCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand GoToFeedbackCommand
        {
            get => goToFeedbackCommand;
            set
            {
                if (Equals(goToFeedbackCommand, value))
                    return;

                goToFeedbackCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// List equality is by reference, so the in-place Remove and Insert calls in OnNavigatingTo
        /// raise no notification; only assigning a different list does.
        /// </summary>
        public List<DilemmaSubject> DilemmaSubjects
        {
            get => dilemmaSubjects;
            set
            {
                if (Equals(DilemmaSubjects, value))
                    return;

                dilemmaSubjects = value;
                OnPropertyChanged();
            }
        }

        public List<Dilemma> Dilemmas
        {
            get => dilemmas;
            set
            {
                if (Equals(Dilemmas, value))
                    return;

                dilemmas = value;
                OnPropertyChanged();
            }
        }

        public DilemmaSubject SelectedDilemma
        {
            get => selectedDilemma;
            set
            {
                if (Equals(SelectedDilemma, value))
                    return;

                selectedDilemma = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting this to a non-null subject starts the subject switch in
        /// HandleTappedDilemmaChanged.
        /// </summary>
        public DilemmaSubject TappedDilemma
        {
            get => tappedDilemma;
            set
            {
                if (Equals(TappedDilemma, value))
                    return;

                tappedDilemma = value;
                OnPropertyChanged();
            }
        }

        public List<Case> CaseList
        {
            get => caseList;
            set
            {
                if (Equals(CaseList, value))
                    return;

                caseList = value;
                OnPropertyChanged();
            }
        }

        public DilemmaSubject NextDilemma
        {
            get => nextDilemma;
            set
            {
                if (Equals(NextDilemma, value))
                    return;

                nextDilemma = value;
                OnPropertyChanged();
            }
        }

        public bool IsNextVisible
        {
            get => isNextVisible;
            set
            {
                if (isNextVisible == value)
                    return;

                isNextVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsResultVisible
        {
            get => isResultVisible;
            set
            {
                if (isResultVisible == value)
                    return;

                isResultVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsResultNextButtonVisible
        {
            get => isResultNextButtonVisible;
            set
            {
                if (isResultNextButtonVisible == value)
                    return;

                isResultNextButtonVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Compared ordinally, so only an exact text change raises a notification.
        /// </summary>
        public string NextText
        {
            get => nextText;
            set
            {
                if (string.Equals(nextText, value, StringComparison.Ordinal))
                    return;

                nextText = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand NextCommand
        {
            get => nextCommand;
            set
            {
                if (Equals(nextCommand, value))
                    return;

                nextCommand = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Goal> Goals
        {
            get => goals;
            set
            {
                if (Equals(goals, value))
                    return;

                goals = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true while OnNavigatedTo works out the Next or feedback state, then back to
        /// false.
        /// </summary>
        public bool IsScrollDisabled
        {
            get => isScrollDisabled;
            set
            {
                if (isScrollDisabled == value)
                    return;

                isScrollDisabled = value;
                OnPropertyChanged();
            }
        }
    }
}
