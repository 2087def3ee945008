/*
 * Keeps the debug log in one text file in the app's local folder: DebugHelper appends to it,
 * errors are written with their exception, DebugManager reads it for upload and empties it when
 * logging is switched on.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace SeldaLor.Utilities
{
    internal static class ExceptionHelper
    {
        private const string LogFileName = "SeldaLorLog.txt";

        private static string _logFilePath;

        /// <summary>
        /// The log file in the app's local folder, unless set before the first write.
        /// </summary>
        internal static string LogFilePath
        {
            get => _logFilePath ?? (_logFilePath = Path.Combine(ApplicationData.Current.LocalFolder.Path, LogFileName));
            set => _logFilePath = value;
        }

        internal static Task WriteAsync(string text)
        {
            return File.AppendAllTextAsync(LogFilePath, text + Environment.NewLine);
        }

        internal static async Task<string> ReadAsync()
        {
            return File.Exists(LogFilePath) ? await File.ReadAllTextAsync(LogFilePath) : string.Empty;
        }

        internal static Task ResetAsync()
        {
            return File.WriteAllTextAsync(LogFilePath, string.Empty);
        }

        internal static async Task ShowError(string message, Exception ex = null)
        {
            await DebugHelper.ShowLogBase(ex == null ? message : message + Environment.NewLine + ex);
        }
    }
}
