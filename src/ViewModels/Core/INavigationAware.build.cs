/*
 * Lifecycle contract a view model implements to learn of page navigation in either direction,
 * along with loading, unloading and final cleanup.
 */
namespace SeldaLor.ViewModels.Core
{
    interface INavigationAware
    {
        void OnNavigatedTo(Windows.UI.Xaml.Navigation.NavigationMode e, object param, System.Type sourcePageType);
        void OnNavigatedFrom(Windows.UI.Xaml.Navigation.NavigationMode e, object param, System.Type sourcePageType);
        void OnLoaded();
        void OnUnloaded();
        void OnCleanUp();
    }
}
