/*
 * Named string constants, grouped into nested classes by screen or feature; each group usually
 * holds a page or category name plus a set of event names. Most values come from nameof, so the
 * string equals the member's own identifier: Auth.LoggedIn is "LoggedIn". Renaming such a member
 * therefore changes its string. A few members return hand-written literals that differ from their
 * names, and a few error entries are whole sentences. Members declared with => are read-only
 * properties, while those declared with = are writable public static fields. Several groups share
 * an event string, so a value alone does not show which group it came from.
 */
namespace Obroria.RobotCore
{
    /// <summary>
    /// The outer class is static, but the nested classes are ordinary classes that hold only static
    /// members, so they act purely as naming scopes and carry no per-instance state.
    /// </summary>
    public static class AnalyticsConstants
    {

        public class TestPage
        {
            /// <summary>
            /// nameof of the enclosing class gives only its simple name, "TestPage", with no
            /// namespace or outer-class prefix.
            /// </summary>
            public static string PageName => nameof(TestPage);
        }

        public class Auth
        {
            /// <summary>
            /// Unlike the PageName entries in most other groups, this group exposes a Category,
            /// "Auth"; DashReplenishment has a member of the same name, but declared as a field.
            /// </summary>
            public static string Category => nameof(Auth);

            /// <summary>
            /// Declared with = rather than =&gt;, so this is a writable static field initialized to
            /// "TermsAcceptanceStatusError"; any assignment elsewhere would change the value that
            /// every later reader gets.
            /// </summary>
            public static string TermsAcceptanceStatusError = nameof(TermsAcceptanceStatusError);
            public static string LoggedIn => nameof(LoggedIn);
            public static string LogInCanceled => nameof(LogInCanceled);
            public static string LogInError => nameof(LogInError);
            public static string LogInErrorLockedOut => nameof(LogInErrorLockedOut);
            public static string Auth0LogInPage => nameof(Auth0LogInPage);
            /// <summary>
            /// A human-readable sentence rather than an identifier. SocialLogInError,
            /// AccountInformationRetrievalError, DeleteAccountError and AccountCreationError below
            /// follow the same pattern.
            /// </summary>
            public static string Auth0LogInError => "Error occured during auth0 login process";
            public static string ObroriaLogInPage => nameof(ObroriaLogInPage);
            public static string SocialLoginPage => nameof(SocialLoginPage);
            public static string SocialLogInCanceled => nameof(SocialLogInCanceled);
            public static string SocialLogInError => "Error occured during social login process";
            public static string LoggingInProcess => nameof(LoggingInProcess);
        }

        public class SpinnerPage
        {
            public static string PageName => nameof(SpinnerPage);
            public static string OutageServiceFlagTriggered => nameof(OutageServiceFlagTriggered);
            public static string InitializationCompleted => nameof(InitializationCompleted);
            public static string InitializationPendingTermsAndConditionAcceptance => nameof(InitializationPendingTermsAndConditionAcceptance);
        }

        public class WelcomePage
        {
            public static string PageName => nameof(WelcomePage);
        }

        public class SignInModalPage
        {
            public static string PageName => nameof(SignInModalPage);
            /// <summary>
            /// Gives "ModalClosed", the same string as ManageDurablePage.ModalClosed, so the string
            /// alone does not tell the two apart.
            /// </summary>
            public static string ModalClosed => nameof(ModalClosed);
        }

        public class SignInPage
        {
            public static string PageName => nameof(SignInPage);
        }

        public class ForgotPasswordPage
        {
            /// <summary>
            /// Hand-written literal: the value is "ForgotPassword", without the "Page" suffix the
            /// class name carries, and renaming the class leaves it unchanged.
            /// </summary>
            public static string PageName => "ForgotPassword";
            /// <summary>
            /// Field whose value, "SendResetPasswordLink", differs from the member name
            /// SendResetLink, so searching for the member name will not find the emitted string.
            /// </summary>
            public static string SendResetLink = "SendResetPasswordLink";
        }

