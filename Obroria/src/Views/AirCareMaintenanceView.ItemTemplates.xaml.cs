/*
 * Builds in code the visual tree for one maintenance entry. On the left is a progress wheel with a
 * type icon drawn over it and a reset button below. On the right are a header row (percentage,
 * type name, info icon) and a description, and underneath is a list of consumables that shows only
 * when the entry has any. None of the bindings sets a source, so each one resolves against the
 * binding context the built tree receives. Nested consumable rows come from a second template that
 * is delegated to MaintenanceItemTemplates. Fonts and styles are looked up through GetResource.
 */
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Ui;
using Obroria.ViewModels;
using Xamarin.Forms;
using ImageButton = Obroria.Controls.ImageButton;

namespace Obroria.Views
{
    public partial class AirCareMaintenanceView : ObroriaContentView<AirCareMaintenanceViewModel>
    {
        /// <summary>
        /// Returns object rather than View so that it has the Func&lt;object&gt; shape DataTemplate
        /// accepts, the same way LoadConsumableTemplate is passed to a DataTemplate further down.
        /// </summary>
        private object LoadMaintenanceItemTemplate()
        {
            var maintenanceWheel = new MaintenanceWheel
            {
                StyleId = "MaintenanceWheel",
                AutomationId = "MaintenanceWheel",
                HeightRequest = 87d,
                WidthRequest = 87d
            };
            maintenanceWheel.SetBinding(MaintenanceWheel.AnimateProperty, "ShouldAnimate");
            maintenanceWheel.SetBinding(MaintenanceWheel.PercentageProperty, "Percentage");

            var typeIcon = new Image { StyleId = "TypeIcon" };
            typeIcon.SetBinding(Image.SourceProperty, "ImageSource");

            var wheelLayout = new RelativeLayout
            {
                HeightRequest = 87d,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 87d
            };
            ((System.Collections.Generic.ICollection<View>)wheelLayout.Children).Add(maintenanceWheel);
            // The icon gets the middle half of the wheel's area: with the 87 by 87 layout it is
            // placed at x=21.75 and y=21.75 and sized 43.5 square, which centres it over the
            // wheel.
            wheelLayout.Children.Add(typeIcon,
                Constraint.RelativeToParent(parent => parent.Width * 0.25),
                Constraint.RelativeToParent(parent => parent.Height * 0.25),
                Constraint.RelativeToParent(parent => parent.Width * 0.5),
                Constraint.RelativeToParent(parent => parent.Height * 0.5));

