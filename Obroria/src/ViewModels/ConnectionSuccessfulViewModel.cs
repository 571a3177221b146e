/*
 * Drives the screen confirming a successful connection, where the text and the next step depend on
 * the pairing type read from the durable wizard service. The description and illustration are set
 * once in the constructor. Spinner visibility is a projection of the app store, and NextCommand
 * dispatches a different store action for each pairing type.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.Ui.Pairing;

namespace Obroria.ViewModels
{
    public class ConnectionSuccessfulViewModel : ReactiveObject
    {
        private string _connectionSuccessfulDesc;

        public string ConnectionSuccessfulDesc { get => _connectionSuccessfulDesc; set => this.RaiseAndSetIfChanged(ref _connectionSuccessfulDesc, value); }

        public ReactiveCommand<Unit, Unit> NextCommand;

        private ImageSource _wifiConnectedSuccessfullyImage;

        public ImageSource WifiConnectedSuccessfullyImage { get => _wifiConnectedSuccessfullyImage; set => this.RaiseAndSetIfChanged(ref _wifiConnectedSuccessfullyImage, value); }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        public ConnectionSuccessfulViewModel(IAppStore store, IImageFileForModelNumber imageFileForModelNumber, IStringNameForModelType stringNameForModelType, IStringProvider stringProvider, IDurableWizardService durableWizardService)
        {
            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            var pairingType = durableWizardService.PairingType;
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;

            // Firmware updates get a generic localized string; every other pairing type, including
            // Pairing and WiFiUpdate, gets text chosen for the robot's model type.
            switch (pairingType)
            {
                case PairingType.FirmwareUpdate:
                    ConnectionSuccessfulDesc = stringProvider.GetString("connection_successful_firmware_desc");
                    break;
                default:
                    ConnectionSuccessfulDesc = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.WifiConnectedSuccessRobotDesc, modelType);
                    break;
            }
            
            WifiConnectedSuccessfullyImage =
                ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.IllustrationWifiConnectedSuccess, modelType, ModelColor.Unspecified));

            // pairingType is captured when the view model is built, so a later change in the
            // wizard service does not alter what Next does. A pairing type other than the three
            // cases dispatches nothing.
            NextCommand = ReactiveCommand.Create(() =>
             {
                 switch (pairingType)
                 {
                     case PairingType.Pairing:
                         // A fresh pairing first asks the robot for its firmware info, while a
                         // firmware update goes straight to the updating screen.
                         store.Dispatch(new GetFirmwareInfoFromRobot());
                         break;
                     case PairingType.FirmwareUpdate:
                         store.Dispatch(new ShowUpdatingFirmwareScreenCommand());
                         break;
                     case PairingType.WiFiUpdate:
                         store.Dispatch(new Next());
                         break;
                 }
             });
        }
    }
}
