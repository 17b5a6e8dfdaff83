/*
 * Maps a bool to a text brush: true gives red at alpha 220 of 255, false gives plain green. A null
 * or non-bool value makes the cast throw, and converting back is not supported.
 */
using JaltaRen.Properties;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JaltaRen.utils.value_converters
{
    public class RedOrGreenForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var _val = (bool)value;

            return _val ? new SolidColorBrush(Color.FromArgb(220, 255, 0, 0)) : new SolidColorBrush(Colors.Green);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
