namespace Obroria.Redux
{
    /// <summary>
    /// Marker for everything the store accepts through Dispatch.
    /// </summary>
    public interface IReduxAction
    {
    }
}
