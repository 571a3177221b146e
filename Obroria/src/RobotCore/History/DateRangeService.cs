/*
 * Turns a chart mode (day, week, month, year) and a date into the bounds of the period shown,
 * moves those bounds one period back or forward, and builds the header text for the range.
 * FormatStartDate and FormatEndDate give plain DateTime bounds, and the Offset variants pass them
 * through ToLocalOffset to attach the machine's local UTC offset. Only the text methods use the
 * injected culture service, through DateUtils month-name lookups. Any mode not matched by a switch
 * is handled as a day.
 */
using System;
using Obroria.Internationalization;
using static Obroria.Models.HistoryСhart;
using Obroria.Utils;

namespace Obroria.RobotCore.History
{
    public class DateRangeService : IDateRangeService
    {
        /// <summary>
        /// Goes between the two halves of a week range, e.g. "&lt;month&gt; 3 - 9".
        /// </summary>
        private const string DateRangeDelimiter = " - ";
        private readonly ICultureService _cultureService;

        public DateRangeService( ICultureService cultureService )
        {
            _cultureService = cultureService;
        }

        public DateTimeOffset FormatStartDateOffset(ChartMode mode, DateTime date)
        {
            var startDateTime = FormatStartDate(mode, date);
            return ToLocalOffset(startDateTime);
        }

        public DateTimeOffset FormatEndDateOffset(ChartMode mode, DateTime date)
        {
            var endDateTime = FormatEndDate(mode, date);
            return ToLocalOffset(endDateTime);
        }

        public DateTime FormatStartDate(ChartMode mode, DateTime date)
        {
            switch (mode)
            {
                case ChartMode.DAY:
                    // Unmatched modes also fall through to the same midnight-of-day result.
                    return date.Date;
                case ChartMode.WEEK:
                    return DateUtils.GetStartOfWeek(date);
                case ChartMode.MONTH:
                    return DateUtils.GetStartOfMonth(date);
                case ChartMode.YEAR:
                    return DateUtils.GetStartOfYear(date);
            }
            return date.Date;
        }

        public DateTime FormatEndDate(ChartMode mode, DateTime date)
        {
            // The end is counted forward from the date passed in, not from the start of its
            // period, so a mid-month date gives an end a full month later. Subtracting one tick
            // makes the bound inclusive: MONTH with 1 Feb 2024 adds 29 days to reach 1 Mar and
            // returns 29 Feb 23:59:59.9999999.
            DateTime endDate;
            switch (mode)
            {
                case ChartMode.DAY:
                default:
                    endDate = date.AddDays(1);
                    break;
                case ChartMode.WEEK:
                    endDate = date.AddDays(7);
                    break;
                case ChartMode.MONTH:
                    var monthLenght = DateTime.DaysInMonth(date.Year, date.Month);
                    endDate = date.AddDays(monthLenght);
                    break;
                case ChartMode.YEAR:
                    endDate = date.AddMonths(12);
                    break;
            }

            return endDate.AddTicks(-1);
        }

        /// <summary>
        /// Keeps the same instant but expresses it in the local zone, using the offset in force at
        /// that instant, so daylight-saving changes are reflected. Unspecified or Local kinds are
        /// read as local time; a local time inside a skipped daylight-saving gap makes
        /// ConvertTimeToUtc throw.
        /// </summary>
        public DateTimeOffset ToLocalOffset(DateTime date)
        {
            DateTimeOffset utcTime = TimeZoneInfo.ConvertTimeToUtc(date);
            TimeZoneInfo timeZone = TimeZoneInfo.Local;
            TimeSpan offset = timeZone.GetUtcOffset(utcTime);
            return utcTime.ToOffset( offset );
        }

        /// <summary>
        /// Moves the date by exactly one period of the mode; month and year steps use calendar
        /// arithmetic, so 31 Jan plus one month gives 29 Feb in 2024.
        /// </summary>
        public DateTime GetNavigationStartDate( ChartMode mode, DateTime date, ChartDirection direction)
        {
            switch (mode)
            {
                case ChartMode.DAY:
                    return date.AddDays(direction == ChartDirection.NEXT ? 1 : -1);
                   
                case ChartMode.WEEK:
                    return date.AddDays(direction == ChartDirection.NEXT ? 7 : -7);
                   
                case ChartMode.MONTH:
                    return date.AddMonths(direction == ChartDirection.NEXT ? 1 : -1);

                case ChartMode.YEAR:
                    return date.AddYears(direction == ChartDirection.NEXT ? 1 : -1);
            }

            return date.AddDays(direction == ChartDirection.NEXT ? 1 : -1);
        }

        public string GetDateRangeText(ChartMode mode, DateTime startDate, DateTime endDate)
        {
            switch (mode)
            {
                case ChartMode.DAY:
                    return FormatMonthAndDayText(startDate);
                case ChartMode.WEEK:
                {
                    var result = FormatMonthAndDayText(startDate) + DateRangeDelimiter;
                    // Only the months are compared, so 3–9 Mar gives "<month> 3 - 9" while 30 Mar
                    // – 5 Apr repeats the month name before the end day.
                    return startDate.Month.Equals(endDate.Month) ?
                        result+ $"{endDate.Day}" :
                        result + FormatMonthAndDayText(endDate);
                }                    
                case ChartMode.MONTH:
                    return DateUtils.GetMonthName(_cultureService, startDate).ToUpper();
                case ChartMode.YEAR:
                    // Both years are shown even when they are the same.
                    return $"{startDate.Year} - {endDate.Year}";
            }

            return FormatMonthAndDayText(startDate);
        }

        private string FormatMonthAndDayText(DateTime date)
        {
            return $"{DateUtils.GetShortenedMonthName(_cultureService, date).ToUpper()} {date.Day}";
        }
    }
}
