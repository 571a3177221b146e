/*
 * Fake token endpoint for an HttpListener server: it accepts a refresh_token grant, looks the user
 * up in ObroriaCloud, and issues fresh access and id tokens that the cloud stores with a one-hour
 * expiry.
 */
using Obroria.RobotCore.Time;
using Newtonsoft.Json.Linq;
using System;
using System.Net;

namespace Obroria.Fake.Api
{
    public class RefreshTokenRequestHandler : IHttpRequestHandler
    {
        private ObroriaCloud ObroriaCloud { get; }
        private readonly IClock _clock;

        public RefreshTokenRequestHandler(ObroriaCloud obroriaCloud, IClock clock)
        {
            _clock = clock;
            ObroriaCloud = obroriaCloud;
        }
        public void HandleRequest(HttpListenerContext context)
        {
            var request = ApiUtils.ReadRequest(context);
            var grantType = (string)request["grant_type"];
            var refreshToken = (string)request["refresh_token"];
            // Any other grant type is logged and thrown rather than answered with an HTTP error.
            if (grantType != "refresh_token")
            {
                Console.WriteLine("Invalid grant type! " + grantType);
                throw new Exception("Invalid grant type! " + grantType);
            }

            Console.WriteLine("Going to find a user by refresh token");
            var user = ObroriaCloud.FindUserByRefreshToken(refreshToken);


            if (user == null)
            {
                // An unknown refresh token yields 400 with a null body.
                ApiUtils.SendJsonResponse(context, HttpStatusCode.BadRequest, null);
                return;
            }
            else
            {

                string accessToken = Guid.NewGuid().ToString();
                string idToken = Guid.NewGuid().ToString();
                // The refresh token is kept, so the client can reuse it; the response does not
                // send it back.
                string refreshTokenNew = refreshToken;
                // Expiry is the clock time plus 3600 seconds, matching expires_in below; a clock
                // at 12:00:00 UTC gives 13:00:00 UTC.
                var tokenExpireTime= _clock.UtcNow.AddSeconds(3600);
                ObroriaCloud.UpdateUserAccessToken(
                    user.Email,
                    accessToken,
                    refreshTokenNew,
                    idToken,
                    tokenExpireTime);

                ApiUtils.SendJsonResponse(context, HttpStatusCode.OK, new
                {
                    access_token = accessToken,
                    id_token = idToken,
                    expires_in = 3600
                });
            }
            return;
        }
    }

}
