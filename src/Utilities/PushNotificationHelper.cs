/*
 * Opens the app's push notification channel, subscribes a static handler to it and returns the
 * channel URI, which a server needs in order to address this device. Toast pushes that arrive
 * later are shown through the system toast notifier. A failure while creating the channel yields
 * an empty string instead of an exception.
 */
using System;
using System.Threading.Tasks;
using Windows.Networking.PushNotifications;
using Windows.UI.Notifications;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 指定推送通知帮助器
    /// </summary>
    internal class PushNotificationHelper
    {
        /// <summary>
        /// 获取推送Uri
        /// </summary>
        /// <returns></returns>
        public static async Task<string> GetPushUriAsync()
        {
            try
            {
                var channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
                // Because the handler is attached here, incoming toasts are shown only after
                // GetPushUriAsync has succeeded at least once.
                channel.PushNotificationReceived += PushChannel_PushNotificationReceived;
                return channel.Uri;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 消息推送回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void PushChannel_PushNotificationReceived(PushNotificationChannel sender, PushNotificationReceivedEventArgs args)
        {
            // Pushes of every other type, such as tile, badge or raw pushes, are ignored.
            if (args.NotificationType == PushNotificationType.Toast)
            {
                // Cancelled so the system does not show the same toast a second time.
                args.Cancel = true;
                ToastNotificationManager.CreateToastNotifier().Show(args.ToastNotification);
            }
        }
    }
}
