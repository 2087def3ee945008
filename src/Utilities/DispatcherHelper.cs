/*
 * Runs an action on the main view's UI thread: at once when the caller is already on it, else
 * queued on its dispatcher without waiting.
 */
using Windows.ApplicationModel.Core;
using Windows.UI.Core;

namespace SeldaLor.Utilities
{
    internal static class DispatcherHelper
    {
        public static void SafeInvoke(DispatchedHandler action)
        {
            var dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
            if (dispatcher.HasThreadAccess)
            {
                action();
            }
            else
            {
                _ = dispatcher.RunAsync(CoreDispatcherPriority.Normal, action);
            }
        }
    }
}
