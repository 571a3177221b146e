using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obroria.Utils.ValueConverters
{
    /// <summary>
    /// True for a string with content, false for null or empty.
    /// </summary>
    public class StringNullOrEmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
