/*
 * Finishes pairing with the cloud and a durable, with a polling delay that defaults to 3000 ms. It
 * also checks the durable connection, given a task for the case where the connection is lost.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Pairing
{
    public interface IPairingService
    {
        /// <summary>
        /// Finish pairing with AWS cloud and Durable
        /// </summary>
        Task<FinishPairingResponse> FinishPairing(SetSsidRequest networkInfo, string userId, string thingName, 
            CancellationToken cancellationToken, string robotSsid, string robotToken, int pairingCompletePollingDelayMs = 3000);
        /// <summary>
        /// lostConnectionTask is a Func, so no task runs until the implementation invokes it.
        /// </summary>
        Task<bool> CheckDurableConnectionAsync(Func<Task> lostConnectionTask);
    }
}
