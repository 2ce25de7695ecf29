/*
 * Drives a true/false quiz screen: on a fresh navigation it either shows the user's stored result
 * or loads a question set, then walks through the questions one at a time. A swipe grades the
 * current question and shows feedback, and NextQuestion clears that feedback and advances, or, on
 * the last question, computes the score, builds the answer list and submits it when the user is
 * logged in. The fields currentQuestionIndex, score and answers are shared between these handlers.
 * QuestionNumber doubles as the completion marker that the back-navigation guard compares against
 * Strings.QuizCompleted. Guests who finish are sent to ProfilePage together with their answers and
 * score.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using SolroNo.Core.Command;
using SolroNo.Core.DTO;
using SolroNo.Enums;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Prism.Services;

namespace SolroNo.ViewModels
{
    /// <summary>
    /// Implements IConfirmNavigationAsync so that Prism consults CanNavigateAsync before the page
    /// is left.
    /// </summary>
    public class QuizPageViewModel : ViewModelBase, IConfirmNavigationAsync
    {
        readonly IQuizService quizService;
        readonly IAuthService authService;
        readonly ICaseService caseService;
        readonly IPageDialogService dialogService;
        readonly IPopupDialogService popupDialogService;
        /// <summary>
        /// Index into Questionnaire of the question on screen; GoToNextQuestion writes to that
        /// entry and NextQuestion advances it, so it must stay below Questionnaire.Count.
        /// </summary>
        int currentQuestionIndex;
        /// <summary>
        /// Number of questions whose State is Correct, set only when the last question is passed;
        /// kept so CompletedButton can hand it to ProfilePage.
        /// </summary>
        int score;
        /// <summary>
        /// One entry per question with its Id and the user's MyAnswer, built at completion for
        /// SubmitAnswers and for the ProfilePage parameters.
        /// </summary>
        SubmitAnswersCommand.Answer[] answers;
        /// <summary>
        /// Set when the page is returned to with a goBack parameter; OnNavigatedTo then navigates
        /// back once more.
        /// </summary>
        bool goBack;

        public QuizPageViewModel(INavigationService navigationService, IQuizService quizService, IAuthService authService, ICaseService caseService,
        IPageDialogService dialogService, IPopupDialogService popupDialogService) : base(navigationService)
        {
            this.quizService = quizService;
            this.authService = authService;
            this.caseService = caseService;
            this.dialogService = dialogService;
            this.popupDialogService = popupDialogService;

            BackCommand = new DelegateCommand(Back);
            ProfileCommand = new DelegateCommand(Profile);
            SwipeLeftCommand = new DelegateCommand(SwipeLeft);
            SwipeRightCommand = new DelegateCommand(SwipeRight);
            CompletedButtonCommand = new DelegateCommand(CompletedButton);
            NextQuestionCommand = new DelegateCommand(NextQuestion);
        }

        #region -- Public properties --
        DelegateCommand backCommand;
        public DelegateCommand BackCommand
        {
            get => backCommand;
            set
            {
                if (Equals(backCommand, value))
                    return;
                backCommand = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand profileCommand;
        public DelegateCommand ProfileCommand
        {
            get => profileCommand;
            set
            {
                if (Equals(profileCommand, value))
                    return;
                profileCommand = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand swipeRightCommand;
        public DelegateCommand SwipeRightCommand
        {
            get => swipeRightCommand;
            set
            {
                if (Equals(swipeRightCommand, value))
                    return;
                swipeRightCommand = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand swipeLeftCommand;
        public DelegateCommand SwipeLeftCommand
        {
            get => swipeLeftCommand;
            set
            {
                if (Equals(swipeLeftCommand, value))
                    return;
                swipeLeftCommand = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand completedButtonCommand;
        public DelegateCommand CompletedButtonCommand
        {
            get => completedButtonCommand;
            set
            {
                if (Equals(completedButtonCommand, value))
                    return;
                completedButtonCommand = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand nextQuestionCommand;
        public DelegateCommand NextQuestionCommand
        {
            get => nextQuestionCommand;
            set
            {
                if (Equals(nextQuestionCommand, value))
                    return;
                nextQuestionCommand = value;
                OnPropertyChanged();
            }
        }

        ObservableCollection<Questionnaire> questionnaire;
        public ObservableCollection<Questionnaire> Questionnaire
        {
            get => questionnaire;
            set
            {
                if (Equals(this.Questionnaire, value))
                    return;
                questionnaire = value;
                OnPropertyChanged();
            }
        }
        #endregion


        #region -- Bindings --
        /// <summary>
        /// Read from the application resources when the view model is constructed, so the Green and
        /// Red entries must already be loaded by then.
        /// </summary>
        Color yesColor = (Color)Application.Current.Resources["Green"];
        public Color YesColor
        {
            get => yesColor;
            set
            {
                if (yesColor == value)
                    return;
                yesColor = value;
                OnPropertyChanged();
            }
        }

        Color noColor = (Color)Application.Current.Resources["Red"];
        public Color NoColor
        {
            get => noColor;
            set
            {
                if (noColor == value)
                    return;
                noColor = value;
                OnPropertyChanged();
            }
        }

        double yesSize = 18;
        public double YesSize
        {
            get => yesSize;
            set
            {
                if (yesSize == value)
                    return;
                yesSize = value;
                OnPropertyChanged();
            }
        }

        double noSize = 18;
        public double NoSize
        {
            get => noSize;
            set
            {
                if (noSize == value)
                    return;
                noSize = value;
                OnPropertyChanged();
            }
        }

        Color backgroundColor;
        public Color BackgroundColor
        {
            get => backgroundColor;
            set
            {
                if (backgroundColor == value)
                    return;
                backgroundColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as a single space rather than null, then holds either the "Question n/total"
        /// label or Strings.QuizCompleted; CanNavigateAsync and AskBeforeLeaving test for the
        /// latter to decide whether the quiz is finished.
        /// </summary>
        string questionNumber = " ";
        public string QuestionNumber
        {
            get => questionNumber;
            set
            {
                if (string.Equals(questionNumber, value, StringComparison.Ordinal))
                    return;
                questionNumber = value;
                OnPropertyChanged();
            }
        }

        string questionText;
        public string QuestionText
        {
            get => questionText;
            set
            {
                if (string.Equals(questionText, value, StringComparison.Ordinal))
                    return;
                questionText = value;
                OnPropertyChanged();
            }
        }

        string answerResult;
        public string AnswerResult
        {
            get => answerResult;
            set
            {
                if (string.Equals(answerResult, value, StringComparison.Ordinal))
                    return;
                answerResult = value;
                OnPropertyChanged();
            }
        }

        string completedButtonText;
        public string CompletedButtonText
        {
            get => completedButtonText;
            set
            {
                if (string.Equals(completedButtonText, value, StringComparison.Ordinal))
                    return;
                completedButtonText = value;
                OnPropertyChanged();
            }
        }

        string correctAnswer;
        public string CorrectAnswer
        {
            get => correctAnswer;
            set
            {
                if (string.Equals(correctAnswer, value, StringComparison.Ordinal))
                    return;
                correctAnswer = value;
                OnPropertyChanged();
            }
        }

        string answerDescription;
        public string AnswerDescription
        {
            get => answerDescription;
            set
            {
                if (string.Equals(answerDescription, value, StringComparison.Ordinal))
                    return;
                answerDescription = value;
                OnPropertyChanged();
            }
        }

        string swipeRightText;
        public string SwipeRightText
        {
            get => swipeRightText;
            set
            {
                if (string.Equals(swipeRightText, value, StringComparison.Ordinal))
                    return;
                swipeRightText = value;
                OnPropertyChanged();
            }
        }

        bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value)
                    return;
                isLoading = value;
                OnPropertyChanged();
            }
        }

        string answerPrefix;
        public string AnswerPrefix
        {
            get => answerPrefix;
            set
            {
                if (string.Equals(answerPrefix, value, StringComparison.Ordinal))
                    return;
                answerPrefix = value;
                OnPropertyChanged();
            }
        }

        string answerSuffix;
        public string AnswerSuffix
        {
            get => answerSuffix;
            set
            {
                if (string.Equals(answerSuffix, value, StringComparison.Ordinal))
                    return;
                answerSuffix = value;
                OnPropertyChanged();
            }
        }
        #endregion


        #region -- Overrides --
        /// <summary>
        /// Only a fresh navigation loads data; a back navigation just captures the goBack flag and
        /// returns, so returning to the page neither reloads nor resets the quiz in progress.
        /// </summary>
        public async override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.GetNavigationMode() == NavigationMode.Back && parameters.ContainsKey("goBack"))
                goBack = (bool)parameters["goBack"];

            if (parameters.GetNavigationMode() != NavigationMode.New)
                return;

            IsLoading = true;
            // A successful stored result means the quiz was already taken, so the summary is shown
            // instead of questions, and each stored answer becomes a Questionnaire entry carrying
            // only its Correct or Wrong state.
            var result = await quizService.GetQuizResult();
            if (result.IsSuccess)
            {
                Questionnaire = new ObservableCollection<Models.Questionnaire>(result.Data.UserQuestionaireAnswers.Select(e => new Models.Questionnaire
                {
                    State = BoolToState(e.IsCorrect),
                }));
                QuestionNumber = Strings.QuizCompleted;
                CompletedButtonText = Strings.RetakeQuiz;
                AnswerResult = Strings.Completed;
                // The total in the score text is the number of stored answers, not the size of a
                // newly loaded question set.
                CalculateScoreText(Convert.ToInt32(result.Data.Score), result.Data.UserQuestionaireAnswers.Count());
            }
            else
            {
                // With no stored result a new set is loaded; GetQuestions returns an empty
                // collection on failure, and the early return below still leaves IsLoading cleared
                // because GetQuestions has already reset it.
                Questionnaire = await GetQuestions();
                if (Questionnaire == null || !Questionnaire.Any())
                    return;
                // With 20 questions and index 0 this reads "{Strings.Question} 1/20".
                QuestionNumber = $"{Strings.Question} {currentQuestionIndex + 1}/{Questionnaire.Count}";
                Questionnaire[currentQuestionIndex].State = QuestionState.Current;
                QuestionText = Questionnaire[currentQuestionIndex].Question;
            }
            IsLoading = false;
        }

        /// <summary>
        /// Runs after the page appears; if a back navigation delivered goBack set to true, the page
        /// immediately navigates back again, so the user passes straight through the quiz.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back && goBack)
                await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// A back navigation is let through silently only when the summary is showing and the user
        /// is logged in; every other back navigation reaches AskBeforeLeaving, which then shows the
        /// confirmation popup. Forward navigation is never blocked.
        /// </summary>
        public async Task<bool> CanNavigateAsync(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                if (QuestionNumber == Strings.QuizCompleted && await authService.IsLoggedIn())
                    return true;
                else
                    return await AskBeforeLeaving();
            else
                return true;
        }
        #endregion


        #region -- Private helpers --
        QuestionState BoolToState(bool isCorrect)
        {
            return isCorrect ? QuestionState.Correct : QuestionState.Wrong;
        }

        /// <summary>
        /// Repeats the check made in CanNavigateAsync: it returns true without a prompt when the
        /// quiz is completed and the user is logged in, and otherwise returns the user's choice in
        /// the confirmation popup.
        /// </summary>
        async Task<bool> AskBeforeLeaving()
        {
            return QuestionNumber != Strings.QuizCompleted || !await authService.IsLoggedIn() ?
                    await popupDialogService.ConfirmAsync(Strings.Confirmation, Strings.QuizConfirmation) : true;
        }

        /// <summary>
        /// Logged-in users restart with a fresh question set from index 0. Guests are sent to
        /// ProfilePage with answers, score and the questionnaire. Those fields are filled only once
        /// NextQuestion passes the last question, so before that answers is null and score is 0.
        /// </summary>
        async void CompletedButton()
        {
            if (await authService.IsLoggedIn())
            {
                // Clears the completed label; QuestionNumber is replaced below, which also ends
                // the completed state that the navigation guard looks for.
                AnswerResult = null;
                Questionnaire = await GetQuestions();
                if (Questionnaire == null || !Questionnaire.Any())
                    return;
                currentQuestionIndex = 0;
                QuestionNumber = $"{Strings.Question} {currentQuestionIndex + 1}/{Questionnaire.Count}";
                Questionnaire[currentQuestionIndex].State = QuestionState.Current;
                QuestionText = Questionnaire[currentQuestionIndex].Question;
            }
            else
            {
                var navigationParameters = new NavigationParameters
                {
                    { "answers", answers },
                    { "score", score },
                    { "questionnaire", Questionnaire },
                    { "profileText", Strings.QuizSignIn },
                };
                await NavigationService.NavigateAsync("ProfilePage", navigationParameters);
            }
        }

        /// <summary>
        /// Maps each question DTO into a new Questionnaire model, leaving State and MyAnswer at
        /// their defaults. On failure it returns an empty collection rather than null, and
        /// IsLoading is cleared on both paths.
        /// </summary>
        async Task<ObservableCollection<Questionnaire>> GetQuestions()
        {
            IsLoading = true;
            var result = await quizService.GetQuestionnaireSet();
            if (result.IsSuccess)
            {
                IsLoading = false;
                return new ObservableCollection<Questionnaire>(result.Data.Questions.Select(e => new Questionnaire
                {
                    Choices = e.Choices,
                    CorrectAnswerExplanation = e.CorrectAnswerExplanation,
                    Correct_TrueFalseAnswer = e.Correct_TrueFalseAnswer,
                    Id = e.Id,
                    IsActive = e.IsActive,
                    IsMultiple = e.IsMultiple,
                    IsTrueFalse = e.IsTrueFalse,
                    Question = e.Question,
                    SortOrder = e.SortOrder,
                }).ToList());
            }
            IsLoading = false;
            return new ObservableCollection<Questionnaire>();
        }

        void Back()
        {
            NavigationService.GoBackAsync();
        }

        void Profile()
        {
            NavigationService.NavigateAsync("ProfilePage", null, true, true);
        }

        /// <summary>
        /// Swiping left answers false and swiping right answers true, both through the same grading
        /// path.
        /// </summary>
        void SwipeLeft()
        {
            GoToNextQuestion(false);
        }

        void SwipeRight()
        {
            GoToNextQuestion(true);
        }

        /// <summary>
        /// Chooses a message band from the raw score. A perfect score is checked first, then 17–19,
        /// 14–16 and 11–13, and any other score falls to the last band. For example, 15 of 20 gives
        /// "15 {OutOf} 20. {QuizRange3}", while 20 of 20 takes the perfect branch before any range
        /// is tested.
        /// </summary>
        void CalculateScoreText(int quizScore, int questionnaireCount)
        {
            if (quizScore == questionnaireCount)
            {
                QuestionText = $"{quizScore} {Strings.OutOf} {questionnaireCount}. {Strings.QuizRange1}";
                return;
            }

            if (quizScore >= 17 && quizScore <= 19)
            {
                QuestionText = $"{quizScore} {Strings.OutOf} {questionnaireCount}. {Strings.QuizRange2}";
                return;
            }

            if (quizScore >= 14 && quizScore <= 16)
            {
                QuestionText = $"{quizScore} {Strings.OutOf} {questionnaireCount}. {Strings.QuizRange3}";
                return;
            }

            if (quizScore >= 11 && quizScore <= 13)
            {
                QuestionText = $"{quizScore} {Strings.OutOf} {questionnaireCount}. {Strings.QuizRange4}";
                return;
            }

            QuestionText = $"{quizScore} {Strings.OutOf} {questionnaireCount}. {Strings.QuizRange5}";
        }

        /// <summary>
        /// Clears the feedback left by GoToNextQuestion before either advancing or finishing.
        /// </summary>
        async void NextQuestion()
        {
            AnswerResult = null;
            CorrectAnswer = null;
            AnswerDescription = null;
            SwipeRightText = null;
            AnswerPrefix = null;
            AnswerSuffix = null;

            // True on the last question: with 20 questions, this holds when the index is 19.
            if (Questionnaire.Count == currentQuestionIndex + 1)
            {
                AnswerResult = Strings.Completed;
                QuestionNumber = Strings.QuizCompleted;
                // Only entries that GoToNextQuestion marked Correct are counted; a question left
                // in any other state counts as not correct.
                score = Questionnaire.Count(e => e.State == QuestionState.Correct);
                CalculateScoreText(score, Questionnaire.Count());
                // Each MyAnswer is whatever GoToNextQuestion last stored for that question.
                answers = Questionnaire.Select(e => new SubmitAnswersCommand.Answer
                {
                    QuestionnaireId = e.Id,
                    SelectedTrueFalse = e.MyAnswer
                }).ToArray();

                // For logged-in users the answers are submitted, and after a successful submit the
                // quiz result is requested again with true. Guests keep answers and score in the
                // fields that CompletedButton later reads.
                if (await authService.IsLoggedIn())
                {
                    CompletedButtonText = Strings.RetakeQuiz;
                    var submitAnswerResult = await quizService.SubmitAnswers(new SubmitAnswersCommand
                    {
                        Score = score,
                        Answers = answers
                    });
                    if (submitAnswerResult.IsSuccess)
                        await quizService.GetQuizResult(true);
                }
                else
                {
                    CompletedButtonText = Strings.QuizButtonSignIn;
                }
            }
            else
            {
                // Advances to the next question and marks it Current.
                currentQuestionIndex++;
                QuestionNumber = $"{Strings.Question} {currentQuestionIndex + 1}/{Questionnaire.Count()}";
                Questionnaire[currentQuestionIndex].State = QuestionState.Current;
                QuestionText = Questionnaire[currentQuestionIndex].Question;
                Questionnaire[currentQuestionIndex].State = QuestionState.Current;
            }
        }

        /// <summary>
        /// Grades the swipe against the current question without advancing, since NextQuestion does
        /// that. The question text is cleared on both the model and the binding so that the
        /// feedback replaces it.
        /// </summary>
        async void GoToNextQuestion(bool answer)
        {
            if (Questionnaire == null || !Questionnaire.Any())
                return;

            Questionnaire[currentQuestionIndex].Question = QuestionText = null;

            // Correct_TrueFalseAnswer is nullable: true maps to Strings.True, false maps to
            // Strings.False, and null leaves CorrectAnswer empty.
            CorrectAnswer = Questionnaire[currentQuestionIndex].Correct_TrueFalseAnswer == true
                ? Strings.True
                : Questionnaire[currentQuestionIndex].Correct_TrueFalseAnswer == false
                ? Strings.False
                : null;

            // This compares a bool with a nullable bool, so when the stored correct answer is
            // null, either swipe counts as wrong.
            if (answer != Questionnaire[currentQuestionIndex].Correct_TrueFalseAnswer)
            {
                AnswerResult = Strings.Wrong;
                Questionnaire[currentQuestionIndex].State = QuestionState.Wrong;
                AnswerPrefix = "Sorry!";
                AnswerSuffix = " The correct answer is: ";
            }
            else
            {
                AnswerResult = Strings.Correct;
                Questionnaire[currentQuestionIndex].State = QuestionState.Correct;
                AnswerPrefix = "Congratulations!";
                AnswerSuffix = " The correct answer is: ";
            }

            AnswerDescription = Questionnaire[currentQuestionIndex].CorrectAnswerExplanation;
            SwipeRightText = "Swipe right to continue";
            // Stored for the answers array built at completion; swiping again on the same question
            // overwrites it and grades the question again.
            Questionnaire[currentQuestionIndex].MyAnswer = answer;
        }
        #endregion

        /// <summary>
        /// Question set DTO extended with a per-question display state.
        /// </summary>
        public class CustomQuestionnaireSet : QuestionnaireSetDTO
        {
            public QuestionState State { get; set; }
        }
    }
}
