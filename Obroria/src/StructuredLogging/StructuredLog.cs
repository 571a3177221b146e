/*
 * Defines the vocabulary of structured log entries. It holds the short property names under which
 * StructuredLogger stores each field, and the numeric enums for source, product family,
 * subcomponent and event code. It also holds the bit widths used to pack those four numbers into a
 * binary key string. The enums are written out as integers, and the widths fix where each field
 * sits in the key, so changing either changes how existing entries are read.
 */
namespace StructuredLogging
{
    public static class StructuredLog
    {
        /// <summary>
        /// Property names are kept short because they appear in every event. The logger writes Id,
        /// Severity, Source, ProductFamily, Subcomponent, Code, Key, TimeStamp and Message on each
        /// call, and EventId, UIMessage and Payload only when the caller supplies them.
        /// </summary>
        public static readonly string Id = "id";
        public static readonly string EventId = "evtid";
        public static readonly string Severity = "sev";
        public static readonly string Source = "src";
        public static readonly string ProductFamily = "p";
        public static readonly string Subcomponent = "c";
        public static readonly string Code = "code";
        public static readonly string Key = "key";
        public static readonly string TimeStamp = "at";
        public static readonly string Message = "msg";
        public static readonly string UIMessage = "ui";
        public static readonly string Payload = "payload";

        /// <summary>
        /// Each value is cast to int for the code property and for the last 20 characters of the
        /// key, so a member's number must stay stable and must fit in CodeBits (at most 1048575).
        /// </summary>
        public enum SLogCode
        {
            Unknown = 0,
            UiEvent = 1,
            IOEvent = 2,
            ServiceEvent = 3,
            SagaEvent = 4,
            PushNotificationEvent = 5,
            AppcenterEvent = 6,
            DurableHttpEvent = 7,
            DurableMqttEvent = 8,
            PlatformHttpEvent = 9
        }

        /// <summary>
        /// StructuredLogger writes Mobile (2) as the source on every call, and callers have no
        /// parameter to choose another member.
        /// </summary>
        public enum SLogSource
        {
            Unknown = 0,
            Product = 1,
            Mobile = 2,
            Platform = 3,
            Obroria = 4

        }

        /// <summary>
        /// The member's int value fills the product family property and the 16-character slice of
        /// the key that follows the source, so values must stay below 65536.
        /// </summary>
        public enum SLogProductFamily
        {
            Unknown = 0,
            ObroriaiOS = 1,
            ObroriaDroid = 2,
            ObroriaCore = 3,
            PfUnknown = 4
        }

        /// <summary>
        /// Number 37 is unassigned. The int value lands in the log properties and in the key, so
        /// members keep their numbers and are not renumbered. Every value must stay below 4096 to
        /// fit SubcomponentBits.
        /// </summary>
        public enum SLogSubComponent
        {
            Unknown = 0,
            WelcomePage = 1,
            SignInPage = 2,
            CreateAccountPage = 3,
            LandingPage = 4,
            NotificationCenter = 5,
            SetUpProductPage = 6,
            SkipSetupPage = 7,
            FindProductDetailsPage = 8,
            FindProductDetailsSelectionPage = 9,
            ScanQRCodePage = 10,
            QRCodeManualEntryPage = 11,
            TurnOnRobotWifiInstructionView = 12,
            ConnectingToRobotLoadingView = 13,
            ConnectionSuccessfulView = 14,
            WifiSelectNetworkView = 15,
            WifiOtherNetworkPage = 16,
            WifiPasswordPage = 17,
            FinalizingSetupView = 18,
            FinalizingCompleteView = 19,
            NameRobotView = 20,
            FirmwareUpdateSuccessView = 21,
            WiFiChangedSuccessView = 22,
            ProductRegisteredPage = 23,
            RegisterProductPage = 24,
            SupportPage = 25,
            SupportProductSelectedPage = 26,
            SupportProductVideosPage = 27,
            ContactUsPage = 28,
            UploadDebugLogPage = 29,
            DebugLogUploadedView = 30,
            EmailConsumerCarePage = 31,
            UserGuidePage = 32,
            AccountPage = 33,
            AccountInformationPage = 34,
            AccountPreferencesPage = 35,
            NotificationPreferencesPage = 36,
            ChangePasswordPage = 38,
            PrivacyPolicyPage = 39,
            ProductControlPage = 40,
            ProductControlMaintenancePage = 41,
            ProductControlHistoryPage = 42,
            ProductControlSchedulePage = 43,
            ManageDurableSettingsPage = 44,
            LoginWithAmazonPage = 45,
            ManageDashReplenishmentPage = 46,
            DashReplenishmentTeaserPage = 47,
            DashReplenishmentSuccessPage = 48,
            ManageDashReplenishmentSettingsPage = 49,
            WifiSettingsPage = 50,
            SharedUsersPage = 51,
            FirmwareUpdatePage = 52,
            WarrantySettingsPage = 53,
            RemoveRobotPage = 54,
            FactoryResetPage = 55,
            MobApp = 56
        }

        /// <summary>
        /// These are the binary widths of the four key fields, in key order, and they sum to 52
        /// characters. A value pads to its fixed width only up to 15 for source, 65535 for product
        /// family, 4095 for subcomponent and 1048575 for code.
        /// </summary>
        public static readonly int SourceBits = 4;
        public static readonly int ProductFamilyBits = 16;
        public static readonly int SubcomponentBits = 12;
        public static readonly int CodeBits = 20;
    }
}
