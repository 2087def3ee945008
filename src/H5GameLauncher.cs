/*
 * Opens the given address in a new H5Loader through DispatcherHelper.SafeInvoke, and silently does
 * nothing when AppManager reports that setup did not succeed.
 */
using SeldaLor.Controls.Game;
using SeldaLor.Utilities;

namespace SeldaLor
{
    public sealed class H5GameLauncher
    {
        public static void Start(string uri)
        {
            if (!AppManager.SetupCompletedSuccessfully)
            {
                return;
            }

            DispatcherHelper.SafeInvoke(() =>
            {
                H5Loader h5Loader = new H5Loader();
                h5Loader.Show(uri);
            });
        }
    }
}
