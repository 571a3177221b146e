// Stand-in for Syncfusion.SfChart.XForms: the series, their data settings and colours.
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartSeries : Element
    {
        public IEnumerable ItemsSource { get; set; }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }

        /// <summary>Y values given directly, one for each item.</summary>
        public IEnumerable YValues { get; set; }

        public Color Color { get; set; }

        public ChartColorModel ColorModel { get; set; }

        public bool EnableAnimation { get; set; }

        public bool EnableTooltip { get; set; }

        /// <summary>The index of the selected data point; -1 for none.</summary>
        public int SelectionIndex { get; set; } = -1;

        public bool CanAnimate => EnableAnimation;

        /// <summary>Replays the series' entrance; nothing is drawn here, so there is nothing to move.</summary>
        public void Animate(int duration, bool fromStart)
        {
        }
    }

    public class StackingColumnSeries : ChartSeries
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(StackingColumnSeries));

        /// <summary>The share of a category's width that a column takes, from 0 to 1.</summary>
        public double Width { get; set; } = 0.8;

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }

    public class SplineSeries : ChartSeries
    {
        public SplineType SplineType { get; set; }

        public double StrokeWidth { get; set; } = 1;
    }

    public enum SplineType
    {
        Natural,
        Monotonic
    }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }

        public List<Color> CustomBrushes { get; set; } = new List<Color>();

        public List<ChartGradientColor> CustomGradientColors { get; } = new List<ChartGradientColor>();
    }

    public enum ChartColorPalette
    {
        Metro,
        Custom
    }

    public class ChartGradientColor
    {
        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        public List<ChartGradientStop> GradientStops { get; } = new List<ChartGradientStop>();
    }

    public class ChartGradientStop
    {
        public double Offset { get; set; }

        public Color Color { get; set; }
    }
}
