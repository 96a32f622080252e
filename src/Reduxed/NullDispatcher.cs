/*
 * Dispatch ignores every action, so nothing reaches any store.
 */
namespace vera_queen.Reduxed
{
    public sealed class NullDispatcher : IActionDispatcher
    {
        public void Dispatch(object action)
        {
        }
    }
}
