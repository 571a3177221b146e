/*
 * Drives a control screen for one device, identified by the product controller's thing name. It
 * turns the things service's device stream and consumable-usage stream into bindable properties,
 * and its commands dispatch store actions or show a modal. The constructor builds the consumable
 * rows from the static usage definitions before wiring the streams whose Do callbacks fill those
 * rows. Those callbacks, which also set the device, battery icon, error banner, error flag and
 * model type, run only while something subscribes to CurrentDeviceObservable or
 * ConsumableUsageObservable. The error and information commands later read the flag and the model
 * type those callbacks record.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Obroria.Internationalization;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Ui.Login;
using Obroria.Ui.ProductControlV2;
using System.Collections.Generic;
using Obroria.VeldeNex;
using Obroria.Models;
using StructuredLogging;
using NLog;
using Obroria.Redux.Actions.Loading;
using Obroria.Utils;
using Obroria.RobotCore.Api.Client.Models;
using Xamarin.Forms;
using Obroria.Ui.Modals;
using static StructuredLogging.StructuredLog;

namespace Obroria.ViewModels
{
    public class ProductControlCrosswaveX7ViewModel : ReactiveObject
    {
        #region "Private Variables"

        private readonly IStringProvider _stringProvider;
        private readonly IAppStore _store;
        private readonly IUserService _userService;
        private readonly IThingsService _thingsService;
        private readonly IProductController _productController;
        private readonly IModalPresenter _modalPresenter;
        /// <summary>
        /// Percent at or below which a consumable row shows its reset button, so 15 shows it and 16
        /// hides it.
        /// </summary>
        public const int LOW_CONSUMABLE_PERCENT_THRESHOLD = 15;
        private ConnectedDevice _currentDevice;
        private bool _shouldAnimate = false;
        private ImageSource _crosswaveBatteryIcon;
        private Color _errorBackgroundColor = Color.Transparent;
        private string _errorMessage;
        private List<CrosswaveConsumableUsageViewModel> _consumablesUsageList;
        /// <summary>
        /// Written by the device stream's callback and read when the error banner is tapped, so it
        /// reflects the last device value seen.
        /// </summary>
        private bool _hasError;
        #endregion

        #region "Observables/Commands"
        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ShowCleanCycleCommand;
        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ShowFloorTypesCommand;
        public ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ErrorTappedCommand;
        #endregion
        #region "Public Observables and Properties (for binding)"

        public bool ShouldAnimate
        {
            get { return _shouldAnimate; }
            set { this.RaiseAndSetIfChanged(ref _shouldAnimate, value); }
        }

        public ConnectedDevice CurrentDevice
        {
            get { return this._currentDevice; }
            set { this.RaiseAndSetIfChanged(ref this._currentDevice, value); }
        }

        public ImageSource CrosswaveBatteryIcon
        {
            get { return this._crosswaveBatteryIcon; }
            set { this.RaiseAndSetIfChanged(ref this._crosswaveBatteryIcon, value); }
        }

        public Color ErrorBackgroundColor
        {
            get { return this._errorBackgroundColor; }
            set { this.RaiseAndSetIfChanged(ref this._errorBackgroundColor, value); }
        }

        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set { this.RaiseAndSetIfChanged(ref this._errorMessage, value); }
        }

        public List<CrosswaveConsumableUsageViewModel> ConsumablesUsageList
        {
            get { return this._consumablesUsageList; }
            set { this.RaiseAndSetIfChanged(ref _consumablesUsageList, value); }
        }

        /// <summary>
        /// Recorded from each device emission and falls back to Other when the device or its
        /// product type is null; the information command sends it with its action.
        /// </summary>
        private Obroria.RobotCore.Content.Models.ModelType _modelType { get; set; }

        public IObservable<Obroria.RobotCore.Models.ConnectedDevice> CurrentDeviceObservable { get; }
        public IObservable<Unit> ProductDetailsObservable { get; set; }
        public IObservable<bool> LoadingSpinnerVisibleObservable { get;}

        public IObservable<bool> CanExecuteCommandObservable { get; }
        public IObservable<ProductCleanHistoryResult> ProductHistoryResultObservable { get; }

        public IObservable<Obroria.RobotCore.Models.Things.UsageForConsumable> ConsumableUsageObservable { get; }

        #endregion

        #region "Constructor"
        public ProductControlCrosswaveX7ViewModel(
            IAppStore store,
            IStringProvider stringProvider,
            IThingsService thingsService,
            IUserService userService,
            IProductController productController,
            IModalPresenter modalPresenter)
        {
            this._stringProvider = stringProvider;
            this._store = store;
            this._userService = userService;
            this._thingsService = thingsService;
            this._productController = productController;
            this._modalPresenter = modalPresenter;

            // The spinner is visible only while the row list exists but is empty; a null list
            // counts as not loading.
            LoadingSpinnerVisibleObservable = this.WhenAnyValue(vm => vm.ConsumablesUsageList)
                                                .Compact()
                                                .Select(usages => usages != null && usages.Count == 0);

            // Do only runs its callback for values that pass through a subscription, so the
            // properties below stay unset until this observable or one built on it is subscribed.
            CurrentDeviceObservable = _thingsService.ThingObservable(_productController.thingName)
                                                .Do(currentDevice =>
                                                {
                                                    _modelType = currentDevice?.ProductType?.ModelType ?? Obroria.RobotCore.Content.Models.ModelType.Other;
                                                    CurrentDevice = currentDevice;
                                                    if (CurrentDevice != null)
                                                        CrosswaveBatteryIcon = ConnectedDevice.GetBatteryStateImage(CurrentDevice.IsCharging, CurrentDevice.BatteryStatus, true);

                                                    // A banner is shown only when there is an error
                                                    // code, the upper-cased code differs from the
                                                    // no-error code, and the device is connected; a
                                                    // disconnected device with a code clears the banner.
                                                    _hasError = (!string.IsNullOrEmpty(currentDevice?.ErrorCode) && (currentDevice.ErrorCode.ToUpper() != DeviceError.NoErrorCode) && currentDevice.IsConnected);

                                                    if (_hasError)
                                                    {
                                                        ErrorMessage = this._stringProvider.GetErrorCodeBannerText(currentDevice.BaseModelNumber, currentDevice.ErrorCode);
                                                        ErrorBackgroundColor = ObroriaColor.Red;
                                                    }
                                                    else
                                                    {
                                                        ErrorMessage = "";
                                                        ErrorBackgroundColor = Color.Transparent;
                                                    }
                                                });

            // CombineLatest emits nothing until both sources have produced a value. Commands gated
            // by this stay disabled while the spinner is shown or the device has no model number.
            // Subscribing here also subscribes to the device stream and runs its callback.
            CanExecuteCommandObservable = this.LoadingSpinnerVisibleObservable.CombineLatest(CurrentDeviceObservable, (isLoading, device) =>
            {
                return !String.IsNullOrEmpty(device?.ModelNumber) && !isLoading;
            });

            this.ShowCleanCycleCommand = ReactiveUI.ReactiveCommand.Create(() =>
            {
                // CurrentDevice is read when the command executes, not when it is created.
                _store.Dispatch(new Redux.Actions.ProductControl.Crosswave.ShowCleanCycle(CurrentDevice.ThingName));
            });

            this.ShowFloorTypesCommand = ReactiveUI.ReactiveCommand.Create(() => this._store.Dispatch(new Redux.Actions.
                                                ProductControl.Crosswave.ShowFloorTypes(this.CurrentDevice.ModelNumber)));

            this.ErrorTappedCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Tapping the banner does nothing unless the last device value set the error flag.
                if (_hasError == true)
                {
                    try
                    {
                        var modalOptions = new ModalOptions()
                        {
                            ModalKey = CurrentDevice.BaseModelNumber + "." + CurrentDevice.ErrorCode,
                            TitleToken = _stringProvider.GetErrorCodeTitleText(CurrentDevice.BaseModelNumber, CurrentDevice.ErrorCode),
                            BodyToken = _stringProvider.GetErrorCodeMessage(CurrentDevice.BaseModelNumber, CurrentDevice.ErrorCode),
                            OptionsTokens = new string[] { "ok_button" },
                            ModalIcon = "icon_warning_critical"
                        };
                        await _modalPresenter.PresentMultiOptionModal(modalOptions);
                    }
                    catch (Exception e)
                    {
                        // Failures while building or presenting the modal are logged here and not
                        // rethrown, so the command's execution completes normally.
                        StructuredLogger.Error($"Error displaying Crosswave X7 error modal: {e}");
                    }
                }
            });

            // Must run before the usage stream is wired, because that stream's callback iterates
            // ConsumablesUsageList and expects the rows to exist.
            InitializeConsumableList();

            ConsumableUsageObservable = this._thingsService.ConsumableUsageObservable(this._productController.thingName)
                 .Do(consumableUsageInfo =>
                 {
                     // Each row looks up the entry whose Name equals the description of its
                     // maintenance type; a row with no match, or an emission with a null list,
                     // keeps its earlier values.
                     foreach (var vm in ConsumablesUsageList)
                     {
                         var deviceUsage = consumableUsageInfo?.UsageConsumableList
                            ?.Where(usageConsumableItem => usageConsumableItem.Name == vm.MaintenanceType.GetDescription())
                            ?.FirstOrDefault();

                         if (deviceUsage != null)
                         {
                             // Converts the reported numbers to decimal so the same helper used
                             // for the placeholder rows can compute percent, text and color.
                             var consumableUsage = new DeviceUsage()
                             {
                                 Current = Convert.ToDecimal(deviceUsage.Current),
                                 Maximum = Convert.ToDecimal(deviceUsage.Maximum),
                                 Percent = Convert.ToDecimal(deviceUsage.Percent),
                                 Units = deviceUsage.Units
                             };

                             // The definition is chosen by maintenance type, so the first
                             // definition with that type is used.
                             var consumableUsageDefinition = ConsumableUsageDefinition.UsageDefinitions
                                  .FirstOrDefault(c => c.MaintenanceType == vm.MaintenanceType);

                             ConsumableUsageDefinitionEx.GetPercentageAndTextAndColor(consumableUsageDefinition, consumableUsage,
                                 this._stringProvider, this._userService.UnitsOfMeasure, out var usagePercentDecimal,
                                 out var usagePercentString, out var usagePercentColor);

                             // The helper's percent is scaled to a fraction for the row, for
                             // example 42 becomes 0.42.
                             vm.Percentage = Convert.ToSingle(usagePercentDecimal / 100);
                             vm.PercentageText = usagePercentString;
                             vm.PercentageTextColor = usagePercentColor;
                             vm.IsResetButtonVisible = IsResetButtonVisible(usagePercentDecimal);
                         }
                     }
                 });
        }
        #endregion

        #region "Methods
        public void Refresh()
        {
            // Asks for fresh usage for the same thing name that the consumable stream is keyed on,
            // passing null as the second argument.
            _thingsService.RefreshDeviceUsage(_productController.thingName, null);
        }

        /// <summary>
        /// Builds one row per usage definition in definition order, and the row list is replaced as
        /// a whole. Each row starts from values the helper computes with a null usage, before any
        /// device data is known.
        /// </summary>
        private void InitializeConsumableList()
        {
            ConsumablesUsageList = ConsumableUsageDefinition.UsageDefinitions
                                    .Select(usageDefinition =>
                                    {
                                        var typeName = usageDefinition.TypeName;
                                        var title = this._stringProvider.GetString(usageDefinition.Title);
                                        var icon = usageDefinition.Icon;
                                        var maintenanceType = usageDefinition.MaintenanceType;
                                        ConsumableUsageDefinitionEx.GetPercentageAndTextAndColor(usageDefinition, (DeviceUsage)null,
                                            this._stringProvider, this._userService.UnitsOfMeasure,
                                            out var usagePercentDecimal, out var usagePercentString, out var usagePercentColor);

                                        // Each row gets its own view of this model's
                                        // ShouldAnimate, so changing the property here reaches
                                        // every row.
                                        var shouldAnimate = this.WhenAnyValue(vm => vm.ShouldAnimate);
                                        return new CrosswaveConsumableUsageViewModel(maintenanceType, shouldAnimate)
                                        {
                                            ImageSource = icon,
                                            Percentage = Convert.ToSingle(usagePercentDecimal / 100),
                                            PercentageText = usagePercentString,
                                            PercentageTextColor = usagePercentColor,
                                            ConsumableText = title,
                                            IsResetButtonVisible = IsResetButtonVisible(usagePercentDecimal),
                                            InformationCommand = ReactiveCommand.Create(() =>
                                            {
                                                // Loading is signalled before the navigation action
                                                // so the store sees them in that order. The action
                                                // carries the model type recorded at execution time
                                                // and this row's maintenance type.
                                                _store.Dispatch(new LoadingStarted());
                                                _store.Dispatch(new Redux.Actions.ProductControl.Crosswave
                                                .ShowMaintenanceInformation(this._modelType, maintenanceType,
                                                this._productController.thingName));
                                            }, this.CanExecuteCommandObservable),
                                            ResetUsageCommand = ReactiveUI.ReactiveCommand.Create(() =>
                                            {
                                                // Not gated by any condition, and it passes
                                                // CurrentDevice as it stands when the command runs.
                                                _store.Dispatch(new Redux.Actions.ProductControl.Crosswave.ShowResetModal(maintenanceType,CurrentDevice));
                                            })
                                        };
                                    })
                                    .ToList();
        }

        /// <summary>
        /// Uses an inclusive comparison against the threshold, so exactly 15 percent counts as low.
        /// </summary>
        private bool IsResetButtonVisible(decimal percent)
        {
            return percent <= LOW_CONSUMABLE_PERCENT_THRESHOLD;
        }
        #endregion
    }
}
