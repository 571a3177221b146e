using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obroria.Internationalization;

namespace Obroria.Utils
{
    /// <summary>
    /// Date helpers: period starts, Unix times, and names in the user's culture. Weeks start on
    /// Sunday.
    /// </summary>
    public static class DateUtils
    {
        private static CultureInfo Culture(ICultureService cultureService) => cultureService?.GetCultureInfo() ?? CultureInfo.CurrentCulture;

        public static DateTime GetStartOfWeek(DateTime date) => date.Date.AddDays(-(int)date.DayOfWeek);

        public static DateTimeOffset GetStartOfWeek(DateTimeOffset date) => new DateTimeOffset(date.Date, date.Offset).AddDays(-(int)date.DayOfWeek);

        public static DateTime GetStartOfMonth(DateTime date) => new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind);

        public static DateTimeOffset GetStartOfMonth(DateTimeOffset date) => new DateTimeOffset(date.Year, date.Month, 1, 0, 0, 0, date.Offset);

        public static DateTime GetStartOfYear(DateTime date) => new DateTime(date.Year, 1, 1, 0, 0, 0, date.Kind);

        public static DateTimeOffset GetStartOfYear(DateTimeOffset date) => new DateTimeOffset(date.Year, 1, 1, 0, 0, 0, date.Offset);

        /// <summary>
        /// The time as a whole number of seconds since the Unix epoch, the form the history routes
        /// take (an int, so it fits the int bounds of those calls). With toUniversal a local time
        /// is converted to UTC first; otherwise the time is taken as UTC.
        /// </summary>
        public static int ConvertDateTimeToMilliseconds(DateTime date, bool toUniversal)
            => (int)(toUniversal ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc)).Subtract(DateTime.UnixEpoch).TotalSeconds;

        /// <summary>
        /// Milliseconds since the Unix epoch, as the device's time formatting and the history
        /// routes take them; with toUniversal a local time is converted to UTC first. Null for an
        /// unset date.
        /// </summary>
        public static long? ConvertDateTimeToDeviceTimeFormat(DateTime date, bool toUniversal)
            => date == default ? (long?)null
                : (long)(toUniversal ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc)).Subtract(DateTime.UnixEpoch).TotalMilliseconds;

        /// <summary>
        /// Seconds (or, for values too large to be seconds, milliseconds) since the epoch, as local time.
        /// </summary>
        public static DateTime ConvertUnixTimeStamp(long timeStamp)
            => (timeStamp > 100000000000 ? DateTimeOffset.FromUnixTimeMilliseconds(timeStamp) : DateTimeOffset.FromUnixTimeSeconds(timeStamp)).LocalDateTime;

        public static long GetUnixTimeSeconds() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// Round-trip text of a UTC time, read back by ParseUtc.
        /// </summary>
        public static string Serialize(DateTime date) => date.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);

        public static DateTime ParseUtc(string text)
            => DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        public static string GetMonthName(this ICultureService cultureService, DateTime date) => date.ToString("MMMM", Culture(cultureService));

        public static string GetShortenedMonthName(this ICultureService cultureService, DateTime date) => date.ToString("MMM", Culture(cultureService));

        public static string GetShortenedMonthName(this ICultureService cultureService, DateTimeOffset date) => GetShortenedMonthName(cultureService, date.DateTime);

        /// <summary>
        /// The day as the culture writes a date (a history day's detail reads it back as its date).
        /// </summary>
        public static string GetFormattedDay(this ICultureService cultureService, DateTime date) => date.ToString("d", Culture(cultureService));

        public static string GetFormattedDayWithShortenedMonth(this ICultureService cultureService, DateTime date)
            => $"{GetShortenedMonthName(cultureService, date)} {date.Day.ToString(Culture(cultureService))}";

        /// <summary>
        /// Sunday first.
        /// </summary>
        public static string[] GetAbbreviatedDaysNames(this ICultureService cultureService) => Culture(cultureService).DateTimeFormat.AbbreviatedDayNames;

        /// <summary>
        /// The days are numbers, 0 for Sunday; the result lists their abbreviated names.
        /// </summary>
        public static string ConvertDaysToString(IEnumerable<string> daysOfWeek, ICultureService cultureService)
        {
            var names = GetAbbreviatedDaysNames(cultureService);
            return string.Join(", ", (daysOfWeek ?? Enumerable.Empty<string>()).Select(day => names[Convert.ToInt32(day) % 7]));
        }

        /// <summary>
        /// The short name of the day of the week, 0 for Sunday, from the app's strings.
        /// </summary>
        public static string GetShortDayOfWeekName(this IStringProvider stringProvider, int day)
            => stringProvider.GetString("day_short_" + ((DayOfWeek)(day % 7)).ToString().ToLowerInvariant());

        public static string GetFormattedTimeMilitary(TimeSpan time) => $"{time.Hours:00}:{time.Minutes:00}";

        public static string GetFormattedTimeMilitary(DateTime time) => time.ToString("HH:mm", CultureInfo.InvariantCulture);

        /// <summary>
        /// A time sent by the cloud, as local time; DateTime.MinValue when it can't be read.
        /// </summary>
        public static DateTime GetFormattedDateTime(string dateTime)
            => DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var parsed)
                ? parsed.ToLocalTime()
                : DateTime.MinValue;

        /// <summary>
        /// The culture's short date pattern, for example "M/d/yyyy".
        /// </summary>
        public static string GetDateShortFormatPattern(this CultureInfo culture)
            => (culture ?? CultureInfo.CurrentCulture).DateTimeFormat.ShortDatePattern;
    }
}
