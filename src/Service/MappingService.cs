/*
 * Converts between wire DTOs and app models in both directions. Categories, news items, forum
 * items and search results go from DTO to model, while comment, registration and forum-thread
 * models are turned back into DTOs for sending. The single-object mappers copy fields one by one
 * and return null when IsNull is true for the source. The list mappers delegate to the private
 * per-item mappers. Forum items differ from news items: their Weblink is built from ContentId, and
 * Content_Clear is not copied. The category and item list mappers return deferred LINQ queries,
 * while the search and group mappers build lists immediately.
 */
using System.Collections.Generic;
using System.Linq;
using PelriFen.Core.DTO;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;

namespace PelriFen.Core.Service
{
    public class MappingService : IMappingService
    {
        /// <summary>
        /// The result is deferred, so each enumeration creates new Category objects; materialise it
        /// once if stable instances are needed.
        /// </summary>
        public IEnumerable<Category> MapNewsCategories(IEnumerable<NewsCategoryDto> dtos)
        {
            return dtos.Select(c => new Category {CategoryName = c.Category, Id = c.Id});
        }

        public IEnumerable<Category> MapForumCategories(IEnumerable<ForumCategoryDto> dtos)
        {
            // Only the "&amp;" entity is decoded, so other HTML entities in forum titles stay as
            // they are. A null Title throws NullReferenceException when the sequence is
            // enumerated.
            return dtos.Select(c => new Category {CategoryName = c.Title.Replace("&amp;", "&"), Id = c.ForumId});
        }

        /// <summary>
        /// Search results mix news and forum entries in one DTO type. Each entry is mapped eagerly
        /// according to its ForumId, using the ArticleItemData overloads of MapNewsItem and
        /// MapForumItem.
        /// </summary>
        public IEnumerable<ArticleItemBase> MapSearchResults(IEnumerable<ArticleItemData> dtos)
        {
            var items = new List<ArticleItemBase>();

            foreach (var d in dtos)
            {
                // Only the exact string "234" selects the news mapping. Every other ForumId,
                // including null, goes to the forum mapping, whose Weblink is built from
                // ContentId.
                if (d.ForumId == "234")
                    items.Add(MapNewsItem(d));
                else
                    items.Add(MapForumItem(d));
            }

            return items;
        }

        /// <summary>
        /// Returns one CategoryGroupData for each input group that has categories. The categories
        /// are materialised with ToList, so Categories and the group's own items hold the same
        /// Category instances.
        /// </summary>
        public IEnumerable<CategoryGroupData> MapForumCategoryGroups(IEnumerable<ForumCategoryGroupDto> dtos)
        {
            var groups = new List<CategoryGroupData>();

            foreach (var d in dtos)
            {
                // Skipped groups are dropped entirely. For example, three input groups where one
                // has an empty list give two results.
                if(d.ForumCategoryDto.IsNullOrEmtpy())
                    continue;

                var cats = MapForumCategories(d.ForumCategoryDto).ToList();
                var forumcat = new CategoryGroupData
                {
                    CategoryGroupId = d.GroupId, 
                    CategoryGroupName = d.Title,
                    Categories = cats
                };

                // CategoryGroupData is itself a collection, so a grouped list can bind to it; it
                // holds the same items as Categories.
                forumcat.AddRange(cats);

                groups.Add(forumcat);
            }

            return groups;
        }

        /// <summary>
        /// The result is deferred, and each element goes through the private single-item mapper. A
        /// source element for which IsNull is true becomes a null entry in the output rather than
        /// being dropped.
        /// </summary>
        public IEnumerable<NewsItemData> MapNewsItems(IEnumerable<NewsItemDataDto> dtos)
        {
            return dtos.Select(dto => MapNewsItem(dto));
        }

        /// <summary>
        /// Same deferred pattern as MapNewsItems; forum items get a generated Weblink instead of
        /// the DTO's own.
        /// </summary>
        public IEnumerable<ForumItemData> MapForumItems(IEnumerable<ForumItemDataDto> dtos)
        {
            return dtos.Select(dto => MapForumItem(dto));
        }

        /// <summary>
        /// Copies field by field. Three names differ: LastActivity maps to LastAcitivity, Posts to
        /// PostCount and PmUnread to PrivateMessageUnreadCount. Keep these pairs in mind when
        /// adding fields on either side.
        /// </summary>
        public LoginData MapLoginData(LoginDataDto dto)
        {
            var dest = new LoginData();

            // A null source gives a null result rather than an empty LoginData, so callers must
            // check the return value.
            if (dto.IsNull())
                return null;

            dest.UserId = dto.UserId; 
            dest.UserGroupId = dto.UserGroupId;
            dest.Username = dto.Username;
            dest.Password = dto.Password;
            dest.Email = dto.Email;
            dest.JoinDate = dto.JoinDate;
            dest.LastVisit = dto.LastVisit;
            dest.LastAcitivity = dto.LastActivity;
            dest.PostCount = dto.Posts;
            dest.PrivateMessageUnreadCount = dto.PmUnread;          

            return dest;
       }

