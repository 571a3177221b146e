using System;
using System.Linq;
using System.Threading.Tasks;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Ui;
using Obroria.Utils;
using Obroria.ViewModels;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XForms = Xamarin.Forms;

namespace Obroria.Views
{
    public partial class ProductControlHistoryView : ObroriaContentView<ProductControlHistoryViewModel>
    {
        TapGestureRecognizer WeekTapped;
        Label WeekButton;
        TapGestureRecognizer MonthTapped;
        Label MonthButton;
        TapGestureRecognizer YearTapped;
        Label YearButton;
        Label CurrentDateRangeLabel;
        Label PrimaryYAxisLabel;
        Ui.History.HistoryNoDataView HistoryNoDataView;
        CategoryAxis ChartXAxis;
        NumericalAxis ChartYAxis;
        StackingColumnSeries ProductHistoryColumnSeries;
        StackingColumnSeries ProductHistoryBackgroundColumnSeries;
        SfChart HistoryChart;
        StackLayout HistoryChartContainer;
        Label HistoryChartFailedToLoadLabel;
        Image ColumnOneIcon;
        Label ColumnOneValue;
        Label ColumnOneDescription;
        Image ColumnTwoIcon;
        Label ColumnTwoValue;
        Label ColumnTwoDescription;
        Image ColumnThreeIcon;
        Label ColumnThreeValue;
        Label ColumnThreeDescription;
        GridViewList MonthsGridListView;
        Label LifeTimeHistoryDuration;
        Label LifeTimeHistoryDistance;
        Label LifeTimeHistoryCleans;
        Button backDate;
        Button nextDate;
        ScrollView historyScroller;
        double _lastScrollViewHeight;
        double _lastScrollPosY;

        public static readonly BindableProperty ViewAppearingProperty = BindableProperty.Create(nameof(ViewAppearing), typeof(bool), typeof(ProductControlHistoryView), false, BindingMode.TwoWay);

        public bool ViewAppearing
        {
            get => (bool)GetValue(ViewAppearingProperty);
            set => SetValue(ViewAppearingProperty, value);
        }

        private void InitializeComponent()
        {
            WeekTapped = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            WeekButton = new Label
            {
                AutomationId = "WeekButton",
                FontSize = 14,
                Style = GetStaticResource<Style>("Subhead_White"),
                Text = Translate("history_chart_week_mode_button_text")
            };
            WeekButton.GestureRecognizers.Add(WeekTapped);

            MonthTapped = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            MonthButton = new Label
            {
                AutomationId = "MonthButton",
                FontSize = 14,
                Style = GetStaticResource<Style>("Subhead_White"),
                Text = Translate("history_chart_month_mode_button_text")
            };
            MonthButton.GestureRecognizers.Add(MonthTapped);

            YearTapped = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            YearButton = new Label
            {
                AutomationId = "YearButton",
                FontSize = 14,
                Style = GetStaticResource<Style>("Subhead_White"),
                Text = Translate("history_chart_year_mode_button_text")
            };
            YearButton.GestureRecognizers.Add(YearTapped);

            var modeSelector = new Frame
            {
                Margin = new Thickness(0, 0, 0, 20),
                Padding = new Thickness(15, 2),
                BackgroundColor = ObroriaColor.DropdownBackColor,
                CornerRadius = 10,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 15,
                    Children = { WeekButton, MonthButton, YearButton }
                }
            };

            backDate = new Button
            {
                AutomationId = "backDate",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Image = "icon_navigation_back",
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 35
            };

            CurrentDateRangeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                Style = GetStaticResource<Style>("Text_Subhead"),
                TextColor = ObroriaColor.InactiveWhite,
                VerticalTextAlignment = TextAlignment.Center
            };

            nextDate = new Button
            {
                AutomationId = "nextDate",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Image = "icon_navigation_back.png",
                RotationY = 180,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 35
            };

