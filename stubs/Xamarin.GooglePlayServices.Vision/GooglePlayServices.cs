// Stand-in for Google Play services (Android.Gms.Common, Android.Gms.Vision): the host device has Play services,
// and its camera sees nothing, so a detector gets no detections.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always gives Success in this stub, whatever the device; the Play services library checks
        /// the services installed on the device and can return ServiceMissing or another error
        /// code.
        /// </summary>
        public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode)
            => errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled;

        public string GetErrorString(int errorCode)
        {
            switch (errorCode)
            {
                case ConnectionResult.Success: return "SUCCESS";
                case ConnectionResult.ServiceMissing: return "SERVICE_MISSING";
                case ConnectionResult.ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
                case ConnectionResult.ServiceDisabled: return "SERVICE_DISABLED";
                default: return "UNKNOWN_ERROR_CODE(" + errorCode + ")";
            }
        }
    }
}

namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object
    {
        internal IProcessor Processor { get; private set; }

        public void SetProcessor(IProcessor processor) => Processor = processor;

        public interface IProcessor : IJavaObject
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            public Detections(SparseArray detectedItems) { DetectedItems = detectedItems; }
            public SparseArray DetectedItems { get; }
        }
    }

    public class CameraSource : Java.Lang.Object
    {
        readonly Detector detector;
        CameraSource(Detector detector) { this.detector = detector; }

        public bool IsStarted { get; private set; }

        /// <summary>
        /// Only sets IsStarted in this stub and opens no camera, so the detector's processor never
        /// receives a detection; the library's CameraSource opens the camera and feeds its frames
        /// to the detector.
        /// </summary>
        public CameraSource Start(ISurfaceHolder surfaceHolder)
        {
            IsStarted = true;
            return this;
        }

        public void Stop()
        {
            IsStarted = false;
            detector.Processor?.Release();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Detector detector;
            public Builder(Context context, Detector detector) { this.detector = detector; }
            /// <summary>
            /// Ignores its argument in this stub; the library's builder turns the camera's
            /// autofocus on or off.
            /// </summary>
            public Builder SetAutoFocusEnabled(bool autoFocusEnabled) => this;
            public CameraSource Build() => new CameraSource(detector);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [Flags]
    public enum BarcodeFormat { AllFormats = 0, Code128 = 1, QrCode = 256 }

    public class Barcode : Java.Lang.Object
    {
        public BarcodeFormat Format;
        public string DisplayValue;
    }

    public sealed class BarcodeDetector : Detector
    {
        BarcodeDetector(BarcodeFormat formats) { Formats = formats; }
        public BarcodeFormat Formats { get; }

        public sealed class Builder : Java.Lang.Object
        {
            BarcodeFormat formats;
            public Builder(Context context) { }
            public Builder SetBarcodeFormats(BarcodeFormat format) { formats = format; return this; }
            public BarcodeDetector Build() => new BarcodeDetector(formats);
        }
    }
}

namespace Android.Gms.Vision.Texts
{
    public sealed class TextRecognizer : Detector { }
}
