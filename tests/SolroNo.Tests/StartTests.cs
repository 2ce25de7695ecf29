/*
 * Checks the app's start and its page registrations. The app opens on the start page, and Get
 * Inspired leads to the dashboard. Every concrete page class in the views namespace is found by
 * reflection and navigated to by name; it must show with the view model named after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using SolroNo.Models;
using SolroNo.Views;
using Xamarin.Forms;
using Xunit;

namespace SolroNo.Tests
{
    /// <summary>
    /// The program's start: the app on the phone, its first page, and every page it registers.
    /// </summary>
    [Collection("XamarinForms")]
    public class StartTests
    {
        [Fact]
        public async Task StartsOnStartPageAndGetInspiredOpensTheDashboard()
        {
            await using var run = await AppRun.StartAsync();
            var start = await run.WaitFor("StartPage", "Get Inspired");
            Assert.Contains(Resources.Strings.StartPageDesc1, start.Text);

            var dashboard = await run.OpenDashboard();
            Assert.Contains(Resources.Strings.CasesDashboardText, dashboard.Text);
            Assert.Empty(run.Phone.Errors);
        }

        [Fact]
        public async Task EveryRegisteredPageOpensWithItsViewModel()
        {
            await using var run = await AppRun.StartAsync();
            var pages = typeof(App).Assembly.GetTypes()
                .Where(t => t.Namespace == "SolroNo.Views" && typeof(Page).IsAssignableFrom(t) && !t.IsAbstract
                    && t != typeof(BasePage) && t != typeof(BasePopup))
                .ToList();
            // Adding or removing a page class changes this count, which must then be updated here.
            Assert.Equal(27, pages.Count);

            // The dilemma questionnaire is always opened on a list of subjects.
            var parameters = new NavigationParameters { { "DilemmaSubjects", new List<DilemmaSubject>() } };
            foreach (var page in pages)
            {
                var navigation = run.Phone.Resolve<INavigationService>();
                // Ui.Invoke runs the navigation on the UI thread and yields the navigation task,
                // hence the double await; the leading slash makes each navigation absolute,
                // replacing the stack.
                var result = await await run.Phone.Ui.Invoke(() => navigation.NavigateAsync("/NavigationPage/" + page.Name, parameters));
                Assert.True(result.Success, page.Name + ": " + result.Exception);
                var shown = await run.Phone.Ui.Invoke(() => run.Phone.TopPage);
                Assert.IsType(page, shown);
                // The view model is matched by convention: the page name plus ViewModel.
                Assert.Equal(page.Name + "ViewModel", shown.BindingContext.GetType().Name);
            }
        }
    }
}
