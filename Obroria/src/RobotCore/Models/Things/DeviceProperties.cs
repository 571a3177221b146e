using Newtonsoft.Json;
using Obroria.RobotCore.Models.IotDevice.Robot.Properties;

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

    public class ConsumableResetPayload : ResetResetProperty
    {
        public ConsumableResetPayload(string[] consumables) : base(consumables)
        {
        }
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

    public class FormulaAndConsumableResetPayload : SetFormulaSettingProperty
    {
        public FormulaAndConsumableResetPayload(int formula, string[] consumables) : base(formula, consumables)
        {
        }
    }
}
