/*
 * Builds the mapping edit page's whole visual tree in code. The top holds a navigation bar with
 * close and save buttons. Below it is a map area: a line-grid background, an editable and movable
 * MappingWidget, a wet/dry header and a hidden dock-overlap warning, with an error banner laid
 * over the map. Under the map are three add buttons for keep-in zones, keep-out zones and virtual
 * walls, a hidden area-settings panel with paired mode buttons and a remove button, and a
 * remove-all link. Static helpers build the repeated controls, take text from translation keys and
 * take styles from application resources, so the resources must be loaded before
 * InitializeComponent runs.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CleverCoder.Xamarin.NavigationDrawer;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Ui.Mapping;
using Obroria.Ui.Mapping.Widget;
using Obroria.Ui.Mapping.State;
using Obroria.Ui.Mapping.Renderer;
using Obroria.Ios.HybridWebView.Extensions;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class MappingEditPage : ObroriaContentPage<MappingEditPageViewModel>
    {


        /// <summary>
        /// Starts true, so the dock overlap repositioning handler is used unless it is turned off.
        /// </summary>
        private bool _shouldUseDockOverlapRepostionHandler = true;
        /// <summary>
        /// This is the starting vertical offset of the hidden dock overlap warning. It matches the
        /// value the warning is created with.
        /// </summary>
        private const double DOCK_OVERLAP_MESSAGE_TRANSLATIONY = 17;

        /// <summary>
        /// These controls are assigned in InitializeComponent, so reading them before it has run
        /// gives null.
        /// </summary>
        private Image ViewBackgroundImage;
        private AdaptiveStackLayout NavBarLayout;
        private AdaptiveButton CloseButton;
        private AdaptiveButton SaveButton;
        private MappingWidget MapWidget;
        private StackLayout WetDryModeHeader;
        private Image WetModeIcon;
        private AdaptiveLabel WetDryModeDisplay;
        /// <summary>
        /// Starts with IsVisible false and Opacity 0. Showing the warning takes both changes, and
        /// TranslationY starts at DOCK_OVERLAP_MESSAGE_TRANSLATIONY.
        /// </summary>
        private Frame DockOverlapMessage;
        private AdaptiveStackLayout ErrorAlertBanner;
        private AdaptiveLabel ErrorAlertBannerText;
        private Grid ButtonGrid;
        private Grid AddButtonGrid;
        private Grid AddKeepInZoneButton;
        private TapGestureRecognizer AddKeepInZoneGestureRecognizer;
        /// <summary>
        /// Created with no Text, so the count stays blank until something sets it. The same applies
        /// to the other two remaining labels.
        /// </summary>
        private Label KeepInsRemainingLabel;
        private Grid AddKeepOutZoneButton;
        private TapGestureRecognizer AddKeepOutZoneGestureRecognizer;
        private Label KeepOutsRemainingLabel;
        private Grid AddVirtualWallButton;
        private TapGestureRecognizer AddVirtualWallGestureRecognizer;
        private Label VirtualWallsRemainingLabel;
        private Label KeepInLabel;
        private Label KeepOutLabel;
        private Label VirtualWallLabel;
        /// <summary>
        /// Gets no row or column, just like AddButtonGrid, so both share ButtonGrid's single cell
        /// and overlap. It starts hidden at opacity 0 and shifted down by 7.
        /// </summary>
        private StackLayout AreaSettingsLayout;
        private Label AreaSettingsLabel;
        private Grid AreaSettingsGrid;
        private StackLayout WetModeLayout;
        private TapGestureRecognizer WetModeGestureRecognizer;
        /// <summary>
        /// Each mode keeps a normal and a selected image. Switching a mode's look means toggling
        /// the IsVisible of both.
        /// </summary>
        private Image WetModeButton;
        private Image WetModeButtonSelected;
        private Label WetModeLabel;
        private StackLayout NoWetModeLayout;
        private TapGestureRecognizer NoWetModeGestureRecognizer;
        private Image NoWetModeButton;
        private Image NoWetModeButtonSelected;
        private Label NoWetModeLabel;
        private StackLayout DryModeLayout;
        private TapGestureRecognizer DryModeGestureRecognizer;
        private Image DryModeButton;
        private Image DryModeButtonSelected;
        private Label DryModeLabel;
        private StackLayout WetDryModeLayout;
        private TapGestureRecognizer WetDryModeGestureRecognizer;
        private Image WetDryModeButton;
        private Image WetDryModeButtonSelected;
        private Label WetDryModeLabel;
        /// <summary>
        /// Placed in column 2 of AreaSettingsGrid, and its SizeChanged event is wired to
        /// RemoveLayout_SizeChanged on this class.
        /// </summary>
        private StackLayout RemoveLayout;
        private Image RemoveButton;
        private TapGestureRecognizer DeleteGestureRecognizer;
        private Label RemoveLabel;
        /// <summary>
        /// The tap recognizer sits on RemoveAllLabel, so the grid's padding around the label does
        /// not take taps.
        /// </summary>
        private Grid RemoveAllButton;
        private Label RemoveAllLabel;
        private TapGestureRecognizer RemoveAllMapEditsGestureRecognizer;

        /// <summary>
        /// Builds the page in code instead of loading XAML. Controls stored in fields are
        /// referenced after construction, and their AutomationIds are used to locate them.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(ObroriaNavigationPage.BarColorProperty, Color.Transparent);
            BackgroundColor = ObroriaColor.DarkNavy;
            NavigationPage.SetBackButtonTitle(this, "");
            AutomationId = "MappingEditPage";

            var mainLayout = new MainStackLayout();
            mainLayout.SetValue(MainStackLayout.AndroidUsesToolBarPaddingProperty, false);
            mainLayout.SetValue(MainStackLayout.UsesBottomSafeAreaPaddingProperty, false);
            mainLayout.SetValue(MainStackLayout.UsesTopSafePaddingProperty, true);

            var rootGrid = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            ViewBackgroundImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill,
                Source = "background_gradient_navy"
            };
            rootGrid.Children.Add(ViewBackgroundImage);

            var contentLayout = new StackLayout { Spacing = 0 };

            // Navigation bar
            var navBarMargin = new OnPlatform<Thickness>();
            navBarMargin.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = new Thickness(20, 10, 20, 28) });
            navBarMargin.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = new Thickness(20, 10, 20, 22) });
            NavBarLayout = new AdaptiveStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = (Thickness)navBarMargin
            };

            CloseButton = new AdaptiveButton
            {
                AutomationId = "ClosePageButton",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 17,
                Image = "icon_white_close",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center
            };
            CloseButton.SetValue(AdaptiveButton.AdaptiveHeightProperty, 12d);
            NavBarLayout.Children.Add(CloseButton);

            var editMapLabel = new AdaptiveLabel
            {
                AutomationId = "EditMapLabel",
                Text = TranslateText("edit_map_label"),
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindStyle("Link_H3_Header_White"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            editMapLabel.SetValue(AdaptiveLabel.AdaptiveFontSizeProperty, 17d);
            NavBarLayout.Children.Add(editMapLabel);

            SaveButton = new AdaptiveButton
            {
                AutomationId = "SaveButton",
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(1),
                WidthRequest = 22,
                Image = "icon_white_check",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End
            };
            SaveButton.SetValue(AdaptiveButton.AdaptiveHeightProperty, 12d);
            NavBarLayout.Children.Add(SaveButton);
            contentLayout.Children.Add(NavBarLayout);

            // Map area
            var mapAreaGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var mapGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mapGrid.Children.Add(new LineGrid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ObroriaColor.MapDarkBlue
            });

            MapWidget = new MappingWidget();
            MapWidget.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            MapWidget.AutomationId = "MapWidget";
            MapWidget.SetValue(MappingWidget.IsEditableProperty, true);
            MapWidget.SetValue(MappingWidget.IsMapMovableProperty, true);
            MapWidget.HorizontalOptions = LayoutOptions.FillAndExpand;
            MapWidget.VerticalOptions = LayoutOptions.FillAndExpand;
            mapGrid.Children.Add(MapWidget);

            var headerLayout = new StackLayout
            {
                InputTransparent = true,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                Spacing = 0,
                Padding = new Thickness(17)
            };
            var headerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 18
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.6, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            WetDryModeHeader = new StackLayout
            {
                AutomationId = "WetDryModeHeader",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            Grid.SetRow(WetDryModeHeader, 0);

            WetModeIcon = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = "icon_wet_mode",
                Margin = new Thickness(5, 0),
                WidthRequest = 15,
                HeightRequest = 15,
                IsVisible = false
            };
            WetDryModeHeader.Children.Add(WetModeIcon);

            WetDryModeDisplay = new AdaptiveLabel
            {
                AutomationId = "WetDryModeDisplay",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = FindStyle("Label_White_SemiBold")
            };
            WetDryModeHeader.Children.Add(WetDryModeDisplay);
            headerGrid.Children.Add(WetDryModeHeader);
            headerLayout.Children.Add(headerGrid);
            mapGrid.Children.Add(headerLayout);

            DockOverlapMessage = new Frame
            {
                IsVisible = false,
                Opacity = 0,
                TranslationY = DOCK_OVERLAP_MESSAGE_TRANSLATIONY,
                Margin = new Thickness(50, 17),
                HasShadow = false,
                Padding = new Thickness(25, 19),
                CornerRadius = 10f,
                BackgroundColor = ObroriaColor.Cobalt90Alpha,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Content = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = TranslateText("dock_overlap_warning_message"),
                    Style = FindStyle("Label_White_SemiBold")
                }
            };
            mapGrid.Children.Add(DockOverlapMessage);
            mapAreaGrid.Children.Add(mapGrid);

            // Error banner
            var errorBannerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            var errorBannerGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

            ErrorAlertBanner = new AdaptiveStackLayout
            {
                AutomationId = "ErrorAlertBanner",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 1,
                IsVisible = true,
                Orientation = StackOrientation.Horizontal
            };
            ErrorAlertBanner.SetValue(AdaptiveStackLayout.AdaptiveMarginProperty, new Thickness(0));

            var errorTextLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            ErrorAlertBannerText = new AdaptiveLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = FindStyle("Link_H4_Header_White"),
                IsVisible = false,
                Margin = new Thickness(10, 0, 10, 0),
                AutomationId = "ErrorAlertBannerText"
            };
            ErrorAlertBannerText.SetValue(AdaptiveLabel.AdaptiveFontSizeProperty, 14d);
            errorTextLayout.Children.Add(ErrorAlertBannerText);
            ErrorAlertBanner.Children.Add(errorTextLayout);
            errorBannerGrid.Children.Add(ErrorAlertBanner);
            errorBannerLayout.Children.Add(errorBannerGrid);
            mapAreaGrid.Children.Add(errorBannerLayout);
            contentLayout.Children.Add(mapAreaGrid);

            contentLayout.Children.Add(new BoxView { HeightRequest = 1, Color = ObroriaColor.MapDividerColor });

            // Edit buttons
            ButtonGrid = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center
            };

            AddButtonGrid = new Grid
            {
                AutomationId = "AddButtonGrid",
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(17, 37, 17, 0),
                RowSpacing = 12,
                ColumnSpacing = 16
            };
            AddButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            AddButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            AddButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            AddButtonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(42) });
            AddButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            AddKeepInZoneGestureRecognizer = new TapGestureRecognizer();
            KeepInsRemainingLabel = CreateRemainingLabel();
            AddKeepInZoneButton = CreateAddButton("AddKeepInZoneButton", 0, "button_keep_in", AddKeepInZoneGestureRecognizer, KeepInsRemainingLabel);
            AddButtonGrid.Children.Add(AddKeepInZoneButton);

            AddKeepOutZoneGestureRecognizer = new TapGestureRecognizer();
            KeepOutsRemainingLabel = CreateRemainingLabel();
            AddKeepOutZoneButton = CreateAddButton("AddKeepOutZoneButton", 1, "button_keep_out", AddKeepOutZoneGestureRecognizer, KeepOutsRemainingLabel);
            AddButtonGrid.Children.Add(AddKeepOutZoneButton);

            AddVirtualWallGestureRecognizer = new TapGestureRecognizer();
            VirtualWallsRemainingLabel = CreateRemainingLabel();
            AddVirtualWallButton = CreateAddButton("AddVirtualWallButton", 2, "button_virtual_wall", AddVirtualWallGestureRecognizer, VirtualWallsRemainingLabel);
            AddButtonGrid.Children.Add(AddVirtualWallButton);

            KeepInLabel = CreateAddButtonCaption(0, "keep_in_label");
            AddButtonGrid.Children.Add(KeepInLabel);
            KeepOutLabel = CreateAddButtonCaption(1, "keep_out_label");
            AddButtonGrid.Children.Add(KeepOutLabel);
            VirtualWallLabel = CreateAddButtonCaption(2, "virtual_wall_label");
            AddButtonGrid.Children.Add(VirtualWallLabel);
            ButtonGrid.Children.Add(AddButtonGrid);

            // Area settings
            AreaSettingsLayout = new StackLayout
            {
                AutomationId = "AreaSettingsLayout",
                IsVisible = false,
                Opacity = 0,
                TranslationY = 7,
                Padding = new Thickness(0),
                Spacing = 0
            };

            AreaSettingsLabel = new Label
            {
                AutomationId = "AreaSettingsLabel",
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateText("area_settings_label"),
                Style = FindStyle("Label_White_SemiBold")
            };
            AreaSettingsLayout.Children.Add(AreaSettingsLabel);
            AreaSettingsLayout.Children.Add(new BoxView { HeightRequest = 1, Color = ObroriaColor.MapDividerColor });

            var areaSettingsContent = new ContentView { Padding = new Thickness(17, 12, 17, 0) };

            AreaSettingsGrid = new Grid
            {
                AutomationId = "AreaSettingsGrid",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                ColumnSpacing = 16
            };
            AreaSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            AreaSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            AreaSettingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            AreaSettingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            WetModeGestureRecognizer = new TapGestureRecognizer();
            WetModeButton = CreateModeImage("WetModeButton", "button_wet_mode", false, Aspect.AspectFill);
            WetModeButtonSelected = CreateModeImage("WetModeButtonSelected", "button_wet_mode_selected", true, Aspect.AspectFill);
            WetModeLabel = CreateModeLabel("WetModeLabel", "wet_mode_label");
            WetModeLayout = CreateModeLayout("WetModeLayout", 0, WetModeGestureRecognizer, WetModeButton, WetModeButtonSelected, WetModeLabel);
            AreaSettingsGrid.Children.Add(WetModeLayout);

            NoWetModeGestureRecognizer = new TapGestureRecognizer();
            NoWetModeButton = CreateModeImage("NoWetModeButton", "button_no_wet_mode", false, Aspect.AspectFill);
            NoWetModeButtonSelected = CreateModeImage("NoWetModeButtonSelected", "button_no_wet_mode_selected", true, Aspect.AspectFill);
            NoWetModeLabel = CreateModeLabel("NoWetModeLabel", "no_wet_mode_label");
            NoWetModeLayout = CreateModeLayout("NoWetModeLayout", 0, NoWetModeGestureRecognizer, NoWetModeButton, NoWetModeButtonSelected, NoWetModeLabel);
            AreaSettingsGrid.Children.Add(NoWetModeLayout);

            DryModeGestureRecognizer = new TapGestureRecognizer();
            DryModeButton = CreateModeImage("DryModeButton", "button_dry_mode", false, Aspect.AspectFill);
            DryModeButtonSelected = CreateModeImage("DryModeButtonSelected", "button_dry_mode_selected", true, Aspect.AspectFill);
            DryModeLabel = CreateModeLabel("DryModeLabel", "dry_mode_label");
            DryModeLayout = CreateModeLayout("DryModeLayout", 1, DryModeGestureRecognizer, DryModeButton, DryModeButtonSelected, DryModeLabel);
            AreaSettingsGrid.Children.Add(DryModeLayout);

            WetDryModeGestureRecognizer = new TapGestureRecognizer();
            WetDryModeButton = CreateModeImage("WetDryModeButton", "button_wet_dry_mode", false, Aspect.AspectFit);
            WetDryModeButtonSelected = CreateModeImage("WetDryModeButtonSelected", "button_wet_dry_mode_selected", true, Aspect.AspectFit);
            WetDryModeLabel = CreateModeLabel("WetDryModeLabel", "wet_dry_mode_label");
            WetDryModeLayout = CreateModeLayout("WetDryModeLayout", 1, WetDryModeGestureRecognizer, WetDryModeButton, WetDryModeButtonSelected, WetDryModeLabel);
            AreaSettingsGrid.Children.Add(WetDryModeLayout);

            RemoveLayout = new StackLayout
            {
                AutomationId = "RemoveLayout",
                Spacing = 12
            };
            RemoveLayout.SizeChanged += RemoveLayout_SizeChanged;
            Grid.SetColumn(RemoveLayout, 2);

            DeleteGestureRecognizer = new TapGestureRecognizer();
            RemoveButton = new Image
            {
                AutomationId = "RemoveButton",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill,
                Source = "button_remove"
            };
            RemoveButton.GestureRecognizers.Add(DeleteGestureRecognizer);
            RemoveLayout.Children.Add(RemoveButton);

            RemoveLabel = CreateModeLabel("RemoveLabel", "remove_label");
            RemoveLayout.Children.Add(RemoveLabel);
            AreaSettingsGrid.Children.Add(RemoveLayout);

            areaSettingsContent.Content = AreaSettingsGrid;
            AreaSettingsLayout.Children.Add(areaSettingsContent);
            ButtonGrid.Children.Add(AreaSettingsLayout);
            contentLayout.Children.Add(ButtonGrid);

            // Remove all
            RemoveAllButton = new Grid
            {
                AutomationId = "RemoveAllButton",
                Padding = new Thickness(10, 17, 10, 50),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            RemoveAllMapEditsGestureRecognizer = new TapGestureRecognizer();
            RemoveAllLabel = new Label
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = TranslateText("remove_all_label"),
                Style = FindStyle("Footnote_Bold_DarkSkyBlue")
            };
            RemoveAllLabel.GestureRecognizers.Add(RemoveAllMapEditsGestureRecognizer);
            RemoveAllButton.Children.Add(RemoveAllLabel);
            contentLayout.Children.Add(RemoveAllButton);

            rootGrid.Children.Add(contentLayout);
            mainLayout.Children.Add(rootGrid);
            Content = mainLayout;
        }

        /// <summary>
        /// Returns a new 9-wide, 10-high label on each call, so each add button gets its own count
        /// label.
        /// </summary>
        private static Label CreateRemainingLabel()
        {
            // The negative left margin of -1.5 pulls the count slightly past the button's left
            // edge.
            return new Label
            {
                Margin = new Thickness(-1.5, 2, 0, 0),
                HeightRequest = 10,
                WidthRequest = 9,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Style = FindStyle("Label_Button_Bold_White")
            };
        }

        /// <summary>
        /// The column picks one of AddButtonGrid's three 70-wide columns. The row stays 0, which is
        /// the fixed 42-high icon row.
        /// </summary>
        private static Grid CreateAddButton(string automationId, int column, string iconSource, TapGestureRecognizer gestureRecognizer, Label remainingLabel)
        {
            var button = new Grid
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Column 0, 1 and 2 match the keep-in, keep-out and virtual-wall captions, which sit
            // in row 1 of the same grid.
            Grid.SetColumn(button, column);
            // The whole button grid takes the tap, including the icon, the badge and the count.
            button.GestureRecognizers.Add(gestureRecognizer);

            // No child gets a row or column, so the icon, the badge and the count all share one
            // cell and stack in the order they are added.
            button.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = iconSource
            });
            // This badge sits in the bottom-right corner of the zone icon.
            button.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Source = "button_add"
            });
            // The remaining-count label is added last so it draws above both icons.
            button.Children.Add(remainingLabel);
            return button;
        }

        /// <summary>
        /// A new caption is made for each call, with text from the translation key and the
        /// Footnote_Bold_White style.
        /// </summary>
        private static Label CreateAddButtonCaption(int column, string textKey)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = TranslateText(textKey),
                Style = FindStyle("Footnote_Bold_White")
            };
            // Row 1 is the star-height row under the fixed 42-high icon row.
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 1);
            return label;
        }

        /// <summary>
        /// The aspect is chosen by the caller: the wet-dry pair uses AspectFit, and the other mode
        /// images use AspectFill.
        /// </summary>
        private static Image CreateModeImage(string automationId, string source, bool isSelectedImage, Aspect aspect)
        {
            var image = new Image
            {
                AutomationId = automationId,
                Aspect = aspect,
                Source = source
            };
            if (isSelectedImage)
            {
                // Only the selected variant starts hidden, so each mode shows its unselected image
                // until the selection changes.
                image.IsVisible = false;
            }
            return image;
        }

        private static Label CreateModeLabel(string automationId, string textKey)
        {
            return new Label
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = TranslateText(textKey),
                Style = FindStyle("Footnote_Bold_White")
            };
        }

        /// <summary>
        /// Stacks the icon area above its caption, 12 apart. The caller passes in the recognizer,
        /// so the page can keep its own reference for handling taps.
        /// </summary>
        private static StackLayout CreateModeLayout(string automationId, int column, TapGestureRecognizer gestureRecognizer, Image button, Image selectedButton, Label label)
        {
            var layout = new StackLayout
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 12
            };
            // Wet and no-wet layouts share column 0, and dry and wet-dry share column 1. Only one
            // of each pair is expected to be visible at a time.
            Grid.SetColumn(layout, column);

            // The images get no layout bounds, so both sit at the AbsoluteLayout's origin and
            // cover the same spot.
            var buttonLayout = new AbsoluteLayout
            {
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The tap is attached to the 42-high icon area only, so tapping the caption below does
            // not change the mode.
            buttonLayout.GestureRecognizers.Add(gestureRecognizer);
            // The unselected image is added before the selected one, so when both are visible the
            // selected image draws on top.
            buttonLayout.Children.Add(button);
            buttonLayout.Children.Add(selectedButton);

            layout.Children.Add(buttonLayout);
            layout.Children.Add(label);
            return layout;
        }

        /// <summary>
        /// The cast expects ProvideValue to return a string. Any other non-null result would throw
        /// InvalidCastException.
        /// </summary>
        private static string TranslateText(string key)
        {
            // Runs the XAML translation markup extension directly from code, with a null service
            // provider, so captions resolve through the same lookup as markup does.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Application.Current must already be set when this runs, because the lookup reads its
        /// Resources.
        /// </summary>
        private static Style FindStyle(string key)
        {
            // Throws KeyNotFoundException if the style key is not in the application resources, so
            // every key used here must exist before the page is built.
            return (Style)Application.Current.Resources[key];
        }
    }
}
