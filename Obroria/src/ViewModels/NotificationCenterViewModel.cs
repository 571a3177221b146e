/*
 * Feeds the notification center, which lists device error alerts and durable message
 * notifications. The things list is combined with the service's notification and device error
 * streams, and each combined update rebuilds Alerts and Messages on the main thread. While the
 * view is active, the visibility helpers follow those lists. Each activation polls the service and
 * then marks new messages as read, and the clear commands delete notifications through the same
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Notifications;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.Ui.NotificationCenter;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class NotificationCenterViewModel : ReactiveObject, IActivatableViewModel
    {
        public ReactiveCommand<Unit, Unit> 
            NotificationsCommand, ClearAllCommand;

        public List<Alert> Alerts { get => _alerts; set => this.RaiseAndSetIfChanged(ref _alerts, value); }
        public List<Message> Messages { get => _messages; set => this.RaiseAndSetIfChanged(ref _messages, value); }

        public bool AlertVisibility => _alertVisibility.Value;
        public bool MessageVisibility => _messageVisibility.Value;

        private ObservableAsPropertyHelper<bool> _alertVisibility;
        private ObservableAsPropertyHelper<bool> _messageVisibility;

        private IAppStore _store;
        private INotificationCenterService _notificationCenterService;
        private IImageFileForModelNumber _imageFileForModelNumber;
        private IConnectivityService _connectivityService;
        private readonly IThingsService _thingsService;
        private readonly IProductService _productService;

        private List<Alert> _alerts = new List<Alert>();
        private List<Message> _messages = new List<Message>();

        /// <summary>
        /// Holds the last non-empty device list from the things stream; GetModelTypeFromThingName
        /// searches it to pick message images.
        /// </summary>
        private List<ConnectedDevice> ConnectedDevices = new List<ConnectedDevice>();

        private readonly ViewModelActivator _activator = new ViewModelActivator();

        ViewModelActivator IActivatableViewModel.Activator => _activator;

        private bool _showNotificationPreferences;

        public bool ShowNotificationPreferences
        {
            get => _showNotificationPreferences;
            set => this.RaiseAndSetIfChanged(ref _showNotificationPreferences, value);
        }

        private bool _isConnected;

        public IObservable<Unit> NotificationsChangedObservable { get; }
        public IObservable<bool> IsConnectedObservable { get; }

        public bool IsConnected
        {
            get => _isConnected;
            set => this.RaiseAndSetIfChanged(ref _isConnected, value);
        }

        public NotificationCenterViewModel(IAppStore store, INotificationCenterService notificationCenterService, IImageFileForModelNumber imageFileForModelNumber, IConnectivityService connectivityService, IThingsService thingsService, IProductService productService)
        {
            _store = store;
            _notificationCenterService = notificationCenterService;
            _imageFileForModelNumber = imageFileForModelNumber;
            _connectivityService = connectivityService;
            _thingsService = thingsService;
            _productService = productService;

            ShowNotificationPreferences = false;

            // Do only runs while something is subscribed, so IsConnected stays false until a view
            // subscribes to this observable, and it is set once per subscriber for each value.
            IsConnectedObservable = _connectivityService.IsConnectedObservable.Do(isConnected => { IsConnected = isConnected; });

            // CombineLatest waits until all three streams have emitted, then calls the selector on
            // every new value from any of them together with the latest values of the others. As
            // with the Do above, this work runs once per subscription.
            NotificationsChangedObservable = _thingsService.ThingsListObservable.CombineLatest(_notificationCenterService.DurableNotificationListObservable,
                _notificationCenterService.DeviceErrorObservable, 
                (devices, messages, errors) =>
            {
	            // A null or empty device list skips the update, so Alerts and Messages keep their
	            // last contents, but Unit is still emitted.
	            if (devices != null && devices.Any())
                {
                    // The device list is stored before the UI update is posted, so message images
                    // resolve against this same list.
                    ConnectedDevices = devices.ToList();
                    // Alerts and Messages are bound view properties, so rebuilding them is posted
                    // to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UpdateNotificationsUI(errors, messages);
                    });
                }
                return Unit.Default;
            });

            NotificationsCommand = ReactiveUI.ReactiveCommand.Create(() =>
             {
                 _store.Dispatch(new LoadingStarted());
                 _store.Dispatch(new OpenNotificationPreferences());
             });

            ClearAllCommand = ReactiveUI.ReactiveCommand.Create(() =>
             {
                 // Every listed message becomes a delete request, sent in one batch with the same
                 // true flag that ClearMessage uses. With no messages, the service is not called.
                 var deletedNotifications = Messages.Select
                 (message => new UpdateNotificationBody
                 {
                     Id = message.Id,
                     MarkAsDeleted = true
                 }).ToList();

                 if (!deletedNotifications.Any())
                     return;

                 _notificationCenterService.UpdateMultipleNotifications(deletedNotifications, true);
             });

			this.WhenActivated(async (CompositeDisposable disposable) =>
			{
				// Both helpers are disposed on deactivation and rebuilt on the next activation;
				// each maps every new list to whether it has items.
				_alertVisibility = this
					.WhenAnyValue(vm => vm.Alerts).Select(alerts => alerts.Any())
					.ToProperty(this, vm => vm.AlertVisibility)
					.DisposeWith(disposable);

				_messageVisibility = this
					.WhenAnyValue(vm => vm.Messages).Select(msgs => msgs.Any())
					.ToProperty(this, vm => vm.MessageVisibility)
					.DisposeWith(disposable);

				// Marking messages as seen waits for the poll to finish, and then acts on whatever
				// Messages holds at that moment.
				await _notificationCenterService.Poll();
				SeenAllMessages();
			});
        }

        /// <summary>
        /// Sends one batch marking every message whose NotificationState is New as read, passing
        /// false where the delete calls pass true. With no new messages, it makes no call.
        /// </summary>
        public void SeenAllMessages()
        {
            var seenNotifications = Messages.Where(message => message.NotificationState == DurableNotificationState.New).Select
                (message => new UpdateNotificationBody
                {
                    Id = message.Id,
                    MarkAsRead = true
                }).ToList();

            if (!seenNotifications.Any())
                return;

            _notificationCenterService.UpdateMultipleNotifications(seenNotifications, false);
        }

        private void UpdateNotificationsUI(List<DeviceError> errors, List<DurableNotification> notifications)
        {
            var newAlerts = new List<Alert>();

            foreach (var error in errors)
            {
                var productType = _productService.GetProductTypeOrNull(error.BaseModelNumber);
                // A missing product type fails this check through the null-conditional and takes
                // the plain branch. In both branches Name "Brush" and BannerText "Stuck" give the
                // banner "Brush: Stuck".
                if (productType?.ModelType == ModelType.SmartClean1)
                {
                    //SmartClean error messages are special because they need to display a video link in the banner. 
                    newAlerts.Add(new Alert(Alert.AlertType.ERROR, $"{error.Name}: {error.BannerText}", ReactiveUI.ReactiveCommand.Create(() =>
                        _store.Dispatch(new ShowErrorAlert(error.Title, error.Message, "icon_warning_critical",
                            ConnectedDevice.SMARTCLEAN_ERROR_VIDEO_URL)))));
                }
                else
                {
                    newAlerts.Add(new Alert(Alert.AlertType.ERROR, $"{error.Name}: {error.BannerText}", ReactiveUI.ReactiveCommand.Create(() => _store.Dispatch(new ShowErrorAlert(error.Title, error.Message, "icon_warning_critical")))));
                }
            }

            Alerts = newAlerts;

            // Only notifications of the Message type are kept. Each gets an image for its thing's
            // model type, a do-nothing command, and a command that deletes just that message.
            Messages = new List<Message>(
                notifications.Where(notification => notification.NotificationType == DurableNotification.DurableNotificationType.Message).Select(
                    message => new Message(
                        (ImageSource)_imageFileForModelNumber.GetMessageImageForModelType(GetModelTypeFromThingName(message.ThingName)),
                        message.Title,
                        message.CallToActionText,
                        message.Id,
                        message.PostDate,
                        message.State,
                        ReactiveUI.ReactiveCommand.Create(() => { }),
                        ReactiveUI.ReactiveCommand.Create(() => ClearMessage(message.Id))
                        )));
        }

        private void ClearMessage(string id)
        {
            _notificationCenterService.UpdateNotification(new UpdateNotificationBody()
            {
                Id = id,
                MarkAsDeleted = true
            }, true);
        }

        /// <summary>
        /// Scans ConnectedDevices for the first device with this thing name. A match with no
        /// product type, or no match at all, falls back to IconPet.
        /// </summary>
        private ModelType GetModelTypeFromThingName(string thingName)
        {
            foreach (ConnectedDevice d in ConnectedDevices)
            {
                if (d.ThingName == thingName)
                {
                    if (d.ProductType == null)
                    {
                        return ModelType.IconPet;
                    }
                    return d.ProductType.ModelType;
                }
            }

            return ModelType.IconPet;
        }
    }
}