        public class ChangePasswordPage
        {
            public static string PageName => nameof(ChangePasswordPage);
            /// <summary>
            /// Inside this class, nameof(ChangePassword) resolves to this field itself, giving
            /// "ChangePassword"; it is writable, unlike the PageName property above it.
            /// </summary>
            public static string ChangePassword = nameof(ChangePassword);
        }

        public class AccountInformationPage
        {
            public static string PageName => nameof(AccountInformationPage);
            /// <summary>
            /// This group mixes a read-only PageName with two writable fields; the second field
            /// holds a sentence rather than an identifier.
            /// </summary>
            public static string UpdateAccountInfo = nameof(UpdateAccountInfo);
            public static string AccountInformationRetrievalError = "Error occured while retrieving Account Information";
        }

        public class AccountPage
        {
            public static string PageName => nameof(AccountPage);
            /// <summary>
            /// A writable field with value "DeleteAccountPageSelected"; PageName is the only
            /// property in this group.
            /// </summary>
            public static string DeleteAccountPageSelected = nameof(DeleteAccountPageSelected);
        }

        public class DeleteAccountPage
        {
            public static string PageName => nameof(DeleteAccountPage);
            /// <summary>
            /// Both event entries in this group are fields, and the error entry after them is a
            /// sentence.
            /// </summary>
            public static string DeleteAccountClicked = nameof(DeleteAccountClicked);
            public static string DeleteAccountLoggedOut = nameof(DeleteAccountLoggedOut);
            public static string DeleteAccountError = "Error occured while deleting the account";
        }

        public class EulaPage
        {
            public static string PageName => nameof(EulaPage);
            public static string TermsRetrieved => nameof(TermsRetrieved);
            public static string PrivacyPolicyRetrieved => nameof(PrivacyPolicyRetrieved);
        }

        public class PrivacyPolicyAndTerms
        {
            public static string PageName => nameof(PrivacyPolicyAndTerms);
            public static string PrivacyPolicyAndTermsRetrieved => nameof(PrivacyPolicyAndTermsRetrieved);
        }

        public class LandingPage
        {
            public static string PageName => nameof(LandingPage);
            /// <summary>
            /// Returns "LandingPageClosed", which reverses the word order of the member name
            /// CloseLandingPage.
            /// </summary>
            public static string CloseLandingPage => "LandingPageClosed";
            /// <summary>
            /// These three dialog entries are writable fields, unlike the PageName and
            /// CloseLandingPage properties above them.
            /// </summary>
            public static string UnrecognizedShadowDialogShown = nameof(UnrecognizedShadowDialogShown);
            public static string UnrecognizedShadowDialogContactUsSelected = nameof(UnrecognizedShadowDialogContactUsSelected);
            public static string UnrecognizedShadowDialogClosed = nameof(UnrecognizedShadowDialogClosed);
        }

        public class HamburgerMenu
        {
            public static string PageName => nameof(HamburgerMenu);
            /// <summary>
            /// Literal "AddAProductSelected" adds the Selected suffix that the member name lacks,
            /// matching the other entries in this menu.
            /// </summary>
            public static string AddAProduct => "AddAProductSelected";
            /// <summary>
            /// Gives "ProductSelected", the same string as
            /// SupportProductSelectionPage.ProductSelected.
            /// </summary>
            public static string ProductSelected => nameof(ProductSelected);
            public static string HomeSelected => nameof(HomeSelected);
            public static string AccountSelected => nameof(AccountSelected);
            public static string SupportSelected => nameof(SupportSelected);
            public static string ShopSelected => nameof(ShopSelected);
        }

        public class ProductControlBar
        {
            /// <summary>
            /// This group identifies itself with Name instead of PageName; the value is
            /// "ProductControlBar".
            /// </summary>
            public static string Name => nameof(ProductControlBar);
            public static string RobotControlCommand => nameof(RobotControlCommand);
            public static string StartedCleaningSession => nameof(StartedCleaningSession);
            public static string PausedCleaningSession => nameof(PausedCleaningSession);
        }

