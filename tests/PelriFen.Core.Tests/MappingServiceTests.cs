/*
 * Checks that MapSearchResults turns each search hit into a news item or a forum thread by its
 * ForumId. A ForumId of 234 yields NewsItemData with its clear content kept, while 11 and null
 * both yield ForumItemData. A thread's web link is built from ContentId, not from ItemId.
 */
using System.Linq;
using PelriFen.Core.DTO;
using PelriFen.Core.Model;
using PelriFen.Core.Service;
using Xunit;

namespace PelriFen.Core.Tests
{
    public class MappingServiceTests
    {
        [Fact]
        public void MapSearchResults_TellsNewsFromThreadsByForumId()
        {
            var dtos = new ArticleItemData[]
            {
                new NewsItemDataDto { ItemId = "1", ForumId = "234", Title = "News", Content_Clear = "clear" },
                new NewsItemDataDto { ItemId = "2", ForumId = "11", Title = "Thread", ContentId = "77" },
                new NewsItemDataDto { ItemId = "3", ForumId = null }
            };

            var items = new MappingService().MapSearchResults(dtos).ToList();

            Assert.IsType<NewsItemData>(items[0]);
            Assert.Equal("clear", items[0].Content_Clear);
            Assert.IsType<ForumItemData>(items[1]);
            Assert.Equal("http://www.pelrifen.example/showthread.php?t=77", items[1].Weblink);
            Assert.IsType<ForumItemData>(items[2]);
        }
    }
}
