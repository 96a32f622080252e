using ReduxSimple;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace vera_queen
{
    public class LoopDriver
    {
        private readonly ReduxStore<State> store;
        private readonly Drone drone;

        public LoopDriver(ReduxStore<State> store, Drone drone)
        {
            this.store = store;
            this.drone = drone;
        }

        private State state => store.State;

        /// <summary>
        /// Runs TotalLoopCount loops, or runs until aborted when it is null. Results from all loops
        /// accumulate in one ExperimentResult, which is dispatched again after every loop.
        /// </summary>
        public async Task Start()
        {
            store.Dispatch(new StartAction());

            int repeat = state.TotalLoopCount ?? State.LOOP_COUNT_INFINITE;
            var result = new ExperimentResult();

            // Aborting is checked only between loops and before each wait, so a SampleLoop already
            // in progress always runs to completion.
            while ((repeat > 0 || repeat == State.LOOP_COUNT_INFINITE) && !state.Aborting)
            {
                // StartAction resets LoopIndex to 0, so loops are numbered 1, 2, 3 and so on.
                int loop = state.LoopIndex + 1;

                // Loop ready to go
                store.Dispatch(new LoopAction { Current = loop });

                var measurement = await drone.SampleLoop(loop);

                result.Measurements.AddRange(measurement);

                if (repeat != State.LOOP_COUNT_INFINITE)
                {
                    repeat--;
                }

                // Push results into state. 
                store.Dispatch(new DroneFinishedAction { Result = result});

                // Wait for D1 stuff. Spin until it's clean for one continuous minute.
                bool waitAgain = false;

                do
                {
                    // If we're not aborting then wait one minute. Record the timeout.
                    if (!state.Aborting)
                    {
                        store.Dispatch(new WaitAction { Until = DateTime.Now + TimeSpan.FromMinutes(1)});

                        // An abort during this delay takes effect only after the full minute has
                        // passed.
                        await Task.Delay(TimeSpan.FromMinutes(1));

                        // Was the timeout saved in the state pushed later meanwhile? Then wait again.
                        waitAgain = DateTime.Now < state.WaitTimeout;
                    }
                    else
                    {
                        waitAgain = false;
                    }

                } while (waitAgain);
            }

            // Reset
            store.Dispatch(new CompletedAction());
        }
    }
}
