/*
 * Derives selectors from the shared store state.
 */
using ReduxSimple;
using vera_queen.Reduxed;

namespace vera_queen
{
    public class DerivedState
    {
        public ISelector<bool> CanAbort { get; }

        private readonly SelectorGraph<State> graph;

        public DerivedState(ReduxStore<State> state)
        {
            graph = state.SelectorGraph();

            // For a total of 5, index 3 leaves 2 and allows abort, while index 4 leaves 1 and does
            // not.
            CanAbort = graph.Create(a =>
                a.LoopState != LoopState.Done
                && !a.Aborting
                && (!a.TotalLoopCount.HasValue || a.TotalLoopCount.Value - a.LoopIndex > 1)
            );
        }
    }
}
