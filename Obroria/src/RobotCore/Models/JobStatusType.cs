/*
 * Job states whose JSON form is the uppercase EnumMember text, for example TIMED_OUT for Timedout.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobStatusType
    {
        [EnumMember(Value = "SUCCEEDED")]
        Succeeded,

        [EnumMember(Value = "FAILED")]
        Failed,

        [EnumMember(Value = "REJECTED")]
        Rejected,

        [EnumMember(Value = "TIMED_OUT")]
        Timedout,

        /// <summary>
        /// The member is spelled Canceled, but JSON reads and writes CANCELLED, and only that text
        /// maps to this member.
        /// </summary>
        [EnumMember(Value = "CANCELLED")]
        Canceled,

        [EnumMember(Value = "REMOVED")]
        Removed,

        [EnumMember(Value = "IN_PROGRESS")]
        InProgress,

        [EnumMember(Value = "QUEUED")]
        Queued,

        [EnumMember(Value = "DELETED")]
        Deleted,
    }
}
