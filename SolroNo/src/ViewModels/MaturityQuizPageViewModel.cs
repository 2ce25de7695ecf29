/*
 * Runs a yes/no maturity quiz over a list of areas, then shows the user's score next to an
 * average. The areas come from navigation parameters or from the maturity service, and a results
 * entry is added at the end. The index field walks through the areas, while Question walks through
 * the questions of the selected area. Yes and No colour the buttons and call Next. Next either
 * shows the next question (on No) or records the chosen question id and moves to the next area (on
 * Yes, or on No at the area's last question). Reaching the results entry sends the ids for
 * scoring, with a generated token when no user is logged in, and Back, RetakeQuiz and SaveResults
 * rewind, restart or store the outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Core.Command;
using SolroNo.Core.DTO;
using SolroNo.Models;
using SolroNo.Services;
using SolroNo.Resources;
using Xamarin.Forms;

namespace SolroNo.ViewModels
{
    /// <summary>
    /// Implements IConfirmNavigationAsync, so Prism asks CanNavigateAsync before the page is left.
    /// </summary>
    public class MaturityQuizPageViewModel : ViewModelBase, IConfirmNavigationAsync
    {
        readonly IPopupDialogService popupDialogService;
        readonly IMaturityService maturityService;
        readonly IAuthService authService;
        readonly IAccountService accountService;
        readonly IExportService exportService;
        readonly IDeviceService deviceService;

        /// <summary>
        /// Ids of questions answered Yes, at most one per area, since a Yes moves on to the next
        /// area. Back and a failed scoring remove the current area's ids so that area can be
        /// answered again.
        /// </summary>
        List<int> questionIds;
        /// <summary>
        /// Position of the selected area in MaturityAreas. It starts at 0 and equals
        /// MaturityAreas.Count() - 1 once the quiz reaches the results entry at the end.
        /// </summary>
        int index;

        private ObservableCollection<MaturityArea> maturityAreas;
        private MaturityArea selectedMaturity;
        private DelegateCommand yesCommand;
        /// <summary>
        /// Both answer buttons start with the LightMintGreen application resource, which must exist
        /// when the view model is built. Black marks the picked answer, and Next checks NoColor ==
        /// Color.Black to tell a No from a Yes.
        /// </summary>
        private Color yesColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
        private Color noColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
        /// <summary>
        /// Next acts only when this is 1. Yes and No set it to 1, and each step that Next completes
        /// sets it back to 0.5.
        /// </summary>
        private Double nextOpacity = 0.5;
        private DelegateCommand backCommand;
        private DelegateCommand noCommand;
        private DelegateCommand retakeQuizCommand;
        private DelegateCommand saveResultsCommand;
        private Boolean isResultVisible;
        private Boolean isQuizVisible = true;
        private MaturityQuestion question;
        /// <summary>
        /// ScrollUp and ScrollToQuestions are raised by name without their values changing. The
        /// notification alone is the signal to bindings.
        /// </summary>
        private byte scrollUp;
        private byte scrollToQuestions;
        private List<Score> score;
        private List<MaturityScore> maturityScore;
        private List<Score> average;
        private Boolean isLoggedIn;
        private Boolean resultSaved;

        public MaturityQuizPageViewModel(
            INavigationService navigationService,
            IPopupDialogService popupDialogService,
            IMaturityService maturityService,
            IAuthService authService,
            IAccountService accountService,
            IExportService exportService,
            IDeviceService deviceService) : base(navigationService)
        {
            this.popupDialogService = popupDialogService;
            this.maturityService = maturityService;
            this.authService = authService;
            this.accountService = accountService;
            this.exportService = exportService;
            this.deviceService = deviceService;

            YesCommand = new DelegateCommand(Yes);
            NoCommand = new DelegateCommand(No);
            BackCommand = new DelegateCommand(Back);
            SaveResultsCommand = new DelegateCommand(SaveResults);
            RetakeQuizCommand = new DelegateCommand(RetakeQuiz);
            // Score, Average and questionIds start empty, so bindings and Add calls never meet
            // null before a result exists.
            Score = new List<Score>();
            Average = new List<Score>();
            questionIds = new List<int>();
        }


        /// <summary>
        /// Builds the area list only for a new navigation, so returning to this page keeps the quiz
        /// position and answers.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                var areas = new List<MaturityArea>();
                // A fromFavorites flag presets ResultSaved, which the results view can use to show
                // the score as already stored.
                if (parameters.ContainsKey("fromFavorites"))
                {
                    ResultSaved = (Boolean)parameters["fromFavorites"];
                }

                if (parameters.ContainsKey("MaturityAreas"))
                {
                    areas = (List<MaturityArea>)parameters["MaturityAreas"];
                }
                else
                {
                    areas = (await maturityService.GetAreas()).Data;
                }

                // Areas are numbered from 1 in list order, so three areas get Count 1, 2 and 3,
                // and every area starts with a chevron and black text.
                var count = 1;
                foreach (var item in areas)
                {
                    item.Count = count;
                    count++;
                }
                foreach (var item in areas)
                {
                    item.HasChevron = true;
                    item.Color = Color.Black;
                }

                // The added entry has only a name and stands for the results. With N quiz areas it
                // sits at index N, and Next compares index against it to know the quiz is over.
                areas.Add(new MaturityArea
                {
                    Name = "Your score compared"
                });

                MaturityAreas = new ObservableCollection<MaturityArea>(areas);
                // On a fresh view model index is 0, so the first area is selected, highlighted in
                // MintGreen and its first question shown. An area without questions would make
                // First throw here.
                SelectedMaturity = MaturityAreas[index];
                MaturityAreas.FirstOrDefault(e => SelectedMaturity.Id == e.Id).Color = (Color)Xamarin.Forms.Application.Current.Resources["MintGreen"];
                Question = SelectedMaturity.MaturityQuestions.First();

                // When a maturityScore parameter is present the page opens straight on the
                // results of those scores, highlighting the results entry.
                if (parameters.ContainsKey("maturityScore"))
                {
                    MaturityScore = (List<MaturityScore>)parameters["maturityScore"];
                    Score = MaturityScore.Select(e => new Score { Name = e.AreaName, Value = e.Score}).ToList();
                    Average = MaturityScore.Select(e => new Score { Name = e.AreaName, Value = e.Average}).ToList();

                    foreach (var item in MaturityAreas)
                    {
                        item.Color = Color.Black;
                    }
                    MaturityAreas.Last().Color = (Color)Xamarin.Forms.Application.Current.Resources["MintGreen"];

                    IsQuizVisible = false;
                    IsResultVisible = true;
                }

                // Read last. CanNavigateAsync uses it to decide whether leaving the results needs
                // confirmation.
                IsLoggedIn = await authService.IsLoggedIn();
            }
        }


        /// <summary>
        /// Navigation goes ahead without a prompt when results are shown to a logged-in user.
        /// Otherwise only back navigation asks for confirmation: a guest pressing back on the
        /// results page is still asked, while a forward move to ProfilePage goes straight through.
        /// </summary>
        public async Task<Boolean> CanNavigateAsync(INavigationParameters parameters)
        {
            if (IsResultVisible && IsLoggedIn)
            {
                return true;
            }
            return parameters.GetNavigationMode() != NavigationMode.Back || await popupDialogService.ConfirmAsync(SolroNo.Resources.Strings.Confirmation, SolroNo.Resources.Strings.MaturityConfirmation);
        }

        /// <summary>
        /// Marks Yes as the picked answer and advances with a scroll to the top. No does the same
        /// but passes false, so Next raises ScrollToQuestions instead.
        /// </summary>
        void Yes()
        {
            YesColor = Color.Black;
            NoColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
            NextOpacity = 1;
            Next();
        }

        void No()
        {
            NoColor = Color.Black;
            YesColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
            NextOpacity = 1;
            Next(false);
        }

        /// <summary>
        /// Advances the quiz after an answer. A No before the area's last question only moves to
        /// the next question. Any other answer closes the area, records the chosen question if
        /// there is one, and either moves to the next area or, after the last area, fetches the
        /// score.
        /// </summary>
        async void Next(Boolean scrollTop = true)
        {
            if (NextOpacity == 1)
            {
                // No on a question that is not the last of its area sets that question's Answer to
                // 2 and shows the next question of the same area. For example, No on the second of
                // four questions shows the third.
                if (NoColor == Color.Black && SelectedMaturity.MaturityQuestions.Any() && SelectedMaturity.MaturityQuestions.Last().Id != Question.Id)
                {
                    var currentIndex = SelectedMaturity.MaturityQuestions.IndexOf(SelectedMaturity.MaturityQuestions.FirstOrDefault(e => e.Id == Question.Id));

                    if (SelectedMaturity.MaturityQuestions.Any())
                    {
                        MaturityAreas.FirstOrDefault(e => e.Id == SelectedMaturity.Id).MaturityQuestions.FirstOrDefault(e => e.Id == Question.Id).Answer = 2;

                        Question = SelectedMaturity.MaturityQuestions[currentIndex + 1];
                        YesColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
                        NoColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
                        NextOpacity = 0.5;

                        // Only No reaches this branch, and it passes scrollTop false, so
                        // ScrollToQuestions is the notification raised here.
                        if (scrollTop)
                        {
                            RaisePropertyChanged("ScrollUp");
                        }
                        else
                        {
                            RaisePropertyChanged("ScrollToQuestions");
                        }

                        return;
                    }
                }
                // No on the last question leaves the area with no chosen question. Question is
                // cleared, and nothing from this area is recorded below.
                if (SelectedMaturity.MaturityQuestions.Last().Id == Question.Id && NoColor == Color.Black)
                {
                    Question = null;
                }
                YesColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
                NoColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
                NextOpacity = 0.5;
                // When there is a chosen question the area records it: IsSelected lets Back return
                // to it, the area's Score takes its Points, its id joins questionIds and its
                // Answer becomes 1.
                if (Question != null)
                {
                    MaturityAreas.FirstOrDefault(e => e.Id == SelectedMaturity.Id).MaturityQuestions.FirstOrDefault(e => e.Id == Question.Id).IsSelected = true;
                }
                if (Question != null)
                {
                    MaturityAreas.FirstOrDefault(e => e.Id == SelectedMaturity.Id).Score = Question.Points;
                }
                // Moves on to the next area. All highlights are cleared before one is set again.
                index = index + 1;

                foreach (var item in MaturityAreas)
                {
                    item.Color = Color.Black;
                }
                if (Question != null)
                {
                    questionIds.Add(Question.Id);
                }

                if (Question != null)
                {
                    MaturityAreas.FirstOrDefault(e => e.Id == SelectedMaturity.Id).MaturityQuestions.FirstOrDefault(e => e.Id == Question.Id).Answer = 1;
                }

                // Example with three quiz areas: MaturityAreas holds four entries. Index 1 or 2
                // selects the next area, while index 3 means the last area was just answered and
                // the score is requested.
                if (index != MaturityAreas.Count() - 1)
                {
                    SelectedMaturity = MaturityAreas[index];
                    MaturityAreas.FirstOrDefault(e => SelectedMaturity.Id == e.Id).Color = (Color)Xamarin.Forms.Application.Current.Resources["MintGreen"];
                    // If the new area has no questions, Question keeps its previous value.
                    if (SelectedMaturity.MaturityQuestions != null && SelectedMaturity.MaturityQuestions.Any())
                    {
                        Question = SelectedMaturity.MaturityQuestions.First();
                    }
                }
                else
                {
                    // When the final area ended without a chosen question, Question is taken from
                    // the last question of MaturityAreas[5], so it is not null afterwards.
                    if (Question == null)
                    {
                        Question = MaturityAreas[5].MaturityQuestions.Last();
                    }
                    await ShowLoader();
                    // A logged-in user's ids are sent as they are. A guest gets a token from
                    // GenerateAndSaveToken, and that same token goes with both the answers and the
                    // score request.
                    if (await authService.IsLoggedIn())
                    {
                        await maturityService.Answer(new MaturityAnswerCommand
                        {
                            QuestionIds = questionIds.ToArray()
                        });

                        // No token is passed for a logged-in user; the second argument is true in
                        // both branches.
                        var result = await maturityService.GetScore(null, true);

                        if (result.IsSuccess)
                        {
                            MaturityScore = result.Data;
                        }
                    }
                    else
                    {
                        var token = maturityService.GenerateAndSaveToken();
                        await maturityService.Answer(new MaturityAnswerCommand
                        {
                            QuestionIds = questionIds.ToArray(),
                            Token = token
                        });

                        var result = await maturityService.GetScore(token, true);
                        if (result.IsSuccess)
                        {
                            MaturityScore = result.Data;
                        }
                        token = null;
                    }
                    // The loader is hidden before the result is checked, so it also goes away when
                    // scoring fails.
                    await HideLoader();
                    // Without a score the last area stays open, and answering it again asks once
                    // more.
                    if (MaturityScore == null)
                    {
                        index--;
                        questionIds.RemoveAll(id => SelectedMaturity.MaturityQuestions.Any(e => e.Id == id));
                        return;
                    }
                    // On success the results entry is highlighted and Score and Average are built
                    // from MaturityScore, one entry per area. The quiz is then hidden and the
                    // results shown.
                    foreach (var item in MaturityAreas)
                    {
                        item.Color = Color.Black;
                    }
                    MaturityAreas.Last().Color = (Color)Xamarin.Forms.Application.Current.Resources["MintGreen"];

                    Score = MaturityScore.Select(e => new Score { Name = e.AreaName, Value = e.Score }).ToList();
                    Average = MaturityScore.Select(e => new Score { Name = e.AreaName, Value = e.Average }).ToList();

                    IsQuizVisible = false;
                    IsResultVisible = true;
                    RaisePropertyChanged("ScrollUp");
                    // Asks the service whether this score is already stored, which sets how the
                    // save option is presented.
                    ResultSaved = await maturityService.IsSaved(MaturityScore);
                }
                // Raised after every area change and after results, so the results branch raises
                // it twice.
                RaisePropertyChanged("ScrollUp");
            }
        }


        /// <summary>
        /// Steps back one question within the area or, at the area's first question, reopens the
        /// previous area. It depends on IsBackVisible hiding the control at the very first
        /// question, because there index would drop to -1 and MaturityAreas[-1] would throw.
        /// </summary>
        void Back()
        {
            var currentIndex = SelectedMaturity.MaturityQuestions.IndexOf(SelectedMaturity.MaturityQuestions.FirstOrDefault(e => e.Id == Question.Id));

            if (Question.Id != SelectedMaturity.MaturityQuestions.FirstOrDefault().Id)
            {
                Question = SelectedMaturity.MaturityQuestions[currentIndex - 1];
                NextOpacity = 0.5;
                RaisePropertyChanged("ScrollToQuestions");
                return;
            }
            index--;
            SelectedMaturity = MaturityAreas[index];
            // The area is answered again, so the id it gave drops out of the answers.
            questionIds.RemoveAll(id => SelectedMaturity.MaturityQuestions.Any(e => e.Id == id));
            foreach (var item in MaturityAreas)
            {
                item.Color = Color.Black;
            }
            MaturityAreas.FirstOrDefault(e => SelectedMaturity.Id == e.Id).Color = (Color)Xamarin.Forms.Application.Current.Resources["MintGreen"];

            // The reopened area shows the question chosen in it earlier, found by IsSelected, or
            // its last question when it ended on No.
            if (SelectedMaturity.Questions != null && SelectedMaturity.Questions.Any())
            {
                Question = SelectedMaturity.MaturityQuestions.FirstOrDefault(e => e.IsSelected);
                if (Question == null)
                {
                    Question = SelectedMaturity.MaturityQuestions.Last();
                }
            }

            RaisePropertyChanged("ScrollUp");
        }

        /// <summary>
        /// Stores the result for a logged-in user; anyone else is sent to log in first.
        /// </summary>
        async void SaveResults()
        {
            if (await authService.IsLoggedIn())
            {
                await ShowLoader();
                // On success favorites are reloaded and the app moves to the dashboard's idea bank
                // by an absolute URI, which in Prism replaces the navigation stack. The loader is
                // hidden here only on failure.
                var result = await maturityService.SaveScore(new MaturitySaveScoreCommand { Token = "" });

                if (result.IsSuccess)
                {
                    await accountService.GetFavorites(true);
                    await NavigationService.NavigateAsync("/NavigationPage/DashboardPage/MyIdeaBankPage");
                    deviceService.ResetStatusBarColor();
                }
                else
                {
                    await HideLoader();
                }
            }
            else
            {
                // Sends a guest to ProfilePage with a prompt text, the answered question ids and
                // the name of the page to continue to.
                INavigationParameters parameter = new ParameterBuilder()
                    .Add("profileText", "To save your results you need to log in")
                    .Add("questionIds", questionIds)
                    .Add("page", "MyIdeaBankPage")
                    .Build();

                await NavigationService.NavigateAsync("ProfilePage", parameter);
            }

        }

        /// <summary>
        /// Resets the quiz to the first question of the first area. Only IsSelected, questionIds,
        /// index, button colours, visibility and highlights are reset. Answer values, area scores
        /// and MaturityScore keep their values until the next pass overwrites them.
        /// </summary>
        void RetakeQuiz()
        {
            foreach (var item in MaturityAreas)
            {
                if (item.MaturityQuestions != null && item.MaturityQuestions.Count > 0)
                {
                    foreach (var question in item.MaturityQuestions)
                    {
                        question.IsSelected = false;
                    }
                }
            }
            questionIds = new List<int>();
            index = 0;

            YesColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
            NoColor = (Color)Xamarin.Forms.Application.Current.Resources["LightMintGreen"];
            SelectedMaturity = MaturityAreas.First();
            Question = SelectedMaturity.MaturityQuestions.First();
            IsQuizVisible = true;
            IsResultVisible = false;
            RaisePropertyChanged("ScrollUp");

            foreach (var item in MaturityAreas)
            {
                item.Color = Color.Black;
            }
            MaturityAreas.First().Color = (Color)Xamarin.Forms.Application.Current.Resources["MintGreen"];

        }

        /// <summary>
        /// MaturityAreas, SelectedMaturity and Question each also raise IsBackVisible, because it
        /// is computed from them and has no setter.
        /// </summary>
        public ObservableCollection<MaturityArea> MaturityAreas
        {
            get => maturityAreas;
            set
            {
                // Equals compares collection references, so assigning a new collection always
                // notifies, even with the same contents.
                if (Equals(MaturityAreas, value))
                {
                    return;
                }

                maturityAreas = value;
                OnPropertyChanged(nameof(IsBackVisible));
                OnPropertyChanged(nameof(MaturityAreas));
            }
        }

        public MaturityArea SelectedMaturity
        {
            get => selectedMaturity;
            set
            {
                if (Equals(selectedMaturity, value))
                {
                    return;
                }

                selectedMaturity = value;
                OnPropertyChanged(nameof(IsBackVisible));
                OnPropertyChanged(nameof(SelectedMaturity));
            }
        }

        public DelegateCommand YesCommand
        {
            get => yesCommand;
            set
            {
                if (Equals(yesCommand, value))
                {
                    return;
                }

                yesCommand = value;
                OnPropertyChanged();
            }
        }

        public Color YesColor
        {
            get => yesColor;
            set
            {
                if (yesColor == value)
                {
                    return;
                }

                yesColor = value;
                OnPropertyChanged();
            }
        }

        public Color NoColor
        {
            get => noColor;
            set
            {
                if (noColor == value)
                {
                    return;
                }

                noColor = value;
                OnPropertyChanged();
            }
        }

        public Double NextOpacity
        {
            get => nextOpacity;
            set
            {
                if (nextOpacity == value)
                {
                    return;
                }

                nextOpacity = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand BackCommand
        {
            get => backCommand;
            set
            {
                if (Equals(backCommand, value))
                {
                    return;
                }

                backCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand NoCommand
        {
            get => noCommand;
            set
            {
                if (Equals(noCommand, value))
                {
                    return;
                }

                noCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand RetakeQuizCommand
        {
            get => retakeQuizCommand;
            set
            {
                if (Equals(retakeQuizCommand, value))
                {
                    return;
                }

                retakeQuizCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand SaveResultsCommand
        {
            get => saveResultsCommand;
            set
            {
                if (Equals(saveResultsCommand, value))
                {
                    return;
                }

                saveResultsCommand = value;
                OnPropertyChanged();
            }
        }

        public Boolean IsResultVisible
        {
            get => isResultVisible;
            set
            {
                if (isResultVisible == value)
                {
                    return;
                }

                isResultVisible = value;
                OnPropertyChanged();
            }
        }

        public Boolean IsQuizVisible
        {
            get => isQuizVisible;
            set
            {
                if (isQuizVisible == value)
                {
                    return;
                }

                isQuizVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting Question to null, as Next does after a final No, also refreshes IsBackVisible.
        /// </summary>
        public MaturityQuestion Question
        {
            get => question;
            set
            {
                if (Equals(question, value))
                {
                    return;
                }

                question = value;
                OnPropertyChanged(nameof(IsBackVisible));
                OnPropertyChanged(nameof(Question));
            }
        }

        public byte ScrollUp
        {
            get => scrollUp;
            set
            {
                if (scrollUp == value)
                {
                    return;
                }

                scrollUp = value;
                OnPropertyChanged();
            }
        }

        public byte ScrollToQuestions
        {
            get => scrollToQuestions;
            set
            {
                if (scrollToQuestions == value)
                {
                    return;
                }

                scrollToQuestions = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Score and Average each hold one Score per area, built from MaturityScore's Score and
        /// Average values respectively. Equals compares list references, so a rebuilt list always
        /// notifies.
        /// </summary>
        public List<Score> Score
        {
            get => score;
            set
            {
                if (Equals(Score, value))
                {
                    return;
                }

                score = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Filled from the score request or from the maturityScore parameter. Next treats null as
        /// failed scoring.
        /// </summary>
        public List<MaturityScore> MaturityScore
        {
            get => maturityScore;
            set
            {
                if (Equals(MaturityScore, value))
                {
                    return;
                }

                maturityScore = value;
                OnPropertyChanged();
            }
        }

        public List<Score> Average
        {
            get => average;
            set
            {
                if (Equals(Average, value))
                {
                    return;
                }

                average = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True when the current question is past the first of its area; otherwise false only
        /// inside the first area. For example, first area and second question gives true, first
        /// area and first question gives false, and third area and first question gives true.
        /// </summary>
        public Boolean IsBackVisible
        {
            get
            {
                if (Question != null && SelectedMaturity != null && Question.Id != SelectedMaturity.MaturityQuestions.FirstOrDefault().Id)
                {
                    return true;
                }
                if (SelectedMaturity != null && MaturityAreas != null && SelectedMaturity.Id == MaturityAreas.First().Id)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Read once on a new navigation and used by CanNavigateAsync. Next and SaveResults ask
        /// authService again rather than reading this.
        /// </summary>
        public Boolean IsLoggedIn
        {
            get => isLoggedIn;
            set
            {
                if (isLoggedIn == value)
                {
                    return;
                }

                isLoggedIn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set from the fromFavorites parameter on arrival or from maturityService.IsSaved after
        /// scoring.
        /// </summary>
        public Boolean ResultSaved
        {
            get => resultSaved;
            set
            {
                if (resultSaved == value)
                {
                    return;
                }

                resultSaved = value;
                OnPropertyChanged();
            }
        }
    }
}
