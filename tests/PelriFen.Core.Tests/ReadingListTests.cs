using System.IO;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Model.Images;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class ReadingListTests
    {
        [Fact]
        public async Task SavedItem_PointsAtItsStoredImage_WhileTheShownItemKeepsTheWebAddress()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                var item = host.Locator.NewsOverview.NewsItems[0];
                var webAddress = host.Server.BaseAddress + "/images/news1015.png";
                var fileName = new UrlImage(item.ItemId, webAddress).GetFileName();

                await host.Get<IReadingListRepository>().AddToReadingListAsync(item);

                var stored = File.ReadAllText(await host.WaitForFileAsync("Local/ReadingList/readingList.json"));
                Assert.Contains($"src=\\\"ReadingList/1015/{fileName}\\\"", stored);
                Assert.Contains(webAddress, item.Content);
                var image = await host.WaitForFileAsync($"Local/ReadingList/1015/{fileName}");
                Assert.Equal((byte)'B', File.ReadAllBytes(image)[0]);
            }
        }
    }
}
