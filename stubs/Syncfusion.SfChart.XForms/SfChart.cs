// Stand-in for Syncfusion.SfChart.XForms: a plain Forms view that holds the chart's axes, series and
// behaviors as the XAML and code set them; it draws nothing.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        public ChartAxis PrimaryAxis { get; set; }

        public ChartAxis SecondaryAxis { get; set; }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        public Thickness ChartPadding { get; set; }

        public PlatformType PlatformType { get; set; }
    }

    public enum PlatformType
    {
        XForms,
        UWP
    }

    public class ChartBehavior
    {
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnablePanning { get; set; }

        public bool EnableZooming { get; set; }
    }
}
