/*
 * Chooses a template for a login-option item from its IsMobileProvider flag: PathTemplate when the
 * flag is set, IconTemplate otherwise.
 */
using SeldaLor.Models;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities.Selector
{
    /// <summary>
    /// ThirdLoginDataTemplateSelector 模板选择器
    /// </summary>
    internal sealed class ThirdLoginDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override DataTemplate SelectTemplateCore(object item)
        {
            // This overload receives no container, so only the data decides; the direct cast
            // throws for an item that is not ThirdLoginInfo, and a null item throws as well.
            if (!((ThirdLoginInfo) item).IsMobileProvider)
            {
                return IconTemplate;
            }

            return PathTemplate;
        }

        /// <summary>
        /// 图标模板
        /// </summary>
        public DataTemplate IconTemplate { get; set; }

        /// <summary>
        /// 路径模板
        /// </summary>
        public DataTemplate PathTemplate { get; set; }
    }
}
