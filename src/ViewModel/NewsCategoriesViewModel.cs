/*
 * Loads the list of news categories once and exposes it for binding. Choosing a category hands it
 * to the categories repository and opens the category overview page with the category's Id. A data
 * failure opens a dialog whose reload button runs the load again. The finally block clears the
 * loading state when the load method returns, which happens while the dialog is still open because
 * the dialog method is async void.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Common;
using PelriFen.Core.Exceptions;
using PelriFen.Core.ExtensionMethods;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using INavigationService = PelriFen.Core.Interfaces.Service.INavigationService;

namespace PelriFen.Core.ViewModel
{
    public class NewsCategoriesViewModel : AsyncViewModelBase
    {
        private readonly INewsCategoriesRepository _newsCategoriesRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private ObservableCollection<Category> _newsCategories;

        public ObservableCollection<Category> NewsCategories
        {
            get
            {
                return _newsCategories;
            }
            set
            {
                _newsCategories = value;
                this.RaisePropertyChanged("NewsCategories");
            }
        }
        
        //Commands
        public AsyncRelayCommand GetNewsCategoriesAsyncCommand { get; private set; }
        public RelayCommand<Category> SelectCategoryCommand { get; private set; }

        public NewsCategoriesViewModel(INewsCategoriesRepository newsCategoriesRepository,
            IResourceService resourceService,
            IDialogService dialogService,
            INavigationService navigationService)
        {
            _newsCategoriesRepository = newsCategoriesRepository;
            _resourceService = resourceService;     
            _dialogService = dialogService;
            _navigationService = navigationService;

            //Commands
            SelectCategoryCommand = new RelayCommand<Category>(selectCategory);
            GetNewsCategoriesAsyncCommand = new AsyncRelayCommand(GetNewsCategoriesAsync);

        }

        /// <summary>
        /// The category must not be null, since its Id is passed as the navigation parameter; the
        /// repository gets it before navigation so the next page can read it.
        /// </summary>
        private void selectCategory(Category cat)
        {
            _newsCategoriesRepository.SetSelectedCategory(cat);
            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_NEWS_CATEGORY_OVERVIEW_PAGE, cat.Id);
        }

        private async Task GetNewsCategoriesAsync()
        {
            try
            {
                // Categories that are already loaded are never fetched again, so a repeated
                // command does nothing. HasItems counts a null collection as empty.
                if (NewsCategories.HasItems()) return;

                // Loading is shown only when a fetch really starts, after the early return for
                // categories already loaded.
                IsLoading = true;
                LoadingMessage = _resourceService.GetString("NewsCategoryLoadingMessage");

                var categories = await _newsCategoriesRepository.GetNewsCategoriesAsync();
                NewsCategories = categories;
            }
            catch (DataNotAvailableException)
            {                
                ShowNetworkError();
            }
            finally
            {               
                // Also runs on the early return and on failure; on failure this happens once the
                // dialog method yields, so the dialog is open with loading already cleared.
                IsLoading = false;
                LoadingMessage = null;
            }
        }

        /// <summary>
        /// A reload retries the whole load, which can reopen this dialog on another failure; cancel
        /// clears the same flags the finally block already cleared.
        /// </summary>
        private async void ShowNetworkError()
        {
            if (await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"),
                _resourceService.GetString("NetworkErrorTitle"),
                _resourceService.GetString("NetworkErrorButtonReload"),
                _resourceService.GetString("NetworkErrorButtonCancel"), null))
            {
                await GetNewsCategoriesAsync();
            }
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }
    }
}
