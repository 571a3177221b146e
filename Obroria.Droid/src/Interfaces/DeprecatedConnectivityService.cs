/*
 * Tracks Android network connectivity and joins or leaves specific WiFi networks through the older
 * WifiManager configured-network calls. A broadcast receiver registered in the constructor calls
 * OnNetworkConnectivityChanged on each connectivity broadcast. That method raises
 * NetworkConnectivityChanged and pushes the state into a BehaviorSubject exposed as
 * IsConnectedObservable. ConnectToWifi adds and enables a network, polls until the supplicant
 * completes, then requests a WiFi network with a DroidNetworkCallback that binds the process to it
 * and completes a TaskCompletionSource. DisconnectFromWifi releases that binding, forgets the
 * network and waits through WaitForConnectionChange for the event to report a reconnect. The
 * _networkCallback field and the subscribed flag are shared between these methods.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Net;
using Android.Net.Wifi;
using Android.Runtime;
using Obroria.VeldeNex;
using Obroria.Utils;
using Plugin.CurrentActivity;
using StructuredLogging;
using Com.Microsoft.Appcenter;
using Com.Microsoft.Appcenter.Crashes;
using Java.Util.Concurrent;

using Android.OS;

namespace Obroria.Droid.Interfaces
{
    public class DeprecatedConnectivityService : IConnectivityService
    {
        private WifiManager _wifiManager;
        private ConnectivityManager _connectivityManager;
        private LocationManager _locationManager;
        private DroidNetworkCallback _networkCallback;
        /// <summary>
        /// Starts at false so subscribers always get a value; the constructor pushes the real state
        /// right after wiring everything up.
        /// </summary>
        private readonly ISubject<bool> _isConnectedSubject = new BehaviorSubject<bool>(false);

        /// <summary>
        /// Set while WaitForConnectionChange has its handler attached to
        /// NetworkConnectivityChanged, and cleared together with detaching it.
        /// </summary>
        private bool subscribed;

        public IObservable<bool> IsConnectedObservable { get; }

        [System.Obsolete]

        public DeprecatedConnectivityService()
        {
            _wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            _connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
            _locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            
            // Each ConnectivityAction broadcast runs OnNetworkConnectivityChanged, which feeds
            // both the event and the subject.
            Android.App.Application.Context.RegisterReceiver(new ConnectionChangedBroadcastReceiver(OnNetworkConnectivityChanged), new IntentFilter(ConnectivityManager.ConnectivityAction));

            IsConnectedObservable = _isConnectedSubject.AsObservable();

            // Seeds the subject with the current state, so a subscriber arriving before any
            // broadcast sees the actual connectivity rather than the initial false.
            _isConnectedSubject.OnNext(IsNetworkConnected());
        }

        [System.Obsolete]
        public async Task<bool> ConnectToWifi(string ssid, string password, CancellationToken cancellationToken)
        {
            // Configured networks store SSIDs wrapped in double quotes, so "Lab" becomes "\"Lab\""
            // both for the new configuration and for the lookups below; a quoted PreSharedKey
            // marks it as a text passphrase.
            ssid = "\"" + ssid + "\"";
            password = "\"" + password + "\"";

            var wifiConfig = new WifiConfiguration { Ssid = ssid, PreSharedKey = password };
            // Null when the configured list is null or holds no entry with the quoted SSID.
            var newDevice = _wifiManager.ConfiguredNetworks?.FirstOrDefault(n => n.Ssid == ssid);

            // If already connected, just return success
            if (newDevice != null && _wifiManager.ConnectionInfo != null 
                                  && _wifiManager.ConnectionInfo.NetworkId.Equals(newDevice.NetworkId))
            {
                return true;
            }

            // An existing entry is removed so it is re-added with the given password; if removal
            // fails, the old entry stays and is enabled unchanged.
            if (newDevice != null)
            {
                if (_wifiManager.RemoveNetwork(newDevice.NetworkId))
                    newDevice = null;
            }

            if (newDevice == null)
            {
                StructuredLogger.Info("Adding the network to the list of configured networks");
                // The returned id is only logged; the entry is found again by SSID below, and a
                // missing entry ends the call with false.
                var networkId = _wifiManager.AddNetwork(wifiConfig);
                StructuredLogger.Debug($"ssid={ssid} addNetwork={networkId}");
                newDevice = _wifiManager.ConfiguredNetworks?.FirstOrDefault(n => n.Ssid == ssid);

                if (newDevice == null)
                {
                    StructuredLogger.Warn($"Didn't find the network {ssid}, not connecting.");
                    return false;
                }
            }

            // Cancellation is checked here, before the network is enabled, and again in both
            // polling loops.
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            StructuredLogger.Info("Enabling WiFi network");
            // Passing true asks Android to attempt a connection to this network and disable the
            // other configured ones.
            _wifiManager.EnableNetwork(newDevice.NetworkId, true);

            // Polls every 500 ms while the count stays above -1: starting at 30 it counts down to
            // -1, giving at most 31 checks, about 15.5 seconds.
            var connectionChecks = 30;
            var authCompleted = false;


            do
            {
                await Task.Delay(500);
                connectionChecks--;

                if (_wifiManager.ConnectionInfo != null)
                {
                    StructuredLogger.Debug($"IP address: {_wifiManager.ConnectionInfo?.IpAddress}");
                    StructuredLogger.Debug($"SupplicantState={_wifiManager.ConnectionInfo.SupplicantState}");

                    // Success needs a completed supplicant handshake, the connection on the
                    // network just enabled, and a non-zero IP address, since 0 means none is
                    // assigned yet.
                    authCompleted = _wifiManager.ConnectionInfo.SupplicantState.Equals(SupplicantState.Completed)
                                && _wifiManager.ConnectionInfo.NetworkId.Equals(newDevice.NetworkId)
                                && _wifiManager.ConnectionInfo?.IpAddress != 0;
                }

            } while (connectionChecks > -1 && !authCompleted && !cancellationToken.IsCancellationRequested);
            
            if (authCompleted)
            {
                StructuredLogger.Debug($"Connected to WiFi network {newDevice.Ssid} with IP {_wifiManager.ConnectionInfo?.IpAddress}");

                // Asks the system for a WiFi-transport network; the callback below reports through
                // tcs whether the process could be bound to it.
                var request = new NetworkRequest.Builder().AddTransportType(TransportType.Wifi).Build();

                var tcs = new TaskCompletionSource<bool>();

                // clear existing network callback if it exists
                if (_networkCallback != null)
                {
                    // The binding is released before unregistering, so the process is not left
                    // pinned to a network whose callback is gone.
                    _networkCallback.ReleaseNetworkRoute();
                    _connectivityManager.UnregisterNetworkCallback(_networkCallback);
                    _networkCallback = null;
                }

                _networkCallback = new DroidNetworkCallback(_wifiManager, _connectivityManager, tcs);
                // OnAvailable in the callback binds the process and sets tcs to the binding
                // result; OnUnavailable sets it to false.
                _connectivityManager.RequestNetwork(request, _networkCallback);

                // Seconds left to wait for the callback, checked every 2 seconds: 10 gives five
                // ticks, after which tcs is cancelled if still pending.
                var timeOut = 10;

                // The loop also ends as soon as the callback completes tcs, but that is only
                // noticed at the next 2-second tick.
                await Task.Run(async () =>
                {
                    do
                    {
                        await Task.Delay(TimeSpan.FromSeconds(2));
                        timeOut -= 2;

                        if (timeOut <= 0 || cancellationToken.IsCancellationRequested)
                        {
                            tcs.TrySetCanceled();
                        }
                    } while (!tcs.Task.IsCanceled && !tcs.Task.IsFaulted && !tcs.Task.IsCompleted);
                });
                
                // A timed-out or cancelled tcs yields false without throwing, because Result is
                // read only when the task ran to completion.
                return tcs.Task.Status == TaskStatus.RanToCompletion && tcs.Task.Result;
            }

            // After a failed join with no active network left, WifiManager is asked to reconnect
            // to any available configured network.
            if (!IsNetworkConnected())
            {
                _wifiManager.Reconnect();
            }

            StructuredLogger.Warn($"Couldn't connect to network {ssid}.");
            return false;
        }

        [System.Obsolete]
        public async Task<bool> DisconnectFromWifi(string SSID, CancellationToken cancellationToken)
        {
            if (_wifiManager != null && _connectivityManager != null)
            {
                // Quotes the SSID inline, the same way ConnectToWifi stores it.
                var device = _wifiManager.ConfiguredNetworks?.FirstOrDefault(n => n.Ssid == "\"" + SSID + "\"");
                
                if (device != null && _wifiManager.ConnectionInfo != null)
                {
                    // Only acts when the phone is currently on this network; otherwise nothing
                    // changes and the method returns false.
                    if (_wifiManager.ConnectionInfo.NetworkId.Equals(device.NetworkId))
                    {
                        if (_networkCallback != null)
                        {
                            // Unbinding first stops process traffic from staying pinned to the
                            // network about to be removed; the helper also clears the field.
                            _networkCallback.ReleaseNetworkRoute();
                            UnregisterNetworkCallback(_networkCallback);
                            _networkCallback = null;
                        }

                        StructuredLogger.Debug($"Disconnecting from WiFi network {SSID}");
                        // Disconnect, forget the network, then let WifiManager pick another
                        // configured network.
                        _wifiManager.Disconnect();
                        _wifiManager.RemoveNetwork(device.NetworkId);

                        StructuredLogger.Info("Reconnecting to previous WiFi network");
                        _wifiManager.Reconnect();

                        // Waits up to 30 seconds for NetworkConnectivityChanged to report a
                        // connected state.
                        var didConnectOverBackup = await WaitForConnectionChange(true, 30, cancellationToken);

                        if (didConnectOverBackup)
                        {
                            StructuredLogger.Info("Reconnected to previous WiFi network");
                        }
                        else
                        {
                            StructuredLogger.Warn("Failed to reconnect to previous WiFi network");
                        }
                        return didConnectOverBackup;
                    }
                }
            }

            return false;
        }

        [System.Obsolete]
        public void RemoveRobotAPfromPhone(string ssid)
        {
            // Only logs; nothing is removed.
            StructuredLogger.Warn("Removing robot WiFi network "+ssid+" from phone... don't need to do this on Android so it won't be called..");
        }

        /// <summary>
        /// Raised from OnNetworkConnectivityChanged; WaitForConnectionChange attaches a temporary
        /// handler here.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs> NetworkConnectivityChanged;

        [System.Obsolete]
        public bool IsNetworkConnected()
        {
            // ActiveNetworkInfo is null when there is no default network, which counts as
            // disconnected.
            var activeNetworkInfo = _connectivityManager.ActiveNetworkInfo;
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }

        [System.Obsolete]
        private void OnNetworkConnectivityChanged()
        {
            // Dereferences ConnectionInfo directly to log the supplicant state on every broadcast.
            StructuredLogger.Trace($"SupplicantState={_wifiManager.ConnectionInfo.SupplicantState}");

            var isConnected = IsNetworkConnected();
            StructuredLogger.Info($"Connectivity Changed:  isConnected={isConnected}");

            // The event is raised before the subject is updated, so handlers such as the one in
            // WaitForConnectionChange run first, synchronously on the receiver's call.
            NetworkConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(isConnected));
            _isConnectedSubject.OnNext(isConnected);
        }

        [System.Obsolete]
        public bool IsConnectedToSsid(string ssid)
        {
            ssid = "\"" + ssid + "\"";
            if (_wifiManager.ConfiguredNetworks == null)
            {
                return false;
            }
            
            // Compares against the quoted SSID built above; a configured entry that is not the
            // current connection returns false.
            var device = _wifiManager.ConfiguredNetworks.FirstOrDefault(n => n.Ssid == ssid);

            if (device != null && _wifiManager.ConnectionInfo != null)
            {
                if (_wifiManager.ConnectionInfo.NetworkId.Equals(device.NetworkId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unregister errors are logged, not rethrown, and the finally block clears the
        /// _networkCallback field whichever callback was passed.
        /// </summary>
        private void UnregisterNetworkCallback(ConnectivityManager.NetworkCallback networkCallback)
        {
            if (networkCallback != null)
            {
                try
                {
                    _connectivityManager.UnregisterNetworkCallback(networkCallback);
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
        }

        /// <summary>
        /// Resolves true once the event reports the wanted state (connected or disconnected);
        /// timeOut is in seconds, checked in 2-second steps, so 30 allows 15 checks.
        /// </summary>
        public async Task<bool> WaitForConnectionChange(bool waitForConnected, int timeOut, CancellationToken cancellationToken, string currentSsid = "")
        {
            var tcs = new TaskCompletionSource<bool>();

            EventHandler<ConnectivityChangedEventArgs> subscription = null;

            // The handler detaches itself on the first matching event; the subscribed check keeps
            // it from acting once cleanup has already run.
            subscription = (sender, e) =>
            {
                if (waitForConnected == e.IsConnected && subscribed)
                {
                    NetworkConnectivityChanged -= subscription;
                    subscribed = false;
                    tcs.TrySetResult(true);
                }
            };

            // A handler is attached only when none is marked as attached.
            if (!subscribed)
            {
                NetworkConnectivityChanged += subscription;
                subscribed = true;
            }

            try
            {
                // The loop stops when tcs finishes, either from a matching event or from being
                // cancelled on timeout or cancellation; an odd timeOut such as 5 counts 3, 1, -1
                // and cancels at the third tick, after 6 seconds.
                await Task.Run(async () =>
                {
                    do
                    {
                        await Task.Delay(TimeSpan.FromSeconds(2));
                        timeOut -= 2;

                        if (timeOut <= 0 || cancellationToken.IsCancellationRequested)
                        {
                            tcs.TrySetCanceled();
                        }
                    } while (!tcs.Task.IsCanceled && !tcs.Task.IsFaulted && !tcs.Task.IsCompleted);
                });

                StructuredLogger.Info($"Connection changed as expected: waitForConnected={waitForConnected}");

                // When tcs was cancelled, reading Result throws an AggregateException, which the
                // general catch below turns into false.
                return tcs.Task.Result;
            }
            catch (CancellationException te)
            {
                StructuredLogger.Warn($"Wait for connection was canceled: {te}");
                // Both catch paths detach the handler if it is still attached, so later events
                // cannot reach a wait that has already ended.
                if (subscribed)
                {
                    NetworkConnectivityChanged -= subscription;
                    subscribed = false;
                }
                return false;
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Error while waiting for connection: {e}");
                if (subscribed)
                {
                    NetworkConnectivityChanged -= subscription;
                    subscribed = false;
                }
                return false;
            }
        }

        [System.Obsolete]
        public Task<bool> DidAppConnectTo(string durableSsid, bool willRetry)
        {
            // The result depends only on whether the current connection matches the quoted SSID.
            return Task.FromResult(IsConnectedToSsid(durableSsid));
        }

        public Task<bool> IsWifiEnabled()
        {
            return Task.FromResult(_wifiManager.IsWifiEnabled);
        }

        public void OpenSettings()
        {
            //Open Wifi Intent
            var goWifi = new Intent(Android.Provider.Settings.ActionWifiSettings);
            // Opens the system WiFi settings screen from whatever activity Plugin.CurrentActivity
            // reports as current.
            CrossCurrentActivity.Current.Activity.StartActivity(goWifi);
        }

        /// <summary>
        /// Does nothing on Android.
        /// </summary>
        public void TriggerLocalNetworkPermissionsPrompt() { }

        public bool IsLocationProviderEnabled()
        {
            // Checks only the GPS provider, not network-based location.
            return _locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }
    }

    /// <summary>
    /// Bridges ConnectivityManager callbacks to the TaskCompletionSource passed in by ConnectToWifi
    /// and to the NetworkCallbackState event; OnAvailable binds the whole process to the offered
    /// network.
    /// </summary>
    public class DroidNetworkCallback : ConnectivityManager.NetworkCallback
    {
        public class NetworkCallbackStateEventArgs : EventArgs
        {
            public bool IsConnected { get; set; }

            public NetworkCallbackStateEventArgs(bool isConnected)
            {
                IsConnected = isConnected;
            }
        }

        private readonly ConnectivityManager _connectivityManager;
        private readonly WifiManager _wifiManager;
        /// <summary>
        /// Completed only through TrySet calls, so the first callback to report wins and later ones
        /// leave the result unchanged.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;

        public event EventHandler<NetworkCallbackStateEventArgs> NetworkCallbackState;

        public DroidNetworkCallback(WifiManager wifiManager, ConnectivityManager connectivityManager, TaskCompletionSource<bool> tcs)
        {
            _wifiManager = wifiManager;
            _connectivityManager = connectivityManager;
            _tcs = tcs;
        }

        public override void OnBlockedStatusChanged(Network network, bool blocked)
        {
            StructuredLogger.Debug($"OnBlockedStatusChanged: {blocked}");
            base.OnBlockedStatusChanged(network, blocked);
        }

        public override void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities)
        {
            StructuredLogger.Debug($"OnCapabilitiesChanged: {networkCapabilities}");
            base.OnCapabilitiesChanged(network, networkCapabilities);
        }

        public override void OnLinkPropertiesChanged(Network network, LinkProperties linkProperties)
        {
            StructuredLogger.Debug($"OnLinkPropertiesChanged: {linkProperties}");
            base.OnLinkPropertiesChanged(network, linkProperties);
        }

        public override void OnUnavailable()
        {
            // The network request could not be satisfied, so the waiting join reports false.
            _tcs.TrySetResult(false);
            StructuredLogger.Debug($"Network OnUnavailable");
            base.OnUnavailable();
        }

        public override void OnAvailable(Network network)
        {
            StructuredLogger.Debug($"Network available: {network}");

            if (network != null && _wifiManager.ConnectionInfo != null)
            {
                // Any previous binding is cleared before binding to the new network.
                ReleaseNetworkRoute();

                // The binding result decides both the event state and the value the join returns.
                if (CreateNetworkRoute(network))
                {
                    NetworkCallbackState?.Invoke(this, new NetworkCallbackStateEventArgs(true));
                    _tcs.TrySetResult(true);
                }
                else
                {
                    NetworkCallbackState?.Invoke(this, new NetworkCallbackStateEventArgs(false));
                    _tcs.TrySetResult(false);
                }
            }
            else
            {
                // Reached when the network or ConnectionInfo is null: the process is unbound and
                // the join reports false.
                ReleaseNetworkRoute();
                NetworkCallbackState?.Invoke(this, new NetworkCallbackStateEventArgs(false));
                _tcs.TrySetResult(false);
            }
            base.OnAvailable(network);
        }

        public override void OnLosing(Network network, int maxMsToLive)
        {
            StructuredLogger.Debug($"Losing network: {network}");
            base.OnLosing(network, maxMsToLive);
        }

        public override void OnLost(Network network)
        {
            // Unbinds so the process is not pinned to a network that is gone; the
            // TaskCompletionSource is left untouched.
            ReleaseNetworkRoute();

            StructuredLogger.Trace($"Lost connection to {network}");
            NetworkCallbackState?.Invoke(this, new NetworkCallbackStateEventArgs(false));
            base.OnLost(network);
        }

        public bool ReleaseNetworkRoute()
        {
            var networkRouteUpdated = false;
            if (_connectivityManager != null)
            {
                // Binding to null restores default routing; the return value tells whether the
                // binding changed.
                networkRouteUpdated = _connectivityManager.BindProcessToNetwork(null);
            }
            return networkRouteUpdated;
        }

        private bool CreateNetworkRoute(Network network)
        {
            var networkRouteUpdated = false;
            // API 23 and later use BindProcessToNetwork; otherwise, including when the manager is
            // null, the static SetProcessDefaultNetwork is used.
            if (_connectivityManager != null && (int)Build.VERSION.SdkInt >= 23)
            {
                networkRouteUpdated = _connectivityManager.BindProcessToNetwork(network);
            }
            else
            {
                networkRouteUpdated = ConnectivityManager.SetProcessDefaultNetwork(network);
            }
            return networkRouteUpdated;
        }
    }

    /// <summary>
    /// Forwards every received broadcast to the delegate, ignoring the intent contents.
    /// </summary>
    internal class ConnectionChangedBroadcastReceiver : BroadcastReceiver
    {
        internal delegate void OnConnectionChanged();

        private readonly OnConnectionChanged _onConnectionChanged;

        public ConnectionChangedBroadcastReceiver(OnConnectionChanged onConnectionChanged)
        {
            _onConnectionChanged = onConnectionChanged;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            _onConnectionChanged();
        }
    }
}
