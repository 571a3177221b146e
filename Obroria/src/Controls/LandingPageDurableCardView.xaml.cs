/*
 * A Xamarin.Forms Frame that draws one device card: its name, model, status text, picture, Wi-Fi
 * icon and either a battery icon or a power icon. Each value comes in through a bindable property,
 * and OnPropertyChanged sends each change to the one child element it affects. The constructor
 * paints the card once from the property defaults after the XAML is loaded. The product family
 * decides which icons appear: air purifiers show the power icon and hide the battery icon, and
 * every other family keeps the battery icon.
 */
namespace Obroria.Controls
{
    using Obroria.RobotCore.Content.Models;
    using Obroria.RobotCore.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPageDurableCardView : Frame
    {
        public static readonly BindableProperty DurableFriendlyNameProperty = BindableProperty.Create(nameof(DurableFriendlyName), typeof(string), typeof(LandingPageDurableCardView), string.Empty);

        public static readonly BindableProperty DurableModelNameProperty = BindableProperty.Create(nameof(DurableModelName), typeof(string), typeof(LandingPageDurableCardView), string.Empty);

        /// <summary>
        /// The default is Robot, so until the family is set the card behaves as a battery-powered
        /// device and shows the battery icon.
        /// </summary>
        public static readonly BindableProperty DurableProductFamilyProperty = BindableProperty.Create(nameof(DurableProductFamily), typeof(ProductFamily), typeof(LandingPageDurableCardView), ProductFamily.Robot);

        public static readonly BindableProperty DurableThingNameProperty = BindableProperty.Create(nameof(DurableThingName), typeof(string), typeof(CrossWaveMenuItem), string.Empty);

        public static readonly BindableProperty OperationStatusProperty = BindableProperty.Create(nameof(OperationStatus), typeof(string), typeof(LandingPageDurableCardView), string.Empty);

        public static readonly BindableProperty ConnectivityStatusProperty = BindableProperty.Create(nameof(ConnectivityStatus), typeof(bool), typeof(LandingPageDurableCardView), false);

        /// <summary>
        /// When true, OnPropertyChanged draws the whole card at half opacity.
        /// </summary>
        public static readonly BindableProperty HasUnrecognizedShadowProperty = BindableProperty.Create(nameof(HasUnrecognizedShadow), typeof(bool), typeof(LandingPageDurableCardView), false);

        public static readonly BindableProperty PowerStatusProperty = BindableProperty.Create(nameof(PowerStatus), typeof(bool), typeof(LandingPageDurableCardView), false);

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(LandingPageDurableCardView));

        public static readonly BindableProperty BatteryStatusProperty = BindableProperty.Create(nameof(BatteryStatus), typeof(BatteryState), typeof(LandingPageDurableCardView), BatteryState.Full);

        public static readonly BindableProperty ChargingStatusProperty = BindableProperty.Create(nameof(ChargingStatus), typeof(bool), typeof(LandingPageDurableCardView), false);

        public string DurableFriendlyName
        {
            get => (string)GetValue(DurableFriendlyNameProperty);

            set => SetValue(DurableFriendlyNameProperty, value);
        }

        public string DurableModelName
        {
            get => (string)GetValue(DurableModelNameProperty);

            set => SetValue(DurableModelNameProperty, value);
        }

        public string DurableThingName
        {
            get => (string)GetValue(DurableThingNameProperty);

            set => SetValue(DurableThingNameProperty, value);
        }

        public ProductFamily DurableProductFamily
        {
            get => (ProductFamily)GetValue(DurableProductFamilyProperty);
            set => SetValue(DurableProductFamilyProperty, value);
        }

        public bool ConnectivityStatus
        {
            get => (bool)GetValue(ConnectivityStatusProperty);

            set => SetValue(ConnectivityStatusProperty, value);
        }

        public bool HasUnrecognizedShadow
        {
            get => (bool)GetValue(HasUnrecognizedShadowProperty);

            set => SetValue(HasUnrecognizedShadowProperty, value);
        }

        public bool PowerStatus
        {
            get => (bool)GetValue(PowerStatusProperty);

            set => SetValue(PowerStatusProperty, value);
        }

