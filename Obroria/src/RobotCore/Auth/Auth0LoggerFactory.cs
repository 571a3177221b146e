/*
 * Hands out a new Auth0Logger for any category name, ignoring the name, and refuses added
 * providers.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Obroria.RobotCore.Auth
{
    public class Auth0LoggerFactory : ILoggerFactory
    {
        public void AddProvider(ILoggerProvider provider)
        {
            throw new NotSupportedException();
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new Auth0Logger();
        }

        public void Dispose()
        {
        }
    }
}
