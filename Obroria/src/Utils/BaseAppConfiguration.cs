/*
 * Maps each setting to a fixed key passed to the subclass's GetConfigFor. The JSON content type is
 * the one setting that is a constant and not read that way. Whatever GetConfigFor returns for a
 * key, null included, goes straight back to the caller.
 */
namespace Obroria.Utils
{
    /// <summary>
    /// Reads every setting by its key through GetConfigFor, which each platform implements (on
    /// Android from the manifest's meta-data).
    /// </summary>
    public abstract class BaseAppConfiguration : IAppConfiguration
    {
        /// <summary>
        /// The key strings below must match the keys each platform's store holds; renaming one here
        /// breaks that lookup unless the platform side changes too.
        /// </summary>
        protected abstract string GetConfigFor(string key);

        public string GetApiStage() => GetConfigFor("ApiStage");
        public string ObroriaApiBaseUrl() => GetConfigFor("ObroriaApiBaseUrl");
        public string GetMobileApiV3Url() => GetConfigFor("MobileApiV3Url");
        public string RobotBaseUrl() => GetConfigFor("RobotBaseUrl");
        public string GetJsonContentType() => "application/json";
        public string GetAppSpec() => GetConfigFor("AppSpec");
        public string IdentityServer() => GetConfigFor("IdentityServer");
        public string SocialLoginClientSecret() => GetConfigFor("SocialLoginClientSecret");
        public string SocialLoginRedirectUri() => GetConfigFor("SocialLoginRedirectUri");
        public string Auth0Domain() => GetConfigFor("Auth0Domain");
        public string Auth0ClientId() => GetConfigFor("Auth0ClientId");
        public string GetAdobeAnalyticsFileID() => GetConfigFor("AdobeAnalyticsFileID");
        public string GetLogLevel() => GetConfigFor("LogLevel");
    }
}
