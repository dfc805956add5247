/*
 * Exercises the forum through the TestHost: the group and forum lists, a forum's thread list with
 * paging, refresh and reload, back navigation, and starting or editing a thread. Threads are
 * ordered by the last author's timestamp, newest first, and further pages are appended through the
 * incremental source. Site data is changed in place with EditData or by posting. The effect is
 * read from the ForumOverview view model or straight from the server.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PelriFen.Core.Model.Enums;
using PelriFen.Core.Model.Navigation;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class ForumTests
    {
        [Fact]
        public async Task Forums_ListsTheGroupsWithForumsAndTheirForums()
        {
            using (var host = new TestHost())
            {
                await host.RunAsync("forums");

                var groups = host.Locator.ForumCategories.ForumCategories;
                Assert.Equal(new[] { "Technology", "Community" }, groups.Select(g => g.CategoryGroupName));
                Assert.Equal(new[] { "Hardware & Accessories", "Software" }, groups[0].Categories.Select(c => c.CategoryName));
                // The group view model enumerates its forums, so the ids can be read from the
                // group itself as well as from Categories.
                Assert.Equal(new[] { 11, 12 }, groups[0].Select(c => c.Id));
            }
        }

        [Fact]
        public async Task Forum_ThreadsByActivity_MoreRefreshWithoutDuplicateAndReload()
        {
            using (var host = new TestHost())
            {
                await host.RunAsync("forum 11");
                var forum = host.Locator.ForumOverview;
                Assert.Equal("Hardware & Accessories", forum.SelectedCategory.CategoryName);
                Assert.Equal(new[] { "5001", "5002", "5003", "5004", "5005", "5006" }, forum.ForumItems.Select(i => i.ItemId));

                // Clearing the selection must not navigate; the overview stays the current page.
                forum.SelectedForumItem = null;
                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE, host.App.Navigation.CurrentPage);
                // Six threads are on the first page, the first more adds six and the second adds
                // the last one, for 13 in all.
                await host.RunAsync("more", "more");
                Assert.Equal(13, forum.ForumItems.Count);
                // Pages asked for while another is still on its way end without an error.
                var source = (Host.IncrementalSource)forum.IncrementalArticleRepositorySource;
                // Two loads start together with nothing left to fetch; both must end and leave
                // IsIncrementing false.
                await Task.WhenAll(source.LoadMoreAsync(), source.LoadMoreAsync());
                Assert.False(forum.IsIncrementing);

                // Raising the last-author time of 5010 moves it to the top. Refresh must put it
                // first without keeping a second copy further down, so the count stays 13.
                host.EditData(data => data["Threads"].First(t => (string)t["ItemId"] == "5010")["LastAuthorTimestamp"] = 1796000000);
                await host.RunAsync("refresh");
                Assert.Equal(new[] { "5010", "5001" }, forum.ForumItems.Take(2).Select(i => i.ItemId));
                Assert.Equal(13, forum.ForumItems.Select(i => i.ItemId).Distinct().Count());
                Assert.Equal(13, forum.ForumItems.Count);

                // Reload drops the list and fetches only the first page: 5010 followed by the next
                // five threads.
                await host.RunAsync("reload");
                Assert.Equal(new[] { "5010", "5001", "5002", "5003", "5004", "5005" }, forum.ForumItems.Select(i => i.ItemId));
            }
        }

        [Fact]
        public async Task BackNavigation_ReturnsToThePreviousForum()
        {
            using (var host = new TestHost())
            {
                // The last two backs go from forum 21 to the forum list and then to forum 11,
                // whose list must be restored with its first thread.
                await host.RunAsync("forum 11", "open 1", "back", "forums", "forum 21", "back", "back");

                var forum = host.Locator.ForumOverview;
                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE, host.App.Navigation.CurrentPage);
                Assert.Equal(11, forum.SelectedCategory.Id);
                Assert.Equal("5001", forum.ForumItems[0].ItemId);
            }
        }

        [Fact]
        public async Task NewThread_TitleAndTextOverTenCharacters_PostedWithThePrefixAndListed()
        {
            using (var host = new TestHost())
            {
                await host.RunAsync("login anna anna-secret", "forum 12");
                var forum = host.Locator.ForumOverview;
                Assert.True(forum.CanStartNewForumPost);
                forum.StartAddingNewForumPostCommand.Execute(null);
                forum.SelectedForumPrefix = ForumPrefix.Tipp;
                // A bound picker reads the prefix back.
                Assert.Equal(ForumPrefix.Tipp, forum.SelectedForumPrefix);
                var thread = forum.NewForumThreadData;

                // Titles and texts need more than ten characters. A title of exactly ten fails
                // first, then a text of exactly ten; neither post reaches the list of three.
                thread.Title = "1234567890";
                thread.Text = "A text of more than ten characters";
                await forum.AddNewForumPostAsyncCommand.ExecuteAsync();
                thread.Title = "12345678901";
                thread.Text = "1234567890";
                await forum.AddNewForumPostAsyncCommand.ExecuteAsync();
                Assert.Contains("[Dialog] Title too short", host.Text);
                Assert.Contains("[Dialog] Text too short", host.Text);
                Assert.Equal(3, forum.ForumItems.Count);

                thread.Text = "12345678901";
                await forum.AddNewForumPostAsyncCommand.ExecuteAsync();
                // Posting navigates back to the overview, so the assertions wait until navigation
                // settles.
                await host.App.Navigation.WhenIdleAsync();

                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE, host.App.Navigation.CurrentPage);
                Assert.Equal(new[] { "12345678901", "Mail app loses the signature" }, forum.ForumItems.Take(2).Select(i => i.Title));
                Assert.Equal(4, forum.ForumItems.Count);
                // Reads the newest thread of forum 12 straight from the server's data endpoint,
                // bypassing the app, to check what was stored: the Tipp prefix as index 27 and
                // anna as author.
                var stored = await new HttpClient().GetStringAsync(host.Server.BaseAddress + "/api/universalapps/appdata.php?action=forumdata&first=0&length=1&forumid=12");
                var posted = JObject.Parse(stored)["GroupData"]["ItemData"][0];
                Assert.Equal(("27", "anna"), ((string)posted["PrefixIndex"], (string)posted["Author"]));
            }
        }

        [Fact]
        public async Task EditThread_ChangesTheThreadOnTheSite()
        {
            using (var host = new TestHost())
            {
                // The edit command takes a title and a text split at the bar; reload fetches the
                // list again, so the new values come from the server.
                await host.RunAsync("login anna anna-secret", "forum 12", "open 2", "edit Extensions are back again | Fixed by a restart.", "back", "reload");

                var thread = host.Locator.ForumOverview.ForumItems[1];
                Assert.Equal("Extensions are back again", thread.Title);
                Assert.Equal("Fixed by a restart.", thread.Content);
            }
        }
    }
}
