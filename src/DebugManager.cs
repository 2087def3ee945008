/*
 * A single static switch gates every logging, event-marking and upload call here, and while it is
 * off each of them returns without doing anything. Info messages and one-argument errors go to
 * background tasks that the caller does not wait for. Event points, uploads and the
 * error-with-exception overload are awaited instead. An upload reads the collected log through
 * ExceptionHelper and hands it to a new MDebugLog.
 */
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core.Common;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;

namespace SeldaLor
{
    internal sealed class DebugManager
    {
        /// <summary>
        //// 调试日志总开关
        /// </summary>
        internal static bool IsEnableUploadLog { get; private set; }

        //初始化
        internal static async Task SetEnableLogAsync(bool enable)
        {
            // The flag is set before the reset, so it is already on while ResetAsync runs. Passing
            // false only clears the flag.
            IsEnableUploadLog = enable;
            if (IsEnableUploadLog)
            {
                await ExceptionHelper.ResetAsync();
            }
        }

        internal static async Task SetEventPointAsync(string eventName)
        {
            if (IsEnableUploadLog)
            {
                MDebugLog debugLog = new MDebugLog();
                await debugLog.SetEventPointAsync(eventName).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// 记录 INFO 日志 1.0.0
        /// </summary>
        internal static void LogInfo(string message)
        {
            if (IsEnableUploadLog)
            {
                // This task runs on the thread pool without being awaited, so LogInfo returns
                // before the message is written.
                Task.Run(async () =>
                {
                    await DebugHelper.ShowDebug(message);
                });
            }
        }

        internal static void LogError(string message)
        {
            if (IsEnableUploadLog)
            {
                Task.Run(async () =>
                {
                    await ExceptionHelper.ShowError(message);
                });
            }
        }

        internal static string TestVersion { get { return "NewVersionSDK1125"; } }

        internal static async Task UploadLogsAsync()
        {
            if (IsEnableUploadLog)
            {
                var log = await ExceptionHelper.ReadAsync();
                MDebugLog debugLog = new MDebugLog();
                await debugLog.UploadLogsAsync(log).ConfigureAwait(false);
            }
        }

        internal static async Task LogError(string message, Exception ex)
        {
            if (IsEnableUploadLog)
            {
                await ExceptionHelper.ShowError(message, ex);
            }
        }
    }
}
