using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Obroria.Redux;

namespace Obroria.VeldeNex
{
    /// <summary>
    /// Holds one state value and changes it only through the reducer. Dispatch reduces and
    /// notifies under one lock; an action dispatched by a subscriber while that runs is queued and
    /// reduced once the current one has been handed out, so every observer sees actions in order.
    /// </summary>
    public class Store<TState, TAction>
    {
        private readonly object _gate = new object();
        private readonly Queue<TAction> _pending = new Queue<TAction>();
        private readonly RefAction<TState, TAction> _reducer;
        private readonly IScheduler _observeStateScheduler;
        private readonly BehaviorSubject<TState> _states;
        private readonly Subject<Tuple<TState, TAction>> _actions = new Subject<Tuple<TState, TAction>>();
        private TState _state;
        private bool _dispatching;

        public Store(TState start, RefAction<TState, TAction> reducer, IScheduler observeStateScheduler = null)
        {
            _state = start;
            _reducer = reducer;
            _observeStateScheduler = observeStateScheduler;
            _states = new BehaviorSubject<TState>(start);
        }

        public TState State
        {
            get
            {
                lock (_gate)
                {
                    return _state;
                }
            }
        }

        public void Dispatch(TAction action)
        {
            lock (_gate)
            {
                _pending.Enqueue(action);
                if (_dispatching)
                {
                    return;
                }

                _dispatching = true;
                try
                {
                    while (_pending.Count > 0)
                    {
                        TAction next = _pending.Dequeue();
                        _reducer(ref _state, next);
                        TState snapshot = _state;
                        _states.OnNext(snapshot);
                        _actions.OnNext(Tuple.Create(snapshot, next));
                    }
                }
                finally
                {
                    _pending.Clear();
                    _dispatching = false;
                }
            }
        }

        /// <summary>
        /// The projection of the current state and of every later state, repeats left out.
        /// </summary>
        public IObservable<TResult> Observe<TResult>(RefFunc<TState, TResult> project)
        {
            IObservable<TResult> results = _states
                .Select(state => project(ref state))
                .DistinctUntilChanged();
            return _observeStateScheduler == null ? results : results.ObserveOn(_observeStateScheduler);
        }

        public TResult Project<TResult>(RefFunc<TState, TResult> projection)
        {
            TState state = State;
            return projection(ref state);
        }

        /// <summary>
        /// Each dispatched action paired with the state it produced.
        /// </summary>
        public IObservable<Tuple<TState, TAction>> ObserveActions() => _actions.AsObservable();

        /// <summary>
        /// Completes once the state matches, or when the timeout runs out.
        /// </summary>
        public Task WaitForState(Func<TState, bool> predicate, int timeoutMilliseconds)
        {
            return _states
                .Where(predicate)
                .Take(1)
                .Timeout(TimeSpan.FromMilliseconds(timeoutMilliseconds))
                .Catch<TState, TimeoutException>(_ => Observable.Empty<TState>())
                .DefaultIfEmpty()
                .ToTask();
        }
    }
}
