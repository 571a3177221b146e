/*
 * Runs a PKCE authorization for a product's Dash Replenishment registration and records the
 * result. RegisterDashReplenishment makes a random code verifier and gives the authorizer only its
 * SHA-256 challenge. It then hands the authorization code and the verifier itself to the cloud and
 * stores the cloud's answer in the given repository. DeregisterDashReplenishment asks the cloud to
 * drop the registration, then clears the local copy.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;

namespace Obroria.RobotCore.DashReplenishment
{
    /// <summary>
    /// Registers a product for Dash Replenishment: the user authorizes it with Amazon (with a PKCE
    /// code challenge), then the cloud gets the authorization code and the code verifier.
    /// </summary>
    public class DashReplenishmentRegistrar : IDashReplenishmentRegistrar
    {
        private readonly IObroriaApi _obroriaApi;
        private readonly IDashReplenishmentAuthorizer _authorizer;

        public DashReplenishmentRegistrar(IObroriaApi obroriaApi, IDashReplenishmentAuthorizer authorizer)
        {
            _obroriaApi = obroriaApi;
            _authorizer = authorizer;
        }

        public async Task RegisterDashReplenishment(string thingId, string modelNumber, IReplenishableThingRepository replenishableRepository)
        {
            // This verifier, not the challenge, goes to the cloud below; the authorizer sees only
            // its hash.
            var codeVerifier = CreateCodeVerifier();
            var authorization = await _authorizer.AuthorizeDashReplenishment(modelNumber, thingId, CodeChallenge(codeVerifier), false);
            var result = await _obroriaApi.RegisterForReplenishment(new ReplenishableThingPayload
            {
                ThingId = thingId,
                ModelNumber = modelNumber,
                AuthorizationCode = authorization.Code,
                ClientId = authorization.ClientId,
                RedirectUri = authorization.RedirectUri,
                CodeVerifier = codeVerifier
            });
            // A failed status, an empty result or a null value each ends in an exception carrying
            // the status code, and the repository is left untouched.
            if (!result.IsSuccess || !result.Result.IsSome || result.Result.Value == null)
                throw new Exception($"Dash Replenishment registration of {thingId} failed with status {result.StatusCode}");

            var registration = result.Result.Value;
            // The repository skips responses without a ThingId, so the requested id fills in one
            // the cloud left out.
            registration.ThingId = registration.ThingId ?? thingId;
            replenishableRepository.AddReplenishableThingResponse(registration);
        }

        public async Task DeregisterDashReplenishment(ReplenishableThing replenishableThing)
        {
            if (!await _obroriaApi.DeregisterForReplenishment(replenishableThing.ThingId))
                throw new Exception($"Dash Replenishment deregistration of {replenishableThing.ThingId} failed");
            // Cleared only after the cloud confirms, so a failed deregistration leaves the product
            // still marked as registered.
            replenishableThing.Clear();
        }

        private static string CreateCodeVerifier()
        {
            // 32 random bytes give a 44-character Base64 text with one '=' of padding, so the
            // verifier is 43 characters once Base64Url trims it.
            var bytes = new byte[32];
            RandomNumberGenerator.Fill(bytes);
            return Base64Url(bytes);
        }

        private static string CodeChallenge(string codeVerifier)
        {
            using (var sha256 = SHA256.Create())
                return Base64Url(sha256.ComputeHash(Encoding.ASCII.GetBytes(codeVerifier)));
        }

        /// <summary>
        /// URL-safe Base64: padding trimmed, '+' turned into '-' and '/' into '_'.
        /// </summary>
        private static string Base64Url(byte[] bytes)
            => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
