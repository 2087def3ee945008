/*
 * Passes the page's load, unload and navigation events on to its view model, whose TimeTips text
 * and Close method the markup binds to.
 */
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Certification
{
    sealed partial class AntiAddictionTipsPage : Page
    {
        public AntiAddictionTipsPage()
        {
            this.InitializeComponent();

            Vm = new AntiAddictionTipsViewModel();

            // Vm has a public setter, so these handlers use null-conditional calls and do nothing
            // if it is set to null.
            this.Loaded += (sender, e) => { Vm?.OnLoaded(); };
            this.Unloaded += (sender, e) => { Vm?.OnUnloaded(); };
        }

        public AntiAddictionTipsViewModel Vm { get; set; }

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

            // Only back navigation runs cleanup, ahead of OnNavigatedFrom; leaving by any other
            // mode keeps the view model's state.
            if(e.NavigationMode == NavigationMode.Back)
            {
                Vm?.OnCleanUp();
            }
        }
    }
}
