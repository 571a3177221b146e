/*
 * A Record of service statuses for five parts: brush, right wheel, left wheel, filter and vacuum.
 */
using Obroria.Models;

namespace Obroria.RobotCore.Models
{
    public class DeviceServiceRecord : Record
    {
        public ServiceStatusType BrushStatus { get; set; }
        public ServiceStatusType WheelRightStatus { get; set; }
        public ServiceStatusType WheelLeftStatus { get; set; }
        public ServiceStatusType FilterStatus { get; set; }
        public ServiceStatusType VacStatus { get; set; }
    }
}
