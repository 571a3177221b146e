/*
 * Actions for the R5 bumper flow: a back tap, a connection success signal, and two page openings,
 * one of them for a given model type.
 */
using Obroria.RobotCore.Content.Models;

namespace Obroria.Redux.Actions.R5BumperPage
{
    public class BackTapped : ReduxAction
    {
        /// <summary>
        /// This is the only settable member in the file, and it starts false. Because the action is
        /// a single shared instance, a receiver can set it and the dispatcher can read it back
        /// afterwards.
        /// </summary>
        public bool Handled { get; set; }
    }

    public class DashReplenishmentConnectedSuccess : ReduxAction
    {
    }

    public class ShowPlugR5Page : ReduxAction
    {
    }

    public class ShowR5BumperPage : ReduxAction
    {
        public ShowR5BumperPage(ModelType modelType)
        {
            ModelType = modelType;
        }

        public ModelType ModelType { get; }
    }
}
