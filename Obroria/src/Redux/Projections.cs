/*
 * Turns the app State into the single values and small models the views read. Each field is a
 * RefFunc that takes the state by ref and either returns one State field as it is, reads Value
 * from an Option field, or builds a new Ssid, MessageBannerData or ErrorAlertData from several
 * fields. Because each projection reads one narrow slice, a view that observes it depends only on
 * that slice and not on the rest of State.
 */
using System.Collections.Generic;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui.Alerts;
using Obroria.VeldeNex;

namespace Obroria.Redux
{
    /// <summary>
    /// The views' reads of the store, for IAppStore.Observe and Project. Option fields give their
    /// value, or the type's default when None.
    /// </summary>
    public static class Projections
    {
        public static readonly RefFunc<State, bool> LoadingSpinnerVisible = (ref State state) => state.LoadingSpinnerVisible;

        public static readonly RefFunc<State, bool> IsNetworkConnected = (ref State state) => state.NetworkConnected;

        /// <summary>
        /// Value is read without checking IsSome, so a state with no model type yet reports
        /// default(ModelType), and readers can't tell that apart from a model type really set to
        /// that value.
        /// </summary>
        public static readonly RefFunc<State, ModelType> CurrentModelType = (ref State state) => state.CurrentModelType.Value;

        /// <summary>
        /// A None model number comes out as null, the default for string, so readers must handle
        /// null here.
        /// </summary>
        public static readonly RefFunc<State, string> CurrentModelNumber = (ref State state) => state.CurrentModelNumber.Value;

        public static readonly RefFunc<State, string> SupportPageTitle = (ref State state) => state.SupportPageTitle.Value;

        /// <summary>
        /// ThingNameForRobot is a plain string field, not an Option, so it comes back exactly as
        /// stored, null included.
        /// </summary>
        public static readonly RefFunc<State, string> ThingNameForRobot = (ref State state) => state.ThingNameForRobot;

        public static readonly RefFunc<State, bool> IsCarbonFilterCriticalAlertDismissed = (ref State state) => state.IsCarbonFilterCriticalAlertDismissed;

        public static readonly RefFunc<State, bool> IsFilterStatusAlertDismissed = (ref State state) => state.IsFilterStatusAlertDismissed;

        public static readonly RefFunc<State, bool> IsDirtBinStatusAlertDismissed = (ref State state) => state.IsDirtBinStatusAlertDismissed;

        public static readonly RefFunc<State, bool> UnableToRetrieveContentViewVisible = (ref State state) => state.UnableToRetrieveContentViewVisible;

        /// <summary>
        /// Returns the state's own array reference, not a copy, so a reader that changes an element
        /// changes what every other reader of that state sees.
        /// </summary>
        public static readonly RefFunc<State, string[]> TimezoneList = (ref State state) => state.TimezoneList;

        public static readonly RefFunc<State, string> TimezoneOnPhone = (ref State state) => state.TimezoneOnPhone;

        public static readonly RefFunc<State, string> SelectedVideoUrl = (ref State state) => state.SelectedVideoUrl;

        public static readonly RefFunc<State, int> ProvisioningPosition = (ref State state) => state.ProvisioningPosition;

        /// <summary>
        /// The projection's name differs from the State field it reads, PositiveExperience, so a
        /// search for one name won't find the other.
        /// </summary>
        public static readonly RefFunc<State, bool> IsPositiveExperience = (ref State state) => state.PositiveExperience;

        public static readonly RefFunc<State, string> FirmwareProgress = (ref State state) => state.FirmwareProgress;

        /// <summary>
        /// Reference-type results such as this one, NotificationPreferences and
        /// ProductHistoryResult are passed through as the state holds them, so a null field reaches
        /// the reader as null.
        /// </summary>
        public static readonly RefFunc<State, ProductRegistrationInfo> CurrentProductRegistrationInfo = (ref State state) => state.CurrentProductRegistrationInfo;

        public static readonly RefFunc<State, NotificationPreferences> NotificationPreferences = (ref State state) => state.NotificationPreferences;

        /// <summary>
        /// Named HistoryResults although it reads ProductHistoryResult; it hands back the whole
        /// result object.
        /// </summary>
        public static readonly RefFunc<State, ProductHistoryResult> HistoryResults = (ref State state) => state.ProductHistoryResult;

        /// <summary>
        /// Kept apart from HistoryResults, so a failed retrieval can be shown even while an older
        /// result is still held.
        /// </summary>
        public static readonly RefFunc<State, bool> RetrieveHistoryFailed = (ref State state) => state.RetrieveHistoryFailed;

        /// <summary>
        /// The network chosen on the Wi-Fi list, as the password page reads it.
        /// </summary>
        public static readonly RefFunc<State, Ssid> SelectedWifiNetwork = (ref State state) => new Ssid
        {
            SsidName = state.SelectedWifiSsid,
            Security = state.SelectedWifiSecurityType,
            Channel = state.SelectedWifiChannel
        };

        /// <summary>
        /// A new record for each state, so the stream emits only when a banner field changes.
        /// </summary>
        public static readonly RefFunc<State, MessageBannerData> MessageBannerData = (ref State state) => new MessageBannerData
        {
            BannerMessage = state.BannerMessage,
            MessageBannerDataType = state.MessageBannerDataType,
            BannerColor = state.MessageBannerColor,
            IsVisible = state.MessageBannerVisible
        };

        /// <summary>
        /// The video button shows only when the alert carries a video link.
        /// </summary>
        public static readonly RefFunc<State, ErrorAlertData> AlertData = (ref State state) => new ErrorAlertData
        {
            Icon = state.AlertIcon,
            Title = state.AlertTitle,
            Description = state.AlertDescription,
            VideoUrl = state.VideoUrl,
            HasVideo = !string.IsNullOrEmpty(state.VideoUrl)
        };
    }
}
