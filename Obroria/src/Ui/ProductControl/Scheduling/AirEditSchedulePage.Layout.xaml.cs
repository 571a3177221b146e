/*
 * Builds the schedule editor's view tree in code. It sets navigation-bar properties on the page,
 * creates the controls kept in the fields, and nests them in stack layouts inside a scroll view. A
 * hidden loading spinner is overlaid in a relative layout, and everything is wrapped in a gradient
 * background that becomes the page content. Helpers create translated, styled labels, weekday
 * toggle buttons and separators, and look up styles from application resources.
 */
using Obroria.Controls;
using Obroria.Internationalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
    public partial class AirEditSchedulePage : ObroriaContentPage<AirEditSchedulePageViewModel>
    {
        /// <summary>
        /// Its binding context is NameEntry, so its visibility follows the entry's ShowError.
        /// </summary>
        Label NameRequiredLabel;
        Label DayRequiredLabel;
        ToggleButton SundayButton, MondayButton, TuesdayButton, WednesdayButton, ThursdayButton, FridayButton, SaturdayButton;
        Button BackButton;
        AdaptiveLabel PageTitleLabel;
        AdaptiveButton DeleteScheduleButton;
        AdaptiveStackLayout NavBarLayout;
        RoundedEntry NameEntry;
        Grid WeekdayGrid;
        ObroriaTimePicker TimePicker;
        CustomSwitch PowerSwitch;
        TapGestureRecognizer EditFanSpeedGestureRecognizer;
        TapGestureRecognizer EditLightingGestureRecognizer;
        Label FanSpeedLabel;
        Label LightingLabel;
        StackLayout OffBlockToHide;
        Label ScheduleDescriptionText;
        AdaptiveButton SaveButton;
        MainStackLayout MainContainer;
        /// <summary>
        /// Starts hidden and is sized to the full page, covering the form when shown.
        /// </summary>
        StackLayout LoadingSpinner;
        GradientContentView Background;

        /// <summary>
        /// LoadingSpinner is added to rootLayout after MainContainer, so it draws on top.
        /// WeekdayGrid must exist before any CreateDayButton call.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(ObroriaNavigationPage.TextColorProperty, Color.White);
            SetValue(NavigationPage.IconColorProperty, Color.White);
            SetValue(ObroriaNavigationPage.BarColorProperty, ObroriaColor.DarkBlueGradientStart);
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            SetValue(ObroriaNavigationPage.SystemBackButtonDisabledProperty, true);

            // Navigation bar
            BackButton = new Button
            {
                AutomationId = "BackButton",
                VerticalOptions = LayoutOptions.Center,
                Rotation = 90,
                WidthRequest = 30,
                HeightRequest = 20,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start
            };
            BackButton.SetValue(Button.ImageProperty, (FileImageSource)"icon_white_down_large");

            PageTitleLabel = new AdaptiveLabel
            {
                AutomationId = "PageTitleLabel",
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindStyle("Link_H3_Header_White"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            PageTitleLabel.SetValue(AdaptiveLabel.AdaptiveFontSizeProperty, 17d);

            DeleteScheduleButton = new AdaptiveButton
            {
                WidthRequest = 20,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "DeleteScheduleButton"
            };
            DeleteScheduleButton.SetValue(Button.ImageProperty, (FileImageSource)"icon_white_trashcan");
            DeleteScheduleButton.SetValue(Button.TextColorProperty, Color.White);
            DeleteScheduleButton.SetValue(AdaptiveButton.AdaptiveHeightProperty, 20d);

            NavBarLayout = new AdaptiveStackLayout
            {
                VerticalOptions = LayoutOptions.Start
            };
            NavBarLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            NavBarLayout.Children.Add(BackButton);
            NavBarLayout.Children.Add(PageTitleLabel);
            NavBarLayout.Children.Add(DeleteScheduleButton);

            // Name
            var nameHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };
            nameHeader.Children.Add(CreateLabel("edit_schedule_name_label", "Text_Subhead_Inactive", LayoutOptions.Start));

            NameEntry = new RoundedEntry
            {
                AutomationId = "NameEntry",
                Placeholder = Translate("edit_schedule_name_placeholder"),
                Style = FindStyle("Rounded_Entry")
            };
            NameEntry.SetValue(RoundedEntry.StrokeColorProperty, Color.Transparent);
            NameEntry.SetValue(RoundedEntry.ReturnButtonProperty, Obroria.Controls.ReturnType.Done);

            NameRequiredLabel = CreateLabel("edit_schedule_name_required", "Text_Subhead_Invalid", LayoutOptions.EndAndExpand);
            NameRequiredLabel.BindingContext = NameEntry;
            NameRequiredLabel.SetBinding(IsVisibleProperty, "ShowError");
            nameHeader.Children.Add(NameRequiredLabel);

            // Days
            var dayHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 5)
            };
            dayHeader.Children.Add(CreateLabel("edit_schedule_day_label", "Text_Subhead_Inactive", LayoutOptions.Start));
            DayRequiredLabel = CreateLabel("edit_schedule_day_required", "Text_Subhead_Invalid", LayoutOptions.EndAndExpand);
            dayHeader.Children.Add(DayRequiredLabel);

            WeekdayGrid = new Grid
            {
                ColumnSpacing = 8,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            WeekdayGrid.SetBinding(IsVisibleProperty, "WeekdayButtonsVisible");
            WeekdayGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            for (var column = 0; column < 7; column++)
            {
                WeekdayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            SundayButton = CreateDayButton("SundayButton", 0, "edit_schedule_sunday_checkbox");
            MondayButton = CreateDayButton("MondayButton", 1, "edit_schedule_monday_checkbox");
            TuesdayButton = CreateDayButton("TuesdayButton", 2, "edit_schedule_tuesday_checkbox");
            WednesdayButton = CreateDayButton("WednesdayButton", 3, "edit_schedule_wednesday_checkbox");
            ThursdayButton = CreateDayButton("ThursdayButton", 4, "edit_schedule_thursday_checkbox");
            FridayButton = CreateDayButton("FridayButton", 5, "edit_schedule_friday_checkbox");
            SaturdayButton = CreateDayButton("SaturdayButton", 6, "edit_schedule_saturday_checkbox");

            // Time
            var timeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            timeRow.Children.Add(CreateLabel("edit_schedule_time_label", "Text_Subhead_Inactive", LayoutOptions.Start));

            TimePicker = new ObroriaTimePicker
            {
                AutomationId = "TimePicker",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, -3, 0, 0) : new Thickness(0)
            };
            TimePicker.SetValue(Xamarin.Forms.TimePicker.TextColorProperty, Color.White);
            timeRow.Children.Add(TimePicker);

            // Power
            var powerRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var powerLabel = CreateLabel("power_label", "Text_Subhead_Inactive", LayoutOptions.StartAndExpand);
            powerLabel.Margin = new Thickness(0, 0, 0, 15);
            powerRow.Children.Add(powerLabel);

            PowerSwitch = new CustomSwitch
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            PowerSwitch.SetBinding(AutomationIdProperty, new Binding("Id", stringFormat: "ScheduleEnabled_{0}"));
            powerRow.Children.Add(PowerSwitch);

            // Fan speed
            EditFanSpeedGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            var fanSpeedRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            fanSpeedRow.GestureRecognizers.Add(EditFanSpeedGestureRecognizer);
            var fanSpeedTitle = CreateLabel("fan_speed_label", "Text_Subhead_Inactive", LayoutOptions.StartAndExpand);
            fanSpeedTitle.Margin = new Thickness(0, 0, 0, 15);
            fanSpeedRow.Children.Add(fanSpeedTitle);
            FanSpeedLabel = new Label
            {
                Style = FindStyle("Text_Subhead_Inactive"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 15)
            };
            fanSpeedRow.Children.Add(FanSpeedLabel);

            // Lighting
            EditLightingGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            var lightingRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            lightingRow.GestureRecognizers.Add(EditLightingGestureRecognizer);
            var lightingTitle = CreateLabel("lighting_label", "Text_Subhead_Inactive", LayoutOptions.StartAndExpand);
            lightingTitle.Margin = new Thickness(0, 0, 0, 15);
            lightingRow.Children.Add(lightingTitle);
            LightingLabel = new Label
            {
                Style = FindStyle("Text_Subhead_Inactive"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 15)
            };
            lightingRow.Children.Add(LightingLabel);

            OffBlockToHide = new StackLayout();
            OffBlockToHide.SetBinding(IsVisibleProperty, "OffBlockToHideObservable");
            OffBlockToHide.Children.Add(CreateSeparator());
            OffBlockToHide.Children.Add(fanSpeedRow);
            OffBlockToHide.Children.Add(CreateSeparator());
            OffBlockToHide.Children.Add(lightingRow);

            ScheduleDescriptionText = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = FindStyle("Text_Subhead_Inactive"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5)
            };

            var formLayout = new StackLayout
            {
                Spacing = 5,
                Margin = new Thickness(7),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            formLayout.Children.Add(nameHeader);
            formLayout.Children.Add(NameEntry);
            formLayout.Children.Add(CreateSeparator());
            formLayout.Children.Add(dayHeader);
            formLayout.Children.Add(WeekdayGrid);
            formLayout.Children.Add(CreateSeparator());
            formLayout.Children.Add(timeRow);
            formLayout.Children.Add(CreateSeparator());
            formLayout.Children.Add(powerRow);
            formLayout.Children.Add(OffBlockToHide);
            formLayout.Children.Add(ScheduleDescriptionText);

            SaveButton = new AdaptiveButton
            {
                AutomationId = "SaveButton",
                Style = FindStyle("Adaptive_Button_Primary"),
                VerticalOptions = LayoutOptions.End,
                Text = Translate("edit_schedule_save")
            };

            var pageLayout = new StackLayout { Padding = new Thickness(15, 0, 15, 20) };
            pageLayout.Children.Add(NavBarLayout);
            pageLayout.Children.Add(formLayout);
            pageLayout.Children.Add(SaveButton);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = pageLayout
            };

            MainContainer = new MainStackLayout
            {
                Margin = new Thickness(0)
            };
            MainContainer.SetValue(StackLayout.SpacingProperty, 5d);
            MainContainer.SetValue(MainStackLayout.UsesTopSafePaddingProperty, true);
            MainContainer.SetValue(MainStackLayout.AndroidUsesToolBarPaddingProperty, false);
            MainContainer.Children.Add(scrollView);

            // Loading spinner
            var spinnerImage = new Image
            {
                Source = "LoadingSpinnerWhite",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            spinnerImage.Effects.Add(new SpinEffect { Duration = 700 });

            LoadingSpinner = new StackLayout
            {
                AutomationId = "LoadingSpinner",
                IsVisible = false,
                BackgroundColor = ObroriaColor.LoadingSpinnerBackgroundColor
            };
            LoadingSpinner.Children.Add(spinnerImage);

            var rootLayout = new RelativeLayout();
            rootLayout.Children.Add(MainContainer,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            rootLayout.Children.Add(LoadingSpinner,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Background = new GradientContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Background.SetValue(GradientContentView.GradientStartColorProperty, ObroriaColor.DarkBlueGradientStart);
            Background.SetValue(GradientContentView.GradientEndColorProperty, ObroriaColor.DarkBlueGradientEnd);
            Background.SetValue(ContentView.ContentProperty, rootLayout);

            SetValue(ContentProperty, Background);
        }

        /// <summary>
        /// Places the button in row 0 of WeekdayGrid at the given column, from 0 for Sunday to 6
        /// for Saturday.
        /// </summary>
        private ToggleButton CreateDayButton(string automationId, int column, string textKey)
        {
            var button = new ToggleButton
            {
                AutomationId = automationId,
                Style = FindStyle("Toggle_Button"),
                Text = Translate(textKey),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, column);
            WeekdayGrid.Children.Add(button);
            return button;
        }

        private Label CreateLabel(string textKey, string styleKey, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                Text = Translate(textKey),
                Style = FindStyle(styleKey),
                HorizontalOptions = horizontalOptions
            };
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                BackgroundColor = ObroriaColor.TranslucentWhite,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                Margin = new Thickness(0, 5, 0, 5)
            };
        }

        private static Style FindStyle(string key)
        {
            // A missing key or a non-Style value makes this throw.
            return (Style)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Evaluates the translation markup extension directly, passing a null service
            // provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
