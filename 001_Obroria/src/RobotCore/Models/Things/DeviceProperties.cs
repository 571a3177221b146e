using Newtonsoft.Json;

namespace Obroria.RobotCore.Models.Things
{
    /// <summary>
    /// A change to a product, sent as it is.
    /// </summary>
    public interface IDeviceProperty
    {
    }

    /// <summary>
    /// Resets the named consumables to full: { "usage": { "reset": [names] } }.
    /// </summary>
    public class ConsumableResetProperty : IDeviceProperty
    {
        public ConsumableResetProperty(ConsumableResetPayload usage)
        {
            Usage = usage;
        }

        [JsonProperty("usage")]
        public ConsumableResetPayload Usage { get; }
    }

    public class ConsumableResetPayload
    {
        public ConsumableResetPayload(string[] consumables)
        {
            Reset = consumables;
        }

        [JsonProperty("reset")]
        public string[] Reset { get; }
    }

    /// <summary>
    /// Resets the named consumables and sets the amount of formula put in, in ounces.
    /// </summary>
    public class FormulaAndConsumableResetProperty : IDeviceProperty
    {
        public FormulaAndConsumableResetProperty(FormulaAndConsumableResetPayload usage)
        {
            Usage = usage;
        }

        [JsonProperty("usage")]
        public FormulaAndConsumableResetPayload Usage { get; }
    }

    public class FormulaAndConsumableResetPayload : ConsumableResetPayload
    {
        public FormulaAndConsumableResetPayload(int formula, string[] consumables) : base(consumables)
        {
            Formula = formula;
        }

        [JsonProperty("formula")]
        public int Formula { get; }
    }
}
