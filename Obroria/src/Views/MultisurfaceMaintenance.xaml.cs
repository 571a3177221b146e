/*
 * Shows a device's maintenance status page: a progress wheel with a percentage, a description of
 * the maintenance type, support videos, user guides, available consumables and auto-replenishment
 * controls. The constructor sets the view model and, inside WhenActivated, binds view-model
 * properties and commands to the XAML controls. Each binding and subscription is tied to the
 * activation disposable, so it is torn down when the page deactivates. OnAppearing and
 * OnDisappearing turn the wheel animation on and off and attach or detach the view model's URL
 * event. That event is forwarded to the injected device service, which opens the URL.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui;
using Obroria.Ui.Effects;
using Obroria.Ui.ProductControlV2.Replenishment;
using Obroria.Utils;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultisurfaceMaintenance : ReactiveObroriaContentPage<MultisurfaceMaintenanceViewModel>
	{
		// Constructors
		public MultisurfaceMaintenance(MultisurfaceMaintenanceViewModel viewModel, IXamarinFormsDevice xamarinFormsDevice)
		{
			InitializeComponent();

			ViewModel = viewModel;

			_xamarinFormsDevice = xamarinFormsDevice;

			// Every binding below is added to the activation disposable, so deactivating the page
			// removes all of them at once and none outlives the page.
			this.WhenActivated(disposable =>
			{
				this.OneWayBind(ViewModel, vm => vm.SupportVideos, v => v.VideosScroll.ItemsSource)
					.DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.UserGuides, v => v.UserGuidesList.ItemsSource)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.ContainerHowToIsVisible,
						v => v.ContainerHowTo.IsVisible)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.ContainerUserGuideIsVisible,
						v => v.ContainerUserGuides.IsVisible)
					.DisposeWith(disposable);

				// ObserveOn moves each ShouldAnimate change onto the UI scheduler before it
				// reaches the wheel control, whatever thread raised the change.
				ViewModel
					.WhenAnyValue(vm => vm.ShouldAnimate)
					.ObserveOn(RxApp.MainThreadScheduler)
					.BindTo(this, v => v.MaintenanceWheel.Animate)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.Percentage,
						v => v.MaintenanceWheel.Percentage)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.TypeIcon,
						v => v.TypeIcon.Source)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.PercentageText,
						v => v.PercentageLabel.Text)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.PercentageColor,
						v => v.PercentageLabel.TextColor)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.TypeLabelText,
						v => v.TypeLabel.Text)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.TypeDescText,
						v => v.TypeDesc.Text)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.TypeImage,
						v => v.TypeImage.Source)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
						vm => vm.ConsumableListHeaderText,
						v => v.AvailableConsumablesLabel.Text)
					.DisposeWith(disposable);

				this.Bind(ViewModel,
					vm => vm.IsConsumableListHeaderTextVisible,
					v => v.AvailableConsumables.IsVisible
				).DisposeWith(disposable);

				this.Bind(ViewModel,
					vm => vm.IsAutoReplenishmentEnrollmentVisible,
					v => v.ReplenishmentEnrollCollapsable.IsVisible
				).DisposeWith(disposable);

				this.Bind(ViewModel,
					vm => vm.AutoReplenishmentManagementOpacity,
					v => v.AutoReplenishmentManageButton.Opacity).DisposeWith(disposable);

				this.Bind(ViewModel,
					vm => vm.IsReplenishmentEnabled,
					v => v.ReplenishmentContainer.IsVisible).DisposeWith(disposable);

				this.BindCommand(ViewModel,
						vm => vm.InfoCommand,
						v => v.InformationGestureRecognizer)
					.DisposeWith(disposable);

				this.BindCommand(ViewModel,
						vm => vm.ResetCommand,
						v => v.ResetGesture)
					.DisposeWith(disposable);

				this.BindCommand(ViewModel,
						vm => vm.AutoReplenishmentLearnMorePopOutCommand,
						v => v.ReplenishmentEnrollCollapsable.AutoReplenishmentLinkTapRecognizer)
					.DisposeWith(disposable);

				this.BindCommand(ViewModel,
						vm => vm.AutoReplenishmentManagePopOutCommand,
						v => v.ARManageTapGestureRecognizer)
					.DisposeWith(disposable);
				
				// The command is passed in as a property value to the videos control rather than
				// through BindCommand.
				this.OneWayBind(ViewModel,
						vm => vm.OpenVideoPlayerCommand,
						v => v.VideosScroll.SelectedCommand)
					.DisposeWith(disposable);


				this.OneWayBind(ViewModel,
						vm => vm.ConsumableProductEcommerceList,
						v => v.ConsumablesList.ItemsSource)
					.DisposeWith(disposable);

					
				// Bound directly to the spinner's visibility, so each value the observable emits
				// shows or hides the spinner.
				ViewModel.LoadingSpinnerObservable
					.BindTo(this, v => v.LoadingSpinner.IsVisible)
					.DisposeWith(disposable);

				// Subscribing with no handlers keeps these observables running for their side
				// effects while the page is active, and disposal stops them.
				ViewModel.CurrentDeviceObservable.Subscribe()
					.DisposeWith(disposable);

				ViewModel.ConsumableUsageObservable.Subscribe()
					.DisposeWith(disposable);

				ViewModel.LoadingSpinnerObservable.Subscribe()
					.DisposeWith(disposable);
			});

		}

		protected override void OnDisappearing()
		{
			// Stops the wheel animation when the page leaves the screen.
			ViewModel.ShouldAnimate = false;

			// Detaches the handler that OnAppearing attached, so later appearances do not stack
			// duplicate handlers on the view model event.
			ViewModel.NavigateToUrl -= OnNavigateToUrl;

			base.OnDisappearing();
		}

		protected override void OnAppearing()
		{
			// Turning ShouldAnimate on reaches the wheel through the ObserveOn binding set up in
			// the constructor.
			ViewModel.ShouldAnimate = true;

			ViewModel.NavigateToUrl += OnNavigateToUrl;

			base.OnAppearing();
		}

		protected override bool OnBackButtonPressed()
		{
			// Stops the animation before the base class handles the back navigation.
			ViewModel.ShouldAnimate = false;

			return base.OnBackButtonPressed();
		}

		public void OnNavigateToUrl(string url)
		{
			// The URL from the view model is passed on unchanged for the device to open.
			_xamarinFormsDevice.LaunchUri(url);
		}
		/// <summary>
		/// Set once in the constructor and used only to open URLs raised by the view model.
		/// </summary>
		private readonly IXamarinFormsDevice _xamarinFormsDevice;
        
	}
}
