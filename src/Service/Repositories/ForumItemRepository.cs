/*
 * Loads a forum's threads in pages from the data service and keeps them in an observable list that
 * refresh and load-more change in place. GetForumItemsAsync must run first: it records the forum
 * id used by later calls and creates both the running sequence of all items and the observable
 * list. RefreshForumItemsAsync puts newer threads at the top, LoadMoreForumItemsAsync appends
 * further pages, and Reset cancels a pending load-more. Data service failures surface as
 * DataNotAvailableException, or as UpdateFailedException when posting or editing a thread.
 */
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Service.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelriFen.Core.Exceptions;

namespace PelriFen.Core.Service.Repositories
{
    public class ForumItemRepository : IForumItemRepository
    {
        private readonly IDataService _dataService;
        private IEnumerable<ArticleItemBase> _allForumItems;
        private ObservableCollection<ArticleItemBase> _currentForumItems;
        private ArticleItemBase _selectedForumItem;

        /// <summary>
        /// Forum id from the last initial load, reused by refresh and load-more.
        /// </summary>
        private int _forumId;

        private CancellationTokenSource _dataCancelationToken;

        public event EventHandler<ArticleItemBase> SelectedNewsItemChanged;

        public ForumItemRepository(IDataService dataService)
        {
            _dataService = dataService;
        }

        public async Task<ObservableCollection<ArticleItemBase>> GetForumItemsAsync(int first, int length, int forumId)
        {
            _forumId = forumId;
            DataServiceResponse<IEnumerable<ForumItemData>> forumItems = await _dataService.GetForumItemsAsync(first, length, forumId);
            if(!forumItems.IsSuccess) throw new DataNotAvailableException();
            _allForumItems = forumItems.Response;
            _currentForumItems = new ObservableCollection<ArticleItemBase>(_allForumItems);
            return _currentForumItems;
        }

        public async Task<ObservableCollection<ArticleItemBase>> RefreshForumItemsAsync()
        {
            // With nothing loaded there is no timestamp to refresh from, so the current list is
            // returned unchanged.
            if(_allForumItems.Any())
            {
                // Fetches from the LastAuthorTimestamp of the first cached item, so refresh relies
                // on the sequence being ordered with that item first.
                DataServiceResponse<IEnumerable<ForumItemData>> forumItems = await _dataService.RefreshForumsAsync(_allForumItems.First().LastAuthorTimestamp, _forumId);
                if(!forumItems.IsSuccess) throw new DataNotAvailableException();
                _allForumItems = forumItems.Response.Concat(_allForumItems);
                List<ForumItemData> newItems = forumItems.Response.ToList();
                // Walking the response backwards and inserting each item at index 0 keeps the
                // response order at the top: for response [A, B], B goes in first and A lands
                // above it, giving A, B, then the older threads. A thread already in the list is
                // removed first, so it moves to the top instead of appearing twice.
                newItems.Reverse();
                foreach(ForumItemData forumItemData in newItems)
                {
                    ArticleItemBase oldItem = _currentForumItems.FirstOrDefault(i => i.ItemId == forumItemData.ItemId);
                    if(oldItem.IsNotNull())
                    {
                        _currentForumItems.Remove(oldItem);
                    }

                    _currentForumItems.Insert(0, forumItemData);
                }

                return _currentForumItems;
            }
            else
            {
                return _currentForumItems;
            }
        }

        public async Task<ObservableCollection<ArticleItemBase>> LoadMoreForumItemsAsync(int first, int length)
        {
            // Reset cancels this source, so a page that arrives after a reset is dropped instead
            // of appended. Overlapping loads share the field, and the first to end clears it.
            _dataCancelationToken = new CancellationTokenSource();
            DataServiceResponse<IEnumerable<ForumItemData>> forumItems = await _dataService.GetForumItemsAsync(first, length, _forumId);
            if(_dataCancelationToken?.IsCancellationRequested != true)
            {
                // Failure is checked only after the cancellation check, so a load that was reset
                // drops even a failed response without throwing.
                if(!forumItems.IsSuccess) throw new DataNotAvailableException();
                _allForumItems = _allForumItems.Concat(forumItems.Response);
                foreach(ForumItemData forumItemData in forumItems.Response)
                {
                    _currentForumItems.Add(forumItemData);
                }
                _dataCancelationToken = null;
                return _currentForumItems;
            }

            // A dropped page returns an empty collection rather than the shared list.
            return new ObservableCollection<ArticleItemBase>();
        }

        public async Task<string> CreateNewForumThreadAsync(ForumThreadData threadData)
        {
            DataServiceResponse<string> result = await _dataService.PostNewForumThreadAsync(threadData);
            // A failed post throws; on success the data service's string reply is returned as is.
            if(!result.IsSuccess) throw new UpdateFailedException();
            return result.Response;
        }

        public async Task<ForumThreadData> EditForumThreadAsync(ForumThreadData threadData)
        {
            DataServiceResponse<ForumThreadData> result = await _dataService.EditForumThreadAsync(threadData);
            if(!result.IsSuccess) throw new UpdateFailedException();
            return result.Response;
        }

        public void SetSelectedForumItem(ArticleItemBase forumItem)
        {
            _selectedForumItem = forumItem;
            // Raised on every call with the forum item as argument, including null.
            SelectedNewsItemChanged?.Invoke(this, forumItem);
        }

        public void Reset()
        {
            (_allForumItems as IList)?.Clear();
            _dataCancelationToken?.Cancel();
        }
    }
}
