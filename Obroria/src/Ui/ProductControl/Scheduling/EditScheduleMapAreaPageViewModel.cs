/*
 * Drives a page for editing which map area a recurring cleaning schedule targets. After
 * construction, Initialize must be called to supply map data, the schedule, its id and the model
 * type; it picks the fan speed icon, preselects the polygon matching the schedule's AreaId and
 * enables saving when one is found. AreasSelected writes the user's chosen area id into the same
 * schedule object and toggles CanExecute, which gates SaveCommand. SaveCommand sends the schedule
 * through the device updater, wrapping the call in store loading actions, then closes the page on
 * success or shows an error modal otherwise.
 */
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Ui.Modals;
using Obroria.Utils;
using Obroria.Utils.Mapping;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Reactive;
using Obroria.Ui.ProductControlV2;

namespace Obroria.Ui.ProductControl.Scheduling
{
    public class EditScheduleMapAreaPageViewModel : ReactiveObject
    {
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IStringProvider _stringProvider;
        private readonly IProductController _productController;

        public IObservable<Dictionary<string, MappingMessage>> MapObservable { get; }

        private string _pageTitle = string.Empty;
        public string PageTitle
        {
            get { return _pageTitle; }
            set { this.RaiseAndSetIfChanged(ref _pageTitle, value); }
        }

        private ImageSource _fanSpeedModeImage;
        public ImageSource FanSpeedModeImage
        {
            get { return _fanSpeedModeImage; }
            set { this.RaiseAndSetIfChanged(ref _fanSpeedModeImage, value); }
        }

        private MapUpdateData _mapUpdateData;
        public MapUpdateData MapUpdateData
        {
            get { return _mapUpdateData; }
            set { this.RaiseAndSetIfChanged(ref _mapUpdateData, value); }
        }

        private MapLocationData _dockLocationData;
        public MapLocationData DockLocationData
        {
            get { return _dockLocationData; }
            set { this.RaiseAndSetIfChanged(ref _dockLocationData, value); }
        }

        private MapLocationData _robotLocationData;
        public MapLocationData RobotLocationData
        {
            get { return _robotLocationData; }
            set { this.RaiseAndSetIfChanged(ref _robotLocationData, value); }
        }

        private MapAreaListData _areaListData;
        public MapAreaListData AreaListData
        {
            get { return _areaListData; }
            set { this.RaiseAndSetIfChanged(ref _areaListData, value); }
        }

        /// <summary>
        /// Starts at 1 and is not changed anywhere in this class.
        /// </summary>
        private int _selectedCleanAreasLimit = 1;
        public int SelectedCleanAreasLimit
        {
            get { return _selectedCleanAreasLimit; }
            set { this.RaiseAndSetIfChanged(ref _selectedCleanAreasLimit, value); }
        }

        /// <summary>
        /// Starts as an empty list, but AreasSelected assigns whatever list it receives, null
        /// included.
        /// </summary>
        private List<PolygonStamped> _selectedAreas = new List<PolygonStamped>();
        public List<PolygonStamped> SelectedAreas
        {
            get { return _selectedAreas; }
            set { this.RaiseAndSetIfChanged(ref _selectedAreas, value); }
        }

        private RecurringCleaning _schedule;
        public RecurringCleaning Schedule
        {
            get { return _schedule; }
            set { this.RaiseAndSetIfChanged(ref _schedule, value); }
        }

        /// <summary>
        /// False by default, so saving stays disabled until Initialize finds the scheduled area or
        /// AreasSelected gets a positive area id.
        /// </summary>
        private bool _canExecute;
        public bool CanExecute
        {
            get { return _canExecute; }
            set { this.RaiseAndSetIfChanged(ref _canExecute, value); }
        }

        public ReactiveCommand<Unit, Unit> SaveCommand;
        public ReactiveCommand<Unit, Unit> BackCommand;

        private string _scheduleId;
        private string _thingName;
        private ModelType _modelType;
        private IModalPresenter _modalPresenter;
        private IStringNameForModelType _stringNameForModelType;

        public IObservable<bool> IsLoading { get; }
        public IObservable<bool> AreaModeButtonClickableObservable { get; set; }
        public IObservable<bool> AreaModeButtonCheckedObservable { get; set; }

