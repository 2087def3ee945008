/*
 * Declares the public Windows Runtime surface of the ad and game-services library as static
 * members on sealed manager classes, one per feature: ads, app setup and rating, sign-in, the
 * floating bubble, real-name certification and browser game launch. Apps call the static methods
 * directly and subscribe to the static events, and no instances are created. The only shared state
 * is the static properties, such as AppInfo, AppKey, SetupCompletedSuccessfully, IsSignedIn and
 * UserInfo. Overloaded methods carry Overload attributes (ShowAd1/ShowAd2,
 * SetupAsync1/SetupAsync2) because Windows Runtime metadata needs a distinct name for each
 * overload, and each public class is sealed, as a Windows Runtime component requires. Each member
 * forwards in one line to the manager that does the work (ApplicationManager to AppManager,
 * AdvertisingManager to AdvertisingManager2, H5GameManager to H5GameLauncher, and so on).
 */
using System;

using Windows.ApplicationModel.Activation;

namespace SeldaLor
{
    /// <summary>
    /// 防沉迷提示类型
    /// </summary>
    internal enum AntiAddictionTipsType
    {
        /// <summary>
        /// With no explicit values, the members take 0 to 5 in declaration order: Cert is 0 and
        /// NoneHolidayWarnTime is 5. Inserting or reordering a member shifts the number of every
        /// member after it, which matters if any of these values is stored or compared as an
        /// integer.
        /// </summary>
        Cert,
        /// <summary>
        /// Curfew is 1; because the enum is internal, neither the name nor the number is projected
        /// to apps across the Windows Runtime boundary.
        /// </summary>
        Curfew,
        /// <summary>
        /// HolidayMaxTime (2) and HolidayWarnTime (3) form a MaxTime/WarnTime pair, and the two
        /// NoneHoliday members below repeat the same pair in the same order.
        /// </summary>
        HolidayMaxTime,
        HolidayWarnTime,
        /// <summary>
        /// NoneHolidayMaxTime is 4 and NoneHolidayWarnTime is 5, so each NoneHoliday value is the
        /// matching Holiday value plus 2 only while both pairs keep their current order.
        /// </summary>
        NoneHolidayMaxTime,
        NoneHolidayWarnTime
    }

