using System.ComponentModel;
using Obroria.RobotCore.Content.Models;
using Obroria.Utils;

namespace Obroria.RobotCore.Content
{
    /// <summary>
    /// Names the image and animation files of each product: the model's name, the picture's name and,
    /// for a colour variant, the colour, joined by "_" (for example "aircare280_illustration").
    /// </summary>
    public class ImageFileForModelNumber : IImageFileForModelNumber
    {
        public enum ImageName
        {
            [Description("illustration")]
            LargeDurableImage,
            [Description("illustration_connecting")]
            IllustrationConnecting,
            [Description("illustration_finalizing_complete")]
            IllustrationFinalizingComplete,
            [Description("illustration_firmware_update_needed")]
            IllustrationFirmwareUpdateNeeded,
            [Description("illustration_firmware_update_success")]
            IllustrationFirmwareUpdateSuccess,
            [Description("illustration_wifi_connected_success")]
            IllustrationWifiConnectedSuccess,
            [Description("maintenance")]
            Maintenance,
            [Description("maintenance_image")]
            MaintenanceImage,
            [Description("power_on_switch")]
            PowerOnSwitchImage,
            [Description("spot_pattern")]
            SpotPatternImage
        }

        public enum AnimationName
        {
            [Description("firmware_update")]
            FirmwareUpdate,
            [Description("pairing_finalizing")]
            PairingFinalizing
        }

        public string GetProductSpecificImageFileName(ImageName imageName, ModelType modelType, ModelColor modelColor = ModelColor.Unspecified)
            => FileName(modelType, imageName.GetDescription(), modelColor);

        public string GetProductSpecificAnimationFileName(AnimationName animationName, ModelType modelType, ModelColor modelColor = ModelColor.Unspecified)
            => FileName(modelType, animationName.GetDescription(), modelColor);

        public string GetMessageImageForModelType(ModelType modelType)
            => FileName(modelType, "message", ModelColor.Unspecified);

        private static string FileName(ModelType modelType, string name, ModelColor modelColor)
        {
            var color = modelColor.GetDescription();
            return string.IsNullOrEmpty(color)
                ? $"{modelType.GetDescription()}_{name}"
                : $"{modelType.GetDescription()}_{name}_{color}";
        }
    }
}
