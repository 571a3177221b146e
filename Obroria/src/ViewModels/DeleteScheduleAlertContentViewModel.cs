/*
 * Backs a confirmation popup for deleting one schedule from a connected device. Initialize records
 * the schedule and gets the device stream from the things service, and activation feeds that
 * stream into CurrentConnectedDevice. Either step may come first, so each one subscribes only when
 * the other has already happened. ApplyCommand dispatches the DeleteSchedule action and records a
 * confirmation analytics event. CancelCommand dispatches CloseErrorAlert and records a
 * cancellation event.
 */
using Obroria.VeldeNex;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Obroria.Utils;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore;

namespace Obroria.ViewModels
{
    public class DeleteScheduleAlertContentViewModel : ReactiveObject, IContainerInitializable<string, string>, IActivatableViewModel
    {
        private ConnectedDevice _currentConnecteDevice;
        private string _selectedSchedule;
        private readonly ViewModelActivator _activator = new ViewModelActivator();
        /// <summary>
        /// Set on each activation and kept afterwards. While it is null, Initialize leaves the
        /// device subscription to the activation block; once it is set, Initialize ties its own
        /// subscription to this same activation lifetime.
        /// </summary>
        private CompositeDisposable _whenActivatedDisposable;
        private readonly IThingsService _thingsService;

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnecteDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnecteDevice, value);
        }

        public string SelectedSchedule
        {
            get => _selectedSchedule;
            set => this.RaiseAndSetIfChanged(ref _selectedSchedule, value);
        }

        public ReactiveCommand<Unit, Unit> ApplyCommand;
        public ReactiveCommand<Unit, Unit> CancelCommand;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }

        ViewModelActivator IActivatableViewModel.Activator => _activator;

        public DeleteScheduleAlertContentViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IThingsService thingsService)
        {
            _thingsService = thingsService;

            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            ApplyCommand = ReactiveCommand.Create(() =>
            {
                // Reads ThingName from CurrentConnectedDevice, so the device stream must have
                // delivered a device before the user confirms; SelectedSchedule is whatever
                // Initialize supplied.
                store.Dispatch(new DeleteSchedule(CurrentConnectedDevice.ThingName, SelectedSchedule));
                // The event category is the same in both branches; only the event name differs,
                // chosen by comparing BaseModelNumber as a string against two literal values.
                if (CurrentConnectedDevice.BaseModelNumber == "3138" || CurrentConnectedDevice.BaseModelNumber == "2847")
                {
                    analyticsService.TrackEvent(
                        AnalyticsConstants.ProductControl.DeleteScheduleAlert,
                        AnalyticsConstants.ProductControl.DeleteAirScheduleAlertConfirmed);
                }
                else
                {
                    analyticsService.TrackEvent(
                        AnalyticsConstants.ProductControl.DeleteScheduleAlert,
                        AnalyticsConstants.ProductControl.DeleteScheduleAlertConfirmed);
                }
            });

            CancelCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new CloseErrorAlert(true));

                analyticsService.TrackEvent(
                    AnalyticsConstants.ProductControl.DeleteScheduleAlert,
                    AnalyticsConstants.ProductControl.DeleteScheduleAlertCanceled);
            });

            this.WhenActivated(disposable =>
            {
                _whenActivatedDisposable = disposable;
                // Subscribing with no handler keeps the store projection alive for the activation
                // lifetime, and DisposeWith ends it on deactivation.
                LoadingSpinnerIsVisibleObservable
                    .Subscribe()
                    .DisposeWith(disposable);
                // Initialize runs before the popup is shown: its device is followed from here.
                CurrentDeviceObservable?.Subscribe(device => CurrentConnectedDevice = device).DisposeWith(disposable);
            });
        }

        public void Initialize(string thingName, string selectedSchedule)
        {
            SelectedSchedule = selectedSchedule;
            CurrentDeviceObservable = _thingsService.ThingObservable(thingName);
            // When Initialize runs before activation, activation makes the device subscription.
            if(_whenActivatedDisposable != null)
            {
                // Runs only when the view is already active, so this subscription joins the
                // activation disposable and is released on deactivation.
                CurrentDeviceObservable.Subscribe((device) => CurrentConnectedDevice = device).DisposeWith(_whenActivatedDisposable);
            }
        }
    }
}
