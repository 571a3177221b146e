/*
 * Exception type with one constructor that forwards its message to Exception.
 */
using System;

namespace Obroria.RobotCore
{
    public class SocialLogInException : Exception
    {
        public SocialLogInException(string message)
            : base(message)
        {
        }
    }
}
