// Off Windows only: stands in for the BannerAdControl.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Advertising/BannerAdControl.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Advertising
{
    partial class BannerAdControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Advertising/BannerAdControl.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)FindName("LayoutRoot");
        }
    }
}
