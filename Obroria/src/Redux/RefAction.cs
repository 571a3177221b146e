/*
 * Delegate that updates a state value in place through a ref parameter.
 */
namespace Obroria.Redux
{
    public delegate void RefAction<TState>(ref TState current);
}