        public class ProductControlPage
        {
            public static string PageName => nameof(ProductControlPage);
            public static string ProductControlScheduleView => nameof(ProductControlScheduleView);
            public static string ProductControlMaintenanceView => nameof(ProductControlMaintenanceView);
            public static string ResetFilterCommand => nameof(ResetFilterCommand);
            public static string ManageDurableSelected => nameof(ManageDurableSelected);
            public static string StopButtonModalShow => nameof(StopButtonModalShow);
            public static string StopButtonModalClose => nameof(StopButtonModalClose);
            public static string FixConflictAlertClosed => nameof(FixConflictAlertClosed);
            public static string CloseProductControlPage => nameof(CloseProductControlPage);
            public static string FilterInfoModalClose => nameof(FilterInfoModalClose);
        }

        /// <summary>
        /// Has no PageName member; its screen entries, such as AirSchedulePage and
        /// EditMapSchedulePage, sit alongside the event names as ordinary members.
        /// </summary>
        public class ProductControl
        {
            public static string DurableSettingsPage => nameof(EditSchedulePage);
            public static string EditSchedulePage => nameof(EditSchedulePage);
            public static string AirSchedulePage => nameof(AirSchedulePage);
            public static string AirEditSchedulePage => nameof(AirEditSchedulePage);
            public static string AirSchedulePageConflict => nameof(AirSchedulePageConflict);
            public static string AirScheduleVisited => nameof(AirScheduleVisited);
            public static string DeleteScheduleAlert => nameof(EditSchedulePage);
            /// <summary>
            /// From here on, each entry's string is its own member name, for example
            /// "CleaningOptionsApplied".
            /// </summary>
            public static string CleaningOptionsAlertClosed => nameof(CleaningOptionsAlertClosed);
            public static string CleaningOptionsApplied => nameof(CleaningOptionsApplied);
            public static string ScheduleSaved => nameof(ScheduleSaved);
            public static string AirScheduleSaved => nameof(AirScheduleSaved);
            public static string MapScheduleSaved => nameof(MapScheduleSaved);
            public static string ShowDeleteScheduleAlert => nameof(ShowDeleteScheduleAlert);
            public static string ShowCleanOptions => nameof(ShowCleanOptions);
            public static string ShowDurableSettings => nameof(ShowDurableSettings);
            public static string DeleteScheduleAlertCanceled => nameof(DeleteScheduleAlertCanceled);
            public static string DeleteScheduleAlertConfirmed => nameof(DeleteScheduleAlertConfirmed);
            public static string DeleteAirScheduleAlertConfirmed => nameof(DeleteAirScheduleAlertConfirmed);
            public static string DurableSettingsClosed => nameof(DurableSettingsClosed);
            public static string DurableSettingsApplied => nameof(DurableSettingsApplied);
            public static string ShowUserExperienceRequestModal => nameof(ShowUserExperienceRequestModal);
            public static string CloseUserExperienceRequestModal => nameof(CloseUserExperienceRequestModal);
            public static string ShowDurableMaintenance => nameof(ShowDurableMaintenance);
            public static string EditMapSchedulePage => nameof(EditMapSchedulePage);
        }

        public class ConsumableResetPage
        {
            public static string PageName => nameof(ConsumableResetPage);
            /// <summary>
            /// ShowResetModal and CloseResetModal give the same strings as the identically named
            /// fields in ProductControlCrosswave and ProductControlMultisurface.
            /// </summary>
            public static string ShowResetModal => nameof(ShowResetModal);
            public static string CloseResetModal => nameof(CloseResetModal);
        }

        public class ConsumableInformationPage
        {
            public static string PageName => nameof(ConsumableInformationPage);
            public static string ShowConsumableInformationModal => nameof(ShowConsumableInformationModal);
            public static string CloseConsumableInformationModal => nameof(CloseConsumableInformationModal);
        }

        /// <summary>
        /// This group and ProductControlMultisurface declare the same seven field names, so each
        /// value here equals its counterpart there. nameof resolves to the member in the enclosing
        /// class, giving, for example, "ShowCleanCycle".
        /// </summary>
        public class ProductControlCrosswave
        {
            /// <summary>
            /// All seven entries are writable fields, not properties.
            /// </summary>
            public static string ShowMaintenanceInformation = nameof(ShowMaintenanceInformation);
            public static string ShowMaintenanceTypeInformation = nameof(ShowMaintenanceTypeInformation);
            public static string CloseMaintenanceTypeInformation = nameof(CloseMaintenanceTypeInformation);
            public static string ShowCleanCycle = nameof(ShowCleanCycle);
            public static string ShowFloorTypes = nameof(ShowFloorTypes);
            public static string ShowResetModal = nameof(ShowResetModal);
            public static string CloseResetModal = nameof(CloseResetModal);
        }

