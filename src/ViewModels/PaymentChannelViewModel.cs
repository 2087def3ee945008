/*
 * Loads the payment channels for the goods key passed in during navigation, and shows the price
 * together with the list of channels. When a channel is selected, it builds the payment page
 * address with the order details and moves the same frame to PaymentPage, handing on the task
 * source, callback and frame. Close runs the callback and completes the task with an error result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SeldaLor.Controls.Payment;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.ViewModels.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    class PaymentChannelViewModel : BaseViewModel
    {
        string _price;
        PayCommand _payObject = null;
        Action _callback;
        Frame _navigateFrame;
        TaskCompletionSource<ServiceResult> _tcs;

        public string Price
        {
            get => _price;
            set => SetProperty(ref _price, value);
        }

        public ObservableCollection<PayChannel> Channels { get; set; } = new ObservableCollection<PayChannel>();

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            // If the parameter has another type, the fields keep their earlier values and
            // Initialize still runs, returning early when there is no goods key.
            if (param is PaymentChannelNavigationParam p)
            {
                _payObject = p.PayObject;
                _navigateFrame = p.CurrentFrame;
                _callback = p.Callback;
                _tcs = p.Tcs;
            }
            Initialize();
        }
        /// <summary>
        /// Async void, so a failed request or an unexpected Tag silently leaves Price and Channels
        /// as they are; channels are appended to the existing collection.
        /// </summary>
        internal async void Initialize()
        {
            if (string.IsNullOrEmpty(_payObject?.GoodsKey))
                return;
            var result = await PaymentManager2.GetPayChannelAsync(_payObject.GoodsKey);
            if (!result.ReturnValue)
            {
                return;
            }
            if(result.Tag is GoodsPayChannel data)
            {
                if (data.GoodsInfo != null)
                {
                    Price = data.GoodsInfo.Price;
                }
                foreach(var channel in data.Channels)
                {
                    Channels.Add(channel);
                }
            }
        }

        public void Close()
        {
            FireCallback();
        }

        private void FireCallback()
        {
            _callback?.Invoke();
            // Leaving without paying completes the task with an error result; TrySetResult leaves
            // a task that is already complete unchanged.
            _tcs?.TrySetResult(ErrorHandler.MakeErrorResult(9999));
        }

        public void SelectChannel(object sender, ItemClickEventArgs e)
        {
            // Each guard returns silently, so a click does nothing until setup has finished and
            // payment settings and an order exist.
            if (!(e.ClickedItem is PayChannel channel))
                return;
            if (!AppManager.SetupCompletedSuccessfully)
            {
                return;
            }
            if (AppManager.AppInfo.Payment == null)
            {
                return;
            }
            if (_payObject == null)
            {
                return;
            }
            StringBuilder url = new StringBuilder();
            url.Append($"{AppManager.AppInfo.Payment.Url}?callback={_payObject?.CallbackId}");
            // The comment is escaped for use in a query string; if it is missing, the parameter is
            // still sent with an empty value.
            url.Append(!string.IsNullOrEmpty(_payObject.Comment) ? $"&comment={Uri.EscapeDataString(_payObject?.Comment)}" : $"&comment=");
            // The quantity is fixed at one, and the trailing tick count makes each generated
            // address distinct.
            url.Append($"&token={AppManager.AppInfo.Token.Id}&goodskey={_payObject?.GoodsKey}&goodsnum=1&paymentType={channel.Type}&paymentCode={channel.Code}&paymentCountry={channel.Country}&_={DateTime.UtcNow.Ticks}");
            var paymentUrl = url.ToString();
            var navigationParam = new PaymentNavigationParam()
            {
                Url = paymentUrl,
                Tcs = _tcs,
                Callback = _callback,
                CurrentFrame = _navigateFrame
            };
            // The frame, task source and callback travel on to the payment page, which then
            // decides how the purchase completes.
            _ = _navigateFrame?.Navigate(typeof(PaymentPage), navigationParam);
        }
    }
}
