using Realms; 

namespace Obroria.Persistence.RealmModels
{
    public class RealmDeviceUsage : RealmObject
    {
        /// <summary>
        /// Keyed by UsageType alone, so usage rows are not scoped per device.
        /// </summary>
        [PrimaryKey]
        public string UsageType { get; set; }

        public decimal Current { get; set; }

        public decimal Maximum { get; set; }

        public decimal Percent { get; set; }
             
        public string Units { get; set; }
    }
}
