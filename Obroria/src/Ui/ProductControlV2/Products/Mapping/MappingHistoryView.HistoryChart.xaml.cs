/*
 * Drives the chart half of the mapping history view by wiring reactive subscriptions in
 * OnFirstLoad to view-model properties. The subscriptions size the chart, restore its column
 * selection, fade the chart and its failure label in and out, fill the range description and
 * lifetime labels, and style the week, month and year buttons. Each subscription is added to
 * Disposables so it ends with the view. The month list template is built in code, and the
 * controller page getters return either a new details page or this view.
 */
using Obroria.Controls;
using Obroria.Ui.History;
using Obroria.Ui.Models;
using Obroria.Ui.ProductControlV2.Mapping;
using Obroria.Ui.ReactiveObjects;
using StructuredLogging;
using Syncfusion.SfChart.XForms;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics;
using D = System.Diagnostics.Debug;
using System.Reactive;
using IDisposable = System.IDisposable;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MappingHistoryView : ObroriaContentView<MappingHistoryViewModel>, IProductControllerPage
    {
        /// <summary>
        /// Everything pushed here resets the third column to "-". As a ReplaySubject, it also
        /// replays earlier values to subscribers that attach later.
        /// </summary>
        private readonly ReplaySubject<object> dateRangeSubject = new ReplaySubject<object>();

        public MappingHistoryView()
        {
            // Must run before the next line, because MonthsGridListView is a named element that
            // only exists once the XAML is loaded.
            this.InitializeComponent();
            MonthsGridListView.SetValue(GridViewList.ItemTemplateProperty, new DataTemplate(LoadMonthTemplate));
        }

        protected override void OnFirstLoad()
        {
            base.OnFirstLoad();

            // The chart's platform type is set to UWP only on that runtime and to XForms
            // everywhere else.
            HistoryChart.PlatformType = Device.RuntimePlatform.Equals(Device.UWP) ? PlatformType.UWP : PlatformType.XForms;

            // The errors target is read once, while this subscription is built, not each time a
            // new view model arrives.
            this.WhenAnyValue(r => r.ViewModel).WhereNotNull().LogErrors(ViewModel?.Errors).Subscribe();

            // Chart height follows the scroller height, throttled by 5 ms on the main thread. It
            // takes 160 off the height with a floor of 350: a height of 800 gives 640, and a
            // height of 400 gives 240, raised to 350.
            historyScroller
                .WhenAnyValue(scrollView => scrollView.Height)
                .Throttle(TimeSpan.FromMilliseconds(5), RxApp.MainThreadScheduler)
                .Select((height) => (Math.Max(height - 160, 350)))
                .BindTo(HistoryChart, chart => chart.HeightRequest).DisposeWith(Disposables);

            // When Histories changes, the series selection is copied from the first chart source
            // item, but only if that item is a ReactiveHistory. An empty source leaves the
            // selection as it was.
            this.WhenAnyValue(po => po.ViewModel.Histories).Subscribe(h =>
            {
                if (ViewModel.HistoryChartSource.Any() &&
                    (ViewModel.HistoryChartSource[0] is ReactiveHistory rh))
                {
                    ProductHistoryColumnSeries.SelectionIndex = rh.SelectionIndex;
                }
            }).DisposeWith(Disposables);

            // A new range or a refresh hides both labels. The date range label reappears when
            // ProductHistoryRangeText emits again.
            Observable.Merge(
                    this.WhenAnyValue(r => r.ViewModel.HistoryRange).Select(x => x), 
                    RefreshObserver.Select(x => x)
                )
                .Subscribe(x =>
                {
                    HistoryChartFailedToLoadLabel.IsVisible = false;
                    CurrentDateRangeLabel.IsVisible = false;
                }
            ).DisposeWith(Disposables);

            // Only a true timeout passes. It is cast to object so it can merge with the field
            // stream, which has the same element type.
            Observable.Merge(
                    this.WhenAnyValue(r => r.ViewModel.ChartLoadDidTimeout).Where(t => t).Select(t => (object)t), 
                    this.WhenAnyValue(r => r.dateRangeSubject)
                )
                .Subscribe(async x =>
                {
                    // The chart fade is not awaited, so it runs alongside the label fade-in.
                    HistoryChartContainer.FadeTo(0);

                    await HistoryChartFailedToLoadLabel.FadeTo(1);
                }
            ).DisposeWith(Disposables);

            // WhenAnyValue emits the current value first, so a view model that is already idle
            // fades the chart in 50 ms after load, on the main thread.
            this.WhenAnyValue(r => r.ViewModel.IsBusy)
                .Where(b => b == false)
                .Delay(TimeSpan.FromMilliseconds(50), RxApp.MainThreadScheduler)
                .Subscribe(_ =>
                {
                    HistoryChartContainer.FadeTo(1);
                }
            ).DisposeWith(Disposables);

            this.dateRangeSubject.Subscribe(_ => ColumnThreeValue.Text = "-").DisposeWith(Disposables);

            // Week, Month and Year give "Last Week" and similar, and also fetch the product. Any
            // other text shows the alert-based description. Each matching text adds another
            // product subscription to Disposables.
            this.WhenAnyValue(r => r.ViewModel.ChartRangeText).Subscribe(text => {
                if(text == "Week" || text == "Month" || text == "Year")
                {
                    ColumnThreeDescription.Text = $"Last {text}";
                    this.ViewModel.GetProduct().Subscribe(product =>
                    {
                        // The divisor treats CleaningRunTime as seconds. For example, 5400 / 3600
                        // formats with "f1" as "1.5".
                        const int HOUR = 3600;

                        var resetTimeLabels = HistoryViewSeparateColumnsResetTimeLabelsToLifetime.ForOtherLifetimeHistoryKinds(
                            product.IsRaven366fProduct,
                            product.IsInspireE7000Product
                        );

                        // The lifetime duration is written only when the helper returns false;
                        // otherwise the label keeps its current text.
                        if(!resetTimeLabels)
                        {
                            LifeTimeHistoryDuration.Text = $"{((float)product.CleaningRunTime / HOUR).ToString("f1")}";
                        }
                    }).DisposeWith(Disposables); 
                }
                else
                {
                    ColumnThreeDescription.Text = "Since last alert";
                }
            }).DisposeWith(Disposables);

            // A change to any of the three range flags recomputes the states of all three buttons.
            Observable.Merge(
                    this.WhenAnyValue(r => r.ViewModel.ChartRangeMonth).Select(x => x), 
                    this.WhenAnyValue(r => r.ViewModel.ChartRangeYear).Select(x => x), 
                    this.WhenAnyValue(r => r.ViewModel.ChartRangeWeek).Select(x => x)
                    )
                .Subscribe(_ =>
                {
                    UpdateRangeButtonStates();
                }
            ).DisposeWith(Disposables);

            Observable.Merge(
                    this.WhenAnyValue(r => r.ViewModel.ProductHistoryRangeText)
                )
                .Subscribe(text =>
                {
                    CurrentDateRangeLabel.Text = text;
                    // Longer texts get a smaller font: a 25-character range shows at 12, and one
                    // of 24 characters or fewer shows at 14.
                    CurrentDateRangeLabel.FontSize = text.Length > 24 ? 12 : 14;
                    CurrentDateRangeLabel.IsVisible = true;
                }
            ).DisposeWith(Disposables);

            this.WhenAnyValue(po => po.ViewModel.Histories).Subscribe(h =>
            {
                if (ViewModel.HistoryChartSource.Any() &&
                    (ViewModel.HistoryChartSource[0] is ReactiveHistory rh))
                {
                    ProductHistoryColumnSeries.SelectionIndex = rh.SelectionIndex;
                }
            }).DisposeWith(Disposables);

            Observable.Merge(
                    this.WhenAnyValue(r => r.ViewModel.ChartRangeMonth).Select(x => x), 
                    this.WhenAnyValue(r => r.ViewModel.ChartRangeYear).Select(x => x), 
                    this.WhenAnyValue(r => r.ViewModel.ChartRangeWeek).Select(x => x)
                    )
                .Subscribe(_ =>
                {
                    UpdateRangeButtonStates();
                }
            ).DisposeWith(Disposables);
        }

        /// <summary>
        /// The base disposal runs before the trace message.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            StructuredLogger.Trace("Disposing of mapping history view");
        }

        /// <summary>
        /// Each call creates a new details page, bound to the view model nested in the view model's
        /// ProductDetailsPageMapping.
        /// </summary>
        public IViewObject GetProductDetailsPage()
        {
            return (new ProductDetailsPageMapping {
                BindingContext = ViewModel.ProductDetailsPageMapping.ViewModel
            });
        }

        /// <summary>
        /// The service, support and error help getters all return this same view instead of a
        /// separate page.
        /// </summary>
        public IViewObject GetServicePage()
        {
            return this;
        }

        public IViewObject GetSupportPage()
        {
            return this;
        }

        public IViewObject GetErrorHelpPage()
        {
            return this;
        }

        /// <summary>
        /// Builds one month entry. Its bindings resolve against each item's BindingContext, so
        /// items must expose Month, ExpandCommand, Expanded and CleanDates; nameof only supplies
        /// those names as strings.
        /// </summary>
        View LoadMonthTemplate()
        {
            var monthLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)Application.Current.Resources["Callout_White"]
            };
            monthLabel.SetBinding(Label.TextProperty, nameof(ProductHistoryMonth.Month));

            // Tapping the month header runs the item's ExpandCommand.
            var expandTapped = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            expandTapped.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductHistoryMonth.ExpandCommand));

            var monthHeader = new StackLayout
            {
                Padding = new Thickness(20, 8),
                BackgroundColor = ObroriaColor.HistoryListHeaderColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            monthHeader.GestureRecognizers.Add(expandTapped);
            monthHeader.Children.Add(monthLabel);

            var daysGridListView = new GridViewList
            {
                StyleId = "DaysGridListView",
                AutomationId = "DaysGridListView",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            // The day list shows only while the month's Expanded value is true, and it lists that
            // month's CleanDates through LoadDayTemplate.
            daysGridListView.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductHistoryMonth.Expanded));
            daysGridListView.SetBinding(GridViewList.ItemsSourceProperty, nameof(ProductHistoryMonth.CleanDates));
            daysGridListView.SetValue(Grid.RowSpacingProperty, 0d);
            daysGridListView.SetValue(GridViewList.StrideProperty, 1);
            daysGridListView.SetValue(GridViewList.ItemTemplateProperty, new DataTemplate(LoadDayTemplate));

            var monthContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            monthContainer.Children.Add(monthHeader);
            monthContainer.Children.Add(daysGridListView);

            return monthContainer;
        }

        /// <summary>
        /// The selected range button is shown at opacity 1 and disabled, and the others are shown
        /// at 0.4 and enabled. If ChartRangeWeek is true and the other two flags are false, Week
        /// gets 1 and is disabled, while Month and Year get 0.4 and stay enabled.
        /// </summary>
        void UpdateRangeButtonStates()
        {
            float boolToOpacity (bool boolVal) => boolVal == true ? 1 : 0.4f;
            // Opacity is a double, so the float from boolToOpacity is widened before it is bound.
            double floatToDouble (float opacity) => opacity;
            
            var weekOpacity = ViewModel.WhenAnyValue(r => r.ChartRangeWeek).Select(boolToOpacity).Select(floatToDouble);
            var monthOpacity = ViewModel.WhenAnyValue(r => r.ChartRangeMonth).Select(boolToOpacity).Select(floatToDouble);
            var yearOpacity = ViewModel.WhenAnyValue(r => r.ChartRangeYear).Select(boolToOpacity).Select(floatToDouble);
            
            bool invertBool (bool boolVal) => !boolVal;
            
            var weekEnabled = ViewModel.WhenAnyValue(r => r.ChartRangeWeek).Select(invertBool);
            var monthEnabled = ViewModel.WhenAnyValue(r => r.ChartRangeMonth).Select(invertBool);
            var yearEnabled = ViewModel.WhenAnyValue(r => r.ChartRangeYear).Select(invertBool);
            
            WeekButton.BindTo(weekOpacity, l => l.Opacity).DisposeWith(Disposables);
            WeekButton.BindTo(weekEnabled, l => l.IsEnabled).DisposeWith(Disposables);
            
            MonthButton.BindTo(monthOpacity, l => l.Opacity).DisposeWith(Disposables);
            MonthButton.BindTo(monthEnabled, l => l.IsEnabled).DisposeWith(Disposables);
            
            YearButton.BindTo(yearOpacity, l => l.Opacity).DisposeWith(Disposables);
            YearButton.BindTo(yearEnabled, l => l.IsEnabled).DisposeWith(Disposables);
        }
    }
}
