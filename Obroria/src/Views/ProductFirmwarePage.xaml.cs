/*
 * Shows a device's firmware status and lets the user start an update. It does this by wiring the
 * view model's properties, observables and command to the page's controls while the page is
 * active. The constructor stores the view model, then WhenActivated sets up bindings and
 * subscriptions that are disposed together when the page deactivates. Three status predicates turn
 * the update status into visibility flags for the update button, the progress animation and the
 * status icon.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Concurrency;
using Obroria.Constants;
using Obroria.RobotCore.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ProductFirmwarePage : ObroriaContentPage<ProductFirmwarePageViewModel>
    {
        public ProductFirmwarePage(ProductFirmwarePageViewModel viewModel)
        {
            InitializeComponent();

            // Must be set before activation, since every binding and subscription in the
            // WhenActivated block dereferences ViewModel.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Subscribing with no handler only makes the observable's own work run, and it
                // stops when the page deactivates.
                ViewModel.ConnectedDeviceObservable
                    .Subscribe()
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                        vm => vm.FirmwareStatusIcon,
                        v => v.FirmwareStatusIcon.Source)
                        .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.FirmwareTitle,
                    v => v.FirmwareTitle.Text)
                    .DisposeWith(disposable);
            
                this.Bind(ViewModel, 
                        vm => vm.InstalledFirmwareVersion,
                        v => v.InstalledVersion.Text)
                        .DisposeWith(disposable);

                this.Bind(ViewModel,
                        vm => vm.InstalledFirmwareMainVersion,
                        v => v.InstalledMainVersion.Text)
                        .DisposeWith(disposable);

                // IsFirmwareMainVisible drives the border, the label and the layout, so all three
                // show or hide together.
                this.Bind(ViewModel,
                        vm => vm.IsFirmwareMainVisible,
                        v => v.InstalledMainVersionBorder.IsVisible)
                        .DisposeWith(disposable);


                this.Bind(ViewModel,
                        vm => vm.IsFirmwareMainVisible,
                        v => v.InstalledMainVersion.IsVisible)
                        .DisposeWith(disposable);


                this.Bind(ViewModel,
                    vm => vm.IsFirmwareMainVisible,
                    v => v.MainVersionViewLayout.IsVisible)
                    .DisposeWith(disposable);


                // Through UpdateAvailable, the update button is shown only when the status is
                // Available.
                this.OneWayBind(ViewModel,
                        vm => vm.UpdateStatus,
                        v => v.UpdateFirmwareButton.IsVisible,
                        UpdateAvailable)
                        .DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        vm => vm.InProgressImageSource,
                        v => v.InProgressGif.Source)
                        .DisposeWith(disposable);

                // The animation and the status icon use opposite predicates, so exactly one of
                // them is visible for any status.
                this.OneWayBind(ViewModel,
                        vm => vm.UpdateStatus,
                        v => v.InProgressGif.IsVisible,
                        UpdateInProgress)
                        .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        vm => vm.UpdateStatus,
                        v => v.FirmwareStatusIcon.IsVisible,
                        UpdateNotInProgress)
                        .DisposeWith(disposable);


                // The event name tells BindCommand that a Clicked event on the button runs
                // UpdateFirmwareCommand.
                this.BindCommand(ViewModel,
                         vm => vm.UpdateFirmwareCommand,
                         v => v.UpdateFirmwareButton,
                         nameof(UpdateFirmwareButton.Clicked))
                         .DisposeWith(disposable);

                // Like the device observable, this is subscribed only to keep it running while the
                // page is active.
                ViewModel.GetFirmwareUpdateProgressObservable(null)
                    .Subscribe()
                    .DisposeWith(disposable);
            });
        }
        
        private bool UpdateAvailable(UpdateStatusType status) => status == UpdateStatusType.Available;

        private bool UpdateNotInProgress(UpdateStatusType status) => status != UpdateStatusType.InProgress;

        private bool UpdateInProgress(UpdateStatusType status) => status == UpdateStatusType.InProgress;


        /// <summary>
        /// Passes the switch's new on/off value straight to the view model; the page keeps no copy
        /// of it.
        /// </summary>
        private void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            ViewModel.AutoUpdatesChanged(e.Value);
        }
    }
}
