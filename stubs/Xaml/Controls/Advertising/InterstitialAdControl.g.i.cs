// Off Windows only: stands in for the InterstitialAdControl.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Advertising/InterstitialAdControl.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Advertising
{
    partial class InterstitialAdControl
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Advertising/InterstitialAdControl.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)FindName("LayoutRoot");
        }
    }
}
