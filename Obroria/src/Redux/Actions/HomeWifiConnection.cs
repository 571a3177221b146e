/*
 * Actions from choosing the home Wi-Fi network and entering its password.
 */
namespace Obroria.Redux.Actions.HomeWifiConnection
{
    public class NetworkSelected : ReduxAction
    {
        /// <summary>
        /// Copies the name, security and channel out of the network object instead of keeping it; a
        /// null network throws a NullReferenceException here.
        /// </summary>
        public NetworkSelected(Obroria.RobotCore.Api.Client.Models.Ssid network)
        {
            Ssid = network.SsidName;
            SecurityType = network.Security;
            Channel = network.Channel;
        }
        public string Ssid { get; }

        public string SecurityType { get; }

        public int Channel { get; }
    }

    public class OtherNetworkCloseModal : ReduxAction
    {
    }

    public class OtherNetworkSelected : ReduxAction
    {
    }

    /// <summary>
    /// Carries every value the connection step needs, the password included, in a single action.
    /// </summary>
    public class PasswordEntered : ReduxAction
    {
        public PasswordEntered(string ssid, string password, string securityType, int channel)
        {
            Ssid = ssid;
            Password = password;
            SecurityType = securityType;
            Channel = channel;
        }

        public string Ssid { get; }

        public string Password { get; }

        public string SecurityType { get; }

        public int Channel { get; }
    }

    public class PasswordPageCloseModal : ReduxAction
    {
    }
}
