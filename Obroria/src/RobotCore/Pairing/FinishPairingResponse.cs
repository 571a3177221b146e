/*
 * Result of FinishPairing: a success flag and, on failure, any caught exception.
 */
using System;

namespace Obroria.RobotCore.Pairing
{
    public class FinishPairingResponse
    {
        public bool IsSuccessful { get; set; }
        public Exception Exception { get; set; }
    }
}
