/*
 * Chooses between two templates for country-code entries: OptionTemplate for items rendered inside
 * a ComboBoxItem, and SelectedTemplate for every other case, such as the selection shown in a
 * closed ComboBox.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities.Selector
{
    /// <summary>
    /// CountryCodeItemTemplateSelector 模板选择器
    /// </summary>
    internal sealed class CountryCodeItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            // The item is never inspected; the choice rests only on the container, so any item
            // type works here.
            if (VisualTreeHelper.GetParent<ComboBoxItem>(container) != null)
            {
                return OptionTemplate;
            }
            return SelectedTemplate;
        }

        /// <summary>
        /// 选项模板
        /// </summary>
        public DataTemplate OptionTemplate { get; set; }
        
        /// <summary>
        /// 被选择模板
        /// </summary>
        public DataTemplate SelectedTemplate { get; set; }
    }
}
