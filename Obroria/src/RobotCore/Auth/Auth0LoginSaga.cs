/*
 * Reacts to the Auth0SignInSelected action by running an Auth0 OIDC browser login, storing the
 * returned tokens, and then either dispatching account creation or completing login, depending on
 * terms-and-conditions status. The handler is wrapped by SagaHelpers.BuildSaga once in the
 * constructor, and Build returns that observable. Progress and failures reach the UI only through
 * store dispatches. Outcomes are reported to analytics on the error and cancel paths. A finally
 * block always ends loading and unsubscribes the browser, whatever the outcome.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.Redux;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.WelcomePage;
using Obroria.Utils;
using Obroria.VeldeNex;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using Xamarin.Forms;
using Auth0.OidcClient;
using StructuredLogging;
using Obroria.RobotCore.Session.MobileApp;
using Obroria.RobotCore.Api.Session.Requests;

namespace Obroria.RobotCore.Auth
{
    public class Auth0LoginSaga
    {
        /// <summary>
        /// Built once in the constructor; Build returns this same instance on every call.
        /// </summary>
        private readonly IObservable<Unit> _saga;

        public Auth0LoginSaga(
            IAppStoreForSagas appStoreForSagas,
            ICredentialsService credentialsService,
            IAuthenticationService authenticationService,
            ICustomBrowser browser,
            IAppConfiguration config,
            ITermsAndConditionsService termsAndConditionsService,
            IObroriaApi obroriaApi,
            IAnalyticsService analyticsService,
            ILoginService loginService,
            IStringProvider stringProvider,
            IAuth0Client auth0Client)
        {
            // The state and action arguments are not read; every input comes from the injected
            // services.
            _saga = SagaHelpers.BuildSaga<Auth0SignInSelected>(appStoreForSagas, async (state, action) =>
            {
                // This LoadingStarted is paired with the LoadingComplete in the finally block,
                // which runs on success, cancellation and failure alike.
                appStoreForSagas.Dispatch(new LoadingStarted());

                // errorMessage starts as the preparing message and is replaced once the browser
                // login returns, so the alert shown by either failure path tells which phase
                // failed.
                var errorTitle = stringProvider.GetString("error_dialog_title");
                var errorMessage = stringProvider.GetString("auth0_sign_in_preparing_internal_error_message");

                try
                {
                    // The API base URL is passed as the audience parameter of the login request.
                    var audience = config.ObroriaApiBaseUrl();
                    // The browser login is started on the main thread; awaiting the returned task
                    // yields the OIDC login result.
                    var result = await Device.InvokeOnMainThreadAsync(() => auth0Client.LoginAsync(
                        new
                        {
                            audience
                        }));
                    StructuredLogger.Info("Returned from auth0 login",
                        StructuredLog.SLogProductFamily.Unknown,
                        StructuredLog.SLogSubComponent.Unknown,
                        StructuredLog.SLogCode.Unknown);

                    errorMessage = stringProvider.GetString("auth0_sign_in_processing_internal_error_message");

                    if (result == null || result.IsError)
                    {
                        // A user cancel is rethrown as OperationCanceledException so that the
                        // cancel handler below handles it: a debug log and a Canceled event, with
                        // no LogInFailed and no alert.
                        if (result.Error == "UserCancel")
                        {
                            throw new OperationCanceledException();
                        }

                        // The response body only adds detail to the log; any failure reading it is
                        // swallowed and leaves the empty string.
                        string responseBody = "";

                        try
                        {
                            responseBody = await result.TokenResponse.HttpResponse.Content.ReadAsStringAsync();
                        }
                        catch
                        {
                        }

                        var oidcErrorInfo = $"Auth0 log-in Oidc result errored: {result.Error}" +
                                            $"\nResponse: {responseBody}";

                        StructuredLogger.Error(oidcErrorInfo,
                            StructuredLog.SLogProductFamily.Unknown,
                            StructuredLog.SLogSubComponent.Unknown,
                            StructuredLog.SLogCode.Unknown);

                        // This path reports the error and an event under the same page and error
                        // keys, then dispatches LogInFailed and the alert itself. It does not
                        // throw, so the outer catch does not report it a second time.
                        analyticsService.TrackError(new SocialLogInOidcException($"{oidcErrorInfo}"), new System.Collections.Generic.Dictionary<string, string>
                        {
                            { AnalyticsConstants.Auth.Auth0LogInPage, AnalyticsConstants.Auth.Auth0LogInError }
                        });

                        analyticsService.TrackEvent(AnalyticsConstants.Auth.Auth0LogInPage,AnalyticsConstants.Auth.Auth0LogInError, "Error",$"{oidcErrorInfo}");
                        appStoreForSagas.Dispatch(new LogInFailed());
                        appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle, errorMessage, "icon_warning_critical"));
                    }
                    else
                    {
                        // Loading is signalled again before storing tokens and querying the terms
                        // status.
                        appStoreForSagas.Dispatch(new LoadingStarted());

                        // Claim types and values are traced, but for each token only its presence
                        // is written.
                        if (result?.User?.Claims != null)
                        {
                            foreach (var claim in result.User.Claims)
                            {
                                StructuredLogger.Trace($"{claim.Type}: {claim.Value}\\n",
                                    StructuredLog.SLogProductFamily.Unknown,
                                    StructuredLog.SLogSubComponent.Unknown,
                                    StructuredLog.SLogCode.Unknown);
                            }
                        }
                        StructuredLogger.Trace($"\\n refresh token: {(result.RefreshToken != null ? "present" : "none")}\\n",
                            StructuredLog.SLogProductFamily.Unknown,
                            StructuredLog.SLogSubComponent.Unknown,
                            StructuredLog.SLogCode.Unknown);
                        StructuredLogger.Trace($"\n access token: {(result.AccessToken != null ? "present" : "none")}\n",
                            StructuredLog.SLogProductFamily.Unknown,
                            StructuredLog.SLogSubComponent.Unknown,
                            StructuredLog.SLogCode.Unknown);
                        StructuredLogger.Trace($"\n identity token: {(result.IdentityToken != null ? "present" : "none")}\n",
                            StructuredLog.SLogProductFamily.Unknown,
                            StructuredLog.SLogSubComponent.Unknown,
                            StructuredLog.SLogCode.Unknown);
                        StructuredLogger.Trace($"\n expiration: {result.AccessTokenExpiration}\n",
                            StructuredLog.SLogProductFamily.Unknown,
                            StructuredLog.SLogSubComponent.Unknown,
                            StructuredLog.SLogCode.Unknown);

                        // Tokens are stored before the terms query. AccessTokenExpiration is a
                        // DateTimeOffset and its DateTime part keeps the clock time but drops the
                        // offset.
                        await authenticationService.StoreSocialLoginCredentials(new LogInResult()
                        {
                            AccessToken = result.AccessToken,
                            RefreshToken = result.RefreshToken,
                            IdentityToken = result.IdentityToken,
                            ExpiresAtDateTime = result.AccessTokenExpiration.DateTime
                        });

                        var didUserAlreadyAcceptedTermsAndConditions =
                            await obroriaApi.GetAcceptedTermsAndConditionsStatus();

                        // A user who has not accepted the terms gets CreatedAccount(false, null)
                        // instead of login processing; otherwise the stored auth info is handed to
                        // the login service.
                        if (!didUserAlreadyAcceptedTermsAndConditions)
                        {
                            appStoreForSagas.Dispatch(new CreatedAccount(false, null));
                        }
                        else
                        {
                            Option<AuthInfo> info = credentialsService.GetAuthInfo();
                            await loginService.ProcessLogin(info);
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation ends with only a debug log and a Canceled analytics event;
                    // nothing is dispatched besides what the finally block sends.
                    StructuredLogger.Debug($"Auth0 log-in attempt canceled. {ex.Message}",
                        StructuredLog.SLogProductFamily.Unknown,
                        StructuredLog.SLogSubComponent.Unknown,
                        StructuredLog.SLogCode.Unknown);
                    analyticsService.TrackEvent(AnalyticsConstants.Auth.Auth0LogInPage, AnalyticsConstants.Auth.LogInCanceled,"Canceled");
                }
                catch (Exception ex)
                {
                    // Any other exception ends here, whether from the login call, storing
                    // credentials, the terms query or ProcessLogin. The alert carries whichever
                    // errorMessage was current when it was thrown.
                    StructuredLogger.Error($"Auth0 log-in attempt failed: {ex}",
                        StructuredLog.SLogProductFamily.Unknown,
                        StructuredLog.SLogSubComponent.Unknown,
                        StructuredLog.SLogCode.Unknown);

                    // Analytics receive only the stack trace, not the exception message.
                    analyticsService.TrackError(new SocialLogInException(ex?.StackTrace), new System.Collections.Generic.Dictionary<string, string>
                    {
                        { AnalyticsConstants.Auth.Auth0LogInPage, AnalyticsConstants.Auth.Auth0LogInError }
                    });

                    analyticsService.TrackEvent(AnalyticsConstants.Auth.Auth0LogInPage,AnalyticsConstants.Auth.Auth0LogInError, "Error",$"{ex.StackTrace}");

                    appStoreForSagas.Dispatch(new LogInFailed());
                    appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle, errorMessage, "icon_warning_critical"));
                }
                finally
                {
                    // Runs on every path, so the browser is unsubscribed and loading ends after
                    // success, cancellation or failure.
                    browser.Unsubscribe();
                    appStoreForSagas.Dispatch(new LoadingComplete());
                }
            });
        }

        public IObservable<Unit> Build()
        {
            return _saga;
        }
    }
}
