/*
 * Checks the live tile's count of articles newer than the newest timestamp stored in the roaming
 * settings. After start the stored value is the newest article's time, so two published articles
 * count 2, and the newer one gives the title. Moving the stored time back to 1795234000 brings in
 * one more existing article, giving 3.
 */
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Utils;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class LiveTileTests
    {
        [Fact]
        public async Task TileData_CountsArticlesNewerThanTheStoredNewestSeen()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                host.PublishNews("1101", 1795300000);
                host.PublishNews("1102", 1795400000);
                var tile = host.Locator.LiveTile;

                await tile.GetLiveTileInfoAsyncCommand.ExecuteAsync();
                Assert.Equal(2, tile.LiveTileData.Counter);
                Assert.Equal("Published 1102", tile.LiveTileData.Title);

                host.Get<ISettingsService>().SetRoamingSetting(Statics.SettingsNewestArticleTimestamp, 1795234000L);
                await tile.GetLiveTileInfoAsyncCommand.ExecuteAsync();
                Assert.Equal(3, tile.LiveTileData.Counter);
            }
        }
    }
}
