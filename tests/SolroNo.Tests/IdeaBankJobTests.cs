/*
 * Checks the idea bank, the list of a user's saved case, goal and maturity result, through
 * run.Phone: listing and refreshing, opening each item, deleting ticked items after a confirmation
 * dialog, and e-mailing an HTML report of them. Most tests start from OpenWithOneOfEach, which
 * signs up, saves one item of each kind through the app's services with SaveOneOfEach, and opens
 * the idea bank. Select ticks rows by their text, and Compose captures the message that the send
 * button composes. Toasts carry the outcome where no page changes, and the backend is stopped to
 * test failures.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SolroNo.Core.Command;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The idea bank: view the saved items, open them, delete them, e-mail a report of them.
    /// </summary>
    [Collection("XamarinForms")]
    public class IdeaBankJobTests
    {
        [Fact]
        public async Task ASignedInUserSeesTheSavedItemsAndPullsToRefresh()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Tap("My Favourites");
            // A new user has nothing saved, so the empty-list text shows.
            await run.WaitFor("MyIdeaBankPage", Strings.NoSavedCaseText);

            await SaveOneOfEach(run);
            // The items are saved through the services after the page has loaded, so the page's
            // listView is refreshed on the UI thread to pull them in.
            await run.Phone.Ui.Invoke(() => run.Phone.TopPage.FindByName<ListView>("listView").BeginRefresh());
            var screen = await run.WaitFor("MyIdeaBankPage", "Goal | 3");
            // The rows come maturity first, then the case, then the goal, whatever order they were
            // saved in.
            Assert.Equal(new[] { "* Maturity assessment", "* Case | Nordlys Energy | Wind power for island villages", "* Goal | 3 | Good health and well-being" },
                screen.Items.Select(i => i.Text).Where(t => t.StartsWith("*")));
            Assert.DoesNotContain(Strings.NoSavedCaseText, screen.Text);
        }

        [Fact]
        public async Task EachSavedItemOpensItsOwnPage()
        {
            await using var run = await OpenWithOneOfEach();
            // Each item opens its own page, and Back returns to the idea bank before the next one.
            await run.Tap("> Case");
            await run.WaitFor("CasePage", "Nordlys Energy\nSupported goals");
            await run.Phone.BackAsync();

            await run.Tap("> Goal");
            await run.WaitFor("GoalPage", "Ensure healthy lives");
            await run.Phone.BackAsync();

            await run.Tap("> Maturity");
            // The maturity item opens the quiz page on its saved results; purpose shows 3 because
            // SaveOneOfEach answered question 2 for it.
            var results = await run.WaitFor("MaturityQuizPage", "Results saved");
            Assert.Contains("Purpose\nScore: 3 (Established)", results.Text);
            // No errors may be recorded while moving through the three pages.
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task SelectedItemsAreDeletedAfterConfirmation()
        {
            await using var run = await OpenWithOneOfEach();
            // With nothing ticked, delete only shows a toast asking for at least one item.
            await run.Tap("(DELETE)");
            Assert.Equal(Strings.AtLeastOneCase, run.Phone.Toasts.Last());

            await Select(run, "* Case");
            await run.Tap("(DELETE)");
            // With one item ticked, the dialog uses the singular text, and No keeps the case.
            await run.WaitFor("CustomDialogPage (popup)", Strings.DeleteThisCase);
            await run.Tap("No");
            await run.WaitFor("MyIdeaBankPage", "Case | Nordlys");

            await Select(run, "* Goal");
            await run.Tap("(DELETE)");
            // The case is still ticked, so with the goal there are two items and the dialog uses
            // the plural text; Yes removes both.
            await run.WaitFor("CustomDialogPage (popup)", Strings.DeleteTheseCase);
            await run.Tap("Yes");
            var screen = await run.WaitFor("MyIdeaBankPage", "Maturity assessment");
            Assert.DoesNotContain("Nordlys", screen.Text);
            Assert.DoesNotContain("Goal | 3", screen.Text);
            var user = run.Store.Users.Single();
            Assert.Empty(user.FlaggedCases);
            Assert.Empty(user.SavedGoals);
            // The unticked maturity result stays saved.
            Assert.NotNull(user.SavedMaturity);
        }

        [Fact]
        public async Task AReportOfTheSelectedItemsIsEmailedToTheUser()
        {
            await using var run = await OpenWithOneOfEach();
            await run.Tap("(SEND EMAIL)");
            Assert.Equal(Strings.AtLeastOneCase, run.Phone.Toasts.Last());

            await Select(run, "* Case");
            // Only the case is ticked, so the report holds its entry and neither the goal section
            // nor the maturity section.
            var mail = await Compose(run);
            Assert.Equal(new[] { "ann@example.com" }, mail.To);
            Assert.Equal(Strings.EmailTitle, mail.Subject);
            Assert.Equal(EmailBodyFormat.Html, mail.BodyFormat);
            Assert.StartsWith($"{Strings.Hi} Ann Test,<br>", mail.Body);
            // The case link ends in the case's PdfPath, the same path the favourites test reads as
            // /pdf/case-1.pdf, joined to a host.
            Assert.Contains($"{Strings.Case}: <b>Nordlys Energy</b><br>{Strings.ClickThis} <a href=\"https://navigator.example/pdf/case-1.pdf\">", mail.Body);
            Assert.DoesNotContain(Strings.Goal + ":", mail.Body);
            Assert.DoesNotContain(Strings.MaturityHeaderEmail, mail.Body);
        }

        [Fact]
        public async Task TheReportLinksEachSelectedGoalAndTheMaturityResult()
        {
            await using var run = await OpenWithOneOfEach();
            await Select(run, "* Goal");
            await Select(run, "* Maturity");
            var body = (await Compose(run)).Body;

            // A goal entry shows the goal's number and title and links the goal's Url.
            Assert.Contains($"{Strings.Goal}: <b>3 - Good health and well-being</b><br>{Strings.ClickThis} <a href=\"https://goals.example/goal-3\">", body);
            Assert.DoesNotContain("Nordlys", body);
            // The maturity link is cut from the body: the text after the header and the link
            // opening, up to the closing quote.
            var link = body.Split($"{Strings.MaturityHeaderEmail}<br>{Strings.ClickThis} <a href=\"")[1].Split('"')[0];
            // Fetching the link returns feedback headed with the signed-up user's name, so the
            // link points to a document the backend serves.
            Assert.StartsWith("Maturity feedback for Ann Test", await new HttpClient().GetStringAsync(link));
        }

        [Fact]
        public async Task WithTheBackendUnreachableTheReportAndTheDeleteSaySoWithoutCrashing()
        {
            await using var run = await OpenWithOneOfEach();
            await Select(run, "* Case");
            // The user's details are no longer cached, as after saving the profile.
            var cache = run.Phone.Resolve<ICachingService>();
            // With the user details gone from the cache and the backend stopped, the send cannot
            // look up the recipient and shows the general error toast.
            cache.Empty("UserDetails");
            await run.Api.StopAsync();
            await run.Tap("(SEND EMAIL)");
            Assert.Equal(Strings.SomethingWentWrong, run.Phone.Toasts.Last());

            // Opened again, the favourites cannot load, so nothing can be selected.
            cache.Empty("GetFavorites");
            await run.Phone.BackAsync();
            await run.Tap("My Favourites");
            await run.WaitFor("MyIdeaBankPage");
            await run.Tap("(DELETE)");
            Assert.Equal(Strings.AtLeastOneCase, run.Phone.Toasts.Last());
            await run.Tap("(SEND EMAIL)");
            Assert.Equal(Strings.AtLeastOneCase, run.Phone.Toasts.Last());
            // None of these failures reach the error log.
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task FavouritesAreBuiltMaturityFirstThenCasesThenGoals()
        {
            await using var run = await AppRun.StartAsync();
            var account = run.Phone.Resolve<IAccountService>();
            // Before sign-up there is no user, so the favourites call reports unauthorized instead
            // of returning data.
            Assert.True((await account.GetFavorites(true)).IsUnauthorized);
            await run.OpenDashboard();
            await run.SignUp();
            await run.Phone.Resolve<IGoalService>().SaveGoal(new IdCommand { Id = 3 });
            await run.Phone.Resolve<ICaseService>().SaveCase(new FlagCaseCommand { CaseId = 1 });
            // The goal was saved before the case, yet the case comes first.
            Assert.Equal(new[] { FavoriteType.Case, FavoriteType.Goal }, (await account.GetFavorites(true)).Data.Select(f => f.Type));

            await SaveOneOfEach(run);
            var favorites = (await account.GetFavorites(true)).Data;
            Assert.Equal(new[] { FavoriteType.Maturity, FavoriteType.Case, FavoriteType.Goal }, favorites.Select(f => f.Type));
            // Question IDs 2 and 4 score 3 for purpose and 5 for fair taxes; the four unanswered
            // areas score 0.
            Assert.Equal(new[] { 3, 5, 0, 0, 0, 0 }, favorites[0].Score.Select(s => s.Score));
            Assert.Equal("Purpose", favorites[0].Score[0].AreaName);
            Assert.Equal("The challenge", favorites[1].CaseContents1[0].Title);
            Assert.Equal("/pdf/case-1.pdf", favorites[1].PdfPath);
            Assert.Equal((3, "https://goals.example/goal-3"), (favorites[2].GoalNumber, favorites[2].Url));
        }

        /// <summary>
        /// Saves case 1 and goal 3 and a maturity result (3 for purpose, 5 for fair taxes) through the app's services.
        /// </summary>
        static async Task SaveOneOfEach(AppRun run)
        {
            // Goal 3 is saved first, then case 1; the listing order does not follow this order.
            await run.Phone.Resolve<IGoalService>().SaveGoal(new IdCommand { Id = 3 });
            await run.Phone.Resolve<ICaseService>().SaveCase(new FlagCaseCommand { CaseId = 1 });
            var maturity = run.Phone.Resolve<IMaturityService>();
            // IDs 2 and 4 give purpose 3 and fair taxes 5, and SaveScore then stores that result
            // for the current user.
            await maturity.Answer(new MaturityAnswerCommand { QuestionIds = new[] { 2, 4 } });
            await maturity.SaveScore(new MaturitySaveScoreCommand { Token = "" });
        }

        /// <summary>
        /// A signed-up user with one saved item of each kind, on the idea bank opened from the profile.
        /// </summary>
        static async Task<AppRun> OpenWithOneOfEach()
        {
            var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await SaveOneOfEach(run);
            await run.Tap("My Favourites");
            // Waiting for the goal row, which is the last row, means all three items have loaded
            // before the run is returned.
            await run.WaitFor("MyIdeaBankPage", "Goal | 3");
            // The caller owns the returned run and disposes it; each test does this with await
            // using.
            return run;
        }

        /// <summary>
        /// Ticks the check box of the row whose text holds the given text.
        /// </summary>
        static async Task Select(AppRun run, string row)
        {
            var screen = await run.Screen();
            // TapAsync takes a position in the screen's item list, and the tick box is taken to
            // sit two positions after the item that holds the row's text.
            await run.Phone.TapAsync(screen.Items.IndexOf(screen.Find(row)) + 2);
        }

        static async Task<EmailMessage> Compose(AppRun run)
        {
            EmailMessage mail = null;
            // Email.Composed is static, so the handler is removed after the tap; the message must
            // be composed during the tap, otherwise mail stays null and the assert fails.
            EventHandler<EmailMessage> composed = (sender, message) => mail = message;
            Email.Composed += composed;
            await run.Tap("(SEND EMAIL)");
            Email.Composed -= composed;
            Assert.NotNull(mail);
            return mail;
        }
    }
}
