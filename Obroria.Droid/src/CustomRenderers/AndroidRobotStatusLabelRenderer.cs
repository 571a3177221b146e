/*
 * Android label renderer for RobotStatusLabel that runs the standard label setup inside a
 * try/catch and writes any exception to the console instead of letting it propagate.
 */
using System;
using Android.Content;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.RobotStatusLabel), typeof(Obroria.Droid.CustomRenderers.AndroidRobotStatusLabelRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class AndroidRobotStatusLabelRenderer : LabelRenderer
    {
        public AndroidRobotStatusLabelRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Xamarin.Android calls this handle-based constructor when it must create a managed peer
        /// for an existing Java object.
        /// </summary>
        [Obsolete]
        public AndroidRobotStatusLabelRenderer(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            try
            {
                // If base setup throws, the label may be left only partly configured rather than
                // crashing the page.
                base.OnElementChanged(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Boo.. a crash happened in the label renderer: {ex}");
            }
        }
    }
}
