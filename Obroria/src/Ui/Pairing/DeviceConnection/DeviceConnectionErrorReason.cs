namespace Obroria.Ui.Pairing.DeviceConnection
{
    /// <summary>
    /// Why connecting to a product during pairing failed.
    /// </summary>
    public enum DeviceConnectionErrorReason
    {
        Unknown,
        GetTokenFailed,
        FirmwareRetrievalFailed,
        FirmwareChecksumFailed,
        InvalidProductSsid,
        LocalNetworkAccessFailed,
        ProductFailedToSetSsid,
        ProductFailedToConnectToCloud
    }
}
