/*
 * Drives a modal that either resets a consumable's life or, for formula consumables, sets a
 * formula volume on a connected device. The constructor builds the three volume labels 8, 32 and
 * 64 in the user's units and wires the commands. Initialize stores the device name, model,
 * consumable and formula flag, and picks the default dropdown index. ResetCommand maps that index
 * back to a volume, builds the device property and dispatches UpdateDeviceRequested with a
 * replacement consumable record. Initialize must run before ResetCommand executes, because the
 * command reads the consumable item that Initialize stores.
 */
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ProductControl.Robot;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models.IotDevice.Robot.Properties;
using Obroria.RobotCore.Models.IotDevice.Things.Properties;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;
using Obroria.Utils;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class ConsumableResetViewModel : ReactiveObject, IContainerInitializable<string, ModelType, UsageConsumableItem, bool>
    {
        #region --- Member Variables ---
        /// <summary>
        /// Dropdown labels whose positions 0, 1 and 2 are the indexes ResetCommand maps to 8, 32
        /// and 64.
        /// </summary>
        private List<string> _formulaList;
        public List<string> FormulaList
        {
            get => _formulaList;
            set { this.RaiseAndSetIfChanged(ref _formulaList, value); }
        }

        /// <summary>
        /// Index into FormulaList bound to the dropdown; Initialize replaces a -1 result so it
        /// starts on an existing entry.
        /// </summary>
        private int _selectedFormula;
        public int SelectedFormula
        {
            get => _selectedFormula;
            set { this.RaiseAndSetIfChanged(ref _selectedFormula, value); }
        }
        private string _typeHeaderText;
        public string TypeHeaderText
        {
            get => _typeHeaderText;
            set { this.RaiseAndSetIfChanged(ref _typeHeaderText, value); }
        }
        private string _typeResetText;
        public string TypeResetText
        {
            get => _typeResetText;
            set { this.RaiseAndSetIfChanged(ref _typeResetText, value); }
        }
        private string _dropDownTitle;
        public string DropDownTitle
        {
            get => _dropDownTitle;
            set { this.RaiseAndSetIfChanged(ref _dropDownTitle, value); }
        }
        private bool _dropDownIsVisible;
        public bool DropDownIsVisible
        {
            get => _dropDownIsVisible;
            set { this.RaiseAndSetIfChanged(ref _dropDownIsVisible, value); }
        }
        #endregion

        #region --- Properties ---

        /// <summary>
        /// Computed once in the constructor, in the units the user service reports at that moment;
        /// only the 64 label asks for litres on the metric path.
        /// </summary>
        readonly string EIGHT_OUNCE;
        readonly string THIRTYTWO_OUNCE;
        readonly string SIXTYFOUR_OUNCE;
        /// <summary>
        /// Volume sent to the device; it keeps its previous value if SelectedFormula falls outside
        /// 0 to 2.
        /// </summary>
        private int DeviceFormula;
        public ReactiveCommand<Unit, Unit> ResetCommand;
        public ReactiveCommand<Unit, Unit> CancelCommand;
        private IAppStore _store;
        private IStringProvider _stringProvider;
        private readonly IUserService _userService;
        private string _thingName;
        private ModelType _modelType;
        private bool _isFormula;
        private UsageConsumableItem _consumableItem;
        #endregion

        public ConsumableResetViewModel(IAppStore store, IStringProvider stringProvider, IUserService userService)
        {
            _store = store;
            _stringProvider = stringProvider;
            _userService = userService;
            // These calls read _userService and _stringProvider, so they must stay after the
            // assignments above.
            EIGHT_OUNCE = GetFormulaUnit(8);
            THIRTYTWO_OUNCE = GetFormulaUnit(32);
            SIXTYFOUR_OUNCE = GetFormulaUnit(64, true);

            FormulaList = new List<string>
            {
                EIGHT_OUNCE, THIRTYTWO_OUNCE, SIXTYFOUR_OUNCE
            };

            CancelCommand = ReactiveCommand.Create(() => _store.Dispatch(new CloseResetModal()));

            ResetCommand = ReactiveCommand.Create(() =>
            {
              switch (SelectedFormula)
              {
                  case 0:
                      DeviceFormula = 8;
                      break;
                  case 1:
                      DeviceFormula = 32;
                      break;
                  case 2:
                      DeviceFormula = 64;
                      break;
                  default:
                      break;
              }
              // Formula consumables get a formula setting carrying the chosen volume, and the
              // others get a reset property; both name the consumable by its Name.
              var properties = ((_isFormula) ? (object)new SetFormulaSettingProperty(DeviceFormula, new[] { _consumableItem.Name }) : new ResetResetProperty(new[] { _consumableItem.Name }));

                if (!string.IsNullOrEmpty(_thingName))
                {
                    // The replacement record's life is the chosen volume for formulas (index 1
                    // gives 32) and the item's Maximum otherwise.
                    double consumableLife = (_isFormula) ? DeviceFormula : _consumableItem.Maximum;
                    var consumableUpdate = new UsageConsumableItem(consumableLife, consumableLife, 100, _consumableItem.Units, _consumableItem.Name);

                    store.Dispatch(new UpdateDeviceRequested(
                        properties,
                        _thingName,
                        _modelType, scrollToTopOnSuccess: false,
                        showErrorOnFailure: false, showErrorOnOfflineError: true,
                        errorTitle: _stringProvider.GetString("error_dialog_title"),
                        errorDescription: _stringProvider.GetString("error_updating_robot_" +
                                                                    _modelType.GetDescription()),
                        shouldPreventUserFromConfiguring: true,
                        consumableHandler: consumableUpdate));
                }
                else
                {
                    StructuredLogger.Error($"Not able to Dispatch UpdateDeviceRequested: _thingName is null");
                }

              // Runs after both branches, so the modal closes even when no update was dispatched.
              _store.Dispatch(new CloseResetModal());
            });
        }

        /// <summary>
        /// Returns a metric label, in litres when requested, if the user prefers metric, and an
        /// imperial label otherwise; the litres flag has no effect on the imperial path.
        /// </summary>
        private string GetFormulaUnit(double volume, bool litres = false)
        {
            var unitsOfMeasure = _userService.UnitsOfMeasure;

            if (unitsOfMeasure == UnitsOfMeasure.Metric)
            {
                return UnitConversionUtils.GetMetricVolumeUnitLabel(_stringProvider, volume, true, litres);
            }

            return UnitConversionUtils.GetImperialVolumeUnitLabel(_stringProvider, volume, true);
        }

        public new void Initialize(string thingName, ModelType modelType, UsageConsumableItem consumableItem, bool isFormula)
        {
            _thingName = thingName;
            _modelType = modelType;
            _consumableItem = consumableItem;
            _isFormula = isFormula;

            // Looks up the label for volume 0. If it matches no entry, the index is -1 and the
            // checks below choose a fallback: 2 (the 64 volume) with the constructor's three
            // entries, and 0 with fewer.
            SelectedFormula = FormulaList.IndexOf(GetFormulaUnit(0));
            if (SelectedFormula == -1 && FormulaList.Count > 2)
            {
                SelectedFormula = 2;
            }
            else if (SelectedFormula == -1 && FormulaList.Count < 3)
            {
                SelectedFormula = 0;
            }

            TypeHeaderText = _stringProvider.GetString(modelType.GetDescription() + "_" + consumableItem.Name + "_reset_header");
            TypeResetText = _stringProvider.GetString(modelType.GetDescription() + "_" + consumableItem.Name + "_reset_desc");

            // Only this branch sets DropDownIsVisible, and only to true; non-formula consumables
            // leave it at its current value.
            if (isFormula)
            {
                DropDownTitle = _stringProvider.GetString(consumableItem.Name +
                                    "_reset_drop_down");
                DropDownIsVisible = true;
            }
        }
    }
}
