// Off Windows only: stands in for the Bubble.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Bubble/Bubble.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Bubble
{
    partial class Bubble
    {
        private global::Windows.UI.Xaml.Controls.Primitives.Popup Popup;
        private global::Windows.UI.Xaml.Controls.Canvas LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Button BubbleButton;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Bubble/Bubble.xaml"));
            Popup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)FindName("Popup");
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Canvas)FindName("LayoutRoot");
            BubbleButton = (global::Windows.UI.Xaml.Controls.Button)FindName("BubbleButton");
        }
    }
}
