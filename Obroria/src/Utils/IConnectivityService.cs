/*
 * States how the app reads and drives the phone's network. Online status comes through an event
 * and an observable. Wi-Fi networks are joined, left, checked and waited on by SSID. The async
 * Wi-Fi calls take cancellation tokens and report their outcome as a bool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Obroria.Utils
{
    public interface IConnectivityService
    {
        event EventHandler<ConnectivityChangedEventArgs> NetworkConnectivityChanged;
        IObservable<bool> IsConnectedObservable { get; }
        Task<bool> ConnectToWifi(string ssid, string password, CancellationToken cancellationToken);
        Task<bool> DisconnectFromWifi(string ssid, CancellationToken cancellationToken);
        void RemoveRobotAPfromPhone(string ssid);
        bool IsNetworkConnected();
        bool IsConnectedToSsid(string ssid);
        Task<bool> WaitForConnectionChange(bool waitForConnected, int timeOut, CancellationToken cancellationToken, string currentSsid = "");
        Task<bool> DidAppConnectTo(string ssid, bool shouldJoinAp = true);
        Task<bool> IsWifiEnabled();
        void OpenSettings();
        void TriggerLocalNetworkPermissionsPrompt();
        bool IsLocationProviderEnabled();
    }

    /// <summary>
    /// Carries the new connected state to NetworkConnectivityChanged handlers; the state is fixed
    /// when the object is created.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }
    }
}
