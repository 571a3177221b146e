/*
 * Shows an app-update dialog for a latest-version record and acts on the user's choice. ShowModal
 * stores the record, offers one button when the update is forced or update and cancel otherwise,
 * fills the version placeholders of a localized body text and hands everything to a ModalPresenter
 * with WillComplete as its completion handler. WillComplete later reads the stored record to open
 * the store link and, for forced updates, to change what it returns to the presenter.
 */
using System;
using System.Threading.Tasks;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Ui.Modals;
using Obroria.Utils;
using StructuredLogging;
using Xamarin.Essentials;

namespace Obroria.AppUpdate
{
    public class AppUpdateView
    {
        IStringProvider _stringProvider;
        string _appVersion;
        /// <summary>
        /// Kept in a field because WillComplete runs later, after the dialog is shown, and needs
        /// the store URL and the force flag from it.
        /// </summary>
        LatestAppVersion _latestAppVersion;
        readonly IAnalyticsService _analyticsService;

        public AppUpdateView(IStringProvider stringProvider,
                             IAppVersion appVersionService,
                             IAnalyticsService analyticsService)
        {
            _stringProvider = stringProvider;
            _analyticsService = analyticsService;
            // Yields "version (build)", e.g. version 2.3.1 with build 45 gives "2.3.1 (45)"; with
            // a null service each ?. part falls back to empty, giving " ()".
            _appVersion += (appVersionService?.GetVersion() ?? string.Empty) + " (" + (appVersionService?.GetBuild().ToString() ?? string.Empty) + ")";
        }

        public async Task ShowModal(LatestAppVersion latestAppVersion)
        {
            // Assigned before the null check, so a null argument also clears the record
            // WillComplete would read.
            _latestAppVersion = latestAppVersion;
            if (latestAppVersion == null)
            {
                StructuredLogger.Debug($" {nameof(latestAppVersion)} is {latestAppVersion}");
                return;
            }

            var modalPresenter = new ModalPresenter(_stringProvider, _analyticsService);
            bool isCancel;
            if (latestAppVersion.ForceUpdate)
            {
                isCancel = false;
                StructuredLogger.Debug($"{nameof(latestAppVersion.ForceUpdate)} is {latestAppVersion.ForceUpdate}!");
            }
            else
            {
                StructuredLogger.Debug($"{nameof(latestAppVersion.ForceUpdate)} is {latestAppVersion.ForceUpdate}! But latest App is available");
                isCancel = true;
            }
            string[] buttons;
            if (isCancel)
            {
                // Order matters: index 0 is the update button that WillComplete matches, index 1
                // is cancel.
                buttons = new[] { _stringProvider.GetString("app_update_button"), _stringProvider.GetString("app_update_cancel_button") };
            }
            else
            {
                buttons = new[] { _stringProvider.GetString("app_update_button") };
            }

            var appUpdateDetailsTemplate = _stringProvider.GetString("app_update_details") ?? string.Empty;
            var appUpdateDetails = string.Empty;
            // Placeholders are filled only when a localized template exists, else the body stays
            // empty. E.g. "Have [current version], get [available version]" with 2.3.1 (45) and
            // 2.4.0 becomes "Have 2.3.1 (45), get 2.4.0".
            if (!string.IsNullOrEmpty(appUpdateDetailsTemplate))
                appUpdateDetails = appUpdateDetailsTemplate.Replace("[current version]", _appVersion ?? "")
                                                           ?.Replace("[available version]", latestAppVersion.LatestVersion ?? "");

            var modalOptions = new ModalOptions
            {
                ModalKey = "AppUpdateAvaliableModal",
                TitleToken = "app_update_dialog_header",
                BodyToken = appUpdateDetails, // [current version] and [available version] should be replaced
                OptionsTokens = buttons,
                ModalIcon = "icon_white_update",
                ShowXToClose = false,
                WillCompleteHandler = WillComplete
            };

            var shouldReset = await modalPresenter.PresentMultiOptionModal(modalOptions);
        }

        async Task<int?> WillComplete(int? arg)
        {
            switch (arg)
            {
                case 0:                                         // Update button
                    try
                    {
                        // The link is opened only when the device reports it can open it; an
                        // exception from either call shows an error modal with a single ok button
                        // and is then logged.
                        if (await Launcher.CanOpenAsync(_latestAppVersion.AppURL))
                        {
                            await Launcher.OpenAsync(_latestAppVersion.AppURL);
                        }
                    }
                    catch (Exception ex)
                    {
                        var errorModalPresenter = new ModalPresenter(_stringProvider, _analyticsService);
                        var modalOptions = new ModalOptions
                        {
                            ModalKey = "AppUpdateStoreConnectionErrorModal",
                            TitleToken = "app_update_dialog_header",
                            BodyToken = "app_update_store_connection_error",
                            OptionsTokens = new string[] { "ok_button" }
                        };
                        await errorModalPresenter.PresentMultiOptionModal(modalOptions);
                        StructuredLogger.Error($"Unable to open store for app download {ex}");
                    }
                    // Reached after both the success and the error path. A forced update returns
                    // null instead of the chosen index; otherwise the break leads to returning 0.
                    if (_latestAppVersion.ForceUpdate)
                    {
                        // ForceUpdate: close AM
                        return null;
                    }                   
                    break;
                default:                                        // if no arg given, including the Cancel button (IsCancel true)
                    return arg;                
            }

            return arg;
        }
    }
}
