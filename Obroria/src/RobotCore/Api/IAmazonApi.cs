using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Api
{

    /// <summary>
    /// Exchanges an Amazon authorization code for tokens. codeVerifier must be the PKCE verifier
    /// whose challenge began the same login.
    /// </summary>
    public interface IAmazonApi
    {
        /// <summary>
        /// Get the tokens based on the authCode from Amazon.
        /// </summary>
        /// <param name="authCode">The authentication code from Amazon.</param>
        /// <param name="redirectUri">The redirect Url configured for login in with Amazon.</param>
        /// <param name="clientId">The client identifier from Amazon.</param>
        /// <param name="codeVerifier">The code verifier from PKCE.</param>
        /// <param name="clientSecret">The client secret from Amazon</param>
        Task<AmazonTokenResponse> RequestTokens(string authCode, string redirectUri, string clientId, string codeVerifier, string clientSecret);
    }   
}
