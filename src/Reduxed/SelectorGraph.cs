/*
 * Hands out observable values derived from a ReduxStore's state, so callers can subscribe without
 * holding the store. Create passes the selector function to the store's Select and wraps the
 * observable in the private Selector class, which only forwards subscriptions. The SelectorGraph
 * extension method builds a graph for a store.
 */
using System;
using ReduxSimple;

namespace vera_queen.Reduxed
{
    public interface ISelector<out T> : IObservable<T>
    {
    }

    /// <summary>
    /// Creates selectors of values derived from the store's state.
    /// </summary>
    public class SelectorGraph<TState> where TState : class, new()
    {
        private readonly ReduxStore<TState> store;

        public SelectorGraph(ReduxStore<TState> store)
        {
            this.store = store;
        }

        public ISelector<T> Create<T>(Func<TState, T> selector)
        {
            return new Selector<T>(store.Select(selector));
        }

        private class Selector<T> : ISelector<T>
        {
            private readonly IObservable<T> source;

            public Selector(IObservable<T> source)
            {
                this.source = source;
            }

            /// <summary>
            /// Each observer subscribes straight to the store's observable, so it gets whatever
            /// that sequence emits, starting from the current state.
            /// </summary>
            public IDisposable Subscribe(IObserver<T> observer) => source.Subscribe(observer);
        }
    }

    public static class SelectorGraphExtension
    {
        public static SelectorGraph<TState> SelectorGraph<TState>(this ReduxStore<TState> store) where TState : class, new()
        {
            return new SelectorGraph<TState>(store);
        }
    }
}
