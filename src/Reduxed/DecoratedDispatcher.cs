/*
 * Wraps the store in a StoreDispatcher and passes it, with a logger, to the GuardingDispatcher
 * base constructor.
 */
using Microsoft.Extensions.Logging;
using ReduxSimple;

namespace vera_queen.Reduxed
{
    public class DecoratedDispatcher<TState> : GuardingDispatcher where TState : class, new()
    {
        public DecoratedDispatcher(ReduxStore<TState> store, ILogger<DecoratedDispatcher<TState>> logger)
            : base(new StoreDispatcher<TState>(store), logger)
        {
        }
    }
}
