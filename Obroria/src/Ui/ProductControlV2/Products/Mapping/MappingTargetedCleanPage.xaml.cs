/*
 * Drives the targeted-clean map page. It binds view-model map, area and mode data onto the map
 * widget and labels, wires commands to the close, cancel, add/remove-zone and start buttons, and
 * forwards the widget's area events back to the view model. Every binding and subscription is
 * created inside WhenActivated and disposed on deactivation. The start and add/remove buttons are
 * enabled from the view model's flags combined with alert banner visibility, and each banner
 * change is animated open or closed.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Obroria.Controls;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Ui.Alerts;
using Obroria.Ui.Mapping;
using Obroria.Ui.Pages;
using DynamicData;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Xamarin.Forms;
using MappingTranslator = Obroria.RobotCore.Mqtt.Translators.MappingTranslators.MappingTranslator;


namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
	public partial class MappingTargetedCleanPage : ObroriaContentPage<MappingTargetedCleanPageViewModel>
	{
		/// <summary>
		/// Duration in milliseconds of the banner height animation in AnimateBanner; the label fade
		/// there uses its own 200 ms.
		/// </summary>
		private const uint MESSAGE_BANNER_STRETCH_DURATION = 600;

		public MappingTargetedCleanPage()
		{
            InitializeComponent();

            var app = (App) Application.Current;
            // The view model is fetched from the app's registered instances rather than
            // constructed here; the cast requires Application.Current to be an App.
            ViewModel = app.GetRegisteredInstance<MappingTargetedCleanPageViewModel>();

            // Each subscription below is attached to this disposable, so leaving the page tears it
            // down and re-entering rebinds without stacking duplicate handlers.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.MapUpdateData, v => v.MapWidget.MapUpdateData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.DockLocationData, v => v.MapWidget.DockLocationData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RobotLocationData, v => v.MapWidget.RobotLocationData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AreaListData, v => v.MapWidget.AreaListData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.TemporaryCleanAreas, v => v.MapWidget.TemporaryCleanAreas)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SaveTemporaryAreaListData, v => v.MapWidget.SaveAreaListData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AddNewTemporaryArea, v => v.MapWidget.AddNewTemporaryArea)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SelectedCleanAreasLimit, v => v.MapWidget.SelectedCleanAreasLimit)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SelectedAreas, v => v.MapWidget.SelectedAreas)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IncompatibleZoneIdList, v => v.MapWidget.IncompatibleZoneIdList)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.WetModeIconVisible, v => v.WetModeIcon.IsVisible)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.WetDryModeDisplay, v => v.WetDryModeDisplay.Text)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CloseButton)
                .DisposeWith(disposable);

                // Tapping the cancel gesture runs the same CloseCommand as the close button.
                this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CancelGestureRecognizer)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.AddRemoveTemporaryKeepInZoneCommand, v => v.AddRemoveOneTimeZoneButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.StartCleaningCommand, v => v.StartCleaningButton)
                    .DisposeWith(disposable);

                // On every banner change the start button is enabled only if the banner is hidden
                // and the view model allows starting; for example, a visible banner with
                // StartCleaningButtonEnabled true leaves it disabled.
                ViewModel
                    .WhenAnyValue(v => v.AlertBanner)
                    .Subscribe(async v => await ToggleButton(!v.IsVisible && ViewModel.StartCleaningButtonEnabled, StartCleaningButton)).DisposeWith(disposable);
                // Same rule as the start button, applied to the add/remove zone button with its
                // own enabled flag.
                ViewModel
                    .WhenAnyValue(v => v.AlertBanner)
                    .Subscribe(async v => await ToggleButton(!v.IsVisible && ViewModel.AddRemoveTemporaryAreaButtonEnabled, AddRemoveOneTimeZoneButton)).DisposeWith(disposable);

                ViewModel
                    .WhenAnyValue(v => v.AlertBanner)
                    .Subscribe(async v => await AnimateBanner(v, AlertBanner,
                        AlertBannerText)).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.AddRemoveOneTimeZoneButtonText, v => v.AddRemoveOneTimeZoneButton.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AddRemoveTemporaryAreaButtonVisible, v => v.AddRemoveOneTimeZoneButton.IsVisible)
                    .DisposeWith(disposable);

                // When the flag changes, the current banner visibility is read again so a visible
                // banner still keeps the button disabled.
                ViewModel.WhenAnyValue(v => v.StartCleaningButtonEnabled)
                    .Subscribe(v => ToggleButton(!ViewModel.AlertBanner.IsVisible & v, StartCleaningButton))
                    .DisposeWith(disposable);

                // This path sets the button from the flag alone.
                ViewModel.WhenAnyValue(v => v.AddRemoveTemporaryAreaButtonEnabled)
                    .Subscribe(v => ToggleButton(v, AddRemoveOneTimeZoneButton))
                    .DisposeWith(disposable);

                // These subscriptions have no handlers; they keep both observables subscribed
                // while the page is active and discard their values.
                ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
                ViewModel.IsDeviceConnectedObservable.Subscribe().DisposeWith(disposable);

                // Wrapping the widget event as an observable lets the disposable remove the
                // handler; each added area is passed to the view model.
                Observable.FromEventPattern<MappingWidget.MappingWidgetAddedAreaEventArgs>(
                        handler => MapWidget.MapAreaAddedHandler += handler,
                        handler => MapWidget.MapAreaAddedHandler -= handler)
                    .Subscribe(x => { ViewModel.AreaAdded(x.EventArgs.AreaAdded); })
                    .DisposeWith(disposable);
                
                // The save event's arguments are not read; only the fact that a save happened
                // reaches the view model.
                Observable.FromEventPattern<MappingWidget.MappingWidgetAreaListSavedEventArgs>(
                        handler => MapWidget.MapAreaListSavedHandler += handler,
                        handler => MapWidget.MapAreaListSavedHandler -= handler)
                    .Subscribe(x => { ViewModel.TemporaryAreaListSaved(); })
                    .DisposeWith(disposable);

                Observable.FromEventPattern<MappingWidget.MappingWidgetSelectedAreasEventArgs>(
                        handler => MapWidget.MapSelectedAreasHandler += handler,
                        handler => MapWidget.MapSelectedAreasHandler -= handler)
                    .Subscribe(x => { ViewModel.AreasSelected(x.EventArgs.SelectedAreas); })
                    .DisposeWith(disposable);

                // The widget reports whether a tapped zone is incompatible, and the view model
                // decides what to do with that.
                MapWidget.IncompatibleZoneTappedObservable().Subscribe(isZoneIncompatible => { ViewModel.CheckZoneConfiguration(isZoneIncompatible); })
                    .DisposeWith(disposable);

            });
		}
        
		/// <summary>
		/// Runs synchronously and returns a completed task so it can be awaited inside the async
		/// banner subscriptions.
		/// </summary>
		private Task ToggleButton(bool buttonEnabled, Button button)
		{
			button.IsEnabled = buttonEnabled;
			return Task.CompletedTask;
		}

		private async Task AnimateBanner(MessageBannerData bannerData, Xamarin.Forms.StackLayout banner, Label bannerLabel)
		{
			if (!bannerData.IsVisible)
			{
				// The fade is not awaited, so it runs alongside the collapse; padding and
				// background are cleared only after the height reaches 0.
				bannerLabel.FadeTo(0.0, 200, Easing.SinInOut);
				await banner.LayoutTo(new Rectangle(banner.Bounds.X, banner.Bounds.Y, banner.Bounds.Width, 0), MESSAGE_BANNER_STRETCH_DURATION, Easing.CubicIn);
				bannerLabel.IsVisible = false;
				banner.Padding = new Thickness(0, 0);
				banner.BackgroundColor = Color.Transparent;
			}
			else
			{
				// Padding and colour are applied before the growth animation so the banner is
				// styled while it expands to 40 units.
				banner.Padding = new Thickness(0, 10);
				banner.BackgroundColor = bannerData.BannerColor;
				bannerLabel.Margin = new Thickness(10, 0);
				bannerLabel.IsVisible = true;
				// WhenAny resumes when the first animation ends, normally the 200 ms fade, while
				// the 600 ms height change may still be running.
				await Task.WhenAny(bannerLabel.FadeTo(1.0, 200, Easing.SinInOut),
					banner.LayoutTo(new Rectangle(banner.Bounds.X, banner.Bounds.Y, banner.Bounds.Width, 40), MESSAGE_BANNER_STRETCH_DURATION, Easing.CubicIn));
			}

			// The message is set after either branch; when hiding, it lands on a label that is
			// already invisible.
			bannerLabel.Text = bannerData.BannerMessage;
		}
	}
}
