/*
 * Runs the password change flow whenever a ChangePassword action reaches the store through
 * SagaHelpers.BuildSaga, with the work wrapped in LoadingStarted and LoadingComplete dispatches.
 * Each run loads localized error strings and fetches the user's data to get an email. It then
 * calls the API with the current and new passwords, that email and the user id from the
 * credentials service. A missing email, a failed result or a thrown exception all lead to the same
 * ShowErrorAlert, while success dispatches ChangePasswordSuccess. The saga observable is built
 * once in the constructor and handed out by Build.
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
    public class ChangePasswordSaga
    {
        /// <summary>
        /// Static, so these are shared by every instance; they are filled at the start of each run
        /// so the catch block can show the same localized alert.
        /// </summary>
        private static string errorTitle;
        private static string errorMessage;
        
        private readonly IObservable<Unit> _saga;

        public ChangePasswordSaga(IAppStoreForSagas appStoreForSagas, IObroriaApi apiClient, ICredentialsService credentialsService, IUserService userService)
        {
            _saga = SagaHelpers.BuildSaga<ChangePassword>(appStoreForSagas, async (state, action) =>
                {
                    try
                    {
                        appStoreForSagas.Dispatch(new LoadingStarted());
                        errorTitle = StringProviderService.GetString("error_dialog_title");
                        errorMessage = StringProviderService.GetString("change_password_general_error_message");

                        var userData = await userService.UserData(false);
                        
                        // Covers both a null user data result and an empty email; returning here
                        // still runs the finally block, so LoadingComplete is still dispatched.
                        if (string.IsNullOrEmpty(userData?.Email))
                        {
                            appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle: errorTitle, errorMessage: errorMessage));
                            return;
                        }

                        var accessToken = credentialsService.GetAuthInfo().Value.AccessToken;
                        var userId = credentialsService.GetUserId().Value;
                        var result = await apiClient.ChangePassword(action.CurrentPassword, action.NewPassword, userData.Email, userId);

                        if (result.IsSuccess)
                        {
                            appStoreForSagas.Dispatch(new ChangePasswordSuccess());
                        }
                        else
                        {
                            appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle: errorTitle, errorMessage: errorMessage));
                        }
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Warn($"Change password failed: {ex}");
                        appStoreForSagas.Dispatch(new ShowErrorAlert(errorTitle: errorTitle, errorMessage: errorMessage));
                    }
                    finally
                    {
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
