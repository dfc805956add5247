/*
 * Drives the news overview page: it loads a first page of articles for the current category, marks
 * which ones are on the reading list, and hands the collection to an incremental source that calls
 * LoadMoreNewsAsync for later pages. Category changes come from the categories repository event or
 * from InitAsync's navigation parameter, and both go through SetCurrentCategory, which drops the
 * old source and empties NewsItems so the next InitAsync fetches afresh. Reload cancels a running
 * page load, resets the repository and source, and reruns InitAsync for the same category. Network
 * failures from init, refresh or paging open a dialog whose reload choice reruns InitAsync with no
 * parameter. The live tile badge is computed from the newest root item's timestamp.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelriFen.Core.Common;
using PelriFen.Core.Exceptions;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using PelriFen.Core.Utils;
using GalaSoft.MvvmLight.Command;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace PelriFen.Core.ViewModel
{
    public class NewsOverviewViewModel : AsyncViewModelBase
    {
        #region Private Fields
        private readonly INewsItemRepository _newsItemRepository;
        private readonly IReadingListRepository _readingListRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly IIncrementalSourceCreator _incrementalSourceCreator;
        private readonly INavigationService _navigationService;
        private readonly ILiveTileRepository _liveTileRepository;
        private readonly ISettingsService _settingsService;
        private readonly INotificationService _notificationService;
        private readonly INewsCategoriesRepository _newsCategoriesRepository;
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Reading list as last fetched by InitAsync; RefreshNewsAsync and LoadMoreNewsAsync mark
        /// their items against this cached copy instead of fetching it again.
        /// </summary>
        private ObservableCollection<ArticleItemBase> _readingList;

        /// <summary>
        /// Synthetic category with Id 0 standing for the unfiltered feed; InitAsync and
        /// UpdateNewItemsCount compare against it by reference to tell the root view apart.
        /// </summary>
        private Category _rootCategory;
        private Category _currentCategory;
        /// <summary>
        /// Page sizes: the first request asks for 6 items from offset 0, and each further page asks
        /// for 6 more starting at the current item count.
        /// </summary>
        private int _nbrOfItemsForInitialLoad = 6;
        private int _nbrOfItemsForIncrementalLoad = 6;
        private ObservableCollection<ArticleItemBase> _newsItems;
        private IIncrementalSource _incrementalNewsRepositorySource;
        private ArticleItemBase _selectedNewsItem;
        private string _newItemsCount;
        private string _pageTitle;
        /// <summary>
        /// Timestamp of the newest item seen while the root category was shown; it is kept across
        /// category switches, so a filtered category still counts new items against the last
        /// unfiltered baseline.
        /// </summary>
        private long _lastItemTimestamp;
        /// <summary>
        /// The running page request and its token are set at the start of LoadMoreNewsAsync and
        /// cleared when it finishes successfully; ReloadItemsAsync cancels the token.
        /// </summary>
        private Task<ObservableCollection<ArticleItemBase>> _incrementingTask;
        private CancellationTokenSource _incrementingCancelationToken;
        #endregion

        #region Public Properties
        public Category CurrentCategory
        {
            get { return _currentCategory; }
            set { _currentCategory = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ArticleItemBase> NewsItems
        {
            get { return _newsItems; }
            set { _newsItems = value;
                RaisePropertyChanged();
            }
        }

        public IIncrementalSource IncrementalNewsRepositorySource
        {
            get { return _incrementalNewsRepositorySource; }
            set { _incrementalNewsRepositorySource = value;
                RaisePropertyChanged();
            }
        }

        public ArticleItemBase SelectedNewsItem
        {
            get { return _selectedNewsItem; }
            // Setting a non-null item navigates to the detail page before the change is announced;
            // assigning null only raises the notification.
            set { _selectedNewsItem = value;
                if (value != null)
                    SelectNewsItem(value);
                RaisePropertyChanged();
            }
        }

        public string NewItemsCount
        {
            get { return _newItemsCount; }
            set { _newItemsCount = value;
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
        #endregion

        #region Commands
        public AsyncRelayCommand<Object> InitAsyncCommand { get; private set; }

        public AsyncRelayCommand RefreshNewsAsyncCommand { get; private set; }

        public AsyncRelayCommand LoadMoreNewsAsyncCommand { get; private set; }

        public AsyncRelayCommand ReloadItemsAsyncCommand { get; private set; }

        public RelayCommand<NewsItemData> SelectNewsItemCommand { get; private set; }

        public RelayCommand UpdateNewItemsCountCommand { get; private set; }

        #endregion

        #region Ctor
        public NewsOverviewViewModel(INewsItemRepository newsItemRepository, IReadingListRepository readingListRepository, IResourceService resourceService, IDialogService dialogService, IIncrementalSourceCreator incrementalSourceCreator, INavigationService navigationService, ILiveTileRepository liveTileRepository, ISettingsService settingsService, INotificationService notificationService, INewsCategoriesRepository newsCategoriesRepository, IDeviceService deviceService)
        {
            _newsItemRepository = newsItemRepository;
            _readingListRepository = readingListRepository;
            _resourceService = resourceService;
            _dialogService = dialogService;
            _incrementalSourceCreator = incrementalSourceCreator;
            _navigationService = navigationService;
            _liveTileRepository = liveTileRepository;
            _settingsService = settingsService;
            _notificationService = notificationService;
            _newsCategoriesRepository = newsCategoriesRepository;
            _deviceService = deviceService;
            InitAsyncCommand = new AsyncRelayCommand<Object>(InitAsync);
            RefreshNewsAsyncCommand = new AsyncRelayCommand(RefreshNewsAsync);
            LoadMoreNewsAsyncCommand = new AsyncRelayCommand(LoadMoreNewsAsync);
            ReloadItemsAsyncCommand = new AsyncRelayCommand(ReloadItemsAsync);
            UpdateNewItemsCountCommand = new RelayCommand(UpdateNewItemsCount, false);
            SelectNewsItemCommand = new RelayCommand<NewsItemData>(SelectNewsItem, false);

            // create the root category
            _newsCategoriesRepository.SelectedCategoryChanged += NewsCategoriesRepositoryOnSelectedCategoryChanged;
            // Id 0 matches the value InitAsync maps back to the root view. PageTitle stays unset
            // until SetCurrentCategory runs, since only CurrentCategory is assigned here.
            _rootCategory = new Category()
            {
                CategoryName = _resourceService.GetString("NewsOverviewPageTitle/Text"),
                Id = 0
            };
            CurrentCategory = _rootCategory;

            // In the designer a single placeholder item is shown and nothing is loaded.
            if (IsInDesignMode)
                LoadMockNewsItems();
        }
        #endregion

        #region Private Methods

        private void NewsCategoriesRepositoryOnSelectedCategoryChanged(object sender, Category category)
        {
            SetCurrentCategory(category);
        }

        /// <summary>
        /// Shared by the category event and InitAsync: disposing the source and clearing the list
        /// makes the next InitAsync skip its reuse branch and load the new category from offset 0.
        /// </summary>
        private void SetCurrentCategory(Category category)
        {
            CurrentCategory = category;
            PageTitle = category.CategoryName;
            IncrementalNewsRepositorySource?.Dispose();
            IncrementalNewsRepositorySource = null;
            NewsItems?.Clear();
        }

        /// <summary>
        /// async void, so callers cannot await it; any exception is swallowed and NewItemsCount
        /// falls back to null.
        /// </summary>
        private async void UpdateNewItemsCount()
        {
            string liveTileData = null;
            try
            {
                var newestItem = NewsItems?.FirstOrDefault();
                if (newestItem != null)
                {
                    // Only the root view moves the baseline; in a filtered category the previous
                    // root timestamp is reused.
                    if (CurrentCategory == _rootCategory)
                    {
                        _lastItemTimestamp = newestItem.Timestamp;
                    }

                    var ltv = await _liveTileRepository.GetLiveTileInfoAsync(_lastItemTimestamp);
                    if (ltv.IsNotNull())
                    {
                        // Counts above 9 are capped for display: 3 gives "3", 12 gives "9+", and 0
                        // or a null result leaves the text null.
                        if (ltv.Counter > 0)
                            liveTileData = ltv.Counter > 9 ? "9+" : ltv.Counter.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // no need to handle any exception. If something went wrong it doesnt matter.
            }

            NewItemsCount = liveTileData;
        }

        private async Task InitAsync(object navParameter)
        {
            try
            {
                // && binds tighter than ||, so the list is reused either with no parameter on the
                // root view or when the parameter equals the current Id. Equals(object) on an int
                // matches only a boxed int, so a string "5" never takes this branch. Reuse only
                // re-marks the items against a freshly fetched reading list.
                if (navParameter == null && CurrentCategory == _rootCategory || CurrentCategory.Id.Equals(navParameter))
                {
                    if (NewsItems.HasItems())
                    {
                        this._readingList = await this._readingListRepository.GetReadingListAsync();
                        NewsItems.SetIsOnReadingList(this._readingList);
                        return;
                    }
                }

                if (navParameter == null)
                {
                    SetCurrentCategory(_rootCategory);
                }
                else
                {
                    int catId;
                    // ToString lets both an int and a numeric string through. A parameter that
                    // does not parse leaves the current category as it is and reloads it, and 0
                    // maps back to the root category.
                    if (Int32.TryParse(navParameter.ToString(), out catId))
                    {
                        if (catId == 0)
                        {
                            SetCurrentCategory(_rootCategory);
                        }
                        else
                        {
                            var cat = _newsCategoriesRepository.GetCategoryForId(catId);
                            SetCurrentCategory(cat);
                        }
                    }
                }

                IsLoading = true;
                LoadingMessage = _resourceService.GetString("NewsItemsLoadingMessage");
                // The first page starts at offset 0 for CurrentCategory.Id, which is 0 for the
                // root view.
                var itms = await _newsItemRepository.GetNewsItemsAsync(0, _nbrOfItemsForInitialLoad, CurrentCategory.Id);
                this._readingList = await this._readingListRepository.GetReadingListAsync();
                itms.SetIsOnReadingList(this._readingList);
                itms.CheckOfflineUpdateRequired(this._readingList, _readingListRepository);
                this.NewsItems = itms;
                // Stores the newest timestamp as a roaming setting, or null when the page is
                // empty; the tile is then reset and the new-items badge cleared.
                _settingsService.SetRoamingSetting(Statics.SettingsNewestArticleTimestamp, NewsItems.FirstOrDefault()?.Timestamp);
                // The source pages by calling back into LoadMoreNewsAsync, which reads the count
                // of this same NewsItems instance as its offset.
                IncrementalNewsRepositorySource = _incrementalSourceCreator.GetIncrementalArticleSource(NewsItems, LoadMoreNewsAsync);
                _notificationService.UpdateTile(new LiveTileData());
                NewItemsCount = null;
                IsLoading = false;
                LoadingMessage = null;
            }
            catch (DataNotAvailableException)
            {
                // Only DataNotAvailableException is handled, and IsLoading stays true until the
                // dialog's cancel choice clears it.
                ShowNetworkError();
            }
        }

        private void SelectNewsItem(ArticleItemBase newsItem)
        {
            _newsItemRepository.SetSelectedNewsItem(newsItem);
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE);
        }

        private async Task ReloadItemsAsync()
        {
            IsLoading = true;
            await Task.Delay(10);
            // The token is not passed to the repository call, so cancelling only changes the check
            // LoadMoreNewsAsync makes after its await.
            if (this._incrementingCancelationToken.IsNotNull())
            {
                this._incrementingCancelationToken.Cancel();
            }
            _newsItemRepository.Reset();
            IncrementalNewsRepositorySource?.Reset();
            IncrementalNewsRepositorySource?.Dispose();
            // Reloads the same category. Because NewsItems is emptied first, the reuse branch in
            // InitAsync is skipped.
            NewsItems?.Clear();
            await InitAsync(CurrentCategory.Id);
        }

        private async Task RefreshNewsAsync()
        {
            // Items are marked with the reading list cached by the last InitAsync, and the stored
            // timestamp is taken from the first item already in NewsItems.
            IsRefreshing = true;
            try
            {
                var itms = await _newsItemRepository.RefreshNewsItemsAsync();
                itms.SetIsOnReadingList(this._readingList);
                _settingsService.SetRoamingSetting(Statics.SettingsNewestArticleTimestamp, NewsItems.FirstOrDefault()?.Timestamp);
                IsRefreshing = false;
                LoadingMessage = null;
                NewItemsCount = null;
                _notificationService.UpdateTile(new LiveTileData());
            }
            catch (DataNotAvailableException)
            {
                IsRefreshing = false;
                ShowNetworkError();
            }
        }

        private async Task LoadMoreNewsAsync()
        {
            IsIncrementing = true;
            try
            {
                this._incrementingCancelationToken = new CancellationTokenSource();
                // The offset is the current item count, so after the initial 6 items the request
                // is offset 6, count 6.
                this._incrementingTask = _newsItemRepository.LoadMoreNewsItemsAsync(NewsItems.Count, _nbrOfItemsForIncrementalLoad);
                var itms = await this._incrementingTask;
                // If a reload cancelled this load while it was awaited, the result is left
                // unmarked. A load that overlapped this one and ended first cleared the token.
                if (this._incrementingCancelationToken?.IsCancellationRequested != true)
                {
                    itms.SetIsOnReadingList(this._readingList);
                }
                // Clearing the task and token here leaves nothing for a later reload to cancel.
                IsIncrementing = false;
                this._incrementingTask = null;
                this._incrementingCancelationToken = null;
            }
            catch (DataNotAvailableException)
            {
                // On failure IsIncrementing is cleared, but the task and token fields keep their
                // values until the next load replaces them.
                IsIncrementing = false;
                ShowNetworkError();
            }
        }

        /// <summary>
        /// async void: Reload calls InitAsync(null), which either reuses the list when the root
        /// view already has items or switches back to the root category. Cancel clears the loading
        /// state left by InitAsync.
        /// </summary>
        private async void ShowNetworkError()
        {
            if (await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"), _resourceService.GetString("NetworkErrorTitle"), _resourceService.GetString("NetworkErrorButtonReload"), _resourceService.GetString("NetworkErrorButtonCancel"), null))
            {
                await InitAsync(null);
            }
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }

        private void LoadMockNewsItems()
        {
            NewsItems = new ObservableCollection<ArticleItemBase>
            {
                new NewsItemData
                {
                    Title = "Test-Titel",
                    Content = "Test-Content"
                }
            };
        }
        #endregion
    }
}
