namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// Page navigation by the keys of NavigationTarget.
    /// </summary>
    public interface INavigationService
    {
        void NavigateTo(string pageKey);

        void NavigateTo(string pageKey, object parameter);

        void GoBack();
    }
}
