/*
 * Notification center contract that polls for notifications, applies single or batched
 * notification updates, and clears cached notifications. It publishes changes as observables for
 * new-notification flags, durable notification lists and device errors. Connected devices are
 * pushed in through UpdateConnectedDevices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Models;

namespace Obroria.Notifications
{
    public interface INotificationCenterService
    {
        Task Poll();

        void UpdateConnectedDevices(List<ConnectedDevice> connectedDevices);

        Task<bool> UpdateMultipleNotifications(List<UpdateNotificationBody> notificationUpdates, bool shouldClearUI = false);

        Task<bool> UpdateNotification(UpdateNotificationBody notificationUpdate, bool shouldClearUI = false);

        void RemoveCachedNotifications();

        IObservable<bool> NewNotificationsChangedObservable { get; }

        IObservable<List<DurableNotification>> DurableNotificationListObservable { get; }

        IObservable<List<DeviceError>> DeviceErrorObservable { get;  }
    }
}
