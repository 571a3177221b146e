using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obroria.Utils.ValueConverters
{
    /// <summary>
    /// The warning icon shows beside a network whose security the robot cannot join (WEP_PSK or UNKNOWN).
    /// </summary>
    public class NetworkSecurityStringToWarningIconIsVisibleConverter : IValueConverter
    {
        public static bool IsUnsupported(object security) => string.Equals(security as string, "WEP_PSK") || string.Equals(security as string, "UNKNOWN");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsUnsupported(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A network whose security the robot cannot join is listed dimmed.
    /// </summary>
    public class NetworkSecurityStringToTextOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            NetworkSecurityStringToWarningIconIsVisibleConverter.IsUnsupported(value) ? 0.5 : 1.0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
