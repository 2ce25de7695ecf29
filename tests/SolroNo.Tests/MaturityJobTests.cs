/*
 * Runs the maturity assessment through run.Phone: the start page, the quiz of six areas, the
 * results with their chart, saving as a signed-in user or through sign-up, retaking, leaving
 * partway through, and a stopped backend. Answer taps YES or NO buttons in order. In these tests,
 * YES on an area's first, second or third question scores 5, 3 or 1, NO moves to the next
 * question, three NOs score 0, and the quiz then moves to the next area. Some tests set answers
 * directly through IMaturityService, where question IDs 1 to 3 are purpose's three questions, 4 to
 * 6 are fair taxes', and so on. The chart test reads the painted canvas back and measures how far
 * each colour reaches along each area's spoke.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using SolroNo.Core.Command;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Forms;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The maturity assessment: take it, see the chart and the scores, save, retake, leave.
    /// </summary>
    [Collection("XamarinForms")]
    public class MaturityJobTests
    {
        [Fact]
        public async Task AGuestTakesTheAssessmentAndSeesTheChartAndTheScores()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Maturity assessment");
            var start = await run.WaitFor("MaturityStartPage", "•  Environment");
            Assert.Contains(Strings.MaturityStartTitle, start.Text);
            Assert.Contains("•  Purpose\n•  Fair taxes", start.Text);

            await run.Tap("Get started now");
            var quiz = await run.WaitFor("MaturityQuizPage", Strings.InMyCompany);
            Assert.Contains("1. Purpose\n2. Fair taxes\n3. Ethical use of data\n4. Human rights\n5. Bribery and corruption\n6. Environment\nYour score compared\n"
                + "1. Purpose\nWhy the company exists and how the goals shape where it is going.", quiz.Text);
            Assert.Contains("Our purpose is built around the goals", quiz.Text);
            // YES scores purpose and fair taxes 5, NO then YES gives ethical use of data 3, and
            // the last three YES answers give human rights, bribery and corruption, and
            // environment 5 each.
            await Answer(run, "YES", "YES", "NO", "YES", "YES", "YES", "YES");

            var results = await run.WaitFor("MaturityQuizPage", "Your score!");
            Assert.Contains("Ethical use of data\nScore: 3 (Established)\nOur use of data is well under way.", results.Text);
            Assert.Contains("Environment\nScore: 5 (Leading)\nOur environmental work is excellent.", results.Text);
            Assert.Contains("Download or save all the results", results.Text);
            // The chart view must have painted at least once.
            Assert.NotNull((await Chart(run)).LastSnapshot);
            // A guest's result is held under a token the service keeps, and no user is created in
            // the store.
            Assert.False(string.IsNullOrEmpty(run.Phone.Resolve<IMaturityService>().GetSavedToken()));
            Assert.Empty(run.Store.Users);
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task ASignedInUserSavesTheResultAndTheIdeaBankOpensWithIt()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Phone.BackAsync();
            await run.Tap("Maturity assessment");
            await run.Tap("Get started now");
            // Purpose YES gives 5, NO then YES gives fair taxes 3, and four more YES answers give
            // 5 each, which makes [5, 3, 5, 5, 5, 5] below.
            await Answer(run, "YES", "NO", "YES", "YES", "YES", "YES", "YES");
            await run.WaitFor("MaturityQuizPage", "Your score!");

            // Signed in, the save stores the result and opens the idea bank.
            await run.Tap("Download or save");
            await run.WaitFor("MyIdeaBankPage", "Maturity assessment");
            Assert.Equal(new[] { 5, 3, 5, 5, 5, 5 }, run.Store.Users.Single().SavedMaturity);
        }

        [Fact]
        public async Task AGuestSavesTheResultBySigningUp()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Maturity assessment");
            await run.Tap("Get started now");
            // Five YES answers give the first five areas 5; NO then YES gives environment 3.
            await Answer(run, "YES", "YES", "YES", "YES", "YES", "NO", "YES");
            await run.WaitFor("MaturityQuizPage", "Your score!");

            await run.Tap("Download or save");
            // As a guest, the save first asks for a log-in, and creating the user completes the
            // save.
            await run.WaitFor("ProfilePage", "To save your results you need to log in");
            await run.Tap("CREATE USER");
            await run.WaitFor("CreateProfilePage");
            await run.Type("Your full name", "Gus Guest");
            await run.Type("Your e-mail address", "gus@example.com");
            await run.Type("Password", "secret123");
            await run.Type("Confirm password", "secret123");
            await run.Tap("(CREATE)");

            await run.WaitFor("MyIdeaBankPage", "Maturity assessment");
            Assert.Equal(new[] { 5, 5, 5, 5, 5, 3 }, run.Store.Users.Single().SavedMaturity);
        }

        [Fact]
        public async Task WithAScoreTheDashboardOpensTheResultsAndRetakeStartsAgain()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            var maturity = run.Phone.Resolve<IMaturityService>();
            // IDs 3, 6, 9, 12, 15 and 18 are each area's third question, so every area scores 1
            // (Beginner).
            await maturity.Answer(new MaturityAnswerCommand { QuestionIds = new[] { 3, 6, 9, 12, 15, 18 } });
            await maturity.GetScore(null, true);
            await run.Phone.BackAsync();

            // With a score stored, this button opens the results instead of the start page.
            await run.Tap("Maturity assessment");
            var results = await run.WaitFor("MaturityQuizPage", "Your score!");
            Assert.Contains("Purpose\nScore: 1 (Beginner)", results.Text);
            Assert.Contains("Download or save all the results", results.Text);

            // Retake goes straight to purpose's first question, and since nothing has been
            // answered yet there is no Back link.
            var quiz = await run.Tap("RETAKE");
            Assert.Contains("1. Purpose\nWhy the company exists", quiz.Text);
            Assert.Contains("Our purpose is built around the goals", quiz.Text);
            Assert.DoesNotContain("> Back", quiz.Text);
        }

        [Fact]
        public async Task AnUnreachableBackendLeavesTheAssessmentUsable()
        {
            // The guest run is disposed at the end of its block, before the second run starts.
            await using (var guest = await AppRun.StartAsync())
            {
                await guest.OpenDashboard();
                await guest.Tap("Maturity assessment");
                await guest.Tap("Get started now");
                await Answer(guest, "YES", "YES", "YES", "YES", "YES");
                await guest.Api.StopAsync();
                // The sixth area's answer is sent with the backend stopped; the quiz stays on that
                // question without showing results and without recording an error.
                await Answer(guest, "YES");
                var quiz = await guest.WaitFor("MaturityQuizPage", "6. Environment\nEnergy");
                Assert.DoesNotContain("Your score!", quiz.Text);
                Assert.Empty(guest.Phone.Errors);
            }

            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Phone.BackAsync();
            await run.Tap("Maturity assessment");
            await run.Tap("Get started now");
            await Answer(run, "YES", "YES", "YES", "YES", "YES", "YES");
            await run.WaitFor("MaturityQuizPage", "Your score!");
            // With the backend stopped the save cannot complete, and the results page stays open.
            await run.Api.StopAsync();
            await run.Tap("Download or save");
            await run.WaitFor("MaturityQuizPage", "Your score!");
        }

        [Fact]
        public async Task LeavingMidAssessmentAsksForConfirmation()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Maturity assessment");
            await run.Tap("Get started now");
            await Answer(run, "YES");

            // Once an answer is given, both the screen's back button and the phone's Back ask for
            // confirmation; No keeps the current question and Yes returns to the dashboard.
            await run.Tap("ic_back_btn_green");
            var dialog = await run.WaitFor("CustomDialogPage (popup)", Strings.MaturityConfirmation);
            Assert.Contains(Strings.Confirmation, dialog.Text);
            await run.Tap("No");
            await run.WaitFor("MaturityQuizPage", "2. Fair taxes\nPaying tax where");

            await run.Phone.BackAsync();
            await run.WaitFor("CustomDialogPage (popup)", Strings.MaturityConfirmation);
            await run.Tap("Yes");
            await run.WaitFor("DashboardPage", "Maturity assessment");
        }

        [Fact]
        public async Task YesNoAndBackMoveThroughTheQuestionsAndOneIdPerAreaIsSent()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Maturity assessment");
            var screen = await run.Tap("Get started now");
            Assert.DoesNotContain("> Back", screen.Text);

            // YES gives purpose 5, and NO moves fair taxes on to its second question.
            await Answer(run, "YES", "NO");
            screen = await run.Screen();
            Assert.Contains("2. Fair taxes\nPaying tax where", screen.Text);
            Assert.Contains("We have a tax policy that the board has approved.", screen.Text);
            // Back returns to fair taxes' first question.
            screen = await run.Tap("> Back");
            Assert.Contains("We publish the taxes we pay in each country.", screen.Text);

            // NO, YES now scores fair taxes 3 and moves on to ethical use of data; Back then
            // returns to the question answered last, fair taxes' second.
            await Answer(run, "NO", "YES");
            screen = await run.Tap("> Back");
            Assert.Contains("2. Fair taxes\nPaying tax where", screen.Text);
            Assert.Contains("We have a tax policy that the board has approved.", screen.Text);
            // From there, NO, YES scores fair taxes 1 from its third question, NO, NO, NO scores
            // ethical use of data 0, and YES gives human rights, bribery and corruption, and
            // environment 5 each.
            await Answer(run, "NO", "YES", "NO", "NO", "NO", "YES", "YES", "YES");

            screen = await run.WaitFor("MaturityQuizPage", "Your score!");
            Assert.Contains("Purpose\nScore: 5", screen.Text);
            // Only the last answer in an area counts: fair taxes shows 1, not the earlier 3.
            Assert.Contains("Fair taxes\nScore: 1", screen.Text);
            Assert.Contains("Ethical use of data\nScore: 0", screen.Text);
            Assert.Contains("Human rights\nScore: 5", screen.Text);
        }

        [Fact]
        public async Task ResultsCountAsSavedOnlyWhenTheyMatchTheSavedOnes()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            var maturity = run.Phone.Resolve<IMaturityService>();
            var account = run.Phone.Resolve<IAccountService>();
            // IDs 1, 4, 7, 10, 13 and 16 are each area's first question, scoring 5 in every area.
            await maturity.Answer(new MaturityAnswerCommand { QuestionIds = new[] { 1, 4, 7, 10, 13, 16 } });
            var saved = (await maturity.GetScore(null, true)).Data;
            Assert.False(await maturity.IsSaved(saved));

            await maturity.SaveScore(new MaturitySaveScoreCommand { Token = "" });
            // The favourites are reloaded with true between the save and the IsSaved check.
            await account.GetFavorites(true);
            Assert.True(await maturity.IsSaved(saved));
            // Changing the last ID from 16 to 17 moves environment to its second question and a
            // score of 3, so the new result no longer matches the saved one.
            await maturity.Answer(new MaturityAnswerCommand { QuestionIds = new[] { 1, 4, 7, 10, 13, 17 } });
            Assert.False(await maturity.IsSaved((await maturity.GetScore(null, true)).Data));

            // The idea bank's item shows the saved result, not the later one.
            await run.Tap("My Favourites");
            await run.WaitFor("MyIdeaBankPage", "Maturity assessment");
            await run.Tap("> Maturity assessment");
            var results = await run.WaitFor("MaturityQuizPage", "Results saved");
            // The 5 comes from ID 16 in the saved set; the later set would show 3.
            Assert.Contains("Environment\nScore: 5", results.Text);
        }

        [Fact]
        public async Task TheChartPaintsTheScoreAndTheAverageOfEachOfTheSixAreas()
        {
            await using var run = await AppRun.StartAsync();
            // A second respondent under another token is stored first, with IDs 3, 4, 7, 11, 15
            // and 18 scoring 1, 5, 5, 3, 1 and 1 across the six areas.
            run.Store.MaturityAnswer(null, new MaturityAnswerCommand { QuestionIds = new[] { 3, 4, 7, 11, 15, 18 }, Token = "other" });
            await run.OpenDashboard();
            await run.Tap("Maturity assessment");
            await run.Tap("Get started now");
            // These answers score 5, 3, 1, 1, 3 and 5: purpose YES; fair taxes NO, YES; ethical
            // use of data and human rights NO, NO, YES each; bribery and corruption NO, YES;
            // environment YES.
            await Answer(run, "YES", "NO", "YES", "NO", "NO", "YES", "NO", "NO", "YES", "NO", "YES", "YES");
            await run.WaitFor("MaturityQuizPage", "Your score!");

            using var chart = SKBitmap.FromImage((await Chart(run)).LastSnapshot);
            // These are the colours the chart paints the user's scores and the averages in,
            // matched by channel distance in Reach.
            var you = SKColor.FromHsl(30, 75, 52);
            var average = SKColor.FromHsl(163, 35, 90);
            var scores = new[] { 5, 3, 1, 1, 3, 5 };
            // Each average is the mean of the two results, for example purpose (5 + 1) / 2 = 3 and
            // fair taxes (3 + 5) / 2 = 4.
            var averages = new[] { 3, 4, 3, 2, 2, 3 };
            for (var area = 0; area < 6; area++)
            {
                // Each colour's farthest point along an area's spoke must lie within 4 pixels of
                // the ring for that score.
                Assert.InRange(Reach(chart, area, you) - Ring(scores[area]), -4, 4);
                Assert.InRange(Reach(chart, area, average) - Ring(averages[area]), -4, 4);
            }
        }

        /// <summary>
        /// Each tap is awaited before the next, so the answers reach the quiz in the order given.
        /// </summary>
        static async Task Answer(AppRun run, params string[] answers)
        {
            foreach (var answer in answers)
            {
                await run.Tap("(" + answer + ")");
            }
        }

        static Task<SKCanvasView> Chart(AppRun run)
        {
            // The chart is the first SKCanvasView in the top page's flattened view tree, searched
            // on the UI thread.
            return run.Phone.Ui.Invoke(() => AppRun.Flatten(run.Phone.TopPage).OfType<SKCanvasView>().First());
        }

        /// <summary>
        /// The radius in pixels of the chart's ring for a score: 30, then 11.5 units a step at the phone's density.
        /// </summary>
        static double Ring(int score) => 30 + score * 11.5 * Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;

        /// <summary>
        /// How far from the centre the colour reaches along an area's spoke (area i at i × 60 degrees).
        /// </summary>
        static double Reach(SKBitmap chart, int area, SKColor color)
        {
            // The last matching radius wins, so the result is the colour's farthest point from the
            // centre, and it is 0 when the colour never appears on the spoke.
            var reach = 0d;
            // The radius steps by half a pixel, up to just inside half the bitmap's width.
            for (var r = 0d; r < chart.Width / 2 - 1; r += 0.5)
            {
                // Angles are area × 60 degrees in radians; bitmap y grows downward, so the spokes
                // run clockwise from the right.
                var pixel = chart.GetPixel((int)(chart.Width / 2 + r * Math.Cos(area * Math.PI / 3)), (int)(chart.Height / 2 + r * Math.Sin(area * Math.PI / 3)));
                // A pixel matches when its red, green and blue values differ from the colour by
                // less than 30 in total, so nearby shades count as well.
                if (Math.Abs(pixel.Red - color.Red) + Math.Abs(pixel.Green - color.Green) + Math.Abs(pixel.Blue - color.Blue) < 30)
                {
                    reach = r;
                }
            }
            return reach;
        }
    }
}
