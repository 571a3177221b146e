/*
 * Backs a map editing page. It holds the map, the dock and robot positions, and the area list
 * being edited: clean areas, keep-out zones and virtual walls. It counts how many of each kind may
 * still be added and applies user commands to AreaListData. Initialize must run before any
 * command, because the commands and counters read AreaListData and the _originalAreaListData
 * snapshot cloned from it. Commands mostly raise property changes (AddNewArea, SaveAreaListData,
 * UpdateSelectedAreas), and results come back through AreaAdded, AreasSelected,
 * SetDockOverlapMessage and AreaListSaved. Saving compares the edited list with the snapshot,
 * sends it through the device updater, deletes schedules tied to removed areas and dispatches
 * CloseEditPage to the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Text;
using ReactiveUI;
using Xamarin.Essentials;
using Obroria.VeldeNex;
using Obroria.Ui.Modals;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.ProductControl.Mapping;
using Xamarin.Forms;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.RobotCore.Mqtt;
using Obroria.Ui.Alerts;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.Internationalization;
using Obroria.Initialization;
using Obroria.Utils.Mapping;
using Microsoft.AppCenter.Crashes;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    /// <summary>
    /// As a ReactiveObject, every property below that uses RaiseAndSetIfChanged sends a change
    /// notification only when the new value differs from the stored one.
    /// </summary>
    public class MappingEditPageViewModel : ReactiveObject
    {
        private readonly IAppStore _store;
        private readonly IThingsService _thingsService;
        private readonly IProductController _productController;
        private readonly IStringProvider _stringProvider;
        private readonly IMappingDeviceUpdater _mappingDeviceUpdater;
        private readonly IModalPresenter _modalPresenter;

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set;}
        public IObservable<bool> IsDeviceConnectedObservable { get; set; }

        private MapUpdateData _mapUpdateData;

		private MapLocationData _dockLocationData;
		private MapLocationData _robotLocationData;
        private MapAreaListData _areaListData;

        public MapUpdateData MapUpdateData { get => _mapUpdateData; set => this.RaiseAndSetIfChanged(ref _mapUpdateData, value); }
        public MapLocationData DockLocationData { get => _dockLocationData; set => this.RaiseAndSetIfChanged(ref _dockLocationData, value); }
        public MapLocationData RobotLocationData { get => _robotLocationData; set => this.RaiseAndSetIfChanged(ref _robotLocationData, value); }
        public MapAreaListData AreaListData { get => _areaListData; set => this.RaiseAndSetIfChanged(ref _areaListData, value); }
        public ReactiveCommand<Unit, Unit> CloseCommand;
        public ReactiveCommand<Unit, Unit> AddKeepInZoneCommand;
        public ReactiveCommand<Unit, Unit> AddKeepOutZoneCommand;
        public ReactiveCommand<Unit, Unit> AddVirtualWallCommand;
        public ReactiveCommand<Unit, Unit> SaveCommand;
        public ReactiveCommand<Unit, Unit> WetModeCommand;
        public ReactiveCommand<Unit, Unit> NoWetModeCommand;
        public ReactiveCommand<Unit, Unit> DryModeCommand;
        public ReactiveCommand<Unit, Unit> WetDryModeCommand;
        public ReactiveCommand<Unit, Unit> DeleteCommand;
        public ReactiveCommand<Unit, Unit> RemoveAllCommand;

        /// <summary>
        /// Each category is capped at 10. For keep-ins the dry, wet and both lists count together,
        /// so 4 dry plus 3 wet plus 3 both already reaches the limit.
        /// </summary>
        const int MAX_KEEPINS = 10;
        const int MAX_KEEPOUTS = 10;
        const int MAX_VWALLS = 10;

        /// <summary>
        /// Each remaining count is the category's maximum minus its current total, and the matching
        /// Add*Enabled flag is true while that count is not zero.
        /// </summary>
        private int _keepInsRemainingCount;
        private int _keepOutsRemainingCount;
        private int _virtualWallsRemainingCount;

        private bool _addKeepInEnabled;
        private bool _addKeepOutEnabled;
        private bool _addVirtualWallEnabled;
        private bool _wetModeEnabled;
        private bool _wetModeIconVisible;
        private string _wetDryModeDisplay;
        private bool _noWetModeEnabled;
        private bool _dryModeEnabled;
        private bool _wetDryModeEnabled;
        private ConnectedDevice _currentConnectedDevice;
        private bool _hasDockOverlap;
        private bool _isAnimating;

        /// <summary>
        /// Only the first entry in this list drives the wet/dry toggles and type changes.
        /// DeleteCommand removes every entry.
        /// </summary>
        private List<PolygonStamped> _selectedAreas = new List<PolygonStamped>();
        /// <summary>
        /// AreaTypeMin means no add is pending. The add commands set the requested type here, and
        /// AreaAdded sets it back after the area is placed.
        /// </summary>
        private MappingTranslator.ROSAreaType _addNewArea = MappingTranslator.ROSAreaType.AreaTypeMin;
        /// <summary>
        /// Baseline for change detection in CloseCommand and SaveMapEdits, and the state restored
        /// when edits are abandoned. Initialize sets it to a clone of the incoming list, and
        /// remove-all resets it to the emptied list.
        /// </summary>
        private MapAreaListData _originalAreaListData;
        /// <summary>
        /// SaveCommand sets this to true to request a save. AreaListSaved sets it back to false and
        /// performs the save.
        /// </summary>
        private bool _saveAreaListData = false;
        /// <summary>
        /// Set to true after the first selected area moves to another list or gets a new type.
        /// </summary>
        private bool _updateSelectedAreas = false;
        public List<PolygonStamped> SelectedAreas { get => _selectedAreas; set => this.RaiseAndSetIfChanged(ref _selectedAreas, value); }
        public int KeepInsRemainingCount { get => _keepInsRemainingCount; set=> this.RaiseAndSetIfChanged(ref _keepInsRemainingCount, value); }
        public int KeepOutsRemainingCount { get => _keepOutsRemainingCount; set => this.RaiseAndSetIfChanged(ref _keepOutsRemainingCount, value); }
        public int VirtualWallsRemainingCount { get => _virtualWallsRemainingCount; set => this.RaiseAndSetIfChanged(ref _virtualWallsRemainingCount, value); }
        public bool AddKeepInEnabled { get => _addKeepInEnabled; set => this.RaiseAndSetIfChanged(ref _addKeepInEnabled, value); }
        public bool AddKeepOutEnabled { get => _addKeepOutEnabled; set => this.RaiseAndSetIfChanged(ref _addKeepOutEnabled, value); }
        public bool AddVirtualWallEnabled { get => _addVirtualWallEnabled; set => this.RaiseAndSetIfChanged(ref _addVirtualWallEnabled, value); }
        public bool WetModeEnabled { get => _wetModeEnabled; set => this.RaiseAndSetIfChanged(ref _wetModeEnabled, value); }
        public bool WetModeIconVisible { get => _wetModeIconVisible; set => this.RaiseAndSetIfChanged(ref _wetModeIconVisible, value); }
        public string WetDryModeDisplay { get => _wetDryModeDisplay; set => this.RaiseAndSetIfChanged(ref _wetDryModeDisplay, value); }
        public bool NoWetModeEnabled { get => _noWetModeEnabled; set => this.RaiseAndSetIfChanged(ref _noWetModeEnabled, value); }
        public bool DryModeEnabled { get => _dryModeEnabled; set => this.RaiseAndSetIfChanged(ref _dryModeEnabled, value); }
        public bool WetDryModeEnabled { get => _wetDryModeEnabled; set => this.RaiseAndSetIfChanged(ref _wetDryModeEnabled, value); }
        public ConnectedDevice CurrentConnectedDevice { get => _currentConnectedDevice; set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value); }
        public MappingTranslator.ROSAreaType AddNewArea { get => _addNewArea; set => this.RaiseAndSetIfChanged(ref _addNewArea, value); }
        public bool SaveAreaListData { get => _saveAreaListData; set => this.RaiseAndSetIfChanged(ref _saveAreaListData, value); }
        public bool UpdateSelectedAreas { get => _updateSelectedAreas; set => this.RaiseAndSetIfChanged(ref _updateSelectedAreas, value); }
        public bool HasDockOverlap { get => _hasDockOverlap; set => this.RaiseAndSetIfChanged(ref _hasDockOverlap, value); }
        public bool IsAnimating { get => _isAnimating; set => this.RaiseAndSetIfChanged(ref _isAnimating, value); }
        public MessageBannerData ErrorAlertBanner { get => _errorAlertBanner; set => this.RaiseAndSetIfChanged(ref _errorAlertBanner, value); }

        private MessageBannerData _errorAlertBanner = new MessageBannerData();
        /// <summary>
        /// Areas removed during this session, kept so that schedules pointing at them can be
        /// deleted. The list only grows, so each UpdateSchedulesIfDeleted call walks every entry
        /// recorded so far.
        /// </summary>
        private List<PolygonStamped> deletedAreas = new List<PolygonStamped>();
        /// <summary>
        /// Map identifier passed to CreateAreas and DeleteAllAreas. Initialize sets it.
        /// </summary>
        private string _mapID;

        /// <summary>
        /// The constructor only wires observables and commands. Area data arrives later through
        /// Initialize, so no command should run before that call.
        /// </summary>
        public MappingEditPageViewModel(IAppStore store, IThingsService thingsService, IStringProvider stringProvider, IProductController productController, IMappingDeviceUpdater mappingDeviceUpdater, IModalPresenter modalPresenter)
        {
            _store = store;
            _thingsService = thingsService;
            _productController = productController;
            _mappingDeviceUpdater = mappingDeviceUpdater;
            _modalPresenter = modalPresenter;
            _stringProvider = stringProvider;

            // The Do side effects run for each device value that reaches a subscriber. They run
            // only while something subscribes, either directly or through
            // IsDeviceConnectedObservable.
            CurrentDeviceObservable = _thingsService.ThingObservable(_productController.thingName)
                .Do(device =>
            {
                CurrentConnectedDevice = device;
                WetModeIconVisible = device.CleanTankPresent;
                // The label is cleared on each device update and then filled in. A present clean
                // tank wins over a dirt bin, so with both present it shows the wet text, and with
                // neither it stays empty.
                WetDryModeDisplay = "";
                if (device.CleanTankPresent)
                {
                    WetDryModeDisplay = _stringProvider.GetString("spinwave_mode_wet");
                }
                else if (device.DirtBinPresent)
                {
                    WetDryModeDisplay = _stringProvider.GetString("spinwave_mode_dry");
                }
            });

            // This is built on CurrentDeviceObservable, so its Do sets CurrentConnectedDevice
            // before UpdateBanner reads it. DistinctUntilChanged rebuilds the banner for the first
            // value and then only when the connection state flips.
            IsDeviceConnectedObservable = CurrentDeviceObservable.Select(device => device.IsConnected).DistinctUntilChanged()
                .Do(isConnected => { UpdateBanner(); });

            CloseCommand = ReactiveCommand.Create(() =>
            {
                // Without MapUpdateData there is no resolution to compare with, so the page
                // closes. Otherwise any difference from the snapshot opens the discard modal
                // instead of closing.
                if(MapUpdateData != null && !_originalAreaListData.Equals(AreaListData, MapUpdateData.Resolution)) ShowDiscardMapEdits();
                else _store.Dispatch(new CloseEditPage(MessageBannerDataType.None));
            });

            SaveCommand = ReactiveCommand.Create(() => {
                // Save does nothing while SetDockOverlapMessage has flagged a dock overlap.
                if (HasDockOverlap) return;

                OperationStatusType operationMode = CurrentConnectedDevice.OperationMode;
                // An unset mode (the enum default) counts as idle, as do Standby, Sleep, Ready and
                // Paused. Any other mode, or a disconnected device, closes the page with
                // CannotSaveChanges and sends nothing.
                bool isIdle = operationMode == default(OperationStatusType)
                    || operationMode == OperationStatusType.Standby
                    || operationMode == OperationStatusType.Sleep
                    || operationMode == OperationStatusType.Ready
                    || operationMode == OperationStatusType.Paused;

                if (CurrentConnectedDevice.IsConnected && isIdle)
                {
                    // This only raises the request. The save happens when AreaListSaved is called
                    // back.
                    SaveAreaListData = true;
                }
                else
                {
                    _store.Dispatch(new CloseEditPage(MessageBannerDataType.CannotSaveChanges));
                }
            });

            AddKeepInZoneCommand = ReactiveCommand.Create(() =>
            {
                // A new keep-in zone always starts as a dry clean area. At the limit the command
                // does nothing.
                if (ConcatCleanAreas().Count < MAX_KEEPINS) AddNewArea = MappingTranslator.ROSAreaType.CleanAreaDry;
            });

            AddKeepOutZoneCommand = ReactiveCommand.Create(() =>
            {
                // A new keep-out zone always starts as KeepOutBoth. The limit counts the dry, wet
                // and both lists together.
                if (ConcatKeepOuts().Count < MAX_KEEPOUTS) AddNewArea = MappingTranslator.ROSAreaType.KeepOutBoth;
            });

            AddVirtualWallCommand = ReactiveCommand.Create(() =>
            {
                if (AreaListData.VirtualWallPolygonsStamped.Count < MAX_VWALLS) AddNewArea = MappingTranslator.ROSAreaType.VirtualWall;
            });

            // Gives the four mode commands a can-execute of !IsAnimating, so they are disabled
            // while IsAnimating is true.
            var isAnimatingObservable = this.WhenAnyValue(vm => vm.IsAnimating, isAnimating => !isAnimating);
            WetModeCommand = ReactiveCommand.Create(() => {
                // Wet toggles only when dry is on or wet is currently off, so wet and dry can't
                // both end up off. With wet on and dry off, the press leaves wet on. The area
                // update still runs either way.
                if (DryModeEnabled || !WetModeEnabled)
                {
                    WetModeEnabled = !WetModeEnabled;
                }
                UpdateSelectedKeepInZoneSettings();
            }, isAnimatingObservable);

            NoWetModeCommand = ReactiveCommand.Create(() => {
                // NoWet and WetDry are kept as opposites. Toggling one sets the other to its
                // negation, so exactly one is on after the press.
                NoWetModeEnabled = !NoWetModeEnabled;
                WetDryModeEnabled = !NoWetModeEnabled;
                UpdateSelectedKeepOutZoneSettings();
            }, isAnimatingObservable);

            DryModeCommand = ReactiveCommand.Create(() => {
                // Mirror of the wet rule. Dry toggles only when wet is on or dry is off, so
                // switching dry off while wet is off is ignored.
                if (WetModeEnabled || !DryModeEnabled)
                {
                    DryModeEnabled = !DryModeEnabled;
                }
                UpdateSelectedKeepInZoneSettings();
            }, isAnimatingObservable);

            WetDryModeCommand = ReactiveCommand.Create(() => {
                // Same pairing as NoWetModeCommand, seen from the other flag.
                WetDryModeEnabled = !WetDryModeEnabled;
                NoWetModeEnabled = !WetDryModeEnabled;
                UpdateSelectedKeepOutZoneSettings();
            }, isAnimatingObservable);

            DeleteCommand = ReactiveCommand.Create(() => {
                // An empty selection leaves the lists, counters and deletedAreas unchanged.
                if (SelectedAreas.Count < 1)
                {
                    return;
                }

                // The deleted areas are recorded before removal so that UpdateSchedulesIfDeleted
                // can later find schedules that used them.
                deletedAreas.AddRange(SelectedAreas.ToList());

                foreach (PolygonStamped selectedArea in SelectedAreas)
                {
                    // Each selected area is tried against all seven lists, since its type is not
                    // checked. The clean-area lists use RemoveAll, which drops every equal entry.
                    // The other lists use Remove, which drops the first equal entry.
                    AreaListData.CleanAreaBothPolygonsStamped.RemoveAll(poly => selectedArea.Equals(poly));
                    AreaListData.CleanAreaDryPolygonsStamped.RemoveAll(poly => selectedArea.Equals(poly));
                    AreaListData.CleanAreaWetPolygonsStamped.RemoveAll(poly => selectedArea.Equals(poly));
                    AreaListData.KeepOutZoneBothPolygonsStamped.Remove(selectedArea);
                    AreaListData.KeepOutZoneDryPolygonsStamped.Remove(selectedArea);
                    AreaListData.KeepOutZoneWetPolygonsStamped.Remove(selectedArea);
                    AreaListData.VirtualWallPolygonsStamped.Remove(selectedArea);
                }

                // A fresh empty list replaces the selection so that the change is raised.
                SelectedAreas = new List<PolygonStamped>();

                // The counters are recomputed so that add buttons disabled at a limit turn back
                // on.
                UpdateKeepoutAndWallParameters();
            });

            RemoveAllCommand = ReactiveCommand.Create(() => {
                // The confirmation appears only if a clean area, keep-out or wall exists. Rooms
                // and clean spots are not counted here.
                if (AreaListData.CleanAreaDryPolygonsStamped.Count > 0
                    || AreaListData.CleanAreaWetPolygonsStamped.Count > 0
                    || AreaListData.CleanAreaBothPolygonsStamped.Count > 0
                    || AreaListData.KeepOutZoneDryPolygonsStamped.Count > 0
                    || AreaListData.KeepOutZoneWetPolygonsStamped.Count > 0
                    || AreaListData.KeepOutZoneBothPolygonsStamped.Count > 0
                    || AreaListData.VirtualWallPolygonsStamped.Count > 0)
                {
                    ShowRemoveAllMapEdits();
                }
            });
        }

        /// <summary>
        /// Moves the first selected area into the clean list that matches the current wet/dry
        /// flags. It first removes the area from all three clean lists so that it ends up in
        /// exactly one.
        /// </summary>
        internal void UpdateSelectedKeepInZoneSettings()
        {
            PolygonStamped selectedArea = SelectedAreas.FirstOrDefault();

            if (selectedArea != null)
            {
                AreaListData.CleanAreaBothPolygonsStamped.Remove(selectedArea);
                AreaListData.CleanAreaWetPolygonsStamped.Remove(selectedArea);
                AreaListData.CleanAreaDryPolygonsStamped.Remove(selectedArea);

                // Both flags give CleanAreaBoth and wet alone gives CleanAreaWet. Any other
                // combination, including both off, falls through to CleanAreaDry.
                if (WetModeEnabled && DryModeEnabled)
                {
                    int updatedAreaType = (int)MappingTranslator.ROSAreaType.CleanAreaBoth;
                    // Regex.Replace rewrites each "at" followed by digits in Frame_id to "at" plus
                    // the new type's integer value. AreasSelected reads that value back.
                    selectedArea.Header.Frame_id = Regex.Replace(selectedArea.Header.Frame_id, "(at)[0-9^]*", $"at{updatedAreaType}");
                    AreaListData.CleanAreaBothPolygonsStamped.Add(selectedArea);
                }

                else if (WetModeEnabled)
                {
                    int updatedAreaType = (int)MappingTranslator.ROSAreaType.CleanAreaWet;
                    selectedArea.Header.Frame_id = Regex.Replace(selectedArea.Header.Frame_id, "(at)[0-9^]*", $"at{updatedAreaType}");
                    AreaListData.CleanAreaWetPolygonsStamped.Add(selectedArea);
                }

                else
                {
                    int updatedAreaType = (int)MappingTranslator.ROSAreaType.CleanAreaDry;
                    selectedArea.Header.Frame_id = Regex.Replace(selectedArea.Header.Frame_id, "(at)[0-9^]*", $"at{updatedAreaType}");
                    AreaListData.CleanAreaDryPolygonsStamped.Add(selectedArea);
                }
            }

            // This is raised even when nothing is selected.
            UpdateSelectedAreas = true;
        }

        /// <summary>
        /// Keep-out counterpart of the method above. NoWet gives KeepOutWet and anything else gives
        /// KeepOutBoth, so this path never assigns KeepOutDry, although the area is removed from
        /// that list.
        /// </summary>
        internal void UpdateSelectedKeepOutZoneSettings()
        {
            PolygonStamped selectedArea = SelectedAreas.FirstOrDefault();

            if (selectedArea != null)
            {
                AreaListData.KeepOutZoneBothPolygonsStamped.Remove(selectedArea);
                AreaListData.KeepOutZoneWetPolygonsStamped.Remove(selectedArea);
                AreaListData.KeepOutZoneDryPolygonsStamped.Remove(selectedArea);

                if (NoWetModeEnabled)
                {
                    int updatedAreaType = (int)MappingTranslator.ROSAreaType.KeepOutWet;
                    selectedArea.Header.Frame_id = Regex.Replace(selectedArea.Header.Frame_id, "(at)[0-9^]*", $"at{updatedAreaType}");
                    AreaListData.KeepOutZoneWetPolygonsStamped.Add(selectedArea);
                } else
                {
                    int updatedAreaType = (int)MappingTranslator.ROSAreaType.KeepOutBoth;
                    selectedArea.Header.Frame_id = Regex.Replace(selectedArea.Header.Frame_id, "(at)[0-9^]*", $"at{updatedAreaType}");
                    AreaListData.KeepOutZoneBothPolygonsStamped.Add(selectedArea);
                }
            }

            UpdateSelectedAreas = true;
        }

        /// <summary>
        /// While this is true, SaveCommand returns at once.
        /// </summary>
        internal void SetDockOverlapMessage(bool hasDockOverlap)
        {
            HasDockOverlap = hasDockOverlap;
        }

        /// <summary>
        /// The work is done by WillCompleteDiscardMapEdits, which receives the chosen option index.
        /// Index 0 is "abandon" and index 1 is "resume_editing". The returned result is not used.
        /// </summary>
        private async Task ShowDiscardMapEdits()
        {

            ModalOptions options = new ModalOptions
            {
                ModalKey = "DiscardMapEditsModal",
                ModalIcon = "icon_warning_critical",
                TitleToken = "abandon_changes",
                BodyToken = "cancel_map_edit_body",
                OptionsTokens = new string[] { "abandon", "resume_editing" },
                WillCompleteHandler = WillCompleteDiscardMapEdits,
                ShowXToClose = false,
                FullPageModal = false
            };

            var result = await _modalPresenter.PresentMultiOptionModal(options);
        }

        /// <summary>
        /// Option 0 confirms removal and option 1 cancels. WillCompleteRemoveAllMapEdits acts on
        /// the index.
        /// </summary>
        private async Task ShowRemoveAllMapEdits()
        {
            ModalOptions options = new ModalOptions
            {
                ModalKey = "RemoveAllAreas",
                ModalIcon = "icon_warning_critical",
                TitleToken = "remove_all_zones_walls",
                BodyToken = "remove_all_zones_walls_body",
                OptionsTokens = new string[] { "confirm_remove_all_zones_walls", "cancel_remove_all_zones_walls" },
                WillCompleteHandler = WillCompleteRemoveAllMapEdits,
                ShowXToClose = false,
                FullPageModal = false
            };

            var result = await _modalPresenter.PresentMultiOptionModal(options);
        }

        /// <summary>
        /// Index 0 (abandon) puts the snapshot back as AreaListData and closes with no banner. Any
        /// other index, including null, keeps the edits. The index is returned unchanged.
        /// </summary>
        private Task<int?> WillCompleteDiscardMapEdits(int? arg)
        {
            if (arg == 0)
            {
                AreaListData = _originalAreaListData;
                _store.Dispatch(new CloseEditPage(MessageBannerDataType.None));
            }

            return Task.FromResult<int?>(arg);
        }

        private Task<int?> WillCompleteRemoveAllMapEdits(int? arg)
        {
            if (arg == 0)
            {
                // Cloning means that queuing these areas for deletion works on copies of the
                // snapshot, not on the lists that AreaListData may share.
                MapAreaListData newAreaListData = _originalAreaListData.Clone();
                // Only clean areas from the original snapshot are queued as
                // deleted. Schedules are therefore looked up only for those areas.
                IEnumerable<PolygonStamped> polygons = newAreaListData.CleanAreaBothPolygonsStamped
                        .Concat(newAreaListData.CleanAreaDryPolygonsStamped)
                        .Concat(newAreaListData.CleanAreaWetPolygonsStamped);
                deletedAreas.AddRange(polygons);

                // Keeps the headers, rooms and clean spots of the current list, and gives every
                // editable category a new empty list.
                MapAreaListData removeAllData = new MapAreaListData()
                {
                    ObroriaHeader = AreaListData.ObroriaHeader,
                    RosHeader = AreaListData.RosHeader,

                    CleanAreaDryPolygonsStamped = new List<PolygonStamped>(),
                    CleanAreaWetPolygonsStamped = new List<PolygonStamped>(),
                    CleanAreaBothPolygonsStamped = new List<PolygonStamped>(),

                    KeepOutZoneDryPolygonsStamped = new List<PolygonStamped>(),
                    KeepOutZoneWetPolygonsStamped = new List<PolygonStamped>(),
                    KeepOutZoneBothPolygonsStamped = new List<PolygonStamped>(),

                    RoomPolygonsStamped = AreaListData.RoomPolygonsStamped,
                    VirtualWallPolygonsStamped = new List<PolygonStamped>(),
                    CleanSpotPolygonsStamped = AreaListData.CleanSpotPolygonsStamped
                };

                AreaListData = removeAllData;
                SelectedAreas = new List<PolygonStamped>();
                // The baseline becomes the emptied list, so a later close or save sees no change
                // unless more edits follow.
                _originalAreaListData = removeAllData.Clone();
                
                // Remove-all goes to the device at once through DeleteAllAreas, not through the
                // normal save path.
                _mappingDeviceUpdater.DeleteAllAreas(_productController.thingName, _mapID);

                UpdateKeepoutAndWallParameters();
                // Schedule cleanup starts without being awaited, so the modal handler returns
                // right away.
                _ = UpdateSchedulesIfDeleted();
            }

            return Task.FromResult<int?>(arg);
        }

        /// <summary>
        /// For each deleted area it takes the id from Frame_id with MappingUtils.GetAreaId and
        /// skips ids of zero or less. It then deletes every device cleaning whose AreaId matches,
        /// awaiting each deletion and logging the outcome.
        /// </summary>
        public async Task UpdateSchedulesIfDeleted()
        {
            // Nothing happens when no areas were deleted or when the device or its Cleanings is
            // null.
            if (deletedAreas.Count > 0
                && CurrentConnectedDevice?.Cleanings != null)
            {
                foreach (PolygonStamped deletedArea in deletedAreas)
                {
                    int areaId = MappingUtils.GetAreaId(deletedArea.Header.Frame_id);

                    if (areaId > 0)
                    {
                        // The loop walks a copy of the keys, so changes to Cleanings while a
                        // delete is awaited don't interrupt the enumeration. Null schedule entries
                        // never match the id.
                        foreach (string scheduleId in CurrentConnectedDevice.Cleanings.Keys.ToList())
                        {
                            RecurringCleaning schedule = CurrentConnectedDevice.Cleanings[scheduleId];
                            if (schedule?.AreaId == areaId)
                            {
                                bool scheduleDeleted = await _mappingDeviceUpdater.DeleteSchedule(scheduleId, CurrentConnectedDevice.ThingName);

                                if (scheduleDeleted)
                                {
                                    StructuredLogging.StructuredLogger.Debug($"Schedule that contained a removed zone was deleted successfully. Schedule Id: {scheduleId}");
                                }
                                else
                                {
                                    StructuredLogging.StructuredLogger.Error($"A schedule that contained a removed zone failed to delete. Schedule Id: {scheduleId}");
                                }

                                // Every schedule found for an area is deleted before the loop
                                // moves on to the next deleted area.
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs MapUpdateData, because it reads Resolution. Areas are sent only when the list
        /// differs from the snapshot. In that case it sends the whole AreaListData, starts schedule
        /// cleanup and dispatches LoadingStarted. The page always closes, with ChangesSaved or
        /// None.
        /// </summary>
        private void SaveMapEdits()
        {
            var messageData = MessageBannerDataType.None;
            if (!_originalAreaListData.Equals(AreaListData, MapUpdateData.Resolution))
            {
                messageData = MessageBannerDataType.ChangesSaved;
                _mappingDeviceUpdater.CreateAreas(_productController.thingName, _mapID, AreaListData);
                _ = UpdateSchedulesIfDeleted();
                _store.Dispatch(new LoadingStarted());
            }

            _store.Dispatch(new CloseEditPage(messageData));
        }

        /// <summary>
        /// For example, 7 clean areas leave KeepInsRemainingCount at 3 with adding enabled, while
        /// 10 leave 0 with adding disabled.
        /// </summary>
        private void UpdateKeepoutAndWallParameters()
        {
            KeepInsRemainingCount = MAX_KEEPINS - ConcatCleanAreas().Count;
            AddKeepInEnabled = KeepInsRemainingCount != 0;
            KeepOutsRemainingCount = MAX_KEEPOUTS - ConcatKeepOuts().Count;
            AddKeepOutEnabled = KeepOutsRemainingCount != 0;
            VirtualWallsRemainingCount = MAX_VWALLS - AreaListData.VirtualWallPolygonsStamped.Count;
            AddVirtualWallEnabled = VirtualWallsRemainingCount != 0;
        }

        /// <summary>
        /// Builds a new list on each call in the order both, dry, wet. It is used only for
        /// counting.
        /// </summary>
        private List<PolygonStamped> ConcatCleanAreas()
        {
            return AreaListData.CleanAreaBothPolygonsStamped
                        .Concat(AreaListData.CleanAreaDryPolygonsStamped)
                        .Concat(AreaListData.CleanAreaWetPolygonsStamped).ToList();
        }

        private List<PolygonStamped> ConcatKeepOuts()
        {
            return AreaListData.KeepOutZoneBothPolygonsStamped
                        .Concat(AreaListData.KeepOutZoneDryPolygonsStamped)
                        .Concat(AreaListData.KeepOutZoneWetPolygonsStamped).ToList();
        }

        /// <summary>
        /// Stores the given objects as they are and clones the area list as the change baseline.
        /// The virtual-wall count treats a missing list as 0.
        /// </summary>
        public void Initialize(MapUpdateData mapUpdateData, MapLocationData dockLocationData, MapLocationData robotLocationData, MapAreaListData areaListData, string mapID)
        {
            MapUpdateData = mapUpdateData;
            DockLocationData = dockLocationData;
            RobotLocationData = robotLocationData;
            AreaListData = areaListData;
            _originalAreaListData = areaListData.Clone();
            _mapID = mapID;

            KeepInsRemainingCount = MAX_KEEPINS - ConcatCleanAreas().Count;
            KeepOutsRemainingCount = MAX_KEEPOUTS - ConcatKeepOuts().Count;
            VirtualWallsRemainingCount = MAX_VWALLS - (AreaListData?.VirtualWallPolygonsStamped?.Count == null ? 0 : AreaListData.VirtualWallPolygonsStamped.Count);

            AddKeepInEnabled = KeepInsRemainingCount != 0;
            AddKeepOutEnabled = KeepOutsRemainingCount != 0;
            AddVirtualWallEnabled = VirtualWallsRemainingCount != 0;
        }
        /// <summary>
        /// Call this after a new area is in AreaListData. Only the added area's category is
        /// recounted, and rooms and clean spots have no counter. For every type, AddNewArea returns
        /// to AreaTypeMin, which ends the pending add.
        /// </summary>
        public void AreaAdded(MappingTranslator.ROSAreaType areaAdded)
        {
            switch (areaAdded)
            {
                case MappingTranslator.ROSAreaType.CleanAreaDry:
                case MappingTranslator.ROSAreaType.CleanAreaWet:
                case MappingTranslator.ROSAreaType.CleanAreaBoth:
                    KeepInsRemainingCount = MAX_KEEPINS - ConcatCleanAreas().Count;
                    AddKeepInEnabled = KeepInsRemainingCount != 0;
                    break;
                case MappingTranslator.ROSAreaType.KeepOutDry:
                case MappingTranslator.ROSAreaType.KeepOutWet:
                case MappingTranslator.ROSAreaType.KeepOutBoth:
                    KeepOutsRemainingCount = MAX_KEEPOUTS - ConcatKeepOuts().Count;
                    AddKeepOutEnabled = KeepOutsRemainingCount != 0;
                    break;
                case MappingTranslator.ROSAreaType.Room:
                    break;
                case MappingTranslator.ROSAreaType.VirtualWall:
                    VirtualWallsRemainingCount = MAX_VWALLS - AreaListData.VirtualWallPolygonsStamped.Count;
                    AddVirtualWallEnabled = VirtualWallsRemainingCount != 0;
                    break;
                case MappingTranslator.ROSAreaType.CleanSpot:
                    break;
            }
            AddNewArea = MappingTranslator.ROSAreaType.AreaTypeMin;
        }

        /// <summary>
        /// Stores the selection as given, even when it is null. With at least one area, the type is
        /// read from the first area's Frame_id: the "at" plus digits match is found, its two-letter
        /// prefix is dropped and the rest is parsed. A failed parse leaves selectionType at 0.
        /// </summary>
        public void AreasSelected(List<PolygonStamped> selectedAreas)
        {
            SelectedAreas = selectedAreas;

            if (selectedAreas != null && selectedAreas.Count > 0)
            {
                PolygonStamped selectedArea = SelectedAreas.First();
                int.TryParse(Regex.Match(selectedArea.Header.Frame_id, "(at)[0-9^]*").Value.Substring(2), out int selectionType);
                // Sets the four toggles to match the selected area. KeepOutDry turns all four off.
                // Room, wall and clean spot leave the toggles as they were.
                switch ((MappingTranslator.ROSAreaType)selectionType)
                {
                    case MappingTranslator.ROSAreaType.CleanAreaDry:
                        WetModeEnabled = false;
                        DryModeEnabled = true;
                        NoWetModeEnabled = false;
                        WetDryModeEnabled = false;
                        break;
                    case MappingTranslator.ROSAreaType.CleanAreaWet:
                        WetModeEnabled = true;
                        DryModeEnabled = false;
                        NoWetModeEnabled = false;
                        WetDryModeEnabled = false;
                        break;
                    case MappingTranslator.ROSAreaType.CleanAreaBoth:
                        WetModeEnabled = true;
                        DryModeEnabled = true;
                        NoWetModeEnabled = false;
                        WetDryModeEnabled = false;
                        break;
                    case MappingTranslator.ROSAreaType.KeepOutDry:
                        WetModeEnabled = false;
                        DryModeEnabled = false;
                        NoWetModeEnabled = false;
                        WetDryModeEnabled = false;
                        break;
                    case MappingTranslator.ROSAreaType.KeepOutWet:
                        WetModeEnabled = false;
                        DryModeEnabled = false;
                        NoWetModeEnabled = true;
                        WetDryModeEnabled = false;
                        break;
                    case MappingTranslator.ROSAreaType.KeepOutBoth:
                        WetModeEnabled = false;
                        DryModeEnabled = false;
                        NoWetModeEnabled = false;
                        WetDryModeEnabled = true;
                        break;
                    case MappingTranslator.ROSAreaType.Room:
                        break;
                    case MappingTranslator.ROSAreaType.VirtualWall:
                        break;
                    case MappingTranslator.ROSAreaType.CleanSpot:
                        break;
                }
            }
        }

        /// <summary>
        /// The request flag is cleared before the save, and SaveMapEdits then closes the page.
        /// </summary>
        public void AreaListSaved()
        {
            SaveAreaListData = false;
            SaveMapEdits();
        }

        /// <summary>
        /// Builds a new banner on each call. When the device is connected, or the offline text is
        /// empty, a default MessageBannerData replaces the current banner. Otherwise it shows a red
        /// error banner with the device's error-code title and body. _currentConnectedDevice must
        /// already be set.
        /// </summary>
        public void UpdateBanner()
        {
            MessageBannerData deviceStateData = new MessageBannerData();
            if (!_currentConnectedDevice.IsConnected)
            {
                string text = _stringProvider.GetString("mapping_device_offline");

                if (!string.IsNullOrEmpty(text))
                {
                    deviceStateData.BannerColor = ObroriaColor.Red;
                    deviceStateData.IsVisible = true;
                    deviceStateData.BannerMessage = text;
                    deviceStateData.MessageBannerDataType = MessageBannerDataType.Error;

                    deviceStateData.BannerModalTitle = _stringProvider.GetErrorCodeTitleText(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode);
                    deviceStateData.BannerModalBody = _stringProvider.GetErrorCodeMessage(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode);
                }
            }

            ErrorAlertBanner = deviceStateData;
        }
    }
}
