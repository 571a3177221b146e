/*
 * Binds a notification center view model's alert and message lists, their empty-state headers, a
 * clear-all button, a preferences cog and online/offline panels to view model properties and
 * commands while the view is active. BooleanConverter inverts a flag so that paired controls show
 * opposite states. Each binding and subscription is tied to the activation disposable, so it ends
 * when the view deactivates.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.NotificationCenter
{
    public partial class NotificationCenterContent : ObroriaContentView<NotificationCenterViewModel>
	{
		public NotificationCenterContent(NotificationCenterViewModel viewModel)
		{
			InitializeComponent();
			ViewModel = viewModel;
			this.WhenActivated(disposable =>
			{
				this.OneWayBind(ViewModel, vm => vm.Alerts, v => v.AlertList.ItemsSource).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.Messages, v => v.MessageList.ItemsSource).DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.AlertVisibility, v => v.AlertList.IsVisible).DisposeWith(disposable);
				// When AlertVisibility is true, AlertList shows and NoAlertsHeader hides; when it
				// is false, the reverse holds.
				this.OneWayBind(ViewModel, vm => vm.AlertVisibility, v => v.NoAlertsHeader.IsVisible, BooleanConverter).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.MessageVisibility, v => v.NoMessageHeader.IsVisible, BooleanConverter).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.MessageVisibility, v => v.ClearAllButton.IsVisible).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.MessageVisibility, v => v.MessageList.IsVisible).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.ShowNotificationPreferences, v => v.NotificationPreferencesCog.IsVisible).DisposeWith(disposable);
				// This two-way binding also writes the cog's IsVisible back to
				// ShowNotificationPreferences.
				this.Bind(ViewModel, vm => vm.ShowNotificationPreferences, v => v.NotificationPreferencesCog.IsVisible).DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.NotificationsCommand, v => v.NotificationPreferencesTap).DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.ClearAllCommand, v => v.ClearAllGestureTap).DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.IsConnected, v => v.OnlineStackLayout.IsVisible).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.IsConnected, v => v.OfflineStackLayout.IsVisible, BooleanConverter).DisposeWith(disposable);

				// Subscribing with no handler keeps these observables running while the view is
				// active.
				ViewModel.NotificationsChangedObservable.Subscribe().DisposeWith(disposable);
				ViewModel.IsConnectedObservable.Subscribe().DisposeWith(disposable);
			});
		}

		/// <summary>
		/// Inverts a flag for the bindings above, turning true into false and false into true.
		/// </summary>
		private bool BooleanConverter(bool value)
		{
			return !value;
		}
	}
}
