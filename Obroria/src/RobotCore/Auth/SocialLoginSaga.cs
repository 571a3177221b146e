/*
 * Runs an OpenID Connect social sign-in when a SocialLoginRequested action arrives, then settles
 * the user's terms-and-conditions state. The handler configures an OidcClient from
 * IAppConfiguration with the custom browser, passes the chosen provider as an acr_values hint, and
 * awaits LoginAsync. An error result is logged, tracked and shown as an alert. A success stores
 * the tokens through IAuthenticationService, then does one of three things: accepts the terms
 * carried by the action, routes to account creation, or finishes the login through ILoginService.
 * A cancellation is only logged and tracked; on every path the browser is unsubscribed and
 * LoadingComplete is dispatched.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.AccountModalPage;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.Utils;
using IdentityModel.OidcClient;
using StructuredLogging;
using static StructuredLogging.StructuredLog;
using System;
using System.Collections.Generic;
namespace Obroria.RobotCore.Auth
{
    public class SocialLoginSaga
    {
        private readonly IObservable<System.Reactive.Unit> _saga;
        public SocialLoginSaga(IAppStoreForSagas appStoreForSagas,
           ICredentialsService credentialsService,
           IAuthenticationService authenticationService,
           ICustomBrowser browser,
           IAppConfiguration config,
           ITermsAndConditionsService termsAndConditionsService,
           IObroriaApi obroriaApi,
           IAnalyticsService analyticsService,
           ILoginService loginService,
           IStringProvider stringProvider)
        {
            // This handler receives both state and action, but only the action is read.
            _saga = SagaHelpers.BuildSaga<SocialLoginRequested>(appStoreForSagas, async (state, action) =>
            {
                appStoreForSagas.Dispatch(new LoadingStarted());
                // Both strings are resolved before the try, so a failure thrown even before the
                // browser opens has text for its alert; errorMessage starts as the preparing
                // message.
                string errorTitle = stringProvider.GetString("error_dialog_title");
                string errorMessage = stringProvider.GetString("social_sign_in_preparing_internal_error_message");
                try
                {
                    //Initialize login with configs
                    var options = new OidcClientOptions
                    {
                        ClientSecret = config.SocialLoginClientSecret(),
                        ClientId = "YOUR_CLIENT_ID",
                        Authority = config.IdentityServer(),
                        Scope = "openid profile mobileDALROREL offline_access",
                        RedirectUri = config.SocialLoginRedirectUri(),
                        Browser = browser
                    };
                    var client = new OidcClient(options);
                    var request = new LoginRequest();
                    // The extra parameters are read, extended and assigned back. With
                    // SocialAuthProvider P, the authorize request carries acr_values=idp:P, which
                    // is the IdentityServer hint for the external provider.
                    var extraParams = request.FrontChannelExtraParameters;
                    extraParams.Add("acr_values", $"idp:{action.SocialAuthProvider}");
                    request.FrontChannelExtraParameters = extraParams;
                    //Launch oidc client login via browser
                    StructuredLogger.Info("About to invoke social login flow", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    // Awaits the browser round trip; the result carries either an error or the
                    // tokens and claims used below.
                    var result = await client.LoginAsync(request);
                    StructuredLogger.Info("Returned from social login", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    // From here on, failures show the processing message instead of the preparing
                    // one. For example, a throw in StoreSocialLoginCredentials shows
                    // social_sign_in_processing_internal_error_message.
                    errorMessage = stringProvider.GetString("social_sign_in_processing_internal_error_message");
                    //Prepare error for analytics
                    if (result.IsError)
                    {
                        // Reading the response body is best effort: if it throws for any reason,
                        // including a missing response object, the empty string is kept and the
                        // error is still reported.
                        string responseBody = "";
                        try
                        {
                            responseBody = await result.TokenResponse.HttpResponse.Content.ReadAsStringAsync();
                        }
                        catch { }

                        var oidcErrorInfo = $"Social log-in Oidc result errored: {result.Error}" + $"\nResponse: {responseBody}";
                        StructuredLogger.Error(oidcErrorInfo, SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                        analyticsService.TrackError(new SocialLogInOidcException(oidcErrorInfo),
                      new Dictionary<string, string> { { AnalyticsConstants.Auth.SocialLoginPage, AnalyticsConstants.Auth.SocialLogInError } });
                        analyticsService.TrackEvent(AnalyticsConstants.Auth.SocialLoginPage, AnalyticsConstants.Auth.SocialLogInError, "Error", oidcErrorInfo);
                        // LogInFailed is dispatched before the alert, and the return skips the
                        // token steps; the finally block still runs.
                        appStoreForSagas.Dispatch(new LogInFailed());
                        appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle, errorMessage));
                        return;
                    }
                    // Loading is signalled again once the browser step returns; the finally block
                    // dispatches a single LoadingComplete.
                    appStoreForSagas.Dispatch(new LoadingStarted());
                    // Claims are traced in full, but the tokens below are logged only as received
                    // or none.
                    foreach (var claim in result.User.Claims)
                    {
                        StructuredLogger.Trace($"{claim.Type}: {claim.Value}\\n", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    }
                    StructuredLogger.Trace($"\\n refresh token: {(result?.RefreshToken != null ? "received" : "none")}\\n", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    StructuredLogger.Trace($"\n access token: {(result.AccessToken != null ? "received" : "none")}\n", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    StructuredLogger.Trace($"\n identity token: {(result.IdentityToken != null ? "received" : "none")}\n", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    StructuredLogger.Trace($"\n expiration: {result.AccessTokenExpiration}\n", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    //Store credentials and refresh
                    await authenticationService.StoreSocialLoginCredentials(new LogInResult
                    {
                        AccessToken = result.AccessToken,
                        RefreshToken = result.RefreshToken,
                        IdentityToken = result.IdentityToken,
                        ExpiresAtDateTime = result.AccessTokenExpiration.UtcDateTime
                    });
                    //Make decision to ask for T&C or not
                    if (!string.IsNullOrEmpty(action.AcceptedTermsId))
                    {
                        // A non-empty AcceptedTermsId from the action is accepted on the server
                        // first, then CreatedAccount(true) is dispatched; the tokens are stored
                        // just before this.
                        await termsAndConditionsService.AcceptTermsAndConditions(action.AcceptedTermsId);
                        appStoreForSagas.Dispatch(new CreatedAccount(true));
                    }
                    else
                    {
                        // With no terms id in the action, the server's status decides. If the
                        // terms are not yet accepted, CreatedAccount is dispatched with no
                        // arguments; if they are, the login is finished with the stored auth info.
                        bool didUserAlreadyAcceptedTermsAndConditions = await obroriaApi.GetAcceptedTermsAndConditionsStatus();
                        if (!didUserAlreadyAcceptedTermsAndConditions)
                        {
                            appStoreForSagas.Dispatch(new CreatedAccount());
                        }
                        else
                        {
                            // Reads auth info from credentialsService after the tokens were stored
                            // through authenticationService above.
                            var info = credentialsService.GetAuthInfo();
                            await loginService.ProcessLogin(info);
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // C# requires this catch to come before catch (Exception). A cancel is only
                    // logged and tracked, with no LogInFailed and no alert.
                    StructuredLogger.Debug($"Social log-in attempt canceled. {ex.Message}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    analyticsService.TrackEvent(AnalyticsConstants.Auth.SocialLoginPage, AnalyticsConstants.Auth.LogInCanceled, "Canceled");
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Social log-in attempt failed: {ex}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
                    // The stack trace becomes the tracked text, while the user sees whichever
                    // errorMessage was current when the throw happened.
                    analyticsService.TrackError(new SocialLogInException(ex?.StackTrace),
                  new Dictionary<string, string> { { AnalyticsConstants.Auth.SocialLoginPage, AnalyticsConstants.Auth.SocialLogInError } });
                    analyticsService.TrackEvent(AnalyticsConstants.Auth.SocialLoginPage, AnalyticsConstants.Auth.SocialLogInError, "Error", ex.StackTrace);
                    appStoreForSagas.Dispatch(new LogInFailed());
                    appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle, errorMessage));
                }
                finally
                {
                    // Runs on every path, including the early return after an error result and
                    // cancellation, so the custom browser is released before loading ends.
                    browser.Unsubscribe();
                    appStoreForSagas.Dispatch(new LoadingComplete());
                }

            });
        }
        /// <summary>
        /// Returns the observable built in the constructor, the same instance on every call.
        /// </summary>
        public IObservable<System.Reactive.Unit> Build() => _saga;
    }
}
