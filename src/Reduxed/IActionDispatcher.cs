/*
 * Takes any action object and hands it on to a store or another dispatcher.
 */
namespace vera_queen.Reduxed
{
    public interface IActionDispatcher
    {
        void Dispatch(object action);
    }
}
