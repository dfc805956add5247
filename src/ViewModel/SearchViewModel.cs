/*
 * Runs search: SearchAsync resets the result state, navigates to the result page, fetches the
 * first results and attaches an incremental source that calls GetMoreSearchItemsAsync with the
 * current result count as offset. Suggestions are fetched once, cached in full and filtered by
 * case-insensitive substring into SearchSuggestions. Back navigation uses a stack of earlier
 * queries: AddQueryToStack pushes the query of the last SearchAsync call, and InitAsync pops it
 * and reruns that search if it differs from the current query. The reading list fetched with the
 * first results is reused to flag later pages.
 */
using System;
using PelriFen.Core.Common;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelriFen.Core.Exceptions;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using GalaSoft.MvvmLight.Command;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace PelriFen.Core.ViewModel
{
    public class SearchViewModel : AsyncViewModelBase
    {
        #region Private Fields
        private readonly ISearchRepository _searchRepository;
        private readonly IForumItemRepository _forumItemRepository;
        private readonly IReadingListRepository _readingListRepository;
        private readonly INewsItemRepository _newsItemRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly IIncrementalSourceCreator _incrementalSourceCreator;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Reading list fetched by the last SearchAsync that returned results;
        /// GetMoreSearchItemsAsync flags new pages against it.
        /// </summary>
        private ObservableCollection<ArticleItemBase> _readingList;
        /// <summary>
        /// Query of the most recent SearchAsync call, set before the request runs; AddQueryToStack
        /// pushes this value, not Query.
        /// </summary>
        private string _oldQuery;
        /// <summary>
        /// Back-navigation history, which can hold null entries when AddQueryToStack runs before
        /// any search.
        /// </summary>
        private readonly Stack<string> _searchQueries = new Stack<string>();
        private ObservableCollection<ArticleItemBase> _searchItems = new ObservableCollection<ArticleItemBase>();
        private IIncrementalSource _incrementalSearchRespositorySource;
        private string _pageTitle;
        private string _query;
        private bool _isEmptySearch;
        private ArticleItemBase _selectedSearchItem;
        /// <summary>
        /// Full suggestion list from the repository; SearchSuggestions is either this same instance
        /// or a filtered copy of it.
        /// </summary>
        private ObservableCollection<string> _allSearchSuggestions;
        private ObservableCollection<string> _searchSuggestions;

        #endregion

        #region Public Properties

        public IIncrementalSource IncrementalSearchRepositorySource
        {
            get { return _incrementalSearchRespositorySource; }
            set { _incrementalSearchRespositorySource = value;
                RaisePropertyChanged();
            }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value;
                RaisePropertyChanged();
            }
        }

        public string Query
        {
            get { return _query; }
            set { _query = value;
                RaisePropertyChanged();
            }
        }

        public bool IsEmptySearch
        {
            get { return _isEmptySearch; }
            set { _isEmptySearch = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ArticleItemBase> SearchItems
        {
            get { return _searchItems; }
            set { _searchItems = value;
                RaisePropertyChanged();
            }
        }

        public ArticleItemBase SelectedSearchItem
        {
            get { return _selectedSearchItem; }
            set { _selectedSearchItem = value;
                // A non-null selection navigates immediately; assigning null only raises the
                // notification.
                if (value != null)
                    SelectSearchItem(value);
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<string> SearchSuggestions
        {
            get { return _searchSuggestions; }
            set { _searchSuggestions = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Commands
        public AsyncRelayCommand<bool> InitAsyncCommand { get; }
        public RelayCommand<string> FilterSearchSuggestionsCommand { get; }
        public AsyncRelayCommand GetSearchSuggestionsAsyncCommand { get; }
        public RelayCommand AddQueryToStackCommand { get; }
        public AsyncRelayCommand<string> SearchAsyncCommand { get; private set; }
        public RelayCommand<ArticleItemBase> SelectSearchItemCommand { get; private set; }

        #endregion

        #region Ctor
        public SearchViewModel(ISearchRepository searchRepository, IForumItemRepository forumItemRepository, IReadingListRepository readingListRepository, INewsItemRepository newsItemRepository, IResourceService resourceService, IDialogService dialogService, IIncrementalSourceCreator incrementalSourceCreator, INavigationService navigationService)
        {
            this._searchRepository = searchRepository;
            this._forumItemRepository = forumItemRepository;
            this._readingListRepository = readingListRepository;
            this._newsItemRepository = newsItemRepository;
            this._resourceService = resourceService;
            this._dialogService = dialogService;
            this._incrementalSourceCreator = incrementalSourceCreator;
            this._navigationService = navigationService;
            InitAsyncCommand = new AsyncRelayCommand<bool>(InitAsync);
            FilterSearchSuggestionsCommand = new RelayCommand<string>(FilterSearchSuggestions, false);
            GetSearchSuggestionsAsyncCommand = new AsyncRelayCommand(GetSearchSuggestsionsAsync);
            AddQueryToStackCommand = new RelayCommand(AddQueryToStack, false);
            SearchAsyncCommand = new AsyncRelayCommand<string>(SearchAsync);
            SelectSearchItemCommand = new RelayCommand<ArticleItemBase>(SelectSearchItem, false);
        }
        #endregion

        #region Methods
        private async Task GetSearchSuggestsionsAsync()
        {
            // The site's suggestions are loaded only on the first request, and later calls keep
            // the current filtered set.
            if (_allSearchSuggestions == null)
            {
                _allSearchSuggestions = await _searchRepository.GetSearchSuggestionsAsync();
                SearchSuggestions = _allSearchSuggestions;
            }
        }

        private void FilterSearchSuggestions(string value)
        {
            // Empty or null input restores the full list. Otherwise both sides are lowercased, so
            // "Win" matches "windows". The full list must already have been loaded by
            // GetSearchSuggestsionsAsync.
            SearchSuggestions = value.IsNullOrEmpty() ? _allSearchSuggestions : _allSearchSuggestions.Where(s => s.ToLower().Contains(value.ToLower())).ToObservableCollection();
        }

        private async Task InitAsync(bool isBackNavigation)
        {
            try
            {
                // Peek on an empty stack throws InvalidOperationException, which the catch
                // swallows, so back navigation with no history does nothing. If the top entry
                // equals Query, it is dropped without searching; otherwise Query is restored, the
                // entry popped and the search rerun. Calls with isBackNavigation false do nothing.
                if(isBackNavigation && _searchQueries.Peek() != null)
                {
                    var query = _searchQueries.Peek();
                    if (Query == query)
                    {
                        _searchQueries.Pop();
                        return;
                    }
                    Query = query;
                    _searchQueries.Pop();
                    await SearchAsync(query);
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        private void AddQueryToStack()
        {
            // Example: after a search for "a", _oldQuery is "a"; if Query is then changed to "b"
            // before searching, "a" is pushed, and a later back navigation restores and reruns
            // "a".
            if (Query != null)
                _searchQueries.Push(_oldQuery);
        }

        private async Task SearchAsync(string query)
        {
            Query = query;
            // The resource string is used as a format string with Query as argument {0}.
            PageTitle = String.Format(_resourceService.GetString("SearchResultPageTitle"), Query);
            IsEmptySearch = false;
            IncrementalSearchRepositorySource?.Dispose();
            IncrementalSearchRepositorySource = null;
            SearchItems.Clear();
            // Navigation happens before the request, so the result page opens in the loading
            // state; _oldQuery is recorded even if the request later fails.
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_SEARCH_RESULT_PAGE);
            _oldQuery = Query;
            try
            {
                IsLoading = true;
                LoadingMessage = _resourceService.GetString("SearchLoadingMessage");
                var items = await _searchRepository.SearchItemsAsync(Query);
                // A null or empty result sets IsEmptySearch and returns without creating an
                // incremental source, so no further pages are requested.
                if (items == null || items.Count == 0)
                {
                    IsEmptySearch = true;
                    IsLoading = false;
                    LoadingMessage = null;
                    return;
                }
                // The reading list is fetched again for each new search and cached for later
                // pages.
                _readingList = await this._readingListRepository.GetReadingListAsync();
                items.SetIsOnReadingList(this._readingList);
                // SearchItems is replaced by the repository's collection, and the source is built
                // over that new instance.
                SearchItems = items;
                IncrementalSearchRepositorySource = _incrementalSourceCreator.GetIncrementalArticleSource(SearchItems, GetMoreSearchItemsAsync);
                IsLoading = false;
                LoadingMessage = null;
            }
            catch (DataNotAvailableException)
            {
                ShowNetworkError();
            }
        }

        private async Task GetMoreSearchItemsAsync()
        {
            IsIncrementing = true;
            try
            {
                // The offset is the current result count. A network failure is dropped silently,
                // and finally clears IsIncrementing on both paths.
                var itms = await _searchRepository.LoadMoreSearchItemsAsync(Query, SearchItems.Count);
                itms.SetIsOnReadingList(this._readingList);
            }
            catch (DataNotAvailableException)
            {
            }
            finally
            {
                IsIncrementing = false;
            }
        }

        /// <summary>
        /// async void: Reload reruns SearchAsync with the current Query, which navigates to the
        /// result page again, while Cancel clears the loading state left by the failed search.
        /// </summary>
        private async void ShowNetworkError()
        {
            if (await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"), _resourceService.GetString("NetworkErrorTitle"), _resourceService.GetString("NetworkErrorButtonReload"), _resourceService.GetString("NetworkErrorButtonCancel"), null))
            {
                await SearchAsync(Query);
            }
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }

        /// <summary>
        /// News items go to the news repository and forum items to the forum repository; every
        /// type, matched or not, navigates to the same detail page.
        /// </summary>
        private void SelectSearchItem(ArticleItemBase value)
        {
            NewsItemData news = value as NewsItemData;
            if (news != null)
                _newsItemRepository.SetSelectedNewsItem(news);
            ForumItemData forum = value as ForumItemData;
            if (forum != null)
                _forumItemRepository.SetSelectedForumItem(forum);
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE);
        }
        #endregion
    }
}
