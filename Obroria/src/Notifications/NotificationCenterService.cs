using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using ReactiveUI;
using Obroria.Extensions;
using Obroria.RobotCore.Models;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using Obroria.Core;
using static StructuredLogging.StructuredLogger;
using Obroria.RobotCore.Api;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.NotificationCenter;

namespace Obroria.Notifications
{
    /// <summary>
    /// This service class is resposible for managing <see cref="DurableNotification"/>, <see cref="FirmwareUpdate"/>, and <see cref="DeviceError"/>
    /// in the notification center. It combines these three "notification types" and sends out notifications to any notification subscribers.
    /// </summary>
    public class NotificationCenterService : ReactiveObject, INotificationCenterService
    {
        readonly IObroriaApi _apiClient;
        readonly IAppStore _store;
        private List<DeviceError> _errors = new List<DeviceError>();
        public List<DeviceError> Errors
        {
            get => _errors;
            set
            {
                // The subject is pushed on every assignment, even when RaiseAndSetIfChanged sees
                // the same list instance and raises no property change.
                this.RaiseAndSetIfChanged(ref _errors, value);
                ErrorsChangedSubject.OnNext(value);
            }
        }

        private List<DurableNotification> _notifications = new List<DurableNotification>();
        public List<DurableNotification> Notifications
        {
            get => _notifications;
            set
            {
                this.RaiseAndSetIfChanged(ref _notifications, value);
                NotificationsChangedSubject.OnNext(value);
            }
        }

        private List<ConnectedDevice> _connectedDevices = new List<ConnectedDevice>();

        /// <summary>
        /// Being BehaviorSubjects, these replay their latest value to each new subscriber. The flag
        /// starts false and the lists start empty.
        /// </summary>
        private BehaviorSubject<bool> NewNotificationsChangedSubject = new BehaviorSubject<bool>(false);
        public IObservable<bool> NewNotificationsChangedObservable { get; }

        private BehaviorSubject<List<DurableNotification>> NotificationsChangedSubject = new BehaviorSubject<List<DurableNotification>>(new List<DurableNotification>());
        public IObservable<List<DurableNotification>> DurableNotificationListObservable { get; }

        private BehaviorSubject<List<DeviceError>> ErrorsChangedSubject = new BehaviorSubject<List<DeviceError>>(new List<DeviceError>());
        public IObservable<List<DeviceError>> DeviceErrorObservable { get; }

        public NotificationCenterService(IAppStore store, IObroriaApi apiClient)
        {
            _apiClient = apiClient;
            _store = store;
            NewNotificationsChangedObservable = NewNotificationsChangedSubject;
            DurableNotificationListObservable = NotificationsChangedSubject;
            DeviceErrorObservable = ErrorsChangedSubject;
        }

        /// <summary>
        /// Runs on the thread pool and cancels the request after five seconds. A null result leaves
        /// the current list and the new flag as they were.
        /// </summary>
        public async Task Poll()
        {
            await Task.Run(async () =>
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                cts.CancelAfter(TimeSpan.FromSeconds(5));
                var notifications = await _apiClient.GetDurableNotifications(cts.Token);

                if (notifications != null)
                {
                    Notifications = notifications;
                    // Computed after the assignment above, from the fresh list plus the current
                    // Errors.
                    NewNotificationsChangedSubject.OnNext(HasNewNotification(Notifications));
                }
            });
        }

