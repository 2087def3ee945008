/*
 * Runs real-name verification and play-time enforcement for minors. The three public entry points
 * each check setup, the anti-addiction config switch, the CN region and a signed-in user, then
 * call the MCertification API, copy any returned age onto AuthenticationManager2.UserInfo and
 * start the enforcement process. For users under 18, that process fetches server time, loads the
 * per-user usage list from an encrypted file, drops entries from earlier days and starts a
 * five-minute periodic timer. Each tick adds time, saves the list and may open a curfew, warning
 * or limit popup through OpenAntiAddictionTipsAsync, which keeps a single popup in the static _pop
 * field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.DataProtection;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System.Threading;
using SeldaLor.Controls.Certification;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core.Transport;
using SeldaLor.Utilities;
using Models = SeldaLor.Models;

namespace SeldaLor
{
    /// <summary>
    /// Exposes its static members to Windows Runtime callers through ICertificationManagerStatic,
    /// as the Static attribute declares; all state is held in static fields shared by every caller.
    /// </summary>
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(16777216u)]
    [Activatable(16777216u)]
    [Static(typeof(ICertificationManagerStatic), 16777216u)]
    internal sealed class CertificationManager2 : ICertificationManagerClass
    {
        #region Fields
        /// <summary>
        /// One usage record per user id, shared by the loader, the saver and the timer.
        /// StartUsageTimer adds the current user's record when it is absent, and ResetUserUsage and
        /// the day rollover prune the list.
        /// </summary>
        private static readonly List<Models.UsageInfo> UserUsages = new List<Models.UsageInfo>();
        /// <summary>
        /// Limits and warning points are in seconds so they compare directly with
        /// UsageInfo.TotalTime: 3 h is 10800, 2 h is 7200, 1.5 h is 5400 and 1 h is 3600. With
        /// 300-second ticks, holiday limits warn on the 24th tick and stop on the 36th;
        /// ordinary-day limits warn on the 12th and stop on the 18th.
        /// </summary>
        private static readonly double HolidayMaxTime = TimeSpan.FromHours(3.0).TotalSeconds;
        private static readonly double HolidayWarnTime = TimeSpan.FromHours(2.0).TotalSeconds;
        private static readonly double NoneHolidayMaxTime = TimeSpan.FromHours(1.5).TotalSeconds;
        private static readonly double NoneHolidayWarnTime = TimeSpan.FromHours(1.0).TotalSeconds;
        /// <summary>
        /// Each tick adds its whole length in seconds to TotalTime, so time is counted in
        /// 300-second steps and a partial period before a cancel is not added.
        /// </summary>
        private static readonly TimeSpan Period = TimeSpan.FromMinutes(5.0);
        /// <summary>
        /// Guards StartAntiAddictionProcess against starting a second timer; it is cleared on an
        /// early exit there and by StopAntiAddictionProcess.
        /// </summary>
        private static bool _isProcessing = false;
        /// <summary>
        /// The tips popup last opened, so OpenAntiAddictionTipsAsync can skip a repeat of the same
        /// type or close it before showing a different one.
        /// </summary>
        private static CertificationPopupWindow _pop;
        /// <summary>
        /// Name of the file in the app's local folder that holds the encrypted usage list.
        /// </summary>
        private const string UsageFile = "11F8455E-6FD0-4ABE-92B4-D315886EC2CB.usage";
        #endregion
        #region Methods

        /// <summary>
        /// The guards run in order, and the first one that fails returns its error code without
        /// calling the API or starting enforcement. StartAntiAddictionProcess is async void and
        /// cannot be awaited, so the returned result does not wait for the timer to start. It runs
        /// whatever the API returned.
        /// </summary>
        public static IAsyncOperation<ServiceResult> GetCertificationStatusAsync()
        {
            return Task.Run(async () =>
            {
                if(false == AppManager.SetupCompletedSuccessfully)
                    return ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired);
                if(null == AppManager.AppInfo.Config || null == AppManager.AppInfo.Config.AntiAddiction || false == AppManager.AppInfo.Config.AntiAddiction.Open)
                    return ErrorHandler.MakeErrorResult(990);
                if(DeviceInfo.Info.Region != "CN")
                    return ErrorHandler.MakeErrorResult(990);
                if(null == AuthenticationManager2.UserInfo)
                    return ErrorHandler.MakeErrorResult(600);

                var api = new MCertification();
                var result = await api.GetCertificationStatusAsync().ConfigureAwait(false);
                if(true == result.ReturnValue)
                {
                    // The age stored here decides StartAntiAddictionProcess: 18 or over stops the
                    // timer, and under 18 starts it.
                    var age = (int)result.Tag;
                    // UserInfo is read again after the await, so a sign-out in between leaves
                    // nothing to update.
                    if(null != AuthenticationManager2.UserInfo)
                    {
                        AuthenticationManager2.UserInfo.Age = age;
                    }
                }

                StartAntiAddictionProcess();

                return result;
            }).AsAsyncOperation();
        }
        /// <summary>
        /// Uses the same guards and age handling as GetCertificationStatusAsync, but submits the
        /// document type, id and name for verification instead of only querying.
        /// </summary>
        public static IAsyncOperation<ServiceResult> CertificateAsync(Models.IdDocumentType cardType, string cardId, string realName)
        {
            return Task.Run(async () =>
            {
                if(false == AppManager.SetupCompletedSuccessfully)
                    return ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired);
                if(null == AppManager.AppInfo.Config || null == AppManager.AppInfo.Config.AntiAddiction || false == AppManager.AppInfo.Config.AntiAddiction.Open)
                    return ErrorHandler.MakeErrorResult(990);
                if(DeviceInfo.Info.Region != "CN")
                    return ErrorHandler.MakeErrorResult(990);
                if(null == AuthenticationManager2.UserInfo)
                    return ErrorHandler.MakeErrorResult(600);

                var api = new MCertification();
                var result = await api.CertificateAsync(cardType, cardId, realName).ConfigureAwait(false);
                if(true == result.ReturnValue)
                {
                    var age = (int)result.Tag;
                    if(null != AuthenticationManager2.UserInfo)
                    {
                        AuthenticationManager2.UserInfo.Age = age;
                    }
                }

                StartAntiAddictionProcess();

                return result;
            }).AsAsyncOperation();
        }
        /// <summary>
        /// The guards run synchronously and return an already completed operation. Otherwise the
        /// method queries status. Only when the query fails with error 991 does it show the Cert
        /// popup on the UI thread; the result the popup sets on tcs then replaces the status
        /// result.
        /// </summary>
        public static IAsyncOperation<ServiceResult> OpenCertificationAsync()
        {
            var tcs = new TaskCompletionSource<ServiceResult>();
            if(false == AppManager.SetupCompletedSuccessfully)
            {
                tcs.SetResult(ErrorHandler.MakeErrorResult(ErrorCode.SetupMethodRequired));
                return tcs.Task.AsAsyncOperation();
            }
            if(null == AppManager.AppInfo.Config || null == AppManager.AppInfo.Config.AntiAddiction || false == AppManager.AppInfo.Config.AntiAddiction.Open)
            {
                tcs.SetResult(ErrorHandler.MakeErrorResult(990));
                return tcs.Task.AsAsyncOperation();
            }
            if(DeviceInfo.Info.Region != "CN")
            {
                tcs.SetResult(ErrorHandler.MakeErrorResult(990));
                return tcs.Task.AsAsyncOperation();
            }
            if(null == AuthenticationManager2.UserInfo)
            {
                tcs.SetResult(ErrorHandler.MakeErrorResult(600));
                return tcs.Task.AsAsyncOperation();
            }
            return Task.Run(async () =>
            {
                var result = await GetCertificationStatusAsync();
                if(false == result.ReturnValue)
                {
                    if(result.ErrorCode == 991)
                    {
                        DispatcherHelper.SafeInvoke(() =>
                        {
                            var p = new CertificationPopupWindow();
                            p.Tcs = tcs;
                            p.TipsType = AntiAddictionTipsType.Cert;
                            p.IsOpen = true;
                        });
                        // Waits until the popup sets tcs; if the popup never sets it, this
                        // operation never completes.
                        result = await tcs.Task;
                    }
                }

                // Called even after a failure; it returns at once when no user is signed in.
                StartAntiAddictionProcess();

                return result;
            }).AsAsyncOperation();
        }
        /// <summary>
        /// Server time is used in place of the device clock, both for dates and for the holiday
        /// flag.
        /// </summary>
        internal static IAsyncOperation<ServiceResult> GetSystemTimeAsync()
        {
            return Task.Run(async () =>
            {
                var api = new MCertification();
                return await api.GetSystemTimeAsync().ConfigureAwait(false);
            }).AsAsyncOperation();
        }
        /// <summary>
        /// For adults it stops any running timer. For minors it proceeds only when no process is
        /// running. If server time cannot be fetched or parsed, it clears the guard so a later call
        /// can try again. Once the timer starts, _isProcessing stays true.
        /// </summary>
        private async static void StartAntiAddictionProcess()
        {
            if(null == AuthenticationManager2.UserInfo)
                return;
            if(AuthenticationManager2.UserInfo.Age >= 18)
            {
                StopAntiAddictionProcess();
                return;
            }
            if(_isProcessing == true)
                return;
            _isProcessing = true;

            var sysTimeResult = await GetSystemTimeAsync();
            if(false == sysTimeResult.ReturnValue)
            {
                _isProcessing = false;
                return;
            }
            Models.SystemTime sysTime = sysTimeResult.Tag as Models.SystemTime;
            if(null == sysTime)
            {
                _isProcessing = false;
                return;
            }

            // Loading replaces UserUsages with the file contents, so it must come before the date
            // check and the timer start that read the list.
            await LoadUserUsages();

            int sysDate = GetSysDate(sysTime);
            var userDate = GetUserDate();
            // yyyyMMdd integers compare in calendar order, so a greater server date means the
            // stored record is from an earlier day. A user with no record gets 0, which also
            // triggers the reset.
            if(sysDate > userDate)
            {
                ResetUserUsage(sysDate);
            }
            StartUsageTimer(sysDate, sysTime);
        }
        /// <summary>
        /// Converts the server timestamp to local time and formats it as an eight-digit yyyyMMdd
        /// integer, so a later day always compares greater, across month and year ends too.
        /// </summary>
        private static int GetSysDate(Models.SystemTime sysTime)
        {
            var nowTime = DateTimeHelper.ToDateTimeOffset(sysTime.Ts);
            nowTime = nowTime.ToLocalTime();
            return Convert.ToInt32(nowTime.ToString("yyyyMMdd"));
        }
        /// <summary>
        /// Returns 0 when setup failed, no user is signed in or the user has no record; 0 is lower
        /// than any real date.
        /// </summary>
        private static int GetUserDate()
        {
            if(false == AppManager.SetupCompletedSuccessfully)
            {
                return 0;
            }
            if(null == AuthenticationManager2.UserInfo)
            {
                return 0;
            }
            var userUsageInfo = UserUsages.FirstOrDefault(t => t.UserId == AuthenticationManager2.UserInfo.Id);
            if(null == userUsageInfo)
            {
                return 0;
            }

            return userUsageInfo.Date;
        }
        private static void ResetUserUsage(int sysDate)
        {
            // Drops the records of every user dated before sysDate, not only the current user's.
            UserUsages.RemoveAll(t => sysDate > t.Date);
        }
        /// <summary>
        /// Reuses or creates the current user's record. A reused record keeps its TotalTime, so
        /// restarting on the same day continues the count. Its old timer is cancelled first so that
        /// only one timer adds time.
        /// </summary>
        private static void StartUsageTimer(int sysDate, Models.SystemTime sysTime)
        {
            var usage = UserUsages.FirstOrDefault(t => t.UserId == AuthenticationManager2.UserInfo.Id);
            if(null == usage)
            {
                usage = new Models.UsageInfo()
                {
                    UserId = AuthenticationManager2.UserInfo.Id
                };
                UserUsages.Add(usage);
            }
            else
            {
                usage.Timer?.Cancel();
            }

            // nowTime starts from server time and is advanced by the period on each tick rather
            // than read again. curSysDate and curSysTime track the server day and its holiday
            // flag.
            var nowTime = DateTimeHelper.ToDateTimeOffset(sysTime.Ts);
            nowTime = nowTime.ToLocalTime();
            var curSysTime = sysTime;
            var curSysDate = GetSysDate(curSysTime);
            usage.Date = sysDate;
            // The handler is an async lambda for a void-returning delegate, so the timer does not
            // wait while a popup is open, and further ticks keep firing.
            usage.Timer = ThreadPoolTimer.CreatePeriodicTimer(async timer =>
            {
                usage.TotalTime += (int)timer.Period.TotalSeconds;
                nowTime = nowTime.AddSeconds(timer.Period.TotalSeconds);
                // When the advanced clock passes into a new day, records of all other users are
                // dropped and server time is fetched. Only if the server confirms a later day are
                // the total zeroed and the date moved; otherwise counting continues on the old
                // day.
                if(Convert.ToInt32(nowTime.ToString("yyyyMMdd")) > curSysDate)
                {
                    UserUsages.RemoveAll(t => t.UserId != usage.UserId);

                    var sysTimeResult = await GetSystemTimeAsync();
                    if(true == sysTimeResult.ReturnValue)
                    {
                        var newSysTime = sysTimeResult.Tag as Models.SystemTime;
                        if(null != newSysTime)
                        {
                            var newSysDate = GetSysDate(newSysTime);
                            if(newSysDate > curSysDate)
                            {
                                curSysDate = newSysDate;
                                curSysTime = newSysTime;
                                usage.TotalTime = 0;
                                usage.Date = curSysDate;
                            }
                        }
                    }
                }

                // Saved on every tick, so at most one period of counted time is missing from the
                // file if the app ends.
                await SaveUserUsages();

                // Outside curfew, the holiday flag picks the pair of limits. The max check comes
                // first, so a total past the limit shows only the limit popup and not the warning.
                if(nowTime.Hour >= 22 || nowTime.Hour < 8)
                {
                    await OpenAntiAddictionTipsAsync(AntiAddictionTipsType.Curfew);
                }
                else
                {
                    if(curSysTime.IsHoliday && nowTime.DayOfWeek != DayOfWeek.Saturday && nowTime.DayOfWeek != DayOfWeek.Sunday)
                    {
                        if(usage.TotalTime >= HolidayMaxTime)
                        {
                            await OpenAntiAddictionTipsAsync(AntiAddictionTipsType.HolidayMaxTime);
                        }
                        else if(usage.TotalTime >= HolidayWarnTime)
                        {
                            await OpenAntiAddictionTipsAsync(AntiAddictionTipsType.HolidayWarnTime);
                        }
                    }
                    else
                    {
                        if(usage.TotalTime >= NoneHolidayMaxTime)
                        {
                            await OpenAntiAddictionTipsAsync(AntiAddictionTipsType.NoneHolidayMaxTime);
                        }
                        else if(usage.TotalTime >= NoneHolidayWarnTime)
                        {
                            await OpenAntiAddictionTipsAsync(AntiAddictionTipsType.NoneHolidayWarnTime);
                        }
                    }
                }
                }, Period, async timer => { await SaveUserUsages(); });
        }
        /// <summary>
        /// Clearing the guard lets a later StartAntiAddictionProcess call start a new timer.
        /// </summary>
        private static void StopAntiAddictionProcess()
        {
            _isProcessing = false;
            StopUsageTimer();
        }
        private static void StopUsageTimer()
        {
            // Looks up the record by the signed-in user's id, so UserInfo must not be null;
            // StartAntiAddictionProcess checks this before calling.
            var usage = UserUsages.FirstOrDefault(t => t.UserId == AuthenticationManager2.UserInfo.Id);
            if(null != usage)
            {
                usage.Timer?.Cancel();
            }
        }
        /// <summary>
        /// Reads the file, decrypts it with DataProtectionProvider and decodes the UTF-8 JSON. The
        /// list is replaced only when the JSON deserializes to a list of UsageInfo. A missing file,
        /// failed decryption or bad JSON is swallowed and leaves the list as it was.
        /// </summary>
        private static async Task LoadUserUsages()
        {
            await Task.Run(async () =>
            {
                try
                {
                    var file = await ApplicationData.Current.LocalFolder.TryGetItemAsync(UsageFile) as StorageFile;
                    if(null != file)
                    {
                        var buff = await FileIO.ReadBufferAsync(file);
                        if(null != buff)
                        {
                            var result = await new DataProtectionProvider().UnprotectAsync(buff);
                            var clearText = CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, result);
                            DataContractJsonSerializer jsonSerialize = new DataContractJsonSerializer(typeof(IList<Models.UsageInfo>));
                            using(var stream = new MemoryStream(Encoding.UTF8.GetBytes(clearText)))
                            {
                                if(jsonSerialize.ReadObject(stream) is IList<Models.UsageInfo> usages)
                                {
                                    UserUsages.Clear();
                                    UserUsages.AddRange(usages);
                                }
                            }
                        }
                    }
                }
                catch(Exception)
                {
                }
            });
        }
        /// <summary>
        /// Serializes the current list to JSON, encrypts it with the LOCAL=user descriptor and
        /// writes it over the usage file. Any failure is swallowed, so callers cannot tell whether
        /// the write happened.
        /// </summary>
        private static async Task SaveUserUsages()
        {
            await Task.Run(async () =>
            {
                try
                {
                    var localFolder = ApplicationData.Current.LocalFolder;
                    var file = await localFolder.TryGetItemAsync(UsageFile) as StorageFile;
                    if(null != file)
                    {
                        await file.DeleteAsync();
                    }
                    DataContractJsonSerializer jsonSerialize = new DataContractJsonSerializer(typeof(IList<Models.UsageInfo>));
                    string content;
                    using(var stream = new MemoryStream())
                    {
                        jsonSerialize.WriteObject(stream, UserUsages);
                        // Rewinds the stream so that the reader starts at the beginning of the
                        // JSON just written.
                        stream.Position = 0;
                        using(var sr = new StreamReader(stream))
                        {
                            content = sr.ReadToEnd();
                        }
                    }
                    var buffToBeProtected = CryptographicBuffer.ConvertStringToBinary(content, BinaryStringEncoding.Utf8);

                    // Encrypt the message.
                    IBuffer protectedBuffer = await new DataProtectionProvider("LOCAL=user").ProtectAsync(buffToBeProtected);
                    var newFile = await localFolder.CreateFileAsync(UsageFile, CreationCollisionOption.ReplaceExisting);
                    await FileIO.WriteBufferAsync(newFile, protectedBuffer);
                }
                catch(Exception)
                {
                }
            });
        }
        /// <summary>
        /// Popup work runs on the UI thread through DispatcherHelper while this task waits on tcs.
        /// If _pop already holds a popup of the same type, the call completes at once with a new
        /// ServiceResult, so repeated ticks do not stack windows. A different type closes the old
        /// popup and replaces it, and the call ends when the new popup completes tcs.
        /// </summary>
        internal static IAsyncOperation<ServiceResult> OpenAntiAddictionTipsAsync(AntiAddictionTipsType tipsType)
        {
            return Task.Run(async () =>
            {
                var tcs = new TaskCompletionSource<ServiceResult>();
                DispatcherHelper.SafeInvoke(() =>
                {
                    if(null != _pop)
                    {
                        if(_pop.TipsType == tipsType)
                        {
                            tcs.SetResult(new ServiceResult());
                            return;
                        }
                        else
                        {
                            _pop.IsOpen = false;
                        }
                    }
                    _pop = new CertificationPopupWindow()
                    {
                        Tcs = tcs,
                        TipsType = tipsType,
                        IsOpen = true
                    };
                });
                return await tcs.Task;
            }).AsAsyncOperation();
        }
        #endregion
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(CertificationManager2))]
    [global::System.Runtime.InteropServices.Guid("7D1BE167-2129-48C9-A8A8-BBF8C78B14E0")]
    interface ICertificationManagerClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(CertificationManager2))]
    [global::System.Runtime.InteropServices.Guid("5F773D51-6277-4427-B9F4-E420049CBB4E")]
    interface ICertificationManagerStatic
    {
    }
}
