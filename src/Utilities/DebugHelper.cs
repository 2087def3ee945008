/*
 * Formats a diagnostic message and passes it to ExceptionHelper.WriteAsync. ShowError joins its
 * values with commas and calls ShowDebug, which calls ShowLogBase to append the local write time,
 * the OS version and the SDK version.
 */
using System;
using System.Text;
using System.Threading.Tasks;

namespace SeldaLor.Utilities
{
	internal class DebugHelper
	{
		internal static async Task ShowDebug(string description)
		{
			await ShowLogBase(description);
		}

		/// <summary>
		/// Extra values follow the description, each preceded by a comma, e.g. ("failed", "a", "b")
		/// gives failed,a,b; with no extra values only the description is logged.
		/// </summary>
		internal static async Task ShowError(string description, params string[] values)
		{
			var s = new StringBuilder();
			s.Append(description);
			foreach (var value in values)
			{
				s.Append(",");
				s.Append(value);
			}

			await ShowDebug(s.ToString());
		}

        internal static async Task ShowLogBase(string description)
        {
            var sb = new StringBuilder();
            // A null description is logged as an empty line.
            sb.Append(description ?? "");
            sb.Append(Environment.NewLine);
            sb.Append($"【写入日志时间】: {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}");
            sb.Append(Environment.NewLine);
            // Reading DeviceInfo.Info may build the singleton here; if that throws, only an
            // unknown OS version line is written and the SDK line is left out.
            try
            {
                sb.Append("【系统版本】: " + DeviceInfo.Info.OsVersion);
                sb.Append(Environment.NewLine);
                sb.Append("【SDK版本】: " + DeviceInfo.Info.SdkVersion);
                sb.Append(Environment.NewLine);
            }
            catch
            {
                sb.Append("【系统版本】: 未知");
                sb.Append(Environment.NewLine);
            }
            await ExceptionHelper.WriteAsync(sb.ToString());
            await Task.Delay(1);
        }
    }
}
