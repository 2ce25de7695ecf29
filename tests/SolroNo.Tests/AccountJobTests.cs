using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism;
using Prism.Ioc;
using SolroNo.Core.Command;
using SolroNo.Models;
using SolroNo.Services;
using SolroNo.Services.Implementation;
using Xamarin.Essentials;
using Xunit;
using Strings = SolroNo.Resources.Strings;

namespace SolroNo.Tests
{
    /// <summary>
    /// The account jobs from the app's start (sign up, log in, reset password, edit profile, log
    /// out, session expiry, feedback, the profile page) and the rules they rest on.
    /// </summary>
    [Collection("XamarinForms")]
    public class AccountJobTests
    {
        [Fact]
        public async Task SignUpSignsInOverTheDashboard()
        {
            // await using disposes the run even when an assertion throws. Disposal stops the phone
            // and the API and deletes the temporary data folder, so nothing carries into the next
            // test.
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            // SignUp goes through the profile button and the create form and waits for the
            // greeting, so by now the store holds exactly one user.
            await run.SignUp("Ann Test", "ann@example.com", "secret123");

            // Assert.Single both checks that there is one user and returns it for the field
            // comparison.
            var user = Assert.Single(run.Store.Users);
            Assert.Equal(("Ann Test", "ann@example.com"), (user.Name, user.Email));
            // Resolving from the phone's container checks the app's own view of the session, not
            // only the backend's record.
            Assert.True(await run.Phone.Resolve<IAuthService>().IsLoggedIn());
            // Going back from the profile page lands on the dashboard, which shows that sign-up
            // was pushed over it rather than replacing it.
            await run.Phone.BackAsync();
            await run.WaitFor("DashboardPage", "Company cases");
        }

        [Fact]
        public async Task LogInLandsOnTheProfile()
        {
            await using var run = await AppRun.StartAsync();
            // Bob exists only on the backend, so the phone has no session and must log in through
            // the UI.
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            // Tap looks the text up in the current screen and taps that item by its one-based
            // position.
            await run.Tap("(profile)");
            await run.Tap("Log In");
            await run.LogIn("bob@example.com", "secret123");
            await run.WaitFor("ProfilePage", "Hi Bob Test");
        }

        [Fact]
        public async Task ResetPasswordWithTheMailedCodeThenLogIn()
        {
            await using var run = await AppRun.StartAsync();
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.Tap("Log In");
            await run.Tap("Forgot password");
            await run.Type("Your e-mail", "bob@example.com");
            // Sending the code leaves an e-mail in the store's Outbox, and Code reads it next.
            await run.Tap("SEND CODE");
            await run.WaitFor("ChangePasswordPage");

            // Code keeps only the digits of the last outbox mail, so a body such as "Your code is
            // 482913" yields "482913".
            await run.Type("Verification code", Code(run));
            await run.Type("Your new password", "newpass123");
            await run.Type("Confirm new password", "newpass123");
            await run.Tap("SUBMIT");
            await run.WaitFor("LoginPage");
            Assert.Contains("Change password successful. Login in with your new password.", run.Phone.Toasts);
            await run.LogIn("bob@example.com", "newpass123");
            await run.WaitFor("ProfilePage", "Hi Bob Test");
        }

        [Fact]
        public async Task ResetPasswordRefusesAnUnknownEmailAndAWrongCode()
        {
            await using var run = await AppRun.StartAsync();
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.Tap("Log In");
            await run.Tap("Forgot password");
            // An address with no account is refused with a toast, and the page stays on
            // ForgotPasswordPage.
            await run.Type("Your e-mail", "nobody@example.com");
            await run.Tap("SEND CODE");
            await Toast(run, Strings.EmailInvalid);
            await run.WaitFor("ForgotPasswordPage");

            await run.Type("Your e-mail", "bob@example.com");
            await run.Tap("SEND CODE");
            await run.WaitFor("ChangePasswordPage");
            // The typed code always differs from the mailed one: if the real code is 000000 then
            // 111111 is typed. The refusal therefore cannot pass by chance.
            await run.Type("Verification code", Code(run) == "000000" ? "111111" : "000000");
            await run.Type("Your new password", "newpass123");
            await run.Type("Confirm new password", "newpass123");
            await run.Tap("SUBMIT");
            await Toast(run, Strings.VerificationCodeInvalid);
            // After the refusal the change-password page stays up, so the user can try again.
            await run.WaitFor("ChangePasswordPage");
        }