        public class ProductControlMultisurface
        {
            /// <summary>
            /// Same names and values as ProductControlCrosswave; renaming a member in only one of
            /// the two groups makes their strings diverge.
            /// </summary>
            public static string ShowMaintenanceInformation = nameof(ShowMaintenanceInformation);
            public static string ShowMaintenanceTypeInformation = nameof(ShowMaintenanceTypeInformation);
            public static string CloseMaintenanceTypeInformation = nameof(CloseMaintenanceTypeInformation);
            public static string ShowCleanCycle = nameof(ShowCleanCycle);
            public static string ShowFloorTypes = nameof(ShowFloorTypes);
            public static string ShowResetModal = nameof(ShowResetModal);
            public static string CloseResetModal = nameof(CloseResetModal);
        }

        public class ManageDurablePage
        {
            public static string PageName => nameof(ManageDurablePage);
            /// <summary>
            /// Gives "ModalClosed", the same string as SignInModalPage.ModalClosed.
            /// </summary>
            public static string ModalClosed => nameof(ModalClosed);
            public static string SetUpDashReplenishmentSelected => nameof(SetUpDashReplenishmentSelected);
            public static string ManageDashReplenishmentSelected => nameof(ManageDashReplenishmentSelected);
            public static string HelpAndSupportSelected => nameof(HelpAndSupportSelected);
            public static string FirmwareSelected => nameof(FirmwareSelected);
            public static string WarrantySelected => nameof(WarrantySelected);
            public static string FactoryResetSelected => nameof(FactoryResetSelected);
            /// <summary>
            /// Each Selected entry here gives its member name, so "ReplenishmentManagementSelected"
            /// differs from the page name ReplenishmentManagementPage defined just below.
            /// </summary>
            public static string ReplenishmentManagementSelected => nameof(ReplenishmentManagementSelected);
        }

        public class ReplenishmentManagementPage
        {
            public static string PageName => nameof(ReplenishmentManagementPage);
            public static string AutoReplenishmentEnrollmentSelected => nameof(AutoReplenishmentEnrollmentSelected);
            /// <summary>
            /// "AutoReplenishmentManagementSelected" also appears, with the same value, in
            /// MultisurfaceMaintenancePage and MappingMaintenancePage.
            /// </summary>
            public static string AutoReplenishmentManagementSelected => nameof(AutoReplenishmentManagementSelected);
        }

        public class MultisurfaceMaintenancePage
        {
            public static string PageName => nameof(MultisurfaceMaintenancePage);
            /// <summary>
            /// This entry and the one after it match the two identically named members of
            /// MappingMaintenancePage exactly.
            /// </summary>
            public static string AutoReplenishmentLearnMoreSelected => nameof(AutoReplenishmentLearnMoreSelected);
            public static string AutoReplenishmentManagementSelected => nameof(AutoReplenishmentManagementSelected);
        }
        
        public class MappingMaintenancePage
        {
            public static string PageName => nameof(MappingMaintenancePage);
            public static string AutoReplenishmentLearnMoreSelected => nameof(AutoReplenishmentLearnMoreSelected);
            public static string AutoReplenishmentManagementSelected => nameof(AutoReplenishmentManagementSelected);
            /// <summary>
            /// Literal "OpenedMappingMaintenancePage" puts the verb first, unlike the member name
            /// MaintenanceOpened.
            /// </summary>
            public static string MaintenanceOpened => "OpenedMappingMaintenancePage";
        }

        public class Mapping
        {
            /// <summary>
            /// The page is recorded under the literal "MappingTargetedCleanPage", not under the
            /// class name Mapping.
            /// </summary>
            public static string PageName => "MappingTargetedCleanPage";
            public static string DuplicateTemporaryZonesFound => nameof(DuplicateTemporaryZonesFound);
            public static string MappingProductControlPage => nameof(MappingProductControlPage);
            public static string MapControlResponseTimeout => nameof(MapControlResponseTimeout);
            public static string MapWithoutZones => nameof(MapWithoutZones);
            /// <summary>
            /// Literal that adds the Page suffix: "MappingTutorialPage".
            /// </summary>
            public static string MappingTutorial => "MappingTutorialPage";
        }

