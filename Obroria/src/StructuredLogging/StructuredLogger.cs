/*
 * Emits structured events through NLog. Log builds a LogEventInfo and attaches the properties
 * named in StructuredLog: a fresh GUID, a numeric severity, a Unix-seconds timestamp and a binary
 * key packed from source, product family, subcomponent and code. It then hands the event to
 * NLogger. The level-named helpers forward to Log with a fixed level and a null payload, so a
 * payload can only be attached by calling Log directly. All methods share the static NLogger, and
 * replacing it redirects every later event.
 */
using NLog;
using System;

namespace StructuredLogging
{
    public static class StructuredLogger
    {
        /// <summary>
        /// This is settable so the host can swap the target logger. Log reads its Name for each
        /// event and then sends the event to it, so it must be non-null whenever anything logs.
        /// </summary>
        public static ILogger NLogger { get; set; } = LogManager.GetCurrentClassLogger();

        public static void Log(string message, LogLevel severity, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown, 
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null, object payload = null)
        {


            // The logger name comes from NLogger rather than from the caller, so every event is
            // attributed to the same logger.
            var logevent = new LogEventInfo(severity, NLogger.Name, message);

            // A new GUID per call gives each entry a distinct id even when every other field
            // repeats.
            logevent.Properties[StructuredLog.Id] = Guid.NewGuid().ToString();
            logevent.Properties[StructuredLog.Severity] = LogLevelToIntMap(severity);
            logevent.Properties[StructuredLog.Source] = (int)StructuredLog.SLogSource.Mobile;
            logevent.Properties[StructuredLog.ProductFamily] = (int)productFamily;
            logevent.Properties[StructuredLog.Subcomponent] = (int)subcomponent;
            logevent.Properties[StructuredLog.Code] = (int)code;
            // Source is always Mobile here. For ObroriaiOS, SignInPage and UiEvent the key is
            // "0010" + "0000000000000001" + "000000000010" + "00000000000000000001".
            logevent.Properties[StructuredLog.Key] = FieldsToKey((int) StructuredLog.SLogSource.Mobile, (int)productFamily, (int)subcomponent, (int)code);
            // Seconds since the Unix epoch, truncated by the int cast. For example, 1700000000.9
            // elapsed seconds is stored as 1700000000.
            logevent.Properties[StructuredLog.TimeStamp] = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            logevent.Properties[StructuredLog.Message] = message;


            // A null or empty eventId leaves the property absent instead of storing an empty
            // value.
            if (!String.IsNullOrEmpty(eventId))
            {
                logevent.Properties[StructuredLog.EventId] = eventId;
            }
            if (uiMessage != null)
            {
                // uiMessage and payload are stored as JSON text produced by Newtonsoft, so
                // consumers receive a serialized string rather than the object. A null argument
                // omits the property entirely.
                logevent.Properties[StructuredLog.UIMessage] = Newtonsoft.Json.JsonConvert.SerializeObject(uiMessage);
            }
            if (payload != null)
            {
                logevent.Properties[StructuredLog.Payload] = Newtonsoft.Json.JsonConvert.SerializeObject(payload);
            }

            NLogger.Log(logevent);
        }

        /// <summary>
        /// Builds the key by writing each number in base 2, left-padding it to its width from
        /// StructuredLog, and concatenating source, product family, subcomponent and code in that
        /// order. PadLeft never shortens a string, so a value wider than its width yields a longer
        /// key and shifts every later field.
        /// </summary>
        private static string FieldsToKey(int source, int productFamily, int subcomponent, int code)
        {
            var sourceBinary = Convert.ToString(source, 2);
            var productFamilyBinary = Convert.ToString(productFamily, 2);
            var subcomponentBinary = Convert.ToString(subcomponent, 2);
            var codeBinary = Convert.ToString(code, 2);

            sourceBinary = sourceBinary.PadLeft(StructuredLog.SourceBits, '0');
            productFamilyBinary = productFamilyBinary.PadLeft(StructuredLog.ProductFamilyBits, '0');
            subcomponentBinary = subcomponentBinary.PadLeft(StructuredLog.SubcomponentBits, '0');
            codeBinary = codeBinary.PadLeft(StructuredLog.CodeBits, '0');

            return sourceBinary + productFamilyBinary + subcomponentBinary + codeBinary;
        }

        /// <summary>
        /// Maps NLog levels to integers where a lower number means more severe: Fatal 0, Error 1,
        /// Warn 2, Info 3 and Debug 4. Trace and any other level fall through to 5.
        /// </summary>
        public static int LogLevelToIntMap(LogLevel level)
        {
            if(level == LogLevel.Fatal)
            {
                return 0;
            }else if(level == LogLevel.Error)
            {
                return 1;
            }else if(level == LogLevel.Warn)
            {
                return 2;
            }
            else if (level == LogLevel.Info)
            {
                return 3;
            }
            else if (level == LogLevel.Debug)
            {
                return 4;
            }

            return 5;
        }

        /// <summary>
        /// The helpers differ only in the level they pass. Payload is always null here, while
        /// eventId and uiMessage pass through unchanged.
        /// </summary>
        public static void Debug(string message, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown,
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null)
        {
            Log(message, LogLevel.Debug, productFamily, subcomponent, code, eventId, uiMessage, null);
        }

        public static void Error(string message, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown,
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null)
        {
            Log(message, LogLevel.Error, productFamily, subcomponent, code, eventId, uiMessage, null);
        }

        public static void Fatal(string message, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown,
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null)
        {
            Log(message, LogLevel.Fatal, productFamily, subcomponent, code, eventId, uiMessage, null);
        }

        public static void Info(string message, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown,
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null)
        {
            Log(message, LogLevel.Info, productFamily, subcomponent, code, eventId, uiMessage, null);
        }

        public static void Trace(string message, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown,
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null)
        {
            // LogLevelToIntMap has no branch for Trace, so these events carry severity 5.
            Log(message, LogLevel.Trace, productFamily, subcomponent, code, eventId, uiMessage, null);
        }

        public static void Warn(string message, StructuredLog.SLogProductFamily productFamily = StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent subcomponent = StructuredLog.SLogSubComponent.Unknown,
            StructuredLog.SLogCode code = StructuredLog.SLogCode.Unknown, string eventId = "", object uiMessage = null)
        {
            Log(message, LogLevel.Warn, productFamily, subcomponent, code, eventId, uiMessage, null);
        }
    }



}
