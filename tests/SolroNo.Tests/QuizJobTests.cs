/*
 * Drives the quiz through the running app the way a user would. Each test starts a fresh AppRun,
 * taps labelled buttons, waits for a named page showing given text, and then checks three things:
 * the screen text, the colours of the progress dots and the quiz saved in run.Store. Guests answer
 * and see a score band, and signing in or up afterwards stores their answers on the user.
 * Signed-in users get their result back on reopening and can retake, leaving mid-quiz asks first,
 * and a cached result is mapped to one of five bands. The quiz length of 20 is written into the
 * AnswerAll loop and the expected texts alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Forms;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The quiz jobs from the dashboard: take it, see the score, submit after signing in, retake, leave.
    /// </summary>
    [Collection("XamarinForms")]
    public class QuizJobTests
    {
        [Fact]
        public async Task AGuestAnswersEveryQuestionAndSeesTheScoreBand()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Quiz");
            var questions = run.Store.QuestionSet().Questions;
            // The first question shown is questions[0] from the store, so later checks read
            // expected answers and explanations from the same list.
            Assert.Contains(questions[0].Question, (await run.WaitFor("QuizPage", "Question 1/20")).Text);

            // Tapping an answer shows the verdict on the same page and removes the other answer
            // button; the next question appears only after CONTINUE.
            var screen = await run.Tap("(TRUE)");
            Assert.Contains("Congratulations!\nThe correct answer is:\nTrue\n" + questions[0].CorrectAnswerExplanation, screen.Text);
            Assert.DoesNotContain("(FALSE)", screen.Text);
            await run.Tap("(CONTINUE)");
            await run.Tap("(TRUE)");
            await run.Tap("(CONTINUE)");
            screen = await run.Tap("(TRUE)");
            // The third question's correct answer is False, so TRUE gives the Sorry verdict.
            Assert.Contains("Sorry!\nThe correct answer is:\nFalse", screen.Text);
            await run.Tap("(CONTINUE)");
            // Green marks a right answer, red a wrong one, navy the current question and light
            // gray the ones not reached; after three answers the fourth dot is current.
            Assert.Equal(new[] { Colors.Green, Colors.Green, Colors.Red, Colors.Navy, Colors.LightGray }, (await Dots(run)).Take(5));

            // TRUE for indexes 3 to 19 brings the total to 14 right, because 14 of the 20 stored
            // questions have True as the correct answer.
            screen = await AnswerAll(run, 3, _ => true);
            // 14 of 20 falls in band 3 (14 to 16 in the theory below), and a guest is offered
            // sign-in in place of further answering.
            Assert.Contains(Strings.QuizCompleted + "\n14 out of 20. " + Strings.QuizRange3, screen.Text);
            Assert.Contains("> " + Strings.QuizButtonSignIn, screen.Text);
            Assert.DoesNotContain("(CONTINUE)", screen.Text);
            Assert.DoesNotContain("(TRUE)", screen.Text);
            Assert.Equal(14, (await Dots(run)).Count(c => c == Colors.Green));
            Assert.Empty(run.Phone.Errors);
        }

        /// <summary>
        /// Runs once as a new user who signs up after the quiz and once as an existing account that
        /// logs in; either way the guest's answers must end up on that user.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task AGuestsAnswersAreStoredAfterSigningUpOrLoggingIn(bool hasAccount)
        {
            await using var run = await AppRun.StartAsync();
            if (hasAccount)
            {
                // The account is created before the quiz so the log-in path has someone to find.
                run.Account("Bo", "bo@example.com", "secret123");
            }
            await run.OpenDashboard();
            await run.Tap("Quiz");
            await run.WaitFor("QuizPage", "Question 1/20");
            // All TRUE gives score 14, as in the first test.
            await AnswerAll(run, 0, _ => true);
            await run.Tap(Strings.QuizButtonSignIn);
            await run.WaitFor("ProfilePage", Strings.QuizSignIn);

            await run.Tap(hasAccount ? "Log In" : "CREATE USER");
            if (!hasAccount)
            {
                await run.Type("Your full name", "Bo");
                await run.Type("Confirm password", "secret123");
            }
            await run.Type(hasAccount ? "E-mail address" : "Your e-mail address", "bo@example.com");
            await run.Type("Password", "secret123");
            await run.Tap(hasAccount ? "(LOG IN)" : "(CREATE)");
            // Creating a user lands on the dashboard while logging in stays on the profile page,
            // which is why only the log-in case goes back before reopening the quiz.
            await run.WaitFor(hasAccount ? "ProfilePage" : "DashboardPage");

            // Single also proves logging in does not add a second user.
            var stored = run.Store.Users.Single().Quiz;
            Assert.Equal(14, stored.Score);
            Assert.Equal(20, stored.UserQuestionaireAnswers.Count(a => a.SelectedTrueFalse));
            if (hasAccount)
            {
                await run.Phone.BackAsync();
            }
            await run.Tap("Quiz");
            // Reopening shows the stored result at once, now with a retake button in place of
            // sign-in.
            var screen = await run.WaitFor("QuizPage", Strings.QuizCompleted);
            Assert.Contains("14 out of 20. " + Strings.QuizRange3, screen.Text);
            Assert.Contains("> " + Strings.RetakeQuiz, screen.Text);
        }

        [Fact]
        public async Task ASignedInUsersAnswersAreSubmittedShownOnOpeningAndRetaken()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            // Signing up before the quiz means the finished quiz is stored on this user directly.
            await run.SignUp();
            await run.Phone.BackAsync();
            await run.Tap("Quiz");
            await run.WaitFor("QuizPage", "Question 1/20");
            var questions = run.Store.QuestionSet().Questions;
            // TRUE for every third question (indexes 0, 3, ..., 18, seven in all) and FALSE
            // otherwise, so the score differs from the all-TRUE 14.
            Func<int, bool> mine = i => i % 3 == 0;
            // The expected score is derived from the stored correct answers rather than fixed.
            var right = questions.Where((q, i) => q.Correct_TrueFalseAnswer == mine(i)).Count();

            var screen = await AnswerAll(run, 0, mine);
            Assert.Contains($"{right} out of 20.", screen.Text);
            var stored = run.Store.Users.Single().Quiz;
            // Answers are stored one per question, in question order, with the choice made.
            Assert.Equal(questions.Select(q => q.Question), stored.UserQuestionaireAnswers.Select(a => a.Question));
            Assert.Equal(questions.Select((q, i) => mine(i)), stored.UserQuestionaireAnswers.Select(a => a.SelectedTrueFalse));
            Assert.Equal(right, stored.Score);

            // Back from a finished quiz reaches the dashboard with no leave dialog.
            await run.Phone.BackAsync();
            await run.WaitFor("DashboardPage");
            await run.Tap("Quiz");
            screen = await run.WaitFor("QuizPage", Strings.QuizCompleted);
            Assert.Contains($"{right} out of 20.", screen.Text);
            Assert.DoesNotContain("(CONTINUE)", screen.Text);
            // The reopened result colours the dots from the stored answers.
            Assert.Equal(right, (await Dots(run)).Count(c => c == Colors.Green));

            screen = await run.Tap(Strings.RetakeQuiz);
            Assert.Contains("Question 1/20\n" + questions[0].Question, screen.Text);
            // Retake clears progress: only the first dot is current and the other 19 are
            // unreached.
            Assert.Equal(new[] { Colors.Navy }.Concat(Enumerable.Repeat(Colors.LightGray, 19)), await Dots(run));
        }

        [Fact]
        public async Task LeavingMidQuizAsksFirstAndNoStays()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Quiz");
            await run.WaitFor("QuizPage", "Question 1/20");
            // One answer puts the quiz in progress, which is what makes Back ask first.
            await run.Tap("(TRUE)");

            await run.Phone.BackAsync();
            await run.WaitFor("CustomDialogPage (popup)", Strings.QuizConfirmation);
            await run.Tap("No");
            // No keeps the quiz as it was: the first answer's verdict is still on screen.
            await run.WaitFor("QuizPage", "Congratulations!");
            await run.Phone.BackAsync();
            await run.Tap("Yes");
            await run.WaitFor("DashboardPage");
        }

        /// <summary>
        /// Each row is score, question count and expected band, taken at band edges; 12 of 12 is
        /// band 1 while 11 and 13 of 20 are band 4, so the band depends on the count as well as the
        /// score.
        /// </summary>
        [Theory]
        [InlineData(20, 20, 1)]
        [InlineData(12, 12, 1)]
        [InlineData(19, 20, 2)]
        [InlineData(17, 20, 2)]
        [InlineData(16, 20, 3)]
        [InlineData(14, 20, 3)]
        [InlineData(13, 20, 4)]
        [InlineData(11, 20, 4)]
        [InlineData(10, 20, 5)]
        [InlineData(0, 20, 5)]
        public async Task ASavedScoreGetsTheBandItFallsIn(int score, int count, int band)
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            // A result under the QuizResult cache key is what the quiz page opens on; the first
            // score answers are marked correct.
            run.Phone.Resolve<ICachingService>().Add("QuizResult", new DataResponse<UserQuestionnaire>(new UserQuestionnaire
            {
                Score = score,
                UserQuestionaireAnswers = Enumerable.Range(0, count).Select(i => new UserQuestionnaireAnswerDTO { IsCorrect = i < score }).ToList(),
            }));
            await run.Tap("Quiz");

            // Band text is looked up by name, QuizRange1 to QuizRange5, the same strings the page
            // shows.
            var text = Strings.ResourceManager.GetString("QuizRange" + band);
            await run.WaitFor("QuizPage", $"{score} out of {count}. {text}");
        }

        /// <summary>
        /// Answers the questions from the given index on (TRUE or FALSE, then CONTINUE) and gives the last screen.
        /// </summary>
        private static async Task<Host.Screen> AnswerAll(AppRun run, int from, Func<int, bool> answer)
        {
            // Starting at from lets a test answer the first questions by hand; 20 is the quiz
            // length.
            for (var i = from; i < 20; i++)
            {
                await run.Tap(answer(i) ? "(TRUE)" : "(FALSE)");
                await run.Tap("(CONTINUE)");
            }
            // The screen after the last CONTINUE is the result screen.
            return await run.Screen();
        }

        /// <summary>
        /// The colours of the progress dots, one a question.
        /// </summary>
        private static Task<List<Color>> Dots(AppRun run) => run.Phone.Ui.Invoke(() =>
            AppRun.Flatten(run.Phone.TopPage).OfType<FlexLayout>().Single().Children.Select(c => c.BackgroundColor).ToList());
    }
}
