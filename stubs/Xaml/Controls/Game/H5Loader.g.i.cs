// Off Windows only: stands in for the H5Loader.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Game/H5Loader.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Game
{
    partial class H5Loader
    {
        private global::Windows.UI.Xaml.Controls.WebView H5WebView;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Game/H5Loader.xaml"));
            H5WebView = (global::Windows.UI.Xaml.Controls.WebView)FindName("H5WebView");
        }
    }
}
