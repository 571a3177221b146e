/*
 * Defines an exception that adds no members beyond a message-forwarding constructor.
 */
using System;

namespace Obroria.RobotCore
{
    public class SocialLogInOidcException : Exception
    {
        public SocialLogInOidcException(string message) : base(message)
        {
        }
    }
}