            var resetButton = new ImageButton
            {
                StyleId = "ResetButton",
                Margin = new Thickness(0d, 14d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Center
            };
            // The automation id is derived from the item's AutomationId, so an item whose id is
            // Filter gives ResetConsumable_Filter; the other labelled elements below follow the
            // same pattern with their own prefixes.
            resetButton.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", stringFormat: "ResetConsumable_{0}"));
            resetButton.SetValue(ImageButton.ImageHeightProperty, 16);
            // The string is turned into an ImageSource through Xamarin.Forms' implicit conversion,
            // which loads it as a file image.
            resetButton.SetValue(ImageButton.ImageSourceProperty, (ImageSource)"icon_white_update");
            resetButton.SetValue(ImageButton.ImageWidthProperty, 16);
            resetButton.Style = (Style)GetResource("Image_Button_Cyan");
            // The markup extension is called directly with a null service provider, so the
            // translated text for reset_label is read once, when the template is built.
            resetButton.Text = (string)new TranslateExtension { Text = "reset_label" }.ProvideValue(null);

            var resetGesture = new TapGestureRecognizer { StyleId = "ResetGesture", NumberOfTapsRequired = 1 };
            // Tapping forwards to the item's ResetUsageCommand through this recognizer, not
            // through a command set on the button itself.
            resetGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ResetUsageCommand");
            resetButton.GestureRecognizers.Add(resetGesture);

            var wheelColumn = new StackLayout();
            wheelColumn.Children.Add(wheelLayout);
            wheelColumn.Children.Add(resetButton);

            var percentageLabel = new Label
            {
                StyleId = "PercentageLabel",
                FontFamily = (string)GetResource("Font_Montserrat_Bold"),
                FontSize = 17d,
                LineBreakMode = LineBreakMode.NoWrap,
                MinimumWidthRequest = 50d
            };
            percentageLabel.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", stringFormat: "ConsumableUsageStatus_{0}"));
            percentageLabel.SetBinding(Label.TextProperty, "PercentageText");
            percentageLabel.SetBinding(Label.TextColorProperty, "PercentageTextColor");

            var typeLabel = new Label
            {
                StyleId = "TypeLabel",
                FontFamily = (string)GetResource("Font_Montserrat_SemiBold"),
                FontSize = 13d,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            typeLabel.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", stringFormat: "TypeLabelText_{0}"));
            typeLabel.SetBinding(Label.TextProperty, "TypeLabelText");

            var informationButton = new Image
            {
                StyleId = "InformationButton",
                Source = "icon_info_cyan"
            };
            informationButton.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", stringFormat: "ResetPageInfoLink_{0}"));
            // The info icon is a plain Image; this recognizer is the only thing that makes it
            // tappable.
            var informationGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            informationGesture.SetBinding(TapGestureRecognizer.CommandProperty, "InformationCommand");
            informationButton.GestureRecognizers.Add(informationGesture);

            var headerRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            headerRow.Children.Add(percentageLabel);
            headerRow.Children.Add(typeLabel);
            headerRow.Children.Add(informationButton);

            var typeDescription = new Label
            {
                StyleId = "TypeDesc",
                FontFamily = (string)GetResource("Font_Montserrat_Regular"),
                FontSize = 14d,
                TextColor = Color.White
            };
            typeDescription.SetBinding(Label.TextProperty, "TypeDescription");

            var detailsColumn = new StackLayout { Margin = new Thickness(15d, 0d, 0d, 0d) };
            detailsColumn.Children.Add(headerRow);
            detailsColumn.Children.Add(typeDescription);

            var mainRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            mainRow.Children.Add(wheelColumn);
            mainRow.Children.Add(detailsColumn);

            var separator = new BoxView
            {
                BackgroundColor = ObroriaColor.InactiveWhite,
                HeightRequest = 1d
            };

            var consumablesList = new GridViewList { StyleId = "ConsumablesList" };
            // Unlike the elements above, the list and its container take their automation ids from
            // TypeLabelText rather than AutomationId.
            consumablesList.SetBinding(Element.AutomationIdProperty, new Binding("TypeLabelText", stringFormat: "ConsumableList_{0}"));
            consumablesList.SetBinding(GridViewList.ItemsSourceProperty, "Consumables");
            consumablesList.SetValue(GridViewList.StrideProperty, 1);
            // Each consumable in the bound Consumables collection is built by
            // LoadConsumableTemplate.
            consumablesList.SetValue(GridViewList.ItemTemplateProperty, new DataTemplate(LoadConsumableTemplate));

            var availableConsumables = new StackLayout
            {
                StyleId = "AvailableConsumables",
                Margin = new Thickness(0d, 26d, 0d, 0d),
                Spacing = 20d
            };
            availableConsumables.SetBinding(Element.AutomationIdProperty, new Binding("TypeLabelText", stringFormat: "AvailableConsumablesContainer_{0}"));
            // When HasConsumables is false, the separator and the list are hidden together.
            availableConsumables.SetBinding(VisualElement.IsVisibleProperty, "HasConsumables");
            availableConsumables.Children.Add(separator);
            availableConsumables.Children.Add(consumablesList);

            // Zero spacing leaves the 26 unit top margin on the consumables block as the only gap
            // below the main row.
            var container = new StackLayout { Spacing = 0d };
            container.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", stringFormat: "Container_{0}"));
            container.Children.Add(mainRow);
            container.Children.Add(availableConsumables);
            return container;
        }

        private object LoadConsumableTemplate() => MaintenanceItemTemplates.CreateConsumableWidget();

        /// <summary>
        /// Looks the key up in this view's own resources first and falls back to the
        /// application-wide dictionary, so a local entry overrides an application entry with the
        /// same key.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // If the key is in neither dictionary, the indexer throws KeyNotFoundException, and
            // the callers' casts throw if the stored value has a different type.
            return Application.Current.Resources[key];
        }
    }
}
