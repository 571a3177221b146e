using System.Collections.Generic;
using Obroria.RobotCore.Models;

namespace Obroria.VeldeNex
{
    /// <summary>
    /// The devices the cloud syncs for the signed-in user.
    /// </summary>
    public interface IObroriaCloudThingService
    {
        IReadOnlyList<ConnectedDevice> Things { get; }
    }
}
