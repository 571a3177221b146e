/*
 * Defines the exception types raised during pairing, each a plain Exception subclass, most with a
 * fixed message and one wrapping an inner cause.
 */
using System;

namespace Obroria.RobotCore.Pairing
{
    public class LocalNetworkAccessRequiredException : Exception
    {
        public LocalNetworkAccessRequiredException()
        {
        }
    }

    public class FailedToRetrieveFirmwareException : Exception
    {
        public FailedToRetrieveFirmwareException(Exception inner) : base("Failed to retrieve firmware", inner)
        {
        }
    }

    public class InvalidSsidException : Exception
    {
        public InvalidSsidException() : base("Invalid SSID")
        {
        }
    }

    public class FailedToGetRobotToken : Exception
    {
        public FailedToGetRobotToken() : base("Robot token failed")
        {

        }
    }

    public class FirmwareFileChecksumFailedException : Exception
    {
        public FirmwareFileChecksumFailedException() : base("Firmware file checksum failed")
        {
        }
    }

    /// <summary>
    /// PairingService throws this when polling ends without finding a pairing session for the
    /// thing, and FinalizePairingSaga maps it to ProductFailedToConnectToCloud.
    /// </summary>
    public class NoSuchThingForUserException : Exception
    {
        public NoSuchThingForUserException() : base("No such thing for user")
        {
        }
    }

    /// <summary>
    /// Thrown when the pairing token or thing name is null or empty, before the platform is queried
    /// at all.
    /// </summary>
    public class MissingPairingParametersException : Exception
    {
        public MissingPairingParametersException() : base("Missing the information necessary to find completed pairing sessions")
        {
        }
    }

    /// <summary>
    /// Thrown when the platform's pairing session has both an error time and an error message;
    /// PairingService rethrows it instead of retrying.
    /// </summary>
    public class PairingSessionErrorException : Exception
    {
        public PairingSessionErrorException() : base("Pairing session response is reporting an error")
        {
        }
    }
}