        /// <summary>
        /// Holds event names only, with no page name; each entry's string is its member name, such
        /// as "X7FullShadowTranslatorFail".
        /// </summary>
        public class Mqtt
        {
            public static string RobotFullShadowTranslatorFail => nameof(RobotFullShadowTranslatorFail);
            public static string AirCareFullShadowTranslatorFail => nameof(AirCareFullShadowTranslatorFail);
            public static string CW3FullShadowTranslatorFail => nameof(CW3FullShadowTranslatorFail);
            public static string X7FullShadowTranslatorFail => nameof(X7FullShadowTranslatorFail);
            public static string Shadow => nameof(Shadow);
        }

        public class DashReplenishment
        {
            /// <summary>
            /// Every member of this group, including Category, is a writable static field rather
            /// than a property.
            /// </summary>
            public static string Category = nameof(DashReplenishment);
            public static string GetStartedSelected = nameof(GetStartedSelected);
            public static string Connected = nameof(Connected);
            public static string SkipSelected = nameof(SkipSelected);
            public static string NextSelected = nameof(NextSelected);
            public static string CancelSelected = nameof(CancelSelected);
            public static string Deregistered = nameof(Deregistered);
            public static string ManageSettingsSelected = nameof(ManageSettingsSelected);

        }

        public class SupportProductSelectionPage
        {
            public static string PageName => nameof(SupportProductSelectionPage);
            /// <summary>
            /// Same string as SupportProductSelectedPage.ContactUsSelected.
            /// </summary>
            public static string ContactUsSelected => nameof(ContactUsSelected);
            public static string ProductSelected => nameof(ProductSelected);
        }

        public class SupportProductSelectedPage
        {
            public static string PageName => nameof(SupportProductSelectedPage);
            /// <summary>
            /// "BackSelected" is declared in three groups, here, in SupportProductVideosPage and in
            /// ContactUsPage, all with the same value.
            /// </summary>
            public static string BackSelected => nameof(BackSelected);
            public static string AllVideosSelected => nameof(AllVideosSelected);
            public static string UserGuideSelected => nameof(UserGuideSelected);
            public static string ContactUsSelected => nameof(ContactUsSelected);
        }

        public class SupportProductVideosPage
        {
            public static string PageName => nameof(SupportProductVideosPage);
            public static string BackSelected => nameof(BackSelected);
        }

        public class ContactUsPage
        {
            public static string BackSelected => nameof(BackSelected);
            public static string EmailCustomerCareSelected => nameof(EmailCustomerCareSelected);
            public static string CallUsSelected => nameof(CallUsSelected);
            public static string UploadDebugLogSelected => nameof(UploadDebugLogSelected);
            /// <summary>
            /// PageName comes after the event names and is a field, so unlike most groups it can be
            /// reassigned; its value is "ContactUsPage".
            /// </summary>
            public static string PageName = nameof(ContactUsPage);
        }

        public class UploadDebugLogPage
        {
            /// <summary>
            /// Both members of this group are fields, including PageName.
            /// </summary>
            public static string PageName = nameof(UploadDebugLogPage);
            public static string DebugLogUploaded = nameof(DebugLogUploaded);
        }

        /// <summary>
        /// Has no PageName; each page or event entry returns its own name, such as
        /// "FirmwareUpdateSuccessPage".
        /// </summary>
        public class Firmware
        {
            public static string UpdatingFirmwarePage => nameof(UpdatingFirmwarePage);
            public static string FirmwareUpdateSuccessPage => nameof(FirmwareUpdateSuccessPage);
            public static string UpdateFirmwareComplete => nameof(UpdateFirmwareComplete);
        }

