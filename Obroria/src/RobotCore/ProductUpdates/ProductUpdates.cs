/*
 * Shapes update objects for Json.NET, for writing only: both converters report CanRead false, so
 * Json.NET does not use them when reading. ForceUpdate<T> is written as its bare value.
 * PartialNotNull<T> is written as its wrapped object with null members left out.
 * DurableUILanguageUpdate<T> builds the nested userConfig/ui/language object around a single
 * value. The JsonConverter attribute ties each converter to its type, and the converter finds the
 * wrapped value by reflection on the property name.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.ProductUpdates
{
    /// <summary>
    /// A value to set even when the product already reports it; it is sent as the value itself.
    /// </summary>
    [JsonConverter(typeof(ForceUpdateConverter))]
    public class ForceUpdate<T>
    {
        public ForceUpdate(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    internal class ForceUpdateConverter : JsonConverter
    {
        /// <summary>
        /// Matches any closed ForceUpdate&lt;T&gt;, such as ForceUpdate&lt;string&gt;, by comparing
        /// its generic type definition.
        /// </summary>
        public override bool CanConvert(Type objectType)
            => objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(ForceUpdate<>);

        public override bool CanRead => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => throw new NotSupportedException();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => serializer.Serialize(writer, value.GetType().GetProperty("Value").GetValue(value));
    }

    /// <summary>
    /// Sets the language the robot speaks and shows: { "userConfig": { "ui": { "language": ... } } }.
    /// </summary>
    public class DurableUILanguageUpdate<T>
    {
        public DurableUILanguageUpdate(T language)
        {
            UserConfig = new UserConfigPart { Ui = new UiPart { Language = language } };
        }

        [JsonProperty("userConfig")]
        public UserConfigPart UserConfig { get; }

        public class UserConfigPart
        {
            [JsonProperty("ui")]
            public UiPart Ui { get; set; }
        }

        public class UiPart
        {
            [JsonProperty("language")]
            public T Language { get; set; }
        }
    }

    /// <summary>
    /// An update of which only the parts that are set are sent.
    /// </summary>
    [JsonConverter(typeof(PartialNotNullConverter))]
    public class PartialNotNull<T>
    {
        public PartialNotNull(T update)
        {
            Update = update;
        }

        public T Update { get; }
    }

    internal class PartialNotNullConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
            => objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(PartialNotNull<>);

        public override bool CanRead => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => throw new NotSupportedException();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var update = value.GetType().GetProperty("Update").GetValue(value);
            // A new serializer is built for the inner object so that nulls are dropped: an update
            // with A = 1 and B = null writes {"A":1}. Settings and converters registered on the
            // outer serializer are not carried over; only attributes still apply.
            var notNull = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            JToken.FromObject(update, notNull).WriteTo(writer);
        }
    }
}
