/*
 * Loads news articles for a category in pages, keeps them in an observable list and lets callers
 * step the selection through that list. GetNewsItemsAsync must run first: it records the category
 * and builds the sequence and list that refresh, load-more and selection all work on. After online
 * loads and refreshes that bring new items, the first six items of the list are handed to the data
 * service to save. SelectNextItem pulls another page through LoadMoreNewsItemsAsync when the
 * selection reaches the end of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using PelriFen.Core.Exceptions;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Service.Repositories
{
    public class NewsItemRepository : INewsItemRepository
    {
        private readonly IDataService _dataService;
        private IEnumerable<ArticleItemBase> _allNewsItems;
        private ObservableCollection<ArticleItemBase> _currentNewsItems;
        private ArticleItemBase _selectedNewsItem;

        private CancellationTokenSource _dataCancelationToken;

        public event EventHandler<ArticleItemBase> SelectedNewsItemChanged;

        /// <summary>
        /// Number of leading items passed to SaveMostRecentItemsAsync after a load or refresh.
        /// </summary>
        private int _mostRecentSaveCount = 6;
        /// <summary>
        /// Category from the last initial load, reused by refresh and load-more.
        /// </summary>
        private int _currentCategoryId = 0;

        public NewsItemRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<ObservableCollection<ArticleItemBase>> GetNewsItemsAsync(int first, int length, int categoryId)
        {
            _currentCategoryId = categoryId;
            DataServiceResponse<IEnumerable<ArticleItemBase>> newsItemsResult = await _dataService.GetNewsAsync(first, length, categoryId);
            if(!newsItemsResult.IsSuccess)
            {
                throw new DataNotAvailableException();
            }

            _allNewsItems = newsItemsResult.Response;
            _currentNewsItems = new ObservableCollection<ArticleItemBase>(_allNewsItems);

            // Offline results are not passed back to be saved as the most recent items.
            if(!newsItemsResult.IsOfflineData)
            {
                _dataService.SaveMostRecentItemsAsync(_currentNewsItems.Take(_mostRecentSaveCount));
            }

            return _currentNewsItems;
        }

        public async Task<ObservableCollection<ArticleItemBase>> RefreshNewsItemsAsync()
        {
            if(_allNewsItems.Any())
            {
                // Asks for items newer than the Timestamp of the first cached item, which this
                // code treats as the newest.
                DataServiceResponse<IEnumerable<ArticleItemBase>> newsItems = await _dataService.RefreshNewsAsync(_allNewsItems.First().Timestamp, _currentCategoryId);
                if(!newsItems.IsSuccess)
                {
                    throw new DataNotAvailableException();
                }
                _allNewsItems = newsItems.Response.Concat(_allNewsItems);
                List<ArticleItemBase> newItems = newsItems.Response.ToList();
                // Reversing and then inserting at index 0 keeps the response order at the top: for
                // [A, B, C], C goes in first, then B, then A, giving A, B, C above the older
                // items. Unlike the forum refresh, existing copies are not removed.
                newItems.Reverse();
                foreach(ArticleItemBase newsItemData in newItems)
                {
                    _currentNewsItems.Insert(0, newsItemData);
                }
                // Only save items if there actually are new items
                if(newItems.HasItems())
                {
                    await _dataService.SaveMostRecentItemsAsync(_currentNewsItems.Take(_mostRecentSaveCount));
                }
                // Returns only the newly fetched items; the full list is the collection returned
                // by GetNewsItemsAsync, which grows in place.
                return new ObservableCollection<ArticleItemBase>(newsItems.Response);
            }
            else
            {
                return new ObservableCollection<ArticleItemBase>();
            }
        }

        public async Task<ObservableCollection<ArticleItemBase>> LoadMoreNewsItemsAsync(int first, int length)
        {
            // Reset cancels this source. Overlapping loads share the field, and the first to end
            // clears it.
            _dataCancelationToken = new CancellationTokenSource();
            DataServiceResponse<IEnumerable<ArticleItemBase>> newsItems = await _dataService.GetNewsAsync(first, length, _currentCategoryId);
            if(_dataCancelationToken?.IsCancellationRequested != true)
            {
                if(!newsItems.IsSuccess) throw new DataNotAvailableException();
                // Offline pages are discarded: nothing is appended, and the caller gets an empty
                // collection, which SelectNextItem treats as no next item.
                if(newsItems.IsOfflineData)
                {
                    return new ObservableCollection<ArticleItemBase>();
                }
                _allNewsItems = _allNewsItems?.Concat(newsItems.Response);
                foreach(ArticleItemBase newsItemData in newsItems.Response)
                {
                    _currentNewsItems.Add(newsItemData);
                }
                _dataCancelationToken = null;
                return new ObservableCollection<ArticleItemBase>(newsItems.Response);
            }

            _dataCancelationToken = null;
            return new ObservableCollection<ArticleItemBase>();
        }

        public void SetSelectedNewsItem(ArticleItemBase newsItem)
        {
            _selectedNewsItem = newsItem;
            SelectedNewsItemChanged?.Invoke(this, newsItem);
        }

        public bool SelectPreviousItem()
        {
            // If the selection is the first item, previousIdx is -1 and the method returns false
            // without changing the selection.
            int idx = _currentNewsItems.IndexOf(_selectedNewsItem);
            int previousIdx = idx - 1;
            if(previousIdx >= 0)
            {
                ArticleItemBase prevItm = _currentNewsItems[previousIdx];
                SetSelectedNewsItem(prevItm);
                return true;
            }

            return false;
        }

        public async Task<bool> SelectNextItem()
        {
            int idx = _currentNewsItems.IndexOf(_selectedNewsItem);
            int nextIdx = idx + 1;
            // At the end of the list, for example with 10 items and the selection at index 9,
            // nextIdx is 10, so a page of six starting at offset 10 is requested. An empty page
            // returns false. Otherwise load-more has appended to the same list, so index 10 now
            // exists.
            if(nextIdx >= _currentNewsItems.Count)
            {
                ObservableCollection<ArticleItemBase> results =
                    await LoadMoreNewsItemsAsync(_currentNewsItems.Count, 6);
                if(results.Count == 0)
                {
                    return false;
                }
            }
            ArticleItemBase itm = _currentNewsItems[nextIdx];
            SetSelectedNewsItem(itm);
            return true;
        }

        public void Reset()
        {
            (_allNewsItems as IList)?.Clear();
            _dataCancelationToken?.Cancel();
        }
    }
}
