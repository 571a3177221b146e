/*
 * JSON models for the durable notification service: a list response wrapping notification items,
 * an update body that marks one notification as read or deleted, and the notification itself. A
 * custom converter builds each notification and sets its State from the raw read and deleted
 * fields, with deleted winning over read. Any parse failure inside the converter is logged and
 * turned into a notification in the ErrorParsing state instead of an exception.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using Obroria.Utils;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using StructuredLogging;
using StructuredLogging.User;

namespace Obroria.RobotCore.Models
{
    public class GetDurableNotificationResponse
    {

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("item")]
        public GetDurableNotificationResponseItem Item { get; set; }

    }

    public class GetDurableNotificationResponseItem
    {
        /// <summary>
        /// The service's "Items" key is exposed under the name Messages.
        /// </summary>
        [JsonProperty("Items")]
        public List<DurableNotification> Messages { get; set; }
    }

    public class UpdateNotificationBody
    {
        [JsonProperty("notificationId")]
        public string Id { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves false flags out of the JSON, so a body only sends the
        /// flags set to true.
        /// </summary>
        [JsonProperty("markAsDeleted",DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool MarkAsDeleted { get; set; }

        [JsonProperty("markAsRead", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool MarkAsRead { get; set; }
    }

    [JsonConverter(typeof(DurableNotification.DurableNotificationConverter))]
    public class DurableNotification : Obroria.Models.Record
    {
        [JsonProperty("thingName")]
        public string ThingName { get; set; }

        [JsonProperty("callToActionText")]
        public string CallToActionText { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("callToActionURL")]
        public string CallToActionURL { get; set; }

        /// <summary>
        /// StringEnumConverter with EnumMember values reads and writes these as their names, such
        /// as "ProductReview".
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum DurableNotificationType
        {
            [EnumMember(Value = "Message")] Message,
            [EnumMember(Value = "Reminder")] Reminder,
            [EnumMember(Value = "ProductReview")] ProductReview,
        }

        [JsonProperty("notificationType")]
        public DurableNotificationType NotificationType { get; set; }

        [JsonProperty("messageId")]
        public string MessageId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonConverter(typeof(MicrosecondEpochConverter))]
        [JsonProperty("postDate")]
        public DateTime PostDate { get; set; }

        /// <summary>
        /// No JsonProperty, so this maps to the "IsDeleted" key by its property name; it is a
        /// timestamp, not a flag.
        /// </summary>
        [JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime IsDeleted { get; set; }

        [JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime IsRead { get; set; }

        /// <summary>
        /// Not mapped from a single JSON key; the converter below derives it from the "read" and
        /// "deleted" fields.
        /// </summary>
        public DurableNotificationState State {get;set;}

        public class DurableNotificationConverter : JsonCreationConverter<DurableNotification>
        {
            protected override DurableNotification Create(Type objectType, JObject jObject)
            {
                try
                {
                    // Every notification starts as New and changes only if a flag below says
                    // otherwise.
                    var readValue = new DurableNotification(){State = DurableNotificationState.New};

                    if (jObject.ContainsKey("read"))
                    {
                        var readStateValue = jObject.SelectToken("read").Value<string>();
                        // Any value other than "0" counts as read, so "1" or a timestamp both mark
                        // it read.
                        if (!readStateValue.Equals("0"))
                        {
                            readValue.State = DurableNotificationState.Read;
                        }
                    }

                    // Checked after the read flag, so a notification that is both read and deleted
                    // ends up Deleted.
                    if (jObject.ContainsKey("deleted"))
                    {
                        var deleteStateValue = jObject.SelectToken("deleted").Value<string>();
                        if (!deleteStateValue.Equals("0"))
                        {
                            readValue.State = DurableNotificationState.Deleted;
                        }
                    }

                    return readValue;
                }
                catch (Exception e)
                {
                    // A flag that is present but null throws on Equals and lands here, so
                    // malformed flags yield ErrorParsing.
                    var msg = $"Error parsing DurableMessage: {e.Message}, {e}";
                    StructuredLogger.Error(msg, StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown,StructuredLog.SLogCode.Unknown,"",null);
                    return new DurableNotification(){State = DurableNotificationState.ErrorParsing};
                }

            }
        }
    }
}
