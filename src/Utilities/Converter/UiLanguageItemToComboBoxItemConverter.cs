/*
 * A pass-through converter that binds a ComboBox selection to a UiLanguageItem source, narrowing
 * the selected value to that type when it flows back.
 */
using SeldaLor.Models;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Utilities.Converter
{
    /// <summary>
    /// UiLanguageItemToComboBoxItemConverter
    /// </summary>
    internal sealed class UiLanguageItemToComboBoxItemConverter : IValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public object Convert(object value, System.Type targetType, object parameter, string language)
        {
            // The forward direction hands the source object to the ComboBox unchanged, so its
            // selection can match an item in the list.
            return value;
        }

        /// <summary>
        /// 逆转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, string language)
        {
            // A value that is not a UiLanguageItem, or a null selection, becomes null, so the
            // bound language property must accept null.
            return value as UiLanguageItem;
        }
    }
}
