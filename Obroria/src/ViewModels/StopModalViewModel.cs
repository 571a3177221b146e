/*
 * Backs a stop modal that lets the user send the robot to its dock, end the clean, or close the
 * modal, each by dispatching an action to the store. Initialize must supply the thing name and
 * model type before the dock or end-clean command runs, because both values are read from fields
 * at dispatch time.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.RobotCore.Models;
using Obroria.Utils;
using ReactiveUI;
using RobotModelType = Obroria.RobotCore.Content.Models.ModelType;

namespace Obroria.ViewModels
{
    public class StopModalViewModel : ReactiveObject, IContainerInitializable<string, RobotModelType>
    {
        private readonly IAppStore _store;
        private string _thingName;
        private RobotModelType _modelType;
        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        public ReactiveCommand<Unit, Unit> DockButtonCommand;
        public ReactiveCommand<Unit, Unit> EndCleanButtonCommand;
        public ReactiveCommand<Unit, Unit> CloseModalCommand;

        public StopModalViewModel(IAppStore store)
        {
            _store = store;
            LoadingSpinnerVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            DockButtonCommand = ReactiveCommand.Create(
                () =>
                {
                    UpdateRobot(OperationCommandType.Dock);
                });

            // Ending the clean is requested as the Sleep operation command.
            EndCleanButtonCommand = ReactiveCommand.Create(
                () => UpdateRobot(OperationCommandType.Sleep));

            CloseModalCommand = ReactiveCommand.Create(
                () => store.Dispatch(new CloseStopModal(true)));
        }

        /// <summary>
        /// Shared by the dock and end-clean commands; only the operation differs, and the thing
        /// name and model type come from the last Initialize call.
        /// </summary>
        private void UpdateRobot(OperationCommandType newMode)
        {
            _store.Dispatch(new UpdateDeviceRequestedFromModal(
                                    newMode, _thingName, _modelType));
        }

        public void Initialize(string thingName, RobotModelType modelType)
        {
            _thingName = thingName;
            _modelType = modelType;
        }
    }
}
