/*
 * Popup page renderer registered for ObroriaPopup that adds a handle-based constructor on top of
 * the plugin's PopupPageRenderer.
 */
using System;
using Android.Content;
using Android.Runtime;
using Obroria.Controls;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup.Droid.Renderers;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.ObroriaPopup), typeof(Obroria.Droid.CustomRenderers.CustomPopupPageRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class CustomPopupPageRenderer : PopupPageRenderer
    {
        public CustomPopupPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The handle and ownership arguments are ignored, and the current activity from
        /// CrossCurrentActivity is used as the context for the base renderer.
        /// </summary>
        public CustomPopupPageRenderer(IntPtr ptr, Android.Runtime.JniHandleOwnership jniHandleOwnership) : base(CrossCurrentActivity.Current.Activity) { }
    }
}