    /// <summary>
    /// 广告管理类
    /// </summary>
    public sealed class AdvertisingManager
    {
        /// <summary>
        /// 订阅广告（Banner）点击事件
        /// </summary>
        public static event EventHandler<Models.AdClickEventArgs> ClickBannerAdEvent { add => AdvertisingManager2.ClickBannerAdEvent += value; remove => AdvertisingManager2.ClickBannerAdEvent -= value; }
        /// <summary>
        /// 订阅广告（Couplet）点击事件
        /// </summary>
        public static event EventHandler<Models.AdClickEventArgs> ClickCoupletAdEvent { add => AdvertisingManager2.ClickCoupletAdEvent += value; remove => AdvertisingManager2.ClickCoupletAdEvent -= value; }
        /// <summary>
        /// 订阅广告（Interstitial）点击事件
        /// </summary>
        public static event EventHandler<Models.AdClickEventArgs> ClickInterstitialAdEvent { add => AdvertisingManager2.ClickInterstitialAdEvent += value; remove => AdvertisingManager2.ClickInterstitialAdEvent -= value; }
        /// <summary>
        /// 订阅全屏广告点击事件
        /// </summary>
        public static event EventHandler<Models.AdClickEventArgs> ClickFullScreenAdEvent { add => AdvertisingManager2.ClickFullScreenAdEvent += value; remove => AdvertisingManager2.ClickFullScreenAdEvent -= value; }
        /// <summary>
        /// 订阅全屏插屏广告点击事件
        /// </summary>
        public static event EventHandler<Models.AdClickEventArgs> ClickFullScreenInterstitalAdEvent { add => AdvertisingManager2.ClickFullScreenInterstitalAdEvent += value; remove => AdvertisingManager2.ClickFullScreenInterstitalAdEvent -= value; }
        /// <summary>
        /// 设置游戏退出时弹出展示的广告位ID
        /// </summary>
        /// <param name="exitAdUnitId">退出广告的广告位ID</param>
        public static void SetupExitAdUnitId(string exitAdUnitId) => AdvertisingManager2.SetupExitAdUnitId(exitAdUnitId);
        /// <summary>
        /// 展示广告
        /// </summary>
        /// <param name="adUnitId">广告位ID</param>
        /// <param name="adType">广告类型</param>
        [Windows.Foundation.Metadata.Overload("ShowAd1")]
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowAd(string adUnitId, Models.AdType adType) => AdvertisingManager2.ShowAd(adUnitId, (Models.AdSlotType)adType);
        /// <summary>
        /// 展示广告
        /// </summary>
        /// <param name="adUnitId">广告位ID</param>
        /// <param name="adType">广告类型</param>
        /// <param name="options">广告配置</param>
        [Windows.Foundation.Metadata.Overload("ShowAd2")]
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowAd(string adUnitId, Models.AdType adType, Models.IAdSettingOptions options) => AdvertisingManager2.ShowAd(adUnitId, (Models.AdSlotType)adType, options);
        /// <summary>
        /// 调用该接口可以展示 Google 广告
        /// </summary>
        /// <param name="adCode">Google 广告的代码</param>
        /// <param name="options">Google 广告的配置</param>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowGoogleAd(string adCode, Models.GoogleGameAdSettingOptions options) => AdvertisingManager2.ShowGoogleAd(adCode, options);
        /// <summary>
        /// 显示横幅广告
        /// </summary>
        /// <param name="adSenseUri">广告位路径</param>
        /// <param name="adClient">广告位客户</param>
        /// <param name="adSlot">广告槽</param>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowGoogleAdBanner(string adSenseUri, string adClient, string adSlot) => AdvertisingManager2.ShowGoogleAdBanner(adSenseUri, adClient, adSlot);
        /// <summary>
        /// 显示左侧对联广告
        /// </summary>
        /// <param name="adSenseUri">广告位路径</param>
        /// <param name="adClient">广告位客户</param>
        /// <param name="adSlot">广告槽</param>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowGoogleAdCoupletLeft(string adSenseUri, string adClient, string adSlot) => AdvertisingManager2.ShowGoogleAdCoupletLeft(adSenseUri, adClient, adSlot);
        /// <summary>
        /// 显示右侧对联广告
        /// </summary>
        /// <param name="adSenseUri">广告位路径</param>
        /// <param name="adClient">广告位客户</param>
        /// <param name="adSlot">广告槽</param>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowGoogleAdCoupletRight(string adSenseUri, string adClient, string adSlot) => AdvertisingManager2.ShowGoogleAdCoupletRight(adSenseUri, adClient, adSlot);
        /// <summary>
        /// 显示表格广告
        /// </summary>
        /// <param name="adSenseUri">广告位路径</param>
        /// <param name="adClient">广告位客户</param>
        /// <param name="adSlot">广告槽</param>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowGoogleAdTable(string adSenseUri, string adClient, string adSlot) => AdvertisingManager2.ShowGoogleAdTable(adSenseUri, adClient, adSlot);
        /// <summary>
        /// 显示应用内广告消息
        /// </summary>
        /// <param name="args">激活事件的信息参数</param>
        public static void ToastAd(IActivatedEventArgs args) => AdvertisingManager2.ToastAd(args);
    }
    /// <summary>
    /// 应用管理类
    /// </summary>
    public sealed class ApplicationManager
    {
        /// <summary>
        /// 应用变量
        /// </summary>
        public static Models.AppInfo AppInfo { get => AppManager.AppInfo; set => AppManager.AppInfo = value; }
        /// <summary>
        /// 应用固定CP标识
        /// </summary>
        public static string AppKey => AppManager.AppKey;
        /// <summary>
        /// 判断应用信息是否配置成功
        /// </summary>
        public static bool SetupCompletedSuccessfully => AppManager.SetupCompletedSuccessfully;
        /// <summary>
        /// 异步操作 检查本地是否保存了互动评论记录
        /// </summary>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> IsRatingReviewedAsync() => AppManager.IsRatingReviewedAsync();
        /// <summary>
        /// 异步操作 配置应用信息，这是一项必要的操作。
        /// </summary>
        /// <param name="appKey">固定CP标识，必须存在</param>
        [Windows.Foundation.Metadata.Overload("SetupAsync1")]
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> SetupAsync(String appKey) => AppManager.SetupAsync(appKey);

