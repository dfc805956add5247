/*
 * Covers the news overview from start-up: the first page, paging, refresh, reload, the
 * new-articles badge, offline use, opening an article and choosing a category. The host's server
 * hands out news newest first in pages of six, and PublishNews adds an article with a given
 * timestamp. Start-up stores the newest timestamp in the roaming settings and writes the first
 * page to a local file, which later serves as the offline fallback.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using PelriFen.Core.Utils;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class NewsTests
    {
        /// <summary>
        /// The first page as served at start-up; several tests build their expected lists from it.
        /// </summary>
        private static readonly string[] NewestSix = { "1015", "1014", "1013", "1012", "1011", "1010" };

        [Fact]
        public async Task LatestNews_FirstSixNewestFirst_MarkedSavedAndTileCleared()
        {
            using (var host = new TestHost())
            {
                // Put on the reading list before start, so the loaded page must mark the matching
                // item, here the second one.
                await host.Get<IReadingListRepository>().AddToReadingListAsync(new NewsItemData { ItemId = "1014", Timestamp = 1795234000 });

                await host.App.StartAsync();

                var items = host.Locator.NewsOverview.NewsItems;
                Assert.Equal(NewestSix, items.Select(i => i.ItemId));
                Assert.Equal(new[] { false, true, false }, items.Take(3).Select(i => i.IsOnReadingList));
                // The newest item's time is stored so that later refreshes and the tile count only
                // newer articles; start-up also clears the tile and leaves the badge empty.
                Assert.Equal(1795252000L, host.Get<ISettingsService>().GetRoamingSetting(Statics.SettingsNewestArticleTimestamp, 0L));
                Assert.Contains("[Tile] cleared", host.Text);
                Assert.Null(host.Locator.NewsOverview.NewItemsCount);
                // The file is written in the background, hence the wait; it holds the first page
                // only, so 1010 is there and 1009 is not.
                var saved = File.ReadAllText(await host.WaitForFileAsync("Local/MostRecent/mostRecent.json"));
                Assert.Contains("\"1010\"", saved);
                Assert.DoesNotContain("\"1009\"", saved);
            }
        }

        [Fact]
        public async Task MoreNews_AppendsTheNextSixThroughTheIncrementalSource()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();

                await host.RunAsync("more");

                var items = host.Locator.NewsOverview.NewsItems;
                Assert.Equal(12, items.Count);
                Assert.Equal(NewestSix, items.Take(6).Select(i => i.ItemId));
                // The second page starts at index 6 with 1009 and ends at index 11 with 1004.
                Assert.Equal(new[] { "1009", "1004" }, new[] { items[6].ItemId, items[11].ItemId });

                // Pages asked for while another is still on its way end without an error.
                var source = (Host.IncrementalSource)host.Locator.NewsOverview.IncrementalNewsRepositorySource;
                // Two loads at once must both finish and leave IsIncrementing false.
                await Task.WhenAll(source.LoadMoreAsync(), source.LoadMoreAsync());
                Assert.False(host.Locator.NewsOverview.IsIncrementing);
            }
        }

        [Fact]
        public async Task Refresh_PutsOnlyNewerItemsOnTop()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                host.PublishNews("1101", 1795300000);
                host.PublishNews("1102", 1795400000);

                await host.RunAsync("refresh");

                var items = host.Locator.NewsOverview.NewsItems;
                // Refresh puts only the items newer than the stored time above the existing six,
                // then stores the newest time, here 1795400000.
                Assert.Equal(new[] { "1102", "1101" }.Concat(NewestSix), items.Select(i => i.ItemId));
                Assert.Equal(1795400000L, host.Get<ISettingsService>().GetRoamingSetting(Statics.SettingsNewestArticleTimestamp, 0L));
            }
        }

        [Fact]
        public async Task Reload_ResetsTheListAndLoadsItAgain()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                await host.RunAsync("more");
                host.PublishNews("1101", 1795300000);

                // Reload throws away all twelve items and loads one page; 1101 now leads it, so
                // only the first five of the old six remain.
                await host.RunAsync("reload");

                var news = host.Locator.NewsOverview;
                Assert.Equal(new[] { "1101" }.Concat(NewestSix.Take(5)), news.NewsItems.Select(i => i.ItemId));
                Assert.False(news.IsLoading);
            }
        }

        [Fact]
        public async Task NewArticlesBadge_CountsFromTheTileEndpoint_NinePlusAboveNine()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                var news = host.Locator.NewsOverview;
                host.PublishNews("1101", 1795300000);
                host.PublishNews("1102", 1795300001);

                // The badge counts from the tile endpoint; after 1101 and 1102 are published it
                // shows 2.
                await host.RunAsync("count");
                Assert.Equal("2", news.NewItemsCount);

                // Eight more articles, 1103 to 1110, bring the count to ten, which the badge caps
                // as 9+.
                for (var i = 3; i <= 10; i++)
                    host.PublishNews($"11{i:00}", 1795300000 + i);
                await host.RunAsync("count");
                Assert.Equal("9+", news.NewItemsCount);
            }
        }

        [Fact]
        public async Task Offline_ShowsTheSavedMostRecentItemsMarkedOffline()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                // Stopping the server before the file exists would leave no offline data.
                await host.WaitForFileAsync("Local/MostRecent/mostRecent.json");
                host.Server.Stop();

                // With the server down, the data service falls back to the saved page and flags it
                // as offline, and no No connection dialog is shown.
                var response = await host.Get<IDataService>().GetNewsAsync(0, 6);
                await host.RunAsync("reload");

                Assert.True(response.IsOfflineData);
                Assert.Equal(NewestSix, response.Response.Select(i => i.ItemId));
                Assert.Equal(NewestSix, host.Locator.NewsOverview.NewsItems.Select(i => i.ItemId));
                Assert.DoesNotContain("No connection", host.Text);
            }
        }

        [Fact]
        public async Task Offline_WithNothingSaved_TheNetworkDialogsReloadLoadsAgain()
        {
            // Declared outside the using so the dialog callback can reach the host; the host is
            // assigned before any dialog asks.
            TestHost host = null;
            // When the No connection dialog reads an answer, the server is restarted and Reload is
            // chosen, so the next load can succeed.
            var answers = new CallbackReader(() =>
            {
                host.RestartServer();
                return "Reload";
            });
            using (host = new TestHost(answers))
            {
                host.Server.Stop();

                await host.App.StartAsync();
                // The reload after the dialog runs on its own, so the test waits until six items
                // appear.
                await TestHost.WaitUntilAsync(() => host.Locator.NewsOverview.NewsItems?.Count == 6);

                Assert.Contains("[Dialog] No connection", host.Text);
                Assert.Equal(NewestSix, host.Locator.NewsOverview.NewsItems.Select(i => i.ItemId));
            }
        }

        [Fact]
        public async Task OpenArticle_HandsTheSelectionToTheRepositoryAndShowsTheArticlePage()
        {
            using (var host = new TestHost())
            {
                ArticleItemBase selected = null;
                host.Get<INewsItemRepository>().SelectedNewsItemChanged += (sender, item) => selected = item;
                await host.App.StartAsync();

                // Clearing the selection must not leave the overview.
                host.Locator.NewsOverview.SelectedNewsItem = null;
                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_NEWS_OVERVIEW_PAGE, host.App.Navigation.CurrentPage);
                // open 2 selects the second item, 1014, which the repository announces and the
                // article page shows.
                await host.RunAsync("open 2");

                Assert.Equal("1014", selected.ItemId);
                Assert.Equal(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE, host.App.Navigation.CurrentPage);
                Assert.Contains("== Password manager syncs without a cloud ==", host.Text);
            }
        }

        [Fact]
        public async Task Categories_ChoosingOneShowsItsNewsUnderItsName()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();

                await host.RunAsync("categories");
                Assert.Equal(new[] { "Hardware", "Software", "Games" }, host.Locator.NewsCategories.NewsCategories.Select(c => c.CategoryName));
                // Index 2 picks Software, and its news is then listed under that category's name.
                await host.RunAsync("category 2");

                var news = host.Locator.NewsOverview;
                Assert.Equal("Software", news.PageTitle);
                Assert.Equal(new[] { "1014", "1011", "1008", "1005", "1002" }, news.NewsItems.Select(i => i.ItemId));
            }
        }
    }
}
