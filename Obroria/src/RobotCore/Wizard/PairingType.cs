namespace Obroria.RobotCore.Wizard
{
    /// <summary>
    /// Why the durable wizard runs: pairing a new product, updating its firmware, or changing its
    /// Wi-Fi network.
    /// </summary>
    public enum PairingType
    {
        Unknown,
        Pairing,
        FirmwareUpdate,
        WiFiUpdate
    }
}
