/*
 * Hosts the certification page, or the anti-addiction tips page for any other TipsType, in a
 * popup sized to the whole window. Setting IsOpen to true navigates the inner frame with a
 * parameter that carries Tcs, the frame and a callback that closes the popup; setting it to false
 * detaches the size handler and clears the frame. Tcs and TipsType must be set before IsOpen.
 */
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Controls.Certification
{
    internal sealed partial class CertificationPopupWindow : UserControl
    {
        private bool _isOpen;

        public CertificationPopupWindow()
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
            get => _isOpen;
            set
            {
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
                if (TipsType == AntiAddictionTipsType.Cert)
                {
                    Frame.Navigate(typeof(CertificationPage), new NavigationParam { Callback = () => IsOpen = false, Tcs = Tcs, CurrentFrame = Frame });
                }
                else
                {
                    Frame.Navigate(typeof(AntiAddictionTipsPage), new AntiAddictionNavigationParam { Callback = () => IsOpen = false, Tcs = Tcs, CurrentFrame = Frame, TipsType = TipsType });
                }
            }
            else
            {
                Window.Current.SizeChanged -= Current_SizeChanged;
                Frame.Content = null;
            }
            Popup.IsOpen = IsOpen;
        }

        public TaskCompletionSource<ServiceResult> Tcs { get; set; }

        public AntiAddictionTipsType TipsType { get; set; }
    }
}
