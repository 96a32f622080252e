/*
 * Awaitable form of IActionDispatcher, returning a Task for each dispatched action.
 */
using System.Threading.Tasks;

namespace vera_queen.Reduxed
{
    public interface IAsyncActionDispatcher
    {
        Task DispatchAsync(object action);
    }
}
