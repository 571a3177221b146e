namespace Obroria.Utils
{
    /// <summary>
    /// The app's settings. Each platform supplies them through GetConfigFor (see BaseAppConfiguration).
    /// </summary>
    public interface IAppConfiguration
    {
        string GetApiStage();
        string ObroriaApiBaseUrl();
        string GetMobileApiV3Url();
        string RobotBaseUrl();
        string GetJsonContentType();
        string GetAppSpec();
        string IdentityServer();
        string SocialLoginClientSecret();
        string SocialLoginRedirectUri();
        string Auth0Domain();
        string Auth0ClientId();
        string GetAdobeAnalyticsFileID();
        string GetLogLevel();
    }
}
