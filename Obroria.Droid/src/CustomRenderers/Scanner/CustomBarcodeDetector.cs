/*
 * Receives detections from a Mobile Vision detector and throttles them by time. When the interval
 * has passed, it takes the first detected barcode, maps its format to ObroriaBarcodeTypes and
 * passes a BarcodeScanResult to the OnBarcodeDetected delegate. Detections that arrive within the
 * interval of the last accepted scan are dropped. The throttle timestamp is the only state kept
 * between calls.
 */
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Obroria.Models;
using System;

namespace Obroria.Droid.CustomRenderers.Scanner
{
    public class CustomBarcodeDetector : Java.Lang.Object, Detector.IProcessor
    {
        /// <summary>
        /// Public delegate field, and handlers are attached with += by the owner.
        /// </summary>
        public Action<BarcodeScanResult> OnBarcodeDetected;

        /// <summary>
        /// Starts at 0, so the first detection always passes the interval check against current
        /// Unix time.
        /// </summary>
        private long _lastProcessedScan;
        private readonly long _timeBetweenScansMS;

        public CustomBarcodeDetector(TimeSpan timeBetweenScans)
        {
            // Fractional milliseconds are truncated, for example 1.5 s becomes 1500.
            _timeBetweenScansMS = (long)timeBetweenScans.TotalMilliseconds;
        }

        public void ReceiveDetections(Detector.Detections detections)
        {
            var detectedItems = detections.DetectedItems;
            // With an interval of 2000 and a last scan at 10000, a detection at 11500 gives a
            // difference of 1500 and is dropped. One at 12000 is also dropped because the check is
            // strictly greater, and one at 12001 is accepted.
            long currentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            if (detectedItems != null 
                && detectedItems.Size() > 0
                && (currentTimestamp - _lastProcessedScan > _timeBetweenScansMS))
            {
                // Only the first item is used. If it is not a Barcode, nothing is reported and the
                // timestamp stays unchanged, so the next detection is checked again.
                var barcode = detectedItems.ValueAt(0) as Barcode;
                if (barcode != null)
                {
                    // The timestamp is updated before the callback runs, so the throttle still
                    // applies if the handler throws.
                    _lastProcessedScan = currentTimestamp;

                    var scanResult = new BarcodeScanResult
                    {
                        BarcodeType = FromAndroidBarcode(barcode.Format),
                        Value = barcode.DisplayValue
                    };

                    OnBarcodeDetected?.Invoke(scanResult);
                }
            }
        }

        /// <summary>
        /// Every format other than QR code maps to Unknown.
        /// </summary>
        private ObroriaBarcodeTypes FromAndroidBarcode(BarcodeFormat barcodeFormat)
        {
            if (barcodeFormat == BarcodeFormat.QrCode)
            {
                return ObroriaBarcodeTypes.QRCode;
            }

            return ObroriaBarcodeTypes.Unknown;
        }

        /// <summary>
        /// This processor holds no native resources, so there is nothing to release.
        /// </summary>
        public void Release()
        {

        }
    }
}
