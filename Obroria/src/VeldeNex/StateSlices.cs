using System;
using System.Collections.Generic;
using Obroria.RobotCore.Content.Models;

namespace Obroria.VeldeNex
{
    // The parts of State that the navigation saga reads. Each starts empty in State.Initial.

    public enum PairingStatus
    {
        None,
        BaseStationConnect
    }

    public enum DashReplenishmentStatus
    {
        None,
        Ready
    }

    public enum DashConnectedStatus
    {
        None,
        Connecting,
        Connected
    }

    public class DeviceFirmwareState
    {
        public PairingStatus PairingStatus { get; set; }
    }

    public class DeviceState
    {
        public DeviceFirmwareState Firmware { get; set; } = new DeviceFirmwareState();
    }

    /// <summary>
    /// Devices by id. Selected is the device shown; UserSelected the one the user picked last.
    /// </summary>
    public class DevicesState
    {
        public Dictionary<Guid, DeviceState> Items { get; set; } = new Dictionary<Guid, DeviceState>();

        public Guid Selected { get; set; }

        public Guid UserSelected { get; set; }
    }

    public class DeviceCapabilities
    {
        public DashReplenishmentStatus DashReplenishment { get; set; }

        public ModelType ModelType { get; set; }
    }

    public class RobotSetUpProcessState
    {
        public bool IsFirstTime { get; set; }

        public string WifiNetwork { get; set; }
    }

    public class User
    {
        public string Email { get; set; }

        public bool DidAgreeToPolicy { get; set; }

        public bool DidAcceptTermsAndConditions { get; set; }
    }

    public class RouterState
    {
        public Type CurrentRoute { get; set; }
    }

    /// <summary>
    /// Notification holds the latest Wi-Fi report of the selected device: a WiFiEcho or an
    /// Offline.
    /// </summary>
    public class WifiState
    {
        public object Notification { get; set; }
    }

    public class WiFiEcho
    {
    }

    public class Offline
    {
    }

    public class DashState
    {
        public DashConnectedStatus ConnectedStatus { get; set; }
    }
}
