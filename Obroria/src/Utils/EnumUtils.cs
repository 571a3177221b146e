using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.Utils
{
    /// <summary>
    /// Reads enum values from the text the cloud and the robots send.
    /// </summary>
    public static class EnumUtils<T> where T : struct, Enum
    {
        /// <summary>
        /// Matches the member name (ignoring case), then the member's Description; otherwise gives
        /// defaultValue.
        /// </summary>
        public static T ConvertToEnum(object value, T defaultValue)
        {
            var text = Text(value);
            if (string.IsNullOrEmpty(text))
                return defaultValue;
            if (Enum.TryParse(text, true, out T parsed) && Enum.IsDefined(typeof(T), parsed))
                return parsed;
            foreach (var member in Enum.GetValues(typeof(T)).Cast<T>())
            {
                if (string.Equals(member.GetDescription(), text, StringComparison.OrdinalIgnoreCase))
                    return member;
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads the value the way JSON.NET reads it, so the enum's own serialization attributes
        /// apply; otherwise gives defaultValue.
        /// </summary>
        public static T ConvertToEnumViaDeserializing(object value, T defaultValue)
        {
            var text = Text(value);
            if (string.IsNullOrEmpty(text))
                return defaultValue;
            try
            {
                return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(text));
            }
            catch (JsonException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Raw JSON (such as "\"full\"" or 3) is read as the text or number it holds.
        /// </summary>
        private static string Text(object value)
            => value is JRaw raw ? raw.Value?.ToString()?.Trim().Trim('"') : value?.ToString();
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The member's EnumMember value (its JSON name), or its name when it has none.
        /// </summary>
        public static string GetEnumMemberValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(EnumMemberAttribute), false).FirstOrDefault() as EnumMemberAttribute;
            return attribute?.Value ?? value.ToString();
        }

        /// <summary>
        /// The member's Description attribute, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return attribute?.Description ?? value.ToString();
        }
    }
}
