/*
 * Hosts the ad view in a popup sized to the window and hands the ad unit, slot type, completion
 * source, options and click handler to the view model. The popup then follows window resizes until
 * the awaited ad result reports success, which closes it and detaches the resize handler.
 */
using System;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Controls.Advertising
{
    internal sealed partial class FullScreenInterstitialAdControl
    {
        /// <summary>
        /// Stays null until Show runs.
        /// </summary>
        private Popup _popup;

        public FullScreenInterstitialAdControl()
        {
            InitializeComponent();

            Vm = new ViewModels.FullScreenInterstitialAdViewModel();

            Loaded += (sender, args) => {
                Vm?.OnLoaded();
            };

            Unloaded += (sender, args) => {
                Vm?.OnUnloaded();
            };
        }

        public ViewModels.FullScreenInterstitialAdViewModel Vm { get; set; }

        /// <summary>
        /// Async void, so callers cannot await it; they learn the outcome from tcs.
        /// </summary>
        public async void Show(string adUnitId, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            if (Vm is null)
                return;

            // Popup and LayoutRoot both take the window bounds, so the overlay covers the whole
            // window.
            _popup = new Popup
            {
                Child = this,
                Width = LayoutRoot.Width = Window.Current.Bounds.Width,
                Height = LayoutRoot.Height = Window.Current.Bounds.Height,
                IsOpen = true
            };

            Vm.Init(adUnitId, AdSlotType.FullScreenInterstitial, tcs, options, clickHandler);

            Window.Current.SizeChanged += Current_SizeChanged;

            var result = await tcs.Task;

            // A false result leaves the popup open and still resizing.
            if (result.ReturnValue)
            {
                Close();
            }
        }

        private void Close()
        {
            if (_popup == null)
                return;

            _popup.IsOpen = false;

            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
                return;

            // Resizes the grid too, since it does not stretch to the popup by itself.
            _popup.Width = LayoutRoot.Width = e.Size.Width;
            _popup.Height = LayoutRoot.Height = e.Size.Height;
        }
    }
}
