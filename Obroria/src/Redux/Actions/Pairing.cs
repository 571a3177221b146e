/*
 * Actions raised while pairing a device. Most are bare signals. The Wi-Fi request carries the
 * network name, password, a security type string and a channel number. The token request carries
 * one token string, and SetPosition carries an integer position.
 */
namespace Obroria.Redux.Actions.Pairing
{
    public class CloseWhitelistErrorModal : ReduxAction
    {
    }

    public class FinalizePairing : ReduxAction
    {
    }

    public class NavigateToContactUsPage : ReduxAction
    {
    }

    public class PairingSendTokenComplete : ReduxAction
    {
    }

    public class PairingSetSsidRequested : ReduxAction
    {
        /// <summary>
        /// Every value, the password included, is stored exactly as passed; the constructor neither
        /// trims nor validates any of them.
        /// </summary>
        public PairingSetSsidRequested(string ssid, string password, string security, int channel)
        {
            Ssid = ssid;
            Password = password;
            Security = security;
            Channel = channel;
        }

        public string Ssid { get; }

        public string Password { get; }

        public string Security { get; }

        public int Channel { get; }
    }

    public class PairingSetTokenRequest : ReduxAction
    {
        public PairingSetTokenRequest(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class SetPosition : ReduxAction
    {
        public SetPosition(int position)
        {
            Position = position;
        }

        public int Position { get; }
    }
}
