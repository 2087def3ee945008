/*
 * Lets one ComboBox show its items in two layouts: DropdownTemplate inside the open list and
 * CompactTemplate for the selected item shown in the closed box. Both templates are set from XAML
 * through the public properties.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities.Selector
{
    /// <summary>
    /// ComboBoxItemTemplateSelector 模板选择器
    /// </summary>
    internal sealed class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            // Items in the open list are hosted in a ComboBoxItem, while the selection box is not,
            // so a non-null GetParent result selects the list layout.
            if (VisualTreeHelper.GetParent<ComboBoxItem>(container) != null)
            {
                return DropdownTemplate;
            }

            return CompactTemplate;
        }

        /// <summary>
        /// 下拉模板
        /// </summary>
        public DataTemplate DropdownTemplate { get; set; }

        /// <summary>
        /// 紧凑模板
        /// </summary>
        public DataTemplate CompactTemplate { get; set; }
    }
}
