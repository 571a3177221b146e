/*
 * Builds the maintenance screen's control tree in code rather than XAML. The screen is one
 * scrolling column: battery and robot images, replenishment options, filter life with a progress
 * bar and reset control, and a templated consumables list. Below those come the Dash Replenishment
 * setup and manage panels, a horizontal video strip and a user guide list. Named controls are kept
 * in fields, while purely decorative ones stay local. The tap recognizers and buttons get no
 * handlers here. Visible text comes from Translate with fixed resource keys.
 */
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2.Replenishment;
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static Obroria.Views.MaintenanceItemTemplates;

namespace Obroria.Views
{
    public partial class ProductControlMaintenanceView : ObroriaContentView<ProductControlMaintenanceViewModel>
    {
        /// <summary>
        /// Assigned in InitializeComponent, so each field stays null until that method has run.
        /// </summary>
        Image RobotBatteryIcon;
        Image RobotMaintenanceImage;
        StackLayout ReplenishmentContainer;
        ReplenishmentCollapsable ReplenishmentEnrollCollapsable;
        Frame AutoReplenishmentManageButton;
        TapGestureRecognizer ARManageTapGestureRecognizer;
        TintableImage ARManageArrowIcon;
        Grid RobotFilterStatusContainer;
        Button InfoIcon;
        Label MaxLife;
        FilterProgressBar FilterProgressBar;
        TapGestureRecognizer ResetProgressGesture;
        GridViewList ConsumablesContainer;
        StackLayout DashReplenishmentLayout;
        StackLayout SetUpDashReplenishmentLayout;
        AdaptiveButton SetUpDashReplenishmentButton;
        StackLayout ManageDashReplenishmentLayout;
        Label DashReplenishmentStatus;
        Frame ManageDashReplenishmentFrame;
        TapGestureRecognizer ManageDashReplenishmentRecognizer;
        StackLayout SupportVideosContentContainer;
        HorizontalScrollView VideosScroll;
        StackLayout UserGuidesContentContainer;
        GridViewList UserGuidesList;

        /// <summary>
        /// Controls are created before the containers that hold them, because collection
        /// initializers copy the current field value; reordering would insert null children.
        /// </summary>
        /// <summary>
        /// One maintenance row (wheel, labels, reset button and replacement parts), built by the
        /// template loader in ProductControlMaintenanceView.ConsumableItemTemplate.
        /// </summary>
        object CreateConsumableItem() => new ConsumableItemTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate();

        void InitializeComponent()
        {
            RobotBatteryIcon = new Image
            {
                StyleId = "RobotBatteryIcon",
                Source = "icon_battery_full",
                Margin = new Thickness(0, 20, 20, 0),
                HorizontalOptions = LayoutOptions.End
            };

            RobotMaintenanceImage = new Image
            {
                StyleId = "RobotMaintenanceImage",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 35, 0, 0)
                    : Device.RuntimePlatform == Device.Android ? new Thickness(45, 35, 45, 60)
                    : new Thickness(0)
            };

            ReplenishmentEnrollCollapsable = new ReplenishmentCollapsable
            {
                StyleId = "ReplenishmentEnrollCollapsable",
                IsVisible = false,
                Margin = new Thickness(0, 0, 0, 5)
            };

            ARManageTapGestureRecognizer = new TapGestureRecognizer
            {
                StyleId = "ARManageTapGestureRecognizer",
                NumberOfTapsRequired = 1
            };

            ARManageArrowIcon = new TintableImage
            {
                StyleId = "ARManageArrowIcon",
                Source = "icon_white_down",
                Rotation = -90,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TintColor = ObroriaColor.Cyan
            };

