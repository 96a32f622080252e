/*
 * Phases of a measuring loop: measuring, waiting between loops, or done.
 */
namespace vera_queen
{
    public enum LoopState
    {
        Done,
        Measuring,
        Waiting
    }
}
