/*
 * A Frame-based menu tile that shows one device's name, battery state, connectivity, update badge
 * and image, each held in a one-way bindable property. The constructor copies the current values
 * into the named child views, and OnPropertyChanged copies a value again whenever its property
 * changes afterwards. Battery level and charging share one icon, so a change to either rebuilds it
 * through SetBatteryIcon.
 */
using Obroria.RobotCore.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrossWaveMenuItem : Frame
    {
        public static readonly BindableProperty CrossWaveFriendlyNameProperty = BindableProperty.Create(nameof(CrossWaveFriendlyName), typeof(string), typeof(CrossWaveMenuItem), string.Empty, BindingMode.OneWay);
        public string CrossWaveFriendlyName
        {
            get => (string)GetValue(CrossWaveFriendlyNameProperty);
            set => SetValue(CrossWaveFriendlyNameProperty, value);
        }

        public static readonly BindableProperty ThingNameProperty = BindableProperty.Create(nameof(ThingName), typeof(string), typeof(CrossWaveMenuItem), string.Empty, BindingMode.OneWay);
        public string ThingName
        {
            get => (string)GetValue(ThingNameProperty);
            set => SetValue(ThingNameProperty, value);
        }

        /// <summary>
        /// Defaults to Full, so the battery icon shows that level until a real value is set.
        /// </summary>
        public static readonly BindableProperty BatteryStatusProperty = BindableProperty.Create(nameof(BatteryStatus), typeof(BatteryState), typeof(CrossWaveMenuItem), BatteryState.Full, BindingMode.OneWay);

        public BatteryState BatteryStatus
        {
            get => (BatteryState)GetValue(BatteryStatusProperty);
            set => SetValue(BatteryStatusProperty, value);
        }

        /// <summary>
        /// Defaults to false, so a new tile shows the disconnected icon until a binding supplies
        /// true.
        /// </summary>
        public static readonly BindableProperty ConnectivityStatusProperty = BindableProperty.Create(nameof(ConnectivityStatus), typeof(bool), typeof(CrossWaveMenuItem), default(bool), BindingMode.OneWay);

        public bool ConnectivityStatus
        {
            get => (bool)GetValue(ConnectivityStatusProperty);
            set => SetValue(ConnectivityStatusProperty, value);
        }

        public static readonly BindableProperty UpdateAvailableProperty = BindableProperty.Create(nameof(UpdateAvailable), typeof(bool), typeof(CrossWaveMenuItem), default(bool), BindingMode.OneWay);

        public bool UpdateAvailable
        {
            get => (bool)GetValue(UpdateAvailableProperty);
            set => SetValue(UpdateAvailableProperty, value);
        }

        public ImageSource Image
        {
            get => GetValue(ImageProperty) as ImageSource;
            set => SetValue(ImageProperty, value);
        }

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(CrossWaveMenuItem), default(ImageSource), BindingMode.OneWay);


        public static readonly BindableProperty ChargingStatusProperty = BindableProperty.Create(nameof(ChargingStatus), typeof(bool), typeof(CrossWaveMenuItem), false, BindingMode.OneWay);

        public bool ChargingStatus
        {
            get => (bool)GetValue(ChargingStatusProperty);
            set => SetValue(ChargingStatusProperty, value);
        }

        public CrossWaveMenuItem()
        {
            // Must run first: it creates CrossWaveName, BatteryIcon and the other named views that
            // the following lines write to.
            InitializeComponent();
            // At this point the properties still hold their defaults (empty name, Full battery,
            // false flags, no image), so these lines put the views in that initial state.
            CrossWaveName.Text = CrossWaveFriendlyName;

            SetBatteryIcon();
            SetConnectivityIcon();
            UpdateAvailableLabel.IsVisible = UpdateAvailable;

            CrossWaveImage.Source = Image;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call is kept first so the usual property-changed handling still happens
            // before the views are updated.
            base.OnPropertyChanged(propertyName);

            // A name matches at most one branch, so returning early only skips checks that could
            // not match.
            if (propertyName == CrossWaveFriendlyNameProperty.PropertyName)
            {
                CrossWaveName.Text = CrossWaveFriendlyName;
                return;
            }

            // Both properties feed one icon. For example, if ChargingStatus turns true while
            // BatteryStatus stays the same, the icon is rebuilt from both current values.
            if (propertyName == BatteryStatusProperty.PropertyName || propertyName == ChargingStatusProperty.PropertyName)
            {
                SetBatteryIcon();
                return;
            }

            if (propertyName == ConnectivityStatusProperty.PropertyName)
            {
                SetConnectivityIcon();
                return;
            }

            if (propertyName == UpdateAvailableProperty.PropertyName)
            {
                UpdateAvailableLabel.IsVisible = UpdateAvailable;
            }

            if (propertyName == ImageProperty.PropertyName)
            {
                CrossWaveImage.Source = Image;
            }
        }

        private void SetBatteryIcon()
        {
            // The image is chosen by ConnectedDevice from the charging flag and the battery state,
            // with false as the third argument.
            BatteryIcon.Source = ConnectedDevice.GetBatteryStateImage(ChargingStatus, BatteryStatus, false);
        }

        private void SetConnectivityIcon()
        {
            // The icon is loaded by file name: one name for true and another for false.
            ConnectivityIcon.Source = ConnectivityStatus
                ? ImageSource.FromFile("icon_wifi_connected")
                : ImageSource.FromFile("icon_wifi_disconnected");
        }
    }
}