        [Fact]
        public async Task EditProfileSavesTheNameAndRefusesATakenEmail()
        {
            await using var run = await AppRun.StartAsync();
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            // Ann is the second user (index 1), after Bob from Account. Company and designation
            // are set straight in the store, so a later check can show that saving the edit form
            // keeps them.
            await run.SignUp("Ann Test", "ann@example.com", "secret123");
            run.Store.Update(run.Store.Users[1], new UpdateUserCommand { CompanyName = "Acme", Designation = "CEO" });
            await run.Tap("Edit Profile");
            await run.WaitFor("EditProfilePage", "ann@example.com");
            // Entries appear in the screen text as [placeholder: value], so this shows the name
            // field is prefilled.
            Assert.Contains("[Full name: Ann Test]", (await run.Screen()).Text);

            await run.Type("E-mail address", "bob@example.com");
            await run.Tap("SAVE");
            // Bob already uses this address, so the save is refused.
            await Toast(run, Strings.EmailAlreadyRegistered);
            // The e-mail is put back first, or the second save would be refused again.
            await run.Type("E-mail address", "ann@example.com");
            await run.Type("Full name", "Ann Other");
            await run.Tap("SAVE");
            await Toast(run, Strings.UpdateSuccess);
            Assert.Equal("Ann Other", run.Store.Users[1].Name);
            // Fields the form did not touch survive the save.
            Assert.Equal(("Acme", "CEO"), (run.Store.Users[1].CompanyName, run.Store.Users[1].Designation));
            await run.Phone.BackAsync();
            // The profile greeting shows the saved name after returning.
            await run.WaitFor("ProfilePage", "Hi Ann Other");
        }

        [Fact]
        public async Task LogOutAsksThenSignsOutToTheStartPage()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            // Press instead of Tap, because the log-out work waits on a confirmation dialog and
            // Tap would wait for the app to settle.
            await run.Press("Log Out");
            await run.WaitFor("CustomDialogPage (popup)", Strings.LogoutConfirmation);
            // No closes the dialog and keeps the session.
            await run.Tap("No");
            await run.WaitFor("ProfilePage", "Log Out");
            Assert.True(await run.Phone.Resolve<IAuthService>().IsLoggedIn());

            await run.Press("Log Out");
            await run.WaitFor("CustomDialogPage (popup)");
            // Yes signs out and returns to the start page. Reopening the profile then shows the
            // guest menu with CREATE USER.
            await run.Tap("Yes");
            await run.WaitFor("StartPage");
            Assert.False(await run.Phone.Resolve<IAuthService>().IsLoggedIn());
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.WaitFor("ProfilePage", "CREATE USER");
        }

        [Fact]
        public async Task ATokenTheRefreshCannotMendLogsOutToTheDashboard()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            // Both tokens are overwritten, and SetCachedAuthorization makes the HTTP service take
            // them up, so the next authorised call and its refresh both fail.
            await SecureStorage.SetAsync("access_token", "stale");
            await SecureStorage.SetAsync("refresh_token", "stale");
            run.Phone.Resolve<IHttpService>().SetCachedAuthorization();