        public LiveTileData MapLiveTileData(LiveTileDataDto dto)
        {
            var dest = new LiveTileData();

            if (dto.IsNull())
                return null;

            dest.Counter = dto.Counter;
            dest.Title = dto.Title;

            return dest;
        }

        /// <summary>
        /// Impressum maps to Imprint and Agb maps to GeneralTerms; all other properties keep their
        /// names.
        /// </summary>
        public SettingsData MapSettingsData(SettingsDataDto dto)
        {
            var dest = new SettingsData();

            if (dto.IsNull())
                return null;

            dest.AppId = dto.AppId;
            dest.UserId = dto.UserId;
            dest.Username = dto.Username;
            dest.AppKey = dto.AppKey;
            dest.SysId = dto.SysId;
            dest.Name = dto.Name;
            dest.Version = dto.Version;
            dest.Time = dto.Time;
            dest.LastDate = dto.LastDate;
            dest.Imprint = dto.Impressum;
            dest.GeneralTerms = dto.Agb;

            return dest;
        }

        /// <summary>
        /// Model-to-DTO direction, for outgoing comments. Eleven properties are copied under
        /// identical names, and a null model gives null.
        /// </summary>
        public CommentDto MapCommentDto(CommentData model)
        {
            var dto = new CommentDto();

            if (model.IsNull())
                return null;

            dto.Action = model.Action;
            dto.ItemId = model.ItemId;
            dto.Device = model.Device;
            dto.PostId = model.PostId;
            dto.AppId = model.AppId;
            dto.ParentId = model.ParentId;
            dto.Password = model.Password;
            dto.Username = model.Username;
            dto.UserId = model.UserId;
            dto.Text = model.Text;
            dto.Style = model.Style;

            return dto;
        }

      /// <summary>
      /// The HTML string is passed through unchanged.
      /// </summary>
      public CommentsHtmlData MapCommentsHtmlDto(CommentsHtmlDto dto)
        {
            if (dto.IsNull())
                return null;

            var model = new CommentsHtmlData
            {
                CommentsAsHtml = dto.CommentsAsHtml
            };

            return model;
        }

        /// <summary>
        /// Copies every registration field unchanged, including the password and its confirmation.
        /// Names such as HumanVerfiy and Argee are spelled the same on both types.
        /// </summary>
        public UserRegistrationDto MapUserRegistrationDto(UserRegistrationData data)
        {
            var dest = new UserRegistrationDto();

            if (data.IsNull())
                return null;

            dest.Username = data.Username;
            dest.Password = data.Password;
            dest.PasswordConfirm = data.PasswordConfirm;
            dest.Email = data.Email;
            dest.EmailConfirm = data.EmailConfirm;
            dest.Do = data.Do;
            dest.HumanVerfiy = data.HumanVerfiy;
            dest.QuickRegister = data.QuickRegister;
            dest.Argee = data.Argee;
            dest.AppRegister = data.AppRegister;
            dest.UserField5 = data.UserField5;


            return dest;
        }

        /// <summary>
        /// MapForumThreadDto and MapForumThreadData copy the same eight properties in opposite
        /// directions. A field added to one type must be added to both mappers to survive a round
        /// trip.
        /// </summary>
        public ForumThreadDto MapForumThreadDto(ForumThreadData data)
        {
            var dest = new ForumThreadDto();

            if (data.IsNull())
                return null;

            dest.Action = data.Action;
            dest.ForumId = data.ForumId;
            dest.Username = data.Username;
            dest.UserId = data.UserId;
            dest.Title = data.Title;
            dest.Text = data.Text;
            dest.PrefixId = data.PrefixId;
            dest.ContentId = data.ContentId;

            return dest;
        }

        /// <summary>
        /// Inverse of MapForumThreadDto.
        /// </summary>
        public ForumThreadData MapForumThreadData(ForumThreadDto dto)
        { 
            var dest = new ForumThreadData();

            if (dto.IsNull())
                return null;

            dest.Action = dto.Action;
            dest.ForumId = dto.ForumId;
            dest.Username = dto.Username;
            dest.UserId = dto.UserId;
            dest.Title = dto.Title;
            dest.Text = dto.Text;
            dest.PrefixId = dto.PrefixId;
            dest.ContentId = dto.ContentId;

            return dest;
        }

        /// <summary>
        /// Private DTO-to-model mapper behind MapNewsItems. IsOpen is true for any Open value other
        /// than "0", including null or empty. Published becomes FormattedDateTime and Comments
        /// becomes CommentsCount.
        /// </summary>
        private NewsItemData MapNewsItem(NewsItemDataDto dto)
        {
            var dest = new NewsItemData();

            if (dto.IsNull())
                return null;

            dest.ItemId = dto.ItemId;
            dest.IsOpen = dto.Open != "0";
            dest.ContentId = dto.ContentId;
            dest.ParentId = dto.ParentId;
            dest.Title = dto.Title;
            dest.CommentsCount = dto.Comments;
            dest.FormattedDateTime = dto.Published;
            dest.NewsPic = dto.NewsPic;
            dest.Description = dto.Description;
            dest.Content = dto.Content;
            dest.Content_Clear = dto.Content_Clear;
            dest.Author = dto.Author;
            dest.AuthorId = dto.AuthorId;
            dest.AuthorUrl = dto.AuthorUrl;
            dest.Keywords = dto.Keywords;
            dest.Timestamp = dto.Timestamp;
            dest.VideoUrl = dto.VideoUrl;
            dest.LastAuthor = dto.LastAuthor;
            dest.LastAuthorName = dto.LastAuthorName;
            dest.LastAuthorTimestamp = dto.LastAuthorTimestamp;
            dest.Weblink = dto.Weblink;

            return dest;
        }


