/*
 * Drives a page that hosts a WebView for third-party login. OnNavigatedTo must run first: it
 * copies the URL, size, owning frame, callback and completion source from a
 * ThirdLoginNavigationParam, and Close and FireCallback rely on those fields. The page's script
 * reports its result as a JSON string through ScriptNotify, which is deserialized into
 * ThirdLoginResult. On success the user info is stored in AuthenticationManager2 and the waiting
 * caller is released, while IsLoading follows the WebView's navigation events.
 */
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 第三方登录视图模型用于控制WebView。
    /// </summary>
    class ThirdLoginViewModel : Core.BaseViewModel
    {
        private string _url;
        private int _width;
        private int _height;
        private bool _isLoading;
        private Frame _frame;
        private Action _callback;
        /// <summary>
        /// Completed only on a successful login; nothing here sets it to failed or cancelled.
        /// </summary>
        private TaskCompletionSource<ServiceResult> _tcs;
        public override void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);
            // Any other parameter type leaves the fields as they were, including null on first
            // use.
            if (param is ThirdLoginNavigationParam p)
            {
                Url = p.Url;
                Width = p.Width;
                Height = p.Height;
                _frame = p.CurrentFrame;
                _callback = p.Callback;
                _tcs = p.Tcs;
            }
        }
        public override void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedFrom(e, param, sourcePageType);
            // Back navigation gets a second collection on top of the one in the base class.
            if (e == NavigationMode.Back)
            {
                GC.Collect();
            }
        }

        public void Close()
        {
            // Does nothing when the frame has no earlier page to return to.
            if (_frame.CanGoBack)
            {
                _frame.GoBack(new EntranceNavigationTransitionInfo());
            }
        }

        public void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            var value = e.Value;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            ThirdLoginResultProcess(value);
        }

        /// <summary>
        /// async void, so callers cannot await it; every exception, including malformed JSON, is
        /// swallowed by the empty catch, and no event is tracked in that case.
        /// </summary>
        private async void ThirdLoginResultProcess(string json)
        {
            try
            {
                var serializer = new DataContractJsonSerializer(typeof(ThirdLoginResult));
                using var stream = new MemoryStream(Encoding.UTF8.GetBytes(json));
                if (serializer.ReadObject(stream) is ThirdLoginResult model)
                {
                    if (model.ReturnValue)
                    {
                        AuthenticationManager2.UserInfo = new UserInfo
                        {
                            Id = model.Id,
                            Account = model.Account,
                            AccountFull = model.AccountFull,
                            IsBindEmail = model.IsBindEmail,
                            IsBindPhone = model.IsBindPhone,
                            IsPasswordProtected = model.IsPasswordProtected,
                            Token = model.Token
                        };
                        // Runs after UserInfo has been replaced, so it sees the new account.
                        AuthenticationManager2.DetectType();
                        await TrackEventManager.TrackEventAsync("third_login_end");
                        FireCallback();
                    }
                    else
                    {
                        // A failed login does not complete _tcs, so the caller keeps waiting until
                        // another notification arrives.
                        await TrackEventManager.TrackEventAsync("third_login_fail");
                    }
                }
            }
            catch { }
        }

        public void OnNavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
            // Navigations without a URI do not show the loading state.
            if (args.Uri == null)
            {
                return;
            }

            IsLoading = true;
        }

        public async void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            // Cleared on failure as well, so the indicator cannot stay on; only successful loads
            // are tracked.
            IsLoading = false;
            if (args.IsSuccess)
            {
                await TrackEventManager.TrackEventAsync("third_login_loaded", args.Uri.ToString());
            }
        }

        private void FireCallback()
        {
            _callback?.Invoke();
            // TrySetResult keeps a second success notification from throwing once the task is
            // already complete.
            _tcs.TrySetResult(new ServiceResult());
        }

        /// <summary>
        /// Bound properties raise change notifications through SetProperty from NotifyBase.
        /// </summary>
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }
        public int Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }
        public int Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

    }
}
