using Obroria.Redux;

namespace Obroria.Sagas
{
    /// <summary>
    /// The Alexa linking flow's actions; the navigation saga opens the Alexa teaser page on
    /// AlexaNameRequested.
    /// </summary>
    public static class AlexaSaga
    {
        public class AlexaNameRequested : ReduxAction
        {
        }
    }
}
