/*
 * Shows the reading list: InitAsync fetches it, flags each returned article as on the list and
 * publishes it, and IsEmptyReadingList is derived from the collection. The add and remove commands
 * hand the article to the repository. Selecting an article stores it in the news repository and
 * navigates to the detail page.
 */
using System.Collections.ObjectModel;
using PelriFen.Core.Common;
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
    public class ReadingListViewModel : AsyncViewModelBase
    {
        #region Private Fields

        private IReadingListRepository _readingListRepository;
        private IResourceService _resourceService;
        private ObservableCollection<ArticleItemBase> _readingListItems;
        private IDialogService _dialogService;
        private IIncrementalSourceCreator _incrementalSourceCreator;
        private INavigationService _navigationService;
        private readonly INewsItemRepository _newsItemRepository;

        #endregion

        #region Public Properties
        public ObservableCollection<ArticleItemBase> ReadingListItems
        {
            get { return this._readingListItems; }
            set
            {
                this._readingListItems = value;
                RaisePropertyChanged();
                // IsEmptyReadingList is computed from the collection, so it has to be re-announced
                // whenever the collection is replaced.
                RaisePropertyChanged(() => IsEmptyReadingList);
            }
        }

        /// <summary>
        /// True for a collection with no items. Adding or removing items inside an unchanged
        /// collection does not re-announce this value.
        /// </summary>
        public bool IsEmptyReadingList => !ReadingListItems.HasItems();

        #endregion

        #region Commands
        public RelayCommand<ArticleItemBase> AddToReadingListCommand { get; private set; }
        public RelayCommand<ArticleItemBase> RemoveFromReadingListCommand { get; private set; }
        public AsyncRelayCommand InitAsyncCommand { get; set; }
        public RelayCommand<NewsItemData> SelectArticleCommand { get; set; }

        #endregion

        #region ctor
        public ReadingListViewModel(IReadingListRepository readingListRepository, IResourceService resourceService, IDialogService dialogService, IIncrementalSourceCreator incrementalSourceCreator, INavigationService navigationService, INewsItemRepository newsItemRepository)
        {
            this._readingListRepository = readingListRepository;
            this._resourceService = resourceService;
            this._dialogService = dialogService;
            this._incrementalSourceCreator = incrementalSourceCreator;
            this._navigationService = navigationService;
            this._newsItemRepository = newsItemRepository;

            InitAsyncCommand = new AsyncRelayCommand(InitAsync);
            AddToReadingListCommand = new RelayCommand<ArticleItemBase>(AddToReadingList, false);
            RemoveFromReadingListCommand = new RelayCommand<ArticleItemBase>(RemoveFromReadingList, false);
            SelectArticleCommand = new RelayCommand<NewsItemData>(SelectArticle, false);
        }
        #endregion

        /// <summary>
        /// The command's type parameter limits selection to NewsItemData.
        /// </summary>
        private void SelectArticle(NewsItemData obj)
        {
            this._newsItemRepository.SetSelectedNewsItem(obj);
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_ARTICLE_DETAIL_PAGE);
        }

        private async Task InitAsync()
        {
            try
            {
                IsLoading = true;
                LoadingMessage = _resourceService.GetString("NewsItemsLoadingMessage");
                var items = await this._readingListRepository.GetReadingListAsync();
                // The repository's own list is shown, so each item is flagged directly instead of
                // being matched with SetIsOnReadingList.
                foreach (var articleItemBase in items)
                {
                    articleItemBase.IsOnReadingList = true;
                }

                ReadingListItems = items;
                IsLoading = false;
                LoadingMessage = null;
            }
            catch (DataNotAvailableException)
            {
                // On a network failure the loading state is cleared first and a single OK dialog
                // is shown. There is no retry, and ReadingListItems keeps its previous value.
                IsLoading = false;
                LoadingMessage = null;
                await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"), _resourceService.GetString("NetworkErrorTitle"),
                    _resourceService.GetString("MessageButtonOk"), null);
            }
        }

        private void RemoveFromReadingList(ArticleItemBase obj)
        {
            // The returned task is not awaited, so completion and failures are not observed here,
            // and ReadingListItems is not updated by this call.
            this._readingListRepository.RemoveFromReadingListAsync(obj);
        }

        private void AddToReadingList(ArticleItemBase obj)
        {
            // Same unawaited hand-off as removal; the item's IsOnReadingList flag is not changed
            // here.
            this._readingListRepository.AddToReadingListAsync(obj);
        }
    }
}
