/*
 * Carries a settings change for one thing. The thing name and model type are required, while fan
 * speed and volume are optional and stay null when not supplied, so a change can carry either,
 * both or neither.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;

namespace Obroria.RobotCore.Devices
{
    public class SettingsDto
    {
        public string ThingName { get; }
        public FanSpeedType? FanSpeed { get; }
        public ModelType ModelType { get; }
        public int? Volume { get; }

        public SettingsDto(string thingName, ModelType modelType, FanSpeedType? fanSpeed = null, int? volumeLevelUpdate = null)
        {
            ThingName = thingName;
            FanSpeed = fanSpeed;
            ModelType = modelType;
            Volume = volumeLevelUpdate;
        }
    }
}
