/*
 * Hosts the sign-in pages in a popup sized to the whole window. Setting IsOpen to true sends the
 * inner frame to the sign-in page. The navigation parameter carries a callback that closes the
 * popup and records a close event, plus the Tcs and the frame. Setting IsOpen to false detaches
 * the window size handler and clears the frame. Tcs is read at the moment of opening, so it must
 * be assigned before IsOpen becomes true.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Controls.User
{
    /// <summary>
    /// Base popup window of login and register
    /// </summary>
    internal sealed partial class SignInPopupWindow : UserControl
    {
        private bool _isOpen;

        public SignInPopupWindow()
        {
            InitializeComponent();

            // Dedicated for no content scene.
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
                // Equal values return early, so SetState runs only on a real change and an open
                // popup is not navigated twice.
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
                var param = new SignInNavigationParam
                {
                    Callback = async () =>
                    {
                        IsOpen = false;
                        await TrackEventManager.TrackEventAsync("close_auth_ui");
                    },
                    Tcs = Tcs,
                    CurrentFrame = Frame
                };
                Frame.Navigate(typeof(SignInPage), param);
            }
            else
            {
                // Unsubscribing stops the window's event from holding and resizing this control
                // once it is closed.
                Window.Current.SizeChanged -= Current_SizeChanged;
                Frame.Content = null;
            }
            Popup.IsOpen = IsOpen;
        }

        public TaskCompletionSource<ServiceResult> Tcs { get; set; }
    }
}
