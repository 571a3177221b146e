/*
 * Receives the sign-in redirect, hands its data URI string to every subscriber of the static
 * Callbacks event, and closes at once.
 */
using System;

using Android.App;
using Android.Content.PM;


using Android.Util;
namespace Obroria.Droid
{
    [Activity(Name = "obroria.droid.oidccallbackactivity")]
    public class oidccallbackactivity : Activity
    {
        public static event Action<string> Callbacks;

        public oidccallbackactivity() {
            Log.Debug("OidcCallbackActivity", "constructing OidcCallbackActivity");
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With no subscribers, the URI is dropped.
            Callbacks?.Invoke(Intent.DataString);
            Finish();
        }
    }
}
