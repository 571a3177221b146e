namespace Obroria.Cache
{
    /// <summary>
    /// Cache Keys
    /// </summary>
    public struct CacheKeys
    {
        /// <summary>
        /// Cache key for LanguageStrings
        /// </summary>
        public const string LanguageStringsKey = "LanguageStrings";

        /// <summary>
        /// Cache key for SupportedLanguages
        /// </summary>
        public const string SupportedLanguagesKey = "SupportedLanguages";

        /// <summary>
        /// Push notification token key
        /// </summary>
        public const string PushNotificationKey = "PushNotificationToken";

        /// <summary>
        /// Cache key for FeatureFlags
        /// </summary>
        public const string FeatureFlagsKey = "FeatureFlags";

        /// <summary>
        /// Cache key for MapMatrix
        /// </summary>
        public const string MapMatrixKey = "MapMatrix";

        /// <summary>
        /// Cache key for MapScale
        /// </summary>
        public const string MapScaleKey = "MapScale";

        /// <summary>
        /// Cache key for MapRotationDegree
        /// </summary>
        public const string MapRotationDegreeKey = "MapRotationDegree";
    }
}
