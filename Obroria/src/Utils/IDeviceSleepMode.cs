/*
 * Lets callers turn the phone's sleep mode off and back on.
 */
namespace Obroria.Utils
{
    public interface IDeviceSleepMode
    {
        void DisableSleepMode();
        void EnableSleepMode();
    }
}
