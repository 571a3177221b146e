using System;

namespace Obroria.RobotCore.Api.Client
{
    /// <summary>
    /// A call to the cloud or the robot that did not succeed.
    /// </summary>
    public class ObroriaApiClientException : Exception
    {
        public ObroriaApiClientException(string message) : base(message)
        {
        }
    }
}
