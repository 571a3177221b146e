using System.Collections.Generic;
using MQTTnet.Protocol;

namespace Obroria.Mqtt.Models
{
    /// <summary>
    /// Result of a subscribe attempt.
    /// </summary>
    public partial class ObroriaMqttClientSubscribeResult
    {
        /// <summary>
        /// Representation of an MQTTnet ClientSubscribeResult.ResultCode.
        /// 
        /// This property alerts you to entire collection of subscription attempts being successfull or some type error occurring.
        /// </summary>
        public ObroriaMqttClientSubscribeResultCode ResultCode { get; }

        /// <summary>
        /// The names of any topic filters that were successfully added.
        /// </summary>
        public IReadOnlyList<string> AddedFilters { get; }

        /// <summary>
        /// The names of any topic filters that were not successfully added.
        /// </summary>
        public IReadOnlyList<string> FailedFilters { get; }

        /// <summary>
        /// Instantiate a new ObroriaMqttClientSubscribeResult
        /// </summary>
        /// <param name="resultCode">Result of the call to subscribe.</param>
        /// <param name="addedFilters">Successfully added topic filters.</param>
        /// <param name="failedFilters">Topic filters that were not successfully added.</param>
        public ObroriaMqttClientSubscribeResult(ObroriaMqttClientSubscribeResultCode resultCode, List<string> addedFilters, List<string> failedFilters)
        {
            // The lists are stored as passed, not copied, so later changes to them show through
            // the read-only views. Null lists stay null. A default instance has null lists and
            // ResultCode Granted, the zero value.
            ResultCode = resultCode;
            AddedFilters = addedFilters;
            FailedFilters = failedFilters;
        }
    }
}
