/*
 * Declares searching by query, loading more results for a query given a first value, and fetching
 * search suggestions, each answering with an ObservableCollection.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Model;

namespace PelriFen.Core.Interfaces.Repositories
{
    public interface ISearchRepository
    {
        Task<ObservableCollection<ArticleItemBase>> SearchItemsAsync(string query);
        Task<ObservableCollection<ArticleItemBase>> LoadMoreSearchItemsAsync(string query, int first);
        Task<ObservableCollection<string>> GetSearchSuggestionsAsync();
    }
}
