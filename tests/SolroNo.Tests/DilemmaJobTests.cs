/*
 * Runs the dilemma flow through the app. Subjects come from the store the app reads, and a choice
 * is made by tapping its description on the questionnaire page. The tests check the next-subject
 * link, the subject strip, the check marks on the start page, the cached answers, and which
 * answers reach the user in the store. OpenDilemmas opens the start page and returns the subjects,
 * Choose waits for a choice and taps it, and Completed reads the checked subjects on the UI
 * thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolroNo.Core.DTO;
using SolroNo.Models;
using SolroNo.Services;
using Xamarin.Forms;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The dilemma jobs from the dashboard: answer the subjects, get the feedback with cases, and
    /// have the answers kept on the phone and sent to the backend.
    /// </summary>
    [Collection("XamarinForms")]
    public class DilemmaJobTests
    {
        [Fact]
        public async Task AGuestAnswersEverySubjectAndGetsTheFeedbackWithCases()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            var subjects = await OpenDilemmas(run);
            var start = await run.Screen();
            // The start page lists each subject as a '> ' link.
            Assert.All(subjects, s => Assert.Contains("> " + s.Name, start.Text));

            var screen = await run.Tap(subjects[2].Name);
            // An opened subject shows its name, the heading and its description, then each choice
            // as a '> ' link.
            Assert.Contains(subjects[2].Name + "\nThe Dilemma\n" + subjects[2].Description, screen.Text);
            Assert.All(subjects[2].Dilemmas, d => Assert.Contains("> " + d.Description, screen.Text));
            screen = await Choose(run, subjects[2].Dilemmas[0]);
            // A chosen answer's label takes the LightMaroon resource color; the label is read on
            // the UI thread.
            Assert.Equal((Color)Application.Current.Resources["LightMaroon"], await run.Phone.Ui.Invoke(() =>
                ((Label)screen.Find(subjects[2].Dilemmas[0].Description).Element.LogicalChildren[0]).TextColor));
            // After answering the third subject, the next link points at the first unanswered one,
            // subject 0.
            Assert.Contains("Thank you - continue to next dilemma\n[9] > " + subjects[0].Name, screen.Text);

            // The remaining subjects are answered with their second choice; once all four are
            // answered, the link becomes the feedback.
            foreach (var next in new[] { 0, 1, 3 })
            {
                await run.Tap("> " + subjects[next].Name);
                screen = await Choose(run, subjects[next].Dilemmas[1]);
            }
            Assert.Contains("> See the feedback", screen.Text);
            screen = await run.Tap("See the feedback");
            Assert.Contains("Feedback\nExcellent job", screen.Text);
            // A case named in the feedback opens CasePage, and going back returns to the feedback.
            await run.Tap("Nordlys Energy");
            await run.WaitFor("CasePage", "Nordlys Energy");
            await run.Phone.BackAsync();
            await run.WaitFor("DilemmaQuestionnairePage", "Excellent job");
            await run.Phone.BackAsync();
            await run.WaitFor("DilemmaStartPage");

            // Every subject now carries a check mark, in list order.
            Assert.Equal(subjects.Select(s => s.Name), await Completed(run));
            var kept = run.Phone.Resolve<ICachingService>().Get<List<DilemmaSubject>>("GetDilemmas");
            // The cache keeps the selection flags; in the store's data, the four chosen dilemmas
            // have ids 2, 5, 7 and 11.
            Assert.Equal(new[] { 2, 5, 7, 11 }, kept.SelectMany(s => s.Dilemmas).Where(d => d.IsSelected).Select(d => d.Id).OrderBy(i => i));
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task ASignedInUsersChoicesAreSentAsTheyChange()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Phone.BackAsync();
            var subjects = await OpenDilemmas(run);
            // The signed-up user in the store receives the choices the app sends.
            var user = run.Store.Users.Single();

            await run.Tap(subjects[0].Name);
            await Choose(run, subjects[0].Dilemmas[0]);
            await run.Tap("> " + subjects[1].Name);
            // The test polls until the first subject's entry, under key 1, holds value 1.
            Assert.True(await run.Phone.WaitForAsync(() => user.Dilemmas.GetValueOrDefault(1) == 1));

            // A '* ' label taps a subject in the strip, used here to go back and change the
            // answer.
            await run.Tap("* " + subjects[0].Name);
            await Choose(run, subjects[0].Dilemmas[2]);
            await run.Tap("* " + subjects[3].Name);
            Assert.True(await run.Phone.WaitForAsync(() => user.Dilemmas.GetValueOrDefault(1) == 3));
            // Changing an answer replaces that subject's entry instead of adding a second one.
            Assert.Single(user.Dilemmas);
        }

        [Fact]
        public async Task AGuestsChoicesAreSentAfterSigningUp()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            var subjects = await OpenDilemmas(run);
            await run.Tap(subjects[1].Name);
            await Choose(run, subjects[1].Dilemmas[2]);
            await run.Tap("> " + subjects[0].Name);
            // The second subject is reached through the strip instead of the next link.
            await run.Tap("* " + subjects[2].Name);
            await Choose(run, subjects[2].Dilemmas[1]);
            await run.Tap("> " + subjects[0].Name);
            await run.Phone.BackAsync();
            await run.WaitFor("DilemmaStartPage");
            // Without a user, both answers are kept on the phone and shown as completed.
            Assert.Equal(new[] { subjects[1].Name, subjects[2].Name }, await Completed(run));

            await run.Phone.BackAsync();
            await run.SignUp();
            var user = run.Store.Users.Single();
            // Signing up sends the guest's kept answers, and the test polls until both arrive.
            Assert.True(await run.Phone.WaitForAsync(() => user.Dilemmas.Count == 2));
            // Keys 2 and 3 hold the values 6 and 8 that the store gives the two choices made.
            Assert.Equal(new Dictionary<int, int> { [2] = 6, [3] = 8 }, user.Dilemmas);
        }

        [Fact]
        public async Task NextIsTheFirstUnansweredSubjectAfterTheAnsweredOnes()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            var subjects = await OpenDilemmas(run);
            await run.Tap(subjects[1].Name);
            await Choose(run, subjects[1].Dilemmas[0]);
            await run.Tap("> " + subjects[0].Name);
            await run.Phone.BackAsync();
            await run.WaitFor("DilemmaStartPage");

            var screen = await run.Tap(subjects[3].Name);
            // Strip entries start with '* ', and the prefix is cut off to compare the names.
            var strip = screen.Items.Where(i => i.Text.StartsWith("* ")).Select(i => i.Text.Substring(2));
            // The strip puts the answered subject first, then the open one, then the unanswered
            // ones in list order: 1, 3, 0, 2.
            Assert.Equal(new[] { 1, 3, 0, 2 }.Select(i => subjects[i].Name), strip);
            screen = await Choose(run, subjects[3].Dilemmas[0]);
            // After subject 3, the next link goes to subject 0, the first still unanswered.
            Assert.Contains("> " + subjects[0].Name, screen.Text);

            // Reopening an answered subject shows its description with the continue footer already
            // in place.
            screen = await run.Tap("* " + subjects[1].Name);
            Assert.Contains(subjects[1].Description, screen.Text);
            Assert.Contains("Thank you - continue to next dilemma\n[9] > " + subjects[0].Name, screen.Text);
            await run.Tap("> " + subjects[0].Name);
            screen = await Choose(run, subjects[0].Dilemmas[0]);
            Assert.Contains("> " + subjects[2].Name, screen.Text);
            await run.Tap("> " + subjects[2].Name);
            screen = await Choose(run, subjects[2].Dilemmas[0]);
            // Answering the last open subject turns the link into the feedback.
            Assert.Contains("Thank you - go to the feedback...\n[9] > See the feedback", screen.Text);
        }

        [Fact]
        public async Task ASubjectIsCompletedOnceOneOfItsChoicesIsSelected()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            var cache = run.Phone.Resolve<ICachingService>();
            Assert.True(await run.Phone.WaitForAsync(() => cache.Get<List<DilemmaSubject>>("GetDilemmas") != null));
            var kept = cache.Get<List<DilemmaSubject>>("GetDilemmas");
            // A selection is set in the cache and written back under the same key before the start
            // page is opened.
            kept[2].Dilemmas[1].IsSelected = true;
            cache.Add("GetDilemmas", kept);
            await run.Tap("Business dilemmas");
            await run.WaitFor("DilemmaStartPage", kept[3].Name);
            // That one flag is enough to give subject 2 its check mark.
            Assert.Equal(new[] { kept[2].Name }, await Completed(run));

            await run.Tap(kept[0].Name);
            // Opening subjects without choosing anything adds no check mark.
            await run.Tap("* " + kept[1].Name);
            await run.Phone.BackAsync();
            await run.WaitFor("DilemmaStartPage");
            Assert.Equal(new[] { kept[2].Name }, await Completed(run));
        }

        private static async Task<List<DilemmaSubjectDTO>> OpenDilemmas(AppRun run)
        {
            await run.Tap("Business dilemmas");
            // The store's subject list is what the app shows; the start page is ready once the
            // last name appears.
            var subjects = run.Store.DilemmaSubjects(null);
            await run.WaitFor("DilemmaStartPage", subjects.Last().Name);
            return subjects;
        }

        private static async Task<Host.Screen> Choose(AppRun run, DilemmaDTO dilemma)
        {
            // Waiting for the description first ensures the questionnaire page shows the choice
            // before it is tapped.
            await run.WaitFor("DilemmaQuestionnairePage", dilemma.Description);
            return await run.Tap(dilemma.Description);
        }

        /// <summary>
        /// The names of the subjects the start page shows with a check mark.
        /// </summary>
        private static Task<List<string>> Completed(AppRun run) => run.Phone.Ui.Invoke(() =>
            AppRun.Flatten(run.Phone.TopPage).OfType<Image>()
                .Where(i => i.IsVisible && ((FileImageSource)i.Source)?.File == Resources.Images.IcStepsCheck)
                .Select(i => ((DilemmaSubject)i.BindingContext).Name).ToList());
    }
}
