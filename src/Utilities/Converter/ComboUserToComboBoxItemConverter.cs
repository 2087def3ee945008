/*
 * Passes a history item to a ComboBox binding unchanged and, on the way back, keeps the value only
 * when it is a UserHistoryItem.
 */
using SeldaLor.Models;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Utilities.Converter
{
    /// <summary>
    /// ComboUserToComboBoxItemConverter
    /// </summary>
    internal sealed class ComboUserToComboBoxItemConverter : IValueConverter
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
            // Returning the value as it is lets SelectedItem refer to the very object held by the
            // source.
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
            // The as cast turns any other type, and null, into null, so the source receives null
            // rather than an object of the wrong type.
            return value as UserHistoryItem;
        }
    }
}
