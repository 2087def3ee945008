/*
 * Hosts a payment web page and drives a simulated progress bar from its navigation events.
 * OnNavigatedTo takes the URL, frame, callback and completion source from PaymentNavigationParam.
 * The WebView handlers OnNavigationStarting and OnNavigationCompleted step ProgressValue through
 * RunProgress and CompleteProgress. When page script posts "PaymentSuccess", assets are refreshed
 * after a delay, and then the callback runs and the shared completion source gets a success
 * result.
 */
using SeldaLor.Controls.Payment;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels.Core;
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.Utilities;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 支付页面业务控制器。
    /// </summary>
    internal class PaymentViewModel : BaseViewModel
    {
        private string _url;
        private string _addressUrl;
        private double _progressValue;
        private bool _isProgressVisible;
        private Frame _navigateFrame;
        private Action _callback;
        /// <summary>
        /// Completion source handed in by the caller; completing it is how the awaiting code learns
        /// the payment outcome.
        /// </summary>
        private TaskCompletionSource<ServiceResult> _tcs;

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            var navigationParam = param as PaymentNavigationParam;
            if (navigationParam != null)
            {
                Url = navigationParam.Url;
                _navigateFrame = navigationParam.CurrentFrame;
                _callback = navigationParam.Callback;
                _tcs = navigationParam.Tcs;
            }
        }

        public override void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedFrom(e, param, sourcePageType);
            if (e == NavigationMode.Back)
            {
                // Forces a garbage collection only when the page is left by back navigation.
                GC.Collect();
            }
        }

        /// <summary>
        /// 关闭窗体。
        /// </summary>
        public void Close()
        {
            // With no back stack entry nothing happens, so the page stays open.
            if (_navigateFrame.CanGoBack)
            {
                _navigateFrame.GoBack(new Windows.UI.Xaml.Media.Animation.EntranceNavigationTransitionInfo());
            }
        }

        private void RunProgress()
        {
            ProgressValue = 0;
            IsProgressVisible = true;

            // Adds 30 every 20 ms from a pool thread, sending each step to the UI thread. If each
            // step lands before the next check, the value goes 0, 30, 60, 90 and the loop stops,
            // so the bar holds short of full until CompleteProgress runs.
            var task = new Task(() =>
            {
                while (ProgressValue < 90)
                {
                    DispatcherHelper.SafeInvoke(() =>
                    {
                        // Checked again on the UI thread, so steps that queued up behind a busy
                        // thread stop at 90.
                        if (ProgressValue < 90) ProgressValue += 30;
                    });
                    Task.Delay(20).Wait();
                }
            });
            task.Start();
        }

        private void CompleteProgress()
        {
            // Adds 10 every 20 ms until the value reaches at least 100, then hides the bar. From
            // 90 this takes one step; from 0 it takes ten.
            var task = new Task(() =>
            {
                while (ProgressValue < 100)
                {
                    DispatcherHelper.SafeInvoke(() =>
                    {
                        // Checked again on the UI thread, so steps that queued up behind a busy
                        // thread stop at 100.
                        if (ProgressValue < 100) ProgressValue += 10;
                    });
                    Task.Delay(20).Wait();
                }
                DispatcherHelper.SafeInvoke(() =>
                {
                    IsProgressVisible = false;
                });
            });
            task.Start();
        }

        public void OnNavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
            // A null Uri leaves the address and the bar untouched.
            if (args.Uri == null)
            {
                return;
            }
            AddressUrl = args.Uri.ToString();
            RunProgress();
        }

        public void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            CompleteProgress();
        }

        public async void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            string value = e.Value;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (value.Equals("PaymentSuccess"))
            {
                // The callback runs only after the asset refresh is awaited. Any other script
                // message is ignored.
                await DelayUpdateAssets();
                FireCallback();
            }
        }

        private async Task DelayUpdateAssets()
        {
            // About five seconds pass before the refresh call: one before the bar starts, and four
            // more while it holds at 90.
            await Task.Delay(1000);
            RunProgress();
            await Task.Delay(4000);
            await PaymentManager2.UpdateAssetsAsync(0);
            CompleteProgress();
        }

        private void FireCallback()
        {
            // The callback runs before the task result is set. TrySetResult does not throw if the
            // source is already completed, so a second success message leaves the first result in
            // place.
            _callback?.Invoke();
            _tcs.TrySetResult(new ServiceResult());
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public string AddressUrl
        {
            get => _addressUrl;
            set => SetProperty(ref _addressUrl, value);
        }

        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set => SetProperty(ref _isProgressVisible, value);
        }
    }
}