        public class WarrantySettings
        {
            /// <summary>
            /// The page entry is named WarrantySettingsPage rather than PageName, and gives that
            /// same string.
            /// </summary>
            public static string WarrantySettingsPage => nameof(WarrantySettingsPage);
            public static string RegisterRobotSuccessModalClosed => nameof(RegisterRobotSuccessModalClosed);
        }

        public class FactoryReset
        {
            public static string FactoryResetPage => nameof(FactoryResetPage);
        }

        public class UserGuidePage
        {
            public static string PageName => nameof(UserGuidePage);
        }

        public class UserExperience
        {
            /// <summary>
            /// Each entry gives its member name; UserExperiencePopup names the screen and the other
            /// three name actions taken in it.
            /// </summary>
            public static string UserExperiencePopup => nameof(UserExperiencePopup);
            public static string ThumbsUpClicked => nameof(ThumbsUpClicked);
            public static string ThumbsDownClicked => nameof(ThumbsDownClicked);
            public static string ThumbsDownFeedbackSubmitted => nameof(ThumbsDownFeedbackSubmitted);
        }

        /// <summary>
        /// The largest group. Its page entries end in Page, and several events are a page name plus
        /// a suffix, such as TurnOnRobotWifiPageNext or WifiPasswordPageNext.
        /// </summary>
        public class Pairing
        {
            public static string SetUpProductPage => nameof(SetUpProductPage);
            public static string R5BumperPage => nameof(R5BumperPage);
            /// <summary>
            /// Literal "PairingCarouselPage", not the member name CarouselPageName.
            /// </summary>
            public static string CarouselPageName => "PairingCarouselPage";
            public static string SkipSetupPage => nameof(SkipSetupPage);
            public static string ConnectAProductSelected => nameof(ConnectAProductSelected);
            public static string RegisterAProductSelected => nameof(RegisterAProductSelected);
            /// <summary>
            /// GetStartedWithPairingCommand, SkipPairingCommand and GetProductDetails are writable
            /// fields among otherwise read-only properties.
            /// </summary>
            public static string GetStartedWithPairingCommand = nameof(GetStartedWithPairingCommand);
            public static string SkipPairingCommand = nameof(SkipPairingCommand);
            public static string YesImSureSelected => nameof(YesImSureSelected);
            public static string OkCameraPermissionSelected => nameof(OkCameraPermissionSelected);
            public static string NoCameraPermissionSelected => nameof(NoCameraPermissionSelected);
            public static string FindProductDetailsSelectionPage => nameof(FindProductDetailsSelectionPage);
            public static string GetProductDetails = nameof(GetProductDetails);
            public static string TurnOnProductPage => nameof(TurnOnProductPage);
            public static string FindProductDetailsPage => nameof(FindProductDetailsPage);
            public static string ScanQRCodePage => nameof(ScanQRCodePage);
            public static string ScanQRModalClosed => nameof(ScanQRModalClosed);
            public static string ShowQRCodeHelpScreen => nameof(ShowQRCodeHelpScreen);
            public static string ContinueToManualEntryCommand => nameof(ContinueToManualEntryCommand);
            public static string QRCodeScanned => nameof(QRCodeScanned);
            public static string QRCodeInvalidContactUsSelected => nameof(QRCodeInvalidContactUsSelected);
            public static string CameraInitFailed => nameof(CameraInitFailed);
            public static string QRCodeManualEntryPage => nameof(QRCodeManualEntryPage);
            public static string QRCodeManualEntryNextSelected => nameof(QRCodeManualEntryNextSelected);
            public static string TurnOnRobotWifiPage => nameof(TurnOnRobotWifiPage);
            public static string TurnOnRobotWifiPageNext => nameof(TurnOnRobotWifiPageNext);
            public static string WifiPermissionPage => nameof(WifiPermissionPage);
            public static string WifiPermissionPageNext => nameof(WifiPermissionPageNext);
            public static string PairingStarted => nameof(PairingStarted);
            public static string NotWhitelisted => nameof(NotWhitelisted);
            public static string FirmwareError => nameof(FirmwareError);
            public static string APConnectionFailed => nameof(APConnectionFailed);
            public static string DurableInfoLogFailed => nameof(DurableInfoLogFailed);
            /// <summary>
            /// From here down, each property returns its own identifier, so a renamed member emits
            /// a new string.
            /// </summary>
            public static string OTAStart => nameof(OTAStart);
            public static string DeviceConnection => nameof(DeviceConnection);
            public static string DeviceConnectionCancelled => nameof(DeviceConnectionCancelled);
            public static string DeviceConnectionPage => nameof(DeviceConnectionPage);
            public static string DeviceConnectionErrorAlertView => nameof(DeviceConnectionErrorAlertView);
            public static string DeviceConnectionErrorAlertTryAgain => nameof(DeviceConnectionErrorAlertTryAgain);
            public static string DeviceConnectionErrorAlertScanQRCode => nameof(DeviceConnectionErrorAlertScanQRCode);
            public static string DeviceConnectionErrorAlertEnterManually => nameof(DeviceConnectionErrorAlertEnterManually);
            public static string DeviceConnectionErrorAlertViewClosed => nameof(DeviceConnectionErrorAlertViewClosed);
            public static string DurableConnectionLostErrorAlertTryAgain => nameof(DurableConnectionLostErrorAlertTryAgain);
            public static string RobotConnectionSuccessfulPage => nameof(RobotConnectionSuccessfulPage);
            public static string UpdatingFirmwareSuccessfulPage => nameof(UpdatingFirmwareSuccessfulPage);
            public static string DeviceInMfgMode => nameof(DeviceInMfgMode);
            public static string DeviceConnectionToPlatformErrorAlertView => nameof(DeviceConnectionToPlatformErrorAlertView);
            public static string DeviceConnectionToPlatformErrorAlertViewClosed => nameof(DeviceConnectionToPlatformErrorAlertViewClosed);
            public static string RobotConnectionSuccessfulPageNext => nameof(RobotConnectionSuccessfulPageNext);
            public static string WifiSelectNetworkPage => nameof(WifiSelectNetworkPage);
            public static string WifiNetworkSelected => nameof(WifiNetworkSelected);
            public static string OtherNetworkSelected => nameof(OtherNetworkSelected);
            public static string OpenedWhyCantIConnect => nameof(OpenedWhyCantIConnect);
            public static string WhyCantIConnectAlert => nameof(WhyCantIConnectAlert);
            public static string WhyCantIConnectAlertClosed => nameof(WhyCantIConnectAlertClosed);
            public static string WifiPasswordPage => nameof(WifiPasswordPage);
            public static string WifiPasswordPageNext => nameof(WifiPasswordPageNext);
            public static string WifiOtherNetworkPage => nameof(WifiOtherNetworkPage);
            public static string WifiOtherNetworkPageNext => nameof(WifiOtherNetworkPageNext);
            public static string CloseOtherNetworkPage => nameof(CloseOtherNetworkPage);
            public static string WifiSelectNetworkRescan => nameof(WifiSelectNetworkRescan);
            public static string WifiSelectNetworkScanException => nameof(WifiSelectNetworkScanException);
            public static string ClosePasswordPage => nameof(ClosePasswordPage);
            public static string ChangeWifiSuccessPage => nameof(ChangeWifiSuccessPage);
            public static string NetworkType => nameof(NetworkType);
            public static string FinalizingPage => nameof(FinalizingPage);
            public static string FinalizingComplete => nameof(FinalizingComplete);
            public static string FinalizingCompletePage => nameof(FinalizingCompletePage);
            public static string FinalizingCompleteNext => nameof(FinalizingCompleteNext);
            public static string FinalizingCancelled => nameof(FinalizingCancelled);
            public static string FinalizingErrorAlertClosed => nameof(FinalizingErrorAlertClosed);
            public static string FinalizingTryAgain => nameof(FinalizingTryAgain);
            public static string CancelFinalizingClosed => nameof(CancelFinalizingClosed);
            public static string FinalizingErrorAlertView => nameof(FinalizingErrorAlertView);
            public static string FinalizingPageLaunched => nameof(FinalizingPage);
            public static string NameRobotPage => nameof(NameRobotPage);
            public static string NameRobotPageNext => nameof(NameRobotPageNext);
            public static string LocalNetworkPermissionNotGranted => nameof(LocalNetworkPermissionNotGranted);
            public static string UnableToCommunicateWithRobotNetwork => nameof(UnableToCommunicateWithRobotNetwork);
            public static string NoNearbyNetworksFound => nameof(NoNearbyNetworksFound);
            public static string PairingModalError => nameof(PairingModalError);
        }