            AutoReplenishmentManageButton = new Frame
            {
                StyleId = "AutoReplenishmentManageButton",
                Opacity = 0.2,
                Padding = new Thickness(0),
                BackgroundColor = ObroriaColor.PaleSkyBlue20Alpha,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "AutoReplenishmentManageButton",
                GestureRecognizers = { ARManageTapGestureRecognizer },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(12, 8, 8, 8),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new Label
                        {
                            Text = Translate("manage_auto_replenishment_items"),
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalTextAlignment = TextAlignment.Center,
                            TextColor = Color.White,
                            FontSize = 14,
                            Style = (Style) Application.Current.Resources["Label_DarkNavy_SemiBold"]
                        },
                        ARManageArrowIcon
                    }
                }
            };

            ReplenishmentContainer = new StackLayout
            {
                StyleId = "ReplenishmentContainer",
                Children =
                {
                    new StackLayout
                    {
                        Margin = new Thickness(20, 15, 20, 20),
                        Children =
                        {
                            new Label
                            {
                                Text = Translate("replenishment_options_label"),
                                Style = (Style) Application.Current.Resources["Subhead_White"],
                                Margin = new Thickness(0, 0, 0, 10)
                            },
                            ReplenishmentEnrollCollapsable,
                            AutoReplenishmentManageButton
                        }
                    },
                    new BoxView
                    {
                        HeightRequest = 2,
                        Margin = new Thickness(20, 0, 20, 20),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = ObroriaColor.TranslucentWhite
                    }
                }
            };

            InfoIcon = new Button
            {
                StyleId = "InfoIcon",
                Image = "icon_info_cyan",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 16,
                WidthRequest = 40,
                BackgroundColor = Color.Transparent,
                AutomationId = "ResetPageInfoLink"
            };

            MaxLife = new Label
            {
                StyleId = "MaxLife",
                Style = (Style) Application.Current.Resources["Text_Body_Bold"],
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            FilterProgressBar = new FilterProgressBar
            {
                StyleId = "FilterProgressBar",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            ResetProgressGesture = new TapGestureRecognizer
            {
                StyleId = "ResetProgressGesture",
                NumberOfTapsRequired = 1
            };

            var filterLifeHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label
                    {
                        Style = (Style) Application.Current.Resources["Subhead_White"],
                        Text = Translate("filter_life_label"),
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center
                    },
                    InfoIcon,
                    MaxLife,
                    new Label
                    {
                        Text = Translate("filter_life_duration_label"),
                        Style = (Style) Application.Current.Resources["Footnote_White"],
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(4, 0, 0, 0)
                    }
                }
            };

            var resetButton = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                AutomationId = "ResetPageResetButton",
                GestureRecognizers = { ResetProgressGesture },
                Children =
                {
                    new Image
                    {
                        Source = "icon_refresh_cyan",
                        Aspect = Aspect.AspectFit,
                        HeightRequest = 14,
                        VerticalOptions = LayoutOptions.Center
                    },
                    new Label
                    {
                        Text = Translate("reset_label"),
                        Style = (Style) Application.Current.Resources["Text_Subhead_Blue"],
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };

            RobotFilterStatusContainer = new Grid
            {
                StyleId = "RobotFilterStatusContainer",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 14,
                RowSpacing = 14,
                AutomationId = "RobotFilterStatus",
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            RobotFilterStatusContainer.Children.Add(filterLifeHeader, 0, 0);
            RobotFilterStatusContainer.Children.Add(FilterProgressBar, 0, 1);
            RobotFilterStatusContainer.Children.Add(resetButton, 1, 1);

            ConsumablesContainer = new GridViewList
            {
                StyleId = "ConsumablesContainer",
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Stride = 1,
                RowSpacing = 44,
                AutomationId = "ConsumablesContainer",
                ItemTemplate = new DataTemplate(CreateConsumableItem)
            };

            var dashLogoGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 5, 0, 10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(90.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(114, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(90.5, GridUnitType.Star) }
                }
            };
            dashLogoGrid.Children.Add(new Image { Source = "logo_dash_replenishment_white" }, 1, 0);

            SetUpDashReplenishmentButton = new AdaptiveButton
            {
                StyleId = "SetUpDashReplenishmentButton",
                Style = (Style) Application.Current.Resources["Adaptive_Button_Primary"],
                Text = Translate("maintenance_dash_replenishment_get_started_button"),
                HeightRequest = 45,
                AutomationId = "SetupDashReplenishmentItemsButton"
            };

            SetUpDashReplenishmentLayout = new StackLayout
            {
                StyleId = "SetUpDashReplenishmentLayout",
                Padding = new Thickness(20, 0, 20, 0),
                Children =
                {
                    dashLogoGrid,
                    new AdaptiveLabel
                    {
                        Style = (Style) Application.Current.Resources["Adaptive_Callout_White"],
                        HorizontalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(0, 0, 0, 15),
                        Text = Translate("maintenance_dash_replenishment_teaser_body")
                    },
                    SetUpDashReplenishmentButton
                }
            };

            DashReplenishmentStatus = new Label
            {
                StyleId = "DashReplenishmentStatus",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Opacity = 0.5,
                Margin = new Thickness(0, 20),
                IsVisible = false,
                Style = (Style) Application.Current.Resources["Footnote_Bold_White"]
            };

            ManageDashReplenishmentRecognizer = new TapGestureRecognizer
            {
                StyleId = "ManageDashReplenishmentRecognizer",
                NumberOfTapsRequired = 1
            };

            ManageDashReplenishmentFrame = new Frame
            {
                StyleId = "ManageDashReplenishmentFrame",
                CornerRadius = 4,
                Padding = new Thickness(20, 6, 20, 6),
                HasShadow = false,
                BackgroundColor = ObroriaColor.PaleSkyBlue20Alpha,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                GestureRecognizers = { ManageDashReplenishmentRecognizer },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new Label
                        {
                            Text = Translate("maintenance_dash_replenishment_manage_items_button"),
                            Style = (Style) Application.Current.Resources["Text_Subhead_White"]
                        },
                        new Image
                        {
                            Source = "icon_cyan_button_disclosure_arrow",
                            HorizontalOptions = LayoutOptions.EndAndExpand
                        }
                    }
                }
            };

            ManageDashReplenishmentLayout = new StackLayout
            {
                StyleId = "ManageDashReplenishmentLayout",
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Label
                            {
                                Text = Translate("maintenance_dash_replenishment"),
                                Margin = new Thickness(0, 20),
                                VerticalOptions = LayoutOptions.Center,
                                Style = (Style) Application.Current.Resources["Text_Subhead_White"]
                            },
                            DashReplenishmentStatus
                        }
                    },
                    ManageDashReplenishmentFrame
                }
            };

            DashReplenishmentLayout = new StackLayout
            {
                StyleId = "DashReplenishmentLayout",
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = ObroriaColor.InactiveWhite,
                        HeightRequest = 1
                    },
                    SetUpDashReplenishmentLayout,
                    ManageDashReplenishmentLayout
                }
            };

            VideosScroll = new HorizontalScrollView
            {
                StyleId = "VideosScroll",
                Orientation = ScrollOrientation.Horizontal,
                ItemTemplate = new DataTemplate(CreateSupportVideoItem)
            };

            SupportVideosContentContainer = new StackLayout
            {
                StyleId = "SupportVideosContentContainer",
                Spacing = 0,
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = ObroriaColor.InactiveWhite,
                        HeightRequest = 1
                    },
                    new Label
                    {
                        Text = Translate("maintenance_how_to_label"),
                        Margin = new Thickness(0, 20),
                        Style = (Style) Application.Current.Resources["Text_Subhead_White"]
                    },
                    VideosScroll
                }
            };

            UserGuidesList = new GridViewList
            {
                StyleId = "UserGuidesList",
                Stride = 1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 10,
                ItemTemplate = new DataTemplate(CreateUserGuideItem)
            };

            UserGuidesContentContainer = new StackLayout
            {
                StyleId = "UserGuidesContentContainer",
                Spacing = 0,
                Margin = new Thickness(0, 20, 0, 0),
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = ObroriaColor.InactiveWhite,
                        HeightRequest = 1
                    },
                    new Label
                    {
                        Text = Translate("maintenance_user_guides_label"),
                        Margin = new Thickness(0, 20),
                        VerticalOptions = LayoutOptions.Start,
                        Style = (Style) Application.Current.Resources["Text_Subhead_White"]
                    },
                    UserGuidesList
                }
            };

            Content = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Padding = new Thickness(0),
                    Children =
                    {
                        RobotBatteryIcon,
                        RobotMaintenanceImage,
                        ReplenishmentContainer,
                        new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 20,
                            Padding = new Thickness(20, 0, 20, 30),
                            Children =
                            {
                                RobotFilterStatusContainer,
                                ConsumablesContainer,
                                DashReplenishmentLayout,
                                SupportVideosContentContainer,
                                UserGuidesContentContainer
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Gets localized text by calling the translate markup extension directly in code, passing
        /// null for the XAML service provider.
        /// </summary>
        static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
