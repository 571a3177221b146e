/*
 * Handles SendPasswordResetLink actions via SagaHelpers.BuildSaga: it marks loading as started,
 * loads localized error strings, and asks the API to send a reset link to the email carried by the
 * action. A successful result dispatches SendPasswordResetSuccess, while a failed result or a
 * thrown exception dispatches ShowErrorAlert, and exceptions are also logged as warnings.
 * LoadingComplete is dispatched in finally, so the loading state is closed whichever way the run
 * ends.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Redux.Actions.Users;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Auth;
using StructuredLogging;
using static Obroria.Internationalization.TranslateExtension;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;

namespace Obroria.RobotCore.User
{
    public class ForgotPasswordSaga
    {
        /// <summary>
        /// Static fields shared across instances, refreshed on each run before the API call so the
        /// catch block has text to show.
        /// </summary>
        private static string errorTitle;
        private static string errorMessage;
        
        private readonly IObservable<Unit> _saga;

        public ForgotPasswordSaga(IAppStoreForSagas appStoreForSagas, IObroriaApi apiClient, ICredentialsService credentialsService)
        {
            _saga = SagaHelpers.BuildSaga<SendPasswordResetLink>(appStoreForSagas, async action =>
                {
                    try
                    {
                        appStoreForSagas.Dispatch(new LoadingStarted());
                        errorTitle = StringProviderService.GetString("error_dialog_title");
                        errorMessage = StringProviderService.GetString("forgot_password_general_error_message");
                        var result = await apiClient.SendPasswordResetLink(action.Email);

                        if (result.IsSuccess)
                        {
                            appStoreForSagas.Dispatch(new SendPasswordResetSuccess());
                        }
                        else
                        {
                            appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle: errorTitle, errorMessage: errorMessage));
                        }
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Warn($"Password reset failed: {ex}");
                        appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle: errorTitle, errorMessage: errorMessage));
                    }
                    finally
                    {
                        appStoreForSagas.Dispatch(new LoadingComplete());
                    }
                });
        }

        /// <summary>
        /// Returns the single observable created in the constructor; calling it again does not
        /// build a new saga.
        /// </summary>
        public IObservable<Unit> Build()
        {
            return _saga;
        }
    }
}
