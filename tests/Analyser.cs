/*
 * Builds the program's services in a dependency injection container and wires the drone's
 * callbacks to dispatch actions, so tests drive the store along the same path the running program
 * uses. Each registration is a singleton, so the store, dispatcher, driver, derived state and
 * drone are shared within one Analyser. A test class that creates an Analyser in a field
 * initializer gets a fresh one for each test, because xUnit builds a new class instance per test.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using ReduxSimple;
using vera_queen.Reduxed;
using Xunit;

// The drone stand-in keeps one callback for the process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace vera_queen.Tests
{
    /// <summary>
    /// The program's classes joined as App.ConfigureServices and App.OnStartup join them, less the
    /// screens; the drone's console goes to Text and Errors.
    /// </summary>
    public class Analyser
    {
        public ReduxStore<State> Store { get; }
        public IActionDispatcher Dispatcher { get; }
        public LoopDriver Driver { get; }
        public DerivedState Derived { get; }
        public Drone Drone { get; }
        public List<string> Text { get; } = new List<string>();
        public List<string> Errors { get; } = new List<string>();

        public Analyser()
        {
            var provider = new ServiceCollection()
                .AddSingleton(_ => new ReduxStore<State>(
                    ReducerBuilder.FromMethods<State, Reducer>(new Reducer())
                ))
                .AddSingleton<IActionDispatcher, StoreDispatcher<State>>()
                .AddSingleton<LoopDriver>()
                .AddSingleton<DerivedState>()
                .AddSingleton<Drone>()
                .BuildServiceProvider();
            Store = provider.GetRequiredService<ReduxStore<State>>();
            Dispatcher = provider.GetRequiredService<IActionDispatcher>();
            Driver = provider.GetRequiredService<LoopDriver>();
            Derived = provider.GetRequiredService<DerivedState>();
            Drone = provider.GetRequiredService<Drone>();

            Drone.OnText = Text.Add;
            Drone.OnError = Errors.Add;
            // Each drone event becomes one action, with the event's value carried in that action's
            // payload property.
            Drone.OnReady = () => Dispatcher.Dispatch(new DroneReadyAction());
            Drone.OnMeasurementComplete = payload => Dispatcher.Dispatch(new DroneFinishedAction { Result = payload });
            Drone.OnUpdateTemperatureAndVoltage =
                payload => Dispatcher.Dispatch(new UpdateTemperatureAndVoltageAction { Payload = payload });
            Drone.OnUpdateIREnergy = payload => Dispatcher.Dispatch(new UpdateIREnergyAction { Energy = payload });
            Drone.OnHeaterStatusChanged = payload => Dispatcher.Dispatch(new HeaterStatusAction { Enabled = payload });

            // StartUpReadingsReachTheState reads values right after construction, so the readings
            // Init produces arrive through the callbacks set above.
            Drone.Init();
        }

        /// <summary>
        /// Reads the store's current value, so each access sees the latest reduction.
        /// </summary>
        public State State => Store.State;
    }
}
