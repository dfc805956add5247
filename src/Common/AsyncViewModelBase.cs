/*
 * Holds four bindable values that the derived view models expose to their pages, each stored in a
 * field and announced through MVVM Light's ViewModelBase. Nothing here sets them or ties them to a
 * command; what each one means while work runs is left to the derived classes.
 */
using GalaSoft.MvvmLight;

namespace PelriFen.Core.Common
{
    /// <summary>
    /// Base of the view models: the loading, refreshing and incrementing states that the pages
    /// show while a command runs.
    /// </summary>
    public abstract class AsyncViewModelBase : ViewModelBase
    {
        private bool _isLoading;
        private string _loadingMessage;
        private bool _isRefreshing;
        private bool _isIncrementing;

        public bool IsLoading
        {
            get => _isLoading;
            // Raises PropertyChanged on every assignment, even when the value is unchanged;
            // RaisePropertyChanged with no argument takes the caller's name, here IsLoading.
            set
            {
                _isLoading = value;
                RaisePropertyChanged();
            }
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            set
            {
                _loadingMessage = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged();
            }
        }

        public bool IsIncrementing
        {
            get => _isIncrementing;
            set
            {
                _isIncrementing = value;
                RaisePropertyChanged();
            }
        }
    }
}
