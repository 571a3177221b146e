/*
 * Drives a factory-reset screen for one connected device. Initialize builds an observable of that
 * device from the things service, and each non-null emission fills the button text, the body text
 * and CurrentConnectedDevice as a side effect. ResetRobotCommand then reads CurrentConnectedDevice
 * to dispatch a delete request to the app store. Spinner visibility comes straight from a store
 * projection. Because the side effects sit in Do, nothing is filled until something subscribes to
 * CurrentDeviceObservable, and each subscription runs them again.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class FactoryResetViewModel : ReactiveObject, IContainerInitializable<string>
    {
        private readonly IThingsService _thingsService;
        private readonly IStringNameForModelType _stringNameForModelType;

        private string _factoryResetBody;

        private string _resetButtonText;

        private ConnectedDevice _currentConnectedDevice;

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        public string FactoryResetBody
        {
            get => _factoryResetBody;
            set => this.RaiseAndSetIfChanged(ref _factoryResetBody, value);
        }

        public string ResetButtonText
        {
            get => _resetButtonText;
            set => this.RaiseAndSetIfChanged(ref _resetButtonText, value);
        }

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        public ReactiveCommand<Unit, Unit> ResetRobotCommand;

        public FactoryResetViewModel(IAppStore store, IStringNameForModelType stringNameForModelType, IThingsService thingsService)
        {
            _thingsService = thingsService;
            _stringNameForModelType = stringNameForModelType;

            // Projected from store state in the constructor, so it exists before Initialize is
            // called.
            LoadingSpinnerIsVisibleObservable = store.Observe<bool>(Projections.LoadingSpinnerVisible);

            ResetRobotCommand = ReactiveCommand.Create(() =>
            {
                // Reads the device when the command executes. If no device has arrived yet,
                // ThingName is null and the model type falls back to ModelType.B1_X_C, which also
                // happens when the device has no product type.
                store.Dispatch(new DeleteDeviceRequested(CurrentConnectedDevice?.ThingName, CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.B1_X_C, true));
            });
        }

        public void Initialize(string thingName)
        {
            // Each call replaces the property, and subscriptions already made keep the earlier
            // stream.
            CurrentDeviceObservable = _thingsService.ThingObservable(thingName)
                                                    .Do(device =>
                                                    {
                                                        // Null emissions are ignored, so the texts and
                                                        // CurrentConnectedDevice keep their last values.
                                                        if (device != null)
                                                        {
                                                            // The device name is substituted into the localized
                                                            // factory_reset_button format string.
                                                            ResetButtonText = string.Format(TranslateExtension.StringProviderService.GetString("factory_reset_button"),
                                                                device?.Name);
                                                            FactoryResetBody = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.FactoryResetRobotBody, device?.ProductType?.ModelType ?? ModelType.B1_X_C);
                                                            CurrentConnectedDevice = device;
                                                        }
                                                    });
        }
    }
}
