/*
 * Looks up localized strings from the SeldaLor/Resources resource map through a single
 * ResourceLoader that is created on first use and then reused.
 */
using Windows.ApplicationModel.Resources;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 资源文件加载帮助类
    /// </summary>
    internal static class ResourceLoaderHelper
    {
        /// <summary>
        /// ResourceLoader
        /// </summary>
        private static ResourceLoader _loader;

        /// <summary>
        /// CurrentResourceLoader
        /// </summary>
        private static ResourceLoader CurrentResourceLoader => _loader ?? (_loader = ResourceLoader.GetForCurrentView("SeldaLor/Resources"));

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(string key)
        {
            // The first call must run where GetForCurrentView has a current view, such as the UI
            // thread; later calls reuse the cached loader.
            return CurrentResourceLoader.GetString(key);
        }
    }
}
