// Off Windows only: stands in for the FullScreenAdControl.g.i.cs that the UWP XAML compiler generates from
// src/Controls/Advertising/FullScreenAdControl.xaml. It loads the XAML at run time and fills the named fields that the code uses.
namespace SeldaLor.Controls.Advertising
{
    partial class FullScreenAdControl
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Media.Animation.Storyboard FadeOutBehavior;
        private global::Windows.UI.Xaml.Media.Animation.Storyboard FadeInBehavior;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///SeldaLorSdk/src/Controls/Advertising/FullScreenAdControl.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)FindName("LayoutRoot");
            FadeOutBehavior = (global::Windows.UI.Xaml.Media.Animation.Storyboard)FindName("FadeOutBehavior");
            FadeInBehavior = (global::Windows.UI.Xaml.Media.Animation.Storyboard)FindName("FadeInBehavior");
        }
    }
}
