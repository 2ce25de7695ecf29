/*
 * Loads dilemma subjects from IDilemmaService for a start page and opens the questionnaire page
 * for a tapped subject. On the first navigation, GetData fetches the subjects and marks each one
 * completed when any of its dilemmas is selected. When the page is shown again, it takes the list
 * from the incoming navigation parameters and orders it by Id. The full list goes out under the
 * same key it is read back from, so the list can pass between this page and the questionnaire
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Models;
using SolroNo.Services;

namespace SolroNo.ViewModels {
    public class DilemmaStartPageViewModel : ViewModelBase {
        private readonly IDilemmaService dilemmaService;
        private readonly IAuthService authService;
        private DelegateCommand<DilemmaSubject> goToDilemmaQuestionnairePageCommand;
        private List<DilemmaSubject> dilemmaSubjects;
        public DilemmaStartPageViewModel (
            INavigationService navigationService,
            IDilemmaService dilemmaService,
            IAuthService authService
            ) : base(navigationService) {
            this.dilemmaService = dilemmaService;
            this.authService = authService;
            GoToDilemmaQuestionnairePageCommand = new DelegateCommand<DilemmaSubject>(
                GoToDilemmaQuestionnairePage);
        }

        public override async void OnNavigatingTo (INavigationParameters parameters) {
            base.OnNavigatingTo(parameters);

            // Only a New navigation fetches from the service. In any other mode, such as coming
            // back to the page, the list passed in is used, or the current one is kept if no list
            // was passed.
            if (parameters.GetNavigationMode() != NavigationMode.New) {
                if (parameters.ContainsKey("DilemmaSubjects")) {
                    DilemmaSubjects = null;
                    List<DilemmaSubject> dilemmaList = (List<DilemmaSubject>)parameters["DilemmaSubjects"];
                    // ToList builds a new list, so the property always gets a new instance.
                    // Subjects come back ordered by ascending Id; for example, Ids 3, 1, 2 become
                    // 1, 2, 3.
                    dilemmaList = dilemmaList.OrderBy(e => e.Id).ToList();
                    DilemmaSubjects = dilemmaList;
                }

                return;
            }

            DilemmaSubjects = await GetData();
        }

        /// <summary>
        /// A subject counts as completed as soon as one of its dilemmas has IsSelected, and the
        /// inner loop stops at that first match. A failed response gives an empty list rather than
        /// null, so bindings receive an empty collection.
        /// </summary>
        private async Task<List<DilemmaSubject>> GetData() {
            DataResponse<List<DilemmaSubject>> response = await this.dilemmaService.GetSubjects();
            if (response.IsSuccess) {
                foreach (DilemmaSubject subject in response.Data) {
                    foreach (var dilemma in subject.Dilemmas) {
                        if (dilemma.IsSelected) {
                            subject.IsCompleted = true;
                            break;
                        }
                    }
                }

                return response.Data;
            }

            return new List<DilemmaSubject>();
        }

        private async void GoToDilemmaQuestionnairePage (
            DilemmaSubject dilemmaSubject) {
            // IsActive works as a busy flag. A second tap while the navigation is being awaited
            // returns here, so only one questionnaire page is pushed.
            if (GoToDilemmaQuestionnairePageCommand.IsActive) {
                return;
            }

            GoToDilemmaQuestionnairePageCommand.IsActive = true;

            NavigationParameters navigationParameters = new NavigationParameters();
            // nameof gives "DilemmaSubjects", the same key OnNavigatingTo reads when this page is
            // shown again.
            navigationParameters.Add(nameof(DilemmaSubjects), DilemmaSubjects);
            navigationParameters.Add("SelectedDilemma", dilemmaSubject);

            await NavigationService.NavigateAsync("DilemmaQuestionnairePage", navigationParameters);
            GoToDilemmaQuestionnairePageCommand.IsActive = false;
        }

        public DelegateCommand<DilemmaSubject> GoToDilemmaQuestionnairePageCommand {
            get => goToDilemmaQuestionnairePageCommand;
            set {
                if (Equals(GoToDilemmaQuestionnairePageCommand, value)) {
                    return;
                }

                goToDilemmaQuestionnairePageCommand = value;
                OnPropertyChanged();
            }
        }

        public List<DilemmaSubject> DilemmaSubjects {
            get => dilemmaSubjects;
            set {
                if (Equals(DilemmaSubjects, value)) {
                    return;
                }

                dilemmaSubjects = value;
                OnPropertyChanged();
            }
        }
    }
}
