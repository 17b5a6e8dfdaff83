/*
 * Returns whether the bound value, read as integer text, is less than the integer in
 * ConverterParameter; 3 with parameter 5 gives true. Non-integer text throws FormatException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JaltaRen.utils.value_converters
{
    public class IsValueLessThanParameterConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (int.Parse(value.ToString()) < int.Parse(parameter.ToString()))
                return true;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }
    }
}
