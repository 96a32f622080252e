/*
 * Declares the action records sent through the store's dispatcher. App turns drone callbacks into
 * ready, finished, temperature and voltage, IR energy and heater status actions. Records without
 * members are pure signals told apart only by their type, and the others carry their data in
 * init-only properties.
 */
using System;
using vera_queen.Reduxed;

namespace vera_queen
{
    public record SelectPageAction
    {
        public PageId Page { get; init; }
    }

    public record IncreaseLoopCountAction;
    
    public record DecreaseLoopCountAction;

    public record StartAction;

    public record LoopAction
    {
        public int Current { get; init; }
        /// <summary>
        /// Nullable, so a loop step can be reported without a known total.
        /// </summary>
        public int? Total { get; init; }
    }
    
    public record WaitAction
    {
        public DateTime Until { get; init; }
    }

    public record CompletedAction;

    public record ReturnAfterDoneAction;

    public record AbortAction;

    public record DroneReadyAction;
    
    public record DroneFinishedAction
    {
        public ExperimentResult Result { get; init; }
    }

    public record UpdateTemperatureAndVoltageAction
    {
        public TemperatureAndVoltage Payload { get; init; }
    }

    public record UpdateIREnergyAction
    {
        public int Energy { get; init; }
    }
    
    public record HeaterStatusAction
    {
        public bool Enabled { get; init; }
    }

    public record CleanStartedAction;

    public record CleanDoneAction;

    public record SwapSensorStartedAction;

    public record SwapSensorDoneAction;

    public record CalibrateSensorStartedAction;

    public record CalibrateSensorDoneAction;
}
