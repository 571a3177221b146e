/*
 * Resolves image and animation file names from a model type and a color; the color defaults to
 * ModelColor.Unspecified, so callers without one may leave it out.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.RobotCore.Content
{
    public interface IImageFileForModelNumber
    {
        string GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName imageName, ModelType modelType, ModelColor modelColor = ModelColor.Unspecified);
        string GetProductSpecificAnimationFileName(ImageFileForModelNumber.AnimationName animationName, ModelType modelType, ModelColor modelColor = ModelColor.Unspecified);
        string GetMessageImageForModelType(ModelType modelType);
    }
}
