/*
 * Hosts the ad view in a Popup sized to the current window and passes the ad request to the view
 * model. It then keeps the popup matched to the window size, and closes it once the request's task
 * finishes with a true ReturnValue. Show attaches the resize handler and Close detaches it.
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
using Windows.UI.Xaml.Media.Animation;

namespace SeldaLor.Controls.Advertising
{
    sealed partial class InterstitialAdControl : UserControl
    {
        private Popup _popup;
        public InterstitialAdControl()
        {
            InitializeComponent();

            Vm = new InterstitialAdViewModel();
            // The null check is there because Vm has a public setter and can be cleared after
            // construction.
            Loaded += (sender, args) => Vm?.OnLoaded();
            Unloaded += (sender, args) => Vm?.OnUnloaded();
        }

        public InterstitialAdViewModel Vm { get; set; }

        /// <summary>
        /// The popup opens before Init is called. If the awaited result is not true, the popup
        /// stays open.
        /// </summary>
        public async void Show(string adUnitId, TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options, Action<AdClickEventArgs> clickHandler)
        {
            if (Vm == null)
	            return;

            _popup = new Popup { Child = this };

            // LayoutRoot is sized along with the popup so the dimmed grid covers the whole window.
            LayoutRoot.Width = _popup.Width = Window.Current.Bounds.Width;
            LayoutRoot.Height = _popup.Height = Window.Current.Bounds.Height;

            _popup.IsOpen = true;
            
            Vm.Init(adUnitId, AdSlotType.Interstitial, tcs, options, clickHandler);

            Window.Current.SizeChanged += Current_SizeChanged;

            var result = await tcs.Task;

            if(result.ReturnValue == true)
                Close();
        }

        private void Close()
        {
            // Close can be reached before Show has created a popup, and then it does nothing.
            if (_popup == null)
                return;

            _popup.IsOpen = false;

            // This removes the handler added in Show, so later window resizes no longer touch this
            // closed popup.
            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
                return;

            // Uses the new size carried by the event rather than reading Window.Current.Bounds.
            LayoutRoot.Width = _popup.Width = e.Size.Width;
            LayoutRoot.Height = _popup.Height = e.Size.Height;
        }

        
    }
}
