/*
 * Maps a bool binding to Visibility, with optional inversion: any non-null ConverterParameter
 * flips the result, whatever its value. Values that are null or not bool count as false.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace SeldaLor.Utilities.Converter
{
    /// <summary>
    /// 布尔 To 可见性转换器
    /// </summary>
    internal sealed class BooleanToVisibilityConverter : IValueConverter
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
            // The parameter's content is never read, so even ConverterParameter=False inverts;
            // true gives Collapsed, and false or null gives Visible.
            if (parameter != null)
            {
                if (value is bool && (bool) value)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }

            // Without a parameter, only a boxed true yields Visible.
            if (value is bool && (bool) value)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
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
            // The incoming Visibility is ignored, so a two-way binding always writes true back to
            // its source.
            return true;
        }
    }
}
