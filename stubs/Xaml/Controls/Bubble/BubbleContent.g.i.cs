// Off Windows only: stands in for the BubbleContent.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Bubble/BubbleContent.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Bubble
{
    partial class BubbleContent
    {
        private global::Windows.UI.Xaml.Controls.Primitives.Popup Popup;
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.WebView BubbleWebView;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Bubble/BubbleContent.xaml"));
            Popup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)FindName("Popup");
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)FindName("LayoutRoot");
            BubbleWebView = (global::Windows.UI.Xaml.Controls.WebView)FindName("BubbleWebView");
        }
    }
}
