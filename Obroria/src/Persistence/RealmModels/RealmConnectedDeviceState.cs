/*
 * Stored device state, with power, brightness and fan level all held as strings.
 */
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmConnectedDeviceState : RealmObject
    {
        public string PoweredOnState { get; set; }

        public string DisplayBrightness { get; set; }

        public string FanPowerLevel { get; set; }   
    }
}
