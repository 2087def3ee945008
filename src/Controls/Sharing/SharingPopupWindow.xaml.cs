/*
 * Shows a popup that fills the current window, sized from the window bounds at construction and
 * resized on each SizeChanged. Setting IsOpen to true navigates the inner frame to
 * SharingChannelPage; setting it to false detaches the resize handler and clears the frame.
 * ShareObject and CompletionSource are read at the moment IsOpen becomes true, so they must be set
 * before then.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Controls.Sharing
{
    internal sealed partial class SharingPopupWindow : UserControl
    {
        private bool _isOpen;

        public SharingPopupWindow()
        {
            InitializeComponent();
            Popup.Width = LayoutRoot.Width = Window.Current.Bounds.Width;
            Popup.Height = LayoutRoot.Height = Window.Current.Bounds.Height;
            Window.Current.SizeChanged += Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            Popup.Width = LayoutRoot.Width = e.Size.Width;
            Popup.Height = LayoutRoot.Height = e.Size.Height;
        }

        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                // Repeated values return early, so SetState runs only on a real change and never
                // navigates or unsubscribes twice.
                if (_isOpen == value)
                {
                    return;
                }
                _isOpen = value;
                SetState();
            }
        }

        private void SetState()
        {
            if (IsOpen)
            {
                // The callback lets the channel page close this popup by setting IsOpen to false.
                var param = new SharingChannelNavigationParam
                {
                    ShareObject = ShareObject,
                    Tcs = CompletionSource,
                    Callback = () => { IsOpen = false; },
                    CurrentFrame = Frame
                };
                Frame.Navigate(typeof(SharingChannelPage), param);
            }
            else
            {
                Window.Current.SizeChanged -= Current_SizeChanged;
                Frame.Content = null;
            }
            Popup.IsOpen = IsOpen;
        }

        public SharingCommand ShareObject { get; set; }

        public TaskCompletionSource<ServiceResult> CompletionSource { get; set; }
    }
}
