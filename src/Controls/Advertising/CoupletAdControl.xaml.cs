/*
 * Shows the control in a Popup sized to the window bounds and passes the ad unit, completion
 * source, options and click handler to the view model. It then waits on the completion source, and
 * when the result's ReturnValue is true it closes the popup and stops tracking window resizes.
 * Until then, the resize handler keeps the popup and LayoutRoot matching the window.
 */
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels;

namespace SeldaLor.Controls.Advertising
{
    internal sealed partial class CoupletAdControl
    {
        private Popup _popup;

        public CoupletAdControl()
        {
            InitializeComponent();
            Vm = new CoupletAdViewModel();
            Loaded += (sender, args) => Vm?.OnLoaded();
            Unloaded += (sender, args) => Vm?.OnUnloaded();
        }

        public async void Show(string adUnitId,TaskCompletionSource<ServiceResult> tcs, IAdSettingOptions options , System.Action<AdClickEventArgs> clickHandler)
        {
            if (Vm == null)
                return;
            _popup = new Popup { Child = this };
            _popup.Width = LayoutRoot.Width = Window.Current.Bounds.Width;
            _popup.Height = LayoutRoot.Height = Window.Current.Bounds.Height;
            _popup.IsOpen = true;

            Vm.Init( adUnitId,AdSlotType.Couplet, tcs, options, clickHandler);
            Window.Current.SizeChanged += Current_SizeChanged;
            var result = await tcs.Task;
            // On a false ReturnValue the popup stays open and the resize handler stays attached.
            if (result.ReturnValue)
            {
                Close();
            }
        }

        private void Close()
        {
            // Nothing to close if Show returned early because Vm was null.
            if (_popup == null)
                return;
            _popup.IsOpen = false;
            Window.Current.SizeChanged -= Current_SizeChanged;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            if (_popup == null)
                return;
            _popup.Width = LayoutRoot.Width = e.Size.Width;
            _popup.Height = LayoutRoot.Height = e.Size.Height;
        }

        public CoupletAdViewModel Vm { get; set; }
    }
}
