/*
 * Declares loading a forum's threads a page at a time, with first and length for the page and
 * forumId for the forum. It also declares refreshing, loading further pages, starting and editing
 * a thread, a selected thread with its change event, and a reset.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface IForumItemRepository
    {
        event EventHandler<ArticleItemBase> SelectedNewsItemChanged;

        Task<ObservableCollection<ArticleItemBase>> GetForumItemsAsync(int first, int length, int forumId);
        /// <summary>
        /// Unlike GetForumItemsAsync, this and LoadMoreForumItemsAsync take no forum id.
        /// </summary>
        Task<ObservableCollection<ArticleItemBase>> RefreshForumItemsAsync();
        Task<ObservableCollection<ArticleItemBase>> LoadMoreForumItemsAsync(int first, int length);
        Task<string> CreateNewForumThreadAsync(ForumThreadData threadData);
        Task<ForumThreadData> EditForumThreadAsync(ForumThreadData threadData);
        void SetSelectedForumItem(ArticleItemBase forumItem);
        void Reset();
    }
}
