/*
 * Shows one robot as a framed menu entry with its name, battery and Wi-Fi icons, an update label
 * and a picture. Each shown value is a bindable property. OnPropertyChanged copies a changed value
 * into the matching named element created by InitializeComponent. The battery icon is built from
 * two properties: battery state and charging.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RobotCore.Models;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RobotMenuItem : Frame
    {
        public static readonly BindableProperty RobotFriendlyNameProperty = BindableProperty.Create(nameof(RobotFriendlyName), typeof(string), typeof(RobotMenuItem), string.Empty, BindingMode.TwoWay);

        public string RobotFriendlyName
        {
            get => (string)GetValue(RobotFriendlyNameProperty);
            set => SetValue(RobotFriendlyNameProperty, value);
        }

        public static readonly BindableProperty ThingNameProperty = BindableProperty.Create(nameof(ThingName), typeof(string), typeof(RobotMenuItem), string.Empty, BindingMode.TwoWay);

        public string ThingName
        {
            get => (string)GetValue(ThingNameProperty);
            set => SetValue(ThingNameProperty, value);
        }

        public static readonly BindableProperty BatteryStatusProperty = BindableProperty.Create(nameof(BatteryStatus), typeof(BatteryState), typeof(RobotMenuItem), BatteryState.Full, BindingMode.TwoWay);

        public BatteryState BatteryStatus
        {
            get => (BatteryState)GetValue(BatteryStatusProperty);
            set => SetValue(BatteryStatusProperty, value);
        }

        public static readonly BindableProperty ChargingStatusProperty = BindableProperty.Create(nameof(ChargingStatus), typeof(bool), typeof(RobotMenuItem), false, BindingMode.TwoWay);

        public bool ChargingStatus
        {
            get => (bool)GetValue(ChargingStatusProperty);
            set => SetValue(ChargingStatusProperty, value);
        }

        public static readonly BindableProperty ConnectivityStatusProperty = BindableProperty.Create(nameof(ConnectivityStatus), typeof(bool), typeof(RobotMenuItem), false, BindingMode.TwoWay);

        public bool ConnectivityStatus
        {
            get => (bool)GetValue(ConnectivityStatusProperty);
            set => SetValue(ConnectivityStatusProperty, value);
        }

        public static readonly BindableProperty UpdateAvailableProperty = BindableProperty.Create(nameof(UpdateAvailable), typeof(bool), typeof(RobotMenuItem), false, BindingMode.TwoWay);

        public bool UpdateAvailable
        {
            get => (bool)GetValue(UpdateAvailableProperty);
            set => SetValue(UpdateAvailableProperty, value);
        }

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(RobotMenuItem), null, BindingMode.TwoWay);

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public RobotMenuItem()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the named elements. Bindings have not
            // run yet, so this shows the defaults: empty name, Full battery, not charging,
            // disconnected, label hidden, no image. Later values arrive through OnPropertyChanged.
            RobotName.Text = RobotFriendlyName;
            SetBatteryIcon();
            SetConnectivityIcon();
            UpdateAvailableLabel.IsVisible = UpdateAvailable;
            RobotImage.Source = Image;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call comes first so the normal change notification still fires before the
            // visuals are refreshed.
            base.OnPropertyChanged(propertyName);

            // Names are compared with each BindableProperty's PropertyName. Any other property,
            // such as ThingName, refreshes nothing here.
            if (propertyName == RobotFriendlyNameProperty.PropertyName)
            {
                RobotName.Text = RobotFriendlyName;
            }
            else if (propertyName == BatteryStatusProperty.PropertyName || propertyName == ChargingStatusProperty.PropertyName)
            {
                SetBatteryIcon();
            }
            else if (propertyName == ConnectivityStatusProperty.PropertyName)
            {
                SetConnectivityIcon();
            }
            else if (propertyName == UpdateAvailableProperty.PropertyName)
            {
                UpdateAvailableLabel.IsVisible = UpdateAvailable;
            }
            else if (propertyName == ImageProperty.PropertyName)
            {
                RobotImage.Source = Image;
            }
        }

        private void SetBatteryIcon()
        {
            // ConnectedDevice chooses the image. The third argument is always passed as false
            // here.
            BatteryIcon.Source = ConnectedDevice.GetBatteryStateImage(ChargingStatus, BatteryStatus, false);
        }

        private void SetConnectivityIcon()
        {
            // A true value shows the connected Wi-Fi image and false shows the disconnected one;
            // each is loaded by file name.
            ConnectivityIcon.Source = ConnectivityStatus ? ImageSource.FromFile("icon_wifi_connected") : ImageSource.FromFile("icon_wifi_disconnected");
        }

    }

    /// <summary>
    /// Adds no members or behaviour to Label.
    /// </summary>
    public class RobotStatusLabel : Label
    {
        public RobotStatusLabel()
        {
        }
    }
}
