/*
 * Forwards the page's navigation events to a view model that the constructor creates. On a
 * backward departure it also asks that view model to clean up. The markup binds the web view, the
 * loading bar and the close actions to that same view model.
 */
using SeldaLor.ViewModels;

using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;


namespace SeldaLor.Controls.User
{
    internal sealed partial class ThirdLoginPage : Page
    {
        public ThirdLoginPage()
        {
            InitializeComponent();
            Vm = new ThirdLoginViewModel();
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
            // Cleanup runs only when leaving by back navigation, so other departures keep the view
            // model's state.
            if (e.NavigationMode == NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }

        public ThirdLoginViewModel Vm { get; set; }
    }
}