            await run.Tap("Give Feedback");
            await run.Type("Enter feedback", "Hello");
            await run.Tap("SUBMIT");
            // When the session cannot be mended, the app toasts, signs out and returns to the
            // dashboard.
            await Toast(run, "Your session have expired. Logging out...");
            await run.WaitFor("DashboardPage", "Company cases");
            Assert.False(await run.Phone.Resolve<IAuthService>().IsLoggedIn());
            await run.Tap("(profile)");
            await run.WaitFor("ProfilePage", "CREATE USER");
        }

        [Fact]
        public async Task FeedbackIsSentAndThePageGoesBack()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            await run.Tap("Give Feedback");
            await run.Tap("SUBMIT");
            // Submitting with no text is refused with a toast.
            await Toast(run, "Feedback cannot be empty.");

            await run.Type("Enter feedback", "A fine app");
            await run.Tap("SUBMIT");
            await Toast(run, "Feedback sent!");
            // The store holds only this entry, so the empty submission was not recorded.
            Assert.Equal(new[] { "A fine app" }, run.Store.Users[0].Feedback);
            await run.WaitFor("ProfilePage", "Hi Ann Test");
        }

        [Fact]
        public async Task ProfileShowsTheGuestOrTheSignedInMenuAndTheVersion()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.Tap("(profile)");
            var guest = await run.WaitFor("ProfilePage", Strings.YouAreNotLoggedIn);
            // The guest page shows a version line such as "Ver 1.0 (1)" and has no Log Out item.
            Assert.Matches(@"Ver \d+\.\d+ \(\d+\)", guest.Text);
            Assert.DoesNotContain("Log Out", guest.Text);

            await run.Phone.BackAsync();
            await run.SignUp();
            var user = run.Store.Users[0];
            // A quiz submission and visits to goals 1 to 17 are recorded straight in the store
            // before the profile is reopened. The signed-in page then offers Get Certificate and
            // Quiz Result.
            run.Store.SubmitAnswers(user, new SubmitAnswersCommand { Score = 1, Answers = new SubmitAnswersCommand.Answer[0] });
            run.Store.VisitGoals(user, Enumerable.Range(1, 17).Select(n => (long)n));
            // The test goes back and reopens the profile so the page loads again with the seeded
            // data.
            await run.Phone.BackAsync();
            await run.Tap("(profile)");
            var signedIn = await run.WaitFor("ProfilePage", "Get Certificate");
            Assert.Contains("Quiz Result", signedIn.Text);
            Assert.Contains("Log Out", signedIn.Text);
            Assert.DoesNotContain("CREATE USER", signedIn.Text);
        }

        [Fact]
        public async Task SignUpPromptsForEachBadFieldAndRefusesATakenEmail()
        {
            await using var run = await AppRun.StartAsync();
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.Tap("CREATE USER");
            // Each row fills the four fields and names the prompt expected. Each row fixes the
            // previous row's fault and exposes the next, so the form is shown to check fields in
            // this order and stop at the first failure. For example, abc1234 gets
            // PasswordMinLength, abcdefgh gets PasswordRequirement, and abcdefg1 passes both.
            var cases = new[]
            {
                ("", "", "", "", $"{Strings.Name} {Strings.IsRequired}"),
                ("Ann", "", "", "", $"{Strings.EmailAddress} {Strings.IsRequired}"),
                ("Ann", "ann@", "", "", Strings.EmailInvalid),
                ("Ann", "ann@example.com", "", "", $"{Strings.Password} {Strings.IsRequired}"),
                ("Ann", "ann@example.com", "abc1234", "", Strings.PasswordMinLength),
                ("Ann", "ann@example.com", "abcdefgh", "", Strings.PasswordRequirement),
                ("Ann", "ann@example.com", "abcdefg1", "", $"{Strings.ConfirmPassword} {Strings.IsRequired}"),
                ("Ann", "ann@example.com", "abcdefg1", "abcdefg2", Strings.PasswordAndConfirmDoNotMatch),
            };
            foreach (var (name, email, password, confirm, prompt) in cases)
            {
                await run.Type("Your full name", name);
                await run.Type("Your e-mail", email);
                await run.Type("Password", password);
                await run.Type("Confirm password", confirm);
                // Press, because the validation prompt is a dialog that the tap's work waits on.
                await run.Press("(CREATE)");
                await run.WaitFor("CustomDialogPage (popup)", prompt);
                // Closing the prompt leaves the typed values in place, which the final attempt
                // relies on.
                await run.Tap("Close");
            }

            // Only the e-mail and the confirmation are retyped. The name "Ann" and the password
            // "abcdefg1" remain from the last row, so only the taken address can fail.
            await run.Type("Your e-mail", "bob@example.com");
            await run.Type("Confirm password", "abcdefg1");
            await run.Tap("(CREATE)");
            await Toast(run, Strings.EmailAlreadyRegistered);
            await run.WaitFor("CreateProfilePage");
            // The refused sign-up added no user; Bob is still the only one.
            Assert.Single(run.Store.Users);
        }

        [Fact]
        public async Task LogInPromptsForEachBadFieldAndRefusesAWrongPassword()
        {
            await using var run = await AppRun.StartAsync();
            run.Account("Bob Test", "bob@example.com", "secret123");
            await run.OpenDashboard();
            await run.Tap("(profile)");
            await run.Tap("Log In");
            var cases = new[]
            {
                ("", "", $"{Strings.EmailAddress} {Strings.IsRequired}"),
                ("bob@", "secret123", Strings.EmailInvalid),
                ("bob@example.com", "", $"{Strings.Password} {Strings.IsRequired}"),
            };
            // Each row is one log-in attempt whose first bad field raises the named prompt.
            foreach (var (email, password, prompt) in cases)
            {
                await run.LogIn(email, password);
                await run.WaitFor("CustomDialogPage (popup)", prompt);
                await run.Tap("Close");
            }

            // secret124 differs from Bob's password by one character. The refusal is a toast, the
            // page stays, and no session is stored.
            await run.LogIn("bob@example.com", "secret124");
            await Toast(run, Strings.InvalidEmailOrPassword);
            await run.WaitFor("LoginPage");
            Assert.False(await run.Phone.Resolve<IAuthService>().IsLoggedIn());
        }

        [Fact]
        public async Task HttpServiceRefreshesAnExpiredTokenAndRetriesAndAnswersOffline()
        {
            await using var run = await AppRun.StartAsync();
            await run.OpenDashboard();
            await run.SignUp();
            // Only the access token is replaced. The refresh token from sign-up stays, so the
            // service can renew the session.
            await SecureStorage.SetAsync("access_token", "expired");
            var http = run.Phone.Resolve<IHttpService>();
            http.SetCachedAuthorization();

            // The feedback call succeeds after a refresh and retry, and the stored access token is
            // no longer the replaced value.
            var sent = await run.Phone.Resolve<IAccountService>().SendFeedback(new FeedbackCommand { Text = "Hi" });
            Assert.True(sent.IsSuccess);
            Assert.Equal(new[] { "Hi" }, run.Store.Users[0].Feedback);
            Assert.NotEqual("expired", await SecureStorage.GetAsync("access_token"));

            // Any other failure keeps the session and tells what went wrong.
            var missing = await http.GetAsync<User>("api/no/such/path");
            // WaitIdleAsync lets any follow-up UI work finish before the test checks that no toast
            // appeared.
            await run.Phone.WaitIdleAsync();
            Assert.Equal("Not Found", missing.ErrorMessage);
            Assert.True(await run.Phone.Resolve<IAuthService>().IsLoggedIn());
            Assert.Empty(run.Phone.Toasts);

            // A fresh HttpService is built after the API URL loses its scheme. Its failure message
            // starts with the URI error.
            Environment.SetEnvironmentVariable("SOLRONO_API_URL", "no-scheme/api/");
            IHttpService misaddressed = new HttpService();
            Assert.StartsWith("Invalid URI", (await misaddressed.GetAsync<User>("api/user/details")).ErrorMessage);

            ((IContainerRegistry)PrismApplicationBase.Current.Container).RegisterInstance(typeof(IPhoneService), new OfflinePhone());
            IHttpService offlineHttp = new HttpService();
            var offline = await offlineHttp.GetAsync<User>("api/user/details");
            Assert.False(offline.IsSuccess);
            Assert.Equal("Not internet!", offline.ErrorMessage);
        }

        [Fact]
        public async Task AuthServiceStoresTheTokensItIsGivenAndKeepsThoseLeftOut()
        {
            await using var run = await AppRun.StartAsync();
            run.Account("Bob Test", "bob@example.com", "secret123");
            var auth = run.Phone.Resolve<IAuthService>();
            Assert.False(await auth.IsLoggedIn());

            // The e-mail has surrounding spaces, and the login still succeeds.
            var login = await auth.Login(" bob@example.com ", "secret123");
            Assert.True(login.IsSuccess);
            Assert.Equal(login.Data.AccessToken, await auth.GetAccessToken());
            Assert.Equal(login.Data.RefreshToken, await auth.GetRefreshToken());
            Assert.True((await run.Phone.Resolve<IAccountService>().GetUserDetails(true)).IsSuccess);

            // The mailed code is passed as the User's Password. The reset token and the new access
            // token from the answer are stored, and the refresh token keeps the login's value.
            await run.Phone.Resolve<IAccountService>().ForgotPassword(new ForgotPasswordCommand { Email = "bob@example.com" });
            var verified = await auth.VerifyVerificationCode(new User { Email = "bob@example.com", Password = Code(run) });
            Assert.Equal(verified.Data.ResetPasswordToken, await auth.GetResetPasswordToken());
            Assert.Equal(verified.Data.AccessToken, await auth.GetAccessToken());
            Assert.Equal(login.Data.RefreshToken, await auth.GetRefreshToken());
        }

        /// <summary>
        /// The verification code in the last e-mail the backend sent.
        /// </summary>
        private static string Code(AppRun run) => new string(run.Store.Outbox.Last().Text.Where(char.IsDigit).ToArray());

        /// <summary>
        /// Polls through WaitForAsync instead of checking once, since the toast can arrive after
        /// the triggering action returns. On failure it lists every toast seen, so a changed
        /// wording is easy to spot.
        /// </summary>
        private static async Task Toast(AppRun run, string text)
        {
            Assert.True(await run.Phone.WaitForAsync(() => run.Phone.Toasts.Contains(text)),
                $"No toast \"{text}\", only: {string.Join(" | ", run.Phone.Toasts)}");
        }

        /// <summary>
        /// A phone with no connection, which makes a fresh HttpService take its offline path. Its
        /// other members give fixed values.
        /// </summary>
        private class OfflinePhone : IPhoneService
        {
            public bool HasInternet => false;
            public Func<Task<bool>> OnBackButtonPress { get; set; }
            public string VersionString => "1.0";
            public string BuildString => "1";
        }
    }
}
