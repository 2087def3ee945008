/*
 * Payment channel page that builds its view model and passes each navigation event on to it.
 * Cleanup runs only when the user leaves the page by going back.
 */
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Media.Imaging;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Payment
{
    sealed partial class PaymentChannelPage : Page
    {
        public PaymentChannelPage()
        {
            this.InitializeComponent();
            // Assigned in the constructor because the page's x:Bind paths read Vm when the page
            // loads.
            this.Vm = new PaymentChannelViewModel();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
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
            // Forward navigation away keeps the view model's state, so a later back navigation can
            // return to it.
            if (e.NavigationMode == NavigationMode.Back)
                Vm?.OnCleanUp();
        }

        public PaymentChannelViewModel Vm { get; set; }
    }
}