        public EditScheduleMapAreaPageViewModel(IAppStore store, IAnalyticsService analyticsService, IXamarinFormsDevice xamarinFormsDevice, IStringProvider stringProvider, IDeviceUpdater deviceUpdater, IStringNameForModelType stringNameForModelType, IModalPresenter modalPresenter, IProductController productController)
        {
            _store = store;
            _analyticsService = analyticsService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _stringProvider = stringProvider;
            _modalPresenter = modalPresenter;
            _productController = productController;
            _stringNameForModelType = stringNameForModelType;

            // Passed to SaveCommand as its can-execute source, so every CanExecute change enables
            // or disables the command.
            var hasCleanableAreaIdObservable = this.WhenAnyValue(vm => vm.CanExecute);

            SaveCommand = ReactiveCommand.CreateFromTask(async () => {
                // Turned off for the duration of the save so the command cannot start again while
                // the update is in flight; it is set back to true at the end after either branch.
                CanExecute = false;
                _store.Dispatch(new LoadingStarted());
                var updated = false;

                // With no thing name the update is skipped, updated stays false and the error
                // modal is shown.
                if (!string.IsNullOrEmpty(_thingName))
                {
                    // Uses the id stored by Initialize and the schedule object that AreasSelected
                    // may have changed in place.
                    updated = await deviceUpdater.UpdateSchedule(_scheduleId, _thingName, _schedule);
                }

                if (updated)
                {
                    // Passing true closes the page after a successful save; BackCommand passes
                    // false.
                    _store.Dispatch(new CloseSchedulePage(true));
                }
                else
                {
                    var errorMessage = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.ErrorUpdatingRobotDescription, _modelType);
                    // The modal key combines the model type's description with a fixed suffix, so
                    // each model type gets its own key.
                    var modalOptions = new ModalOptions
                    {
                        ModalKey = _modelType.GetDescription() + ".ErrorUpdatingRobotDescriptionModal",
                        TitleToken = "error_dialog_title",
                        BodyToken = errorMessage,
                        OptionsTokens = new[] { "ok_button" },
                        ModalIcon = "icon_warning"
                    };

                    await _modalPresenter.PresentMultiOptionModal(modalOptions);
                }

                // Dispatched only after the modal task has completed, so on failure the loading
                // state lasts until then.
                _store.Dispatch(new LoadingComplete());
                _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.EditMapSchedulePage, AnalyticsConstants.ProductControl.MapScheduleSaved);

                CanExecute = true;
            }, hasCleanableAreaIdObservable);

            BackCommand = ReactiveCommand.Create(() => _store.Dispatch(new CloseSchedulePage(false)));

            // Merge forwards every value from both sources, so subscribers see whichever of the
            // store spinner flag or the command's executing flag emitted last.
            IsLoading = Observable.Merge(
                _store.Observe<bool>(Projections.LoadingSpinnerVisible),
                SaveCommand.IsExecuting);
        }

        /// <summary>
        /// Schedule must not be null, since its FanSpeed is read right away. Values stored here are
        /// read later by SaveCommand and AreasSelected.
        /// </summary>
        public void Initialize(MapUpdateData mapUpdateData, MapLocationData dockLocationData, MapLocationData robotLocationData, MapAreaListData areaListData, RecurringCleaning schedule, string scheduleId, ModelType modelType)
        {
            MapUpdateData = mapUpdateData;
            DockLocationData = dockLocationData;
            RobotLocationData = robotLocationData;
            AreaListData = areaListData;
            Schedule = schedule;
            _scheduleId = scheduleId;

            var fanSpeedImageString = string.Empty;

            // Only Low, Mid and High pick an icon; any other fan speed leaves the string as
            // initialised.
            switch (Schedule.FanSpeed)
            {
                case FanSpeedType.Low:
                    fanSpeedImageString = "ic_wet_dry_low";
                    break;
                case FanSpeedType.Mid:
                    fanSpeedImageString = "ic_wet_dry_mid";
                    break;
                case FanSpeedType.High:
                    fanSpeedImageString = "ic_wet_dry_max";
                    break;
            }

            FanSpeedModeImage = fanSpeedImageString;

            // The thing name is read once here, and SaveCommand uses this stored value rather than
            // reading the controller again.
            _thingName = _productController.thingName;

            _modelType = modelType;

            // Only a positive stored area id is looked up; otherwise no area is preselected and
            // CanExecute keeps its current value.
            if (_schedule?.AreaId is not null &&
                _schedule.AreaId > 0 &&
                areaListData is not null)
            {
                // Gathers the polygons of all area categories, plus spots, into one sequence that
                // is searched in order.
                var polygons = areaListData.CleanAreaBothPolygonsStamped
                    .Concat(areaListData.CleanAreaDryPolygonsStamped)
                    .Concat(areaListData.CleanAreaWetPolygonsStamped)
                    .Concat(areaListData.CleanSpotPolygonsStamped)
                    .Concat(areaListData.CleanAreaBothPolygonsStamped);
                // Each polygon's header frame id is turned into an area id, with a null polygon
                // treated as an empty frame id. For example, if the schedule's AreaId is 3, the
                // first polygon whose frame id gives 3 is chosen.
                var selectedArea = polygons
                    .Where(area => MappingUtils.GetAreaId(area?.Header.Frame_id ?? string.Empty) == _schedule.AreaId)
                    .FirstOrDefault();

                // When nothing matches, SelectedAreas and CanExecute are left unchanged.
                if (selectedArea is not null)
                {
                    SelectedAreas = new List<PolygonStamped>
                    {
                        selectedArea,
                    };

                    CanExecute = true;
                }
            }

            // The title is set through the main thread dispatcher.
            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                PageTitle = _stringProvider.GetString("edit_schedule_title");
            });
        }

        /// <summary>
        /// Only the first polygon in the list decides the area id. A positive id is written
        /// straight into Schedule, the object passed to Initialize, so Initialize must run first. A
        /// null or empty list, or a frame id that gives 0 or less, disables saving and leaves
        /// Schedule.AreaId as it was.
        /// </summary>
        public void AreasSelected(List<PolygonStamped> selectedAreas)
        {
            SelectedAreas = selectedAreas;

            var firstSelectedArea = selectedAreas?.FirstOrDefault()?.Header.Frame_id ?? string.Empty;
            var areaId = MappingUtils.GetAreaId(firstSelectedArea);
            if (areaId > 0)
            {
                Schedule.AreaId = areaId;
                CanExecute = true;
            }
            else
            {
                CanExecute = false;
            }
        }
    }
}
