/*
 * Turns a CreateAccountRequested action into an account-creation call and reports the outcome
 * through the store. The constructor builds the saga once with SagaHelpers.BuildSaga. The handler
 * copies the action's fields into a CreateAccountPayload, awaits
 * IAuthenticationService.CreateAccountAsync and branches on the returned string. An empty result
 * dispatches CreatedAccount. A non-empty result or an exception is tracked in analytics and shown
 * as a ShowErrorAlert with a localized title and message. Whatever happens, LoadingComplete is
 * dispatched last.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Users;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Time;
using StructuredLogging;
using static StructuredLogging.StructuredLog;
using System;
using System.Collections.Generic;


namespace Obroria.RobotCore.Auth
{
    public class CreateAccountSaga
    {
        private readonly IObservable<System.Reactive.Unit> _saga;
		/// <summary>
		/// Static, so every instance of the class shares it; it is reloaded at the start of each
		/// handled action and read by all three error branches.
		/// </summary>
		private static string _errorTitle;

        public CreateAccountSaga(IAppStoreForSagas appStoreForSagas,
           IClock clock,
           IAuthenticationService authenticationService,
		   IAnalyticsService analyticsService)
        {
			_saga = SagaHelpers.BuildSaga<CreateAccountRequested>(appStoreForSagas, async action =>
			{
                try
                {
					// Loaded first inside the try so that the catch block can also use it for its
					// alert.
					_errorTitle = Obroria.Internationalization.TranslateExtension.StringProviderService.GetString("error_dialog_title");
					// CountryCode from the action goes into the payload's Country field; every
					// other field keeps its name.
					CreateAccountPayload payload = new CreateAccountPayload()
					{
						FirstName = action.FirstName,
                        LastName = action.LastName,
						Email = action.Email,
                        Password = action.Password,
						NewsLetterOptIn = action.NewsLetterOptIn,
                        UserAgreesToTerms = action.UserAgreesToTerms,
                        AcceptedTermsId = action.AcceptedTermsId,
                        Country = action.CountryCode,
					};
					string createResult = await authenticationService.CreateAccountAsync(payload);
                    // A null or empty string counts as success; any other text is treated as an
                    // error result.
                    if (string.IsNullOrEmpty(createResult))
                    {
                        // Sends true and the first name; the social flow dispatches
                        // CreatedAccount(true) without a name.
                        appStoreForSagas.Dispatch(new CreatedAccount(true, action.FirstName));
                    }
                    else if (createResult.Equals("10-01007"))
                    {
						// Reached only when the result equals that one exact code; the localized
						// email-taken message is both the tracked error text and the alert body.
						var createAccountEmailTakenErrorMessage = Obroria.Internationalization.TranslateExtension.StringProviderService.GetString("create_account_email_taken_error_message");
						analyticsService.TrackError(new AccountAccessException(createAccountEmailTakenErrorMessage), new Dictionary<string, string> { { AnalyticsConstants.StartUp.CreateAccountPage, AnalyticsConstants.StartUp.AccountCreationError } });
                        analyticsService.TrackEvent(AnalyticsConstants.StartUp.CreateAccountPage, AnalyticsConstants.StartUp.AccountCreationError, "Error", createAccountEmailTakenErrorMessage);
                        appStoreForSagas.Dispatch(new ShowErrorAlert(_errorTitle, createAccountEmailTakenErrorMessage));
                    }
                    else
                    {
                        // Every other non-empty result lands here, with the general message
                        // tracked and shown.
                        var createAccountGeneralErrorMessage = Obroria.Internationalization.TranslateExtension.StringProviderService.GetString("create_account_general_error_message");
						analyticsService.TrackError(new AccountAccessException(createAccountGeneralErrorMessage), new Dictionary<string, string> { { AnalyticsConstants.StartUp.CreateAccountPage, AnalyticsConstants.StartUp.AccountCreationError } });
                        analyticsService.TrackEvent(AnalyticsConstants.StartUp.CreateAccountPage, AnalyticsConstants.StartUp.AccountCreationError, "Error", createAccountGeneralErrorMessage);
                        appStoreForSagas.Dispatch(new ShowErrorAlert(_errorTitle, createAccountGeneralErrorMessage));
                    }

                }
                catch (Exception ex)
                {
					// Logged as a warning with the full exception text before analytics and the
					// alert.
					StructuredLogger.Warn($"Error creating account: {ex}", SLogProductFamily.Unknown, SLogSubComponent.Unknown, SLogCode.Unknown, "", null);
					var createAccountGeneralErrorMessage = Obroria.Internationalization.TranslateExtension.StringProviderService.GetString("create_account_general_error_message");
					// Here the stack trace, not the localized message, becomes the tracked error
					// and event text; the user still sees the general message.
					analyticsService.TrackError(new AccountAccessException(ex.StackTrace), 
                                                new Dictionary<string, string> { {AnalyticsConstants.StartUp.CreateAccountPage, AnalyticsConstants.StartUp.AccountCreationError } } );
                    analyticsService.TrackEvent(AnalyticsConstants.StartUp.CreateAccountPage, AnalyticsConstants.StartUp.AccountCreationError, "Error", ex.StackTrace);
                    appStoreForSagas.Dispatch(new ShowErrorAlert(_errorTitle, createAccountGeneralErrorMessage));
                }
                finally
                {
                    // Ends the loading the form started, on every path.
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
