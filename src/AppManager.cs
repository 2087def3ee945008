/*
 * Starts a client session for an app key and, once the server accepts it, registers the store
 * market and any campaign channel id. Setup, rating and provider loading share static state:
 * AppKey, set by setup, and AppInfo, whose token Id decides whether setup counts as complete.
 * Rating first asks the server whether the user already reviewed, then shows the store prompt on
 * the UI thread, and reports a confirmed rating back.
 */
using SeldaLor.Models;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.Services.Store;
using Windows.UI.Core;

namespace SeldaLor
{
    /// <summary>
    /// Every member is static, so all callers share one AppKey and one AppInfo.
    /// </summary>
    public sealed class AppManager : IApplicationManagerClass
    {
        public static IAsyncOperation<ServiceResult> SetupAsync([In] string appKey)
        {
            return SetupAsync(appKey, false);
        }

        public static IAsyncOperation<ServiceResult> SetupAsync([In] string appKey, [In] bool enableLog)
        {
            // 如果 IAsyncOperation 没有包装，那些作用于异步或者回调选项的属性会无效
            return Task.Run(async () =>
            {
                // AppId
                AppKey = appKey;
                await DebugManager.SetEnableLogAsync(enableLog);

                // The tracking session is opened before any event is sent, and authentication is
                // set up before the initialization request goes out.
                TrackEventManager.InitSession();
                await TrackEventManager.TrackEventAsync("init_req_start");
                await AuthenticationManager2.Init();
                var response = await new MInitialization().InitializeAsync(appKey).ConfigureAwait(false);
                if (response.ReturnValue == true)
                {
                    await TrackEventManager.TrackEventAsync("init_req_end");
                    // InitMarket is not awaited, so the result returned below is the
                    // initialization response alone and does not wait for market or channel
                    // registration.
                    InitMarket();
                }
                else
                {
                    // The server error code is tracked as text with the failure event, and the
                    // failed response is still returned.
                    await TrackEventManager.TrackEventAsync("init_req_fail", response.ErrorCode.ToString());
                }
                return response;
            }).AsAsyncOperation<ServiceResult>();
        }

        /// <summary>
        /// 启动评论
        /// </summary>
        /// <returns></returns>
        public static IAsyncOperation<ServiceResult> ShowRatingReviewAsync()
        {
            return Task.Run(async () =>
            {
                // One error result, code 16777215, covers both the already-reviewed case and the
                // case where the user did not rate.
                var r = ErrorHandler.MakeErrorResult((int)MErrorCode.OtherProblem);
                // Any failure of this check, including incomplete setup, leaves ReturnValue false
                // and so still leads to the store prompt.
                var reviewed = await IsRatingReviewedAsync();
                if (reviewed.ReturnValue)
                {
                    return r;
                }
                // Dispatcher.RunAsync finishes when the async handler reaches its first await, not
                // when it ends, so the completion source carries the store outcome back here.
                var tcs = new TaskCompletionSource<bool>();
                await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                {
                    bool rated = false;
                    try
                    {
                        var result = await StoreRequestHelper.SendRequestAsync(StoreContext.GetDefault(), 16, string.Empty);
                        // A rating counts only with no extended error and response text holding
                        // both "success" and "status"; anything else, including an exception,
                        // yields false.
                        if (result.ExtendedError == null && !string.IsNullOrEmpty(result.Response) && result.Response.Contains("success") && result.Response.Contains("status"))
                        {
                            rated = true;
                        }
                        tcs.SetResult(rated);
                    }
                    catch
                    {
                        tcs.SetResult(false);
                    }
                });
                if (!await tcs.Task)
                {
                    return r;
                }
                // Only a confirmed store rating is reported to the server, keyed by AppKey and the
                // signed-in user's Id.
                MAuthentication authentication = new MAuthentication();
                return await authentication.RatingReviewAsync(AppKey, AuthenticationManager2.UserInfo.Id);
            }).AsAsyncOperation<ServiceResult>();
        }

        public static IAsyncOperation<ServiceResult> IsRatingReviewedAsync()
        {
            return Task.Run(async () =>
            {
                if (!SetupCompletedSuccessfully)
                {
                    return ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired);
                }
                MAuthentication authentication = new MAuthentication();
                var response = await authentication.IsRatingReviewAsync(AppKey, AuthenticationManager2.UserInfo.Id).ConfigureAwait(false);
                // The Tag is read as a count: only a successful call with a positive count passes
                // through, while zero or a failed call becomes error 16777215.
                if (response.ReturnValue && (int)response.Tag > 0)
                {
                    return response;
                }
                return ErrorHandler.MakeErrorResult((int)MErrorCode.OtherProblem);
            }).AsAsyncOperation<ServiceResult>();
        }

        /// <summary>
        /// 初始化应用商店信息
        /// </summary>
        internal static async void InitMarket()
        {
            if (!SetupCompletedSuccessfully)
            {
                return;
            }
            try
            {
                MInitialization miracleServer = new MInitialization();
                var response = await miracleServer.InitializeMarketAsync(AppKey).ConfigureAwait(false);
                if (response.ReturnValue)
                {
                    // The channel id is sent only after the market call succeeded and a non-empty
                    // id was found.
                    string cid = await CampaignHelper.GetCidAsync().ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(cid))
                    {
                        response = await miracleServer.InitializeCidAsync(cid).ConfigureAwait(false);
                    }
                }
            }
            catch
            {
                // 静默处理渠道渠道号接口异常
            }
        }

        /// <summary>
        /// 内部接口，初始化支持的语言
        /// </summary>
        /// <returns></returns>
        internal static async Task InitLanguage()
        {
            if (!SetupCompletedSuccessfully)
            {
                return;
            }
            // The list starts empty, so a failed request or a Tag of another type still assigns an
            // empty array instead of keeping the previous list.
            List<ThirdLoginInfo> list = new List<ThirdLoginInfo>();
            MInitialization miracleServer = new MInitialization();
            var response = await miracleServer.InitLanguageAsync().ConfigureAwait(false);
            if (response.ReturnValue)
            {
                IList<ThirdLoginProvider> thirds = response.Tag as IList<ThirdLoginProvider>;
                if (thirds != null)
                {
                    foreach (var item in thirds)
                    {
                        // Only the provider whose Id is exactly "Phone" is marked as the mobile
                        // provider.
                        bool isPhone = item.Id == "Phone";
                        ThirdLoginInfo info = new ThirdLoginInfo()
                        {
                            Id = item.Id,
                            IsMobileProvider = isPhone,
                            Icon = item.Icon,
                            IsUsed = item.Used,
                            Width = item.Width,
                            Height = item.Height
                        };
                        list.Add(info);
                    }
                }
            }
            AppInfo.ThirdLoginList = list.ToArray();
        }

        public static Models.AppInfo AppInfo { get; [param: In] set; }

        /// <summary>
        /// A null AppInfo, a null Token or an empty token Id all give false.
        /// </summary>
        public static bool SetupCompletedSuccessfully => !string.IsNullOrEmpty(AppInfo?.Token?.Id);

        public static string AppKey { get; private set; }

        /// <summary>
        /// 系统字符串
        /// </summary>
        internal static string DisplayLanguage
        {
            // Forwards to the device info's UI language, so this class keeps no copy of its own.
            get => DeviceInfo.Info.UiLanguage;
            set => DeviceInfo.Info.UiLanguage = value;
        }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AppManager))]
    [global::System.Runtime.InteropServices.Guid("D1D2BABF-4CCE-4157-8C6E-A447698B2966")]
    interface IApplicationManagerClass
    {
    }
}
