/*
 * Defines an empty action type that inherits Models.Record and implements IReduxAction.
 */
namespace Obroria.Redux
{
    public class ReduxAction : Models.Record, IReduxAction { }
}
