/*
 * Carries a full user configuration for one thing: fan speed, return to dock, clean duration, UI
 * mode and model type. Unlike SettingsDto, every value here is required.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.Ui.ProductControl.Robot;

namespace Obroria.RobotCore.Devices
{
    public class UserConfigDto
    {
        public string ThingName { get; }
        public FanSpeedType FanSpeed { get; }
        public bool ReturnToDock { get; }
        public int CleanDuration { get; }
        public UIMode UiMode { get; }
        public ModelType ModelType { get; }

        public UserConfigDto(string thingName, FanSpeedType fanSpeed, bool returnToDock, int runTime, UIMode uiMode, ModelType modelType)
        {
            ThingName = thingName;
            FanSpeed = fanSpeed;
            ReturnToDock = returnToDock;
            // The constructor's runTime argument is stored under the name CleanDuration.
            CleanDuration = runTime;
            UiMode = uiMode;
            ModelType = modelType;
        }
    }
}
