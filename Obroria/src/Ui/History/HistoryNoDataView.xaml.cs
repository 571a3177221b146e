/*
 * A placeholder view for a history screen with no data. The IsAirHistory bindable property
 * switches its empty-chart illustration between an air-chart image and a standard chart image.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.History
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryNoDataView : ContentView
    {
        /// <summary>
        /// Defaults to false. The change callback runs only when the value actually changes, so the
        /// image set in XAML stays until IsAirHistory is set to true.
        /// </summary>
        public static readonly BindableProperty IsAirHistoryProperty = BindableProperty.Create(nameof(IsAirHistory), typeof(bool), typeof(HistoryNoDataView), false, propertyChanged: OnIsAirHistoryPropertyChanged);

        public bool IsAirHistory
        {
            get => (bool)GetValue(IsAirHistoryProperty);
            set => SetValue(IsAirHistoryProperty, value);
        }

        public HistoryNoDataView()
        {
            InitializeComponent();
        }

        static void OnIsAirHistoryPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is HistoryNoDataView view)
            {
                // EmptyChartImage comes from the XAML, which InitializeComponent has already
                // loaded by the time a bound value arrives.
                view.EmptyChartImage.Source = ImageSource.FromFile(((bool)newValue) ? "illustration_empty_air_chart": "illustration_empty_chart");
            }
        }
    }
}
