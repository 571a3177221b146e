/*
 * Adapts Microsoft.Extensions.Logging calls to StructuredLogger entries by translating each level
 * to an NLog level. Levels with no mapping are dropped. IsEnabled and Log share the same mapping,
 * so a level is enabled exactly when Log would write it.
 */
using System;
using Microsoft.Extensions.Logging;
using StructuredLogging;

namespace Obroria.RobotCore.Auth
{
    public class Auth0Logger : ILogger
    {
        public IDisposable BeginScope<TState>(TState state)
        {
            // Scopes carry no state here; returning an empty disposable still lets callers wrap
            // code in using blocks.
            return System.Reactive.Disposables.Disposable.Empty;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return ToNLogLevel(logLevel) != null;
        }

        /// <summary>
        /// Only four levels map: Critical becomes Fatal, Error stays Error, Warning becomes Warn
        /// and Information becomes Info. Debug, Trace, None and any unlisted value return null,
        /// which both IsEnabled and Log treat as drop.
        /// </summary>
        private NLog.LogLevel ToNLogLevel(LogLevel logLevel)
        {
            NLog.LogLevel solutionLogLevel;

            switch (logLevel)
            {
                case LogLevel.Critical:
                    solutionLogLevel = NLog.LogLevel.Fatal;
                    break;
                case LogLevel.Debug:
                    solutionLogLevel = null;
                    break;
                case LogLevel.Error:
                    solutionLogLevel = NLog.LogLevel.Error;
                    break;
                case LogLevel.Information:
                    solutionLogLevel = NLog.LogLevel.Info;
                    break;
                case LogLevel.None:
                    solutionLogLevel = null;
                    break;
                case LogLevel.Trace:
                    solutionLogLevel = null;
                    break;
                case LogLevel.Warning:
                    solutionLogLevel = NLog.LogLevel.Warn;
                    break;
                default:
                    solutionLogLevel = null;
                    break;
            }

            return solutionLogLevel;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var cloudantLogLevel = ToNLogLevel(logLevel);

            // The message is formatted before the null check below, so the formatter runs for
            // every call, including levels that are then dropped.
            var formattedMessage = "Auth0Logger: " +  formatter(state, exception);

            if (cloudantLogLevel == null)
                return;

            // The event id and exception are not passed on, so an exception appears only in
            // whatever text the formatter built from it.
            StructuredLogger.Log(formattedMessage,
                cloudantLogLevel,
                StructuredLog.SLogProductFamily.Unknown,
                StructuredLog.SLogSubComponent.Unknown,
                StructuredLog.SLogCode.Unknown);
        }
    }
}
