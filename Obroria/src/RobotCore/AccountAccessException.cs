/*
 * Defines an exception type that only forwards a message to Exception.
 */
using System;

namespace Obroria.RobotCore
{
    public class AccountAccessException : Exception
    {
        public AccountAccessException(string message) : base(message)
        {
        }
    }
}
