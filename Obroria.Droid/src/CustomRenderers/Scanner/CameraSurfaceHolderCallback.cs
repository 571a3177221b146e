/*
 * Ties a CameraSource's lifetime to a SurfaceView. The camera starts when the surface is created
 * and stops when it is destroyed, and size changes are ignored. If start fails, only the stack
 * trace is logged and the preview stays blank, with no exception surfaced.
 */
using Android.Gms.Vision;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using StructuredLogging;
using System;

namespace Obroria.Droid.CustomRenderers.Scanner
{
    public class CameraSurfaceHolderCallback : Java.Lang.Object, ISurfaceHolderCallback
    {
        private readonly CameraSource _cameraSource;
        private readonly SurfaceView _surfaceView;

        public CameraSurfaceHolderCallback(
            CameraSource cameraSource,
            SurfaceView surfaceView)
        {
            _cameraSource = cameraSource;
            _surfaceView = surfaceView;
        }

        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        {
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                // The camera can start only after the surface exists, because it needs a valid
                // holder to draw preview frames into.
                _cameraSource.Start(_surfaceView.Holder);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error("Unable to initialize surface for camera preview: " + ex.StackTrace);
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            StructuredLogger.Debug("Destroyed camera surface");
            // Stopping here halts the camera and its frame processing while there is no surface to
            // show them on.
            _cameraSource.Stop();
        }
    }
}
