using Newtonsoft.Json;

namespace Obroria.RobotCore.Data
{
    /// <summary>
    /// A change to a product's consumable usage: { "usage": ... }.
    /// </summary>
    public class ThingUpdate<T>
    {
        public ThingUpdate(T usage)
        {
            Usage = usage;
        }

        [JsonProperty("usage")]
        public T Usage { get; }
    }

    /// <summary>
    /// Resets what it names: { "reset": ... }.
    /// </summary>
    public class ResetValue<T>
    {
        public ResetValue(T reset)
        {
            Reset = reset;
        }

        [JsonProperty("reset")]
        public T Reset { get; }
    }
}
