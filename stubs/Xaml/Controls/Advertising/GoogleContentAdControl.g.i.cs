// Off Windows only: stands in for the GoogleContentAdControl.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Advertising/GoogleContentAdControl.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Advertising
{
    partial class GoogleContentAdControl
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Media.Animation.Storyboard FadeInBehavior;
        private global::Windows.UI.Xaml.Controls.WebView WebView;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Advertising/GoogleContentAdControl.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)FindName("LayoutRoot");
            FadeInBehavior = (global::Windows.UI.Xaml.Media.Animation.Storyboard)FindName("FadeInBehavior");
            WebView = (global::Windows.UI.Xaml.Controls.WebView)FindName("WebView");
        }
    }
}
