/*
 * Hosts a web-based ad in a WebView and turns its lifecycle into one ServiceResult on Tcs. When a
 * page other than about:blank loads, a stopwatch starts and a 2.5 s timer runs Behavior unless it
 * is cancelled. If the close button is displayed, a 6 s timer enables it, and the page's
 * scrollbars are hidden. Script messages from the page, a failed load or CloseAd end the ad
 * through Close. Close cancels the fill timer, navigates the WebView to about:blank and completes
 * Tcs, where only the first result counts.
 */
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.ViewModels.Core;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// Google 广告相关 <see cref="BaseViewModel"/> 基类
    /// </summary>
    internal class BaseGoogleAdViewModel : BaseViewModel
    {
        private readonly Stopwatch _watch = new Stopwatch();
        /// <summary>
        /// 广告等待 Task
        /// </summary>
        private Task _waitingTask;

        /// <summary>
        /// 广告等待 Task 控制信号
        /// </summary>
        private CancellationTokenSource _waitingTaskCancel;

        /// <summary>
        /// 等待关闭的等待 Task
        /// </summary>
        private Task _waitingCloseButtonTask;

        /// <summary>
        /// 关闭的等待 Task 控制信号
        /// </summary>
        private CancellationTokenSource _waitingCloseButtonCancel;

        /// <summary>
        /// url
        /// </summary>
        private string _url;

        /// <summary>
        /// closeButton 是否可用
        /// </summary>
        private bool _closeButtonEnable;

        /// <summary>
        /// 是否显示 CloseButton
        /// </summary>
        private bool _displayCloseButton;

        /// <summary>
        /// 事件消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            // Values come from script in the ad page; any value other than the two handled below
            // is ignored.
            string value = e.Value;
            switch (value)
            {
                // AdSense 广告关闭
                case "CloseAdWindow":
                    _watch.Stop();
                    double ms = _watch.Elapsed.TotalMilliseconds;
                    // 3s 以内确定为无效任务
                    Close(ms < 3000 ? ErrorHandler.MakeErrorResult(8193) : new ServiceResult());
                    break;
                case "Msg_Google_Ad_Fill_Failed":
                    Close(ErrorHandler.MakeErrorResult(8193));
                    break;
            }
        }

        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            if (args.IsSuccess)
            {
                // INFO: 加载 about:blank 的时候也会进入这个事件中
                if (args.Uri.AbsoluteUri == "about:blank")
                    return;
                _watch.Start();
                // 等待广告填充，处理无填充消息
                WaitAdToFill();

                // 等待 CloseButton 出现
                if (DisplayCloseButton)
                    WaitCloseButtonToDisplay();

                HideScrollBar();
            }
            else
            {
                // A failed navigation ends the ad with error 8194.
                Close(ErrorHandler.MakeErrorResult(8194));
            }
        }

        /// <summary>
        /// 等待广告填充
        /// </summary>
        private void WaitAdToFill()
        {
            // 取消已有任务
            if (_waitingTask != null)
            {
                // Cancelling the old token makes its pending continuation see IsCanceled and skip.
                // A second load therefore restarts the 2.5 s window, and only the newest timer can
                // run Behavior.
                _waitingTaskCancel?.Cancel();
                _waitingTask = null;
            }

            _waitingTaskCancel = new CancellationTokenSource();

            // INFO: 等待 2.5s，如果还没有响应 “广告已填充”，则认为广告无填充
            _waitingTask = Task.Delay(2500, _waitingTaskCancel.Token).ContinueWith(async t =>
            {
                await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                    () =>
                    {
                        // 已经取消的任务，直接返回
                        if (t.IsCanceled)
                            return;

                        // 清理任务及数据
                        _waitingTask = null;
                        FireBehavior();
                    });
            });
        }

        /// <summary>
        /// 等待 CloseButton 展示
        /// </summary>
        private void WaitCloseButtonToDisplay()
        {
            if (_waitingCloseButtonTask != null)
            {
                // _waitingCloseButtonCancel is always assigned together with the task, so it is
                // non-null whenever the task is.
                _waitingCloseButtonCancel.Cancel();
                _waitingCloseButtonTask = null;
            }

            _waitingCloseButtonCancel = new CancellationTokenSource();

            // INFO: 等待 6 秒后允许用户关闭广告
            _waitingCloseButtonTask = Task.Delay(6000, _waitingCloseButtonCancel.Token).ContinueWith(async t =>
            {
                await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                    () =>
                    {
                        // 已经取消的任务，直接返回
                        if (t.IsCanceled)
                            return;

                        // 清理任务及数据
                        _waitingCloseButtonTask = null;

                        // Lets the user close the ad 6 s after the page loaded; nothing in this
                        // class sets it back to false.
                        CloseButtonEnable = true;
                    });
            });
        }

        /// <summary>
        /// 隐藏滚动条
        /// </summary>
        private async void HideScrollBar()
        {
            try
            {
                // WebView has a protected setter and is not assigned in this class; while it is
                // null the page keeps its own scrollbars.
                if (WebView == null)
                    return;

                // INFO: 隐藏滚动条，使用整个 UWP App 进行滚动
                const string js = "document.body.style.overflow = 'hidden';";

                // Call JavaScript.
                await WebView.InvokeScriptAsync("eval", new[] { js });
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 关闭广告（通过交互）
        /// </summary>
        public void CloseAd()
        {
            Close(new ServiceResult());
        }

        /// <summary>
        /// 关闭解散
        /// </summary>
        /// <param name="result">错误信息</param>
        internal void Close(ServiceResult result)
        {
            // Close can run more than once, from a script message, CloseAd or a failed load.
            // TrySetResult leaves the first result in place on later calls.
            _watch.Stop();
            // 取消已有任务
            if (_waitingTask != null)
            {
                _waitingTaskCancel?.Cancel();
                _waitingTask = null;
            }

            Url = "about:blank";
            // Unloads the ad page. Url is set as well, so anything bound to it also shows the
            // blank page.
            WebView?.Navigate(new Uri(Url));
            Tcs.TrySetResult(result);
        }

        /// <summary>
        /// 触发后续操作
        /// </summary>
        protected virtual void FireBehavior()
        {
            // Reached from the fill timer 2.5 s after load. Subclasses can override it, and a null
            // Behavior makes it a no-op.
            Behavior?.Invoke();
        }

        /// <summary>
        /// 结果集
        /// </summary>
        public TaskCompletionSource<ServiceResult> Tcs { get; protected set; }

        /// <summary>
        /// 清理后行为
        /// </summary>
        public Action Behavior { get; protected set; }

        /// <summary>
        /// All Google Ad use <see cref="WebView"/>
        /// </summary>
        public WebView WebView { get; protected set; }

        /// <summary>
        /// WebView Url
        /// </summary>
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        /// <summary>
        /// 可以关闭广告
        /// </summary>
        public bool CloseButtonEnable
        {
            get => _closeButtonEnable;
            set => SetProperty(ref _closeButtonEnable, value);
        }

        /// <summary>
        /// 显示 CloseButton
        /// </summary>
        public bool DisplayCloseButton
        {
            get => _displayCloseButton;
            set => SetProperty(ref _displayCloseButton, value);
        }
    }
}
