// Off Windows only: stands in for the CertificationPopupWindow.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Certification/CertificationPopupWindow.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Certification
{
    partial class CertificationPopupWindow
    {
        private global::Windows.UI.Xaml.Controls.Primitives.Popup Popup;
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Frame Frame;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Certification/CertificationPopupWindow.xaml"));
            Popup = (global::Windows.UI.Xaml.Controls.Primitives.Popup)FindName("Popup");
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)FindName("LayoutRoot");
            Frame = (global::Windows.UI.Xaml.Controls.Frame)FindName("Frame");
        }
    }
}
