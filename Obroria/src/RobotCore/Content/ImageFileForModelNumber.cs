/*
 * Builds the file names of product pictures and animations from a name pattern, the model and an
 * optional colour. Each public method picks a pattern and hands it to FileName, which fills in the
 * model and then appends the colour. The pattern is the description of an ImageName or
 * AnimationName member, or the fixed message pattern.
 */
using System.ComponentModel;
using Obroria.RobotCore.Content.Models;
using Obroria.Utils;

namespace Obroria.RobotCore.Content
{
    /// <summary>
    /// Names the image and animation files of each product. Each picture's description is its file
    /// name with {0} where the model's name goes (for example "aircare280_illustration"); a colour
    /// variant adds "_" and the colour.
    /// </summary>
    public class ImageFileForModelNumber : IImageFileForModelNumber
    {
        /// <summary>
        /// Each member's Description is the pattern for its file name, and {0} takes the model's
        /// description. SpotPatternImage, unlike the others, puts the model at the end of the name.
        /// </summary>
        public enum ImageName
        {
            [Description("{0}_illustration")]
            LargeDurableImage,
            [Description("{0}_illustration_connecting")]
            IllustrationConnecting,
            [Description("{0}_illustration_finalizing_complete")]
            IllustrationFinalizingComplete,
            [Description("{0}_illustration_firmware_update_needed")]
            IllustrationFirmwareUpdateNeeded,
            [Description("{0}_illustration_firmware_update_success")]
            IllustrationFirmwareUpdateSuccess,
            [Description("{0}_illustration_wifi_connected_success")]
            IllustrationWifiConnectedSuccess,
            [Description("{0}_maintenance")]
            Maintenance,
            [Description("{0}_maintenance_image")]
            MaintenanceImage,
            [Description("{0}_power_on_switch")]
            PowerOnSwitchImage,
            [Description("icon_white_pattern_spot_{0}")]
            SpotPatternImage
        }

        public enum AnimationName
        {
            [Description("{0}_firmware_update")]
            FirmwareUpdate,
            [Description("{0}_pairing_finalizing")]
            PairingFinalizing
        }

        public string GetProductSpecificImageFileName(ImageName imageName, ModelType modelType, ModelColor modelColor = ModelColor.Unspecified)
            => FileName(modelType, imageName.GetDescription(), modelColor);

        public string GetProductSpecificAnimationFileName(AnimationName animationName, ModelType modelType, ModelColor modelColor = ModelColor.Unspecified)
            => FileName(modelType, animationName.GetDescription(), modelColor);

        public string GetMessageImageForModelType(ModelType modelType)
            => FileName(modelType, "{0}_message", ModelColor.Unspecified);

        /// <summary>
        /// Fills {0} of the pattern with the model's description, then appends '_' and the colour's
        /// description when that is neither null nor empty. For example, "{0}_illustration" with a
        /// model described as "aircare280" and no colour text gives "aircare280_illustration".
        /// </summary>
        private static string FileName(ModelType modelType, string pattern, ModelColor modelColor)
        {
            var name = string.Format(pattern, modelType.GetDescription());
            var color = modelColor.GetDescription();
            return string.IsNullOrEmpty(color) ? name : $"{name}_{color}";
        }
    }
}
