namespace Obroria.Utils
{
    /// <summary>
    /// A page or view that lets go of its subscriptions when the navigation saga pops back to it as
    /// the root.
    /// </summary>
    public interface ICleanUppable
    {
        void CleanUp();
    }
}
