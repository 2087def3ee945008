/*
 * Shows an ad in a popup that covers the window and tracks its size through the window's
 * SizeChanged event. Show opens the popup and calls the view model's Init with a ready callback
 * that starts the fade-in. It then waits on the task source. A true result fades out before Close,
 * and any other result closes at once. Close hides the popup and detaches the size handler only
 * when the view model's Close returns true.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.ViewModels;
using System;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace SeldaLor.Controls.Advertising
{
    internal sealed partial class FullScreenAdControl : UserControl
    {
        /// <summary>
        /// Set by Show. Close and the size handler do nothing while it is null.
        /// </summary>
        private Popup _popup;

        public FullScreenAdControl()
        {
            InitializeComponent();

            Vm = new FullScreenAdViewModel();

            Loaded += (sender, args) =>
            {
                Vm?.OnLoaded();
            };

            Unloaded += (sender, args) =>
            {
                Vm?.OnUnloaded();
            };
        }

        public FullScreenAdViewModel Vm { get; set; }

        public async void Show(string adUnitId, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            if (Vm == null)
            {
                return;
            }

            var popup = new Popup();
            popup.Child = this;
            // The popup and its root grid are both given the window size, so the ad covers the
            // whole window.
            popup.Width = LayoutRoot.Width = Window.Current.Bounds.Width;
            popup.Height = LayoutRoot.Height = Window.Current.Bounds.Height;
            popup.IsOpen = true;
            _popup = popup;

            // This handler is detached only in Close, and only after the view model agrees to
            // close.
            Window.Current.SizeChanged += Current_SizeChanged;

            Vm.Init(adUnitId, AdSlotType.FullScreen, tcs, options, () =>
            {
                DispatcherHelper.SafeInvoke(() =>
                {
                    // The storyboard is started through DispatcherHelper because it touches UI
                    // objects.
                    FadeInBehavior.Begin();
                });
            }, clickHandler);

            // Show resumes only when the task source completes, so whoever completes it decides
            // when the overlay leaves.
            var result = await tcs.Task;
            if (result.ReturnValue)
            {
                // The fade-out lasts 0.3 seconds, and the popup closes only after the fade-out
                // finishes.
                FadeOutBehavior.Begin();

                FadeOutBehavior.Completed += async (sender, o) =>
                {
                    Close();
                };
            }
            else
            {
                Close();
            }
        }

        private void Close()
        {
            if (_popup == null)
            {
                return;
            }

            var closed = Vm.Close();
            if (!closed)
            {
                // If the view model refuses, the popup stays open and keeps resizing with the
                // window.
                return;
            }

            _popup.IsOpen = false;
            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
            {
                return;
            }

            _popup.Width = LayoutRoot.Width = e.Size.Width;
            _popup.Height = LayoutRoot.Height = e.Size.Height;
        }
    }
}
