/*
 * A Xamarin.Forms binding converter that negates a bool in both directions, so two-way bindings
 * round-trip.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obroria.Utils.ValueConverters
{
    public class BoolInversionValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool. Null or any other type makes the cast throw.
            var bValue = (bool)value;
            return !bValue;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            var bValue = (bool)value;
            return !bValue;
        }
    }
}
