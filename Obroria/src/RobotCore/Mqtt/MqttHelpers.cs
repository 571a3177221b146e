/*
 * Builds and parses the MQTT topic strings used for device traffic. These are classic and
 * named-robot shadow topics under $aws/things/{thing}/shadow, realtime telemetry topics of the
 * form {thing}/realtime_{stage}, and stage-prefixed mapping, command and pairing topics.
 * SubscribeTopics decides which topics a device is subscribed to. The Is* predicates,
 * GetThingFromTopic and GetMappingBaseTopic let MessageChannel classify a received topic and find
 * its thing. Builders and parsers must stay in step: a format changed in one place has to keep
 * matching the suffixes, substrings and segment positions the parsers expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.RobotCore.Content.Models;

namespace Obroria.RobotCore.Mqtt
{
    public static class MqttHelpers
    {
        public static int MqttSubscribeTimeoutSeconds => 15;

        /// <summary>
        /// SpinWave2 is tested before the family switch, so only it gets the named robot shadow
        /// topics plus the mapping and command-response topics. Air purifiers also get realtime
        /// telemetry. Every other family, including ones not listed, gets only the classic
        /// get-accepted and update-accepted topics, for example
        /// $aws/things/abc/shadow/get/accepted.
        /// </summary>
        public static List<string> SubscribeTopics(ProductType type, string thingName, string awsStage)
        {
            if (type.ModelType.Equals(ModelType.SpinWave2))
            {
                var spinwaveTopics = new List<string>()
                {
                    MqttGetNamedShadowAcceptedTopic(thingName),
                    MqttNamedShadowUpdateAcceptedTopic(thingName),
                };

                return spinwaveTopics.Concat(MqttTopicsForMappingData(thingName, awsStage)).ToList();
            }
               
            switch (type.ProductFamily)
            {
                case ProductFamily.AirPurifier:
                    return new List<string>
                    {
                        MqttGetShadowAcceptedTopic(thingName),
                        MqttShadowUpdateAcceptedTopic(thingName),
                        RealtimeDataTopic(thingName, awsStage)
                    };
                case ProductFamily.CrossWave:
                    return new List<string>
                    {
                        MqttGetShadowAcceptedTopic(thingName),
                        MqttShadowUpdateAcceptedTopic(thingName),
                    };
                case ProductFamily.Robot:
                    return new List<string>
                    {
                        MqttGetShadowAcceptedTopic(thingName),
                        MqttShadowUpdateAcceptedTopic(thingName),
                    };
                default:
                    return new List<string>
                    {
                        MqttGetShadowAcceptedTopic(thingName),
                        MqttShadowUpdateAcceptedTopic(thingName),
                    };
            }
        }

        public static List<string> MqttTopicsForRealtimeData(string thingName, string awsStage)
        {
            return new List<string>
            {
                RealtimeDataTopic(thingName, awsStage),
            };
        }

        /// <summary>
        /// The mapping subscription ends in the # wildcard, so every sub-topic under mapping, such
        /// as dev/abc/mapping/25, is received.
        /// </summary>
        public static List<string> MqttTopicsForMappingData(string thingName, string awsStage)
        {
           return new List<string>
           {
               MqttGetMappingTopic(thingName, awsStage),
               MqttCommandResponseTopic(thingName, awsStage)
           };
        }
        
        public static string MqttCommandTopic(string thingName, string awsStage)
        {
            return $"{awsStage}/{thingName}/cmd/req";
        }
        
        public static string MqttCommandResponseTopic(string thingName, string awsStage)
        {
            return $"{awsStage}/{thingName}/mapcontrol/resp"; 
        }

        public static string MqttShadowUpdateTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/update";
        }

        public static string MqttNamedShadowUpdateTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/name/robot/update";
        }

        public static string PairingResultTopic(string awsStage, string serialNumber, string userId, string robotToken)
        {
            return $"{awsStage}/pairings/{userId}/{serialNumber}/{robotToken}";
        }

        public static string MqttShadowUpdateAcceptedTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/update/accepted";
        }
        
        public static string MqttGetShadowAcceptedTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/get/accepted";
        }
        
        public static string MqttNamedShadowUpdateAcceptedTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/name/robot/update/accepted";
        }

        public static string MqttGetNamedShadowAcceptedTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/name/robot/get/accepted";
        }

        public static string MqttGetNamedShadowTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/name/robot/get";
        }

        public static string MqttGetShadowTopic(string thingName)
        {
            return $"$aws/things/{thingName}/shadow/get";
        }

        public static string RealtimeDataTopic(string thingName, string awsStage)
        {
            return $"{thingName}/realtime_{awsStage}";
        }

        public static string MqttGetMappingTopic(string thingName, string awsStage)
        {
            return $"{awsStage}/{thingName}/mapping/#"; 
        }

        /// <summary>
        /// Takes the third slash-separated segment, which is the thing in $aws/things/abc/...
        /// topics. It throws when the topic has fewer than three segments.
        /// </summary>
        public static string DeviceSerialFromTopic(this string topic)
        {
            var split = topic.Split('/');
            return split[2];
        }

        /// <summary>
        /// Returns what follows the last occurrence of serialNumber; for example,
        /// $aws/things/SN1/shadow/get with SN1 gives /shadow/get.
        /// </summary>
        public static string FormattedTopic(this string topic, string serialNumber)
        {
            var name = topic.Substring(topic.LastIndexOf(serialNumber ?? "", System.StringComparison.Ordinal) + serialNumber.Length);
            return name;
        }

        /// <summary>
        /// A null topic gives false, because the null-conditional result compared with true is
        /// false. Both the classic and the named robot shadow suffixes count.
        /// </summary>
        public static bool IsShadowGetAcceptedTopic(string topic)
        {
            return topic?.EndsWith("/shadow/get/accepted") == true || topic?.EndsWith("/shadow/name/robot/get/accepted") == true;
        }

        public static bool IsShadowUpdateAcceptedTopic(string topic)
        {
            return topic?.EndsWith("/shadow/update/accepted") == true || topic?.EndsWith("/shadow/name/robot/update/accepted") == true;
        }

        public static bool IsShadowUpdateRejectedTopic(string topic)
        {
            return topic?.EndsWith("/shadow/update/rejected") == true;
        }

        /// <summary>
        /// Matches anywhere in the topic, not only at the end as the shadow predicates do.
        /// </summary>
        public static bool IsRealtimeDataTopic(string topic)
        {
            return topic?.Contains("/realtime_") == true;
        }

        public static bool IsRobotUpdateTopic(string topic)
        {
            return topic?.Contains("/robot/update") == true;
        }

        public static bool IsMappingTopic(string topic)
        {
            return topic?.Contains("/mapping") == true;
        }

        public static bool IsCommandResponseTopic(string topic)
        {
            return topic?.Contains("mapcontrol/resp") == true;
        }
        
        /// <summary>
        /// Order matters: a topic is parsed by the first pattern it matches, checking shadow, then
        /// realtime, then mapping, then command response. Anything else yields string.Empty.
        /// </summary>
        public static string GetThingFromTopic(string topic)
        {
            if (IsShadowGetAcceptedTopic(topic) || IsShadowUpdateAcceptedTopic(topic) || IsShadowUpdateRejectedTopic(topic))
            {
                //Shadow topics, e.g. $aws/things/my-thing-name/shadow/update/accepted - thing name at index 2
                var split = topic.Split('/');
                return split.Length > 3 ? split[2] : string.Empty;
            }
            if (IsRealtimeDataTopic(topic))
            {
                //Realtime topic, e.g. my-thing-name/realtime_production - thing name is first index
                var split = topic.Split('/');
                return split.Length > 1 ? split[0] : string.Empty;
            }
            if (IsMappingTopic(topic))
            {
                //Topic starts with command category: dev/my-thing-name/mapping/25 - thing name is at index where topic contains "mapping" -1
                var split = topic.Split('/');
                // dev/abc/mapping/25 splits into dev, abc, mapping and 25. Mapping sits at index
                // 2, so the thing is abc at index 1. The first segment exactly equal to mapping is
                // the one used.
                return split[Array.IndexOf(split, "mapping") - 1];
            }
            if (IsCommandResponseTopic(topic))
            {
                //Topic starts with command category: dev/my-thing-name/mapcontrol/resp - thing name is at index where topic contains "mapcontrol" -1
                var split = topic.Split('/');
                return split[Array.IndexOf(split, "mapcontrol") - 1];
            }

            return string.Empty;
        }

        public static string GetMappingBaseTopic(string topic)
        {
            // Cuts after the first mapping and appends /#. In dev/abc/mapping/25, mapping starts
            // at index 8, so the first 15 characters, dev/abc/mapping, are kept, giving
            // dev/abc/mapping/#, the same form MqttGetMappingTopic subscribes to.
            return $"{topic.Substring(0, topic.IndexOf("mapping") + "mapping".Length)}/#";
        }
    }
}
