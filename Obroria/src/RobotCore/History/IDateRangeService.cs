/*
 * Computes chart start and end dates for a ChartMode as DateTime or DateTimeOffset. It also
 * provides navigation start dates for a ChartDirection, a date range label and conversion to a
 * local offset.
 */
using System;
using static Obroria.Models.HistoryСhart;

namespace Obroria.RobotCore.History
{
    public interface IDateRangeService
    {
        DateTimeOffset FormatStartDateOffset(ChartMode mode, DateTime date);

        DateTimeOffset FormatEndDateOffset(ChartMode mode, DateTime date);

        DateTime FormatEndDate(ChartMode mode, DateTime date);

        DateTime FormatStartDate(ChartMode mode, DateTime date);

        DateTime GetNavigationStartDate(ChartMode mode, DateTime date, ChartDirection direction);

        string GetDateRangeText(ChartMode mode, DateTime startDate, DateTime endDate);

        DateTimeOffset ToLocalOffset(DateTime date);
    }
}