            var dateNavigation = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 15),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { backDate, CurrentDateRangeLabel, nextDate }
            };

            PrimaryYAxisLabel = new Label
            {
                Margin = new Thickness(12, 0, 0, 10),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetStaticResource<Style>("Subhead"),
                Text = Translate("history_chart_y_axis_title"),
                TextColor = ObroriaColor.InactiveWhite
            };

            HistoryNoDataView = new Ui.History.HistoryNoDataView
            {
                HeightRequest = 208,
                IsVisible = false
            };
            Grid.SetRow(HistoryNoDataView, 0);

            ChartXAxis = new CategoryAxis
            {
                EnableAutoIntervalOnZooming = false,
                LabelsIntersectAction = AxisLabelsIntersectAction.None,
                ShowMajorGridLines = false,
                LabelStyle = new ChartAxisLabelStyle
                {
                    FontFamily = GetStaticResource<string>("Font_Montserrat_SemiBold"),
                    FontSize = 9,
                    TextColor = Color.White
                },
                MajorTickStyle = new ChartAxisTickStyle { StrokeColor = Color.Transparent },
                AxisLineStyle = new ChartLineStyle { StrokeColor = Color.Transparent }
            };

            ChartYAxis = new NumericalAxis
            {
                EnableAutoIntervalOnZooming = false,
                Minimum = 0,
                ShowMajorGridLines = false,
                LabelStyle = new ChartAxisLabelStyle
                {
                    FontFamily = GetStaticResource<string>("Font_Montserrat_SemiBold"),
                    FontSize = 9,
                    TextColor = Color.White
                },
                MajorTickStyle = new ChartAxisTickStyle { StrokeColor = Color.Transparent },
                AxisLineStyle = new ChartLineStyle { StrokeColor = Color.Transparent }
            };

            var columnGradient = new ChartGradientColor
            {
                StartPoint = new Point(0.5, 1),
                EndPoint = new Point(0.5, 0)
            };
            columnGradient.GradientStops.Add(new ChartGradientStop { Offset = 0, Color = ObroriaColor.Cyan });
            columnGradient.GradientStops.Add(new ChartGradientStop { Offset = 1, Color = ObroriaColor.LightBlue });

            var columnColorModel = new ChartColorModel { Palette = ChartColorPalette.Custom };
            columnColorModel.CustomGradientColors.Add(columnGradient);

            ProductHistoryColumnSeries = new StackingColumnSeries
            {
                Width = 0.25,
                EnableAnimation = true,
                XBindingPath = "Day",
                YBindingPath = "Height",
                ColorModel = columnColorModel
            };
            ProductHistoryColumnSeries.SetValue(StackingColumnSeries.CornerRadiusProperty, new CornerRadiusTypeConverter().ConvertFromInvariantString("3"));

            ProductHistoryBackgroundColumnSeries = new StackingColumnSeries
            {
                Width = 0.25,
                EnableAnimation = true,
                XBindingPath = "Day",
                YBindingPath = "MaxHeight",
                Color = ObroriaColor.DropdownBackColor
            };
            ProductHistoryBackgroundColumnSeries.SetValue(StackingColumnSeries.CornerRadiusProperty, new CornerRadiusTypeConverter().ConvertFromInvariantString("3"));

            HistoryChart = new SfChart
            {
                Margin = new Thickness(5, 0),
                AutomationId = "HistoryChart",
                BackgroundColor = Color.Transparent,
                HeightRequest = 175,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                PrimaryAxis = ChartXAxis,
                SecondaryAxis = ChartYAxis
            };
            HistoryChart.Series.Add(ProductHistoryColumnSeries);
            HistoryChart.Series.Add(ProductHistoryBackgroundColumnSeries);

            var chartGrid = new Grid();
            chartGrid.RowDefinitions.Add(new RowDefinition());
            chartGrid.Children.Add(HistoryNoDataView);
            chartGrid.Children.Add(HistoryChart);

            HistoryChartContainer = new StackLayout
            {
                Children = { dateNavigation, PrimaryYAxisLabel, chartGrid }
            };

            HistoryChartFailedToLoadLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false,
                Style = GetStaticResource<Style>("Link_H4_Header_White"),
                Text = Translate("history_chart_retrieval_error_desc"),
                VerticalTextAlignment = TextAlignment.Center
            };

            var chartLayout = new RelativeLayout();
            chartLayout.Children.Add(
                HistoryChartFailedToLoadLabel,
                widthConstraint: Constraint.RelativeToView(HistoryChartContainer, (parent, view) => view.Width),
                heightConstraint: Constraint.RelativeToView(HistoryChartContainer, (parent, view) => view.Height));
            ((System.Collections.Generic.ICollection<View>)chartLayout.Children).Add(HistoryChartContainer);

            Frame CreateSectionSeparator() => new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = ObroriaColor.SectionSeparatorBackgroundColor,
                BorderColor = ObroriaColor.LoadingSpinnerBackgroundColor,
                CornerRadius = 0,
                HasShadow = false,
                HeightRequest = 6,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.5
            };

            Image CreateColumnIcon() => new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center
            };

            Label CreateColumnValue(string automationId) => new Label
            {
                AutomationId = automationId,
                Style = GetStaticResource<Style>("Link_H2_Header_White_Bold")
            };

            Label CreateColumnDescription() => new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = GetStaticResource<Style>("Footnote_Inactive")
            };

            StackLayout CreateColumn(int column, Image icon, Label value, Label description)
            {
                var columnLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Children =
                    {
                        icon,
                        new StackLayout
                        {
                            Spacing = 0,
                            Children = { value, description }
                        }
                    }
                };
                Grid.SetColumn(columnLayout, column);
                return columnLayout;
            }

            ColumnOneIcon = CreateColumnIcon();
            ColumnOneValue = CreateColumnValue("ColumnOneValue");
            ColumnOneDescription = CreateColumnDescription();
            ColumnTwoIcon = CreateColumnIcon();
            ColumnTwoValue = CreateColumnValue("ColumnTwoValue");
            ColumnTwoDescription = CreateColumnDescription();
            ColumnThreeIcon = CreateColumnIcon();
            ColumnThreeValue = CreateColumnValue("ColumnThreeValue");
            ColumnThreeDescription = CreateColumnDescription();

            var columnsGrid = new Grid
            {
                Margin = new Thickness(15, 10, 15, 14),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            columnsGrid.Children.Add(CreateColumn(0, ColumnOneIcon, ColumnOneValue, ColumnOneDescription));
            columnsGrid.Children.Add(CreateColumn(1, ColumnTwoIcon, ColumnTwoValue, ColumnTwoDescription));
            columnsGrid.Children.Add(CreateColumn(2, ColumnThreeIcon, ColumnThreeValue, ColumnThreeDescription));

            var columnsSection = new StackLayout
            {
                Margin = new Thickness(0, 17, 0, 0),
                Spacing = 0,
                Children = { CreateSectionSeparator(), columnsGrid, CreateSectionSeparator() }
            };

            MonthsGridListView = new GridViewList
            {
                Margin = new Thickness(0, 20, 0, 0),
                AutomationId = "MonthsGridListView",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            MonthsGridListView.SetValue(Grid.RowSpacingProperty, 0d);
            MonthsGridListView.SetValue(GridViewList.StrideProperty, 1);
            MonthsGridListView.SetValue(GridViewList.ItemTemplateProperty, new DataTemplate(new MonthTemplateLoader { root = this }.LoadDataTemplate));

            var lifetimeStatsLabel = new Label
            {
                Margin = new Thickness(20, 30, 20, 5),
                Style = GetStaticResource<Style>("Text_Subhead"),
                Text = Translate("lifetime_stats_label"),
                TextColor = ObroriaColor.Cyan
            };

            Label CreateLifetimeValue(string automationId) => new Label
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Style = GetStaticResource<Style>("Text_Subhead_White"),
                TextColor = Color.White
            };

            StackLayout CreateLifetimeRow(string titleKey, Label value) => new StackLayout
            {
                Margin = new Thickness(20, 10),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Style = GetStaticResource<Style>("Text_Subhead_White"),
                        Text = Translate(titleKey),
                        TextColor = Color.White
                    },
                    value
                }
            };

            BoxView CreateDivider() => new BoxView
            {
                BackgroundColor = ObroriaColor.DropdownBackColor,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            LifeTimeHistoryDuration = CreateLifetimeValue("LifeTimeHistoryDuration");
            LifeTimeHistoryDistance = CreateLifetimeValue("LifeTimeHistoryDistance");
            LifeTimeHistoryCleans = CreateLifetimeValue("LifeTimeHistoryCleans");

            historyScroller = new ScrollView
            {
                AutomationId = "historyScroller",
                Content = new StackLayout
                {
                    Margin = new Thickness(0, 20, 0, 25),
                    Spacing = 0,
                    Children =
                    {
                        modeSelector,
                        chartLayout,
                        columnsSection,
                        MonthsGridListView,
                        lifetimeStatsLabel,
                        CreateLifetimeRow("history_chart_lifetime_duration_label", LifeTimeHistoryDuration),
                        CreateDivider(),
                        CreateLifetimeRow("history_chart_lifetime_distance_label", LifeTimeHistoryDistance),
                        CreateDivider(),
                        CreateLifetimeRow("history_chart_lifetime_cleans_label", LifeTimeHistoryCleans),
                        CreateDivider()
                    }
                }
            };

            Content = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { historyScroller }
            };
        }

        /// <summary>
        /// Throws if the key is missing from the application resources or holds a different type.
        /// </summary>
        /// <summary>
        /// Loads one month of the history list, its days built by CreateHistoryDayView.
        /// </summary>
        class MonthTemplateLoader
        {
            public ProductControlHistoryView root;
            public object LoadDataTemplate() => new Ui.Models.MonthlyHistoryListItemView(new DataTemplate(root.CreateHistoryDayView));
        }

        /// <summary>
        /// Lets the runtime take back the chart data of the summary being replaced.
        /// </summary>
        void ReclaimMemory() => GC.Collect();

        private static T GetStaticResource<T>(string key) => (T)Application.Current.Resources[key];

        /// <summary>
        /// Resolves the key outside XAML, with no service provider.
        /// </summary>
        private static string Translate(string key) =>
            (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

        // Left out of the build: the chart refresh below reads GraphItems, _critSec, CurrentDataPoints and
        // History, which exist nowhere; the lifetime labels it sets are bound in ProductControlHistoryView.xaml.cs.
#if false
        private bool _graphItemsUpdating;

        private void DataLoaded()
        {
            if (HistoryChart != null)
            {
                // Exactly one of the chart and the no-data view is shown; both sit in row 0 of the
                // same grid.
                HistoryChart.IsVisible = viewModel.GraphItems.Count != 0;

            }
            HistoryNoDataView.IsVisible = viewModel.GraphItems.Count == 0;
            if (!_graphItemsUpdating)
                UpdateGraphItems();
        }

        private async Task ToggleChart(bool isVisible)
        {
            await Task.Delay(50);
            // Animates only the first series that can animate, over 2000 ms.
            if ((HistoryChart?.Series?.Any(s => s.CanAnimate))?? false)
                HistoryChart?.Series?.FirstOrDefault(chart => chart.CanAnimate)?.Animate(2000, true);
        }

        private void UpdateGraphItems()
        {

            // An empty list returns here, so the background series and chart keep whatever they
            // held before.
            if (viewModel == null || viewModel.GraphItems.Count == 0)
                return;

            // Gives the background series seven equal values, so every backing column reaches the
            // same height behind the data columns.
            var maximumHeight = viewModel.GraphDetailsMaximumHeight;
            // This has to be an int because WP chart doesnt support decimal values, 
            // we need to keep this consistent for Android (currently using % for all platforms)
            ProductHistoryBackgroundColumnSeries.YValues = new int[] { maximumHeight, maximumHeight, maximumHeight, maximumHeight, maximumHeight, maximumHeight, maximumHeight };
#pragma warning disable IDE0039 // Use local function
            Func<Task> dataLoaded = async () =>
#pragma warning restore IDE0039 // Use local function
            {
                _graphItemsUpdating = true;
                try
                {
                    DataLoaded();
                }
                finally
                {
                    _graphItemsUpdating = false;
                }
                await ToggleChart(true).ConfigureAwait(false);
            };

            // The returned task is discarded. Inside it, ToggleChart finishes before DataLoaded
            // resets visibility and starts the animation.
            _ = DeviceUtils.OnMain(async () =>
            {
                await ToggleChart(false);
                dataLoaded();
            });
        }

         protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ProductControlHistoryViewModel viewModel)
                viewModel.PropertyChanged += ViewPropertyChanged;
        }

        private async void ViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (HistoryChart == null || viewModel == null)
                return;

            // GetType with throwOnError false returns null when the UWP assembly is not loaded, so
            // this branch runs only on that platform.
            var windowsFix = Type.GetType("Obroria.UWP.UiFixes, Obroria.UWP", false);
            if (windowsFix != null)
                using (await _critSec.LockAsync(TimeSpan.FromSeconds(3)).ConfigureAwait(false))
                {

                    await Task.Delay(200).ConfigureAwait(false);
                    await DeviceUtils.OnMain(() =>
                    {
                        HistoryChart.IsVisible = false;
                        LifeTimeHistoryDuration.Text = viewModel.LifeTimeHistoryDuration;
                        LifeTimeHistoryDistance.Text = viewModel.LifeTimeHistoryDistance;
                        LifeTimeHistoryCleans.Text = viewModel.LifeTimeHistoryCleans;
                    }).ConfigureAwait(false);
                    await Task.Delay(200).ConfigureAwait(false);
                }
            else
                await DeviceUtils.OnMain(() =>
                {
                    // Runs on the main thread because it touches chart series and axis state
                    // before the labels are updated.
                    History.CalculateFallbackModePageYValues(
                        ProductHistoryColumnSeries, ChartYAxis, CurrentDataPoints, lastClickedTarget);
                    LifeTimeHistoryDuration.Text = viewModel.LifeTimeHistoryDuration;
                    LifeTimeHistoryDistance.Text = viewModel.LifeTimeHistoryDistance;
                    LifeTimeHistoryCleans.Text = viewModel.LifeTimeHistoryCleans;
                }).ConfigureAwait(false);
        }

#endif

    }
}
