using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Utils;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class NewsTests
    {
        [Fact]
        public async Task LatestNews_FirstSixNewestFirst_MarkedSavedAndTileCleared()
        {
            using (var host = new TestHost())
            {
                await host.Get<IReadingListRepository>().AddToReadingListAsync(new NewsItemData { ItemId = "1014", Timestamp = 1795234000 });

                await host.App.StartAsync();

                var items = host.Locator.NewsOverview.NewsItems;
                Assert.Equal(new[] { "1015", "1014", "1013", "1012", "1011", "1010" }, items.Select(i => i.ItemId));
                Assert.Equal(new[] { false, true, false }, items.Take(3).Select(i => i.IsOnReadingList));
                Assert.Equal(1795252000L, host.Get<ISettingsService>().GetRoamingSetting(Statics.SettingsNewestArticleTimestamp, 0L));
                Assert.Contains("[Tile] cleared", host.Text);
                Assert.Null(host.Locator.NewsOverview.NewItemsCount);
                var saved = File.ReadAllText(await host.WaitForFileAsync("Local/MostRecent/mostRecent.json"));
                Assert.Contains("\"1010\"", saved);
                Assert.DoesNotContain("\"1009\"", saved);
            }
        }
    }
}
