/*
 * Immutable app state held by the store and replaced through the reducer's with-expressions.
 */
using System;

namespace vera_queen
{
    public record State
    {
        public PageId Page { get; init; }
        /// <summary>
        /// Starts at 1; the reducer keeps it between 1 and LOOP_COUNT_MAX, or null.
        /// </summary>
        public int? TotalLoopCount { get; init; } = 1;
        public int LoopIndex { get; init; }
        public ExperimentResult Result { get; init; }
        public bool CurrentlyRunning { get; init; }
        public LoopState LoopState { get; init; } = LoopState.Done;
        public DateTime WaitTimeout { get; init; }
        public bool Aborting { get; init; }
        /// <summary>
        /// Starts as an empty instance, so the readings display has a non-null value before the
        /// first reading arrives.
        /// </summary>
        public TemperatureAndVoltage CurrentTemperatureAndVoltage { get; init; } = new TemperatureAndVoltage();
        public int IREnergy { get; init; }
        public bool HeaterEnabled { get; init; }
        public bool InOtherProcess { get; init; }

        public const int LOOP_COUNT_INFINITE = 0;
        public const int LOOP_COUNT_MAX = 99;
    }
}
