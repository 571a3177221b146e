/*
 * Exposes Java's time-zone IDs and the phone's default zone, and formats a time in the device's
 * 12/24-hour style.
 */
using System;
using Android.Text.Format;
using Obroria.Utils;
using Java.Text;
using Java.Util;
using Application = Android.App.Application;

namespace Obroria.Droid.Utils
{
    public class TimezoneService : ITimezoneService
    {
        #region public methods
        public string[] GetTimezoneList()
        {
            return Java.Util.TimeZone.GetAvailableIDs();
        }

        public string GetTimezoneOfPhone()
        {
            return Java.Util.TimeZone.Default.ID;
        }

        public string ConvertToDeviceTimeFormat(DateTime inputDateTime)
        {
            // GetTimeFormat returns a java.text.DateFormat that follows the device's 12/24-hour
            // setting.
            var is24HourFormat = Android.Text.Format.DateFormat.GetTimeFormat(Application.Context);
            var deviceDateTime = Obroria.Utils.DateUtils.ConvertDateTimeToDeviceTimeFormat(inputDateTime, true);
            // Date reads the value as milliseconds since the Unix epoch. A null from the
            // conversion yields an empty string.
            return deviceDateTime != null
                ? is24HourFormat.Format(new Date(deviceDateTime.Value))
                : string.Empty;
        }
        #endregion
    }
}
