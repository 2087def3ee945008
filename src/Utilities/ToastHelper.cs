/*
 * Shows a short in-app message by creating a new Toast control on each call and handing it the
 * text and display duration.
 */
using System;
using SeldaLor.Controls.Prompt;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 吐司帮助器
    /// </summary>
    internal static class ToastHelper
    {
        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="content"></param>
        /// <param name="duration"></param>
        public static void ShowToast(string content, TimeSpan duration)
        {
            Toast toast = new Toast();
            toast.Show(content, duration);
        }
    }
}
