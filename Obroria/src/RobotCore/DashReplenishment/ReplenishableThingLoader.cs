using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.DashReplenishment
{
    /// <summary>
    /// Loads the user's Dash Replenishment registrations from the cloud into a repository.
    /// </summary>
    public class ReplenishableThingLoader : IReplenishableThingLoader
    {
        private readonly IObroriaApi _obroriaApi;

        public ReplenishableThingLoader(IObroriaApi obroriaApi)
        {
            _obroriaApi = obroriaApi;
        }

        public Task LoadReplenishableThings(IReplenishableThingRepository replenishableThingRepository)
            => replenishableThingRepository.LoadingReplenishableThings(FetchReplenishableThings());

        private async Task<Dictionary<string, ReplenishableThingResponse>> FetchReplenishableThings()
        {
            // A failed call gives null, which leaves the repository as it is.
            var response = await _obroriaApi.GetReplenishableThings();
            return response?.Things?
                .Where(thing => !string.IsNullOrEmpty(thing.ThingId))
                .GroupBy(thing => thing.ThingId)
                .ToDictionary(group => group.Key, group => group.Last());
        }
    }
}
