using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.Utils
{
    /// <summary>
    /// Reads the JSON object first and lets Create pick the type to fill from it.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jObject = JObject.Load(reader);
            var target = Create(objectType, jObject);
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => throw new NotSupportedException();
    }

    /// <summary>
    /// A UTC time sent as microseconds since the Unix epoch, as a number or a string; 0 or no value
    /// reads as DateTime.MinValue.
    /// </summary>
    public class MicrosecondEpochConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(DateTime) || objectType == typeof(DateTime?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null || !long.TryParse(reader.Value.ToString(), out var microseconds) || microseconds == 0)
                return objectType == typeof(DateTime?) ? (object)null : DateTime.MinValue;
            return DateTime.UnixEpoch.AddTicks(microseconds * 10);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var date = (DateTime)value;
            writer.WriteValue(date == DateTime.MinValue ? 0 : (date.ToUniversalTime() - DateTime.UnixEpoch).Ticks / 10);
        }
    }
}
