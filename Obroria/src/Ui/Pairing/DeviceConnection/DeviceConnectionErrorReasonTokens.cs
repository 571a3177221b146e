/*
 * Turns a DeviceConnectionErrorReason into the middle part of the string-resource keys that the
 * error alert view model looks up.
 */
namespace Obroria.Ui.Pairing.DeviceConnection
{
    public static class DeviceConnectionErrorReasonTokens
    {
        /// <summary>
        /// Each non-empty piece ends with an underscore so the caller can append "title", "body" or
        /// "reasonN" directly; FirmwareChecksumFailed gives
        /// "device_connection_error_firmware_checksum_failed_body".
        /// </summary>
        public static string ToTokenPiece(this DeviceConnectionErrorReason reason)
        {
            switch (reason)
            {
                case DeviceConnectionErrorReason.GetTokenFailed:
                    return "get_token_";
                case DeviceConnectionErrorReason.FirmwareRetrievalFailed:
                    return "firmware_failed_";
                case DeviceConnectionErrorReason.InvalidProductSsid:
                    return "invalid_product_ssid_";
                case DeviceConnectionErrorReason.ProductFailedToSetSsid:
                    return "product_failed_to_set_ssid_";
                case DeviceConnectionErrorReason.ProductFailedToConnectToCloud:
                    return "product_failed_to_connect_to_cloud_";
                case DeviceConnectionErrorReason.FirmwareChecksumFailed:
                    return "firmware_checksum_failed_";
                // Any reason not listed yields an empty piece rather than an exception, so its
                // keys collapse to the shared "device_connection_error_" prefix plus suffix.
                default:
                    return string.Empty;
            }
        }
    }
}
