/*
 * Runs the Login with Amazon authorization-code flow for the dash:replenish scope and exposes it
 * as a task. Each call registers a fresh listener on one shared request context, builds a JSON
 * scope from the device details, and starts authorization. The listener later completes the task
 * with the code, client id and redirect URI, faults it on error, or cancels it. It removes itself
 * first, so outcomes of later calls never reach a listener whose task is done.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.DashReplenishment;
using Com.Amazon.Identity.Auth.Device;
using Com.Amazon.Identity.Auth.Device.Api.Authorization;
using Com.Amazon.Identity.Auth.Device.Api.Workflow;
using Com.Amazon.Identity.Auth.Device.Interactive;
using Newtonsoft.Json;
using Org.Json;
using Xamarin.Forms.Platform.Android;

namespace Obroria.Droid
{

    public class DashReplenishmentAuthorizer : IDashReplenishmentAuthorizer
    {
        RequestContext requestContext;
        /// <summary>
        /// Holds the application context, so this object does not keep the activity that created it
        /// alive.
        /// </summary>
        readonly Android.Content.Context context;

        public DashReplenishmentAuthorizer(FormsAppCompatActivity activity)
        {
            context = activity.ApplicationContext;
        }

        public Task<DashReplenishmentAuthorization> AuthorizeDashReplenishment(string modelNumber, string serialNumber, string sha256CodeChallenge, bool isTestDevice)
        {
            // The Login with Amazon context is made on the first authorization, so the app starts where that SDK is
            // absent (the Android host stand-in).
            requestContext ??= RequestContext.Create(context);
            var completionStatus = new TaskCompletionSource<DashReplenishmentAuthorization>();

            // The variable is declared null first so the callbacks below can capture it and
            // unregister the very listener they belong to.
            DelegateAuthorizeListener listener = null;
            listener = new DelegateAuthorizeListener(
                (AuthorizeResult authResult) =>
                {
                    requestContext.UnregisterListener(listener);
                    completionStatus.SetResult(new DashReplenishmentAuthorization
                    {
                        Code = authResult.AuthorizationCode,
                        ClientId = authResult.ClientId,
                        RedirectUri = authResult.RedirectURI
                    });
                },
                (AuthError authError) =>
                {
                    requestContext.UnregisterListener(listener);
                    // Only the error message survives, and awaiting callers see a plain Exception.
                    completionStatus.SetException(new Exception(authError.Message));
                },
                (AuthCancellation authCancellation) =>
                {
                    requestContext.UnregisterListener(listener);
                    // Awaiting the task then throws TaskCanceledException.
                    completionStatus.SetCanceled();
                }
            );

            requestContext.RegisterListener(listener);

            // With model M, serial S and a test device, this yields
            // {"device_model":"M","serial":"S","should_include_non_live":false,"is_test_device":true};
            // the key order follows the field declarations of DashReplenishmentScope.
            var json = JsonConvert.SerializeObject(new DashReplenishmentScope
            {
                DeviceModel = modelNumber,
                Serial = serialNumber,
                IsTestDevice = isTestDevice,
                ShouldIncludeNonLive = false
            });
            IScope scope = ScopeFactory.ScopeNamed("dash:replenish", new JSONObject(json));
            // The code challenge is sent with method S256, so it must be the base64url SHA-256 of
            // a PKCE verifier that whoever redeems the returned code presents; user profile data
            // is not requested.
            AuthorizationManager.Authorize(
                new AuthorizeRequest.Builder(requestContext)
                    .AddScope(scope)
                    .ForGrantType(AuthorizeRequest.GrantType.AuthorizationCode)
                    .WithProofKeyParameters(sha256CodeChallenge, "S256")
                    .ShouldReturnUserData(false)
                    .Build() as AuthorizeRequest);

            return completionStatus.Task;
        }

        public class DashReplenishmentScope
        {
            [JsonProperty("device_model")]
            public string DeviceModel;

            [JsonProperty("serial")]
            public string Serial;

            [JsonProperty("should_include_non_live")]
            public bool ShouldIncludeNonLive;

            [JsonProperty("is_test_device")]
            public bool IsTestDevice;
        }
    }
}