        public class StartUp
        {
            /// <summary>
            /// Inside StartUp, nameof(WelcomePage) gives "WelcomePage", the same string as
            /// WelcomePage.PageName; SignInPage below likewise matches SignInPage.PageName.
            /// </summary>
            public static string WelcomePage => nameof(WelcomePage);
            public static string WelcomePageSignInCommand => nameof(WelcomePageSignInCommand);
            public static string WelcomePageSignUpCommand => nameof(WelcomePageSignUpCommand);
            public static string SignUpModal => nameof(SignUpModal);
            public static string SignUpModalObroriaSignUpCommand => nameof(SignUpModalObroriaSignUpCommand);
            public static string SignUpModalFacebookSignUpCommand => nameof(SignUpModalFacebookSignUpCommand);
            public static string SignUpModalGoogleSignUpCommand => nameof(SignUpModalGoogleSignUpCommand);
            public static string SignInModal => nameof(SignInModal);
            public static string SignInModalObroriaSignInCommand => nameof(SignInModalObroriaSignInCommand);
            public static string SignInModalFacebookSignInCommand => nameof(SignInModalFacebookSignInCommand);
            public static string SignInModalGoogleSignInCommand => nameof(SignInModalGoogleSignInCommand);
            public static string SignInModalAppleSignInCommand => nameof(SignInModalAppleSignInCommand);
            public static string SignInPage => nameof(SignInPage);
            public static string SignInPageSuccessfulObroriaSignIn => nameof(SignInPageSuccessfulObroriaSignIn);
            public static string CreateAccountPage => nameof(CreateAccountPage);
            public static string CreateAccountPageSuccessfullyCreateObroriaAccountCommand => nameof(CreateAccountPageSuccessfullyCreateObroriaAccountCommand);
            /// <summary>
            /// A sentence rather than an identifier, unlike the rest of this group.
            /// </summary>
            public static string AccountCreationError => "Error occured while Creating Account";
            public static string TermsAndConditionsPage => nameof(TermsAndConditionsPage);
            public static string TermsAndConditionsPageTermsSubmittedCommand => nameof(TermsAndConditionsPageTermsSubmittedCommand);
            public static string TermsAndConditionsPageSuccessfullySubmittedTerms => nameof(TermsAndConditionsPageSuccessfullySubmittedTerms);
            /// <summary>
            /// The only field in this group; its value is "Auth0SignInCommand".
            /// </summary>
            public static string Auth0SignInCommand = nameof(Auth0SignInCommand);
        }

