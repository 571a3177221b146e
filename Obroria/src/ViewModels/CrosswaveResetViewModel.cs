/*
 * Drives a modal that resets a Crosswave maintenance counter for one device. The constructor
 * builds three formula size labels in the user's units and wires the reset and cancel commands.
 * Initialize must then be called with the maintenance type and device; it picks the default size
 * and sets the header, description and drop-down texts. ResetCommand turns the chosen list index
 * into an ounce size and builds either a formula-and-consumable or a consumable-only reset
 * property. It dispatches that property as a device update and closes the modal whether or not the
 * update went out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ProductControl.Crosswave;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;
using static StructuredLogging.StructuredLog;

namespace Obroria.ViewModels {
    public class CrosswaveResetViewModel : ReactiveObject, IContainerInitializable<CrosswaveMaintenanceType, ConnectedDevice> {
        List<string> _formulaList;
        int _selectedFormula;
        string _typeHeaderText;
        string _typeResetText;
        string _dropDownTitle;
        bool _dropDownIsVisible;
        /// <summary>
        /// Stays FILTER until Initialize replaces it; ResetCommand reads it to choose which reset
        /// property to send.
        /// </summary>
        CrosswaveMaintenanceType MaintenanceType = CrosswaveMaintenanceType.FILTER;

        public List<string> FormulaList {
            get => _formulaList;
            set => this.RaiseAndSetIfChanged(ref _formulaList, value);
        }
        public int SelectedFormula {
            get => _selectedFormula;
            set => this.RaiseAndSetIfChanged(ref _selectedFormula, value);
        }
        public string TypeHeaderText {
            get => _typeHeaderText;
            set => this.RaiseAndSetIfChanged(ref _typeHeaderText, value);
        }
        public string TypeResetText {
            get => _typeResetText;
            set => this.RaiseAndSetIfChanged(ref _typeResetText, value);
        }
        public string DropDownTitle {
            get => _dropDownTitle;
            set => this.RaiseAndSetIfChanged(ref _dropDownTitle, value);
        }
        public bool DropDownIsVisible {
            get => _dropDownIsVisible;
            set => this.RaiseAndSetIfChanged(ref _dropDownIsVisible, value);
        }

        /// <summary>
        /// These are public fields, not properties, so assigning them raises no change
        /// notification.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ResetCommand;
        public ReactiveCommand<Unit, Unit> CancelCommand;

        readonly string EIGHT_OUNCE;
        readonly string THIRTYTWO_OUNCE;

        readonly string SIXTYFOUR_OUNCE;
        /// <summary>
        /// Ounce size sent with a formula reset. Only ResetCommand sets it, and an index outside 0
        /// to 2 leaves the previous value, which starts at 0.
        /// </summary>
        int DeviceFormula;

        IAppStore _store;
        IStringProvider _stringProvider;
        readonly IUserService _userService;
        ConnectedDevice CurrentDevice;

        public CrosswaveResetViewModel(IAppStore store, IStringProvider stringProvider, IUserService userService) {
            _store = store;
            _stringProvider = stringProvider;
            _userService = userService;

            EIGHT_OUNCE = GetFormulaUnit(8);
            THIRTYTWO_OUNCE = GetFormulaUnit(32);
            // Only the 64 label asks for liters, and only the metric path passes that flag on.
            SIXTYFOUR_OUNCE = GetFormulaUnit(64, true);

            FormulaList = new List<string> { EIGHT_OUNCE, THIRTYTWO_OUNCE, SIXTYFOUR_OUNCE };


            ResetCommand = ReactiveCommand.Create(() => {
                // Indexes 0, 1 and 2 map to 8, 32 and 64 because FormulaList holds the labels in
                // that order; for example, SelectedFormula 1 sends 32.
                switch (SelectedFormula) {
                    case 0:
                        DeviceFormula = 8;
                        break;
                    case 1:
                        DeviceFormula = 32;
                        break;
                    case 2:
                        DeviceFormula = 64;
                        break;
                }

                IDeviceProperty deviceProp;
                // Only a formula reset carries the size. Both payloads name the maintenance type
                // by its description string.
                if (MaintenanceType == CrosswaveMaintenanceType.FORMULA) {
                    deviceProp = new FormulaAndConsumableResetProperty(new FormulaAndConsumableResetPayload(DeviceFormula, new[] { MaintenanceType.GetDescription() }));
                } else {
                    deviceProp = new ConsumableResetProperty(new ConsumableResetPayload(new[] { MaintenanceType.GetDescription() }));
                }

                if (CurrentDevice != null) {
                    store.Dispatch(new UpdateDeviceRequested(deviceProp, CurrentDevice.ThingName,
                        CurrentDevice.ProductType.ModelType,
                        false,
                        false,
                        true,
                        _stringProvider.GetString("error_dialog_title"),
                        _stringProvider.GetString("error_updating_robot_crosswave3"),
                        true,
                        null));
                } else {
                    StructuredLogging.StructuredLogger.Error("Not able to Dispatch UpdateDeviceRequested: CurrentDevice is null");
                }

                // Runs whether or not the update was dispatched, so the modal closes even when
                // CurrentDevice is null.
                _store.Dispatch(new CloseResetModal());
            });

            CancelCommand = ReactiveCommand.Create(() => _store.Dispatch(new CloseResetModal()));
        }

        /// <summary>
        /// Chooses the metric or imperial label from the user's unit setting at call time; the
        /// liters flag reaches only the metric label.
        /// </summary>
        string GetFormulaUnit(double volume, bool liters=false) {
            var metric = _userService.UnitsOfMeasure;

            if (metric == UnitsOfMeasure.Metric) {
                return UnitConversionUtils.GetMetricVolumeUnitLabel(_stringProvider, volume, true, liters);
            } else {
                return UnitConversionUtils.GetImperialVolumeUnitLabel(_stringProvider, volume, true);
            }
        }

        public void Initialize(CrosswaveMaintenanceType type, ConnectedDevice device) {
            CurrentDevice = device;
            // Looks up the label for volume 0 in the list. When it is not there, IndexOf gives -1
            // and the fallback below applies; with the three labels built in the constructor, that
            // selects index 2, the 64 size.
            SelectedFormula = FormulaList.IndexOf(GetFormulaUnit(0));

            if (SelectedFormula == -1 && FormulaList.Count > 2) {
                SelectedFormula = 2;
            } else if (SelectedFormula == -1 && FormulaList.Count < 3) {
                SelectedFormula = 0;
            }

            MaintenanceType = type;

            // Types other than FORMULA leave DropDownTitle and DropDownIsVisible as they were.
            switch (type) {
                case CrosswaveMaintenanceType.FILTER:
                    TypeHeaderText = _stringProvider.GetString("filter_reset_header");
                    TypeResetText = _stringProvider.GetString("filter_reset_desc");
                    break;
                case CrosswaveMaintenanceType.BRUSH:
                    TypeHeaderText = _stringProvider.GetString("brush_reset_header");
                    TypeResetText = _stringProvider.GetString("brush_reset_desc");
                    break;
                case CrosswaveMaintenanceType.FORMULA:
                    TypeHeaderText = _stringProvider.GetString("formula_reset_header");
                    TypeResetText = _stringProvider.GetString("formula_reset_desc");
                    DropDownTitle = _stringProvider.GetString("formula_reset_drop_down");
                    DropDownIsVisible = true;
                    break;
            }
        }
    }
}
