/*
 * Lets a ComboBox selection bind two-way to a CountryCode source: values passing forward are left
 * untouched, and values coming back are narrowed to CountryCode.
 */
using SeldaLor.Models;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Utilities.Converter
{
    /// <summary>
    /// CountryCodeToComboBoxItemConverter
    /// </summary>
    internal sealed class CountryCodeToComboBoxItemConverter : IValueConverter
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
            // No lookup or conversion takes place; the ComboBox receives the same object that the
            // source holds.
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
            // A selection that is not a CountryCode, or no selection at all, reaches the source
            // as null, so the source setter must accept null.
            return value as CountryCode;
        }
    }
}
