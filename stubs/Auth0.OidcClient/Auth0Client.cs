// Stand-in for Auth0.OidcClient: Auth0 is a sign-in service that cannot be reached here, so sign-in, token
// refresh and sign-out are refused with error results; no tokens are ever made up.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;
using Microsoft.Extensions.Logging;

namespace Auth0.OidcClient
{
    public interface IAuth0Client
    {
        Task<LoginResult> LoginAsync(object extraParameters = null, CancellationToken cancellationToken = default);

        Task<BrowserResultType> LogoutAsync(bool federated = false, object extraParameters = null, CancellationToken cancellationToken = default);

        Task<RefreshTokenResult> RefreshTokenAsync(string refreshToken, object extraParameters = null, CancellationToken cancellationToken = default);
    }

    public class Auth0ClientOptions
    {
        public string Domain { get; set; }

        public string ClientId { get; set; }

        public string Scope { get; set; }

        public ILoggerFactory LoggerFactory { get; set; }

        public HttpMessageHandler BackchannelHandler { get; set; }
    }

    public class Auth0Client : IAuth0Client
    {
        private const string Unavailable = "auth0_unavailable";

        private readonly Auth0ClientOptions _options;

        public Auth0Client(Auth0ClientOptions options)
        {
            _options = options;
        }

        private string Description => $"Auth0 sign-in at '{_options.Domain}' is not available on this host.";

        /// <summary>
        /// Returns an error result without opening a browser, unlike the library, which signs the
        /// user in through the browser; the arguments are ignored.
        /// </summary>
        public Task<LoginResult> LoginAsync(object extraParameters = null, CancellationToken cancellationToken = default) =>
            Task.FromResult(new LoginResult(Unavailable, Description));

        /// <summary>
        /// Returns UnknownError without opening the logout page that the library opens.
        /// </summary>
        public Task<BrowserResultType> LogoutAsync(bool federated = false, object extraParameters = null, CancellationToken cancellationToken = default) =>
            Task.FromResult(BrowserResultType.UnknownError);

        public Task<RefreshTokenResult> RefreshTokenAsync(string refreshToken, object extraParameters = null, CancellationToken cancellationToken = default) =>
            Task.FromResult(new RefreshTokenResult { Error = Unavailable, ErrorDescription = Description });
    }
}
