/*
 * Shows a share page in a web view and turns the page's script message into the share result.
 * OnNavigatedTo takes the URL, frame, callback and completion source passed on from the channel
 * list. The WebView navigation handlers step a simulated progress bar. OnScriptNotify parses each
 * non-empty message as a JSON ShareResult, shows a success or failure toast, runs the callback and
 * completes the shared task. This is where the code that started the sharing flow gets its result.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.ViewModels.Core;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using SeldaLor.Utilities;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 分享页面业务控制器。
    /// </summary>
    internal class SharingViewModel : BaseViewModel
    {
        private string _url;
        private string _addressUrl;
        private double _progressValue;
        private bool _isProgressVisible;
        private Frame _navigateFrame;
        private Action _callback;
        private TaskCompletionSource<ServiceResult> _tcs;

        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            // Any other parameter type leaves the fields unchanged.
            var navigationParam = param as SharingNavigationParam;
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
            // With no back entry the call does nothing.
            if (_navigateFrame.CanGoBack)
            {
                _navigateFrame.GoBack(new Windows.UI.Xaml.Media.Animation.EntranceNavigationTransitionInfo());
            }
        }

        private void RunProgress()
        {
            ProgressValue = 0;
            IsProgressVisible = true;

            // Three steps of 30 at 20 ms intervals take the value from 0 to 90, provided each
            // dispatched step lands before the next check. The bar then waits there until
            // navigation completes.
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
            var task = new Task(() =>
            {
                // From 90, one step of 10 reaches 100. The bar is hidden only after the loop ends.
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
            // Navigations without a Uri leave the address text and the progress untouched.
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

        public void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            string value = e.Value;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // Every non-empty message is treated as a share result; there is no filter on its
            // content.
            ShareResultProcess(value);
        }

        private void ShareResultProcess(string json)
        {
            // Messages that fail to parse are dropped silently, leaving the callback and the task
            // untouched, so a later message can still complete them.
            try
            {
                var serializer = new DataContractJsonSerializer(typeof(ShareResult));
                // The serializer reads from a stream, so the string is wrapped as its UTF-8 bytes.
                using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json)))
                {
                    var value = serializer.ReadObject(stream) as ShareResult;
                    // A message that deserializes to null does nothing.
                    if (value != null)
                    {
                        // Only a Status of exactly "1" counts as success. Any other value,
                        // including a missing one, gives the failure toast and an error result
                        // built by ErrorHandler.
                        bool isSuccess = value.Status == "1";

                        ToastHelper.ShowToast(ResourceLoaderHelper.GetString(isSuccess ? "TipsSharingSuccess" : "TipsSharingFail"), TimeSpan.FromSeconds(3));
                        FireCallback(isSuccess ? new ServiceResult() : ErrorHandler.MakeErrorResult(901));
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        private void FireCallback(ServiceResult result)
        {
            // The callback runs first, then the result is set. TrySetResult keeps the first result
            // if the shared source was already completed, for example by a cancel on the channel
            // list.
            _callback?.Invoke();
            _tcs.TrySetResult(result);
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
