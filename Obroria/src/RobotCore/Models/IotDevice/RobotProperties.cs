using Newtonsoft.Json;

namespace Obroria.RobotCore.Models.IotDevice.Robot.Properties
{
    /// <summary>
    /// Resets the named consumables to full: { "reset": [names] }.
    /// </summary>
    public class ResetResetProperty
    {
        public ResetResetProperty(string[] consumables)
        {
            Reset = consumables;
        }

        [JsonProperty("reset")]
        public string[] Reset { get; }
    }

    /// <summary>
    /// Resets the named consumables and sets the amount of formula put in, in ounces.
    /// </summary>
    public class SetFormulaSettingProperty : ResetResetProperty
    {
        public SetFormulaSettingProperty(int formula, string[] consumables) : base(consumables)
        {
            Formula = formula;
        }

        [JsonProperty("formula")]
        public int Formula { get; }
    }
}
