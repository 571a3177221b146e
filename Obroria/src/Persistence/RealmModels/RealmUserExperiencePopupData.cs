using System;
using Realms;

namespace Obroria.Persistence.RealmModels
{
    /// <summary>
    /// This saved data is used to remember the "creation" date of the first paired Obroria Robot Device in our app (per Account). We use this to determine whether to show the user
    /// a "User Experience Popup" when opening/starting the app.
    /// </summary>
    public class RealmUserExperiencePopupData : RealmObject
    {
        /// <summary>
        /// This key is here as a placeholder, since each Realm object must specify a key (since we aren't storing anything to the server or in a database).
        /// </summary>
        private string _key = "UserExperiencePopupCacheKey";
        /// <summary>
        /// This gets or sets the key.
        /// </summary>
        [PrimaryKey, Realms.Preserve]
        public string Key
        {
            get => _key;
            // Every instance starts with the same fixed key, so a realm holds at most one of these
            // records. The private setter keeps callers from giving a record another key.
            private set => _key = value;
        }

        /// <summary>
        /// Stays null until a pair date has been stored.
        /// </summary>
        private DateTimeOffset? _earliestDevicePairDate;
        /// <summary>
        /// This gets/sets the earliest date of when a Robot Device was paired to the user's Obroria Account.
        /// </summary>
        [Realms.Preserve]
        public DateTimeOffset? EarliestDevicePairDate { get => _earliestDevicePairDate; set => _earliestDevicePairDate = value; }

        /// <summary>
        /// Stays null until the popup has been recorded as shown.
        /// </summary>
        private DateTimeOffset? _popupLastAppearedDate;
        /// <summary>
        /// This gets/sets the date of the last time we've shown the "User Experience Popup".
        /// </summary>
        [Realms.Preserve]
        public DateTimeOffset? PopupLastAppearedDate { get => _popupLastAppearedDate; set => _popupLastAppearedDate = value; }

        /// <summary>
        /// This is the constructor needed for the Realm Database to store/persist the object to the phone's database.
        /// </summary>
        [Realms.Preserve]
        public RealmUserExperiencePopupData() { }
    }
}
