
namespace Obroria.Redux.Actions
{
    public class CloseModalSelected : ReduxAction
    {
    }

    public class ConnectivityChanged : ReduxAction
    {
        public ConnectivityChanged(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }
    }
}
