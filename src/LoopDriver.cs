/*
 * Runs the measurement loop. It reads the repeat interval from the instrument config, then
 * alternates a start command with a cancellable wait. Along the way it dispatches Start, Loop,
 * Wait and Completed actions so the store tracks progress. A null TotalLoopCount loops until
 * Abort; otherwise the loop stops after that many runs with no trailing wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ReduxSimple;
using vera_queen.Reduxed;

namespace vera_queen
{
    public class LoopDriver
    {
        private readonly ReduxStore<State> store;
        private readonly IActionDispatcher dispatcher;
        private readonly Drone drone;
        private CancellationTokenSource aborter;

        public LoopDriver(ReduxStore<State> store, IActionDispatcher dispatcher, Drone drone) {
            this.store = store;
            this.dispatcher = dispatcher;
            this.drone = drone;
        }

        /// <summary>
        /// The action is dispatched immediately. Cancelling interrupts only the wait between runs,
        /// so a run that has already started finishes first.
        /// </summary>
        public void Abort() {
            dispatcher.Dispatch(new AbortAction {});
            // Set by Start(), it might be null if abort was pressed before we actually started running
            if (aborter != null) {
                aborter.Cancel();
            }
        }

        public async Task Start() {
           aborter = new CancellationTokenSource();
           this.dispatcher.Dispatch(new StartAction {});
           var repeatTime = await drone.RepeatTime();
           // Read once, so later store changes do not affect this run.
           var loopCount = store.State.TotalLoopCount;
           try {
               for (var loopIndex = 0; true; loopIndex++) {
                   dispatcher.Dispatch(new LoopAction {Current=loopIndex, Total=loopCount});
                   await drone.Start();
                   // If we know we can't run another time, stop here, no need to show the wait
                   if (loopCount.HasValue && loopIndex + 1 >= loopCount.Value) break;
                   dispatcher.Dispatch(new WaitAction {Until=DateTime.Now + repeatTime});
                   await Task.Delay(repeatTime, aborter.Token);
               }
           } catch (TaskCanceledException) {
           }
           // Reached after the last run or after cancellation. Clearing aborter means a later
           // Abort only dispatches the action.
           aborter = null;
           this.dispatcher.Dispatch(new CompletedAction {});
        }
    }
}
