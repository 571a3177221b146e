/*
 * Two generic AutoMapper value converters that run in opposite directions. One serializes any
 * member to JSON text with Newtonsoft's default settings, and the other deserializes such text
 * back into T.
 */
using AutoMapper;
using Newtonsoft.Json;

namespace Obroria.Utils.ValueConverters
{
    public class ConvertToJSON<T>: IValueConverter<T, string>
    {
        /// <inheritdoc />
        public string Convert(T sourceMember, ResolutionContext context)
        {
            return JsonConvert.SerializeObject(sourceMember);
        }
    }

    public class ConvertFromJSON<T>: IValueConverter<string, T>
    {
        /// <inheritdoc />
        public T Convert(string sourceMember, ResolutionContext context)
        {
            return JsonConvert.DeserializeObject<T>(sourceMember);
        }
    }
}
