/*
 * Shows a QR code scanner that is built when the page appears or when camera permission changes,
 * and removed when the page disappears. OnAppearing subscribes to permission changes and the view
 * model's ReEnableScanner event, then adds the scanner and its overlay if permission is held.
 * OnDisappearing reverses those subscriptions and clears ScannerLayout. Each scan detaches its own
 * handler before passing the barcode to the view model, so later scans are ignored until
 * ReEnableScanner attaches the handler again.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ReactiveUI.XamForms;
using Obroria.ViewModels;
using ReactiveUI;
using Obroria.Utils;
using Obroria.Controls;
using Obroria.Models;
using System.Reactive.Disposables;
using StructuredLogging;
using Obroria.RobotCore;
using Obroria.Ui;

namespace Obroria.Views
{
    public partial class ScanQRCodePage : ObroriaContentPage<ScanQRCodeViewModel>
    {
        readonly IAnalyticsService _analyticsService;
        readonly IPermissionService _permissionService;
        ObroriaScannerView _obroriaScannerView;
        StackLayout _scannerOverlay;

        public ScanQRCodePage(ScanQRCodeViewModel viewModel, IAnalyticsService analyticsService, IPermissionService permissionService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            _permissionService = permissionService;
            ViewModel = viewModel;
            // Bindings made here are disposed when the page deactivates. While the view model
            // reports the spinner as visible, the close and manual-entry buttons are
            // input-transparent and so ignore taps.
            this.WhenActivated(disposable =>
            {
                ViewModel.LoadingSpinnerIsVisibleObservable
                .BindTo(this, v => v.CloseModalButton.InputTransparent).DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable
                .BindTo(this, v => v.ContinueToManualEntryButton.InputTransparent).DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable
                .BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton, "Clicked")
                .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ContinueToManualEntryCommand, v => v.ContinueToManualEntryButton, "Clicked")
                .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowCameraError, v => v.CameraError.IsVisible)
                .DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
            });
        }

        /// <summary>
        /// When permission is false nothing is added, and ScannerLayout keeps whatever it already
        /// holds.
        /// </summary>
        public void InitiateScanner(bool hasCameraPermisison)
        {
            // We have .AddScanningView only called by .OnAppearing and within perimssion change event
            // due to a race condition between Essentials and MobileBarcodeScanner.
            if (hasCameraPermisison)
            {
                AddScanningView();
                AddOverlayImageForScanner();
            }
        }

        private void AddScanningView()
        {
            _obroriaScannerView = new ObroriaScannerView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AcceptedBarcodeTypes = new List<ObroriaBarcodeTypes>
                {
                    ObroriaBarcodeTypes.QRCode
                }
            };

            // The scanner goes into ScannerLayout before the overlay, so the overlay follows it in
            // the children list.
            ScannerLayout.Children.Add(_obroriaScannerView);

            _obroriaScannerView.BarcodeScanEvent += OnBarcodeScanned;

            // The camera-failure handler is attached only on iOS. OnDisappearing repeats the same
            // platform check before detaching it.
            if(Device.RuntimePlatform == Device.iOS)
            {
                _obroriaScannerView.CameraInitFailedInit += NotifyFailureToInitCamera;
            }
        }

        private async void OnBarcodeScanned(object sender, OnBarcodeScannedEventArg e)
        {
            // The handler is detached before the await, so scans that arrive while the view model
            // is handling this one are dropped. Only ReEnableScanner attaches it again.
            _obroriaScannerView.BarcodeScanEvent -= OnBarcodeScanned;

            StructuredLogger.Debug($"Received barcode event: {e.Barcode.BarcodeType} with a value of {e.Barcode.Value} ");

            await ViewModel?.HandleBarcodeScan(e.Barcode);
        }

        private void NotifyFailureToInitCamera(object sender, EventArgs eventArgs)
        {
            // The handler detaches itself, so the view model is told of a camera failure at most
            // once for each subscription.
            _obroriaScannerView.CameraInitFailedInit -= NotifyFailureToInitCamera;
            ViewModel.CameraInitFailed();
        }

        private void AddOverlayImageForScanner()
        {
            var img = new Image()
            {
                Source = ImageSource.FromFile("qr_code_scanner"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            _scannerOverlay = new StackLayout();
            _scannerOverlay.Children.Add(img);

            ScannerLayout.Children.Add(_scannerOverlay);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // These subscriptions are undone in OnDisappearing, so handlers do not pile up when
            // the page appears more than once.
            _permissionService.CameraPermissionChanged += _permissionService_CameraPermissionChanged;
            ViewModel.ReEnableScanner += ReEnableScanner;
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.ScanQRCodePage);

            // The permission is read here, and a later change reaches InitiateScanner through the
            // permission-changed handler.
            InitiateScanner(_permissionService.HasCameraPermission());
        }

        protected override void OnDisappearing()
        {
            _permissionService.CameraPermissionChanged -= _permissionService_CameraPermissionChanged;
            ViewModel.ReEnableScanner -= ReEnableScanner;

            // The scanner field stays null until permission has been granted at least once, so
            // there may be no scanner to detach from.
            if (_obroriaScannerView != null)
            {
                _obroriaScannerView.BarcodeScanEvent -= OnBarcodeScanned;
                if(Device.RuntimePlatform == Device.iOS)
                {
                    _obroriaScannerView.CameraInitFailedInit -= NotifyFailureToInitCamera;
                }
            }

            ScannerCleanup();
            base.OnDisappearing();
        }

        public void ScannerCleanup()
        {
            // Removes both the scanner view and the overlay image, since AddScanningView and
            // AddOverlayImageForScanner each place one view in ScannerLayout.
            ScannerLayout.Children.Clear();
        }

        private void ReEnableScanner(object sender, EventArgs e)
        {
            // Does nothing if no scanner has been created yet.
            if (_obroriaScannerView != null)
            {
                _obroriaScannerView.BarcodeScanEvent += OnBarcodeScanned;
            }
        }
        
        /// <summary>
        /// Forwards the permission value directly, so a revoked permission adds nothing and a
        /// granted one builds the scanner.
        /// </summary>
        private void _permissionService_CameraPermissionChanged(object sender, bool hasCameraPermission)
        {
            InitiateScanner(hasCameraPermission);
        }
    }
}
