/*
 * Drives the app through its text commands and checks the reading list in two places: the view
 * models and the files under the app folder. The full list is kept in
 * Local/ReadingList/readingList.json with a folder per saved item, and a light list of ids and
 * titles is kept in Roaming/readingListLight.json. The tests edit the roaming file, or call the
 * repository directly, to set up a change from another device or an older stored copy. They then
 * check what the app shows and keeps. Work the app starts without awaiting is waited for with
 * TestHost.WaitUntilAsync or WaitForFileAsync.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Images;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class ReadingListTests
    {
        [Fact]
        public async Task AddShowRemove_KeptOnDiskWithTheRoamingLightList()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();

                // In this data the first three overview items are 1015, 1014 and 1013, as the
                // assertions below show, so "add 1" and "add 3" save 1015 and 1013 in that order.
                await host.RunAsync("add 1", "add 3", "readinglist");
                // The list is read once here and checked again after the removal, so the test
                // relies on this collection being updated in place rather than replaced.
                var list = host.Locator.ReadingList.ReadingListItems;
                Assert.Equal(new[] { "1015", "1013" }, list.Select(i => i.ItemId));
                Assert.Contains("Monitor arms tested", File.ReadAllText(Path.Combine(host.AppFolder, "Local/ReadingList/readingList.json")));

                await host.RunAsync("remove 1", "back");
                Assert.Equal(new[] { "1013" }, list.Select(i => i.ItemId));
                var light = JObject.Parse(File.ReadAllText(Path.Combine(host.AppFolder, "Roaming/readingListLight.json")));
                Assert.Equal(new[] { "1013" }, light["Items"].Select(i => (string)i["Id"]));
                // The overview flags follow the list: 1015 was removed and 1014 was never added,
                // so only the third item is marked.
                Assert.Equal(new[] { false, false, true }, host.Locator.NewsOverview.NewsItems.Take(3).Select(i => i.IsOnReadingList));
            }
        }

        [Fact]
        public async Task RoamingList_IdsRemovedElsewhereAreDroppedWithTheirFolder_AddedOnesShown()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                await host.RunAsync("add 1", "add 2");
                var lightPath = Path.Combine(host.AppFolder, "Roaming/readingListLight.json");
                var light = JObject.Parse(File.ReadAllText(lightPath));
                // Dropping 1015 and adding 1003 directly in the roaming file is how a change made
                // on another device is set up.
                light["Items"].First(i => (string)i["Id"] == "1015").Remove();
                ((JArray)light["Items"]).Add(new JObject { ["Id"] = "1003", ["Title"] = "Saved on the phone", ["Timestamp"] = 1795036000 });
                File.WriteAllText(lightPath, light.ToString());

                // Opening the list reconciles it with the roaming file: 1015 goes, together with
                // its local folder, and 1003 is shown after the kept 1014, with the title given in
                // that file.
                await host.RunAsync("readinglist");

                Assert.Equal(new[] { "1014", "1003" }, host.Locator.ReadingList.ReadingListItems.Select(i => i.ItemId));
                Assert.Equal("Saved on the phone", host.Locator.ReadingList.ReadingListItems[1].Title);
                Assert.False(Directory.Exists(Path.Combine(host.AppFolder, "Local/ReadingList/1015")));
                Assert.True(Directory.Exists(Path.Combine(host.AppFolder, "Local/ReadingList/1014")));
            }
        }

        [Fact]
        public async Task OutdatedStoredCopy_IsReplacedByTheNewerItem()
        {
            using (var host = new TestHost())
            {
                // Seeds the store before start with an outdated copy of 1015, with timestamp 1 and
                // "Old title", so startup finds it older than the server's item.
                await host.Get<IReadingListRepository>().AddToReadingListAsync(new NewsItemData { ItemId = "1015", Title = "Old title", Timestamp = 1 });

                await host.App.StartAsync();

                var stored = Path.Combine(host.AppFolder, "Local/ReadingList/readingList.json");
                // Startup replaces the copy without being awaited. WaitUntilAsync gives up after
                // 250 tries of 20 ms, about five seconds, without failing, so the assertions below
                // are what fails if the new copy never arrives.
                await TestHost.WaitUntilAsync(() => File.ReadAllText(stored).Contains("Co-op shooter"));
                var list = await host.Get<IReadingListRepository>().GetReadingListAsync();
                Assert.Equal(1795252000, list.Single().Timestamp);
                Assert.DoesNotContain("Old title", File.ReadAllText(stored));
            }
        }

        [Fact]
        public async Task SavedItem_PointsAtItsStoredImage_WhileTheShownItemKeepsTheWebAddress()
        {
            using (var host = new TestHost())
            {
                await host.App.StartAsync();
                var item = host.Locator.NewsOverview.NewsItems[0];
                var webAddress = host.Server.BaseAddress + "/images/news1015.png";
                // The expected file name is computed with UrlImage from the item id and its image
                // web address, and the stored content must reference it.
                var fileName = new UrlImage(item.ItemId, webAddress).GetFileName();

                await host.Get<IReadingListRepository>().AddToReadingListAsync(item);

                var stored = File.ReadAllText(await host.WaitForFileAsync("Local/ReadingList/readingList.json"));
                // The quotes around src are escaped inside the JSON file, hence the backslashes.
                // The stored content points at the local relative path, while the shown item's
                // Content still holds the web address.
                Assert.Contains($"src=\\\"ReadingList/1015/{fileName}\\\"", stored);
                Assert.Contains(webAddress, item.Content);
                var image = await host.WaitForFileAsync($"Local/ReadingList/1015/{fileName}");
                // WaitForFileAsync waits for the file and then another 50 ms before the read, and
                // a first byte of 'B' shows the image bytes were written rather than an empty
                // file.
                Assert.Equal((byte)'B', File.ReadAllBytes(image)[0]);
            }
        }
    }
}
