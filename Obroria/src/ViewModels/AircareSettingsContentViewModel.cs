/*
 * Backs a fan-speed picker for an air-care device. The constructor builds six radio options, from
 * level five down to auto, and each option carries its AirFanPowerLevel in Data. Initialize
 * records the device name and current speed, then preselects the matching option. Apply sends a
 * fan-speed update only when the selection differs from that recorded speed. Both Apply and Cancel
 * then dispatch CloseErrorAlert to the app store. Initialize must run before Apply, because Apply
 * reads thingName and SelectedButton.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.RobotCore.Models;
using Obroria.Services.IoT;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class AircareSettingsContentViewModel : ReactiveObject
    {

        public List<RadioButtonContent> AvailableFanSpeeds
        {
            get => availableFanSpeeds;
            set => this.RaiseAndSetIfChanged(ref availableFanSpeeds, value);
        }
        private List<RadioButtonContent> availableFanSpeeds;

        public RadioButtonContent SelectedButton
        {
            get => _selectedButton;
            set => this.RaiseAndSetIfChanged(ref _selectedButton, value);
        }
        private RadioButtonContent _selectedButton;
        
        public ReactiveCommand<Unit, Unit> ApplyCommand;
        public ReactiveCommand<Unit, Unit> CancelCommand;
        
        private string thingName;
        private readonly IAircareDeviceUpdater _deviceUpdater;
        /// <summary>
        /// Speed captured by Initialize; Apply compares against it so that keeping the same level
        /// sends no update.
        /// </summary>
        private AirFanPowerLevel _currentFanSpeed;

        public AircareSettingsContentViewModel(IAppStore appStore, IStringProvider stringProvider, IAircareDeviceUpdater deviceUpdater)
        {
            _deviceUpdater = deviceUpdater;
            // Titles come from the string provider; Data holds the level that Initialize and Apply
            // cast back to AirFanPowerLevel.
            AvailableFanSpeeds = new List<RadioButtonContent>
            {
                new RadioButtonContent { Title= AirCareConnectedDevice.FanPowerLevelToString(AirFanPowerLevel.Level_Five, stringProvider), Data=AirFanPowerLevel.Level_Five, AutomationIdName = "level_5"},
                new RadioButtonContent { Title =AirCareConnectedDevice.FanPowerLevelToString(AirFanPowerLevel.Level_Four, stringProvider), Data=AirFanPowerLevel.Level_Four, AutomationIdName = "level_4"},    
                new RadioButtonContent { Title =AirCareConnectedDevice.FanPowerLevelToString(AirFanPowerLevel.Level_Three, stringProvider), Data=AirFanPowerLevel.Level_Three, AutomationIdName = "level_3"},    
                new RadioButtonContent { Title =AirCareConnectedDevice.FanPowerLevelToString(AirFanPowerLevel.Level_Two, stringProvider), Data=AirFanPowerLevel.Level_Two, AutomationIdName = "level_2"},    
                new RadioButtonContent { Title =AirCareConnectedDevice.FanPowerLevelToString(AirFanPowerLevel.Level_One, stringProvider), Data=AirFanPowerLevel.Level_One, AutomationIdName = "level_1"},
                new RadioButtonContent { Title =AirCareConnectedDevice.FanPowerLevelToString(AirFanPowerLevel.Auto, stringProvider), Data=AirFanPowerLevel.Auto, AutomationIdName = "level_auto"}
            };
            
            CancelCommand = ReactiveCommand.Create(()=> appStore.Dispatch(new CloseErrorAlert(true)));
            ApplyCommand = ReactiveCommand.Create(()=> {
                // Needs SelectedButton to be set, which Initialize does when the current speed
                // matches one of the options.
                if((AirFanPowerLevel)SelectedButton.Data != _currentFanSpeed)
                    _deviceUpdater.UpdateFanSpeed(thingName, (AirFanPowerLevel)SelectedButton.Data);
                // The dialog closes whether or not an update was sent.
                appStore.Dispatch(new CloseErrorAlert(true));
            });
        }

        public void Initialize(string thingName, AirFanPowerLevel currentFanSpeed)
        {
            this.thingName = thingName;
            _currentFanSpeed = currentFanSpeed;
            // Stops at the first match, so Level_Three selects the third entry; if no option
            // matches, SelectedButton keeps its previous value.
            foreach (var button in AvailableFanSpeeds)
            {
                var buttonLevel = (AirFanPowerLevel)button.Data;
                if (buttonLevel == currentFanSpeed)
                {
                    SelectedButton = button;
                    break;
                }
            }
            
        }
    }
}
