using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using SeldaLor.Bubble;

namespace SeldaLor.Bubble
{
    /// <summary>
    /// A class represents the argument about event.
    /// </summary>
    public sealed class CloseWindowEventArgs
    {
        /// <summary>
        /// The WebView whose page asked to close.
        /// </summary>
        public WebView Source { get; set; }
    }
}
