using System;
using System.Diagnostics;
using StructuredLogging;

namespace Obroria.Utils
{
    /// <summary>
    /// Runs a piece of work and logs how long it took.
    /// </summary>
    public static class MethodTimer
    {
        public static void Time(string name, Action action)
        {
            Time(name, () =>
            {
                action();
                return 0;
            });
        }

        /// <summary>
        /// With alwaysLog the time is logged at Info level, otherwise at Trace level.
        /// </summary>
        public static T Time<T>(string name, Func<T> func, bool alwaysLog = false)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                return func();
            }
            finally
            {
                var message = $"{name} took {stopwatch.ElapsedMilliseconds} ms";
                if (alwaysLog)
                    StructuredLogger.Info(message);
                else
                    StructuredLogger.Trace(message);
            }
        }
    }
}
