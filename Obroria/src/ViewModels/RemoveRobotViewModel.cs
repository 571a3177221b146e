/*
 * Backs the remove-robot screen. Initialize wraps the device stream so each emitted device
 * refreshes the title, button and body texts along with the identity fields. RemoveRobotCommand
 * then dispatches a delete request built from those fields and the factory-reset flag.
 */
using System;
using Obroria.RobotCore.Content;
using Obroria.Utils;
using Obroria.Internationalization;
using Obroria.RobotCore.Devices;
using ReactiveUI;
using System.Reactive.Linq;
using Obroria.RobotCore.Content.Models;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.RobotCore.Models;

namespace Obroria.ViewModels
{
    public class RemoveRobotViewModel : ReactiveObject, IContainerInitializable<string>
    {
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> RemoveRobotCommand;
        private readonly IThingsService _thingsService;
        private readonly IStringProvider _stringProvider;
        private readonly IStringNameForModelType _stringNameForModelType;

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }
        private string _removalText;
        public string RemovalText
        {
            get => _removalText;
            set => this.RaiseAndSetIfChanged(ref _removalText, value);
        }

        private string _removalTitle;
        public string RemoveTitle
        {
            get => _removalTitle;
            set => this.RaiseAndSetIfChanged(ref _removalTitle, value);
        }

        private string _removeButtonText;
        public string RemoveButtonText
        {
            get => _removeButtonText;
            set => this.RaiseAndSetIfChanged(ref _removeButtonText, value);
        }

        /// <summary>
        /// Fallback values used until a device has been seen; the command sends them unchanged if
        /// it runs before that.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;
        private string _thingName = string.Empty;

        private bool _isFactoryReset;
        public bool IsFactoryReset
        {
            get => _isFactoryReset;
            set => this.RaiseAndSetIfChanged(ref _isFactoryReset, value);
        }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        public RemoveRobotViewModel(IAppStore store,
            IStringProvider stringProvider,
            IStringNameForModelType stringNameForModelType,
            IThingsService thingsService)
        {
            _thingsService = thingsService;
            _stringProvider = stringProvider;
            _stringNameForModelType = stringNameForModelType;
            LoadingSpinnerIsVisibleObservable = store.Observe<bool>(Projections.LoadingSpinnerVisible);

            // Fields are read when the command runs, so it uses the latest device seen and the
            // current IsFactoryReset value.
            RemoveRobotCommand = ReactiveCommand.Create(() =>
                 store.Dispatch(new DeleteDeviceRequested(_thingName, _currentModelType, IsFactoryReset)));
        }

        public void Initialize(string thingName)
        {
            // Do is lazy: nothing here runs, and the fields keep their defaults, until something
            // subscribes to CurrentDeviceObservable. Each subscriber then repeats these updates
            // for every emission.
            CurrentDeviceObservable = _thingsService.ThingObservable(thingName)
                .Do(device =>
                {
                    _thingName = device?.ThingName;
                    // A null device, or one without a product type, falls back to IconPet texts,
                    // and its null name formats as empty text.
                    _currentModelType = device?.ProductType?.ModelType ?? ModelType.IconPet;
                    RemoveTitle = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RemoveRobotLabel, _currentModelType);
                    RemoveButtonText = string.Format(_stringProvider.GetString("remove_robot_button"), device?.Name);
                    var text = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RemoveRobotUnpairingBody, _currentModelType);
                    RemovalText = string.Format(text, device?.Name);
                });
        }
    }
}