        /// <summary>
        /// Mirrors the news mapper for forum DTOs, except that Content_Clear is left unset and the
        /// DTO's own Weblink is ignored.
        /// </summary>
        private ForumItemData MapForumItem(ForumItemDataDto dto)
        {
            var dest = new ForumItemData();

            if (dto.IsNull())
                return null;

            dest.ItemId = dto.ItemId;
            dest.IsOpen = dto.Open != "0";
            dest.ContentId = dto.ContentId;
            dest.ParentId = dto.ParentId;
            dest.Title = dto.Title;
            dest.CommentsCount = dto.Comments;
            dest.FormattedDateTime = dto.Published;
            dest.NewsPic = dto.NewsPic;
            dest.Description = dto.Description;
            dest.Content = dto.Content;
            dest.Author = dto.Author;
            dest.AuthorId = dto.AuthorId;
            dest.AuthorUrl = dto.AuthorUrl;
            dest.Keywords = dto.Keywords;
            dest.Timestamp = dto.Timestamp;
            dest.VideoUrl = dto.VideoUrl;
            dest.LastAuthor = dto.LastAuthor;
            dest.LastAuthorName = dto.LastAuthorName;
            dest.LastAuthorTimestamp = dto.LastAuthorTimestamp;
            // Weblink is a fixed thread address with ContentId appended as the t parameter; for
            // example, ContentId "512" makes the link end in t=512. A null ContentId leaves t
            // empty.
            dest.Weblink = "http://www.pelrifen.example/showthread.php?t=" + dto.ContentId;

            return dest;
        }

        /// <summary>
        /// Overload used by MapSearchResults for "234" entries. Its field set matches the
        /// NewsItemDataDto version, including Content_Clear and the DTO's Weblink.
        /// </summary>
        private NewsItemData MapNewsItem(ArticleItemData dto)
        {
            var dest = new NewsItemData();

            if (dto.IsNull())
                return null;

            dest.ItemId = dto.ItemId;
            dest.IsOpen = dto.Open != "0";
            dest.ContentId = dto.ContentId;
            dest.ParentId = dto.ParentId;
            dest.Title = dto.Title;
            dest.CommentsCount = dto.Comments;
            dest.FormattedDateTime = dto.Published;
            dest.NewsPic = dto.NewsPic;
            dest.Description = dto.Description;
            dest.Content = dto.Content;
			dest.Content_Clear = dto.Content_Clear;
            dest.Author = dto.Author;
            dest.AuthorId = dto.AuthorId;
            dest.AuthorUrl = dto.AuthorUrl;
            dest.Keywords = dto.Keywords;
            dest.Timestamp = dto.Timestamp;
            dest.VideoUrl = dto.VideoUrl;
            dest.LastAuthor = dto.LastAuthor;
            dest.LastAuthorName = dto.LastAuthorName;
            dest.LastAuthorTimestamp = dto.LastAuthorTimestamp;
            dest.Weblink = dto.Weblink;

            return dest;
        }

        /// <summary>
        /// Overload used by MapSearchResults for all other entries. Like the other forum mapper, it
        /// builds Weblink from ContentId and skips Content_Clear.
        /// </summary>
        private ForumItemData MapForumItem(ArticleItemData dto)
        {
            var dest = new ForumItemData();

            if (dto.IsNull())
                return null;

            dest.ItemId = dto.ItemId;
            dest.IsOpen = dto.Open != "0";
            dest.ContentId = dto.ContentId;
            dest.ParentId = dto.ParentId;
            dest.Title = dto.Title;
            dest.CommentsCount = dto.Comments;
            dest.FormattedDateTime = dto.Published;
            dest.NewsPic = dto.NewsPic;
            dest.Description = dto.Description;
            dest.Content = dto.Content;
            dest.Author = dto.Author;
            dest.AuthorId = dto.AuthorId;
            dest.AuthorUrl = dto.AuthorUrl;
            dest.Keywords = dto.Keywords;
            dest.Timestamp = dto.Timestamp;
            dest.VideoUrl = dto.VideoUrl;
            dest.LastAuthor = dto.LastAuthor;
            dest.LastAuthorName = dto.LastAuthorName;
            dest.LastAuthorTimestamp = dto.LastAuthorTimestamp;
            dest.Weblink = "http://www.pelrifen.example/showthread.php?t=" + dto.ContentId;
           
            return dest;
        }
    }
}
