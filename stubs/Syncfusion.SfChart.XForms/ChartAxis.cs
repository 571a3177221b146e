// Stand-in for Syncfusion.SfChart.XForms: the chart axes with the settings the XAML and code give them.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Only holds the settings: nothing here reads them, so no range, label, tick or gridline
    /// follows from any of them, whereas Syncfusion's axes lay out and draw the chart from these
    /// values.
    /// </summary>
    public class ChartAxis : Element
    {
        public ChartAxisLabelStyle LabelStyle { get; set; }

        public ChartAxisTickStyle MajorTickStyle { get; set; }

        public ChartLineStyle AxisLineStyle { get; set; }

        public bool ShowMajorGridLines { get; set; } = true;

        public AxisLabelsIntersectAction LabelsIntersectAction { get; set; }

        public bool EnableAutoIntervalOnZooming { get; set; } = true;

        /// <summary>How much of the range shows at a time; null shows all of it.</summary>
        public double? AutoScrollingDelta { get; set; }

        public ChartAutoScrollingMode AutoScrollingMode { get; set; }

        /// <summary>Where the shown part starts, from 0 (the range's start) to 1.</summary>
        public double ZoomPosition { get; set; }

        public double PlotOffset { get; set; }

        public AxisElementPosition TickPosition { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public double Interval { get; set; } = double.NaN;
    }

    /// <summary>NaN leaves a value to be worked out from the data.</summary>
    public class NumericalAxis : ChartAxis
    {
        public double Interval { get; set; } = double.NaN;

        public double Minimum { get; set; } = double.NaN;

        public double Maximum { get; set; } = double.NaN;
    }

    public class DateTimeAxis : ChartAxis
    {
        public DateTimeIntervalType IntervalType { get; set; }

        public double Interval { get; set; } = double.NaN;

        public DateTimeRangePadding RangePadding { get; set; }

        public DateTime? Minimum { get; set; }

        public DateTime? Maximum { get; set; }
    }

    public class ChartLineStyle
    {
        public Color StrokeColor { get; set; }
    }

    public class ChartAxisTickStyle : ChartLineStyle
    {
    }

    public class ChartAxisLabelStyle
    {
        public string FontFamily { get; set; }

        public double FontSize { get; set; }

        public Color TextColor { get; set; }

        public string LabelFormat { get; set; }

        public ChartAxisLabelAlignment LabelAlignment { get; set; }

        public ChartAxisLabelAlignment WrappedLabelAlignment { get; set; }
    }

    public enum AxisLabelsIntersectAction
    {
        Hide,
        None
    }

    public enum ChartAutoScrollingMode
    {
        End,
        Start
    }

    public enum AxisElementPosition
    {
        Outside,
        Inside
    }

    public enum ChartAxisLabelAlignment
    {
        Center,
        Start,
        End
    }

    public enum DateTimeIntervalType
    {
        Auto,
        Hours,
        Days,
        Months
    }

    public enum DateTimeRangePadding
    {
        Auto,
        None,
        Round
    }
}
