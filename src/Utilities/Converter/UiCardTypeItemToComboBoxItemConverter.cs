/*
 * A pass-through converter for binding a ComboBox selection to a UiCardTypeItem, narrowing the
 * value on its way back to the source. Unlike the other combo converters here, it is not sealed.
 */
using Windows.UI.Xaml.Data;
using SeldaLor.Models;

namespace SeldaLor.Utilities.Converter
{
    /// <summary>
    /// UiCardTypeItemToComboBoxItemConverter
    /// </summary>
    internal class UiCardTypeItemToComboBoxItemConverter : IValueConverter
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
            // targetType, parameter and language are ignored; the value passes through as it is.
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
            // A value of any other type converts back to null instead of throwing, so a mismatched
            // selection clears the source.
            return value as UiCardTypeItem;
        }
    }
}
