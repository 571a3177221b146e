/*
 * Only the SpinWave2 model type counts as a named shadow; all others return false.
 */
namespace Obroria.Utils
{
    using Obroria.RobotCore.Content.Models;
    
    public static class ShadowUtils
    {
        public static bool IsNamedShadow(this ModelType modelType)
        {
            return modelType.Equals(ModelType.SpinWave2);
        }
    }
}