        public string OperationStatus
        {
            get => (string)GetValue(OperationStatusProperty);

            set => SetValue(OperationStatusProperty, value);
        }

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);

            set => SetValue(ImageProperty, value);
        }

        public BatteryState BatteryStatus
        {
            get => (BatteryState)GetValue(BatteryStatusProperty);

            set => SetValue(BatteryStatusProperty, value);
        }

        public bool ChargingStatus
        {
            get => (bool)GetValue(ChargingStatusProperty);

            set => SetValue(ChargingStatusProperty, value);
        }

        /// <summary>
        /// InitializeComponent must run first because it creates the named child elements used
        /// below. At this point every property still holds its default (empty name, disconnected,
        /// Full battery, not charging, null image), so the card starts in that state. Values set
        /// later by bindings arrive through OnPropertyChanged.
        /// </summary>
        public LandingPageDurableCardView()
        {
            InitializeComponent();

            DurableName.Text = DurableFriendlyName;

            SetConnectivityIcon();

            SetBatteryIcon();

            DurableImage.Source = Image;
        }

        /// <summary>
        /// The base call comes first so the usual property-change notification is still raised.
        /// Only one branch runs for each change, and each branch updates only the elements that
        /// depend on that property.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == DurableFriendlyNameProperty.PropertyName)
            {
                DurableName.Text = DurableFriendlyName;
            }
            else if (propertyName == DurableModelNameProperty.PropertyName)
            {
                DurableModel.Text = DurableModelName;
            }
            else if (propertyName == DurableThingNameProperty.PropertyName)
            {
                // For example, a DurableThingName of "abc" gives the AutomationId "Landing_abc",
                // which lets UI tests find this card.
                SetValue(AutomationIdProperty, $"Landing_{DurableThingName}");
            }
            else if (propertyName == OperationStatusProperty.PropertyName)
            {
                DurableStatus.Text = OperationStatus;
            }
            else if (propertyName == ConnectivityStatusProperty.PropertyName)
            {
                SetConnectivityIcon();
            }
            else if (propertyName == HasUnrecognizedShadowProperty.PropertyName)
            {
                // Values are 0.5 when HasUnrecognizedShadow is true and 1.0 when it is false.
                Opacity = HasUnrecognizedShadow ? 0.5 : 1.0;
            }
            else if (propertyName == PowerStatusProperty.PropertyName)
            {
                // For families other than AirPurifier, a power change does nothing here. If
                // PowerStatus is set before the family, the AirPurifier case below draws the icon
                // later from the current PowerStatus.
                if (DurableProductFamily == ProductFamily.AirPurifier)
                {
                    SetPowerIcon();
                }
            }
            else if (propertyName == DurableProductFamilyProperty.PropertyName)
            {
                // Only AirPurifier and CrossWave need layout changes; any other family leaves the
                // card as it is. Battery visibility is worked out again only when SetBatteryIcon
                // runs.
                switch (DurableProductFamily)
                {
                    case ProductFamily.AirPurifier:
                        SetPowerIcon();
                        BatteryIcon.IsVisible = false;
                        break;

                    case ProductFamily.CrossWave:
                        // Thickness takes left, top, right, bottom, so the image gets 5 units on
                        // the sides and bottom and none on top.
                        DurableImage.Margin = new Thickness(5, 0, 5, 5);
                        break;
                }
            }
            else if (propertyName == BatteryStatusProperty.PropertyName || propertyName == ChargingStatusProperty.PropertyName)
            {
                SetBatteryIcon();
            }
            else if (propertyName == ImageProperty.PropertyName)
            {
                DurableImage.Source = Image;
            }
        }

        /// <summary>
        /// The icon is picked from the charging flag and battery state, using the white icon set.
        /// Visibility is recomputed from the family on every call, so a battery update cannot show
        /// the icon again on an air purifier.
        /// </summary>
        private void SetBatteryIcon()
        {
            BatteryIcon.Source = ConnectedDevice.GetBatteryStateImage(ChargingStatus, BatteryStatus, useWhiteIcons: true);
            BatteryIcon.IsVisible = DurableProductFamily != ProductFamily.AirPurifier;
        }

        private void SetConnectivityIcon()
        {
            // The icon names are resolved by ImageSource.FromFile, so they must match image
            // resources bundled with the app.
            ConnectivityIcon.Source = ConnectivityStatus ?
                ImageSource.FromFile("icon_white_wifi_connected") :
                ImageSource.FromFile("icon_white_wifi_not_connected");
        }

        /// <summary>
        /// This method also makes the icon visible. Nothing in this class hides it again, so it
        /// stays shown once any air-purifier update has happened.
        /// </summary>
        private void SetPowerIcon()
        {
            PowerIcon.Source = PowerStatus ?
                ImageSource.FromFile("icon_device_card_power_on") :
                ImageSource.FromFile("icon_device_card_power_off");

            PowerIcon.IsVisible = true;
        }
    }
}
