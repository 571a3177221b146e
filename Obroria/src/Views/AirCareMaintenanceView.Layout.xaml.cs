/*
 * Builds the maintenance page's view tree in code. A navy RelativeLayout holds a scroll view and a
 * loading spinner grid, both sized to the parent. The spinner is added second, so it draws over
 * the content. The scrolled stack holds a header image, replenishment options, a consumables list,
 * dash replenishment set-up and manage panels, and support video and user guide sections. Fields
 * keep the controls that start hidden, take taps or show lists.
 */
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2.Replenishment;
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class AirCareMaintenanceView : ObroriaContentView<AirCareMaintenanceViewModel>
    {
        RelativeLayout AirCareMaintenanceIdentifier;
        Image MaintenanceImage;
        StackLayout ReplenishmentContainer;
        ReplenishmentCollapsable ReplenishmentEnrollCollapsable;
        Frame AutoReplenishmentManageButton;
        TapGestureRecognizer ARManageTapGestureRecognizer;
        TintableImage ARManageArrowIcon;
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
        Grid LoadingSpinner;

        /// <summary>
        /// Loaders for the item templates of the lists this page builds.
        /// </summary>
        class ConsumableItemTemplate
        {
            public AirCareMaintenanceView root;
            /// <summary>
            /// The DataTemplate calls this for each consumable cell, so root must be set first or
            /// the call throws.
            /// </summary>
            public object LoadDataTemplate() => root.LoadMaintenanceItemTemplate();
        }

        class SupportVideoItemTemplate
        {
            public AirCareMaintenanceView root;
            public object LoadDataTemplate() => MaintenanceItemTemplates.CreateSupportVideoItem();
        }

        class UserGuideItemTemplate
        {
            public AirCareMaintenanceView root;
            public object LoadDataTemplate() => MaintenanceItemTemplates.CreateUserGuideItem();
        }

        /// <summary>
        /// Every field stays null until this method assigns it, so it must run before any of them
        /// is read.
        /// </summary>
        private void InitializeComponent()
        {
            AutomationId = "AircareMaintenancePage";

            AirCareMaintenanceIdentifier = new RelativeLayout
            {
                AutomationId = "AirCareMaintenanceIdentifier",
                BackgroundColor = ObroriaColor.Navy
            };

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            RelativeLayout.SetHeightConstraint(scroll, Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.SetWidthConstraint(scroll, Constraint.RelativeToParent(parent => parent.Width));

            var mainLayout = new MainStackLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainLayout.SetValue(MainStackLayout.UsesBottomSafeAreaPaddingProperty, true);

            MaintenanceImage = new Image
            {
                Margin = new Thickness(0, 35, 0, 60),
                AutomationId = "MaintenanceImage",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            mainLayout.Children.Add(MaintenanceImage);

            ReplenishmentContainer = new StackLayout();

            var replenishmentOptions = new StackLayout
            {
                Margin = new Thickness(20, 15, 20, 20)
            };

            var optionsLabel = new Label
            {
                Text = Translate("replenishment_options_label"),
                Style = GetStyle("Subhead_White"),
                Margin = new Thickness(0, 0, 0, 10)
            };
            replenishmentOptions.Children.Add(optionsLabel);

            ReplenishmentEnrollCollapsable = new ReplenishmentCollapsable
            {
                IsVisible = false,
                Margin = new Thickness(0, 0, 0, 5)
            };
            replenishmentOptions.Children.Add(ReplenishmentEnrollCollapsable);

            AutoReplenishmentManageButton = new Frame
            {
                Opacity = 0.2,
                Padding = new Thickness(0),
                BackgroundColor = ObroriaColor.PaleSkyBlue20Alpha,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "AutoReplenishmentManageButton"
            };
            ARManageTapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            AutoReplenishmentManageButton.GestureRecognizers.Add(ARManageTapGestureRecognizer);

            var manageLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(12, 8, 8, 8),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var manageLabel = new Label
            {
                Text = Translate("manage_auto_replenishment_items"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = 14,
                Style = GetStyle("Label_DarkNavy_SemiBold")
            };
            manageLayout.Children.Add(manageLabel);

            ARManageArrowIcon = new TintableImage
            {
                Source = "icon_white_down",
                Rotation = -90,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            ARManageArrowIcon.SetValue(TintableImage.TintColorProperty, ObroriaColor.Cyan);
            manageLayout.Children.Add(ARManageArrowIcon);

            AutoReplenishmentManageButton.Content = manageLayout;
            replenishmentOptions.Children.Add(AutoReplenishmentManageButton);
            ReplenishmentContainer.Children.Add(replenishmentOptions);

            var divider = new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(20, 0, 20, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ObroriaColor.TranslucentWhite
            };
            ReplenishmentContainer.Children.Add(divider);
            mainLayout.Children.Add(ReplenishmentContainer);

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            ConsumablesContainer = new GridViewList
            {
                AutomationId = "ConsumablesContainer",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            ConsumablesContainer.SetValue(GridViewList.OrientationProperty, StackOrientation.Vertical);
            ConsumablesContainer.SetValue(Grid.RowSpacingProperty, 44d);
            ConsumablesContainer.SetValue(GridViewList.StrideProperty, 1);
            ConsumablesContainer.SetValue(GridViewList.ItemTemplateProperty,
                new DataTemplate(new ConsumableItemTemplate { root = this }.LoadDataTemplate));
            contentLayout.Children.Add(ConsumablesContainer);

            DashReplenishmentLayout = new StackLayout();

            var dashTopDivider = new BoxView
            {
                BackgroundColor = ObroriaColor.InactiveWhite,
                HeightRequest = 1
            };
            DashReplenishmentLayout.Children.Add(dashTopDivider);

            SetUpDashReplenishmentLayout = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0)
            };

            var logoGrid = new Grid
            {
                Margin = new Thickness(0, 5, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90.5, GridUnitType.Star) });
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(114, GridUnitType.Star) });
            logoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90.5, GridUnitType.Star) });

            var dashLogo = new Image
            {
                Source = "logo_dash_replenishment_white"
            };
            Grid.SetColumn(dashLogo, 1);
            logoGrid.Children.Add(dashLogo);
            SetUpDashReplenishmentLayout.Children.Add(logoGrid);

            var teaserLabel = new AdaptiveLabel
            {
                Margin = new Thickness(0, 0, 0, 15),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetStyle("Adaptive_Callout_White"),
                Text = Translate("maintenance_dash_replenishment_teaser_body")
            };
            SetUpDashReplenishmentLayout.Children.Add(teaserLabel);

            SetUpDashReplenishmentButton = new AdaptiveButton
            {
                AutomationId = "SetUpDashReplenishmentButton",
                HeightRequest = 45,
                Style = GetStyle("Adaptive_Button_Primary"),
                Text = Translate("maintenance_dash_replenishment_get_started_button")
            };
            SetUpDashReplenishmentLayout.Children.Add(SetUpDashReplenishmentButton);
            DashReplenishmentLayout.Children.Add(SetUpDashReplenishmentLayout);

            ManageDashReplenishmentLayout = new StackLayout
            {
                IsVisible = false
            };

            var statusRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var dashLabel = new Label
            {
                Margin = new Thickness(0, 20),
                Style = GetStyle("Text_Subhead_White"),
                Text = Translate("maintenance_dash_replenishment"),
                VerticalOptions = LayoutOptions.Center
            };
            statusRow.Children.Add(dashLabel);

            DashReplenishmentStatus = new Label
            {
                Margin = new Thickness(0, 20),
                AutomationId = "DashReplenishmentStatus",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                Opacity = 0.5,
                Style = GetStyle("Footnote_Bold_White"),
                VerticalOptions = LayoutOptions.Center
            };
            statusRow.Children.Add(DashReplenishmentStatus);
            ManageDashReplenishmentLayout.Children.Add(statusRow);

            ManageDashReplenishmentFrame = new Frame
            {
                Padding = new Thickness(20, 6, 20, 6),
                BackgroundColor = ObroriaColor.PaleSkyBlue20Alpha,
                CornerRadius = 4f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            ManageDashReplenishmentRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            ManageDashReplenishmentFrame.GestureRecognizers.Add(ManageDashReplenishmentRecognizer);

            var manageFrameLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var manageItemsLabel = new Label
            {
                Style = GetStyle("Text_Subhead_White"),
                Text = Translate("maintenance_dash_replenishment_manage_items_button")
            };
            manageFrameLayout.Children.Add(manageItemsLabel);

            var disclosureArrow = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = "icon_cyan_button_disclosure_arrow"
            };
            manageFrameLayout.Children.Add(disclosureArrow);

            ManageDashReplenishmentFrame.Content = manageFrameLayout;
            ManageDashReplenishmentLayout.Children.Add(ManageDashReplenishmentFrame);
            DashReplenishmentLayout.Children.Add(ManageDashReplenishmentLayout);
            contentLayout.Children.Add(DashReplenishmentLayout);

            SupportVideosContentContainer = new StackLayout
            {
                IsVisible = false,
                Spacing = 0
            };

            var videosDivider = new BoxView
            {
                BackgroundColor = ObroriaColor.InactiveWhite,
                HeightRequest = 1
            };
            SupportVideosContentContainer.Children.Add(videosDivider);

            var howToLabel = new Label
            {
                Margin = new Thickness(0, 20),
                Style = GetStyle("Text_Subhead_White"),
                Text = Translate("maintenance_how_to_label")
            };
            SupportVideosContentContainer.Children.Add(howToLabel);

            VideosScroll = new HorizontalScrollView
            {
                Orientation = ScrollOrientation.Horizontal
            };
            VideosScroll.SetValue(HorizontalScrollView.ItemTemplateProperty,
                new DataTemplate(new SupportVideoItemTemplate { root = this }.LoadDataTemplate));
            SupportVideosContentContainer.Children.Add(VideosScroll);
            contentLayout.Children.Add(SupportVideosContentContainer);

            UserGuidesContentContainer = new StackLayout
            {
                IsVisible = false,
                Spacing = 0
            };

            var guidesDivider = new BoxView
            {
                BackgroundColor = ObroriaColor.InactiveWhite,
                HeightRequest = 1
            };
            UserGuidesContentContainer.Children.Add(guidesDivider);

            var guidesLabel = new Label
            {
                Margin = new Thickness(0, 20),
                Style = GetStyle("Text_Subhead_White"),
                Text = Translate("maintenance_user_guides_label"),
                VerticalOptions = LayoutOptions.Start
            };
            UserGuidesContentContainer.Children.Add(guidesLabel);

            UserGuidesList = new GridViewList
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            UserGuidesList.SetValue(Grid.RowSpacingProperty, 10d);
            UserGuidesList.SetValue(GridViewList.StrideProperty, 1);
            UserGuidesList.SetValue(GridViewList.ItemTemplateProperty,
                new DataTemplate(new UserGuideItemTemplate { root = this }.LoadDataTemplate));
            UserGuidesContentContainer.Children.Add(UserGuidesList);
            contentLayout.Children.Add(UserGuidesContentContainer);

            mainLayout.Children.Add(contentLayout);
            scroll.Content = mainLayout;
            ((System.Collections.Generic.ICollection<View>)AirCareMaintenanceIdentifier.Children).Add(scroll);

            LoadingSpinner = new Grid
            {
                AutomationId = "LoadingSpinner"
            };
            RelativeLayout.SetHeightConstraint(LoadingSpinner, Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.SetWidthConstraint(LoadingSpinner, Constraint.RelativeToParent(parent => parent.Width));

            var spinnerImage = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "loading_spinner_cyan",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            spinnerImage.Effects.Add(new SpinEffect { Duration = 700 });
            LoadingSpinner.Children.Add(spinnerImage);
            ((System.Collections.Generic.ICollection<View>)AirCareMaintenanceIdentifier.Children).Add(LoadingSpinner);

            Content = AirCareMaintenanceIdentifier;
        }

        private static string Translate(string key)
        {
            // Calls the TranslateExtension markup extension directly, passing no service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static Style GetStyle(string key)
        {
            // The cast throws if the resource under key is not a Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
