/*
 * Delegate that updates state in place by ref, given an action value.
 */
namespace Obroria.Redux
{
    public delegate void RefAction<TState, TEvent>(
        ref TState state,
        TEvent action);
}
