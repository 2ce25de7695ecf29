/*
 * Drives the app through run.Phone to check the goal screens end to end: the list of 17 goals, a
 * goal's page, saving a goal signed in or as a guest, the completion page, and the certification
 * that follows the seventeenth visit. Each test starts its own AppRun and moves between pages by
 * tapping visible text or image names, then waiting for a named page that shows given text. Where
 * a step needs earlier state, such as sixteen visited goals or saved goals, the test writes it
 * straight into run.Store instead of tapping through it. The last two tests call IGoalService
 * directly to check parsing, caching and the certification rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolroNo.Core.Command;
using SolroNo.Core.Constants;
using SolroNo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Strings = SolroNo.Resources.Strings;

namespace SolroNo.Tests
{
    /// <summary>
    /// The goal jobs from the app's start (the 17 goals, reading a goal, saving it, the completion
    /// page) and the rules they rest on.
    /// </summary>
    [Collection("XamarinForms")]
    public class GoalJobTests
    {
        [Fact]
        public async Task GoalListOpensTheTappedGoalInItsColourAndLogsTheVisit()
        {
            // await using disposes the run when the test ends, even after a failed assert, so no
            // run outlives its test.
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            var list = await run.Tap("See the 17 Global Goals");
            // The screen returned by the tap may be read before the list has loaded, so the test
            // waits until the last goal's image shows and uses that screen instead.
            list = await run.WaitFor("GoalListPage", "ic_goal_17");
            // Exactly 17 items carry a goal image name, one per goal.
            Assert.Equal(17, list.Items.Count(i => i.Text.StartsWith("> ic_goal_")));

            await run.Tap("ic_goal_03");
            var goal = await run.WaitFor("GoalPage", "Healthy employees are more productive");
            Assert.Contains("Good health lets people work, learn and care for their families.", goal.Text);
            Assert.Contains("Selected targets\n3.1\nReduce the number of mothers who die in childbirth.\n3.8", goal.Text);
            Assert.Contains("Facts and figures\n•\nMany people still lack access to essential health services.", goal.Text);
            // The background is read on the UI thread through Ui.Invoke and must equal goal 3's
            // own colour value.
            Assert.Equal(Color.FromHex("#4C9F38"), await run.Phone.Ui.Invoke(() => run.Phone.TopPage.BackgroundColor));
            // The visit may be logged after the page appears, so the check polls the store for a
            // Goal entry with ReferenceId 3 instead of reading it once.
            Assert.True(await run.Phone.WaitForAsync(() => run.Store.Log.Any(l => l.Type == (int)LogType.Goal && l.ReferenceId == 3)));
        }

        [Fact]
        public async Task TheSeventeenthVisitShowsTheCertifiedTileOnTheDashboard()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            // Back leaves the page that sign-up ends on, so the dashboard is on top again.
            await run.Phone.BackAsync();
            // Goals 1 to 16 are marked visited in the store, so the single tap on goal 17 below is
            // the visit that completes the set.
            run.Store.VisitGoals(run.Store.Users[0], Enumerable.Range(1, 16).Select(n => (long)n));
            await run.Tap("See the 17 Global Goals");
            await run.Tap("ic_goal_17");
            await run.WaitFor("GoalPage", "Partnerships");
            // The count is 17 because the 16 seeded visits are joined by this one; it is polled
            // because the visit is recorded after the page opens.
            Assert.True(await run.Phone.WaitForAsync(() => run.Store.Users[0].VisitedGoals.Count == 17));

            await run.Tap("ic_back_btn_orange");
            await run.WaitFor("GoalListPage");
            await run.Tap("ic_back_btn_orange");
            // Back on the dashboard, the completed set shows as a tile whose text opens the
            // completion page.
            await run.WaitFor("DashboardPage", "You have seen all the goals.");
            await run.Tap("You have seen all the goals.");
            await run.WaitFor("CompletionPage", "Congratulations");
        }

        [Fact]
        public async Task SavingAGoalSignedInSavesItAndChangesTheLabel()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Phone.BackAsync();
            await run.Tap("See the 17 Global Goals");
            await run.Tap("ic_goal_04");
            await run.WaitFor("GoalPage", "Save this goal?");
            await run.Tap("Save this goal?");
            // After the save, the same label changes to the saved message, which links to the
            // favourites.
            await run.WaitFor("GoalPage", "Goal saved. View this in your favourites");
            Assert.Equal(new[] { 4 }, run.Store.Users[0].SavedGoals);

            await run.Tap("Goal saved.");
            // Tapping the saved label opens the idea bank, which lists goal 4 by its title.
            await run.WaitFor("MyIdeaBankPage", "Quality education");
        }

        [Fact]
        public async Task SavingAGoalAsAGuestSavesItAfterSignUp()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("See the 17 Global Goals");
            await run.Tap("ic_goal_03");
            await run.WaitFor("GoalPage", "Save this goal?");
            await run.Tap("Save this goal?");
            // Without a user, the save leads to the profile page with a log-in prompt instead of
            // saving.
            await run.WaitFor("ProfilePage", "To save this goal you need to log in");
            await run.Tap("CREATE USER");
            await run.Type("Your full name", "Ann Test");
            await run.Type("Your e-mail address", "ann@example.com");
            await run.Type("Password", "secret123");
            await run.Type("Confirm password", "secret123");
            await run.Tap("(CREATE)");
            // Creating the user completes the pending save and lands on the idea bank with goal 3
            // already listed, with no second tap on the save label.
            await run.WaitFor("MyIdeaBankPage", "Good health and well-being");
            Assert.Equal(new[] { 3 }, run.Store.Users[0].SavedGoals);
            await run.Phone.BackAsync();
            await run.Tap("See the 17 Global Goals");
            await run.Tap("ic_goal_03");
            // Opened again, goal 3 shows the saved label, so the save belongs to the new user.
            await run.WaitFor("GoalPage", "Goal saved.");
        }

        [Fact]
        public async Task SavingAGoalAsAGuestSavesItAfterLogIn()
        {
            await using var run = await AppRun.StartAsync();
            // The account is put in the store before the dashboard opens, so this guest can log in
            // instead of signing up.
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            await run.Tap("See the 17 Global Goals");
            await run.Tap("ic_goal_16");
            await run.WaitFor("GoalPage", "Save this goal?");
            await run.Tap("Save this goal?");
            await run.WaitFor("ProfilePage", "To save this goal you need to log in");
            await run.Tap("Log In");
            await run.LogIn("bob@example.com", "secret123");
            await run.WaitFor("MyIdeaBankPage", "Peace, justice and strong institutions");
            // As with sign-up, logging in completes the pending save of goal 16.
            Assert.Equal(new[] { 16 }, run.Store.Users[0].SavedGoals);
        }

        [Fact]
        public async Task CompletionPageShowsTheHelpfulGoalsAndOpensThemAndTheContacts()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            var user = run.Store.Users[0];
            // All 17 goals are visited so the certificate can be reached; goals 14 and 7 are saved
            // as helpful and goal 9 as not helpful.
            run.Store.VisitGoals(user, Enumerable.Range(1, 17).Select(n => (long)n));
            run.Store.SaveGoal(user, 14, helpful: true);
            run.Store.SaveGoal(user, 7, helpful: true);
            run.Store.SaveGoal(user, 9, helpful: false);
            await run.Phone.BackAsync();
            await run.Tap("(profile)");
            await run.Tap("Get Certificate");
            var page = await run.WaitFor("CompletionPage", "ic_goal_14");
            // Only the helpful goals appear, in goal-number order: 7 comes before 14 although 14
            // was saved first, and 9 is left out.
            Assert.Equal(new[] { "> ic_goal_07", "> ic_goal_14" }, page.Items.Where(i => i.Text.Contains("ic_goal_")).Select(i => i.Text));

            await run.Tap("ic_goal_14");
            await run.WaitFor("GoalPage", "Conserve and sustainably use the oceans");
            await run.Tap("ic_back_btn_orange");
            await run.WaitFor("CompletionPage");

            // Email.Composed and Browser.Opened are static events, so both handlers add to one
            // list and are removed straight after the taps; left attached, they would keep
            // collecting in later tests of the shared collection.
            var opened = new List<string>();
            EventHandler<EmailMessage> composed = (s, m) => opened.Add(string.Join(",", m.To));
            EventHandler<Uri> browsed = (s, u) => opened.Add(u.AbsoluteUri);
            Email.Composed += composed;
            Browser.Opened += browsed;
            // Tapping the address composes a message to it; the next tap opens the site in the
            // browser.
            await run.Tap(Strings.InfoBRAROTOEmail);
            await run.Tap("Or visit");
            Email.Composed -= composed;
            Browser.Opened -= browsed;
            Assert.Equal(new[] { Strings.InfoBRAROTOEmail, "https://www.studio-site.example/" }, opened);
        }

        [Fact]
        public async Task GoalServiceParsesTargetsAndFactsAndServesThemFromTheCache()
        {
            await using var run = await AppRun.StartAsync();
            var goals = run.Phone.Resolve<IGoalService>();

            // Goal 5 is loaded with true while the backend runs; the false calls made after the
            // backend stops must be answered from what these calls cached.
            var one = (await goals.GetGoalByNumber(5, true)).Data;
            // The target list starts with a title entry whose section is empty, followed by
            // targets 5.1 and 5.5 in order.
            Assert.Equal(new[] { "", "5.1", "5.5" }, one.TargetList.Select(t => t.Section));
            Assert.True(one.TargetList[0].IsTitleType);
            Assert.False(one.TargetList[1].IsTitleType);
            // The first fact is the heading, so goal 5 has the heading and two facts.
            Assert.Equal("Facts and figures", one.FactList[0].Content);
            Assert.Equal(3, one.FactList.Count);

            var all = (await goals.GetGoals(true)).Data;
            Assert.Equal(Enumerable.Range(1, 17), all.Select(g => g.GoalNo));
            // Each goal has at least one target and one fact beyond its leading entry.
            Assert.All(all, g => Assert.True(g.TargetList.Count > 1 && g.FactList.Count > 1));

            // With the backend stopped, the calls below can succeed only from the cache that the
            // earlier calls filled.
            await run.Api.StopAsync();
            var cached = await goals.GetGoalByNumber(5, false);
            Assert.True(cached.IsSuccess);
            Assert.Equal(one.TargetList[2].Description, cached.Data.TargetList[2].Description);
            Assert.Equal(one.FactList[2].Content, cached.Data.FactList[2].Content);
            Assert.Equal(17, (await goals.GetGoals(false)).Data.Count);
        }

        [Fact]
        public async Task OnlyTheVisitThatCompletesAllSeventeenGoalsCertifies()
        {
            await using var run = await AppRun.StartAsync();
            var goals = run.Phone.Resolve<IGoalService>();
            var all = new VisitGoalCommand { GoalIds = Enumerable.Range(1, 17).Select(n => (long)n).ToArray() };
            // Before anyone signs up, visiting all 17 goals at once does not certify.
            Assert.False((await goals.VisitGoal(all)).Data);

            await run.OpenDashboard();
            await run.SignUp();
            for (var n = 1; n <= 16; n++)
            {
                // Each of goals 1 to 16 leaves the set incomplete, so Data stays false.
                Assert.False((await goals.VisitGoal(new VisitGoalCommand { GoalIds = new long[] { n } })).Data);
            }
            // Goal 17 completes the set and certifies.
            Assert.True((await goals.VisitGoal(new VisitGoalCommand { GoalIds = new long[] { 17 } })).Data);
            // A repeat visit after certification still returns true, and the account shows
            // IsCertified when its details are reloaded with true.
            Assert.True((await goals.VisitGoal(new VisitGoalCommand { GoalIds = new long[] { 1 } })).Data);
            Assert.True((await run.Phone.Resolve<IAccountService>().GetUserDetails(true)).Data.IsCertified);
        }
    }
}
