/*
 * Declares the calls that reach the site's API and the app's stored lists. Each fetch answers with
 * a DataServiceResponse rather than a bare value. ReadingListRepository, for one, checks IsSuccess
 * on that response before it reads Response. The two save methods at the end return a plain Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Images;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Calls to the site's web API and to the app's stored lists.
    /// </summary>
    public interface IDataService
    {
        Task<DataServiceResponse<IEnumerable<Category>>> GetNewsCategoriesAsync();
        /// <summary>
        /// first and length give the page; categoryId defaults to 0 when left out.
        /// </summary>
        Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> GetNewsAsync(int first, int length, int categoryId = 0);
        /// <summary>
        /// Takes the timestamp of the first item already held, where GetNewsAsync takes a page
        /// position.
        /// </summary>
        Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> RefreshNewsAsync(long timestampOfFirstNewsItem, int categoryId = 0);
        Task<DataServiceResponse<ArticleItemBase>> GetSingleItemAsync(string itemId);
        Task<DataServiceResponse<IEnumerable<CategoryGroupData>>> GetForumCategoriesAsync();
        Task<DataServiceResponse<IEnumerable<ForumItemData>>> GetForumItemsAsync(int first, int length, int forumId);
        /// <summary>
        /// Unlike the news calls, forumId here has no default and must always be given.
        /// </summary>
        Task<DataServiceResponse<IEnumerable<ForumItemData>>> RefreshForumsAsync(long timestampOfFirstForumItem, int forumId);
        Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> SearchAsync(string query, int first, int length);
        Task<DataServiceResponse<IEnumerable<string>>> GetSearchSuggestionsAsync();
        Task<DataServiceResponse<string>> PostNewForumThreadAsync(ForumThreadData threadData);
        Task<DataServiceResponse<ForumThreadData>> EditForumThreadAsync(ForumThreadData threadData);
        Task<DataServiceResponse<bool>> DownloadImagesForItem(ArticleItemBase item, IEnumerable<ImageBase> imageCollection, string folderName);
        Task<DataServiceResponse<CommentsHtmlData>> GetCommentHtmlDataAsync(string itemId, string userId = null);
        Task<DataServiceResponse<CommentsHtmlData>> PostCommentAsync(CommentData comment);
        /// <summary>
        /// Answers with a string, while PostCommentAsync answers with CommentsHtmlData and
        /// ICommentsRepository's UpdateCommentAsync declares CommentsHtmlData.
        /// </summary>
        Task<DataServiceResponse<string>> UpdateCommentAsync(CommentData comment);
        Task<DataServiceResponse<CommentsHtmlData>> GetCommentHtmlPreviewAsync(CommentData comment);
        Task<DataServiceResponse<LoginData>> DoUserLoginAsync(string username, string password, string deviceId);
        Task<DataServiceResponse<string>> RegisterUserAsync(UserRegistrationData userData);
        Task<DataServiceResponse<LiveTileData>> GetLiveTileInfoAsync(long timestamp);
        /// <summary>
        /// The parameter is named sysId, where ISettingsRepository's GetUserSettingsAsync has
        /// deviceId in the same position.
        /// </summary>
        Task<DataServiceResponse<SettingsData>> GetUserSettingsAsync(string sysId, string key, string version, double screenWidth, double screenHeight, string os);
        Task<DataServiceResponse<string>> SendMessageAsync(MessageData messageData);
        /// <summary>
        /// Gives no response to check, and neither does SaveReadingListAsync; ReadingListRepository
        /// awaits SaveReadingListAsync after each add or remove that changes its list.
        /// </summary>
        Task SaveMostRecentItemsAsync(IEnumerable<ArticleItemBase> mostRecentItems);
        /// <summary>
        /// ReadingListRepository throws DataNotAvailableException when this response's IsSuccess is
        /// false, and otherwise copies Response into its shared collection.
        /// </summary>
        Task<DataServiceResponse<IEnumerable<ArticleItemBase>>> GetReadingListAsync();
        Task SaveReadingListAsync(IEnumerable<ArticleItemBase> readingListItems);
    }
}
