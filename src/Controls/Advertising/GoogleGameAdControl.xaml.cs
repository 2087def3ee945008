/*
 * Shows an ad web page in a popup laid over the app window and closes it when the ad's result
 * arrives. Show opens a window-sized popup, then either stretches the content to the window or
 * gives it a fixed size of at least 750 by 610 and centres it. It hands the web view, the result
 * source and a fade-in callback to the view model, then awaits that result before closing. While
 * the popup is open, window resizes keep it matched to the window.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using SeldaLor.ViewModels;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace SeldaLor.Controls.Advertising
{
    internal sealed partial class GoogleGameAdControl : UserControl
    {
        /// <summary>
        /// Set in Show when an explicit size is kept, and read on each resize to choose re-centring
        /// over stretching.
        /// </summary>
        bool _isCustomSize;
        Popup _popup;

        public GoogleGameAdControl()
        {
            this.InitializeComponent();

            Vm = new GoogleGameAdViewModel();

            Loaded += (sender, args) => Vm?.OnLoaded();
            Unloaded += (sender, args) => Vm?.OnUnloaded();
        }

        public async void Show(string adCode, TaskCompletionSource<ServiceResult> tcs, GoogleAdSettings options)
        {
            if (Vm == null)
            {
                return;
            }

            // The chained assignments size both the popup and LayoutRoot to the current window
            // bounds before any custom size is applied.
            _popup = new Popup()
            {
                Child = this,
                Width = LayoutRoot.Width = Window.Current.Bounds.Width,
                Height = LayoutRoot.Height = Window.Current.Bounds.Height,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                IsOpen = true,
            };

            // Both values non-positive means fill the window (NaN). Otherwise each is raised to
            // its minimum, e.g. 800x400 becomes 800x610 and 0x700 becomes 750x700.
            if (options.Width <= 0 && options.Height <= 0)
            {
                options.Width = double.NaN;
                options.Height = double.NaN;
            }
            else
            {
                if (options.Height < 610)
                {
                    options.Height = 610;
                }
                if (options.Width < 750)
                {
                    options.Width = 750;
                }
            }

            // NaN compares false, so the fill case skips this block.
            if (options.Height > 0 && options.Width > 0)
            {
                LayoutRoot.Width = options.Width;
                LayoutRoot.Height = options.Height;
                _isCustomSize = true;
            }
            if (_isCustomSize)
            {
                SetCenterScreen(LayoutRoot.Width, LayoutRoot.Height);
            }

            Window.Current.SizeChanged += Current_SizeChanged;

            // The callback starts the FadeInBehavior storyboard through
            // DispatcherHelper.SafeInvoke.
            Vm.Init(WebView, adCode, tcs, options, () => DispatcherHelper.SafeInvoke(() => FadeInBehavior.Begin()));

            // The popup stays open until whoever holds tcs completes its task.
            await tcs.Task;

            Close();
        }

        void Close()
        {
            if (_popup == null)
            {
                return;
            }

            _popup.IsOpen = false;
            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
            {
                return;
            }

            _popup.Width = e.Size.Width;
            _popup.Height = e.Size.Height;

            // Fixed-size content keeps its size and is only re-centred, using the control's
            // rendered size.
            if (_isCustomSize)
            {
                this.SetCenterScreen(ActualWidth, ActualHeight);
                return;
            }
            LayoutRoot.Width = e.Size.Width;
            LayoutRoot.Height = e.Size.Height;
        }

        /// <summary>
        /// Center the ad popup on the screen
        /// </summary>
        void SetCenterScreen(double refWidth, double refHeight)
        {
            // The point is the window content's origin in popup coordinates, and each offset adds
            // half the spare space, e.g. a 1280-wide window and 750-wide ad give hOffset 265.
            var visual = Window.Current.Content.TransformToVisual(_popup);
            var point = visual.TransformPoint(new Windows.Foundation.Point(0, 0));
            double hOffset = (Window.Current.Bounds.Width - refWidth) / 2;
            double vOffset = (Window.Current.Bounds.Height - refHeight) / 2;
            _popup.HorizontalOffset = point.X + hOffset;
            _popup.VerticalOffset = point.Y + vOffset;
        }

        public GoogleGameAdViewModel Vm { get; set; }
    }
}
