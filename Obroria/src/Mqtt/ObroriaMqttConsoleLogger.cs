/*
 * Writes the MQTT library's log events to the console, colour-coded by level. ForwardToConsole
 * hooks the private handler onto an event logger's LogMessagePublished, removing it first so
 * repeat calls never print a line twice. Each event is formatted with its timestamp, thread,
 * source, level and message, plus the exception text if there is one. The public PrintToConsole
 * then writes it under a shared lock, so the colour change, write and restore for one message
 * never interleave with another thread's.
 */
using System;
using System.Text;
using MQTTnet.Diagnostics.Logger;

namespace Obroria.Mqtt
{
    public static class ObroriaMqttConsoleLogger
    {
        private static readonly object _lock = new object();

        public static void ForwardToConsole(MqttNetEventLogger logger)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));

            logger.LogMessagePublished -= PrintToConsole;
            logger.LogMessagePublished += PrintToConsole;
        }

        public static void PrintToConsole(string message, ConsoleColor color)
        {
            lock (_lock)
            {
                // The previous colour is restored after the write, so text printed elsewhere keeps
                // its own colour.
                var oldConsoleColor = Console.ForegroundColor;
                Console.ForegroundColor = color;

                Console.Write(message);

                Console.ForegroundColor = oldConsoleColor;
            }
        }

        private static void PrintToConsole(object sender, MqttNetLogMessagePublishedEventArgs e)
        {
            var builder = new StringBuilder();

            // The O format specifier gives a round-trip ISO 8601 timestamp.
            builder.AppendLine($">> [{e.LogMessage.Timestamp:O}] [{e.LogMessage.ThreadId}] [{e.LogMessage.Source}] [{e.LogMessage.Level}]: {e.LogMessage.Message}");

            if (e.LogMessage.Exception != null)
            {
                builder.AppendLine(e.LogMessage.Exception.ToString());
            }

            // Red is the starting value, so any level outside the four listed cases prints red.
            var messageColor = ConsoleColor.Red;
            switch (e.LogMessage.Level)
            {
                case MqttNetLogLevel.Error:
                    messageColor = ConsoleColor.Red;
                    break;
                case MqttNetLogLevel.Warning:
                    messageColor = ConsoleColor.Yellow;
                    break;
                case MqttNetLogLevel.Info:
                    messageColor = ConsoleColor.Green;
                    break;
                case MqttNetLogLevel.Verbose:
                    messageColor = ConsoleColor.Gray;
                    break;
            }
            PrintToConsole(builder.ToString(), messageColor);
        }
    }
}
