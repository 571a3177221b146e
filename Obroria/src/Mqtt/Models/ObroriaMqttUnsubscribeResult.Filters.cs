using System.Collections.Generic;

namespace Obroria.Mqtt.Models
{
    /// <summary>
    /// Result of an unsubscribe attempt.
    /// </summary>
    public partial class ObroriaMqttUnsubscribeResult
    {
        /// <summary>
        /// Representation of an MQTTnet ClientUnsubscribeResult.ResultCode.
        /// 
        /// This property alerts you to entire collection of unsubscribe attempts being successful or having some type of error occurring.
        /// </summary>
        public ObroriaMqttClientUnsubscribeResultCode ResultCode { get; }

        /// <summary>
        /// The names of any topic filters that were successfully unsubscribed from.
        /// </summary>
        public IReadOnlyList<string> RemovedFilters { get; }

        /// <summary>
        /// The names of any topic filters that were not successfully unsubscribed from.
        /// </summary>
        public IReadOnlyList<string> RemainingFilters { get; }

        /// <summary>
        /// Instantiate a new ObroriaMqttClientUnsubscribeResult
        /// </summary>
        /// <param name="resultCode">Result of the call to unsubscribe.</param>
        /// <param name="removedFilters">Successfully removed topic filters.</param>
        /// <param name="remainingFilters">Topic filters that were not successfully removed.</param>
        public ObroriaMqttUnsubscribeResult(ObroriaMqttClientUnsubscribeResultCode resultCode, List<string> removedFilters, List<string> remainingFilters)
        {
            // The lists are stored as passed, not copied, so later changes to them show through
            // the read-only views. Null lists stay null. A default instance has null lists and
            // ResultCode Success, the zero value.
            ResultCode = resultCode;
            RemovedFilters = removedFilters;
            RemainingFilters = remainingFilters;
        }
    }
}
