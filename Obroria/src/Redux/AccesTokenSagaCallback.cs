/*
 * Async saga step given the current state, an action of type T, and cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Obroria.VeldeNex;

namespace Obroria.Redux
{
    public delegate Task AccessTokenSagaCallback<in T>(State state, T action, CancellationToken cancellationToken)
        where T : IReduxAction;
}
