/*
 * View model for a form where the user types in a Wi-Fi network by hand: its name, a password, a
 * security type chosen from translated labels, and a channel from 1 to 11. The setters of Ssid,
 * Password and SecurityTypesSelectedIndex recompute validity flags and the matching error flags.
 * Errors stay hidden until the first press of NextCommand sets _startCheckingValidation. When
 * every check passes, NextCommand dispatches PasswordEntered and then Next to the store, and
 * queues FinalizePairing on the main thread. CloseModalCommand dispatches OtherNetworkCloseModal,
 * and both commands log an analytics event on every press.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.HomeWifiConnection;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore;
using ReactiveUI;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.Ui.Provisioning
{
    public class WifiOtherNetworkPageViewModel : ReactiveObject
    {
        private readonly IAppStore _store;
        /// <summary>
        /// Assigned once in the constructor; the view binds to it to submit the form.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NextCommand;
        private readonly IAnalyticsService _analyticsService;
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        
        private List<string> _securityTypes;
        private List<string> _channels;
        private bool _startCheckingValidation = false;
        /// <summary>
        /// Maps each translated label shown in the picker to the security code sent with the
        /// credentials. Its keys fill SecurityTypes, so a picker index is turned back into a code
        /// through this dictionary.
        /// </summary>
        private IDictionary<string, string> _securityTypeMaps;
        
        public List<string> SecurityTypes
        {
            get => _securityTypes;
            set => this.RaiseAndSetIfChanged(ref _securityTypes, value);
        }
        public List<string> Channels
        {
            get => _channels;
            set => this.RaiseAndSetIfChanged(ref _channels, value);
        }

        public WifiOtherNetworkPageViewModel(IAppStore store,IAnalyticsService analyticsService)
        {
            _store = store;
            _analyticsService = analyticsService;

            // The collection initializer calls Add for each pair, so two labels that translate to
            // the same string would throw ArgumentException here.
            _securityTypeMaps = new Dictionary<string, string>
            {
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wpa2_mixed"),
                    "WPA2_MIXED_PSK"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wpa2_aes"), "WPA2_AES_PSK"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wpa2_tkip"), "WPA2_TKIP_PSK"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wpa_mixed"), "WPA_MIXED_PSK"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wpa_aes"), "WPA_AES_PSK"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wpa_tkip"), "WPA_TKIP_PSK"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wep_shared"), "WEP_SHARED"
                },
                {
                    TranslateExtension.StringProviderService.GetString("other_network_wep"), "WEP_PSK"
                },
                {TranslateExtension.StringProviderService.GetString("other_network_open"), "OPEN"}
            };

            SecurityTypes = new List<string>();
            // The picker lists the translated labels, not the codes.
            SecurityTypes.AddRange(_securityTypeMaps.Keys);
            
            Channels = new List<string>()
            {
                "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11"
            };
            
            // These must come after both lists are filled, because the setters index into them.
            // Index 0 sets SecurityType to the first key's code and Channel to 1. While Password
            // is still null, ValidPassword is true only if that code is "OPEN".
            SecurityTypesSelectedIndex = 0;
            ChannelSelectedIndex = 0;

            NextCommand = ReactiveCommand.Create(() =>
            {
                // The flag is set before the error flags are computed, so the first press shows
                // any errors. From then on, the Ssid and Password setters update their error flags
                // as the user types.
                _startCheckingValidation = true;
                ShowSsidError = !ValidRobotSsid && _startCheckingValidation;
                ShowPasswordError = !ValidPassword && _startCheckingValidation;

                // ValidRobotSsid stays false until Ssid is first set, so pressing Next on an
                // untouched form dispatches nothing.
                if (ValidRobotSsid && ValidPassword && ValidSecurityType)
                {
                    _store.Dispatch(new PasswordEntered(Ssid, Password, SecurityType, Channel));
                    _store.Dispatch(new Next());

                    // FinalizePairing is queued on the main thread, so it runs after
                    // PasswordEntered and Next have been dispatched.
                    Device.BeginInvokeOnMainThread(()=>_store.Dispatch(new FinalizePairing()));
                }
                
                // Logged on every press, whether or not validation passed.
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiOtherNetworkPage,AnalyticsConstants.Pairing.WifiOtherNetworkPageNext, null);
            });

            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new OtherNetworkCloseModal());
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiOtherNetworkPage,AnalyticsConstants.Pairing.CloseOtherNetworkPage, null);
            });

        }
        
        private string _ssid;

        public string Ssid
        {
            get => _ssid;
            set 
            {
                // An empty or null name is invalid, so "" gives false. The flags are updated
                // before the value is stored and change is raised.
                ValidRobotSsid = !string.IsNullOrEmpty(value);
                ShowSsidError = !ValidRobotSsid && _startCheckingValidation; ;
                
                this.RaiseAndSetIfChanged(ref _ssid, value);
            }
        }
       
        private bool _showSsidError;

        public bool ShowSsidError
        {
            get => _showSsidError;
            set => this.RaiseAndSetIfChanged(ref _showSsidError, value);
        }
       
        private bool _validRobotSsid;

        public bool ValidRobotSsid
        {
            get => _validRobotSsid;
            set => this.RaiseAndSetIfChanged(ref _validRobotSsid, value);
        }

        private string _password;

        public string Password
        {
            get => _password;
            set
            {
                // Checked against the current SecurityType: with "OPEN" an empty password is
                // valid, and with "WPA2_AES_PSK" it is not.
                ValidPassword = !string.IsNullOrEmpty(value) || string.Equals(SecurityType, "OPEN");
                ShowPasswordError = !ValidPassword && _startCheckingValidation;
                
                this.RaiseAndSetIfChanged(ref _password, value);
            }
        }
               
        private bool _showPasswordError;

        public bool ShowPasswordError
        {
            get => _showPasswordError;
            set => this.RaiseAndSetIfChanged(ref _showPasswordError, value);
        }

        private bool _validPassword;

        public bool ValidPassword
        {
            get => _validPassword;
            set => this.RaiseAndSetIfChanged(ref _validPassword, value);
        }
        
        private bool _passwordVisible;

        public bool PasswordVisible
        {
            get => _passwordVisible;
            set => this.RaiseAndSetIfChanged(ref _passwordVisible, value);
        }

        private int _securityTypesSelectedIndex;

        public int SecurityTypesSelectedIndex
        {
            get => _securityTypesSelectedIndex;
            set
            {
                // value picks a label from SecurityTypes, which is then looked up in the map. An
                // index outside 0 to 8 throws. Every mapped code is a non-empty literal, so
                // ValidSecurityType is true after any valid index.
                SecurityType = _securityTypeMaps[SecurityTypes[value]];
                ValidSecurityType = !string.IsNullOrEmpty(SecurityType);
                ShowSecurityTypeError = !ValidSecurityType && _startCheckingValidation;
                // Password validity is recomputed because the rule depends on the type. For
                // example, an empty password becomes valid when the user switches to OPEN and
                // invalid again when they switch back to a WPA type.
                ValidPassword = !string.IsNullOrEmpty(Password) || string.Equals(SecurityType, "OPEN");
                // Hides the password field for open networks.
                PasswordVisible = !string.Equals(SecurityType, "OPEN");
                                
                this.RaiseAndSetIfChanged(ref _securityTypesSelectedIndex, value);
            }
        }
        
        private string _securityType;

        public string SecurityType
        {
            get => _securityType;
            set => this.RaiseAndSetIfChanged(ref _securityType, value);
        }
               
        private bool _showSecurityTypeError;

        public bool ShowSecurityTypeError
        {
            get => _showSecurityTypeError;
            set => this.RaiseAndSetIfChanged(ref _showSecurityTypeError, value);
        }
        private bool _validSecurityType;

        public bool ValidSecurityType
        {
            get => _validSecurityType;
            set => this.RaiseAndSetIfChanged(ref _validSecurityType, value);
        }
        
        private int _channelsSelectedIndex;

        public int ChannelSelectedIndex
        {
            get => _channelsSelectedIndex;
            set
            {
                // Channel numbers are stored as strings for the picker and parsed back, so index 0
                // gives 1 and index 10 gives 11. An index outside the list throws before anything
                // is stored.
                Channel = int.Parse(Channels[value]);
                this.RaiseAndSetIfChanged(ref _channelsSelectedIndex, value);
            }
        }

        private int _channel;

        public int Channel
        {
            get => _channel;
            set => this.RaiseAndSetIfChanged(ref _channel, value);
        }
    }
}
