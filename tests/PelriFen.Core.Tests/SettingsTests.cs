/*
 * Checks that the app id from the first settings request is the one kept. That id is stored under
 * SettingsAppId and appended to the comment, live tile and contact URIs. A second test checks that
 * a contact message sent after login is confirmed.
 */
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class SettingsTests
    {
        [Fact]
        public async Task AppSettings_TheFirstAppIdIsKeptAndSentWithCommentTileAndContactRequests()
        {
            using (var host = new TestHost())
            {
                await host.RunAsync("settings");
                Assert.Contains("Terms of use", host.Text);
                Assert.Equal("1001", host.Get<ISettingsRepository>().AppId);

                // A later request from another device is answered with 1002, yet the kept id below
                // stays 1001.
                var later = await host.Get<ISettingsRepository>().GetUserSettingsAsync("another-device", "key", "1.0", 720, 1280, "os");
                Assert.Equal("1002", later.AppId);

                Assert.Equal("1001", host.Get<ISettingsService>().GetSetting("SettingsAppId", string.Empty));
                var uris = host.Get<IUriBuilderService>();
                Assert.EndsWith("&appid=1001", uris.GetCommentsUri("1003", "0").ToString());
                // The live tile URI carries appid in the middle of its query, whereas the comment
                // and contact URIs end with it.
                Assert.Contains("appid=1001&", uris.GetLiveTileUri(0).ToString());
                Assert.EndsWith("&appid=1001", uris.GetContactUri("anna", "anna@pelrifen.example", "Hi", "Text", "101").ToString());
            }
        }

        [Fact]
        public async Task ContactMessage_IsSentAndConfirmed()
        {
            using (var host = new TestHost())
            {
                // The contact command splits subject and text at the bar, and the confirmation
                // names the logged-in user and the subject.
                await host.RunAsync("login ben ben-secret", "contact Hello there | A message for the team");

                Assert.Contains("Thank you, ben. Your message \"Hello there\" was received.", host.Text);
            }
        }
    }
}
