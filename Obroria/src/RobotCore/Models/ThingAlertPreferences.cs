using System.Collections.Generic;
using Obroria.Models;
using Obroria.RobotCore.Content.Models;

namespace Obroria.RobotCore.Models
{
    /// <summary>
    /// Which of a product's alerts the user dismissed.
    /// </summary>
    public class ThingAlertPreferences : Record
    {
        public string ThingName { get; set; }
        public bool ShouldRefreshOnLaunch { get; set; }
        public Dictionary<DeviceAlertType, bool> ProductAlertPreferences { get; set; } = new Dictionary<DeviceAlertType, bool>();
    }
}
