/*
 * Drives the whole app through AppRun, from its start page to the dashboard and the pages its
 * tiles open. It checks screen text, the cache the dashboard fills from the API, and the email and
 * browser calls the pages make. Each test starts its own run and disposes it at the end. The
 * XamarinForms collection keeps these tests from running in parallel with the others in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SolroNo.Services;
using Xamarin.Essentials;
using Xunit;
using Strings = SolroNo.Resources.Strings;

namespace SolroNo.Tests
{
    /// <summary>
    /// The start, dashboard, terms and contact jobs, from the app's start.
    /// </summary>
    [Collection("XamarinForms")]
    public class DashboardJobTests
    {
        [Fact]
        public async Task GetInspiredOpensTheDashboardWhichLoadsTheContentFromTheApi()
        {
            await using var run = await AppRun.StartAsync();
            var start = await run.WaitFor("StartPage", "Get Inspired");
            // The start page joins its paragraphs with newlines, and each bullet is a '•' item
            // followed by its text.
            Assert.Contains(Strings.ResponsibleBusinessAndGlobalGoals + "\n" + Strings.StartPageDesc1 + "\n" + Strings.StartPageDesc2, start.Text);
            Assert.Contains("•\n" + Strings.StartPageBullet6, start.Text);
            var cache = run.Phone.Resolve<ICachingService>();
            var keys = new[] { "Questionnaire", "GetMaturity", "GetDilemmas" };
            // None of the dashboard's cache keys exist before the dashboard is opened.
            Assert.All(keys, k => Assert.Null(cache.Get<object>(k)));

            await run.OpenDashboard();
            // The content arrives after the dashboard opens, so the test polls until all three
            // keys are filled.
            Assert.True(await run.Phone.WaitForAsync(() => keys.All(k => cache.Get<object>(k) != null)));
            Assert.NotNull(cache.Get<object>("GetCase"));
            // No errors may have been recorded during the run.
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task EachTileReachesItsPageAndAGuestIsAskedToLogIn()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            // Each tuple is the tile to tap, the page it must open and a text that page must show.
            // For a guest, the profile and star tiles both land on ProfilePage.
            var tiles = new[]
            {
                ("(profile)", "ProfilePage", Strings.YouAreNotLoggedIn),
                ("(star)", "ProfilePage", Strings.ToViewSavedCasesText),
                ("Maturity assessment", "MaturityStartPage", "Get started now"),
                ("Business dilemmas", "DilemmaStartPage", "Packaging"),
                ("Company cases", "CaseListPage", "Loop Textiles"),
                ("See the 17 Global Goals", "GoalListPage", "ic_goal_17"),
                ("Sustainability Compass", "CompassAboutPage", "Value Compass")
            };
            foreach (var (tile, page, text) in tiles)
            {
                await run.Tap(tile);
                await run.WaitFor(page, text);
                await run.Phone.BackAsync();
                // Waiting for the dashboard again before the next tap keeps one tile's navigation
                // from overlapping the next.
                await run.WaitFor("DashboardPage", "Company cases");
            }
            // The quiz tile is tapped after the loop and is not navigated back from.
            await run.Tap("Take the Global Goals Quiz");
            await run.WaitFor("QuizPage", "Question 1/");
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task ASignedInUserReachesTheIdeaBankAndTheTilesEarned()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Phone.BackAsync();
            var dashboard = await run.WaitFor("DashboardPage", "Company cases");
            // A new user has not yet earned the completion tile.
            Assert.DoesNotContain("Congratulations", dashboard.Text);
            // Once signed in, the star tile opens the idea bank instead of the login prompt.
            await run.Tap("(star)");
            await run.WaitFor("MyIdeaBankPage", "My business opportunity map");
            await run.Phone.BackAsync();

            var user = run.Store.Users[0];
            // The store is changed directly so that the new user has visited all 17 goals and read
            // cases 1 to 9.
            run.Store.VisitGoals(user, Enumerable.Range(1, 17).Select(n => (long)n));
            Enumerable.Range(1, 9).ToList().ForEach(c => run.Store.ReadCase(user, c));
            // The test goes into a goal and back twice before expecting the dashboard to show the
            // completed state.
            await run.Tap("See the 17 Global Goals");
            await run.Tap("ic_goal_01");
            await run.WaitFor("GoalPage", "End poverty");
            await run.Phone.BackAsync();
            await run.WaitFor("GoalListPage");
            await run.Phone.BackAsync();
            await run.WaitFor("DashboardPage", "You have viewed case studies for all 17 Global Goals.");
            await run.Tap("You have seen all the goals.");
            await run.WaitFor("CompletionPage", "Congratulations");
            await run.Phone.BackAsync();

            var opened = new List<Uri>();
            // The handler is removed right after the tap, so only that tap's navigation is
            // recorded.
            EventHandler<Uri> browsed = (s, u) => opened.Add(u);
            Browser.Opened += browsed;
            await run.Tap("click here");
            Browser.Opened -= browsed;
            Assert.Equal("https://www.goals-partner.example/", Assert.Single(opened).AbsoluteUri);
        }

        [Fact]
        public async Task TermsShowTheNumberedSectionsOfTheContract()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.Tap("Terms & Conditions");
            var page = await run.WaitFor("LegalContractPage", "Content of the app");

            // The expected rows come from the contract embedded in the app assembly. Each row is
            // '* ', its 1-based number, the title, then every section's heading and content, all
            // joined by ' | '.
            var resource = typeof(App).Assembly.GetManifestResourceNames().Single(n => n.EndsWith("legal_contracts.json"));
            var contract = JArray.Parse(new StreamReader(typeof(App).Assembly.GetManifestResourceStream(resource)).ReadToEnd());
            var expected = contract.Select((item, i) => $"* {i + 1} | {item["Title"]} | "
                + string.Join(" | ", item["SectionList"].Select(s => $"{s["Section"]} | {s["Content"]}")));
            // Only items starting with '* ' are contract rows, and they must match in order.
            Assert.Equal(expected, page.Items.Where(i => i.Text.StartsWith("* ")).Select(i => i.Text));
        }

        [Fact]
        public async Task ContactUsShowsThePartnersAndOpensTheirMailAndWebsites()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.Tap("About Us");
            var page = await run.WaitFor("ContactUsPage", Strings.Disclaimer);
            Assert.All(new[] { Strings.AboutText0, Strings.AboutText1, Strings.AboutTextDIF, Strings.AboutText2 }, t => Assert.Contains(t, page.Text));

            var opened = new List<string>();
            // Emails are recorded as their comma-joined recipients and browser opens as absolute
            // URIs, in one list so the order of the calls is kept.
            EventHandler<EmailMessage> composed = (s, m) => opened.Add(string.Join(",", m.To));
            EventHandler<Uri> browsed = (s, u) => opened.Add(u.AbsoluteUri);
            Email.Composed += composed;
            Browser.Opened += browsed;
            // The first item is not tapped; the remaining taps must produce the five calls
            // asserted below, in that order.
            foreach (var item in page.Items.Skip(1).ToList())
            {
                await run.Phone.TapAsync(page.Items.IndexOf(item) + 1);
            }
            Email.Composed -= composed;
            Browser.Opened -= browsed;
            Assert.Equal(new[]
            {
                Strings.InfoBRAROTOEmail, "https://www.network-site.example/",
                "https://www.foundation-site.example/english/about-the-foundation",
                Strings.Email3B, "https://www.studio-site.example/"
            }, opened);
        }
    }
}
