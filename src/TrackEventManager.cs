/*
 * Sends named event logs through the transport layer, tagged with the app key. InitSession must
 * run first: it sets the session id to the current Unix time in seconds, then compares the SDK
 * version kept in local settings with the current one. When the two differ, or when no version is
 * stored, the stored value is updated. In that case every later event in the process gets the
 * version prefixed to its remark.
 */
namespace SeldaLor
{
    using SeldaLor.Services.Apis;
    using SeldaLor.Services.Core.Common;
    using SeldaLor.Services.Core.Transport;
    using static SeldaLor.Utilities.DeviceInfo;
    using System;
    using System.Threading.Tasks;
    using Windows.Foundation;
    using Windows.Storage;

    /// <summary>
    /// ログを取るためのクラスです。
    /// </summary>
    internal sealed class TrackEventManager
    {
        /// <summary>
        /// セッションIDを取得します。
        /// </summary>
        public static long SessionId { get; private set; }

        /// <summary>
        /// Only LoadLastVersion sets this, and nothing resets it, so once true it stays true for
        /// the rest of the process.
        /// </summary>
        static bool _isFirstLaunchForCurVersion = false;

        internal static void InitSession()
        {
            SessionId = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            LoadLastVersion();
        }

        static void LoadLastVersion()
        {
            var localSettings = ApplicationData.Current.LocalSettings;
            // If the key holds something that is not a string, the pattern fails, so the flag
            // stays unset and the stored value is left alone.
            if (!localSettings.Values.ContainsKey("LastSdkVersion") ||
                (localSettings.Values["LastSdkVersion"] is string lastVersion && lastVersion != Info.SdkVersion))
            {
                _isFirstLaunchForCurVersion = true;

                if (localSettings.Values.ContainsKey("LastSdkVersion"))
                {
                    localSettings.Values["LastSdkVersion"] = Info.SdkVersion;
                }
                else
                {
                    localSettings.Values.Add("LastSdkVersion", Info.SdkVersion);
                }
            }
        }

        /// <summary>
        /// イベントログを送信します。
        /// </summary>
        /// <param name="eventName">イベント名を入力します。</param>
        /// <returns>成功すると<code>Success</code>が入ります。</returns>
        public static IAsyncOperation<ServiceResult> TrackEventAsync(string eventName)
        {
            return TrackEventAsync(eventName,string.Empty);
        }

        /// <summary>
        /// イベントログ（備考付き）を送信します。
        /// </summary>
        /// <param name="eventName">イベント名を入力します。</param>
        /// <param name="remark">備考を入力します。</param>
        /// <returns>成功すると<code>Success</code>が入ります。</returns>
        public static IAsyncOperation<ServiceResult> TrackEventAsync(string eventName, string remark)
        {
            return Task.Run(async () =>
            {
                // A session id of zero means InitSession has not run, so no event is sent.
                if (string.IsNullOrEmpty(AppManager.AppKey) || SessionId == 0)
                {
                    return ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired);
                }

                if (_isFirstLaunchForCurVersion)
                {
                    // With SDK version V and remark tap, the sent remark is #V#tap; an empty
                    // remark gives #V#.
                    remark = "#" + Info.SdkVersion + "#" + remark;
                }

                return await new MLog().TrackEventAsync(AppManager.AppKey, eventName, remark)
                                       .ConfigureAwait(false);
            }).AsAsyncOperation();
        }
    }
}
