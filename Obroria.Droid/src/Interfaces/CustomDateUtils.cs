/*
 * Picks a .NET time pattern that matches the device's 12/24-hour setting, e.g. the same time
 * renders as 14:05 with "HH:mm" or 2:05 PM with "h:mm tt".
 */
using Android.Text.Format;
using Obroria.Utils;
using Application = Android.App.Application;

namespace Obroria.Droid.Interfaces
{
    public class CustomDateUtils : DateUtilsInterface
    {
        public string GetDeviceTimeFormat()
        {
            string twentyFourHourFormat = "HH:mm";
            string twelveHourFormat = "h:mm tt";
            return DateFormat.Is24HourFormat(Application.Context)
                ? twentyFourHourFormat
                : twelveHourFormat;
        }
    }
}
