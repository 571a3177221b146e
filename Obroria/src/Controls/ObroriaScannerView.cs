/*
 * Defines a scanner view as a Frame that holds scanner settings, namely the accepted barcode types
 * and the minimum time between scans. It passes scan results and camera start-up failures to
 * subscribers. Both notify methods queue the event on the main thread, so they can be called from
 * any thread, and handlers run later on the UI thread rather than before the call returns.
 */
using System;
using System.Collections.Generic;
using Obroria.Models;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class ObroriaScannerView : Frame
    {
        
        /// <summary>
        /// The default is null, not an empty list, so null has to be handled wherever the list is
        /// read.
        /// </summary>
        public static BindableProperty AcceptedBarcodeTypesProperty = BindableProperty.Create(
            propertyName: "AcceptedBarcodeTypes",
            returnType: typeof(List<ObroriaBarcodeTypes>),
            declaringType: typeof(ObroriaScannerView),
            defaultValue: null);

        public List<ObroriaBarcodeTypes> AcceptedBarcodeTypes
        {
            get => (List<ObroriaBarcodeTypes>)GetValue(AcceptedBarcodeTypesProperty);
            set => SetValue(AcceptedBarcodeTypesProperty, value);
        }

        /// <summary>
        /// Defaults to one second.
        /// </summary>
        public static BindableProperty TimeBetweenScansProperty = BindableProperty.Create(
            propertyName: "TimeBetweenScans",
            returnType: typeof(TimeSpan),
            declaringType: typeof(ObroriaScannerView),
            defaultValue: TimeSpan.FromSeconds(1));
        
        public TimeSpan TimeBetweenScans
        {
            get => (TimeSpan)GetValue(TimeBetweenScansProperty);
            set => SetValue(TimeBetweenScansProperty, value);
        }

        public event EventHandler<OnBarcodeScannedEventArg> BarcodeScanEvent;
        
        /// <summary>
        /// Captures scanResult in the closure and wraps it in new event args when the queued action
        /// runs. If no handler is attached at that time, nothing happens.
        /// </summary>
        public void OnBarcodeScanned(BarcodeScanResult scanResult)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                BarcodeScanEvent?.Invoke(this, new OnBarcodeScannedEventArg
                {
                    Barcode = scanResult
                });
            });
        }

        /// <summary>
        /// Raised with empty arguments through NotifyFailureToInitCamera below.
        /// </summary>
        public event EventHandler<EventArgs> CameraInitFailedInit;

        public void NotifyFailureToInitCamera()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                CameraInitFailedInit?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class OnBarcodeScannedEventArg : EventArgs
    {
        /// <summary>
        /// The field initializer creates an empty result, which the object initializer in
        /// OnBarcodeScanned then replaces with the scanned one.
        /// </summary>
        public BarcodeScanResult Barcode = new BarcodeScanResult();
    }
}