        /// <summary>
        /// This method updates the list of connectedDevices. It then iterates thru the list of connectedDevices and creates a list of DeviceErrors.
        /// In this method, all connectedDevices are checked: in particular any connectedDevice (a Obroria Robot Device) that has an error code 
        /// that is not "NoErrorCode" and is connected to the App is considered to have an Error that should be posted in the Notification Center.
        /// </summary>
        /// <param name="connectedDevices"> A list of Obroria Robot Devices that are currently connected (in the MQTT sense).</param>
        public void UpdateConnectedDevices(List<ConnectedDevice> connectedDevices)
        {
            // If the list of devices is the same as the one saved in the cache, do nothing because there are no updates yet.
            if (connectedDevices.All(_connectedDevices.Contains) && connectedDevices.Count() == _connectedDevices.Count())
            {
                // do nothing
            }
            else
            {
                // Reached only when membership or count differs from the cached list. The caller's
                // list instance itself is kept as the cache.
                _connectedDevices = connectedDevices; // save the new connected devices

                // Creates an empty list of errors
                List<DeviceError> deviceErrors = new List<DeviceError>();

                if (connectedDevices != null)
                {
                    foreach (ConnectedDevice connectedDevice in connectedDevices) // go thru the connectedDevices (Obroria Robot Devices) and check which ones have errors
                    {
                        // A device counts as in error only when it is connected and its code is
                        // neither blank nor NoErrorCode.
                        if (!string.IsNullOrWhiteSpace(connectedDevice.ErrorCode) && connectedDevice.ErrorCode != DeviceError.NoErrorCode && connectedDevice.IsConnected) // an empty error code or the NoErrorCode indicates no current error
                        {
                            deviceErrors.Add(new DeviceError(connectedDevice)); // Add device error to device errors list (these should be posted to the Notification Center)
                        }
                    }
                }

                // The flag is only raised here. An empty error list does not lower it until the
                // next Poll recomputes it.
                if (deviceErrors.Any())
                {
                    NewNotificationsChangedSubject.OnNext(true);
                }
                // Assigned even when empty, so subscribers drop errors that have cleared.
                Errors = deviceErrors;
            }
        }

        /// <summary>
        /// Updates multiple Notifications. This method takes in all the notificationUpdates to process and also takes in the flag shouldClearUI as a parameter. It then
        /// sends each update in the list to the apiClient. What happens if those calls
        /// fail conditionally is a nontrivial aspect of this method: we don't want to erase and clear the notifications locally when the backend cannot properly do it. However,
        /// there are conditions where it would appear as though the backend call failed, but editting it this way makes the app act as though it didn't fail. This is important
        /// in conditions where the user has "lost connection" from the back-end for a long time and comes and goes. In that case, they are still in the Robot Detail Screen and
        /// also want the notifications from the notification center to leave the screen eventually. Similarly, we want to edit the list of notifications displayed in the notification
        /// center. 
        /// </summary>
        /// <param name="notificationUpdates"> The notifications that will be updated. </param>
        /// <param name="shouldClearUI"> a flag that determines if the UI should be cleared for poor network conditions. </param>
        /// <returns>a boolean for whether or not the status of the notifications being updated.</returns>
        public async Task<bool> UpdateMultipleNotifications(List<UpdateNotificationBody> notificationUpdates, bool shouldClearUI = false)
        {
            // This copy is taken before the optimistic removal, so the list can be restored if the
            // backend update fails.
            List<DurableNotification> backupNotification = new List<DurableNotification>(Notifications);

            // if the shouldClearUI flag is true, filter out those notifications that are to be cleared (to be ignored)
            // and do not erase those notifications (yet) since the backend might not update them.
            if (shouldClearUI)
            {
                // Builds a new list and assigns it, so subscribers see the hidden notifications
                // disappear at once.
                Notifications = Notifications.Where(notification => !notificationUpdates.Any(update => update.Id == notification.Id)).ToList();
            }

            try
            {
                _store.Dispatch(new LoadingStarted());

                // All updates are sent concurrently, and one returning false does not stop the
                // others.
                var tasks = notificationUpdates.Select((update) => _apiClient.UpdateDurableNotification(update));
                var successArray = await Task.WhenAll(tasks);

                // If any notifications in product update response object failed, show error modal
                bool showErrorModal = false;
                // True when at least one update returned false. False when all succeeded or the
                // update list was empty.
                showErrorModal = successArray
                    .Where(isSuccess => !isSuccess)
                    .Select(isSuccess => { return true;})
                    .FirstOrDefault();

                // A reported failure is routed into the catch, so it gets the same logging,
                // failure action and restore as an exception.
                if (showErrorModal) throw new Exception();

                return true;
            }
            catch (Exception e)
            {
                Error($"Failed to UpdateMultipleNotifications: {e}");
                _store.Dispatch(new UpdateNotificationFailed());
                if (shouldClearUI)
                {
                    Notifications = backupNotification;
                }
                return false;
            }
            finally
            {
                // Polling runs on success and failure alike, so the server's list replaces the
                // local one before loading ends. The caller only sees the return value after this
                // poll.
                await Poll();
                _store.Dispatch(new LoadingComplete());
            }
        }

