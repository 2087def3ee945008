// Off Windows only: stands in for the Toast.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Prompt/Toast.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Prompt
{
    partial class Toast : global::Windows.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Prompt/Toast.xaml"));
        }
    }
}
