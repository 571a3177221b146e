namespace Obroria.Ui
{
    /// <summary>
    /// A page the navigator tells when the navigation that showed it has completed.
    /// </summary>
    public interface INavigationMonitor
    {
        void OnNavigationComplete();
    }
}
