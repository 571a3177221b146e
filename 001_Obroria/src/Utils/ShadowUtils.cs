namespace Obroria.Utils
{
    using Obroria.RobotCore.Content.Models;
    
    public class ShadowUtils
    {
        public static bool IsNamedShadow(ModelType modelType)
        {
            // Only SpinWave2 counts; every other model type returns false.
            return modelType.Equals(ModelType.SpinWave2);
        }
    }
}
