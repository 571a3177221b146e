/*
 * Builds a menu card for one air purifier entirely in code. The bindable properties are the card's
 * inputs, and child views read them through bindings whose source is the card itself. The one
 * exception is ConnectivityStatus, which swaps the Wi-Fi icon through a change callback rather
 * than a binding. Styles come from the running application's resources when the card is
 * constructed.
 */
using Obroria.Internationalization;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// The menu card of an air purifier: its picture, name, Wi-Fi state and whether a firmware
    /// update is available (an air purifier has no battery).
    /// </summary>
    public class AirPurifierMenuItem : Frame
    {
        public static readonly BindableProperty AirPurifierFriendlyNameProperty = BindableProperty.Create(nameof(AirPurifierFriendlyName), typeof(string), typeof(AirPurifierMenuItem), string.Empty);
        public static readonly BindableProperty ThingNameProperty = BindableProperty.Create(nameof(ThingName), typeof(string), typeof(AirPurifierMenuItem), string.Empty);
        /// <summary>
        /// Forms runs this callback only when the value actually changes. The default false
        /// therefore never reaches it, which is why _connectivityIcon starts out with the
        /// disconnected icon.
        /// </summary>
        public static readonly BindableProperty ConnectivityStatusProperty = BindableProperty.Create(nameof(ConnectivityStatus), typeof(bool), typeof(AirPurifierMenuItem), false,
            propertyChanged: (b, o, n) => ((AirPurifierMenuItem)b)._connectivityIcon.Source = (bool)n ? "icon_wifi_connected" : "icon_wifi_disconnected");
        /// <summary>
        /// Starts false, so the update label below stays hidden until this is set.
        /// </summary>
        public static readonly BindableProperty UpdateAvailableProperty = BindableProperty.Create(nameof(UpdateAvailable), typeof(bool), typeof(AirPurifierMenuItem), false);
        /// <summary>
        /// Has no default, so the picture is empty until Image is set.
        /// </summary>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(AirPurifierMenuItem));

        /// <summary>
        /// EndAndExpand takes up the leftover width, which pins the icon to the right edge. Start
        /// keeps the icon at the top of the 60-unit row.
        /// </summary>
        readonly Image _connectivityIcon = new Image { Source = "icon_wifi_disconnected", HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start };

        public AirPurifierMenuItem()
        {
            CornerRadius = 4;
            Margin = new Thickness(10, 2, 10, 0);
            BackgroundColor = Color.White;
            HasShadow = false;

            // Each binding sets source: this. The card's BindingContext can then be any item
            // without breaking the card's own links.
            var image = new Image { WidthRequest = 50, Aspect = Aspect.AspectFit, Margin = new Thickness(0, 0, 10, 0) };
            image.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Image), source: this));
            // TailTruncation keeps a long name on one line and ends it with an ellipsis.
            var name = new Label { AutomationId = "DurableName", LineBreakMode = LineBreakMode.TailTruncation, Style = Find("Text_Subhead") };
            name.SetBinding(Label.TextProperty, new Binding(nameof(AirPurifierFriendlyName), source: this));
            // The text is looked up once, here. If StringProviderService is null, the text is null
            // and the label shows nothing even when it is visible.
            var update = new Label { Text = TranslateExtension.StringProviderService?.GetString("firmware_update_available_status_label"), Style = Find("Menu_Update_Firmware") };
            update.SetBinding(IsVisibleProperty, new Binding(nameof(UpdateAvailable), source: this));
            var texts = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.CenterAndExpand, Children = { name, update } };
            // Children run left to right: picture, then name and update text stacked with no
            // spacing, then the Wi-Fi icon.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 60, Children = { image, texts, _connectivityIcon } };
        }

        /// <summary>
        /// Returns null when there is no current Application, when the key is missing, or when the
        /// resource is not a Style. A null Style leaves the control with its default look. A card
        /// built before the app's resources are loaded stays unstyled.
        /// </summary>
        static Style Find(string key) => Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value as Style : null;

        public string AirPurifierFriendlyName
        {
            get => (string)GetValue(AirPurifierFriendlyNameProperty);
            set => SetValue(AirPurifierFriendlyNameProperty, value);
        }

        public string ThingName
        {
            get => (string)GetValue(ThingNameProperty);
            set => SetValue(ThingNameProperty, value);
        }

        public bool ConnectivityStatus
        {
            get => (bool)GetValue(ConnectivityStatusProperty);
            set => SetValue(ConnectivityStatusProperty, value);
        }

        public bool UpdateAvailable
        {
            get => (bool)GetValue(UpdateAvailableProperty);
            set => SetValue(UpdateAvailableProperty, value);
        }

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
    }
}
