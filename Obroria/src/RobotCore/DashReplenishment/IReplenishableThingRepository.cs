/*
 * Holds replenishable things and Alexa status for connected devices; ConnectedDevices is
 * write-only here, and things are fetched by thingId.
 */
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Obroria.RobotCore.DashReplenishment
{
    public interface IReplenishableThingRepository
    {
        IEnumerable<ConnectedDevice> ConnectedDevices { set; }

        /// <summary>
        /// Both Loading methods take the pending Task itself, so a caller can hand over a request
        /// that is still in flight.
        /// </summary>
        Task LoadingReplenishableThings(Task<Dictionary<string, ReplenishableThingResponse>> replenishableThingsTask);
        Task LoadingAlexaSkillStatus(Task<AlexaSkillStatusResult> alexaSkillTask);
        Task<ReplenishableThing> GetReplenishableThing(string thingId);
        void AddReplenishableThingResponse(ReplenishableThingResponse replenishableThing);
        bool AlexaEnabled { get; set; }
    }
}
