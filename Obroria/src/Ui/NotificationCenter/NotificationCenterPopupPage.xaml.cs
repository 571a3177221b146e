/*
 * Shows the given notification-center view in a popup that closes on a swipe or close gesture and
 * shows a loading spinner while the store says so. Both gestures share one command. OnAppearing
 * subscribes to the store's spinner projection, and OnDisappearing disposes that subscription, so
 * the two run as a pair.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Obroria.VeldeNex;
using Obroria.Notifications;
using Obroria.Redux;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.NotificationCenter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationCenterPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        bool wasSwipped;
        public NotificationCenterPopupPage(IAppStore store, NotificationCenterContent content, INotificationCenterService notificationCenterService)
        {
            _store = store;
            _notificationCenterService = notificationCenterService;
            InitializeComponent();
            // This must follow InitializeComponent, because the named ContentView element exists
            // only after it runs.
            ContentView.Content = content;  
            var command = new Command(async () => {
                // The flag stops repeated gestures from starting a second pop while one is
                // awaited. It is cleared afterwards so a later gesture can close the page again.
                if(!wasSwipped)
                {
                    wasSwipped = true;
                    await App.Navigator.PopPopupAsync(true);
                    wasSwipped = false;
                }
            
            });
            SwipePopupGesture.Command = command;
            ClosePopupGesture.Command = command;
        }

        private readonly INotificationCenterService _notificationCenterService;
        private IAppStore _store;
        private IDisposable disposable;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            disposable = _store.Observe(Projections.LoadingSpinnerVisible)
                          .Subscribe((isVisible) =>
                          {
                              LoadingSpinner.IsVisible = isVisible;
                          });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Ends the spinner updates started in OnAppearing while the page is hidden.
            disposable.Dispose();
        }
    }
}
