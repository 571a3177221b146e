/*
 * Declares lookups of text and tokens keyed by a StringName and a ModelType; every method takes
 * that same pair.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.RobotCore.Content
{
    public interface IStringNameForModelType
    {
        string GetProductSpecificTextForModelType(StringNameForModelType.StringName stringName, ModelType modelType);

        string GetTokenForModelType(StringNameForModelType.StringName stringName, ModelType modelType);

        string GetProductSpecificTextForModelTypeOrEmpty(StringNameForModelType.StringName stringName, ModelType modelType);

        string GetMultisurfaceProductSpecificTextForModelType(StringNameForModelType.StringName stringName, ModelType modelType);

        /// <summary>
        /// Takes a second ModelType, defaultModelType, beside the requested one; it is the only
        /// method here with a third argument.
        /// </summary>
        string GetProductSpecificTextForModelTypeOrDefaultModelType(
            StringNameForModelType.StringName stringName,
            ModelType modelType,
            ModelType defaultModelType);

        string GetProductSpecificTextForModelTypeOrDefaultString(StringNameForModelType.StringName stringName, ModelType modelType);
    }
}