        /// <summary>
        /// 异步操作 配置应用信息，这是一项必要的操作。
        /// </summary>
        /// <param name="appKey">固定CP标识，必须存在</param>
        /// <param name="enableLog">是否启用应用SDK的日志记录</param>
        [Windows.Foundation.Metadata.Overload("SetupAsync2")]
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> SetupAsync(String appKey, bool enableLog) => AppManager.SetupAsync(appKey, enableLog);
        /// <summary>
        /// 显示互动评论窗口
        /// </summary>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> ShowRatingReviewAsync() => AppManager.ShowRatingReviewAsync();
    }
    /// <summary>
    /// 资源改变事件参数
    /// </summary>
    public sealed partial class AssetsChangedEventArgs
    {
        /// <summary>
        /// The internal constructor means code outside this assembly cannot create these arguments,
        /// so an app only receives instances handed to it by the library. The class remains sealed
        /// with a public getter, as a Windows Runtime component allows.
        /// </summary>
        internal AssetsChangedEventArgs() { }
    }
    /// <summary>
    /// 授权操作管理类
    /// </summary>
    public sealed class AuthenticationManager
    {
        /// <summary>
        /// 异步操作 授权用户
        /// </summary>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> AuthenticateAsync() => AuthenticationManager2.AuthenticateAsync();
        /// <summary>
        /// 判断用户是否已经登录
        /// </summary>
        public static bool IsSignedIn => AuthenticationManager2.IsSignedIn;
        /// <summary>
        /// 用户公共资料（如果登录）
        /// </summary>
        public static Models.UserInfo UserInfo { get => AuthenticationManager2.UserInfo; set => AuthenticationManager2.UserInfo = value; }
    }
    /// <summary>
    /// 悬浮窗管理类
    /// </summary>
    public sealed class BubbleManager
    {
        /// <summary>
        /// 订阅悬浮窗打开/关闭事件
        /// </summary>
        public static event EventHandler<bool> BubbleOpenCloseEvent { add => BubbleManager2.BubbleOpenCloseEvent += value; remove => BubbleManager2.BubbleOpenCloseEvent -= value; }
        /// <summary>
        /// 订阅Html5积分墙兑换码变化事件
        /// </summary>
        public static event EventHandler<string> BubbleIntegralWallFirePwChangeEvents { add => BubbleManager2.BubbleIntegralWallFirePwChangeEvents += value; remove => BubbleManager2.BubbleIntegralWallFirePwChangeEvents -= value; }
        /// <summary>
        /// 订阅Html5积分墙积分变化事件
        /// </summary>
        public static event EventHandler<string> BubbleIntegralWallRewardsChanged { add => BubbleManager2.BubbleIntegralWallRewardsChanged += value; remove => BubbleManager2.BubbleIntegralWallRewardsChanged -= value; }
        /// <summary>
        /// 显示悬浮窗
        /// </summary>
        public static void ShowBubble() => BubbleManager2.ShowBubble();
    }
    /// <summary>
    /// 实名认证管理类
    /// </summary>
    public sealed class CertificationManager
    {
        /// <summary>
        /// 异步操作，提交实名认证
        /// </summary>
        /// <param name="cardType">证件类型</param>
        /// <param name="cardId">证件编号</param>
        /// <param name="realName">真实姓名</param>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> CertificateAsync(Models.CertificationType cardType, string cardId, string realName) => CertificationManager2.CertificateAsync((Models.IdDocumentType)cardType, cardId, realName);
        /// <summary>
        /// 异步操作，获取认证情况
        /// </summary>
        /// <returns></returns>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> GetCertificationStatusAsync() => CertificationManager2.GetCertificationStatusAsync();
        /// <summary>
        /// 异步操作，打开认证界面
        /// </summary>
        /// <returns></returns>
        public static Windows.Foundation.IAsyncOperation<Services.Core.Common.ServiceResult> OpenCertificationAsync() => CertificationManager2.OpenCertificationAsync();
    }
    /// <summary>
    /// H5游戏管理类
    /// </summary>
    public sealed class H5GameManager
    {
        /// <summary>
        /// 启动H5游戏
        /// </summary>
        /// <param name="uri">游戏链接</param>
        public static void Start(string uri) => H5GameLauncher.Start(uri);
    }
}
