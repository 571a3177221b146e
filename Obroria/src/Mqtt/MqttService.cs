/*
 * Keeps one MQTT connection open for the devices the things service reports, subscribing to each
 * device's topics and publishing updates to them. Reactive sources (credential changes, foreground
 * and background transitions, network changes, device list changes) either move the
 * AttemptConnection counter or call Disconnect directly. A counter value of -1 stops connecting,
 * and any other new value starts Connect. Connect fetches a signed URL and connects under
 * _connectionLock, and the client's connect callback then subscribes and sends a shadow get for
 * each device. Disconnect doubles as reconnect, and UpdateConnectionState derives the published
 * MqttState from the client's live IsConnected plus the in-progress and failed flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Redux;
using Obroria.RobotCore;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Mqtt;
using Obroria.RobotCore.Products;
using Obroria.Mqtt.Models;
using ReactiveUI;
using StructuredLogging;
using Obroria.Utils;
using Obroria.RobotCore.Api.Client.Models;
using MQTTnet.Exceptions;
using Newtonsoft.Json;

namespace Obroria.Mqtt
{
    public class MqttService : ReactiveObject, IMqttService, IDisposable, IObroriaMqttClientConnectedHandler, IObroriaMqttClientDisconnectedHandler
    {

        /// <summary>
        /// Grace period added to a token's expiry time when the constructor decides whether to
        /// connect at startup; it is public, static and settable, so changing it affects every
        /// instance.
        /// </summary>
        public static TimeSpan TokenExpirationBuffer = TimeSpan.FromMinutes(5);

        private MqttState _state = MqttState.Disconnected;
        public MqttState ConnectionState
        {
            get { return _state; }
            set
            {
                this.RaiseAndSetIfChanged(ref _state, value);
            }
        }

        /// <summary>
        /// Streams ConnectionState on the main-thread scheduler; WhenAnyValue also emits the
        /// current value to each new subscriber.
        /// </summary>
        public IObservable<MqttState> MqttConnectionState { get; }
        public IObservable<int> AttemptConnectChangedObservable { get; set; }
        public IObservable<Dictionary<string, ConnectedDevice>> ThingsDictionaryObservable { get; set; }
        public IObservable<Unit> ForeGroundObservable { get; set; }
        public IObservable<Unit> AlreadyInOrEnteredBackgroundObservable { get; set; }
        public IObservable<Object> CredentialsUpdatedObservable { get; set; }


        /// <summary>
        /// Number of non-normal disconnects tolerated before HandleDisconnectedAsync stops
        /// reconnecting; the check is strictly greater, so the eleventh such disconnect trips it.
        /// </summary>
        private readonly int FAIL_SAFE_DISCONNECTS_LIMIT = 10;
        private readonly IObroriaApi _mobileApi;
        private readonly ICredentialsService _credentialsService;
        private readonly IThingsService _thingsService;
        private readonly IProductService _productService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IConnectivityService _connectivityService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private const int STOP_CONNECTING = -1;
        private readonly CompositeDisposable _disposable;

        private int _disconnects;

        private CancellationTokenSource _inFlightRequestCancellationToken;
        private CancellationTokenSource _publishCancellationToken;
        /// <summary>
        /// Maps each thing name to its base model number; it is replaced wholesale in
        /// ThingsChanged, and every topic helper indexes it by thing name, so a name that is not in
        /// it throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _thingModels;
        /// <summary>
        /// Both gate and trigger for connecting: -1 (STOP_CONNECTING) means stay disconnected and
        /// any value of 0 or more allows connecting. RaiseAndSetIfChanged only notifies on a real
        /// change, so incrementing is how callers request a fresh attempt, while setting -1 again
        /// when it is already -1 does nothing.
        /// </summary>
        private int _attemptConnection = -1;
        public int AttemptConnection
        {
            get { return _attemptConnection; }
            set
            {
                this.RaiseAndSetIfChanged(ref _attemptConnection, value);
            }
        }

        /// <summary>
        /// Set while a connect or subscribe attempt runs, so Connect returns early instead of
        /// starting a second one; only UpdateConnectionState and ForceRefreshMqttConnection write
        /// it.
        /// </summary>
        private bool _mqttStatusInProgress = false;
        private bool _mqttConnectionFailed = false;
        private bool _appIsBackgrounded = false;
        /// <summary>
        /// Serializes the client connect in Connect with the teardown in Disconnect; _publishLock
        /// likewise keeps one publish in flight.
        /// </summary>
        private SemaphoreSlim _connectionLock = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _publishLock = new SemaphoreSlim(1, 1);
        private IObroriaMqttClient _mqttClient;
        /// <summary>
        /// True only after Subscribe finished with no caught exception; Disconnect uses it to tell
        /// whether a connected client is still mid-subscribe and needs its request canceled.
        /// </summary>
        private bool _subscribed = false;

        private IForegroundBackgroundMonitor _foregroundMonitor;

        public MqttService(IObroriaApi obroriaApi,
            ICredentialsService credentialsService,
            IThingsService thingsService,
            IForegroundBackgroundMonitor foregroundMonitor,
            IObroriaMqttClient mqttClient,
            IProductService productService,
            IAppConfiguration appConfiguration,
            IConnectivityService connectivityService,
            IObroriaMqttMessageReceiver messageReceiver,
            IXamarinFormsDevice xamarinFormsDevice)
        {
            _mobileApi = obroriaApi;
            _thingsService = thingsService;
            _credentialsService = credentialsService;
            _foregroundMonitor = foregroundMonitor;
            _productService = productService;
            _appConfiguration = appConfiguration;
            _connectivityService = connectivityService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _state = MqttState.Disconnected;
            _disconnects = 0;

            _disposable = new CompositeDisposable();

            // Moves AttemptConnection from -1 to 0 before the subscriptions below exist; when
            // AttemptConnectChangedObservable is subscribed, WhenAnyValue replays this 0, which
            // runs Connect once.
            AttemptConnection++;
            _thingModels = new Dictionary<string, string>();
            _subscribed = false;

            _mqttClient = mqttClient;
            _mqttClient.SetDisconnectedHandler(this);
            _mqttClient.SetConnectHandler(this);
            _mqttClient.SetMessageReceivedHandler(messageReceiver);

            MqttConnectionState = this.WhenAnyValue(r => r.ConnectionState)
                                                .ObserveOn(RxApp.MainThreadScheduler);

            CredentialsUpdatedObservable = _credentialsService.WhenCredentialsUpdated;
            // A credential change runs Disconnect, and Disconnect's final step reconnects when
            // AttemptConnection is not -1, so the next GetConnectionDetails reads the new
            // credentials.
            CredentialsUpdatedObservable.Subscribe(async (_) =>
                await Disconnect()
            ).DisposeWith(_disposable);

            AlreadyInOrEnteredBackgroundObservable = _foregroundMonitor.AlreadyInOrWhenEnterBackground();
            // Entering the background, or already being there at subscribe time, sets the flag
            // that makes Connect and UpdateConnectionState do nothing, then sets -1, which runs
            // Disconnect through the AttemptConnection subscription.
            AlreadyInOrEnteredBackgroundObservable.Subscribe(check =>
            {
                _appIsBackgrounded = true;// maybe we don't want to disconnect just yet but we do need to set IsBackgrounded to prevent the next stuff
                UpdateConnectionState(_mqttStatusInProgress, _mqttConnectionFailed);
                AttemptConnection = STOP_CONNECTING;
            }
            ).DisposeWith(_disposable);

            ForeGroundObservable = _foregroundMonitor.EnterForeground();
            // On foreground the state can show Connecting at once, while wasForegrounded keeps
            // _mqttStatusInProgress false so Connect is not blocked; the increment then starts the
            // reconnect, turning -1 into 0.
            ForeGroundObservable.Subscribe(check =>
                {
                    _appIsBackgrounded = false;
                    UpdateConnectionState(true, _mqttConnectionFailed, true);
                    ++AttemptConnection;
                }
		    ).DisposeWith(_disposable);

            AttemptConnectChangedObservable = this.WhenAnyValue(r => r.AttemptConnection);
            // Values above -1 run Connect and -1 runs Disconnect; see AttemptConnectionChanged.
            AttemptConnectChangedObservable.Subscribe(async details =>
                await AttemptConnectionChanged(details > -1)
            ).DisposeWith(_disposable);

            ThingsDictionaryObservable = _thingsService.ThingsDictionaryObservable;
            // A device list whose names differ from _thingModels replaces it and reconnects, which
            // resubscribes to the new set.
            ThingsDictionaryObservable.Subscribe(async dict =>
                await ThingsChanged(dict)
            ).DisposeWith(_disposable);

            _connectivityService.NetworkConnectivityChanged += ConnectivityChanged;

            Option<AuthInfo> maybeAuthInfo = _credentialsService.GetAuthInfo();

            if (maybeAuthInfo.IsSome)
            {
                AuthInfo authInfo = maybeAuthInfo.Value;
                // Connects at startup only if the stored token's expiry plus TokenExpirationBuffer
                // is still in the future. For example, with the five-minute buffer a token that
                // expired three minutes ago passes, while one that expired ten minutes ago does
                // not. Task.Run keeps the constructor from waiting on the network.
                if ((authInfo.ExpiresAt + TokenExpirationBuffer) > DateTime.UtcNow)
                {
                    // Start up the MQTT connection
                    Task.Run(async () => await Connect());
                }
            }

            StructuredLogger.Debug("[MQTT Service] Initialized");
        }

        /// <summary>
        /// Returns null when there are no stored credentials or the URL request throws, and Connect
        /// treats that as no auth information; otherwise it returns the signed URL details plus the
        /// access token.
        /// </summary>
        private async Task<ObroriaMqttAuthInfo> GetConnectionDetails()
        {
            Option<AuthInfo> maybeAuthInfo = _credentialsService.GetAuthInfo();

            if (maybeAuthInfo.IsSome)
            {
                try
                {
                    // Requests the signed websocket URL first; the credentials are then read again
                    // instead of reusing the value checked above, and the three URL fields are
                    // copied into a new MqttUrlResult.
                    MqttUrlResult mqttUrlResult = await _mobileApi.GetMqttSignedUrl(CancellationToken.None);

                    maybeAuthInfo = _credentialsService.GetAuthInfo();
                    AuthInfo authInfo = maybeAuthInfo.Value;

                    return new ObroriaMqttAuthInfo()
                    {
                        AccessToken = authInfo.AccessToken,
                        mqttUrlResult = new Obroria.RobotCore.Api.Client.Models.MqttUrlResult()
                        {
                            SignedUrl = mqttUrlResult.SignedUrl,
                            SignedToken = mqttUrlResult.SignedToken,
                            AuthorizerName = mqttUrlResult.AuthorizerName
                        }
                    };
                }
                catch (global::System.Exception e)
                {
                    StructuredLogger.Debug($"[MQTT Service] GetConnectionDetails -> Error getting connection details: {e.ToString()}");
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if required conditions are met and then connects to MQTT over websockets if so.
        /// </summary>
        public async Task Connect()
        {
            try
            {
                // Nothing is connected without at least one thing to subscribe to, or while
                // backgrounded; that path only refreshes the displayed state.
                if (_thingModels.Count > 0 && !_appIsBackgrounded)
                {
                    // An attempt already running or an open connection ends the call here, so
                    // repeated triggers do not stack connects; when connected, the state is
                    // republished from the current flags.
                    if (_mqttClient.IsConnected || _mqttStatusInProgress)
                    {
                        if (_mqttClient.IsConnected)
                        {
                            UpdateConnectionState(_mqttStatusInProgress, _mqttConnectionFailed);
                        }
                        StructuredLogger.Debug($"[MQTT Service] Already connected(ing): MQTT connection status: {_mqttClient.IsConnected}");
                        return;
                    }
                    else
                    {
                        // Marks the attempt as in progress (state Connecting when credentials
                        // exist) before the network call, so concurrent Connect calls take the
                        // early return above.
                        UpdateConnectionState(true, _mqttConnectionFailed);
                        ObroriaMqttAuthInfo mqttInfo = await GetConnectionDetails();

                        if (mqttInfo != null)
                        {

                            try
                            {
                                await _connectionLock.WaitAsync();
                                // Checked again inside the lock because the connection may have
                                // changed while waiting for it.
                                if (!_mqttClient.IsConnected)
                                {
                                    StructuredLogger.Debug("[MQTT Service] Auth information found, attempting to connect");
                                    // Each attempt gets a fresh token source, which Disconnect
                                    // cancels to abort a connect still running. The connection
                                    // result arrives through HandleConnectedAsync, which this
                                    // service registered with the client.
                                    _inFlightRequestCancellationToken = new CancellationTokenSource();

                                    await _mqttClient.ConnectAsync(mqttInfo.mqttUrlResult, mqttInfo.AccessToken, _inFlightRequestCancellationToken.Token);
                                }
                                else
                                {
                                    StructuredLogger.Debug("[MQTT Service] Don't need to try and connect as we are already connected");
                                }
                            }
                            catch (TaskCanceledException)
                            {
                                // A cancellation only logs and leaves the state flags as they are.
                                StructuredLogger.Debug("[MQTT Service] Connect canceled");
                            }
                            catch (Exception e)
                            {
                                // Any other failure shows ConnectionFailed and sets -1, which
                                // makes the AttemptConnection subscription run Disconnect;
                                // connecting resumes only when something increments the counter
                                // again.
                                StructuredLogger.Debug($"[MQTT Service] Exception from MQTT connect: {e}");
                                UpdateConnectionState(false, true);
                                AttemptConnection = STOP_CONNECTING;
                            }
                            finally
                            {
                                _connectionLock.Release();
                            }
                        }
                        else
                        {
                            StructuredLogger.Debug("[MQTT Service] No auth information, not connecting");
                            UpdateConnectionState(false, _mqttConnectionFailed);
                        }
                    }
                }
                else
                {
                    UpdateConnectionState(false, _mqttConnectionFailed);
                }
            }
            catch (Exception e)
            {
                // Exceptions outside the inner try mark the connection failed but, unlike the
                // inner handler, leave AttemptConnection unchanged.
                StructuredLogger.Debug($"[MQTT Service] Exception in Connect() locked thread: {e}");
                UpdateConnectionState(false, true);
            }
        }

        #region IObroriaMqttClientConnectedHandler Members

        /// <summary>
        /// On success the flags become not in progress and not failed, so the state becomes
        /// Connected if the client reports connected, and every thing is subscribed under a new
        /// cancellable token. Any other result code shows ConnectionFailed and calls Connect again;
        /// the in-progress flag is now false, so that call is not skipped.
        /// </summary>
        public Task HandleConnectedAsync(Obroria.Mqtt.Models.ConnectResultCode resultCode)
        {
            if (resultCode == Obroria.Mqtt.Models.ConnectResultCode.Success)
            {
                StructuredLogger.Debug("[MQTT Service] Connect successful, going to subscribe");
                UpdateConnectionState(false, false);
                _inFlightRequestCancellationToken = new CancellationTokenSource();
                return Subscribe(_inFlightRequestCancellationToken.Token);
            }
            else
            {
                StructuredLogger.Debug("[MQTT Service] Connect failed, trying again");
                UpdateConnectionState(false, true);
                return Connect();
            }
        }

        #endregion

        /// <summary>
        /// Loops through each Thing in the _thingModels List and subscribes to the applicable topics within it.
        /// </summary>
        private async Task Subscribe(CancellationToken externalToken)
        {

            StructuredLogger.Debug($"[MQTT Service] Connected. Subscribing with {_thingModels.Count} things");
            bool allSubscriptionsSuccessful = true;
            // Things are handled one after another, and a thing is skipped when the client is no
            // longer connected.
            if (_thingModels.Count > 0)
            {
                foreach (string duid in _thingModels.Keys)
                {
                    if (_mqttClient.IsConnected)
                    {
                        try
                        {
                            ObroriaMqttClientSubscribeResult subscriptionResult = await _mqttClient.SubscribeAsync(GetSubscribeTopics(duid).ToArray(), externalToken);
                            // The shadow get is sent only when the client returned one result per
                            // requested topic; it is a message with an empty payload on the
                            // thing's shadow get topic.
                            if (subscriptionResult.Items.Count == GetSubscribeTopics(duid).Count)
                            {
                                StructuredLogger.Debug($"[MQTT Service] Subscription complete for {duid}. All topics successful");

                                IncomingMessage publishMessage = new IncomingMessage()
                                {
                                    Payload = "",
                                    Topic = ShadowGetTopic(duid)
                                };

                                // Checked before publishing so that a Disconnect that ran during
                                // the subscribe stops this publish; the thrown exception goes to
                                // the catch below like any other cancellation.
                                if (externalToken.IsCancellationRequested)
                                {
                                    StructuredLogger.Debug("[MQTT Service] Task Canceled!");
                                    throw new TaskCanceledException();
                                }

                                await _mqttClient.PublishAsync(publishMessage, externalToken);
                                StructuredLogger.Debug($"[MQTT Service] Sent a shadow/get for {duid}");
                            }
                        }
                        catch (Exception e)
                        {
                            // Cancellation and communication errors are treated as transient: the
                            // state shows ConnectionFailed only if the client is still connected,
                            // and reconnect attempts continue. Any other error shows
                            // ConnectionFailed and sets -1, which triggers Disconnect.
                            if (e is TaskCanceledException || e is MqttCommunicationTimedOutException || e is MqttCommunicationException)
                            {
                                if (_mqttClient.IsConnected)
                                {
                                    UpdateConnectionState(false, true);
                                }
                            }
                            else
                            {
                                UpdateConnectionState(false, true);
                                AttemptConnection = STOP_CONNECTING;
                            }

                            // Whatever its previous value, the flag ends false after any caught
                            // exception, so _subscribed stays false for this run.
                            allSubscriptionsSuccessful = !allSubscriptionsSuccessful ? false : false;
                        }
                    }
                }
            }

            _subscribed = allSubscriptionsSuccessful;
        }

        /// <summary>
        /// Loops through each Thing in the _thingModels List and unsubscribes from the applicable topics within it.
        /// </summary>
        public async Task Unsubscribe()
        {
            StructuredLogger.Debug("[MQTT Service] Unsubscribing");
            if (_thingModels.Count > 0)
            {
                // Topic strings are collected per thing and unsubscribed in one call; a count
                // mismatch is only left unlogged, and _subscribed is cleared afterwards either
                // way.
                foreach (KeyValuePair<string, string> durable in _thingModels)
                {
                    List<string> unsubscribeList = new List<string>();
                    foreach (var topic in GetSubscribeTopics(durable.Key))
                    {
                        unsubscribeList.Add(topic.Topic);
                    }
                    ObroriaMqttUnsubscribeResult subscriptionResult = await _mqttClient.UnsubscribeAsync(unsubscribeList);
                    if (subscriptionResult.Items.Count == GetSubscribeTopics(durable.Key).Count)
                    {
                        StructuredLogger.Debug($"[MQTT Service] Unsubscribe complete for {durable.Key}. All topics successful");
                    }
                }
            }

            _subscribed = false;
        }

        /// <summary>
        /// Formats multiple subscription topics and puts them into a List
        /// </summary>
        /// <param name="thingName">Thing Name</param>
        /// <returns></returns>
        private List<ObroriaMqttTopicFilter> GetSubscribeTopics(string thingName)
        {
            // The product type may be null when the model number is unknown to the product
            // service, and it is passed on as is; the topic list also depends on the configured
            // API stage.
            ProductType productType = _productService.GetProductTypeOrNull(_thingModels[thingName]);

            List<string> topics = MqttHelpers.SubscribeTopics(productType, thingName, _appConfiguration.GetApiStage());

            List<ObroriaMqttTopicFilter> subscribeTopics = new List<ObroriaMqttTopicFilter>();
            foreach (var t in topics)
            {
                // Every topic is requested at QoS One, MQTT's at-least-once delivery.
                subscribeTopics.Add(new ObroriaMqttTopicFilter()
                {
                    Topic = t,
                    QoS = QualityOfService.One
                });
            }
            return subscribeTopics;
        }

        private string ShadowGetTopic(string thingName)
        {
            ProductType productType = _productService.GetProductTypeOrNull(_thingModels[thingName]);

            // Named-shadow model types use the named-shadow topic; a null product type falls back
            // to the classic shadow topic.
            if (productType != null && productType.ModelType.IsNamedShadow())
                return MqttHelpers.MqttGetNamedShadowTopic(thingName);

            return MqttHelpers.MqttGetShadowTopic(thingName);
        }

        private string ShadowUpdateTopic(string thingName)
        {
            ProductType productType = _productService.GetProductTypeOrNull(_thingModels[thingName]);

            // Same choice as ShadowGetTopic, applied to the update topic.
            if (productType != null && productType.ModelType.IsNamedShadow())
                return MqttHelpers.MqttNamedShadowUpdateTopic(thingName);

            return MqttHelpers.MqttShadowUpdateTopic(thingName);
        }

        public async Task Disconnect()
        {
            try
            {
                try
                {
                    await _connectionLock.WaitAsync();

                    // A connect or subscribe still running (Connecting, or Connected but not yet
                    // subscribed) is canceled through its token; ConnectionState is assigned later
                    // on the main thread, so this reads the last value already applied.
                    if (ConnectionState == MqttState.Connecting || (ConnectionState == MqttState.Connected && !_subscribed))
                    {
                        StructuredLogger.Debug("Canceling any active requests");
                        _inFlightRequestCancellationToken?.Cancel();
                        StructuredLogger.Debug("Tasks are canceled");
                    }

                    if (_mqttClient.IsConnected)
                    {
                        // Sets the in-progress flag before closing the connection, so a Connect
                        // triggered in the meantime returns early.
                        UpdateConnectionState(true, _mqttConnectionFailed);
                        await _mqttClient.DisconnectAsync();
                    }

                    try
                    {
                        // Any exception from canceling, such as when the source is null or already
                        // disposed by PublishToTopic, is ignored.
                        _publishCancellationToken.Cancel();
                    }
                    catch (Exception) { }

                    _subscribed = false;
                }
                catch (Exception e)
                {
                    // Any failure during teardown shows ConnectionFailed and sets -1, so the
                    // reconnect in the finally block is skipped.
                    StructuredLogger.Debug($"[MQTT Service] Exception in Disconnect() locked thread: {e}");
                    UpdateConnectionState(false, true);
                    AttemptConnection = STOP_CONNECTING;
                }
            }
            finally
            {
                _connectionLock?.Release();
                // Disconnect also acts as reconnect: unless connecting is stopped (-1) or the
                // state already shows Connecting, Connect runs after the lock is released.
                // ThingsChanged and credential updates depend on this.
                if ((AttemptConnection > STOP_CONNECTING) && (ConnectionState != MqttState.Connecting))
                {
                    await Connect();
                }
            }
        }

        #region IObroriaMqttClientDisconnectedHandler Members

        public Task HandleDisconnectedAsync(DisconnectReason reason, Exception e)
        {
            StructuredLogger.Debug("[MQTT Service] Disconnecting!! " + reason.ToString());
            if (e != null)
            {
                StructuredLogger.Debug("[MQTT Service] Disconnecting exception: " + e?.ToString());
            }
            // Only non-normal disconnects count toward the fail-safe limit; the counter returns to
            // 0 whenever AttemptConnectionChanged(true) runs.
            if (reason != DisconnectReason.NormalDisconnect)
            {
                _disconnects++;
            }

            // some failsafe logic in case we get disconnects but get hit with this method too many times, something else is wrong.
            bool resetAttempts = _disconnects > FAIL_SAFE_DISCONNECTS_LIMIT ? true : false;

            // Too many disconnects, or no network, stops reconnecting by setting -1, and
            // ConnectivityChanged increments it again once the network returns. Example: with the
            // limit at 10, _disconnects of 11 makes resetAttempts true and the state
            // ConnectionFailed.
            if (resetAttempts || !_connectivityService.IsNetworkConnected()) AttemptConnection = STOP_CONNECTING;

            UpdateConnectionState(false, resetAttempts || _mqttConnectionFailed);
            // Disconnect is started without awaiting, so the handler returns at once; its finally
            // step may reconnect when AttemptConnection is still 0 or more.
            Disconnect();
            return Task.CompletedTask;
        }

        #endregion

        private async Task AttemptConnectionChanged(bool attempt)
        {
            StructuredLogger.Debug("[MQTT Service] Attempt Connection changed to: " + attempt.ToString());
            // True when AttemptConnection is 0 or more.
            if (attempt)
            {
                _disconnects = 0;
                await Connect();
            }
            else
            {
                await Disconnect();
            }
        }
        private async Task ThingsChanged(Dictionary<string, ConnectedDevice> durables)
        {
            if (durables != null)
            {
                // Only the sets of thing names are compared, in both directions. For example, old
                // {A,B} and new {A,C} differ because C is new and B is gone, while a changed model
                // number under the same name does not count. A null dictionary is ignored.
                if (durables.Keys.Except(_thingModels.Keys).Any() || _thingModels.Keys.Except(durables.Keys).Any())
                {
                    StructuredLogger.Debug("[MQTT Service] Things have changed");
                    Dictionary<string, string> updatedThingModels = new Dictionary<string, string>();
                    foreach (var one in durables)
                    {
                        updatedThingModels[one.Key] = one.Value.BaseModelNumber;
                    }
                    // The map is replaced rather than edited, and Disconnect then reconnects and
                    // resubscribes with it.
                    _thingModels = updatedThingModels;
                    StructuredLogger.Debug($"[MQTT Service] Things changed, disconnecting");
                    await Disconnect();
                }
                else
                {
                    StructuredLogger.Debug("[MQTT Service] Already subscribed to all things topics");
                }
            }
        }

        private void ConnectivityChanged(object sender, ConnectivityChangedEventArgs args)
        {
            // Ignored while backgrounded. Regaining the network increments the counter (for
            // example -1 to 0, or 3 to 4) to trigger Connect, and losing it sets -1 to trigger
            // Disconnect.
            if (!_appIsBackgrounded) AttemptConnection = args.IsConnected ? AttemptConnection + 1 : STOP_CONNECTING;
        }

        /// <summary>
        /// Updates MqttState object based on inputs along with the MqttClient.IsConnected property
        /// </summary>
        /// <param name="mqttStatusInProgress">Whether or not a connect or subscribe attempt is in preogress</param>
        /// <param name="mqttConnectionFailed">The MQTT connection has failed</param>
        private void UpdateConnectionState(bool mqttStatusInProgress, bool mqttConnectionFailed, bool wasForegrounded = false)
        {
            // Does nothing while backgrounded, leaving both the state and the stored flags
            // untouched.
            if (!_appIsBackgrounded)
            {
                MqttState state;

                // When the client is not connected, an attempt running or a fresh foreground
                // together with stored credentials gives Connecting; otherwise a failure gives
                // ConnectionFailed and anything else gives Disconnected. When the client is
                // connected, a failure gives ConnectionFailed and anything else gives Connected.
                if (!_mqttClient.IsConnected)
                {
                    Option<AuthInfo> maybeAuthInfo = _credentialsService.GetAuthInfo();
                    if ((mqttStatusInProgress || wasForegrounded) && maybeAuthInfo.IsSome)
                    {
                        state = MqttState.Connecting;
                    }
                    else
                    {
                        if (mqttConnectionFailed)
                        {
                            state = MqttState.ConnectionFailed;
                        }
                        else
                        {
                            state = MqttState.Disconnected;
                        }
                    }
                }
                else
                {
                    if (mqttConnectionFailed)
                    {
                        state = MqttState.ConnectionFailed;
                    }
                    else
                    {
                        state = MqttState.Connected;
                    }
                }

                // A foreground call shows Connecting without recording an attempt, so the Connect
                // that follows is not stopped by its in-progress check.
                _mqttStatusInProgress = mqttStatusInProgress && !wasForegrounded;
                _mqttConnectionFailed = mqttConnectionFailed;

                // ConnectionState is assigned later on the main thread, so code that reads it
                // right after this call may still see the old value.
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    StructuredLogger.Debug($"[MQTT Service] Updating Mqtt Connection State: {state}");
                    ConnectionState = state;
                });
            }
        }

        /// <summary>
        /// Publishes MQTT Topic with payload
        /// </summary>
        /// <param name="thingName">Thing/device name</param>
        /// <param name="updates">Any object to turn into a JSON blob</param>
        /// <returns></returns>
        public async Task<bool> PublishShadowUpdate(string thingName, object updates)
        {
            // thingName must be a key in _thingModels, since ShadowUpdateTopic looks up its model
            // there.
            return await PublishToTopic(ShadowUpdateTopic(thingName), updates);
        }

        public async Task<bool> PublishToTopic(string topic, object payload)
        {
            // Null properties are left out of the JSON, and the text is sent both as a string and
            // as UTF-8 bytes.
            string serializedData = JsonConvert.SerializeObject(payload, Formatting.None, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            IncomingMessage message = new IncomingMessage()
            {
                Topic = topic,
                Payload = serializedData,
                BinaryPayload = Encoding.UTF8.GetBytes(serializedData)
            };
            var ret = ObroriaMqttClientPublishReasonCode.Failure;
            // One publish at a time, so _publishCancellationToken always refers to the single
            // in-flight publish that Disconnect can cancel.
            // After disposal there is no lock: the publish then fails on the disposed client and reports Failure.
            await (_publishLock?.WaitAsync() ?? Task.CompletedTask);
            try
            {
                _publishCancellationToken = new CancellationTokenSource();
                ret = await _mqttClient.PublishAsync(message, _publishCancellationToken.Token);
            }
            catch (Exception) { }
            finally
            {
                _publishCancellationToken.Dispose();
                _publishLock?.Release();
            }
            // Returns true only for a Success reason code; any exception, including cancellation
            // by Disconnect, is swallowed above and leaves Failure, which returns false.
            return ret == ObroriaMqttClientPublishReasonCode.Success;
        }

        public async Task ForceRefreshMqttConnection()
        {
            // Clears the flags that would make Connect return early, then tears down; Disconnect
            // may already reconnect by itself, and the increment requests one more attempt,
            // turning -1 into 0.
            _mqttStatusInProgress = false;
            _appIsBackgrounded = false;
            await Disconnect();

            AttemptConnection++;
        }

        #region IDisposable Support
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Runs once; the disposing branch releases the Rx subscriptions, the client, both
            // token sources and both locks. The lock fields are then set to null in either case,
            // which is the state PublishToTopic handles.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _disposable?.Dispose();
                    _mqttClient?.Dispose();
                    _inFlightRequestCancellationToken?.Dispose();
                    _publishCancellationToken?.Dispose();
                    _publishLock?.Dispose();
                    _connectionLock?.Dispose();
                }

                _connectionLock = null;
                _publishLock = null;
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
