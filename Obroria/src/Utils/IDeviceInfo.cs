/*
 * Declares the phone facts the app reads: OS, OS version, app version and build, phone model, plus
 * the GetApIpAddress and HasValidRobotIp checks.
 */
namespace Obroria.Utils
{
    public interface IDeviceInfo
    {
        string Os { get; }
        string OsVersion { get; }
        string AppVersion { get; }
        string AppBuild { get; }
        string PhoneModel { get; }
        string GetApIpAddress();
        bool HasValidRobotIp();
    }
}
