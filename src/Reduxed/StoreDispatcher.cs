/*
 * Adapts a ReduxStore to IActionDispatcher, so callers dispatch through the interface while the
 * store applies its reducer to each action.
 */
using ReduxSimple;

namespace vera_queen.Reduxed
{
    /// <summary>
    /// Dispatches each action into the store.
    /// </summary>
    public class StoreDispatcher<TState> : IActionDispatcher where TState : class, new()
    {
        private readonly ReduxStore<TState> store;

        public StoreDispatcher(ReduxStore<TState> store)
        {
            this.store = store;
        }

        public void Dispatch(object action)
        {
            store.Dispatch(action);
        }
    }
}
