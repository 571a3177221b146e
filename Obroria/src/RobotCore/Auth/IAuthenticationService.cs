/*
 * Declares sign-in work: LoginAsync yields a LogInResult, which GetAndStoreUserInfoAsync turns
 * into AuthInfo and which StoreSocialLoginCredentials also accepts. LogoutAsync signs out, and
 * OpenBrowser opens a URL with Plugin.Share options.
 */
using System.Threading.Tasks;
using Plugin.Share.Abstractions;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Auth
{
    public interface IAuthenticationService    
    {
        Task OpenBrowser(string url, BrowserOptions options = null);
        Task<AuthInfo> GetAndStoreUserInfoAsync(LogInResult loginResult);
        Task LogoutAsync();
        /// <summary>
        /// Returns a string, whereas IObroriaApiClient.CreateAccount returns a LogInResult.
        /// </summary>
        Task<string> CreateAccountAsync(CreateAccountPayload accountInfo);
        Task<LogInResult> LoginAsync(string username, string password);
        Task StoreSocialLoginCredentials(LogInResult loginInfo);
    }
}
