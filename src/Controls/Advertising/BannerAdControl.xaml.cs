/*
 * Hosts this control in a Popup sized to the current window, opens it and passes the ad unit,
 * completion source, options and click handler to the view model. Show then awaits the completion
 * source, and a true ReturnValue triggers Close, which hides the popup and stops tracking window
 * resizes.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels;
using System;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Controls.Advertising
{
    internal sealed partial class BannerAdControl
    {
        /// <summary>
        /// Assigned only in Show; Close and the resize handler do nothing while it is null.
        /// </summary>
        Popup _popup;

        public BannerAdControl()
        {
            InitializeComponent();

            Vm = new ViewModels.BannerAdViewModel();

            Loaded += (sender, args) => Vm?.OnLoaded();
            Unloaded += (sender, args) => Vm?.OnUnloaded();
        }

        public async void Show(string adUnitId, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            if (Vm == null)
                return;

            _popup = new Popup() { Child = this };

            // The popup and root grid both take the full window size, so the ad's alignment
            // applies across the whole window.
            LayoutRoot.Width = _popup.Width = Window.Current.Bounds.Width;
            LayoutRoot.Height = _popup.Height = Window.Current.Bounds.Height;

            _popup.IsOpen = true;

            Vm.Init(adUnitId, AdSlotType.Banner, tcs, options, clickHandler);

            Window.Current.SizeChanged += Current_SizeChanged;

            // A false ReturnValue leaves the popup open and the resize handler attached.
            var result = await tcs.Task;
            if (result.ReturnValue)
            {
                Close();
            }
        }

        void Close()
        {
            if (_popup == null)
                return;

            _popup.IsOpen = false;

            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
                return;

            // Keeps the overlay matched to the new window size after each resize.
            LayoutRoot.Width = _popup.Width = e.Size.Width;
            LayoutRoot.Height = _popup.Height = e.Size.Height;
        }

        public BannerAdViewModel Vm { get; set; }
    }
}
