namespace Obroria.Models
{
    /// <summary>
    /// Unsupported network security types.
    /// </summary>
    public enum UnsupportedNetworkSecurityTypes
    {
        /// <summary>
        /// WEP with pre-shared key
        /// </summary>
        WEP_PSK,

        /// <summary>
        /// Unsupported
        /// </summary>
        UNKNOWN
    }
}
