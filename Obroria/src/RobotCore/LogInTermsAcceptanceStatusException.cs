/*
 * Minimal exception type carrying nothing beyond the message given to Exception.
 */
namespace Obroria.RobotCore
{
    using System; 

    public class LogInTermsAcceptanceStatusException : Exception
    {
        public LogInTermsAcceptanceStatusException(string message) : base(message)
        {
        }
    }
}
