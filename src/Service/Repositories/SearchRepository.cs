/*
 * Runs text searches through the data service in pages of six and fetches search suggestions.
 * SearchItemsAsync replaces the results with the first page and stores the query, and
 * LoadMoreSearchItemsAsync appends later pages to the same observable list. Fields start as empty
 * collections, so appending works even before any search.
 */
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Exceptions;

namespace PelriFen.Core.Service.Repositories
{
    public class SearchRepository : ISearchRepository
    {
        private readonly IDataService _dataService;
        private string _query;
        private IEnumerable<ArticleItemBase> _allItems = Enumerable.Empty<ArticleItemBase>();
        private IEnumerable<string> _allSuggestionItems = Enumerable.Empty<string>();
        private ObservableCollection<ArticleItemBase> _currentItems = new ObservableCollection<ArticleItemBase>();
        private ObservableCollection<string> _currentSuggestionItems = new ObservableCollection<string>();

        public SearchRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<ObservableCollection<ArticleItemBase>> SearchItemsAsync(string query)
        {
            _query = query;
            // The first page always starts at offset 0 with six items.
            DataServiceResponse<IEnumerable<ArticleItemBase>> result = await _dataService.SearchAsync(query, 0, 6);
            if(!result.IsSuccess) throw new DataNotAvailableException();
            _allItems = result.Response;
            _currentItems = new ObservableCollection<ArticleItemBase>(_allItems);
            return _currentItems;
        }

        public async Task<ObservableCollection<ArticleItemBase>> LoadMoreSearchItemsAsync(string query, int first)
        {
            // Searches with the query argument, not the stored _query. For example, after six
            // results, first = 6 asks for the next six.
            DataServiceResponse<IEnumerable<ArticleItemBase>> result = await _dataService.SearchAsync(query, first, 6);
            if(!result.IsSuccess) throw new DataNotAvailableException();
            _allItems = _allItems?.Concat(result.Response);
            foreach(ArticleItemBase articleItemBase in result.Response)
            {
                _currentItems.Add(articleItemBase);
            }
            // Returns only the new page; the full results are the collection from
            // SearchItemsAsync, which grows in place.
            return new ObservableCollection<ArticleItemBase>(result.Response);
        }

        public async Task<ObservableCollection<string>> GetSearchSuggestionsAsync()
        {
            DataServiceResponse<IEnumerable<string>> result = await _dataService.GetSearchSuggestionsAsync();
            // Failure returns null instead of throwing and keeps the suggestions from the last
            // successful call.
            if(!result.IsSuccess) return null;
            _allSuggestionItems = result.Response;
            _currentSuggestionItems = new ObservableCollection<string>(_allSuggestionItems);
            return _currentSuggestionItems;
        }
    }
}
