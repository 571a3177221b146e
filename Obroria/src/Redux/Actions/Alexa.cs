/*
 * Actions from the Alexa linking flow. Connected, NextSelected and SkipSelected carry the device's
 * thing name and model number so the next step knows which product it is handling.
 */
namespace Obroria.Redux.Actions.Alexa
{
    public class BackSelected : ReduxAction
    {
    }

    /// <summary>
    /// PresentDrsNext tells the receiver whether a further step should follow the successful
    /// connection.
    /// </summary>
    public class Connected : ReduxAction
    {
        public Connected(bool presentDrsNext, string thingName, string modelNumber)
        {
            PresentDrsNext = presentDrsNext;
            ThingName = thingName;
            ModelNumber = modelNumber;
        }

        public bool PresentDrsNext { get; }

        public string ThingName { get; }

        public string ModelNumber { get; }
    }

    public class DoneSelected : ReduxAction
    {
    }

    public class NextSelected : ReduxAction
    {
        public NextSelected(string thingName, string modelNumber)
        {
            ThingName = thingName;
            ModelNumber = modelNumber;
        }

        public string ThingName { get; }

        public string ModelNumber { get; }
    }

    /// <summary>
    /// Carries the same identifiers as NextSelected so a skip still knows which product it applies
    /// to.
    /// </summary>
    public class SkipSelected : ReduxAction
    {
        public SkipSelected(string thingName, string modelNumber)
        {
            ThingName = thingName;
            ModelNumber = modelNumber;
        }

        public string ThingName { get; }

        public string ModelNumber { get; }
    }
}