        public class DALRORELLinks
        {
            /// <summary>
            /// Entries come in pairs, an item or widget entry followed by a link entry; each string
            /// is its member name.
            /// </summary>
            public static string DALRORELConsumableWidget => nameof(DALRORELConsumableWidget);
            public static string DALRORELConsumableLink => nameof(DALRORELConsumableLink);
            public static string ShopMenuItem => nameof(ShopMenuItem);
            public static string DALRORELShopUrlLink => nameof(DALRORELShopUrlLink);
            public static string ShopConnectedDevicesLandingItem => nameof(ShopConnectedDevicesLandingItem);
            public static string DALRORELShopConnectedDevicesUrlLink => nameof(DALRORELShopConnectedDevicesUrlLink);

        }

        public class Android
        {
            /// <summary>
            /// Both entries are writable fields whose strings equal their names.
            /// </summary>
            public static string ChromeCustomBrowser = nameof(ChromeCustomBrowser);
            public static string ChromeCustomBrowserError = nameof(ChromeCustomBrowserError);
        }

        public class ProductSelection
        {
            /// <summary>
            /// ExternalRedirect is a field while ReadyCleanRedirectUrl is a property; both strings
            /// equal their member names.
            /// </summary>
            public static string ExternalRedirect = nameof(ExternalRedirect);
            public static string ReadyCleanRedirectUrl => nameof(ReadyCleanRedirectUrl);
        }
    }
}
