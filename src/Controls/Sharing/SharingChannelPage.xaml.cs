/*
 * Creates the page's view model, which the markup's channel list, item click and close button bind
 * to, and passes each navigation event to it, cleaning it up only when the user leaves by back
 * navigation.
 */
using SeldaLor.ViewModels;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Controls.Sharing
{
    /// <summary>
    /// SharingChannelPage
    /// </summary>
    internal sealed partial class SharingChannelPage : Page
    {
        public SharingChannelPage()
        {
            InitializeComponent();
            Vm = new SharingChannelViewModel();
        }

        public SharingChannelViewModel Vm { get; set; }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The null check matters only if the public setter has set Vm to null.
            Vm?.OnNavigatedTo(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            Vm?.OnNavigatedFrom(e.NavigationMode, e.Parameter, e.SourcePageType);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // Forward navigation away skips cleanup.
            if (e.NavigationMode == NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }
    }
}
