/*
 * Drives the account features end to end through a TestHost: login and its rejection, sign-in at
 * start from a stored credential, logout, registration and the lost-password link. Commands go in
 * as text through RunAsync. The outcome is read from the host's output log, from the view models
 * under host.Locator and from services taken from the host. Registration is the one case built by
 * hand, with a DataService over a RecordingHttpClient, because its address is fixed and not taken
 * from the host's server.
 */
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Service;
using PelriFen.Core.Service.Repositories;
using PelriFen.Core.ViewModel;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Key under which the user view model keeps the login in the settings service; the tests
        /// read it or seed it directly.
        /// </summary>
        private const string Credential = "PelriFenLoginData";
        /// <summary>
        /// MD5 hex that the repository is expected to hold as anna's password once she is logged
        /// in, while the settings keep the plain password.
        /// </summary>
        private const string AnnasHash = "dee0a5a39099075794f89398dfb28447";

        [Fact]
        public async Task Login_SendsTheMd5AndStoresTheCredential_ARejectedLoginShowsItsDialog()
        {
            using (var host = new TestHost())
            {
                var settings = host.Get<ISettingsService>();

                // A wrong password must leave no trace: a dialog is logged, nothing is stored and
                // LoginData stays null.
                await host.RunAsync("login anna wrong");
                Assert.Contains("[Dialog] Login failed", host.Text);
                Assert.Null(settings.GetCredential(Credential));
                Assert.Null(host.Locator.User.LoginData);

                // The same host logs in again with the right password, so the earlier failure must
                // not block a later success.
                await host.RunAsync("login anna anna-secret");
                var users = host.Get<IUserRepository>();
                Assert.True(users.IsLoggedIn);
                Assert.Equal("anna", host.Locator.User.PageHeader);
                Assert.Equal(AnnasHash, users.CurrentCommentUserData.Password);
                Assert.Equal("anna-secret", settings.GetCredential(Credential).Password);
            }
        }

        [Fact]
        public async Task AutoLogin_SignsInWithTheStoredCredential()
        {
            using (var host = new TestHost())
            {
                // Seeded before StartAsync, since start-up is where the stored credential is read
                // and used to sign in.
                host.Get<ISettingsService>().SetCredential(Credential, "ben", "ben-secret");

                await host.App.StartAsync();

                Assert.Equal("ben", host.Locator.User.LoginData.Username);
                Assert.Equal("ben@pelrifen.example", host.Get<IUserRepository>().CurrentMailUserData.EMailAddress);
            }
        }

        [Fact]
        public async Task Logout_SignsOutAndDeletesTheCredential()
        {
            using (var host = new TestHost())
            {
                // Logs in first so the logout has a session and a credential to remove; the page
                // header then falls back to its Account text.
                await host.RunAsync("login anna anna-secret", "logout");

                Assert.False(host.Get<IUserRepository>().IsLoggedIn);
                Assert.Null(host.Locator.User.LoginData);
                Assert.Equal("Account", host.Locator.User.PageHeader);
                Assert.Null(host.Get<ISettingsService>().GetCredential(Credential));
            }
        }

        [Fact]
        public async Task Register_ChecksMailAndPasswords_ThenPostsTheFormToTheRegistrationAddress()
        {
            using (var host = new TestHost())
            {
                // The registration address is fixed on the site's https host, so the requests
                // are recorded instead of sent.
                var http = new RecordingHttpClient("<p>Welcome, carla!</p>");
                var settings = host.Get<ISettingsService>();
                // Built from the host's own services apart from the HTTP client, so only the
                // transport differs from the running app.
                var dataService = new DataService(http, host.Get<IUriBuilderService>(), new MappingService(), settings, host.Get<IStorageService>());
                var user = new UserViewModel(new UserRepository(dataService), host.Get<IResourceService>(), host.Get<IDialogService>(),
                    host.Get<ILauncherService>(), settings, host.Get<ICryptoService>());
                var form = user.UserRegistrationData;
                form.Username = "carla";
                form.Password = "pw-1";
                form.PasswordConfirm = "pw-1";

                // Two bad attempts in a row: first a mail without an at sign, then a valid mail
                // with mismatched passwords; each must stop with its own dialog before any request
                // is made.
                form.Email = "carla.example";
                await user.RegisterAsyncCommand.ExecuteAsync();
                form.Email = "carla@pelrifen.example";
                form.PasswordConfirm = "pw-2";
                await user.RegisterAsyncCommand.ExecuteAsync();
                Assert.Contains("[Dialog] Invalid e-mail address", host.Text);
                Assert.Contains("[Dialog] Passwords do not match", host.Text);
                Assert.Empty(http.Requests);

                form.PasswordConfirm = "pw-1";
                // Only with the mail and both passwords valid is the form posted, exactly once,
                // with the mail sent as both email and emailconfirm.
                await user.RegisterAsyncCommand.ExecuteAsync();

                Assert.Equal("https://www.pelrifen.example/register_app.php?do=addmember", http.Requests.Single().ToString());
                var sent = http.Form.ToDictionary(p => p.Key, p => p.Value);
                Assert.Equal(("carla", "pw-1", "pw-1"), (sent["username"], sent["password"], sent["passwordconfirm"]));
                Assert.Equal(("carla@pelrifen.example", "carla@pelrifen.example"), (sent["email"], sent["emailconfirm"]));
                // The response body becomes RegistrationHtml, and after a successful registration
                // the command refuses to run again.
                Assert.Equal("<p>Welcome, carla!</p>", user.RegistrationHtml);
                Assert.False(user.RegisterAsyncCommand.CanExecute(null));
            }
        }

        [Fact]
        public async Task ForgotPassword_OpensTheSitesPage()
        {
            using (var host = new TestHost())
            {
                // The lost-password command hands the site's page to the launcher, logged with a
                // Browser tag, and needs no login.
                await host.RunAsync("forgot");

                Assert.Contains("[Browser] https://www.forum.example/login.php?do=lostpw", host.Text);
            }
        }
    }
}
