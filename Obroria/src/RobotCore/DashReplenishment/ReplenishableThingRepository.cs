/*
 * Keeps one ReplenishableThing per product id and updates it in place from cloud responses, so
 * objects already handed out see the changes. Each load replaces the stored load task, and
 * GetReplenishableThing waits on that task before answering. A thing that is missing is created on
 * demand, taking the model number of the connected device with the same ThingName.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using StructuredLogging;

namespace Obroria.RobotCore.DashReplenishment
{
    /// <summary>
    /// One ReplenishableThing per product, kept up to date with the registrations the cloud reports,
    /// so that every view holding one sees the changes.
    /// </summary>
    public class ReplenishableThingRepository : IReplenishableThingRepository
    {
        private readonly ConcurrentDictionary<string, ReplenishableThing> _things = new ConcurrentDictionary<string, ReplenishableThing>();
        private IEnumerable<ConnectedDevice> _connectedDevices = Enumerable.Empty<ConnectedDevice>();
        /// <summary>
        /// The latest load; it starts completed, so lookups made before any load answer at once.
        /// </summary>
        private Task _loading = Task.CompletedTask;

        public IEnumerable<ConnectedDevice> ConnectedDevices
        {
            set => _connectedDevices = value ?? Enumerable.Empty<ConnectedDevice>();
        }

        public bool AlexaEnabled { get; set; }

        public Task LoadingReplenishableThings(Task<Dictionary<string, ReplenishableThingResponse>> replenishableThingsTask)
        {
            _loading = Load(replenishableThingsTask);
            return _loading;
        }

        private async Task Load(Task<Dictionary<string, ReplenishableThingResponse>> replenishableThingsTask)
        {
            Dictionary<string, ReplenishableThingResponse> responses;
            try
            {
                responses = await replenishableThingsTask;
            }
            catch (Exception ex)
            {
                // A failed fetch is only logged, so awaiting the load does not fail for it and the
                // current things stay as they are.
                StructuredLogger.Warn($"Replenishable things could not be loaded: {ex.Message}");
                return;
            }

            if (responses == null)
                return;
            // Things the cloud no longer lists lose their registration but stay in the dictionary,
            // so any view holding one keeps the same object.
            foreach (var thing in _things.Values)
            {
                if (!responses.ContainsKey(thing.ThingId))
                    thing.Clear();
            }

            foreach (var response in responses.Values)
                AddReplenishableThingResponse(response);
        }

        public async Task LoadingAlexaSkillStatus(Task<AlexaSkillStatusResult> alexaSkillTask)
        {
            var status = await alexaSkillTask;
            // A null status counts as disabled. A faulted task, unlike in Load, is not caught here
            // and reaches the caller.
            AlexaEnabled = status?.SkillHasBeenActivated ?? false;
        }

        public async Task<ReplenishableThing> GetReplenishableThing(string thingId)
        {
            // Reads the load task at call time, so a load started later is not waited for.
            await _loading;
            return Thing(thingId);
        }

        public void AddReplenishableThingResponse(ReplenishableThingResponse replenishableThing)
        {
            if (string.IsNullOrEmpty(replenishableThing?.ThingId))
                return;
            Thing(replenishableThing.ThingId).Update(replenishableThing);
        }

        /// <summary>
        /// A null id is stored under the empty string, as ConcurrentDictionary rejects null keys.
        /// The model number stays null when no connected device has that ThingName.
        /// </summary>
        private ReplenishableThing Thing(string thingId)
            => _things.GetOrAdd(thingId ?? string.Empty, id =>
                new ReplenishableThing(id, _connectedDevices.FirstOrDefault(d => d.ThingName == id)?.BaseModelNumber));
    }
}
