/*
 * Builds the scanning pipeline when a scanner element is attached. A barcode detector is
 * configured from the element's AcceptedBarcodeTypes, and a camera source with autofocus feeds its
 * frames to that detector. A SurfaceView's holder callback starts and stops the camera with the
 * surface's lifetime. A CustomBarcodeDetector is set as the detector's processor, throttled by
 * TimeBetweenScans, and each accepted result goes to the element's OnBarcodeScanned. The fields
 * are filled together on attachment and released together in Dispose.
 */
using Android.App;
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.Gms.Vision.Texts;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Obroria.Controls;
using Obroria.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Gms.Vision;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.ObroriaScannerView), typeof(Obroria.Droid.CustomRenderers.Scanner.ObroriaScannerViewRenderer))]

namespace Obroria.Droid.CustomRenderers.Scanner
{
    /// <summary>
    /// Hosts a camera preview inside a Forms Frame and forwards scanned barcodes to
    /// ObroriaScannerView.
    /// </summary>
    public class ObroriaScannerViewRenderer : FrameRenderer
    {
        ObroriaScannerView _scannerView;
        Android.Views.SurfaceView _surfaceView;
        CameraSource _cameraSource;
        Android.Gms.Vision.Barcodes.BarcodeDetector _barcodeDetector;
        CustomBarcodeDetector _customBarcodeDetector;

        public ObroriaScannerViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The surface is laid out in the renderer's own coordinates, at 0,0 with the frame's full
        /// size. For example, bounds l=20, r=340, t=0, b=480 give a 320 by 480 surface.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            _surfaceView.Layout(0, 0, r - l, b - t); // Hackish but it's the only way for the surface to fill whole frame
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_customBarcodeDetector != null)
                {
                    // The handler is removed before disposal, so no further scans reach the
                    // scanner view.
                    _customBarcodeDetector.OnBarcodeDetected -= OnBarcodeDetected;
                    _customBarcodeDetector.Dispose();
                }
                // These are null-conditional because they are created only once an element has
                // been attached.
                _barcodeDetector?.Dispose();
                _surfaceView?.Dispose();
                _cameraSource?.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // The cast throws if the element is not an ObroriaScannerView. It must be assigned
                // first, because CreateBarcodeDetector reads its AcceptedBarcodeTypes.
                _scannerView = (ObroriaScannerView)e.NewElement;
                _barcodeDetector = CreateBarcodeDetector();
                // The camera source is built around the detector, so the detector has to exist
                // first.
                _cameraSource = CreateCameraSource(_barcodeDetector);
                _surfaceView = CreateSurfaceView();
                // The camera is not started here; the callback starts it once the surface has been
                // created.
                _surfaceView.Holder.AddCallback(new CameraSurfaceHolderCallback(_cameraSource, _surfaceView));
                AddView(_surfaceView);

                _customBarcodeDetector = new CustomBarcodeDetector(_scannerView.TimeBetweenScans);
                _customBarcodeDetector.OnBarcodeDetected += OnBarcodeDetected;
                // The processor is set last, after the handler is attached, so the first accepted
                // detection already has a receiver.
                _barcodeDetector.SetProcessor(_customBarcodeDetector);
            }
        }

        private BarcodeDetector CreateBarcodeDetector()
        {
            return new BarcodeDetector.Builder(Context)
                .SetBarcodeFormats(
                    ConvertToAndroidBarcodeFormats(_scannerView.AcceptedBarcodeTypes))

                .Build();
        }

        private BarcodeFormat ConvertToAndroidBarcodeFormats(List<ObroriaBarcodeTypes> barcodeTypes)
        {
            // Starts from AllFormats and ORs in QrCode for each QRCode entry. An empty list, or
            // one with no QRCode entry, returns AllFormats unchanged, and repeated QRCode entries
            // add nothing because OR is idempotent.
            BarcodeFormat androidBarcodeType = BarcodeFormat.AllFormats;

            foreach (var item in barcodeTypes)
            {
                if (item == ObroriaBarcodeTypes.QRCode)
                {
                    androidBarcodeType |= BarcodeFormat.QrCode;
                }
            }

            return androidBarcodeType;
        }

        private CameraSource CreateCameraSource(Android.Gms.Vision.Barcodes.BarcodeDetector barcodeDetector)
        {
            // Camera frames go to the given detector, which hands its results to whatever
            // processor is later set on it.
            return new CameraSource.Builder(Context, barcodeDetector)
                .SetAutoFocusEnabled(true)
                .Build();
        }

        private SurfaceView CreateSurfaceView()
        {
            return new SurfaceView(Context);
        }

        private void OnBarcodeDetected(BarcodeScanResult scanResult)
        {
            // Forwards each throttled result from the processor to the Forms control.
            _scannerView.OnBarcodeScanned(scanResult);
        }
    }
}
