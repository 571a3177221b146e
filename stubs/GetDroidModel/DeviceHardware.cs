// Stand-in for GetDroidModel: the device's model name as Build gives it.
namespace GetDroidModel
{
    public static class DeviceHardware
    {
        public static string GetModel() => Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
    }
}
