/*
 * Receives the Auth0 sign-in redirect, passes its data URI string to the Auth0 OIDC client's
 * shared activity mediator, then finishes so no screen is left behind.
 */
using Android.App;
using Android.Content.PM;


using Android.Util;
namespace Obroria.Droid
{
    [Activity(Name = "obroria.droid.auth0callbackactivity")]
    public class auth0callbackactivity : Activity
    {

        public auth0callbackactivity() {
            Log.Debug("Auth0CallbackActivity", "constructing Auth0CallbackActivity");
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Auth0.OidcClient.ActivityMediator.Instance.Send(Intent.DataString);
            Finish();
        }
    }
}
