/*
 * Base for page view models: adds change notification through NotifyBase, supplies empty load,
 * unload and cleanup hooks for pages to override, and forces a full garbage collection each time
 * its page is navigated to or away from.
 */
using SeldaLor.Models.Core;
using System;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.ViewModels.Core
{
    /// <summary>
    /// 基本视图模型类。
    /// </summary>
    class BaseViewModel : NotifyBase, INavigationAware
    {
        /// <summary>
        /// 页面被导航到时触发。
        /// </summary>
        public virtual void OnNavigatedTo(NavigationMode e, object param, Type sourcePageType)
        {
            // Overrides that skip the base call also skip this collection.
            GC.Collect();
        }
        /// <summary>
        /// 页面被导航走时触发。
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationMode e, object param, Type sourcePageType)
        {
            GC.Collect();
        }
        /// <summary>
        /// 页面载入时触发。
        /// </summary>
        public virtual void OnLoaded() { }

        /// <summary>
        /// 页面关闭时触发。
        /// </summary>
        public virtual void OnUnloaded() { }

        /// <summary>
        /// 页面释放时被调用，用于释放页面占用的资源。
        /// </summary>
        public virtual void OnCleanUp() { }
    }
}
