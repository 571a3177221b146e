/*
 * Redux-style store: dispatches actions, exposes State directly, and projects or observes derived
 * values through ref delegates. It can also await a state predicate, with a timeout in
 * milliseconds.
 */
using System;
using System.Threading.Tasks;
using Obroria.Redux;

namespace Obroria.VeldeNex
{
    public interface IAppStore
    {
        IObservable<TResult> Observe<TResult>(RefFunc<State, TResult> project);

        TResult Project<TResult>(RefFunc<State, TResult> projection);

        void Dispatch(IReduxAction reduxAction);

        State State { get; }

        Task WaitForState(Func<State, bool> predicate, int timeoutMilliseconds);
    }
}
