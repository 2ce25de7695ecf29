using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using SolroNo.Core.Command;
using SolroNo.Api;
using SolroNo.Host;
using Xamarin.Forms;
using Xunit;

namespace SolroNo.Tests
{
    [CollectionDefinition("XamarinForms", DisableParallelization = true)]
    public class XamarinFormsCollection
    {
    }

    /// <summary>
    /// Starts what the program starts: the backend stand-in on a free loopback port, the app
    /// pointed at it through SOLRONO_API_URL with a data folder of its own, on the phone.
    /// </summary>
    public sealed class AppRun : IAsyncDisposable
    {
        private readonly string data = Directory.CreateTempSubdirectory("solrono").FullName;

        public WebApplication Api { get; private set; }

        public ApiStore Store => Api.Services.GetRequiredService<ApiStore>();

        public Phone Phone { get; private set; }

        public static async Task<AppRun> StartAsync()
        {
            var run = new AppRun();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            run.Api = ApiServer.Start(url);
            Environment.SetEnvironmentVariable("SOLRONO_API_URL", url + "/api/");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", run.data);
            run.Phone = await Phone.StartAsync();
            return run;
        }

        public Task<Screen> Screen() => Phone.ShowAsync();

        public async Task<Screen> Tap(string text)
        {
            var screen = await Phone.ShowAsync();
            await Phone.TapAsync(screen.Items.IndexOf(screen.Find(text)) + 1);
            return await Phone.ShowAsync();
        }

        /// <summary>
        /// Taps without waiting for the app to settle, for a tap whose work waits on a dialog.
        /// </summary>
        public async Task Press(string text)
        {
            var screen = await Phone.ShowAsync();
            await Phone.Ui.Invoke(() => screen.Find(text).Tap());
        }

        public async Task Type(string placeholder, string text)
        {
            var screen = await Phone.ShowAsync();
            await Phone.TypeAsync(screen.Items.IndexOf(screen.Find("[" + placeholder)) + 1, text);
        }

        /// <summary>
        /// Opens the dashboard from the start page, as every user does first.
        /// </summary>
        public async Task<Screen> OpenDashboard()
        {
            await WaitFor("StartPage", "Get Inspired");
            await Tap("Get Inspired");
            return await WaitFor("DashboardPage", "Company cases");
        }

        /// <summary>
        /// Creates a profile the way a user does from the dashboard's profile button, which signs
        /// the user in and ends on the profile page.
        /// </summary>
        public async Task SignUp(string name = "Ann Test", string email = "ann@example.com", string password = "secret123")
        {
            await Tap("(profile)");
            await WaitFor("ProfilePage", "CREATE USER");
            await Tap("CREATE USER");
            await WaitFor("CreateProfilePage");
            await Type("Your full name", name);
            await Type("Your e-mail address", email);
            await Type("Password", password);
            await Type("Confirm password", password);
            await Tap("(CREATE)");
            await WaitFor("ProfilePage", "Hi " + name);
        }

        /// <summary>
        /// An account made on the sign-in service and the backend, as another phone would make it.
        /// </summary>
        public void Account(string name, string email, string password)
        {
            Store.Token(new FormCollection(new Dictionary<string, StringValues>
            {
                ["grant_type"] = "password", ["client_id"] = "registerClient", ["username"] = email, ["password"] = password
            }));
            Store.Register(Store.Users.Last(), new UpdateUserCommand { Name = name, Email = email });
        }

        /// <summary>
        /// Fills in the log-in page and logs in.
        /// </summary>
        public async Task LogIn(string email, string password)
        {
            await Type("E-mail address", email);
            await Type("Password", password);
            await Tap("(LOG IN)");
        }

        /// <summary>
        /// An element and all its descendants.
        /// </summary>
        public static IEnumerable<Element> Flatten(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Flatten));

        /// <summary>
        /// Waits until the page on top is the named one and shows the given text, and gives its screen.
        /// </summary>
        public async Task<Screen> WaitFor(string page, string text = "")
        {
            var shown = await Phone.WaitForAsync(() =>
            {
                var screen = SolroNo.Host.Screen.Of(Phone.TopPage);
                return screen.Title == page && screen.Text.Contains(text);
            });
            var last = await Phone.ShowAsync();
            Assert.True(shown, $"Waited for {page} with \"{text}\", the screen shows:\n{last}");
            return last;
        }

        public async ValueTask DisposeAsync()
        {
            Phone?.Dispose();
            await Api.StopAsync();
            Directory.Delete(data, true);
        }
    }
}