        /// <summary>
        /// This method takes in an update to perform and also takes in the flag shouldClearUI as a parameter. It then updates 
        /// a notification using the update by calling the apiClient. What happens if that call
        /// fails conditionally is a nontrivial aspect of this method: we don't want to erase and clear the notifications locally when the backend cannot properly do it. However,
        /// there are conditions where it would appear as though the backend call failed, but editting it this way makes the app act as though it didn't fail. This is important
        /// in conditions where the user has "lost connection" from the back-end for a long time and comes and goes. In that case, they are still in the Robot Detail Screen and
        /// also want the notifications from the notification center to leave the screen eventually. So the notifications that are on the UI will leave based on the results on
        /// the shouldClearUI flag. 
        /// </summary>
        /// <param name="notificationUpdate"> The notifications that will be updated. </param>
        /// <param name="shouldClearUI"> a flag that determines if the UI should be cleared for poor network conditions. </param>
        /// <returns>a boolean for whether or not the status of the notifications being updated.</returns>
        public async Task<bool> UpdateNotification(UpdateNotificationBody notificationUpdate, bool shouldClearUI = false)
        {
            _store.Dispatch(new LoadingStarted());

            // Deal with the conditional flows of communicating with the backend fails or succeeds.
            List<DurableNotification> backupNotification = new List<DurableNotification>(Notifications);
            if (shouldClearUI)
            {
                // The backup is a separate copy, so removing from Notifications here leaves it
                // intact. Remove edits the list in place without going through the setter, so no
                // change is published until a later assignment.
                foreach (DurableNotification msg in Notifications)
                {
                    if (notificationUpdate.Id == msg.Id)
                    {
                        // Note: This works in place because when you remove it from the list here it iteratively moves down through the list
                        // so long as this method is called only once per notification.
                        Notifications.Remove(msg);
                        // Leaving the loop right after Remove is required, because continuing a
                        // foreach over a modified List throws InvalidOperationException.
                        break;
                    }
                }
            }

            try
            {
                bool isSuccess = await _apiClient.UpdateDurableNotification(notificationUpdate);
                // A false result goes through the same failure path as an exception.
                if (!isSuccess) throw new Exception();

                return true;
            }
            catch (Exception e)
            {
                Error($"Failed to UpdateNotification: {e}");
                _store.Dispatch(new UpdateNotificationFailed());
                if (shouldClearUI)
                {
                    Notifications = backupNotification;
                }
                return false;
            }
            finally
            {
                await Poll();
                _store.Dispatch(new LoadingComplete());
            }
        }

        /// <summary>
        /// Checks if the notificiation center list has any new notifications based on the <see cref="DurableNotification"/>
        /// as well as the Notification Center's cached <see cref="DeviceError"/> list.
        /// </summary>
        /// <param name="notifications"> a list of DurableNotifications </param>
        /// <returns> a boolean as to whether or not the app contains any new notifications</returns>
        bool HasNewNotification(List<DurableNotification> notifications)
        {
            // Any current device error counts as new, whatever the notifications' states.
            return notifications.Any(n => n.State == DurableNotificationState.New) || Errors.Any();
        }

        /// <summary>
        /// This "removes" (actually it just makes unavailable / inaccessible for a time) the device error and durable notification lists. 
        /// This method is useful when removing the cache of notifications.
        /// </summary>
        public void RemoveCachedNotifications()
        {
            // Fresh lists go through both setters, so both subjects publish empty lists.
            Notifications = new List<DurableNotification>();
            Errors = new List<DeviceError>();
        }
    }
}
