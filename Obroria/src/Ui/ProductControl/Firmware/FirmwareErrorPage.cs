/*
 * Shows a warning dialog when the firmware integrity check fails and turns the user's choice into
 * a store action. ShowErrorModal creates a new ModalPresenter on each call. It passes
 * ContactUsHandler as the completion callback, which receives the zero-based index of the chosen
 * option.
 */
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.Pairing;
using Obroria.Ui.Modals;

namespace Obroria.Ui.ProductControl.Firmware
{
    public class FirmwareErrorPage
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IStringProvider _stringProvider;
        private readonly IAnalyticsService _analyticsService;

        public FirmwareErrorPage
        (
            IAppStoreForSagas appStoreForSagas,
            IStringProvider stringProvider,
            IAnalyticsService analyticsService
        )
        {
            _appStoreForSagas = appStoreForSagas;
            _stringProvider = stringProvider;
            _analyticsService = analyticsService;
        }

        public async Task ShowErrorModal()
        {
            var modalPresenter = new ModalPresenter(_stringProvider, _analyticsService);

            // The order of this array sets the indexes that ContactUsHandler switches on: 0 is the
            // OK button and 1 is contact consumer care. Reordering it swaps the actions that get
            // dispatched.
            var buttons = new[]
            {
                _stringProvider.GetString("pairing_help_ok_button"),
                _stringProvider.GetString("contact_consumer_care"),
            };

            await modalPresenter.PresentMultiOptionModal(new ModalOptions
            {
                ModalKey = "FWIntegrityCheckFailedModal",
                TitleToken = "fw_download_error_modal_title",
                BodyToken = "fw_integrity_check_failed_modal_body",
                OptionsTokens = buttons,
                ModalIcon = "icon_warning",
                ShowXToClose = false,
                WillCompleteHandler = ContactUsHandler,
                AlignBodyStart = false
            });
        }

        /// <summary>
        /// Any index other than 0 or 1, including null, dispatches nothing. The argument is always
        /// returned unchanged as the handler's result.
        /// </summary>
        private Task<int?> ContactUsHandler(int? arg)
        {
            switch (arg)
            {
                case 0: // OK
                    _appStoreForSagas.Dispatch(new UpdateFirmwareFailed(true));
                    break;
                case 1: // Contact Us
                    _appStoreForSagas.Dispatch(new NavigateToContactUsPage());
                    break;
            }

            return Task.FromResult(arg);
        }
    }
}
