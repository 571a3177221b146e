/*
 * Drives the product control screen for one device, chosen by the thing name passed to the
 * constructor. It copies the device stream into bindable properties and turns the consumable usage
 * stream into a list of item view models. It also fills this year's clean and rinse counts from
 * the product history service. The exposed observables do their work through Do side effects, so
 * nothing updates until a view subscribes to them. History is requested at most once per instance,
 * only while CWHistoryFeatureEnabled is true, and ProcessProductHistoryResult ignores results
 * until that request has been made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.Redux;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControl.Crosswave;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.User;
using Obroria.Status;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;


namespace Obroria.ViewModels
{
    public class ProductControlCrosswaveViewModel : ReactiveObject, IActivatableViewModel
    {
        /// <summary>
        /// Localized label that LastCleanCycle is built from; it is read once in the constructor
        /// before SetHistoryDefaultValues needs it.
        /// </summary>
        private readonly string lastCleanCycleText;
        private readonly IStringProvider _stringProvider;
        private readonly IAppStore _store;
        private readonly ICultureService _cultureService;
        private IFeatureStatusService _featureStatusService;
        private readonly IUserService _userService;
        private readonly IThingsService _thingsService;
        /// <summary>
        /// Gate for the history request: set by GetHistoryData before the request goes out, checked
        /// by IsAppearing, by the device stream, and by ProcessProductHistoryResult before any
        /// result is applied.
        /// </summary>
        private bool _historyDataRetrieved;
        private readonly IProductHistoryService _productHistoryService;
        private string _modelNumber;
        private int _numberOfCleans;
        private int _numberOfCycles;
        private ConnectedDevice _currentDevice;
        private string _lastCleanCycle;
        private bool _lastCleanCycleIsVisible;
        private string _lifetimeCleanCount;
        private string _lifetimeCycleCount;
        private ImageSource _crosswaveBatteryIcon;
        private bool _cwHistoryFeatureEnabled;
        public ReactiveCommand<Unit, Unit> ShowCleanCycleCommand;
        public ReactiveCommand<Unit, Unit> ShowFloorTypesCommand;

        /// <summary>
        /// Passed to every consumable item as an observable, so turning it off stops the animation
        /// on all items at once.
        /// </summary>
        private bool _shouldAnimate = true;

        public bool ShouldAnimate
        {
            get => _shouldAnimate;
            set => this.RaiseAndSetIfChanged(ref _shouldAnimate, value);
        }

        private bool _isAppearing = true;

        public bool IsAppearing
        {
            get => _isAppearing;
            set
            {
                // The history fetch runs before the change notification is raised, and only if a
                // device with a non-empty thing name has already arrived. Otherwise the device
                // stream's handler makes the request later.
                if (value && !_historyDataRetrieved)
                {
                   if (CurrentDevice != null && !(string.IsNullOrEmpty(CurrentDevice.ThingName)))
                    {
                        GetHistoryData();
                    }
                }

                this.RaiseAndSetIfChanged(ref _isAppearing, value);

                // Once the screen disappears, animation stays off; nothing in this class sets
                // ShouldAnimate back to true.
                if (!value) ShouldAnimate = false;
            }
        }

        public string ModelNumber
        {
            get => _modelNumber;
            set => this.RaiseAndSetIfChanged(ref _modelNumber, value);
        }



        public int NumberOfCleans
        {
            get => _numberOfCleans;
            set => this.RaiseAndSetIfChanged(ref _numberOfCleans, value);

        }

        public int NumberOfCycles
        {
            get => _numberOfCycles;
            set => this.RaiseAndSetIfChanged(ref _numberOfCycles, value);
        }

        public ConnectedDevice CurrentDevice
        {
            get => _currentDevice;
            set => this.RaiseAndSetIfChanged(ref _currentDevice, value);
        }

        public string LastCleanCycle
        {
            get => _lastCleanCycle;
            set => this.RaiseAndSetIfChanged(ref _lastCleanCycle, value);
        }

        public bool LastCleanCycleIsVisible
        {
            get => _lastCleanCycleIsVisible;
            set => this.RaiseAndSetIfChanged(ref _lastCleanCycleIsVisible, value);
        }

        public string LifetimeCleanCount
        {
            get => _lifetimeCleanCount;
            set => this.RaiseAndSetIfChanged(ref _lifetimeCleanCount, value);
        }

        public string LifetimeCycleCount
        {
            get => _lifetimeCycleCount;
            set => this.RaiseAndSetIfChanged(ref _lifetimeCycleCount, value);
        }

        public ImageSource CrosswaveBatteryIcon
        {
            get => _crosswaveBatteryIcon;
            set => this.RaiseAndSetIfChanged(ref _crosswaveBatteryIcon, value);
        }

        public bool CWHistoryFeatureEnabled
        {
            get => _cwHistoryFeatureEnabled;
            set => this.RaiseAndSetIfChanged(ref _cwHistoryFeatureEnabled, value);
        }

        public List<ConsumableUsageViewModel> ConsumablesUsageList
        {
            get => _consumablesUsageList;
            set => this.RaiseAndSetIfChanged(ref _consumablesUsageList, value);
        }

        /// <summary>
        /// Cached for the maintenance information action so the command does not have to read
        /// CurrentDevice when it runs.
        /// </summary>
        private ModelType _modelType { get; set; }
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; }
        public IObservable<Unit> ProductDetailsObservable { get; set; }
        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        public IObservable<bool> CanExecuteCommandObservable { get; }
        public IObservable<Unit> ConsumablesUsageListObservable { get; }
        public IObservable<ProductCleanHistoryResult> ProductHistoryResultObservable { get; }
        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        /// <summary>
        /// Starts empty so the first consumable update has no previous commands to dispose.
        /// </summary>
        private List<ConsumableUsageViewModel> _consumablesUsageList = new List<ConsumableUsageViewModel>();

        public ProductControlCrosswaveViewModel(IAppStore store, IStringProvider stringProvider,
            ICultureService cultureService, IFeatureStatusService featureStatusService,
            IThingsService thingsService, IUserService userService, string thingName, IProductHistoryService productHistoryService)
        {
            _stringProvider = stringProvider;
            _store = store;
            _cultureService = cultureService;
            _featureStatusService = featureStatusService;
            _userService = userService;
            _thingsService = thingsService;
            _productHistoryService = productHistoryService;
            // Must be read before SetHistoryDefaultValues, which copies this label into
            // LastCleanCycle.
            lastCleanCycleText = _stringProvider.GetString("last_clean_cycle");
            ProductHistoryResultObservable = _productHistoryService.ProductCleanHistoryResult;

            // Sets the placeholder counts and hides the last-clean line until a history result
            // arrives.
            SetHistoryDefaultValues();

            _historyDataRetrieved = false;
            // The flag is read into the backing field directly, so no change notification is
            // raised during construction.
            _cwHistoryFeatureEnabled = _featureStatusService.GetStatus("CWProductHistory");
            LoadingSpinnerVisibleObservable = _store.Observe<bool>(Projections.LoadingSpinnerVisible);
            // Do runs its handler for each notification of each subscription. The model type,
            // battery icon and history check therefore update only while something is subscribed,
            // and once for every subscriber.
            CurrentDeviceObservable = _thingsService.ThingObservable(thingName).Do(currentDevice =>
            {
                // A null device or missing product type falls back to ModelType.Unknown, so later
                // dispatches still get a value.
                _modelType = currentDevice?.ProductType?.ModelType ?? ModelType.Unknown;
                CurrentDevice = currentDevice;
                ModelNumber = currentDevice?.ModelNumber;
                // For a null device the model type, CurrentDevice and ModelNumber are cleared, but
                // the battery icon keeps its last value.
                if (currentDevice == null) return;
                CrosswaveBatteryIcon =
                    ConnectedDevice.GetBatteryStateImage(CurrentDevice.IsCharging, CurrentDevice.BatteryStatus, true);
                if (!_historyDataRetrieved && IsAppearing)
                {
                    if (!(string.IsNullOrEmpty(CurrentDevice.ThingName)))
                    {
                        GetHistoryData();
                    }
                }
            });

            // Information commands are enabled only when the latest device has a non-empty model
            // number and the loading spinner is hidden. CombineLatest emits nothing until both
            // sources have produced a value, so the commands stay unusable until then.
            CanExecuteCommandObservable = LoadingSpinnerVisibleObservable.CombineLatest(CurrentDeviceObservable,
                (isLoading, device) => !string.IsNullOrEmpty(device?.ModelNumber) && !isLoading);

            // Every usage update rebuilds the whole list from the fixed usage definitions, one
            // item per definition, rather than patching the existing items.
            ConsumablesUsageListObservable = thingsService.ConsumableUsageObservable(thingName).Do(thingUsage =>
            {
                    try
                    {
                        // The old list is kept so its commands can be disposed once the
                        // replacement is in place.
                        var previousList = ConsumablesUsageList;
                        ConsumablesUsageList = Models.ConsumableUsageDefinition.UsageDefinitions
                        .Select(usageDefinition =>
                        {
                            var deviceUsage = thingUsage.UsageConsumableList.GetDeviceUsage(usageDefinition);
                            var usageTitle = _stringProvider.GetString(usageDefinition.Title);
                            var usageIcon = usageDefinition.Icon;
                            var usageMaintenanceType = usageDefinition.MaintenanceType;
                            // The percentage comes from the definition's calculation, which also
                            // chooses the display text and color using the user's units of
                            // measure.
                            usageDefinition.GetPercentageAndTextAndColor(deviceUsage, _stringProvider, _userService.UnitsOfMeasure
                                , out var percentage, out var percentageText, out var textColor);

                            // Percentage is scaled to a 0 to 1 fraction for the view; for example,
                            // 42 becomes 0.42f. The reset button shows at 15 percent or below, so
                            // 15 shows it and 16 hides it.
                            return new ConsumableUsageViewModel(this.WhenAnyValue(vm => vm.ShouldAnimate))
                            {
                                ImageSource = usageIcon,
                                Percentage = Convert.ToSingle(percentage / 100),
                                PercentageText = percentageText,
                                PercentageTextColor = textColor,
                                ConsumableText = usageTitle,
                                AutomationId = usageDefinition.Title.ToUpper(),
                                IsResetButtonVisible = IsResetButtonVisible(percentage),
                                InformationCommand = ReactiveCommand.Create(() =>
                                {
                                    // The loading action is dispatched first; that turns the
                                    // spinner on, which disables every information command through
                                    // CanExecuteCommandObservable while the maintenance screen
                                    // opens.
                                    _store.Dispatch(new LoadingStarted());
                                    _store.Dispatch(new ShowMaintenanceInformation(_modelType, usageMaintenanceType, thingName));
                                }, CanExecuteCommandObservable)
                                ,
                                ResetUsageCommand = ReactiveCommand.Create(() =>
                                {
                                    _store.Dispatch(new ShowResetModal(usageMaintenanceType, CurrentDevice));
                                })
                            };
                        })
                        .ToList();
                        // Only the information commands are disposed, which releases their
                        // subscription to CanExecuteCommandObservable. The reset commands have no
                        // can-execute source.
                        foreach (var previousItem in previousList)
                        {
                            (previousItem.InformationCommand as IDisposable)?.Dispose();
                        }
                    }
                    catch (ArgumentException e)
                    {
                        // If building any item throws an ArgumentException, the assignment above
                        // never happens, so the previous list and its commands stay in use and the
                        // error is only logged.
                        StructuredLogger.Error(
                            $"Error while retrieving {nameof(ConsumablesUsageList)}: {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown
                            , StructuredLog.SLogCode.Unknown
                            , "");
                    }
            }).ToUnit();

            // These commands read CurrentDevice when executed, not when they are created, so they
            // act on whatever device arrived last.
            ShowCleanCycleCommand = ReactiveCommand.Create(() => _store.Dispatch(new ShowCleanCycle(CurrentDevice.ThingName)));
            ShowFloorTypesCommand = ReactiveCommand.Create(() => _store.Dispatch(new ShowFloorTypes(CurrentDevice.ModelNumber)));
        }

        public void ProcessProductHistoryResult(ProductCleanHistoryResult productCleanHistoryResult)
        {
            // Results are dropped while the screen is hidden or before a request has been made,
            // and a null result changes nothing.
            if (IsAppearing && _historyDataRetrieved)
            {
                if (productCleanHistoryResult != null)
                {
                    var devicesList = productCleanHistoryResult.DevicesList;
                    // Only the first device entry is used, since the request is made for a single
                    // thing name.
                    if (devicesList != null && devicesList.Count > 0 && devicesList.FirstOrDefault() != null)
                    {
                        var history = devicesList.FirstOrDefault();
                        var cleanCountForYear =
                            history.Measurements?.FirstOrDefault(measurement =>
                                measurement.Key == MeasurementType.CleanCount);

                        var cycleCountForYear = history.Measurements?.FirstOrDefault(measurement =>
                            measurement.Key == MeasurementType.RinseCount);

                        // A missing measurement shows as "0". Values are rounded to whole numbers
                        // with the default midpoint-to-even rule, so 12.6 shows as "13" and 12.5
                        // as "12".
                        LifetimeCleanCount = Math.Round(cleanCountForYear?.Value ?? 0, 0).ToString();
                        LifetimeCycleCount = Math.Round(cycleCountForYear?.Value ?? 0, 0).ToString();

                        DateTime? latestDate = null;

                        // Takes the latest day in the history; the order of the entries does not
                        // matter.
                        foreach (var day in history.Days)
                        {
                            if (!latestDate.HasValue || (day.Date > latestDate.GetValueOrDefault()))
                            {
                                latestDate = day.Date;
                            }
                        }

                        if (latestDate.HasValue)
                        {
                            var latestDateTime = latestDate.GetValueOrDefault();
                            var latestHistoryDate = DateUtils.GetFormattedDayWithShortenedMonth(_cultureService, latestDateTime);
                            LastCleanCycle =
                                $"{lastCleanCycleText} {latestHistoryDate}";
                            LastCleanCycleIsVisible = true;
                        }
                        else
                        {
                            // With no days recorded, the last-clean line is hidden and reset to
                            // the bare label, matching the defaults.
                            LastCleanCycleIsVisible = false;
                            LastCleanCycle = lastCleanCycleText ?? "";
                        }
                    }
                    else
                    {
                        // An empty or null device list resets the counts to the placeholder text
                        // instead of keeping older values.
                        SetHistoryDefaultValues();
                    }
                }
            }
        }

        /// <summary>
        /// A consumable counts as low at 15 percent or below; the same threshold decides whether
        /// the reset button is shown.
        /// </summary>
        private bool IsResetButtonVisible(decimal percent)
        {
            return percent <= 15;
        }

        private void GetHistoryData()
        {
            // If the flag is off, the gate stays unset, so a later appearance or device update can
            // try again once CWHistoryFeatureEnabled becomes true.
            if (CWHistoryFeatureEnabled)
            {
                StructuredLogger.Debug("Flag is true Inside ProductControlCW.GetHistoryData...", StructuredLog.SLogProductFamily.Unknown
                    , StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown, "");
                // The gate is set before the request, so a request that throws is not retried by
                // this instance.
                _historyDataRetrieved = true;

                // The range is the whole current calendar year by the device's local clock, from
                // January 1 to December 31.
                DateTime fromDate = new DateTime(DateTime.Now.Year, 1, 1);
                DateTime toDate = new DateTime(DateTime.Now.Year, 12, 31);
               
                if (CurrentDevice !=null)
                {
                    try
                    {
                        // Nothing is returned here. Results come back through the service's result
                        // stream, exposed as ProductHistoryResultObservable, and are applied by
                        // ProcessProductHistoryResult.
                        _productHistoryService.GetProductCleanHistoryResult(new List<string> { CurrentDevice.ThingName }, fromDate, toDate);
                    }
                    catch (Exception exception)
                    {
                        StructuredLogger.Warn($"Error retrieving history data {exception}", StructuredLog.SLogProductFamily.Unknown
                            , StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown, "");
                    }
                }
            }
        }

        private void SetHistoryDefaultValues()
        {
            // Both counts use the shared empty-label text from ProductControlHistoryViewModel, so
            // both history screens show the same placeholder.
            LifetimeCleanCount = ProductControlHistoryViewModel.EmptyLabelText;
            LifetimeCycleCount = ProductControlHistoryViewModel.EmptyLabelText;
            LastCleanCycleIsVisible = false;
            // Falls back to an empty string if the localized label was not found, so bindings
            // never receive null.
            LastCleanCycle = lastCleanCycleText ?? "";
        }
    }
}
