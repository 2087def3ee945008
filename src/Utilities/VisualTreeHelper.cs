/*
 * Finds the element that holds the current window's visible content, unwrapping one level of
 * ContentControl or UserControl and, inside a ContentControl, a Page as well. Returns null when
 * there is no current window or when the window content is of any other type.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// VisualTree 帮助器
    /// </summary>
    internal static class VisualTreeHelper
    {
        /// <summary>
        /// 获取 Root Visual
        /// </summary>
        /// <returns></returns>
        public static FrameworkElement GetRoot()
        {
            FrameworkElement root = null;

            // Window.Current is null on threads without a window, such as background threads.
            if (Window.Current != null)
            {
                switch (Window.Current.Content)
                {
                    // A Frame is a ContentControl and lands here; UserControl derives from
                    // Control, not ContentControl, so it falls to the next case.
                    case ContentControl contentControl:
                    {
                        // For a Page, the page's own Content is returned rather than the page
                        // itself.
                        if (contentControl.Content is Page page)
                        {
                            root = page.Content as FrameworkElement;
                        }
                        else
                        {
                            root = contentControl.Content as FrameworkElement;
                        }
                        break;
                    }
                    case UserControl userControl:
                    {
                        root = userControl.Content as FrameworkElement;
                        break;
                    }
                }
            }

            return root;
        }

        /// <summary>
        /// Walks up the visual tree from the given element, itself included, and returns the first
        /// element of type T, or null when there is none.
        /// </summary>
        public static T GetParent<T>(object element) where T : DependencyObject
        {
            var current = element as DependencyObject;
            while (current != null && !(current is T))
            {
                current = Windows.UI.Xaml.Media.VisualTreeHelper.GetParent(current);
            }
            return current as T;
        }
    }
}
