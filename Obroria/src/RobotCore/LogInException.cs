/*
 * Exception type whose single constructor just passes a message through.
 */
using System;

namespace Obroria.RobotCore
{
    public class LogInException : Exception
    {
        public LogInException(string message) : base(message)
        {
        }
    }
}
