/*
 * Colours a validation message gold when it equals the localized not-empty text, and red for any
 * other string or null. A non-string value makes the cast throw, and converting back is not
 * supported.
 */
using ResourcesLib.Properties;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JaltaRen.utils.value_converters
{
    class RedOrYellowForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var _val = (string)value;

            return _val == Resources.Lang_ValidateNotEmpty ? new SolidColorBrush(Colors.Gold) : new SolidColorBrush(Colors.Red);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
