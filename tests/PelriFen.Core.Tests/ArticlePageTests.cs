/*
 * Checks the article detail page: its comment list and comment posting, stepping through the news
 * list, and loading one article by id. Comments are posted through text commands and read back
 * through ICommentsRepository as HTML, whose order follows a settings flag that is read on each
 * call.
 */
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using PelriFen.Core.Utils;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class ArticlePageTests
    {
        [Fact]
        public async Task Comments_ReadInTheOrderOfTheSetting_PostedPreviewedAndEdited()
        {
            using (var host = new TestHost())
            {
                // Two comments are posted in order and a third is only previewed; the preview is
                // logged as HTML but must never reach the stored list.
                await host.RunAsync("login anna anna-secret", "item 1003", "comment First comment", "comment Second comment", "preview Only a preview");
                var comments = host.Get<ICommentsRepository>();

                var ascending = (await comments.GetCommentsAsync("1003")).CommentsAsHtml;
                // Flipping the setting without posting anything is enough to reverse the order on
                // the next read, so Second comes before First.
                host.Get<ISettingsService>().SetSetting(Statics.SettingsCommentsDescendingEnabled, true);
                var descending = (await comments.GetCommentsAsync("1003")).CommentsAsHtml;
                Assert.True(ascending.IndexOf("First comment") < ascending.IndexOf("Second comment"));
                Assert.True(descending.IndexOf("Second comment") < descending.IndexOf("First comment"));
                Assert.Contains("<p>Only a preview</p>", host.Text);
                Assert.DoesNotContain("Only a preview", ascending);

                // Index 1 picks the first posted comment, so its text is the one replaced.
                await host.RunAsync("editcomment 1 First comment, edited");
                Assert.Contains("<p>First comment, edited</p>", (await comments.GetCommentsAsync("1003")).CommentsAsHtml);
            }
        }

        [Fact]
        public async Task NextAndPrevious_WalkTheNewsList_LoadingTheNextPageAtItsEnd()
        {
            using (var host = new TestHost())
            {
                ArticleItemBase selected = null;
                host.Get<INewsItemRepository>().SelectedNewsItemChanged += (sender, item) => selected = item;
                await host.App.StartAsync();

                // The sixth and last loaded item is 1010; next needs 1009, which lies on the
                // second page, so the list grows from 6 to 12 to reach it.
                await host.RunAsync("open 6", "next");
                Assert.Equal("1009", selected.ItemId);
                Assert.Equal(12, host.Locator.NewsOverview.NewsItems.Count);

                await host.RunAsync("prev");
                Assert.Equal("1010", selected.ItemId);
            }
        }

        [Fact]
        public async Task SingleArticle_IsLoadedById()
        {
            using (var host = new TestHost())
            {
                await host.RunAsync("item 1003");

                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE, host.App.Navigation.CurrentPage);
                Assert.Contains("== Racing game adds a night mode ==", host.Text);
                // An unknown id comes back as a failed response and not as an exception.
                Assert.False((await host.Get<IDataService>().GetSingleItemAsync("9999")).IsSuccess);
            }
        }
    }
}
