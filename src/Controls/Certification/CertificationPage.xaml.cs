/*
 * The real-name certification page: creates its view model with itself as the host whose visual
 * states the error hint switches, and passes navigation events on to it.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Certification
{
    sealed partial class CertificationPage : Page
    {
        public CertificationPage()
        {
            this.InitializeComponent();
            Vm = new CertificationViewModel(this);
        }

        public CertificationViewModel Vm { get; set; }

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
    }
}
