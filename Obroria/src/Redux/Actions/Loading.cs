/*
 * Two actions with no payload. They mark the start and the end of a loading phase.
 */
namespace Obroria.Redux.Actions.Loading
{
    public class LoadingComplete : ReduxAction
    {
    }

    public class LoadingStarted : ReduxAction
    {
    }
}
