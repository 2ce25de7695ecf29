using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Prism.Navigation;
using SolroNo.Core.Constants;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using SolroNo.ViewModels;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The case jobs: browse and filter cases, read one, save it, see it on the compass.
    /// </summary>
    [Collection("XamarinForms")]
    public class CaseJobTests
    {
        [Fact]
        public async Task BrowseShowsTheCaseCardsAndPullToRefreshReloadsThem()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            // Signing up ends on the profile page, and the orange back button returns to the
            // dashboard.
            await run.Tap("ic_back_btn_orange");
            await run.Tap("Company cases");
            var list = await run.WaitFor("CaseListPage", "Loop Textiles");
            // There are nine list rows, each starting with "* ".
            Assert.Equal(9, list.Items.Count(i => i.Text.StartsWith("* ")));
            Assert.Contains("* GOAL 7 - | Affordable and clean energy | Case | Nordlys Energy | Wind power for island villages", list.Text);

            var user = run.Store.Users.Single();
            // Case 4 is marked read in the store after the list has loaded. Running the view
            // model's refresh command then picks up the change, and the poll waits until
            // refreshing stops and the row shows IsRead.
            run.Store.ReadCase(user, 4);
            var model = (CaseListPageViewModel)await run.Phone.Ui.Invoke(() => run.Phone.TopPage.BindingContext);
            await run.Phone.Ui.Invoke(() => model.RefreshCommand.Execute(null));
            Assert.True(await run.Phone.WaitForAsync(() => !model.IsRefreshing && model.CaseList.Single(c => c.Id == 4).IsRead));
        }

        [Fact]
        public async Task FilterShowsOnlyCasesOfTheSelectedGoals()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Company cases");
            await run.WaitFor("CaseListPage", "Loop Textiles");
            await run.Tap("ico_funnel");
            await run.WaitFor("FilterCasePopup (popup)", "CLEAR ALL");
            await run.Tap("CLEAR ALL");
            await run.Tap("FILTER CASES");
            // With no goal selected, FILTER CASES only shows a toast.
            Assert.Equal(Strings.PleaseSelectGoal, run.Phone.Toasts.Last());

            await run.Tap("ic_goal_14");
            await run.Tap("ic_goal_03");
            await run.Tap("FILTER CASES");
            var list = await run.WaitFor("CaseListPage", "Tidewater Nets");
            Assert.Equal(new[] { "Solace Clinics", "Kilde Water", "Tidewater Nets" }, Companies(list));
        }

        [Fact]
        public async Task ReadingACaseShowsItsSectionsAndGoalsAndAsksIfTheGoalHelps()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Tap("ic_back_btn_orange");
            var user = run.Store.Users.Single();
            // Range(2, 7) marks cases 2 to 8 as read. Case 1, Nordlys Energy, stays unread, so
            // leaving it asks the helpful question.
            Enumerable.Range(2, 7).ToList().ForEach(c => run.Store.ReadCase(user, c));
            await run.Tap("Company cases");
            await run.Tap("Nordlys Energy");
            var page = await run.WaitFor("CasePage", "Local jobs in maintenance.");
            // Goal icons appear as (ic_goal_NN) items, and this case shows goals 7, 9 and 13.
            Assert.Equal(new[] { "(ic_goal_07)", "(ic_goal_09)", "(ic_goal_13)" }, page.Items.Where(i => i.Text.StartsWith("(ic_goal")).Select(i => i.Text));
            Assert.Contains("The challenge\nIsland villages ran on diesel generators that were costly, noisy and polluting.\nThe solution", page.Text);
            Assert.Contains("Societal value\n•\nCleaner air and cheaper power.", page.Text);
            // Polled, since the read record can arrive after the page shows. The store's log also
            // gets a Case entry with reference id 1.
            Assert.True(await run.Phone.WaitForAsync(() => user.ReadCases.Contains(1)));
            Assert.Contains(run.Store.Log, l => l.UserId == user.Id && l.Type == (int)LogType.Case && l.ReferenceId == 1);

            // Press, because the back tap's work waits on the question dialog. Yes records goal 7,
            // the case's main goal, as helpful.
            await run.Press("ic_back_btn_orange");
            await run.WaitFor("CustomDialogPage (popup)", "Could this goal create opportunities for your business?");
            await run.Press("Yes");
            await run.WaitFor("CaseListPage", "Nordlys Energy");
            Assert.Equal(new[] { 7 }, user.HelpfulGoals);
            await run.Tap("ic_back_btn_orange");
            await run.WaitFor("DashboardPage", "You have viewed case studies for all 17 Global Goals.");
            // Phone.Errors collects errors the app raised during the run, and none are expected.
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task ASignedInUserSavesACase()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Tap("ic_back_btn_orange");
            await run.Tap("Company cases");
            await run.Tap("Kilde Water");
            await run.WaitFor("CasePage", "Save this case?");
            // The save prompt flags case 2, Kilde Water, for the user, and the prompt text changes
            // to the saved message.
            await run.Tap("Save this case?");
            await run.WaitFor("CasePage", "Case saved. View this in your favourites");
            Assert.Equal(new long[] { 2 }, run.Store.Users.Single().FlaggedCases);
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task AGuestWhoSavesACaseSignsUpAndFindsItInTheIdeaBank()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Company cases");
            await run.Tap("Kilde Water");
            await run.WaitFor("CasePage", "Save this case?");
            await run.Tap("Save this case?");
            // A guest who taps save is sent to the profile page with a log-in prompt. After
            // creating a profile the app lands on the idea bank, and the case is flagged.
            await run.WaitFor("ProfilePage", "To save this case you need to log in");
            await run.Tap("CREATE USER");
            await run.WaitFor("CreateProfilePage");
            await run.Type("Your full name", "Ann Test");
            await run.Type("Your e-mail address", "ann@example.com");
            await run.Type("Password", "secret123");
            await run.Type("Confirm password", "secret123");
            await run.Tap("(CREATE)");
            await run.WaitFor("MyIdeaBankPage", "Kilde Water");
            Assert.Equal(new long[] { 2 }, run.Store.Users.Single().FlaggedCases);
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task TheCompassColoursTheCaseSegmentsAndExplainsItself()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Company cases");
            await run.Tap("Nordlys Energy");
            await run.Tap("See this case on the compass");
            await run.WaitFor("HomePage", "Nordlys Energy");
            var model = (HomePageViewModel)await run.Phone.Ui.Invoke(() => run.Phone.TopPage.BindingContext);
            // HtmlSource is set once the compass HTML is built. Exactly two segments, q2-s1 and
            // q3-s2, take the case colour.
            Assert.True(await run.Phone.WaitForAsync(() => model.HtmlSource != null));
            var fills = Fills(model.HtmlSource.Html);
            Assert.Equal("fill:#FCC30B", fills["q2-s1"]);
            Assert.Equal("fill:#FCC30B", fills["q3-s2"]);
            Assert.Equal(2, fills.Values.Count(f => f == "fill:#FCC30B"));

            // The compass icon opens the explanation page.
            await run.Tap("ic_btn_compass");
            var about = await run.WaitFor("CompassAboutPage", Strings.CompassIntroText5);
            Assert.Contains(Strings.CompassIntroText1, about.Text);
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task TheHelpfulQuestionIsOnlyForSignedInUsersOnUnreadUnflaggedCasesNotOpenedFromFavourites()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Company cases");
            await run.Tap("Nordlys Energy");
            // As a guest, leaving the case asks nothing and returns to the list.
            await LeaveUnasked(run, "CaseListPage");
            await run.Tap("ic_back_btn_orange");
            await run.SignUp();
            await run.Tap("ic_back_btn_orange");

            var user = run.Store.Users.Single();
            // Case 2 is marked read, goal 12 is marked helpful and case 1 is flagged.
            // GetCaseList(true) then reloads the cache, so each case below is already read or
            // flagged or opened from favourites.
            run.Store.ReadCase(user, 2);
            run.Store.SaveGoal(user, 12, helpful: true);
            run.Store.FlagCase(user, 1, true);
            await run.Phone.Resolve<ICaseService>().GetCaseList(true);
            await run.Tap("Company cases");
            await run.Tap("Kilde Water");
            await LeaveUnasked(run, "CaseListPage");

            // Loop Textiles is saved from its page, so it is flagged before it is left.
            await run.Tap("Loop Textiles");
            await run.Tap("Save this case?");
            await run.WaitFor("CasePage", "Case saved");
            await run.Tap("Case saved");
            await run.WaitFor("MyIdeaBankPage", "Nordlys Energy");
            // This is the favourites row for Nordlys Energy, opened from the idea bank.
            await run.Tap("> Case | Nordlys Energy");
            await LeaveUnasked(run, "MyIdeaBankPage");
            // Back from the idea bank returns to the Loop Textiles case page, which is now
            // flagged.
            await run.Tap("ic_back_btn_orange");
            await LeaveUnasked(run, "CaseListPage");
        }

        [Fact]
        public async Task TheFilterListsEachMatchingCaseOnceByMainGoalAndKeepsItsSelection()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("Company cases");
            await run.WaitFor("CaseListPage", "Loop Textiles");
            await run.Tap("ico_funnel");
            await run.Tap("CLEAR ALL");
            await run.Tap("ic_goal_12");
            await run.Tap("ic_goal_06");
            await run.Tap("ic_goal_03");
            await run.Tap("FILTER CASES");
            // Goals 12, 6 and 3 select five cases, each listed once.
            var filtered = new[] { "Solace Clinics", "Kilde Water", "Greenfield Foods", "Loop Textiles", "Tidewater Nets" };
            Assert.Equal(filtered, Companies(await run.WaitFor("CaseListPage", "Tidewater Nets")));

            var list = (CaseListPageViewModel)await run.Phone.Ui.Invoke(() => run.Phone.TopPage.BindingContext);
            // A refresh keeps the filter: still five cases in the same order.
            await run.Phone.Ui.Invoke(() => list.RefreshCommand.Execute(null));
            Assert.True(await run.Phone.WaitForAsync(() => !list.IsRefreshing && list.CaseList.Count == 5));
            Assert.Equal(filtered, Companies(await run.Screen()));

            await run.Tap("ico_funnel");
            var popup = (FilterCasePopupViewModel)await run.Phone.Ui.Invoke(() => run.Phone.TopPage.BindingContext);
            // The popup reopens with the earlier goals selected, listed in ascending goal order.
            Assert.Equal(new[] { 3, 6, 12 }, popup.FilterList.Where(g => g.IsSelected).Select(g => g.GoalNo));
            await run.Tap("CLEAR ALL");
            Assert.DoesNotContain(popup.FilterList, g => g.IsSelected);
            await run.Tap("SELECT ALL");
            Assert.All(popup.FilterList, g => Assert.True(g.IsSelected));
            await run.Tap("FILTER CASES");
            await run.WaitFor("CaseListPage", "Nordlys Energy");
            // After SELECT ALL the list is ordered by main goal, and both goal-12 cases are
            // present.
            Assert.Equal(new[] { 3, 4, 5, 6, 7, 12, 12, 13, 14 }, list.CaseList.Select(c => c.MainGoal));
        }

        [Fact]
        public async Task CasesComeFromTheCacheUntilARefreshAndAFailedRefreshKeepsThem()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            var cases = run.Phone.Resolve<ICaseService>();
            run.Store.FlagCase(run.Store.Users.Single(), 5, true);
            // Local helper that reads the flag on case 5 from a case-list response.
            bool Flagged(DataResponse<List<Case>> r) => r.Data.Single(c => c.Id == 5).IsFlagged;

            // The flag set in the store does not show through the cached list until
            // GetCaseList(true) fetches it.
            Assert.False(Flagged(await cases.GetCaseList(false)));
            Assert.True(Flagged(await cases.GetCaseList(true)));
            Assert.True(Flagged(await cases.GetCaseList(false)));
            // With the API stopped, a refresh fails, but GetCaseList(false) still returns the
            // cached list with the flag.
            await run.Api.StopAsync();
            Assert.False((await cases.GetCaseList(true)).IsSuccess);
            Assert.True(Flagged(await cases.GetCaseList(false)));
        }

        [Fact]
        public async Task EachWheelSegmentColoursItsOwnSection()
        {
            await using var run = await AppRun.StartAsync();
            // Segment n maps to ids[n - 1]: segments 1 to 3 are quadrant q2, 4 to 6 are q3, 7 to 9
            // are q4, and 10 to 12 are q1. quadrants[k] is the default fill for quadrant k + 1.
            var ids = new[] { "q2-s1", "q2-s2", "q2-s3", "q3-s1", "q3-s2", "q3-s3", "q4-s1", "q4-s2", "q4-s3", "q1-s1", "q1-s2", "q1-s3" };
            var quadrants = new[] { "#b4b3b4", "#4c4c4c", "#d0d0d0", "#7d7d7d" };
            var navigation = run.Phone.Resolve<INavigationService>();
            for (var segment = 1; segment <= 12; segment++)
            {
                var shown = new Case { Company = "Test", MainGoal = 1, Color = "#123456", Segments = new[] { segment } };
                // NavigateAsync is started through Ui.Invoke, which gives a task of a task, so the
                // double await waits for the navigation itself. The absolute path rebuilds the
                // stack on each pass.
                await await run.Phone.Ui.Invoke(() => navigation.NavigateAsync("/NavigationPage/HomePage", new NavigationParameters { { "currentCase", shown } }));
                var model = (HomePageViewModel)await run.Phone.Ui.Invoke(() => run.Phone.TopPage.BindingContext);
                Assert.True(await run.Phone.WaitForAsync(() => model.HtmlSource != null));
                var fills = Fills(model.HtmlSource.Html);
                // Exactly one element carries the case colour: the one for this segment.
                Assert.Equal(new[] { ids[segment - 1] }, fills.Where(f => f.Value == "fill:#123456").Select(f => f.Key));
                // Every other element keeps its quadrant fill. f.Key[1] is the quadrant digit, so
                // "q3-s1" gives '3' - '1' = 2, which selects #d0d0d0.
                Assert.All(fills.Where(f => f.Key != ids[segment - 1]),
                    f => Assert.Equal("fill:" + quadrants[f.Key[1] - '1'], f.Value));
            }
        }

        /// <summary>
        /// Leaves the case page with its back button and checks that the named page shows without a question.
        /// </summary>
        private static async Task LeaveUnasked(AppRun run, string page)
        {
            // The case page is left with Press, because a question dialog would keep Tap waiting.
            // The check then waits until the case page is gone. A question dialog on top would
            // have the title "CustomDialogPage (popup)" and fail the title check.
            await run.WaitFor("CasePage");
            await run.Press("ic_back_btn_orange");
            await run.Phone.WaitForAsync(() => !(run.Phone.TopPage is SolroNo.Views.CasePage));
            Assert.Equal(page, (await run.Screen()).Title);
        }

        /// <summary>
        /// Maps each element that has an id in the compass HTML to its style attribute, or null
        /// when the element has none. A repeated id makes ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> Fills(string html) =>
            XDocument.Parse(html).Descendants().Where(e => e.Attribute("id") != null)
                .ToDictionary(e => e.Attribute("id").Value, e => e.Attribute("style")?.Value);

        /// <summary>
        /// Takes the fourth " | " field of each "* " row, which is the company name.
        /// </summary>
        private static string[] Companies(SolroNo.Host.Screen screen) =>
            screen.Items.Where(i => i.Text.StartsWith("* ")).Select(i => i.Text.Split(" | ")[3]).ToArray();
    }
}
