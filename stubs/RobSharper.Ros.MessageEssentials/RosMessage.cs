// Stand-in for RobSharper.Ros.MessageEssentials: the attributes that describe a ROS message class, ROS time, and
// the registry that reads a message class's fields in their declared order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RobSharper.Ros.MessageEssentials
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RosMessageAttribute : Attribute
    {
        public RosMessageAttribute(string messageName)
        {
            MessageName = messageName;
        }

        public string MessageName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RosMessageFieldAttribute : Attribute
    {
        public RosMessageFieldAttribute(string rosType, string rosIdentifier, int index)
        {
            RosType = rosType;
            RosIdentifier = rosIdentifier;
            Index = index;
        }

        /// <summary>A ROS built-in type (uint32, float64, string, time, ...), a message name, or either with [] or [N].</summary>
        public string RosType { get; }

        public string RosIdentifier { get; }

        public int Index { get; }
    }

    /// <summary>ROS time: seconds and nanoseconds since the Unix epoch (UTC).</summary>
    public readonly struct RosTime
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public RosTime(uint seconds, uint nanoseconds)
        {
            Seconds = seconds;
            Nanoseconds = nanoseconds;
        }

        public uint Seconds { get; }

        public uint Nanoseconds { get; }

        /// <summary>Times before the epoch, which ROS cannot hold, become time zero.</summary>
        public static RosTime FromDateTime(DateTime dateTime)
        {
            var ticks = Math.Max(0, (dateTime.ToUniversalTime() - Epoch).Ticks);
            return new RosTime((uint)(ticks / TimeSpan.TicksPerSecond), (uint)(ticks % TimeSpan.TicksPerSecond * 100));
        }

        public DateTime ToDateTime() => Epoch.AddTicks(Seconds * TimeSpan.TicksPerSecond + Nanoseconds / 100);

        public static explicit operator DateTime(RosTime time) => time.ToDateTime();
    }

    /// <summary>Knows each [RosMessage] class's fields, ordered by their field index.</summary>
    public class MessageTypeRegistry
    {
        private readonly ConcurrentDictionary<Type, IReadOnlyList<(PropertyInfo Property, RosMessageFieldAttribute Field)>> _fields =
            new ConcurrentDictionary<Type, IReadOnlyList<(PropertyInfo, RosMessageFieldAttribute)>>();

        public IReadOnlyList<(PropertyInfo Property, RosMessageFieldAttribute Field)> GetFields(Type messageType) =>
            _fields.GetOrAdd(messageType, type =>
            {
                if (!type.IsDefined(typeof(RosMessageAttribute))) throw new ArgumentException($"{type.FullName} is not a ROS message: it has no [RosMessage].");
                return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Select(p => (Property: p, Field: p.GetCustomAttribute<RosMessageFieldAttribute>()))
                    .Where(f => f.Field != null)
                    .OrderBy(f => f.Field.Index)
                    .ToList();
            });
    }
}
