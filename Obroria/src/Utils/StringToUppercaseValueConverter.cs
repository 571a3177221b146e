/*
 * Binding converter that uppercases string values in both directions with the current culture's
 * casing; the value is expected to be a non-null string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obroria.Utils
{
    public class StringToUppercaseValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = (string)value;
            return str.ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = (string)value;
            return str.ToUpper();
        }
    }
}
