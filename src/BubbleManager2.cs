/*
 * Shows a floating bubble popup and a separate content popup, each kept in a static field so that
 * repeated calls reopen the same instance instead of building a new one. ShowBubble checks the
 * device family, then the debug flag, then sign-in before it opens the bubble, and it
 * authenticates first when needed. ShowButtonContent checks only sign-in. Three static events
 * carry reward, password and open/close notifications, which the Fire methods raise with a null
 * sender.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.System.Profile;
using Windows.Services.Store;

using SeldaLor.Services;
using SeldaLor.Services.Core.Common;
using System.Diagnostics;
using SeldaLor.Utilities;
using SeldaLor.Controls.Bubble;

namespace SeldaLor
{
    public sealed class BubbleManager2
    {
        public static event EventHandler<string> BubbleIntegralWallRewardsChanged;
        public static event EventHandler<string> BubbleIntegralWallFirePwChangeEvents;
        public static event EventHandler<bool> BubbleOpenCloseEvent;
        /// <summary>
        /// Returns void rather than a Task, so callers cannot await it or see the sign-in outcome.
        /// It does nothing when any check fails, including a failed authentication.
        /// </summary>
        public static async void ShowBubble()
        {
            // Mobile -> exit.
            if (!AnalyticsInfo.VersionInfo.DeviceFamily.Contains("Windows.Mobile"))
            {
                // Hidden -> exit.
                if (AppManager.AppInfo != null && AppManager.AppInfo.Debug.Contains("OpenCsd"))
                {
                    // AuthCheck.
                    if (!AuthenticationManager2.IsSignedIn)
                    {
                        // The bubble is shown only when ReturnValue is true. A false result leaves
                        // it closed, with no retry.
                        if ((await AuthenticationManager2.AuthenticateAsync()).ReturnValue)
                        {
                            DispatcherHelper.SafeInvoke(() =>
                            {
                                // Reuses the popup created by an earlier call, so once the field
                                // is set this path never builds a second instance.
                                if (_bubblePopup != null)
                                {
                                    _bubblePopup.IsOpen = true;
                                    return;
                                }
                                _bubblePopup = new SeldaLor.Controls.Bubble.Bubble { IsOpen = true };
                            });
                        }
                    }
                    else
                    {
                        DispatcherHelper.SafeInvoke(() =>
                        {
                            if (_bubblePopup != null)
                            {
                                _bubblePopup.IsOpen = true;
                                return;
                            }
                            _bubblePopup = new SeldaLor.Controls.Bubble.Bubble { IsOpen = true };
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Both fields start null and are set on first show. Nothing here clears them, so later
        /// calls only set IsOpen again.
        /// </summary>
        static SeldaLor.Controls.Bubble.Bubble _bubblePopup;
        static SeldaLor.Controls.Bubble.BubbleContent _bubbleContentPopup;
        internal static void ShowButtonContent()
        {
            // Unlike ShowBubble, this makes no device-family or debug check and attempts no
            // sign-in, so a signed-out player gets nothing.
            if (!AuthenticationManager2.IsSignedIn)
                return;

            DispatcherHelper.SafeInvoke(() =>
            {
                if (_bubbleContentPopup != null)
                {
                    _bubbleContentPopup.IsOpen = true;
                    return;
                }
                _bubbleContentPopup = new BubbleContent
                {
                    IsOpen = true
                };
            });
        }

        /// <summary>
        /// Raises BubbleIntegralWallRewardsChanged with a null sender, because the events are
        /// static, so handlers get only param.
        /// </summary>
        internal static void FireInstallChangeEvent(String param)
        {
            if (BubbleIntegralWallRewardsChanged != null)
                BubbleIntegralWallRewardsChanged(null, param);
        }

        internal static void FirePwChangeEvent(String param)
        {
            if (BubbleIntegralWallFirePwChangeEvents != null)
                BubbleIntegralWallFirePwChangeEvents(null, param);
        }
        internal static void FireBubbleOpenCloseEvent(bool param)
        {
            if (BubbleOpenCloseEvent != null)
                BubbleOpenCloseEvent(null, param);
        }
    }
}
