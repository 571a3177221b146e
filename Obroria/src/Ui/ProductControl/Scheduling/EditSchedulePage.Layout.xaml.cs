/*
 * Builds the schedule editor's visual tree in code. All named controls are created first and
 * registered in the page's name scope, so later steps can cross-reference them, as when
 * NameRequiredLabel binds to NameEntry. The form (name, weekdays, time, cleaning mode, area
 * choice, disclaimer, save) scrolls inside a RelativeLayout under a full-size loading overlay, all
 * wrapped in a gradient background.
 */
#pragma warning disable 1591

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling {
	
	
	/// <summary>
	/// Página de scheduling e de schedule por área.
	/// </summary>
	public partial class EditSchedulePage : ObroriaContentPage<EditSchedulePageViewModel> {
		
		Obroria.Controls.GradientContentView Background;
		Obroria.Controls.MainStackLayout MainContainer;
		Obroria.Controls.AdaptiveStackLayout NavBarLayout;
		Button BackButton;
		Obroria.Controls.AdaptiveLabel PageTitleLabel;
		Obroria.Controls.AdaptiveButton DeleteScheduleButton;
		Label NameRequiredLabel;
		Obroria.Controls.RoundedEntry NameEntry;
		Label DayRequiredLabel;
		/// <summary>
		/// One 45-unit row of seven equal star columns, with Sunday in column 0 and Saturday in
		/// column 6.
		/// </summary>
		Grid WeekdayGrid;
		Obroria.Controls.ToggleButton SundayButton;
		Obroria.Controls.ToggleButton MondayButton;
		Obroria.Controls.ToggleButton TuesdayButton;
		Obroria.Controls.ToggleButton WednesdayButton;
		Obroria.Controls.ToggleButton ThursdayButton;
		Obroria.Controls.ToggleButton FridayButton;
		Obroria.Controls.ToggleButton SaturdayButton;
		Obroria.Controls.ObroriaTimePicker TimePicker;
		StackLayout CleanModeContainer;
		Obroria.Controls.RadioGroupToggleButtons DurableCleaningModeContainer;
		StackLayout ScheduleArea;
		Label ZonesUndefinedText;
		StackLayout MappingZoneContainer;
		Label ScheduleWholeMapModeText;
		Button WholeMapButton;
		Label ScheduleAreaModeText;
		Button AreaModeButton;
		Label WetDryModeDisclaimerText;
		BoxView WetDryModeDisclaimerTextBoxView;
		Obroria.Controls.AdaptiveButton SaveButton;
		/// <summary>
		/// Hidden overlay added to the root after MainContainer, so when shown it covers the form.
		/// </summary>
		StackLayout LoadingSpinner;

		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent() {
			#pragma warning disable 0612
			INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);

			void Register(string name, Element element) {
				nameScope.RegisterName(name, element);
				if (element.StyleId == null) element.StyleId = name;
			}

			Style StaticStyle(string key) => (Style)Application.Current.Resources[key];

			string Translate(string key) => (string)((IMarkupExtension)new Obroria.Internationalization.TranslateExtension { Text = key }).ProvideValue(null);

			BoxView CreateSeparator(double bottomMargin) => new BoxView {
				BackgroundColor = ObroriaColor.TranslucentWhite,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				Margin = new Thickness(0, 5, 0, bottomMargin)
			};

			Background = new Obroria.Controls.GradientContentView();
			MainContainer = new Obroria.Controls.MainStackLayout();
			NavBarLayout = new Obroria.Controls.AdaptiveStackLayout();
			BackButton = new Button();
			PageTitleLabel = new Obroria.Controls.AdaptiveLabel();
			DeleteScheduleButton = new Obroria.Controls.AdaptiveButton();
			NameRequiredLabel = new Label();
			NameEntry = new Obroria.Controls.RoundedEntry();
			DayRequiredLabel = new Label();
			WeekdayGrid = new Grid();
			SundayButton = new Obroria.Controls.ToggleButton();
			MondayButton = new Obroria.Controls.ToggleButton();
			TuesdayButton = new Obroria.Controls.ToggleButton();
			WednesdayButton = new Obroria.Controls.ToggleButton();
			ThursdayButton = new Obroria.Controls.ToggleButton();
			FridayButton = new Obroria.Controls.ToggleButton();
			SaturdayButton = new Obroria.Controls.ToggleButton();
			TimePicker = new Obroria.Controls.ObroriaTimePicker();
			CleanModeContainer = new StackLayout();
			DurableCleaningModeContainer = new Obroria.Controls.RadioGroupToggleButtons();
			ScheduleArea = new StackLayout();
			ZonesUndefinedText = new Label();
			MappingZoneContainer = new StackLayout();
			ScheduleWholeMapModeText = new Label();
			WholeMapButton = new Button();
			ScheduleAreaModeText = new Label();
			AreaModeButton = new Button();
			WetDryModeDisclaimerText = new Label();
			WetDryModeDisclaimerTextBoxView = new BoxView();
			SaveButton = new Obroria.Controls.AdaptiveButton();
			LoadingSpinner = new StackLayout();

			Register("Background", Background);
			Register("MainContainer", MainContainer);
			Register("NavBarLayout", NavBarLayout);
			Register("BackButton", BackButton);
			Register("PageTitleLabel", PageTitleLabel);
			Register("DeleteScheduleButton", DeleteScheduleButton);
			Register("NameRequiredLabel", NameRequiredLabel);
			Register("NameEntry", NameEntry);
			Register("DayRequiredLabel", DayRequiredLabel);
			Register("WeekdayGrid", WeekdayGrid);
			Register("SundayButton", SundayButton);
			Register("MondayButton", MondayButton);
			Register("TuesdayButton", TuesdayButton);
			Register("WednesdayButton", WednesdayButton);
			Register("ThursdayButton", ThursdayButton);
			Register("FridayButton", FridayButton);
			Register("SaturdayButton", SaturdayButton);
			Register("TimePicker", TimePicker);
			Register("CleanModeContainer", CleanModeContainer);
			Register("DurableCleaningModeContainer", DurableCleaningModeContainer);
			Register("ScheduleArea", ScheduleArea);
			Register("ZonesUndefinedText", ZonesUndefinedText);
			Register("MappingZoneContainer", MappingZoneContainer);
			Register("ScheduleWholeMapModeText", ScheduleWholeMapModeText);
			Register("WholeMapButton", WholeMapButton);
			Register("ScheduleAreaModeText", ScheduleAreaModeText);
			Register("AreaModeButton", AreaModeButton);
			Register("WetDryModeDisclaimerText", WetDryModeDisclaimerText);
			Register("WetDryModeDisclaimerTextBoxView", WetDryModeDisclaimerTextBoxView);
			Register("SaveButton", SaveButton);
			Register("LoadingSpinner", LoadingSpinner);

			SetValue(Obroria.Controls.ObroriaNavigationPage.TextColorProperty, Color.White);
			SetValue(NavigationPage.IconColorProperty, Color.White);
			SetValue(Obroria.Controls.ObroriaNavigationPage.BarColorProperty, ObroriaColor.DarkBlueGradientStart);
			SetValue(NavigationPage.HasNavigationBarProperty, false);
			SetValue(Obroria.Controls.ObroriaNavigationPage.SystemBackButtonDisabledProperty, true);

			Background.HorizontalOptions = LayoutOptions.FillAndExpand;
			Background.VerticalOptions = LayoutOptions.FillAndExpand;
			Background.SetValue(Obroria.Controls.GradientContentView.GradientStartColorProperty, ObroriaColor.DarkBlueGradientStart);
			Background.SetValue(Obroria.Controls.GradientContentView.GradientEndColorProperty, ObroriaColor.DarkBlueGradientEnd);

			MainContainer.Margin = new Thickness(0);
			MainContainer.SetValue(StackLayout.SpacingProperty, 5d);
			RelativeLayout.SetWidthConstraint(MainContainer, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(MainContainer, Constraint.RelativeToParent(parent => parent.Height));
			MainContainer.SetValue(Obroria.Controls.MainStackLayout.UsesTopSafePaddingProperty, true);
			MainContainer.SetValue(Obroria.Controls.MainStackLayout.AndroidUsesToolBarPaddingProperty, false);

			var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
			var contentLayout = new StackLayout { Padding = new Thickness(15, 0, 15, 20) };

			NavBarLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			NavBarLayout.VerticalOptions = LayoutOptions.Start;

			BackButton.AutomationId = "BackButton";
			BackButton.VerticalOptions = LayoutOptions.Center;
			BackButton.Rotation = 90;
			BackButton.WidthRequest = 30;
			BackButton.HeightRequest = 20;
			BackButton.SetValue(Button.ImageProperty, (FileImageSource)"icon_white_down_large");
			BackButton.TextColor = Color.White;
			BackButton.BackgroundColor = Color.Transparent;
			BackButton.HorizontalOptions = LayoutOptions.Start;
			NavBarLayout.Children.Add(BackButton);

			PageTitleLabel.AutomationId = "PageTitleLabel";
			PageTitleLabel.LineBreakMode = LineBreakMode.TailTruncation;
			PageTitleLabel.Style = StaticStyle("Link_H3_Header_White");
			PageTitleLabel.VerticalOptions = LayoutOptions.Center;
			PageTitleLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			PageTitleLabel.SetValue(Obroria.Controls.AdaptiveLabel.AdaptiveFontSizeProperty, 17d);
			NavBarLayout.Children.Add(PageTitleLabel);

			DeleteScheduleButton.SetValue(Button.ImageProperty, (FileImageSource)"icon_white_trashcan");
			DeleteScheduleButton.WidthRequest = 20;
			DeleteScheduleButton.TextColor = Color.White;
			DeleteScheduleButton.SetValue(Obroria.Controls.AdaptiveButton.AdaptiveHeightProperty, 20d);
			DeleteScheduleButton.BackgroundColor = Color.Transparent;
			DeleteScheduleButton.HorizontalOptions = LayoutOptions.End;
			DeleteScheduleButton.Margin = new Thickness(0, 0, 5, 0);
			DeleteScheduleButton.AutomationId = "DeleteScheduleButton";
			NavBarLayout.Children.Add(DeleteScheduleButton);
			contentLayout.Children.Add(NavBarLayout);

			var formLayout = new StackLayout {
				Spacing = 5,
				Margin = new Thickness(7),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var nameHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Start
			};
			var nameLabel = new Label { Text = Translate("edit_schedule_name_label") };
			nameLabel.Style = StaticStyle("Text_Subhead_Inactive");
			nameLabel.HorizontalOptions = LayoutOptions.Start;
			nameHeader.Children.Add(nameLabel);

			NameRequiredLabel.Text = Translate("edit_schedule_name_required");
			NameRequiredLabel.Style = StaticStyle("Text_Subhead_Invalid");
			NameRequiredLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
			NameRequiredLabel.BindingContext = NameEntry;
			NameRequiredLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowError");
			nameHeader.Children.Add(NameRequiredLabel);
			formLayout.Children.Add(nameHeader);

			NameEntry.AutomationId = "NameEntry";
			NameEntry.Placeholder = Translate("edit_schedule_name_placeholder");
			NameEntry.Style = StaticStyle("Rounded_Entry");
			NameEntry.SetValue(Obroria.Controls.RoundedEntry.StrokeColorProperty, Color.Transparent);
			NameEntry.SetValue(Obroria.Controls.RoundedEntry.ReturnButtonProperty, Obroria.Controls.ReturnType.Done);
			formLayout.Children.Add(NameEntry);
			formLayout.Children.Add(CreateSeparator(5));

			var dayHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 0, 0, 5)
			};
			var dayLabel = new Label { Text = Translate("edit_schedule_day_label") };
			dayLabel.Style = StaticStyle("Text_Subhead_Inactive");
			dayLabel.HorizontalOptions = LayoutOptions.Start;
			dayHeader.Children.Add(dayLabel);

			DayRequiredLabel.Text = Translate("edit_schedule_day_required");
			DayRequiredLabel.Style = StaticStyle("Text_Subhead_Invalid");
			DayRequiredLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
			dayHeader.Children.Add(DayRequiredLabel);
			formLayout.Children.Add(dayHeader);

			WeekdayGrid.ColumnSpacing = 8;
			WeekdayGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;
			WeekdayGrid.SetBinding(VisualElement.IsVisibleProperty, "WeekdayButtonsVisible");
			WeekdayGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
			for (int column = 0; column < 7; column++) {
				WeekdayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			}

			void AddWeekdayButton(Obroria.Controls.ToggleButton button, string automationId, int column, string textKey) {
				button.AutomationId = automationId;
				Grid.SetRow(button, 0);
				Grid.SetColumn(button, column);
				button.Style = StaticStyle("Toggle_Button");
				button.Text = Translate(textKey);
				button.HorizontalOptions = LayoutOptions.Center;
				button.VerticalOptions = LayoutOptions.Center;
				WeekdayGrid.Children.Add(button);
			}

			AddWeekdayButton(SundayButton, "SundayButton", 0, "edit_schedule_sunday_checkbox");
			AddWeekdayButton(MondayButton, "MondayButton", 1, "edit_schedule_monday_checkbox");
			AddWeekdayButton(TuesdayButton, "TuesdayButton", 2, "edit_schedule_tuesday_checkbox");
			AddWeekdayButton(WednesdayButton, "WednesdayButton", 3, "edit_schedule_wednesday_checkbox");
			AddWeekdayButton(ThursdayButton, "ThursdayButton", 4, "edit_schedule_thursday_checkbox");
			AddWeekdayButton(FridayButton, "FridayButton", 5, "edit_schedule_friday_checkbox");
			AddWeekdayButton(SaturdayButton, "SaturdayButton", 6, "edit_schedule_saturday_checkbox");
			formLayout.Children.Add(WeekdayGrid);
			formLayout.Children.Add(CreateSeparator(5));

			var timeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			var timeLabel = new Label { Text = Translate("edit_schedule_time_label") };
			timeLabel.Style = StaticStyle("Text_Subhead_Inactive");
			timeLabel.HorizontalOptions = LayoutOptions.Start;
			timeRow.Children.Add(timeLabel);

			TimePicker.AutomationId = "TimePicker";
			TimePicker.VerticalOptions = LayoutOptions.Start;
			TimePicker.HorizontalOptions = LayoutOptions.EndAndExpand;
			TimePicker.SetValue(Xamarin.Forms.TimePicker.TextColorProperty, Color.White);
			TimePicker.BackgroundColor = Color.Transparent;
			TimePicker.Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, -3, 0, 0) : new Thickness(0);
			timeRow.Children.Add(TimePicker);
			formLayout.Children.Add(timeRow);
			formLayout.Children.Add(CreateSeparator(5));

			CleanModeContainer.Spacing = 0;
			var optionsLabel = new Label { Text = Translate("edit_schedule_options_label") };
			optionsLabel.Style = StaticStyle("Text_Subhead_Inactive");
			optionsLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
			optionsLabel.Margin = new Thickness(0, 0, 0, 15);
			CleanModeContainer.Children.Add(optionsLabel);

			// Its own XAML set an AutomationId already; SetValue replaces it as XAML does (the setter throws)
			DurableCleaningModeContainer.SetValue(AutomationIdProperty, "DurableCleaningModeContainer");
			DurableCleaningModeContainer.SetValue(FlexLayout.JustifyContentProperty, FlexJustify.SpaceEvenly);
			DurableCleaningModeContainer.SetValue(FlexLayout.WrapProperty, FlexWrap.Wrap);
			DurableCleaningModeContainer.SetValue(FlexLayout.AlignItemsProperty, FlexAlignItems.Center);
			DurableCleaningModeContainer.HorizontalOptions = LayoutOptions.Center;
			DurableCleaningModeContainer.SetValue(Obroria.Controls.RadioGroupToggleButtons.ButtonHeightProperty, 45);
			DurableCleaningModeContainer.SetValue(Obroria.Controls.RadioGroupToggleButtons.ButtonPaddingProperty, new Thickness(10, 0, 10, 0));
			DurableCleaningModeContainer.MinimumWidthRequest = 100;
			DurableCleaningModeContainer.Margin = new Thickness(0, 0, 0, 10);
			CleanModeContainer.Children.Add(DurableCleaningModeContainer);
			formLayout.Children.Add(CleanModeContainer);

			ScheduleArea.Spacing = 0;
			ScheduleArea.SetBinding(VisualElement.IsVisibleProperty, "HasMappingScheduleVisible");
			ScheduleArea.Children.Add(CreateSeparator(10));

			var areaHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 0, 0, 15)
			};
			var areaSelectLabel = new Label { Text = Translate("area_select") };
			areaSelectLabel.Style = StaticStyle("Text_Subhead_Inactive");
			areaSelectLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
			areaHeader.Children.Add(areaSelectLabel);

			ZonesUndefinedText.Text = Translate("zones_undefined");
			ZonesUndefinedText.Style = StaticStyle("Text_Subhead_Bold");
			ZonesUndefinedText.TextColor = ObroriaColor.AlertOrange;
			ZonesUndefinedText.HorizontalOptions = LayoutOptions.EndAndExpand;
			ZonesUndefinedText.IsVisible = false;
			ZonesUndefinedText.Margin = new Thickness(0, 0, 10, 0);
			areaHeader.Children.Add(ZonesUndefinedText);
			ScheduleArea.Children.Add(areaHeader);

			MappingZoneContainer.Margin = new Thickness(2, 0, 0, 0);
			MappingZoneContainer.HorizontalOptions = LayoutOptions.CenterAndExpand;
			MappingZoneContainer.Orientation = StackOrientation.Horizontal;
			MappingZoneContainer.Spacing = 60;

			var wholeMapOption = new StackLayout { Orientation = StackOrientation.Horizontal };
			ScheduleWholeMapModeText.TextColor = Color.White;
			ScheduleWholeMapModeText.Text = Translate("whole_map_selected");
			ScheduleWholeMapModeText.HorizontalTextAlignment = TextAlignment.Center;
			ScheduleWholeMapModeText.Style = StaticStyle("Callout");
			ScheduleWholeMapModeText.HorizontalOptions = LayoutOptions.CenterAndExpand;
			ScheduleWholeMapModeText.VerticalOptions = LayoutOptions.CenterAndExpand;
			ScheduleWholeMapModeText.VerticalTextAlignment = TextAlignment.Center;
			wholeMapOption.Children.Add(ScheduleWholeMapModeText);

			WholeMapButton.AutomationId = "WholeMapButton";
			WholeMapButton.HeightRequest = 40;
			WholeMapButton.WidthRequest = 40;
			WholeMapButton.BackgroundColor = Color.Transparent;
			WholeMapButton.VerticalOptions = LayoutOptions.Start;
			WholeMapButton.HorizontalOptions = LayoutOptions.Start;
			wholeMapOption.Children.Add(WholeMapButton);
			MappingZoneContainer.Children.Add(wholeMapOption);

			var areaModeOption = new StackLayout { Orientation = StackOrientation.Horizontal };
			ScheduleAreaModeText.TextColor = Color.White;
			ScheduleAreaModeText.Text = Translate("targeted_area_selected");
			ScheduleAreaModeText.HorizontalTextAlignment = TextAlignment.Center;
			ScheduleAreaModeText.Style = StaticStyle("Callout");
			ScheduleAreaModeText.HorizontalOptions = LayoutOptions.CenterAndExpand;
			ScheduleAreaModeText.VerticalOptions = LayoutOptions.CenterAndExpand;
			ScheduleAreaModeText.VerticalTextAlignment = TextAlignment.Center;
			areaModeOption.Children.Add(ScheduleAreaModeText);

			AreaModeButton.AutomationId = "AreaModeButton";
			AreaModeButton.HeightRequest = 40;
			AreaModeButton.WidthRequest = 40;
			AreaModeButton.BackgroundColor = Color.Transparent;
			AreaModeButton.VerticalOptions = LayoutOptions.Start;
			AreaModeButton.HorizontalOptions = LayoutOptions.Start;
			areaModeOption.Children.Add(AreaModeButton);
			MappingZoneContainer.Children.Add(areaModeOption);
			ScheduleArea.Children.Add(MappingZoneContainer);
			formLayout.Children.Add(ScheduleArea);

			WetDryModeDisclaimerText.TextColor = Color.White;
			WetDryModeDisclaimerText.HorizontalTextAlignment = TextAlignment.Center;
			WetDryModeDisclaimerText.Style = StaticStyle("Callout");
			WetDryModeDisclaimerText.HorizontalOptions = LayoutOptions.CenterAndExpand;
			WetDryModeDisclaimerText.VerticalOptions = LayoutOptions.Start;
			WetDryModeDisclaimerText.Margin = new Thickness(0, 5, 0, 5);
			formLayout.Children.Add(WetDryModeDisclaimerText);

			WetDryModeDisclaimerTextBoxView.BackgroundColor = ObroriaColor.TranslucentWhite;
			WetDryModeDisclaimerTextBoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
			WetDryModeDisclaimerTextBoxView.VerticalOptions = LayoutOptions.Start;
			WetDryModeDisclaimerTextBoxView.HeightRequest = 1;
			WetDryModeDisclaimerTextBoxView.Margin = new Thickness(0, 5, 0, 5);
			formLayout.Children.Add(WetDryModeDisclaimerTextBoxView);
			contentLayout.Children.Add(formLayout);

			SaveButton.AutomationId = "SaveButton";
			SaveButton.Style = StaticStyle("Adaptive_Button_Primary");
			SaveButton.VerticalOptions = LayoutOptions.End;
			contentLayout.Children.Add(SaveButton);

			scrollView.Content = contentLayout;
			MainContainer.Children.Add(scrollView);

			var rootLayout = new RelativeLayout();
			((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(MainContainer);

			LoadingSpinner.AutomationId = "LoadingSpinner";
			LoadingSpinner.IsVisible = false;
			LoadingSpinner.BackgroundColor = ObroriaColor.LoadingSpinnerBackgroundColor;
			RelativeLayout.SetWidthConstraint(LoadingSpinner, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(LoadingSpinner, Constraint.RelativeToParent(parent => parent.Height));

			var spinnerImage = new Image {
				Source = "LoadingSpinnerWhite",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			spinnerImage.Effects.Add(new SpinEffect { Duration = 700 });
			LoadingSpinner.Children.Add(spinnerImage);
			((System.Collections.Generic.ICollection<View>)rootLayout.Children).Add(LoadingSpinner);

			Background.SetValue(ContentView.ContentProperty, rootLayout);
			SetValue(ContentPage.ContentProperty, Background);
		}
	}
}
#pragma warning restore 1591
