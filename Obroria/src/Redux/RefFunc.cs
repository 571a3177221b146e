/*
 * Delegate that reads state through a ref parameter and returns a result.
 */
namespace Obroria.Redux
{
    public delegate TResult RefFunc<TState, TResult>(ref TState current);
}
