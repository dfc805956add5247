/*
 * Fetches the data shown on a live tile and publishes it through LiveTileData. The request is
 * based on a stored timestamp read from roaming settings. An HTTP failure, a service error or
 * unreadable JSON each opens the same dialog, whose reload button reruns the fetch and whose
 * cancel button clears the loading state.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using PelriFen.Core.Common;
using PelriFen.Core.Exceptions;
using PelriFen.Core.Interfaces.Repositories;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Model;
using PelriFen.Core.Utils;
using GalaSoft.MvvmLight.Views;
using Newtonsoft.Json;

namespace PelriFen.Core.ViewModel
{
    public class LiveTileViewModel : AsyncViewModelBase
    {
        private readonly ILiveTileRepository _liveTileRepository;
        private readonly IResourceService _resourceService;
        private readonly IDialogService _dialogService;
        private readonly ISettingsService _settingsService;
        private LiveTileData _liveTileData;

        public LiveTileData LiveTileData
        {
            get
            {
                return _liveTileData;
            }
            set
            {
                _liveTileData = value;
                this.RaisePropertyChanged("LiveTileData");
            }
        }

        // Commands
        public AsyncRelayCommand GetLiveTileInfoAsyncCommand { get; private set; }

        public LiveTileViewModel(ILiveTileRepository liveTileRepository,
            IResourceService resourceService,
            IDialogService dialogService,
            ISettingsService settingsService)
        {
            _liveTileRepository = liveTileRepository;
            _resourceService = resourceService;
            _dialogService = dialogService;
            _settingsService = settingsService;

            //Commands
            GetLiveTileInfoAsyncCommand = new AsyncRelayCommand(GetLiveTileInfoAsync);
        }

        private async Task GetLiveTileInfoAsync()
        {
            IsLoading = true;
            try
            {                         
                // The count is of the articles newer than the newest one the reader has seen,
                // whose timestamp the news overview stores.
                var newestSeen = _settingsService.GetRoamingSetting(Statics.SettingsNewestArticleTimestamp, 0L);
                // When no timestamp is stored, 0 is passed, so the request is made as though no
                // article had been seen.
                LiveTileData = await _liveTileRepository.GetLiveTileInfoAsync(newestSeen);
                IsLoading = false;
                LoadingMessage = null;         
            }
            catch (HttpRequestException)
            {
                ShowNetworkError();
            }
            catch (HttpServiceException)
            {
                ShowNetworkError();
            }
            catch (JsonReaderException)
            {
                ShowNetworkError();
            }
        }

        /// <summary>
        /// Reload calls the fetch again, which can reopen this dialog on another failure, so
        /// retries repeat for as long as the user keeps choosing reload.
        /// </summary>
        private async void ShowNetworkError()
        {
            if (await _dialogService.ShowMessage(_resourceService.GetString("NetworkErrorMessage"),
                _resourceService.GetString("NetworkErrorTitle"),
                _resourceService.GetString("NetworkErrorButtonReload"),
                _resourceService.GetString("NetworkErrorButtonCancel"), null))
            {
                await GetLiveTileInfoAsync();
            }
            else
            {
                IsLoading = false;
                LoadingMessage = null;
            }
        }

    }
}
