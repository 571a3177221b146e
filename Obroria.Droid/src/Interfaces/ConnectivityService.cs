/*
 * Joins a WPA2 Wi-Fi network on Android through a connectivity network request and reports phone
 * connectivity to callers. ConnectToWifi keeps at most one network callback in a field, and
 * UnregisterNetworkCallback tears it down and clears that field. That teardown runs on
 * cancellation, on timeout, when the callback reports a lost connection, and at the start of
 * DisconnectFromWifi. A broadcast receiver registered in the constructor forwards connectivity
 * broadcasts to OnNetworkConnectivityChanged, which raises NetworkConnectivityChanged and pushes
 * the same value to IsConnectedObservable. Connect and disconnect both wait through
 * WaitForTaskOrTimeout, which yields false on timeout, cancellation or fault.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using Obroria.Utils;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using StructuredLogging;

namespace Obroria.Droid.Interfaces
{
    /// <summary>
    /// From https://stackoverflow.com/questions/49196517/connecting-to-wifi-with-unknown-ssid-throws-error
    ///     https://stackoverflow.com/questions/38313453/wifimanager-enablenetwork-returns-true-every-time
    ///     https://stackoverflow.com/questions/51484176/what-is-the-correct-way-to-create-a-network-object-from-a-given-ssid
    ///     https://stackoverflow.com/questions/49170023/wifimanager-findnetworkswithssid-always-null-on-api-27/54523541#54523541
    ///     https://stackoverflow.com/questions/32583071/programmatically-connecting-to-wifi-network-hangs-up-in-android
    ///     https://stackoverflow.com/questions/37151384/wifimanger-cannot-connect-to-ssid?rq=1
    /// </summary>
    public class ConnectivityService : IConnectivityService
    {
        /// <summary>
        /// Seconds the connect and disconnect waits last; the system network request is given twice
        /// this, 45 * 1000 * 2 = 90000 ms.
        /// </summary>
        static readonly int _connectivityTimeoutInSeconds = 45;

        private readonly ConnectivityManager _connectivityManager;
        private readonly LocationManager _locationManager;
        private readonly WifiManager _wifiManager;
        /// <summary>
        /// A BehaviorSubject replays its latest value, so a late subscriber immediately gets the
        /// current state rather than waiting for the next broadcast.
        /// </summary>
        private readonly ISubject<bool> _isConnectedSubject = new BehaviorSubject<bool>(false);
        /// <summary>
        /// Set only by ConnectToWifi and cleared only by UnregisterNetworkCallback; DidAppConnectTo
        /// treats a non-null value as being connected.
        /// </summary>
        private DroidNetworkCallback _networkCallback;

        public event EventHandler<ConnectivityChangedEventArgs> NetworkConnectivityChanged;

        public IObservable<bool> IsConnectedObservable { get; }

        public ConnectivityService()
        {
            _wifiManager = (WifiManager)Application.Context.GetSystemService(Context.WifiService);
            _connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            _locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);

            // Watch for network changes:
            Application.Context.RegisterReceiver(
                new ConnectionChangedBroadcastReceiver(OnNetworkConnectivityChanged),
                new IntentFilter(ConnectivityManager.ConnectivityAction));

            IsConnectedObservable = _isConnectedSubject.AsObservable();

            // Replaces the seed value of false with the real state at construction time.
            _isConnectedSubject.OnNext(IsNetworkConnected());
        }

        public async Task<bool> ConnectToWifi(string ssid, string password, CancellationToken cancellationToken)
        {
            var wifiSpecifier = new WifiNetworkSpecifier.Builder()
                .SetSsid(ssid)
                .SetWpa2Passphrase(password)
                .Build();

            var networkRequest = new NetworkRequest.Builder()
                .AddTransportType(TransportType.Wifi)
                .SetNetworkSpecifier(wifiSpecifier)
                .Build();

            var tcs = new TaskCompletionSource<bool>();
            // Cancelling tears down the pending request and cancels the task; WaitForTaskOrTimeout
            // then hits its catch path and returns false.
            var cancellationRegistration = cancellationToken.Register(() =>
            {
                if (_networkCallback != null)
                {
                    UnregisterNetworkCallback();
                }

                tcs?.TrySetCanceled();
            });

            // Drops any earlier request first so only one callback is ever registered with the
            // connectivity manager.
            UnregisterNetworkCallback();

            // The completion source goes to the callback, and its outcome becomes the result of
            // this call.
            _networkCallback = new DroidNetworkCallback(_wifiManager, _connectivityManager, tcs);
            _networkCallback.NetworkCallbackState += DroidNetworkCallback_NetworkCallbackState;

            _connectivityManager.RequestNetwork(networkRequest, _networkCallback, _connectivityTimeoutInSeconds * 1000 * 2);

            var success = await WaitForTaskOrTimeout(tcs, _connectivityTimeoutInSeconds);
            cancellationRegistration.Dispose();
            // On timeout or cancel the request is withdrawn; after a cancel the field is already
            // null, so this second call does nothing.
            if (!success)
            {
                UnregisterNetworkCallback();
            }

            return success;
        }

        private void DroidNetworkCallback_NetworkCallbackState(object sender, DroidNetworkCallback.NetworkCallbackStateEventArgs e)
        {
            // A reported disconnect tears down the callback, so DidAppConnectTo turns false.
            if (!e.IsConnected)
            {
                UnregisterNetworkCallback();
            }
        }

        /// <summary>
        /// Polls once a second instead of awaiting the task directly. With 45, the counter reaches
        /// 0 after the 45th delay and the task is forced to false; TrySetResult does nothing if it
        /// already finished. A finished task can go unnoticed for up to one second. A cancelled or
        /// faulted task makes Result throw, which is logged here and turned into false.
        /// </summary>
        async Task<bool> WaitForTaskOrTimeout(TaskCompletionSource<bool> tcs, int timoutInSeconds)
        {
            try
            {
                int timeOut = timoutInSeconds;
                await Task.Run(async () =>
                {
                    do
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1));
                        timeOut--;
                        if (timeOut <= 0)
                        {
                            tcs.TrySetResult(false);
                        }
                    }
                    while (!tcs.Task.IsCanceled && !tcs.Task.IsFaulted && !tcs.Task.IsCompleted);
                });
                var result = tcs.Task.Result;
                return result;
            }
            catch (Exception e)
            {
                StructuredLogger.Debug(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Disconnect from a specific network after completing operations
        /// </summary>
        /// <param name="SSID">SSID of the attached network</param>
        public async Task<bool> DisconnectFromWifi(string SSID, CancellationToken cancellationToken)
        {
            // When no callback was registered there is nothing to leave, so this returns false at
            // once without waiting.
            if (!UnregisterNetworkCallback())
            {
                return false;
            }

            var tcs = new TaskCompletionSource<bool>();
            cancellationToken.Register(() =>
            {
                tcs?.TrySetCanceled();
            });

            EventHandler<ConnectivityChangedEventArgs> connectionEventHandler = null;

            // Success means a later connectivity broadcast reports some active network again, such
            // as the phone falling back to another Wi-Fi or mobile data. If no such report arrives
            // within the timeout, the result is false.
            NetworkConnectivityChanged += connectionEventHandler = (sender, e) =>
            {
                if (e.IsConnected)
                {
                    tcs?.TrySetResult(true);
                }
            };


            bool connectionChange = await WaitForTaskOrTimeout(tcs, _connectivityTimeoutInSeconds);
            // Removing the handler keeps later broadcasts from touching this call's completion
            // source.
            if (connectionEventHandler != null)
            {
                NetworkConnectivityChanged -= connectionEventHandler;
            }

            return connectionChange;
        }

        public void RemoveRobotAPfromPhone(string ssid)
        {
            StructuredLogger.Warn($"Removing robot WiFi network {ssid} from phone... don't need to do this on Android so it won't be called..");
        }

        /// <summary>
        /// Any active network counts, whatever its transport. A null manager also gives false.
        /// </summary>
        public bool IsNetworkConnected()
        {
            var network = _connectivityManager?.ActiveNetwork;
            return network != null;
        }

        void OnNetworkConnectivityChanged()
        {
            StructuredLogger.Trace($"{nameof(_wifiManager.ConnectionInfo.SupplicantState)}={_wifiManager.ConnectionInfo.SupplicantState}");

            var isConnected = IsNetworkConnected();
            StructuredLogger.Info($"Connectivity Changed:  {nameof(isConnected)}={isConnected}");
            // The event is raised before the observable is updated; DisconnectFromWifi depends on
            // the event.
            NetworkConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(isConnected));
            _isConnectedSubject.OnNext(isConnected);
        }

        public bool IsConnectedToSsid(string ssid)
        {
            // Android reports SSIDs in double quotes, so "Robo" becomes "\"Robo\"" before the
            // comparison.
            ssid = $"\"{ssid}\"";
            var connectionInfo = _wifiManager.ConnectionInfo.SSID;
            // A null SSID becomes empty, so Equals cannot throw, and the result is false.
            connectionInfo = connectionInfo ?? string.Empty;

            // Android returns this placeholder text when location access is unavailable; the
            // comparison then fails.
            if (connectionInfo.Equals("<unknown ssid>"))
            {
                StructuredLogger.Warn("Location must be enabled to access _wifiManager.ConnectionInfo.SSID");
            }

            return ssid.Equals(connectionInfo);
        }

        /// <summary>
        /// Returns true only when a callback existed and unregistering it succeeded. The finally
        /// block clears the field even if unregistering throws, so the next ConnectToWifi starts
        /// fresh.
        /// </summary>
        private bool UnregisterNetworkCallback()
        {
            if (_networkCallback != null)
            {
                try
                {
                    _connectivityManager.UnregisterNetworkCallback(_networkCallback);
                    _networkCallback.ReleaseNetworkRoute();
                    _networkCallback.NetworkCallbackState -= DroidNetworkCallback_NetworkCallbackState;
                    return true;
                }
                catch (Exception e)
                {
                    StructuredLogger.Error($"Error unregistering network callback: {e}");
                }
                finally
                {
                    _networkCallback = null;
                }
            }

            return false;
        }

        public async Task<bool> WaitForConnectionChange(bool waitForConnected, int timeOut, CancellationToken cancellationToken, string currentSsid = "")
        {
            var connectionChange = await DisconnectFromWifi(currentSsid, cancellationToken);
            StructuredLogger.Info(connectionChange ? $"Connection changed as expected: {nameof(waitForConnected)}={waitForConnected}" : "Connection timed out or was not as expected");
            return connectionChange;
        }

        public Task<bool> DidAppConnectTo(string ssid, bool willRetry = true)
        {
            // Reports only whether a network callback is still held, not which SSID it belongs to.
            return Task.FromResult(_networkCallback != null);
        }

        public Task<bool> IsWifiEnabled()
        {
            return Task.FromResult(_wifiManager.IsWifiEnabled);
        }

        public void OpenSettings()
        {
            var intent = new Intent(global::Android.Provider.Settings.ActionWifiSettings);
            // Launches the system Wi-Fi settings screen from whichever activity is currently in
            // the foreground.
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        public void TriggerLocalNetworkPermissionsPrompt()
        { }

        public bool IsLocationProviderEnabled()
        {
            var enabled = false;
            try
            {
                // Only the GPS provider is checked. Any exception is logged and reported as
                // disabled.
                enabled = _locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Error while checking location provider status: {e}");
            }
            return enabled;
        }
    }
}
