/*
 * Abstract translator base that holds an analytics service and leaves Translate to subclasses.
 */
using Obroria.Mqtt.Models;
using Obroria.Redux;

namespace Obroria.RobotCore.Mqtt.Translators
{
    public abstract class TranslatorBase : ITranslator
    {
        private readonly IAnalyticsService _analyticsService;

        public TranslatorBase(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public abstract Option<IMessage> Translate(IncomingMessage message);
    }
}
