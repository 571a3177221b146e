using System;

namespace Obroria.VeldeNex
{
    /// <summary>
    /// Remembers the device the user selected last, across launches.
    /// </summary>
    public interface ISelectedDeviceService
    {
        /// <summary>
        /// Null when no device has been selected yet.
        /// </summary>
        Guid? GetLastSelectedDevice();
    }
}
