/*
 * Lists time zones, gives the phone's zone, and formats times for the device.
 */
using System;

namespace Obroria.Utils
{
    public interface ITimezoneService
    {
        string[] GetTimezoneList();
        string GetTimezoneOfPhone();
        string ConvertToDeviceTimeFormat(DateTime inputDateTime);
    }
}
