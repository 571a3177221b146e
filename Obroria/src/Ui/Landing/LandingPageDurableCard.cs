/*
 * Holds the display state for one device card on the landing page as a ReactiveUI object that
 * bindings can observe. Each property is a thin wrapper over its backing field, and
 * RaiseAndSetIfChanged raises change notifications only when the new value differs from the stored
 * one. The constructor fills every property from its arguments. After that, callers update the
 * card one property at a time.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Landing
{
    /// <summary>
    /// The class has no logic of its own; it only carries values and reports changes, so any rule
    /// about what a status means lives in whatever reads or sets these properties.
    /// </summary>
    public class LandingPageDurableCard : ReactiveObject
    {
        /// <summary>
        /// Assign the backing fields only through their properties, because a direct write would
        /// skip the change notification and leave bound views showing stale values.
        /// </summary>
        private string _durableName;
        private string _modelName;
        private string _durableThingName;
        private BatteryState _durableBatteryStatus;
        private bool _durableConnectivityStatus;
        private bool _durableHasUnrecognizedShadow;
        private bool _durablePowerStatus;
        private string _durableOperationStatus;
        private ModelType _modelType;
        private ProductFamily _productFamily;
        private string _baseModelNumber;
        private ImageSource _productImage;
        private bool _durableChargingStatus;

        /// <summary>
        /// Setting a property to the value it already holds changes nothing and raises no
        /// notification, so repeated identical updates cost no UI refresh.
        /// </summary>
        public string DurableName { get => _durableName; set => this.RaiseAndSetIfChanged(ref _durableName, value); }

        public string ModelName { get => _modelName; set => this.RaiseAndSetIfChanged(ref _modelName, value); }

        public string DurableThingName { get => _durableThingName; set => this.RaiseAndSetIfChanged(ref _durableThingName, value); }

        public BatteryState DurableBatteryStatus { get => _durableBatteryStatus; set => this.RaiseAndSetIfChanged(ref _durableBatteryStatus, value); }

        public bool DurableConnectivityStatus { get => _durableConnectivityStatus; set => this.RaiseAndSetIfChanged(ref _durableConnectivityStatus, value); }

        public bool DurableHasUnrecognizedShadow { get => _durableHasUnrecognizedShadow; set => this.RaiseAndSetIfChanged(ref _durableHasUnrecognizedShadow, value); }

        public bool DurablePowerStatus { get => _durablePowerStatus; set => this.RaiseAndSetIfChanged(ref _durablePowerStatus, value); }

        public string DurableOperationStatus { get => _durableOperationStatus; set => this.RaiseAndSetIfChanged(ref _durableOperationStatus, value); }

        public ModelType ModelType { get => _modelType; set => this.RaiseAndSetIfChanged(ref _modelType, value); }

        public ProductFamily ProductFamily { get => _productFamily; set => this.RaiseAndSetIfChanged(ref _productFamily, value); }

        public string BaseModelNumber { get => _baseModelNumber; set => this.RaiseAndSetIfChanged(ref _baseModelNumber, value); }

        public ImageSource ProductImage { get => _productImage; set => this.RaiseAndSetIfChanged(ref _productImage, value); }

        public bool DurableChargingStatus { get => _durableChargingStatus; set => this.RaiseAndSetIfChanged(ref _durableChargingStatus, value); }

        /// <summary>
        /// The parameter order differs from the assignment order below, and some parameter names
        /// differ from their properties: isCharging sets DurableChargingStatus and
        /// productImageSource sets ProductImage.
        /// </summary>
        public LandingPageDurableCard(
            string name,
            string thingName,
            string modelName,
            BatteryState batteryStatus,
            bool connectivityStatus,
            bool hasUnrecognizedShadow,
            bool powerStatus,
            string operationStatus,
            string baseModelNumber,
            bool isCharging,
            ModelType modelType,
            ProductFamily productFamily,
            ImageSource productImageSource)
        {
            // These assignments go through the property setters, so they raise notifications, but
            // no caller can have subscribed before the constructor returns. The order of the
            // assignments therefore has no visible effect.
            DurableName = name;
            DurableThingName = thingName;
            DurableBatteryStatus = batteryStatus;
            DurableConnectivityStatus = connectivityStatus;
            DurableHasUnrecognizedShadow = hasUnrecognizedShadow;
            DurablePowerStatus = powerStatus;
            DurableOperationStatus = operationStatus;
            ModelType = modelType;
            ProductFamily = productFamily;
            ProductImage = productImageSource;
            DurableChargingStatus = isCharging;
            BaseModelNumber = baseModelNumber;
            ModelName = modelName;
        }
    }
}
