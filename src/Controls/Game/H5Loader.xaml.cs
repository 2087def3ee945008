/*
 * Shows a browser game in a web view: Show sets the view model's Url, which the markup binds to
 * the view's Source, then attaches this control to the root panel.
 */
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.Utilities;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Game
{
    sealed partial class H5Loader : UserControl
    {
        public H5Loader()
        {
            InitializeComponent();

            // H5WebView is assigned inside InitializeComponent, so the view model has to be built
            // after that call.
            Vm = new H5LoaderViewModel(H5WebView);
            Loaded += (sender, args) => Vm?.OnLoaded();
            Unloaded += (sender, args) => Vm?.OnUnloaded();
        }

        public H5LoaderViewModel Vm { get; set; }

        public void Show(string uri)
        {
            if(Vm == null)
            {
                return;
            }

            Vm.Url = uri;

            if(VisualTreeHelper.GetRoot() is Panel root)
            {
                root.Children.Add(this);
            }
        }
    }
}
