/*
 * Holds the data for one device card in a menu as a bindable ReactiveUI object. Each property
 * keeps a backing field, and through RaiseAndSetIfChanged it raises a change notification only
 * when the new value differs from the stored one, so bound views refresh only on real changes. The
 * constructor fills every property from its arguments. MenuCardTemplateSelector reads
 * ProductFamily to choose how the card is drawn.
 */
using ReactiveUI;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Content.Models;
using Xamarin.Forms;

namespace Obroria.Ui.Hamburger
{
    /// <summary>
    /// One card's state: the names, model numbers, battery, charging, connectivity and update
    /// flags, product image and border colour, all settable after creation so the card can be
    /// updated in place.
    /// </summary>
    public class DurableCard : ReactiveObject
    {
        private string _durableName;

        public string DurableName
        {
            get => _durableName;
            // RaiseAndSetIfChanged uses equality, so setting the same string content again raises
            // no PropertyChanged event.
            set => this.RaiseAndSetIfChanged(ref _durableName, value);
        }

        private string _durableThingName;

        public string DurableThingName
        {
            get => _durableThingName;
            set => this.RaiseAndSetIfChanged(ref _durableThingName, value);
        }

        private BatteryState _durableBatteryStatus;

        public BatteryState DurableBatteryStatus
        {
            get => _durableBatteryStatus;
            set => this.RaiseAndSetIfChanged(ref _durableBatteryStatus, value);
        }

        private bool _durableConnectivityStatus;

        public bool DurableConnectivityStatus
        {
            get => _durableConnectivityStatus;
            set => this.RaiseAndSetIfChanged(ref _durableConnectivityStatus, value);
        }

        private bool _durableUpdateAvailable;

        public bool DurableUpdateAvailable
        {
            get => _durableUpdateAvailable;
            set => this.RaiseAndSetIfChanged(ref _durableUpdateAvailable, value);
        }

        private ModelType _modelType;
        /// <summary>
        /// These properties have no blank line before them, but they follow the same
        /// notify-on-change pattern as the others.
        /// </summary>
        public ModelType ModelType
        {
            get => _modelType;
            set => this.RaiseAndSetIfChanged(ref _modelType, value);
        }

        private ProductFamily _productFamily;
        /// <summary>
        /// The template selector switches on this value, so changing it picks a different card
        /// layout the next time a template is selected.
        /// </summary>
        public ProductFamily ProductFamily
        {
            get => _productFamily;
            set => this.RaiseAndSetIfChanged(ref _productFamily, value);
        }

        private string _durableModelNumber;

        public string DurableModelNumber
        {
            get => _durableModelNumber;
            set => this.RaiseAndSetIfChanged(ref _durableModelNumber, value);
        }

        private string _baseModelNumber;

        public string BaseModelNumber
        {
            get => _baseModelNumber;
            set => this.RaiseAndSetIfChanged(ref _baseModelNumber, value);
        }

        private ImageSource _productImage;

        public ImageSource ProductImage
        {
            get => _productImage;
            set => this.RaiseAndSetIfChanged(ref _productImage, value);
        }

        private bool _durableChargingStatus;

        public bool DurableChargingStatus
        {
            get => _durableChargingStatus;
            set => this.RaiseAndSetIfChanged(ref _durableChargingStatus, value);
        }

        private Color _selectedBorderColor = Color.White;

        public Color SelectedBorderColor
        {
            get => _selectedBorderColor;
            set => this.RaiseAndSetIfChanged(ref _selectedBorderColor, value);
        }

        /// <summary>
        /// Each argument maps to exactly one property, with no checks, so null strings or a null
        /// image are stored as given. The assignment order does not follow the parameter order
        /// (baseModelNumber is set last), which is harmless because no property reads another.
        /// </summary>
        public DurableCard(string name, string thingName, BatteryState batteryStatus, bool connectivityStatus,
            bool updateAvailable, string modelNumber, string baseModelNumber, bool isCharging, ModelType modelType, 
            ProductFamily productFamily, ImageSource productImageSource, Color borderColor)
        {
            DurableName = name;
            DurableThingName = thingName;
            DurableBatteryStatus = batteryStatus;
            DurableConnectivityStatus = connectivityStatus;
            DurableUpdateAvailable = updateAvailable;
            DurableModelNumber = modelNumber;
            ModelType = modelType;
            ProductFamily = productFamily;
            ProductImage = productImageSource;
            DurableChargingStatus = isCharging;
            SelectedBorderColor = borderColor;
            BaseModelNumber = baseModelNumber;
        }
    }
}
