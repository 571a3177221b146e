namespace Obroria.Persistence
{
    /// <summary>
    /// Cache Keys
    /// </summary>
    public struct CacheServiceKeys
    {
        /// <summary>
        /// User Data cache Key
        /// </summary>
        public const string UserDataCacheKey = "UserDataCacheKey";

        /// <summary>
        /// Contact Profile cache Key
        /// </summary>
        public const string ContactProfileCacheKey = "ContactProfileCacheKey";

        /// <summary>
        /// Pairing products cache Key
        /// </summary>
        public const string PairingProductsKey = "PairingProductsCacheKey";

        /// <summary>
        /// Cache key for UserExperiencePopupData
        /// </summary>
        public const string UserExperiencePopupCacheKey = "UserExperiencePopupCacheKey";
       
    }
}
