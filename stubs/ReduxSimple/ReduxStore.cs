// Stand-in for the ReduxSimple library, which NuGet does not serve here: only what vera_queen
// calls, written from those callers. The observables come from System.Reactive.
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace ReduxSimple
{
    public class ReduxStore<TState> where TState : class, new()
    {
        private readonly Func<TState, object, TState> reducer;
        private readonly BehaviorSubject<TState> states = new BehaviorSubject<TState>(new TState());

        public ReduxStore(Func<TState, object, TState> reducer)
        {
            this.reducer = reducer;
        }

        public TState State => states.Value;

        public void Dispatch(object action)
        {
            states.OnNext(reducer(states.Value, action));
        }

        /// <summary>
        /// Yields the selected value of the current state on subscribe, then each value that differs
        /// from the one before.
        /// </summary>
        public IObservable<T> Select<T>(Func<TState, T> selector)
        {
            return states.Select(selector).DistinctUntilChanged();
        }
    }
}
