/*
 * Plain data holder with public mutable fields for a status, firmware-download flag and strings,
 * and no logic.
 */
namespace Obroria.RobotCore.Pairing
{
    public class DurableWifiConnectionResult
    {
        public Status status;
        public bool firmwareDownloadSuccess;
        public string thingName;
        public string token;
        public string modelNumber;

    }
}
