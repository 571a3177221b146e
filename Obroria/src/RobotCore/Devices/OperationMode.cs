/*
 * Names the known operation mode strings as constants and collects them in AllModes, in
 * declaration order, for code that needs to enumerate or check every mode.
 */
using System.Collections.Generic;

namespace Obroria.RobotCore.Devices
{
    public static class OperationMode
    {
        public const string Docked = "docked";
        public const string Docking = "docking";
        public const string Starting = "starting";
        public const string Cleaning = "cleaning";
        public const string Error = "error";
        public const string Paused = "paused";
        public const string Sleep = "sleep";
        public const string Spot = "spot";
        public const string Driving = "driving";
        public const string Disconnected = "disconnected";

        /// <summary>
        /// A mutable static list holding the ten constants above; a new mode has to be added both
        /// as a constant and here.
        /// </summary>
        public static List<string> AllModes = new List<string>
        {
            Docked,
            Docking,
            Starting,
            Cleaning,
            Error,
            Paused,
            Sleep,
            Spot,
            Driving,
            Disconnected,
        };
    }
}
