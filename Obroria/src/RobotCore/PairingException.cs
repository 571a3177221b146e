/*
 * Exception whose single constructor passes its string argument straight through as the message.
 */
namespace Obroria.RobotCore
{
    using System; 
    public class PairingException : Exception
    {
        public PairingException(string innerExceptionStack) : base(innerExceptionStack)
        {
        }
    }
}
