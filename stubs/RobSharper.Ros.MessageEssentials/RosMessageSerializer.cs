// Stand-in for RobSharper.Ros.MessageEssentials: ROS1 binary (de)serialization of [RosMessage] classes. Fields are
// written in index order, little-endian; strings and variable-length arrays carry a uint32 length first, fixed-size
// arrays ([N]) none; time is uint32 seconds and nanoseconds; nested messages are written field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RobSharper.Ros.MessageEssentials.Serialization
{
    public class RosMessageSerializer
    {
        private readonly MessageTypeRegistry _registry;

        public RosMessageSerializer(MessageTypeRegistry registry)
        {
            _registry = registry;
        }

        public void Serialize(object message, Stream output)
        {
            using (var writer = new BinaryWriter(output, Encoding.UTF8, true))
            {
                WriteMessage(writer, message.GetType(), message);
            }
        }

        public T Deserialize<T>(Stream input) => (T)Deserialize(typeof(T), input);

        public object Deserialize(Type messageType, Stream input)
        {
            using (var reader = new BinaryReader(input, Encoding.UTF8, true))
            {
                return ReadMessage(reader, messageType);
            }
        }

        private void WriteMessage(BinaryWriter writer, Type type, object message)
        {
            message = message ?? Activator.CreateInstance(type);
            foreach (var (property, field) in _registry.GetFields(type))
            {
                Write(writer, field.RosType, property.PropertyType, property.GetValue(message));
            }
        }

        private object ReadMessage(BinaryReader reader, Type type)
        {
            var message = Activator.CreateInstance(type);
            foreach (var (property, field) in _registry.GetFields(type))
            {
                property.SetValue(message, Read(reader, field.RosType, property.PropertyType));
            }
            return message;
        }

        private void Write(BinaryWriter writer, string rosType, Type type, object value)
        {
            var bracket = rosType.IndexOf('[');
            if (bracket >= 0)
            {
                var items = ((IEnumerable)value ?? Array.Empty<object>()).Cast<object>().ToList();
                var size = FixedSize(rosType, bracket);
                if (size == null) writer.Write((uint)items.Count);
                else if (items.Count != size) throw new ArgumentException($"A {rosType} field needs exactly {size} items, not {items.Count}.");
                foreach (var item in items) Write(writer, rosType.Substring(0, bracket), ElementType(type), item);
                return;
            }
            switch (rosType)
            {
                case "bool": writer.Write(Convert.ToBoolean(value)); break;
                case "int8": writer.Write(Convert.ToSByte(value)); break;
                case "uint8": case "byte": case "char": writer.Write(Convert.ToByte(value)); break;
                case "int16": writer.Write(Convert.ToInt16(value)); break;
                case "uint16": writer.Write(Convert.ToUInt16(value)); break;
                case "int32": writer.Write(Convert.ToInt32(value)); break;
                case "uint32": writer.Write(Convert.ToUInt32(value)); break;
                case "int64": writer.Write(Convert.ToInt64(value)); break;
                case "uint64": writer.Write(Convert.ToUInt64(value)); break;
                case "float32": writer.Write(Convert.ToSingle(value)); break;
                case "float64": writer.Write(Convert.ToDouble(value)); break;
                case "string":
                    var bytes = Encoding.UTF8.GetBytes((string)value ?? string.Empty);
                    writer.Write((uint)bytes.Length);
                    writer.Write(bytes);
                    break;
                case "time":
                    var time = value is RosTime rosTime ? rosTime : RosTime.FromDateTime((DateTime)value);
                    writer.Write(time.Seconds);
                    writer.Write(time.Nanoseconds);
                    break;
                case "duration":
                    var ticks = ((TimeSpan)value).Ticks;
                    writer.Write((int)(ticks / TimeSpan.TicksPerSecond));
                    writer.Write((int)(ticks % TimeSpan.TicksPerSecond * 100));
                    break;
                default: WriteMessage(writer, type, value); break;
            }
        }

        private object Read(BinaryReader reader, string rosType, Type type)
        {
            var bracket = rosType.IndexOf('[');
            if (bracket >= 0)
            {
                var count = FixedSize(rosType, bracket) ?? (int)reader.ReadUInt32();
                var elementType = ElementType(type);
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                for (var i = 0; i < count; i++) items.Add(Read(reader, rosType.Substring(0, bracket), elementType));
                if (!type.IsArray) return items;
                var array = Array.CreateInstance(elementType, count);
                items.CopyTo(array, 0);
                return array;
            }
            object value;
            switch (rosType)
            {
                case "bool": value = reader.ReadBoolean(); break;
                case "int8": value = reader.ReadSByte(); break;
                case "uint8": case "byte": case "char": value = reader.ReadByte(); break;
                case "int16": value = reader.ReadInt16(); break;
                case "uint16": value = reader.ReadUInt16(); break;
                case "int32": value = reader.ReadInt32(); break;
                case "uint32": value = reader.ReadUInt32(); break;
                case "int64": value = reader.ReadInt64(); break;
                case "uint64": value = reader.ReadUInt64(); break;
                case "float32": value = reader.ReadSingle(); break;
                case "float64": value = reader.ReadDouble(); break;
                case "string": value = Encoding.UTF8.GetString(reader.ReadBytes((int)reader.ReadUInt32())); break;
                case "time":
                    var time = new RosTime(reader.ReadUInt32(), reader.ReadUInt32());
                    return type == typeof(RosTime) ? (object)time : time.ToDateTime();
                case "duration":
                    return new TimeSpan(reader.ReadInt32() * TimeSpan.TicksPerSecond + reader.ReadInt32() / 100);
                default: return ReadMessage(reader, type);
            }
            return Convert.ChangeType(value, type);
        }

        private static int? FixedSize(string rosType, int bracket)
        {
            var size = rosType.Substring(bracket + 1, rosType.Length - bracket - 2);
            return size.Length == 0 ? (int?)null : int.Parse(size);
        }

        private static Type ElementType(Type collectionType) =>
            collectionType.IsArray
                ? collectionType.GetElementType()
                : collectionType.GetInterfaces().Append(collectionType)
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    .GetGenericArguments()[0];
    }
}
