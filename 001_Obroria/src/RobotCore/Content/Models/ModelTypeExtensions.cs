namespace Obroria.RobotCore.Content.Models
{
    public static class ModelTypeExtensions
    {
        /// <summary>
        /// A SpinWave 2 keeps its state in the shadow named "robot" rather than the classic shadow.
        /// </summary>
        public static bool IsNamedShadow(this ModelType modelType) => modelType == ModelType.SpinWave2;
    }
}
