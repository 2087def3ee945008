/*
 * Lists the share channels enabled in the app configuration and sends the user to a share page for
 * the chosen one. OnNavigatedTo stores the share content, frame, callback and completion source,
 * then Initialize fills Channels. SelectChannel builds a query URL from the chosen channel and the
 * share content, then navigates to SharingPage. It passes the same callback and completion source
 * on, so that page reports the final result. Close reports a cancelled share instead.
 */
using SeldaLor.Controls.Sharing;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using SeldaLor.ViewModels.Core;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.ViewModels
{
    /// <summary>
    /// 分享渠道页面业务控制器。
    /// </summary>
    internal class SharingChannelViewModel : BaseViewModel
    {
        private SharingCommand _shareObject;
        private Action _callback;
        private Frame _navigateFrame;
        private TaskCompletionSource<ServiceResult> _tcs;

        #region Implements of INavigationAware
        public override void OnNavigatedTo(Windows.UI.Xaml.Navigation.NavigationMode e, object param, Type sourcePageType)
        {
            base.OnNavigatedTo(e, param, sourcePageType);

            if (param is SharingChannelNavigationParam navigationParam)
            {
                _shareObject = navigationParam.ShareObject;
                _navigateFrame = navigationParam.CurrentFrame;
                _callback = navigationParam.Callback;
                _tcs = navigationParam.Tcs;
            }
            // Runs on each arrival, whatever the parameter type.
            Initialize();
        }
        #endregion

        #region Initialization
        internal void Initialize()
        {
            // If setup has not finished or sharing is not enabled in the config, Channels is left
            // as it is.
            if (AppManager.SetupCompletedSuccessfully == false)
            {
                return;
            }

            // 当前如果分享拦截器没有启用或者没有指定分享渠道则不进行初始化
            if (AppManager.AppInfo == null ||
                AppManager.AppInfo.Config == null ||
                AppManager.AppInfo.Config.Share == null ||
                AppManager.AppInfo.Config.Share.Open == false)
            {
                return;
            }

            // Each provider id becomes one entry whose text is looked up under "ShareId_" plus the
            // id, for example "ShareId_3" for id 3. Entries are appended without clearing Channels
            // first.
            foreach (var item in AppManager.AppInfo.Config.Share.Providers)
            {
                Channels.Add(new ShareChannel
                {
                    ProviderId = item,
                    Desc = ResourceLoaderHelper.GetString($"ShareId_{item}")
                });
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 关闭当前窗体。
        /// </summary>
        public void Close()
        {
            // Closing does not navigate back; it only reports cancellation through FireCallback.
            FireCallback();
        }

        private void FireCallback()
        {
            // Shows a three-second cancel toast, runs the callback, then completes the task with
            // an error result from ErrorHandler. TrySetResult keeps any result that was already
            // set.
            ToastHelper.ShowToast(ResourceLoaderHelper.GetString("TipsCancelSharing"), TimeSpan.FromSeconds(3));
            _callback?.Invoke();
            _tcs.TrySetResult(ErrorHandler.MakeErrorResult(9989));
        }
        #endregion

        #region Events
        public void SelectChannel(object sender, Windows.UI.Xaml.Controls.ItemClickEventArgs e)
        {
            // Clicks on anything other than a channel item are ignored.
            if (!(e.ClickedItem is ShareChannel channel))
            {
                return;
            }

            if (!AppManager.SetupCompletedSuccessfully)
            {
                return;
            }

            var url = BuildUrl(channel);
            var param = new SharingNavigationParam
            {
                Url = url,
                Tcs = _tcs,
                Callback = _callback,
                CurrentFrame = _navigateFrame,
            };
            // A null frame skips navigation without an error.
            _navigateFrame?.Navigate(typeof(SharingPage), param);
        }
        #endregion

        #region Private Methods
        private string BuildUrl(ShareChannel channel)
        {
            // 生成当前验证URL。
            string nonce = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
            StringBuilder sb = new StringBuilder();

            sb.Append("https://api.share-service.example/thirdlogin/share?");
            sb.Append($"tag={channel.ProviderId}");
            // Null fields become empty values, and EscapeDataString percent-encodes the rest, so a
            // title "A B" is sent as "A%20B". The tag and token are appended unescaped.
            sb.Append($"&title={Uri.EscapeDataString(_shareObject.Title ?? string.Empty)}");
            sb.Append($"&content={Uri.EscapeDataString(_shareObject.Content ?? string.Empty)}");
            sb.Append($"&link={Uri.EscapeDataString(_shareObject.LinkUrl ?? string.Empty)}");
            sb.Append($"&imageUrl={Uri.EscapeDataString(_shareObject.ImageUrl ?? string.Empty)}");
            sb.Append($"&token={AppManager.AppInfo.Token.Id}");
            sb.Append($"&_={nonce}");
            return sb.ToString();
        }
        #endregion

        #region Public Properties
        public ObservableCollection<ShareChannel> Channels { get; set; } = new ObservableCollection<ShareChannel>();
        #endregion
    }
}
