/*
 * Loads forum category groups from a repository once, exposes them for binding, and navigates to a
 * category's overview page when one is selected. The load command returns early if categories are
 * already present; otherwise it shows a localized loading message while it awaits the repository.
 * If the repository throws DataNotAvailableException, a dialog offers to reload, which reruns the
 * same load.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using PelriFen.Core.Common;
using PelriFen.Core.Exceptions;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Model.Navigation;
using GalaSoft.MvvmLight.Command;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;
using PelriFen.Core.ExtensionMethods;

namespace PelriFen.Core.ViewModel
{
    public class ForumCategoriesViewModel : AsyncViewModelBase
    {
        private readonly IForumCategoriesRepository _forumCategoriesRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The setter raises change notification, so the load publishes its results by replacing
        /// the whole collection rather than by adding items.
        /// </summary>
        private ObservableCollection<CategoryGroupData> _forumCategories;
        public ObservableCollection<CategoryGroupData> ForumCategories
        {
            get { return _forumCategories; }
            set
            {
                _forumCategories = value;
                RaisePropertyChanged();
            }
        }

        public AsyncRelayCommand GetForumCategoriesAsyncCommand { get; private set; }
        public RelayCommand<Category> SelectCategoryCommand { get; private set; }

        public ForumCategoriesViewModel(IForumCategoriesRepository forumCategoriesRepository, IResourceService resourceService, 
            IDialogService dialogService, INavigationService navigationService)
        {
            _forumCategoriesRepository = forumCategoriesRepository;
            _resourceService = resourceService;
            _dialogService = dialogService;
            _navigationService = navigationService;

            GetForumCategoriesAsyncCommand = new AsyncRelayCommand(GetForumCategoriesAsync);
            SelectCategoryCommand = new RelayCommand<Category>(selectCategory);
        }

        /// <summary>
        /// The repository receives the category before navigation, and the navigation call passes
        /// only cat.Id.
        /// </summary>
        private void selectCategory(Category cat)
        {
            _forumCategoriesRepository.SetSelectedCategory(cat);

            _navigationService.NavigateTo(NavigationTarget.NAVIGATION_TARGET_FORUM_OVERVIEW_PAGE, cat.Id);
        }

        private async Task GetForumCategoriesAsync()
        {
            try
            {
                // Once items are loaded, later runs of the command skip fetching, though the
                // finally block still resets the loading state.
                if (ForumCategories.HasItems())
                    return;

                IsLoading = true;
                LoadingMessage = _resourceService.GetString("ForumOverviewLoadingMessage");

                ObservableCollection<CategoryGroupData> categories = await _forumCategoriesRepository.GetForumCategoriesAsync();

                // This line runs only after a successful fetch, so a failure keeps the earlier
                // collection and a later run can retry.
                ForumCategories = categories;
            }
            catch (DataNotAvailableException)
            {
                // ShowNetworkError is async void and is not awaited, so the finally block clears
                // the loading state while the dialog is still open.
                ShowNetworkError();
            }
            finally
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }

        private async void ShowNetworkError()
        {
            var result = await _dialogService.ShowMessage(
                    _resourceService.GetString("NetworkErrorMessage"),
                    _resourceService.GetString("NetworkErrorTitle"),
                    _resourceService.GetString("NetworkErrorButtonReload"),
                    _resourceService.GetString("NetworkErrorButtonCancel"),
                    null);

            // A true result reruns the whole load, which can show this dialog again if the fetch
            // fails again.
            if (result)
                await GetForumCategoriesAsync();
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }
    }
}
