/*
 * Keeps the debug log in one text file in the app's local folder: DebugHelper appends to it,
 * errors are written with their exception, DebugManager reads it for upload and empties it when
 * logging is switched on.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;

namespace SeldaLor.Utilities
{
    internal static class ExceptionHelper
    {
        private const string LogFileName = "SeldaLorLog.txt";

        private static async Task<StorageFile> GetLogFileAsync()
        {
            return await ApplicationData.Current.LocalFolder.CreateFileAsync(LogFileName, CreationCollisionOption.OpenIfExists);
        }

        internal static async Task WriteAsync(string text)
        {
            await FileIO.AppendTextAsync(await GetLogFileAsync(), text + Environment.NewLine);
        }

        internal static async Task<string> ReadAsync()
        {
            return await FileIO.ReadTextAsync(await GetLogFileAsync());
        }

        internal static async Task ResetAsync()
        {
            await FileIO.WriteTextAsync(await GetLogFileAsync(), string.Empty);
        }

        internal static async Task ShowError(string message, Exception ex = null)
        {
            await DebugHelper.ShowLogBase(ex == null ? message : message + Environment.NewLine + ex);
        }
    }
}
