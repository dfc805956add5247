/*
 * Shows a paged list of forum threads for one category and lets a logged-in user start a new
 * thread there. A category change from the categories repository goes through the SelectedCategory
 * setter, which clears the old list, and then GetForumItemsAsync loads a first page and builds an
 * incremental source whose load-more callback is LoadMoreForumsAsync. The category stack, filled
 * by AddCategoryToStackCommand, is read by InitAsync on back navigation to bring back the earlier
 * category. Creating a thread takes two steps: StartAddingNewForumPost fills NewForumThreadData
 * and opens the new-post page, then AddNewForumPostAsync checks and submits it. Network failures
 * open a dialog whose reload button retries the first-page load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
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
using PelriFen.Core.Model.Enums;
using PelriFen.Core.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using Newtonsoft.Json;
using INavigationService = PelriFen.Core.Interfaces.Service.INavigationService;

namespace PelriFen.Core.ViewModel
{
    public class ForumOverviewViewModel : AsyncViewModelBase
    {
        private readonly IForumItemRepository _forumItemRepository;
        private readonly IUserRepository _userRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly IReadingListRepository _readingListRepository;
        private readonly INavigationService _navigationService;
        private readonly IIncrementalSourceCreator _incrementalSourceCreator;
        /// <summary>
        /// Reading list fetched by GetForumItemsAsync and reused by RefreshItemsAsync and
        /// LoadMoreForumsAsync to mark items; it stays null until a first load has got past that
        /// fetch.
        /// </summary>
        private ObservableCollection<ArticleItemBase> _readingList;
        private ObservableCollection<ArticleItemBase> _forumItems;
        private Category _selectedCategory;
        private ForumItemData _selectedForumItem;
        private ForumThreadData _newForumThreadData;
        private IIncrementalSource _incrementalArticleRepositorySource;
        private ForumPrefix _selectedForumPrefix;
        private bool _canStartNewForumPost;
        /// <summary>
        /// Created afresh for each incremental load and cleared when it finishes; ReloadItemsAsync
        /// cancels it so a load still running skips marking its items.
        /// </summary>
        private CancellationTokenSource _incrementingCancelationToken;
        private Task<ObservableCollection<ArticleItemBase>> _incrementingTask;
        /// <summary>
        /// Categories pushed before moving on from this page; InitAsync pops one on back navigation
        /// to decide which category to show again.
        /// </summary>
        private readonly Stack<Category> _categories = new Stack<Category>();
        /// <summary>
        /// Page sizes: the first load asks for 6 items from offset 0, and each later load asks for
        /// 6 more from the current item count.
        /// </summary>
        private int _nbrOfItemsForInitialLoad = 6;
        private int _nbrOfItemsForIncrementalLoad = 6;

        public ObservableCollection<ArticleItemBase> ForumItems
        {
            get
            {
                return _forumItems;
            }
            set
            {
                this._forumItems = value;
                this.RaisePropertyChanged("ForumItems");
            }
        }

        public Category SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }
            set
            {               
                _selectedCategory = value;
                // Runs before the change is raised, so the old category's items and source are
                // gone first; it loads nothing, so the caller must call GetForumItemsAsync
                // afterwards.
                SetCurrentCategory();
                this.RaisePropertyChanged("SelectedCategory");
            }
        }

        public ForumItemData SelectedForumItem
        {
            get
            {
                return _selectedForumItem;
            }
            set
            {
                _selectedForumItem = value;
                // Setting this property also hands the item to the repository and opens the detail
                // page, so binding it to a list selection navigates at once. A cleared selection
                // opens nothing.
                if (value != null)
                    SelectItem(value);
                this.RaisePropertyChanged("SelectedForumItem");
            }
        }

        public ForumThreadData NewForumThreadData
        {
            get
            {
                return _newForumThreadData;
            }
            set
            {
                _newForumThreadData = value;
                this.RaisePropertyChanged("NewForumThreadData");
            }
        }

        public IIncrementalSource IncrementalArticleRepositorySource
        {
            get { return _incrementalArticleRepositorySource; }
            set
            {
                _incrementalArticleRepositorySource = value;
                this.RaisePropertyChanged("IncrementalArticleRepositorySource");
            }
        }

        /// <summary>
        /// Lists every ForumPrefix value for a picker; the chosen one lands in SelectedForumPrefix.
        /// </summary>
        public IEnumerable<ForumPrefix> ForumPrefixList => EnumHelper.GetEnumAsEnumarable<ForumPrefix>();

        public ForumPrefix SelectedForumPrefix
        {
            get
            {
                return _selectedForumPrefix;
            }
            set
            {
               _selectedForumPrefix = value;
                this.RaisePropertyChanged("SelectedForumPrefix");
            }
        }

        public bool CanStartNewForumPost
        {
            get
            {
                return _canStartNewForumPost;
            }
            set
            {
                _canStartNewForumPost = value;
                this.RaisePropertyChanged("CanStartNewForumPost");
            }
        }

        // Commands
        public AsyncRelayCommand<bool> InitAsyncCommand { get; private set; }
        public RelayCommand AddCategoryToStackCommand { get;}       
        public AsyncRelayCommand RefreshItemsAsyncCommand { get; private set; }
        public AsyncRelayCommand LoadMoreForumsAsyncCommand { get; private set; }
        public AsyncRelayCommand ReloadItemsAsyncCommand { get; private set; }
        public RelayCommand<ArticleItemBase> SelectItemCommand { get; private set; }
        public RelayCommand StartAddingNewForumPostCommand { get; private set; }
        public AsyncRelayCommand AddNewForumPostAsyncCommand { get; private set; }

        public ForumOverviewViewModel(IForumItemRepository forumItemRepository,
            IUserRepository userRepository,
            IResourceService resourceService,
            IDialogService dialogService,           
            IForumCategoriesRepository forumCategoriesRepository,
            IReadingListRepository readingListRepository,
            INavigationService navigationService,
            IIncrementalSourceCreator incrementalSourceCreator)
        {
            _forumItemRepository = forumItemRepository;
            _userRepository = userRepository;
            _resourceService = resourceService;         
            _dialogService = dialogService;
            _readingListRepository = readingListRepository;
            _navigationService = navigationService;
            _incrementalSourceCreator = incrementalSourceCreator;

            //Commands
            InitAsyncCommand = new AsyncRelayCommand<bool>(InitAsync);
            AddCategoryToStackCommand = new RelayCommand(AddCategoryToStack);
            RefreshItemsAsyncCommand = new AsyncRelayCommand(RefreshItemsAsync);
            LoadMoreForumsAsyncCommand = new AsyncRelayCommand(LoadMoreForumsAsync);
            StartAddingNewForumPostCommand = new RelayCommand(StartAddingNewForumPost);
            AddNewForumPostAsyncCommand = new AsyncRelayCommand(AddNewForumPostAsync);
            ReloadItemsAsyncCommand = new AsyncRelayCommand(ReloadItemsAsync);
            SelectItemCommand = new RelayCommand<ArticleItemBase>(SelectItem);

            // Events
            forumCategoriesRepository.SelectedCategoryChanged += ForumCategoriesRepositoryOnSelectedCategoryChanged;
            // Login only ever turns posting on here; InitAsync sets it back from IsLoggedIn on
            // each navigation.
            _userRepository.OnUserLogin += UserRepositoryOnUserLogin;
        }

        private void UserRepositoryOnUserLogin(object sender, LoginData e)
        {
            if (e != null) CanStartNewForumPost = true;
        }

        private async Task AddNewForumPostAsync()
        {
            // The prefix is copied before validation, so it is set on the data even when the
            // checks below stop the submit.
            NewForumThreadData.PrefixId = _selectedForumPrefix.ToPrefixId();

            // The title must be longer than 10 characters: a title of exactly 10 fails and one of
            // 11 passes; null or empty also fails and the user stays on the page.
            if (NewForumThreadData.Title.IsNullOrEmpty() || !(NewForumThreadData.Title.Length > 10))
            {
                await _dialogService.ShowMessage(_resourceService.GetString("ShortTitleMessageDialogContent"),
                    _resourceService.GetString("ShortTitleMessageDialogTitle"),
                    _resourceService.GetString("MessageButtonOk"), null);
                return;
            }

            if (NewForumThreadData.Text.IsNullOrEmpty() || !(NewForumThreadData.Text.Length > 10))
            {
                await _dialogService.ShowMessage(_resourceService.GetString("ShortTextMessageDialogContent"),
                    _resourceService.GetString("ShortTextMessageDialogTitle"),
                    _resourceService.GetString("MessageButtonOk"), null);
                return;
            }

            // A null response leaves the user on the new-post page with no message.
            var response = await _forumItemRepository.CreateNewForumThreadAsync(NewForumThreadData);

            if (response != null)
            {
                // Leaves the new-post page first, then refreshes the list the user returns to.
                _navigationService.GoBack();
                await RefreshItemsAsync();
            }
        }

        private void StartAddingNewForumPost()
        {
            // Needs a selected category and current comment user data; the forum id is the
            // category's Id as a string.
            NewForumThreadData = new ForumThreadData { Action = "newthread", ForumId = _selectedCategory.Id.ToString(), Username = _userRepository.CurrentCommentUserData.UserName, UserId = _userRepository.CurrentCommentUserData.UserId};
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_FORUM_NEWPOST_PAGE);
        }

        private void AddCategoryToStack()
        {
            _categories.Push(_selectedCategory);
        }

        /// <summary>
        /// Async void because it is an event handler; the load's own catch handles data errors.
        /// </summary>
        private async void ForumCategoriesRepositoryOnSelectedCategoryChanged(object sender, Category category)
        {
            SelectedCategory = category;
            await GetForumItemsAsync();           
        }

        private async Task InitAsync(bool isBackNavigation)
        {
            CanStartNewForumPost = _userRepository.IsLoggedIn;

            // Forward navigation loads nothing here; the list is filled by the category-changed
            // event instead.
            if (!isBackNavigation) return;

            var categoryOnTopOfStack = _categories.Peek();

            if (categoryOnTopOfStack == null) return;

            // When the top entry is the category already shown, it is just dropped. Example: stack
            // holds A while B is shown, so A differs from B, A is popped, selected and loaded.
            if (_selectedCategory.Id == categoryOnTopOfStack.Id)
            {
                _categories.Pop();
                return;
            }

            SelectedCategory = _categories.Pop();
            await GetForumItemsAsync();
        }

        private async Task GetForumItemsAsync()
        {
            
            try
            {
                // Stays true if the load fails, until the dialog's cancel branch or a later
                // successful retry clears it.
                IsLoading = true;
                LoadingMessage = _resourceService.GetString("ForumItemsLoadingMessage");

                var itms = await _forumItemRepository.GetForumItemsAsync(0, _nbrOfItemsForInitialLoad, _selectedCategory.Id);             
                // Fetched on every first-page load and cached for the marking done by later
                // refreshes and incremental loads.
                _readingList = await _readingListRepository.GetReadingListAsync();
                itms.SetIsOnReadingList(_readingList);
                itms.CheckOfflineUpdateRequired(_readingList, _readingListRepository);
              
                ForumItems = itms;           
                // The source wraps the same collection that ForumItems holds, and calls
                // LoadMoreForumsAsync when more items are wanted.
                IncrementalArticleRepositorySource = _incrementalSourceCreator.GetIncrementalArticleSource(itms, LoadMoreForumsAsync);

                IsLoading = false;
                LoadingMessage = null;
            }
            catch (DataNotAvailableException)
            {                
                ShowNetworkError();
            }                                         
        }

        private async Task ReloadItemsAsync()
        {
            IsLoading = true;
            // Yields for 10 ms after raising IsLoading, before any reset work starts.
            await Task.Delay(10);      

            // Order matters: a running incremental load is cancelled, then the repository and old
            // source are reset and disposed, and only then a new first page and source are built.
            if (_incrementingCancelationToken.IsNotNull())
            {
                _incrementingCancelationToken.Cancel();
            }
           
            _forumItemRepository.Reset();
            IncrementalArticleRepositorySource?.Reset();
            IncrementalArticleRepositorySource?.Dispose();
            await GetForumItemsAsync();
        }

        private async Task RefreshItemsAsync()
        {
            IsRefreshing = true;           
            LoadingMessage = _resourceService.GetString("ForumItemsLoadingMessage");
            try
            {
                // Only the returned collection is marked against the cached reading list;
                // ForumItems is not reassigned here.
                var itms = await _forumItemRepository.RefreshForumItemsAsync();
                itms.SetIsOnReadingList(_readingList);
                LoadingMessage = null;
                IsRefreshing = false;               
            }
            catch (DataNotAvailableException)
            {
                // Flags are cleared before the dialog because a retry goes through
                // GetForumItemsAsync, which uses IsLoading rather than IsRefreshing.
                LoadingMessage = null;
                IsRefreshing = false;                
                ShowNetworkError();
            }                 
        }

        private async Task LoadMoreForumsAsync()
        {
            IsIncrementing = true;
            LoadingMessage = _resourceService.GetString("ForumItemsLoadingMessage");
            try
            {
                _incrementingCancelationToken = new CancellationTokenSource();
                // The offset is the current count: with 6 items shown it asks for 6 more from
                // offset 6.
                _incrementingTask = _forumItemRepository.LoadMoreForumItemsAsync(ForumItems.Count, _nbrOfItemsForIncrementalLoad);
                var itms = await _incrementingTask;

                // The token is not passed to the repository, so cancelling does not stop the
                // request. It only skips marking the returned items. A load that overlapped this
                // one and ended first cleared the token.
                if (_incrementingCancelationToken?.IsCancellationRequested != true)
                {
                    itms.SetIsOnReadingList(_readingList);
                }

                IsIncrementing = false;
                LoadingMessage = null;
                _incrementingTask = null;
                _incrementingCancelationToken = null;
            }
            catch (DataNotAvailableException)
            {
                // An incremental failure shows no dialog; it only clears the progress state,
                // leaving the items already shown.
                IsIncrementing = false;
                LoadingMessage = null;                
            }         
        }

        private void SelectItem(ArticleItemBase forumItem)
        {           
            _forumItemRepository.SetSelectedForumItem(forumItem);
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE);
        }

        /// <summary>
        /// Async void, so callers go on at once while the dialog is open. Reload returns true and
        /// reruns the first-page load, which can open this dialog again if it fails again; cancel
        /// clears the loading state.
        /// </summary>
        private async void ShowNetworkError()
        {
            if (await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"),
                _resourceService.GetString("NetworkErrorTitle"),
                _resourceService.GetString("NetworkErrorButtonReload"),
                _resourceService.GetString("NetworkErrorButtonCancel"), null))
            {
                await GetForumItemsAsync();
            }
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }

        private void SetCurrentCategory()
        {
            // The old source is disposed before the reference is dropped, so the next load starts
            // a new one.
            IncrementalArticleRepositorySource?.Dispose();
            IncrementalArticleRepositorySource = null;          
            ForumItems?.Clear();
        }

    }
}
