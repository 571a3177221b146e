/*
 * Stored device command: power as a bool, brightness and fan level as strings.
 */
using Realms;

namespace Obroria.Persistence.RealmModels
{
    public class RealmConnectedDeviceCommand : RealmObject
    { 
        public bool PoweredOnState { get; set; }

        public string DisplayBrightness { get; set; }

        public string FanPowerLevel { get; set; }   
    }
}
