/*
 * Shows the payment-channel selection full-window in a popup with its own frame, and keeps the
 * popup sized to the app window while it is open. Setting IsOpen to true navigates the frame to
 * PaymentChannelPage with the pay object, the completion source and a callback that sets IsOpen
 * back to false.
 * Setting IsOpen to false empties the frame and hides the popup. PayObject and Tcs are read only
 * at the moment the popup opens, so changes made afterwards never reach the page that is already
 * open.
 */
using SeldaLor.Models;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Controls.Payment
{
	sealed partial class PaymentPopupWindow : UserControl
	{
		private bool _isOpen = false;

		public PaymentPopupWindow()
		{
			this.InitializeComponent();
			this.Popup.Width = this.LayoutRoot.Width = Window.Current.Bounds.Width;
			this.Popup.Height = this.LayoutRoot.Height = Window.Current.Bounds.Height;
		}

		private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
		{
			this.Popup.Width = this.LayoutRoot.Width = e.Size.Width;
			this.Popup.Height = this.LayoutRoot.Height = e.Size.Height;
		}

		public bool IsOpen
		{
			get
			{
				return this._isOpen;
			}

			set
			{
				if (this._isOpen != value)
				{
					this._isOpen = value;
					this.SetState();
				}
			}
		}

		private void SetState()
		{
			if (this.IsOpen)
			{
				var param = new PaymentChannelNavigationParam{
					PayObject = this.PayObject,
					Tcs = this.Tcs,
					Callback = () =>
					{
						this.IsOpen = false;
					},
					CurrentFrame = this.Frame
				};

				Window.Current.SizeChanged += this.Current_SizeChanged;
				this.Frame.Navigate(typeof(PaymentChannelPage), param);
			}
			else
			{
				// The size handler is attached again when the popup reopens.
				Window.Current.SizeChanged -= this.Current_SizeChanged;
				this.Frame.Content = null;
			}

			this.Popup.IsOpen = this.IsOpen;
		}

		public Models.PayCommand PayObject { get; set; }

		public TaskCompletionSource<Services.Core.Common.ServiceResult> Tcs { get; set; }
	}
}
