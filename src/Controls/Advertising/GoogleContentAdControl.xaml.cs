/*
 * Shows this control as a full-window Popup, hands the WebView and a fade-in callback to Vm, then
 * waits for the caller's TaskCompletionSource to finish before hiding the popup. While the popup
 * is open, a window SizeChanged handler keeps the popup and LayoutRoot matched to the window, and
 * Close detaches that handler. Loaded and Unloaded are forwarded to Vm.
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
using Windows.UI.Xaml.Media.Animation;

namespace SeldaLor.Controls.Advertising
{
    sealed partial class GoogleContentAdControl : UserControl
    {
        private Popup                   _popup;
        public GoogleContentAdViewModel Vm { get; set; }

        public GoogleContentAdControl()
        {
            InitializeComponent();

            Vm          = new GoogleContentAdViewModel();
            this.Loaded += (sender, args) => Vm?.OnLoaded();
            this.Unloaded +=(sender, args) => Vm?.OnUnloaded();
        }

        public async void Show(string adSenseUri, string adClient, string adSlot, TaskCompletionSource<ServiceResult> tcs, GoogleContentAdSettings options)
        {
            if (Vm == null) return;
            _popup = new Popup { Child = this };
            LayoutRoot.Width = _popup.Width = Window.Current.Bounds.Width;
            LayoutRoot.Height = _popup.Height = Window.Current.Bounds.Height;
            _popup.HorizontalAlignment = HorizontalAlignment.Center;
            _popup.VerticalAlignment = VerticalAlignment.Center;
            _popup.IsOpen = true;

            Window.Current.SizeChanged += Current_SizeChanged;
            Vm.Init(WebView, adSenseUri, adClient, adSlot, tcs, options, () => DispatcherHelper.SafeInvoke(() => FadeInBehavior.Begin()));

            // Show returns to its caller here, and the popup stays open until whoever holds tcs
            // completes it.
            await tcs.Task;
            Close();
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
            if (_popup == null) return;
            // Both the popup and LayoutRoot are resized, so the layout follows the window and not
            // only the popup.
            LayoutRoot.Width = _popup.Width = e.Size.Width;
            LayoutRoot.Height = _popup.Height = e.Size.Height;
        }
    }
}
