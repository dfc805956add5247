/*
 * Declares loading news articles a page at a time for a category, refreshing, loading further
 * pages, a selected article with its change event, and a reset. It also declares stepping to the
 * previous or next article.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface INewsItemRepository
    {
        event EventHandler<ArticleItemBase> SelectedNewsItemChanged;

        Task<ObservableCollection<ArticleItemBase>> GetNewsItemsAsync(int first, int length, int categoryId);
        Task<ObservableCollection<ArticleItemBase>> RefreshNewsItemsAsync();
        Task<ObservableCollection<ArticleItemBase>> LoadMoreNewsItemsAsync(int first, int length);
        void SetSelectedNewsItem(ArticleItemBase newsItem);
        /// <summary>
        /// SelectPreviousItem answers synchronously while SelectNextItem returns a task; both
        /// answer with a bool.
        /// </summary>
        bool SelectPreviousItem();
        Task<bool> SelectNextItem();
        void Reset();
    }
}
