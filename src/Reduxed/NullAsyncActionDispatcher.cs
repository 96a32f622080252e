/*
 * Discards every action, returning an already completed task so awaits finish immediately.
 */
using System.Threading.Tasks;

namespace vera_queen.Reduxed
{
    public sealed class NullAsyncActionDispatcher : IAsyncActionDispatcher
    {
        public Task DispatchAsync(object action)
        {
            return Task.CompletedTask;
        }
    }
}
