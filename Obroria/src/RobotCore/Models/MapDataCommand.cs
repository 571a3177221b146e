/*
 * Map data requests and area commands. Each member carries the same text in EnumMember, which
 * StringEnumConverter uses for JSON, and in Description, so the two attributes must be changed
 * together to stay aligned.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obroria.RobotCore.Models
{
    /// <summary>
    /// Members have no explicit values, so inserting one shifts the integer of every member after
    /// it.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MapDataCommand
    {
        //Get
        [EnumMember(Value = "sendMap")]
        [Description("sendMap")]
        SendMap,

        [EnumMember(Value = "sendArea")]
        [Description("sendArea")]
        SendArea,

        [EnumMember(Value = "sendPath")]
        [Description("sendPath")]
        SendPath,

        //Get Location
        [EnumMember(Value = "sendRobotCoord")]
        [Description("sendRobotCoord")]
        SendRobotCoord,

        [EnumMember(Value = "sendDockCoord")]
        [Description("sendDockCoord")]
        SendDockCoord,

        [EnumMember(Value = "sendRobotLocation")]
        [Description("sendRobotLocation")]
        SendRobotLocation,

        //Create & Delete NoGo Zone
        [EnumMember(Value = "createArea")]
        [Description("createArea")]
        CreateArea,

        [EnumMember(Value = "deleteArea")]
        [Description("deleteArea")]
        DeleteArea
    }
}
