/*
 * Pure state transitions for the store. Each static method takes the current State and one action
 * and returns a new record built with a with-expression, leaving the input unchanged. A run goes
 * Start, then Loop and Wait for each loop, then Completed. Page selection, loop-count editing,
 * sensor readings and the busy flag for clean, swap and calibrate are handled by separate methods.
 */
using System;
using System.Linq;

namespace vera_queen
{
    public class Reducer
    {
        public static State OnSelectPage(State state, SelectPageAction action)
        {
            return state with { Page = action.Page };
        }

        /// <summary>
        /// Starting resets LoopIndex to 0 and clears Aborting; the driver numbers loops from 0.
        /// It also switches to the Experiment page immediately.
        /// </summary>
        public static State OnStart(State state, StartAction a)
        {
            return state with
            {
                Page = PageId.Experiment,
                CurrentlyRunning = true,
                Aborting = false,
                LoopIndex = 0,
                LoopState = LoopState.Done
            };
        }

        public static State OnCompleted(State state, CompletedAction a)
        {
            // Page stays on Experiment; only ReturnAfterDoneAction moves back to the process
            // selector.
            return state with
            {
                LoopState = LoopState.Done,
                CurrentlyRunning = false,
                Aborting = false
            };
        }

        public static State OnAbort(State state, AbortAction action)
        {
            // Abort is accepted only between measurements. OnStart sets Done, so an abort right
            // after start counts, but once OnLoop sets Measuring the action is ignored until
            // OnWait sets Waiting. Aborting then stays set until the next Start or Completed.
            if (state.LoopState == LoopState.Done || state.LoopState == LoopState.Waiting)
            {
                return state with { Aborting = true };
            }
            else
            {
                return state;
            }
        }

        /// <summary>
        /// LoopIndex takes the 0-based loop number passed by the driver.
        /// </summary>
        public static State OnLoop(State state, LoopAction action)
        {
            return state with
            {
                LoopState = LoopState.Measuring,
                LoopIndex = action.Current
            };
        }

        public static State OnWait(State state, WaitAction action)
        {
            // WaitTimeout stores the action's Until time; the reducer never compares it with the
            // clock.
            return state with
            {
                LoopState = LoopState.Waiting,
                WaitTimeout = action.Until
            };
        }

        public static State OnIncreaseLoopCount(State state, IncreaseLoopCountAction a)
        {
            // Null is the step below 1, so increasing from null goes back to 1.
            if (!state.TotalLoopCount.HasValue)
            {
                return state with { TotalLoopCount = 1 };
            }

            // The count is capped at LOOP_COUNT_MAX: 98 becomes 99, and 99 stays 99.
            return state with { TotalLoopCount = Math.Min(state.TotalLoopCount.Value + 1, State.LOOP_COUNT_MAX) };
        }

        public static State OnDecreaseLoopCount(State state, DecreaseLoopCountAction a)
        {
            if (!state.TotalLoopCount.HasValue)
            {
                return state;
            }

            // Decreasing from 1 gives null, e.g. 3 → 2 → 1 → null, and a further decrease leaves
            // null as it is.
            if (state.TotalLoopCount <= 1)
            {
                return state with { TotalLoopCount = null };
            }
            else
            {
                return state with { TotalLoopCount = state.TotalLoopCount - 1 };
            }
        }

        public static State OnReturnAfterDone(State state, ReturnAfterDoneAction a)
        {
            return state with { Page = PageId.ProcessSelector };
        }

        public static State OnDroneFinished(State state, DroneFinishedAction action)
        {
            // Only the result is stored; the running flags and the page change through other
            // actions.
            return state with { Result = action.Result };
        }

        public static State OnUpdateTemperaturesAndVoltage(State state, UpdateTemperatureAndVoltageAction action)
        {
            return state with { CurrentTemperatureAndVoltage = action.Payload};
        }

        public static State OnUpdateIREnergy(State state, UpdateIREnergyAction action)
        {
            return state with { IREnergy = action.Energy };
        }

        public static State OnCleanStarted(State state, CleanStartedAction a)
        {
            // Clean, swap and calibrate share the one InOtherProcess flag, so any Done action
            // clears it, even one that belongs to another process.
            return state with { InOtherProcess = true };
        }

        public static State OnCleanDone(State state, CleanDoneAction a)
        {
            return state with { InOtherProcess = false };
        }

        public static State OnSwapSensorStarted(State state, SwapSensorStartedAction a)
        {
            return state with { InOtherProcess = true };
        }

        public static State OnSwapSensorDone(State state, SwapSensorDoneAction a)
        {
            return state with { InOtherProcess = false };
        }
        
        public static State OnCalibrateSensorStarted(State state, CalibrateSensorStartedAction a)
        {
            return state with { InOtherProcess = true };
        }

        public static State OnCalibrateSensorDone(State state, CalibrateSensorDoneAction a)
        {
            return state with { InOtherProcess = false };
        }

        public static State OnHeaterStatus(State state, HeaterStatusAction action)
        {
            return state with { HeaterEnabled = action.Enabled };
        }
    }
}
