using Realms; 

namespace Obroria.Persistence.RealmModels
{
    public class RealmDeviceUsage : RealmObject
    {
        /// <summary>
        /// Not a primary key: each device's UsageList holds its own rows, so two devices with the
        /// same usage type do not share one.
        /// </summary>
        public string UsageType { get; set; }

        public decimal Current { get; set; }

        public decimal Maximum { get; set; }

        public decimal Percent { get; set; }
             
        public string Units { get; set; }
    }
}
