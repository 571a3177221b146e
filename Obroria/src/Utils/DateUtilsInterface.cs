/*
 * Lets the platform report the device's time format as a string.
 */
namespace Obroria.Utils
{
    public interface DateUtilsInterface
    {
        string GetDeviceTimeFormat();
    }
}
