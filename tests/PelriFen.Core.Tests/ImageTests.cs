/*
 * Checks how each image type builds its address and local file name, and that DataService stores
 * the downloads under the item's folder. Attachment images use their id with .jpg, and news
 * pictures keep the last segment of their path. URL images get a name of 40 hex characters plus
 * .jpg that depends on the URL alone.
 */
using System.IO;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Images;
using PelriFen.Core.Service.Utils;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class ImageTests
    {
        [Fact]
        public async Task Images_GiveTheirAddressAndFileName()
        {
            using (var host = new TestHost())
            {
                var attachment = new AttachmentImage("42");
                Assert.Equal(host.Server.BaseAddress + "/attachment.php?attachmentid=42", attachment.GetImageUri().ToString());
                Assert.Equal("42.jpg", attachment.GetFileName());

                var picture = new NewsPicImage("1001", host.Server.BaseAddress + "/images/pic1001.png");
                Assert.Equal("pic1001.png", picture.GetFileName());

                const string url = "http://127.0.0.1/images/a picture?size=2";
                var fileName = new UrlImage("1", url).GetFileName();
                // The id plays no part: the same URL gives the same name for ids 1 and 2, and one
                // more character in the URL changes it.
                Assert.Matches("^[0-9a-f]{40}\\.jpg$", fileName);
                Assert.Equal(fileName, new UrlImage("2", url).GetFileName());
                Assert.NotEqual(fileName, new UrlImage("1", url + "0").GetFileName());

                // Images go into the item's folder, which the app creates when it saves the item.
                await host.Get<IStorageService>().CreateFolderAsync("Images\\1001", StorageTargetType.Local);
                // Files land under Local, in the given base folder joined with the item id, each
                // named by its GetFileName.
                await host.Get<IDataService>().DownloadImagesForItem(new NewsItemData { ItemId = "1001" }, new ImageBase[] { attachment, picture }, "Images");
                Assert.True(File.Exists(Path.Combine(host.AppFolder, "Local/Images/1001/42.jpg")));
                Assert.True(File.Exists(Path.Combine(host.AppFolder, "Local/Images/1001/pic1001.png")));
            }
        }
    }
}
