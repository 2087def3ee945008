/*
 * Page that creates its own SharingViewModel and forwards each navigation event to it with the
 * mode, parameter and source page type; the XAML binds the web view, address box, progress bar and
 * close button to that view model.
 */
using SeldaLor.ViewModels;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Controls.Sharing
{
    internal sealed partial class SharingPage : Page
    {
        public SharingPage()
        {
            InitializeComponent();
            ViewModel = new SharingViewModel();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // ViewModel has a public setter, so each forward is null-checked.
            ViewModel?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ViewModel?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Only back navigation triggers clean-up; other modes skip it.
            if (e.NavigationMode == NavigationMode.Back)
            {
                ViewModel?.OnCleanUp();
            }
        }

        public SharingViewModel ViewModel { get; set; }
    }
}
