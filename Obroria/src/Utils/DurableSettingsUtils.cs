using Obroria.Internationalization;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.Ui.ProductControl.Robot;

namespace Obroria.Utils
{
    /// <summary>
    /// The texts and icons of a robot's cleaning settings, as the settings page shows them.
    /// </summary>
    public static class DurableSettingsUtils
    {
        /// <summary>
        /// A SmartClean has Normal and Turbo; the other robots low, mid and max.
        /// </summary>
        public static string GetFanSpeedText(FanSpeedType fanSpeed, ModelType modelType, IStringProvider stringProvider)
        {
            if (modelType == ModelType.SmartClean1)
                return stringProvider.GetString(fanSpeed == FanSpeedType.High ? "robot_settings_fan_speed_turbo" : "robot_settings_fan_speed_normal");
            switch (fanSpeed)
            {
                case FanSpeedType.Low: return stringProvider.GetString("robot_setting_low");
                case FanSpeedType.High: return stringProvider.GetString("robot_setting_max");
                default: return stringProvider.GetString("robot_setting_mid");
            }
        }

        /// <summary>
        /// With the clean water tank in, the fan speed sets the fluid rate, shown by the dispense
        /// rate icons.
        /// </summary>
        public static string GetFanSpeedIconFileName(FanSpeedType fanSpeed, bool cleanTankPresent)
        {
            switch (fanSpeed)
            {
                case FanSpeedType.Low: return cleanTankPresent ? "dispense_rate_1" : "icon_white_mode_normal";
                case FanSpeedType.High: return cleanTankPresent ? "dispense_rate_3" : "icon_white_mode_turbo";
                default: return cleanTankPresent ? "dispense_rate_2" : "icon_white_mode_medium_icon_pet";
            }
        }

        public static string GetCleanPatternTextToken(UIMode uiMode)
        {
            switch (uiMode)
            {
                case UIMode.Spot: return "robot_settings_pattern_spot_label";
                case UIMode.Quadrant: return "robot_settings_pattern_quadrant_label";
                default: return "robot_settings_pattern_auto_label";
            }
        }

        /// <summary>
        /// The spot pattern's icon shows the robot itself.
        /// </summary>
        public static string GetCleanPatternIconFileName(IImageFileForModelNumber imageFileForModelNumber, ModelType modelType, UIMode uiMode)
        {
            switch (uiMode)
            {
                case UIMode.Spot: return imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.SpotPatternImage, modelType);
                case UIMode.Quadrant: return "icon_white_pattern_quadrant";
                default: return "icon_white_pattern_auto";
            }
        }

        /// <summary>
        /// A schedule without an area cleans the whole map.
        /// </summary>
        public static string GetMapSelectionTextToken(int? areaId)
            => areaId.HasValue ? "targeted_area_selected" : "whole_map_selected";
    }
}
