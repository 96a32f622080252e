/*
 * Builds the dependency container, shows the main window and connects the drone to the Redux
 * store. OnStartup resolves the MainWindow and the single Drone, and applies kiosk window
 * settings. It routes drone text and errors to the window and turns each drone data callback into
 * a dispatched action, then calls Init and shows the window. OnExit shuts the same Drone down
 * through the provider built at startup.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using ReduxSimple;
using vera_queen.Reduxed;

namespace vera_queen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        private ServiceProvider _provider;

        public App()
        {
        }

        /// <summary>
        /// Relies on _provider having been built in OnStartup; because Drone is a singleton, this
        /// shuts down the instance wired up there.
        /// </summary>
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            _provider.GetRequiredService<Drone>().Shutdown();

            base.OnExit(e);
        }

        /// <summary>
        /// Kiosk mode is on unless the variable is exactly "disabled"; an unset variable or any
        /// other value, even "Disabled", enables it.
        /// </summary>
        private static bool KioskEnabled()
        {
            return Environment.GetEnvironmentVariable("VERA_KIOSK") != "disabled";
        }
        
        /// <summary>
        /// Store, dispatcher, driver, derived state and drone are singletons, so one store instance
        /// serves every consumer, while each page resolve creates a new page.
        /// </summary>
        private IServiceCollection ConfigureServices()
        {
            return new ServiceCollection()
                .AddSingleton(_ => new ReduxStore<State>(
                    ReducerBuilder.FromMethods<State, Reducer>(new Reducer())
                ))
                .AddSingleton<IActionDispatcher, StoreDispatcher<State>>()
                // UI
                .AddSingleton<MainWindow>()
                .AddTransient<ProcessSelectorPage>()
                .AddTransient<LoopSelectorPage>()
                .AddTransient<ExperimentPage>()
                // DRIVER
                .AddSingleton<LoopDriver>()
                // Derived state service
                .AddSingleton<DerivedState>()
                // DRONE
                .AddSingleton<Drone>()
                ;
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            var services = ConfigureServices();

            _provider = services.BuildServiceProvider();

            var window = _provider.GetRequiredService<MainWindow>();
            var drone = _provider.GetRequiredService<Drone>();

            if (KioskEnabled())
            {
                window.Topmost = true;
                window.ResizeMode = System.Windows.ResizeMode.NoResize;
                window.WindowStyle = System.Windows.WindowStyle.None;
                window.WindowState = System.Windows.WindowState.Maximized;
            }

            // For testing & debugging
            drone.OnText = text => window.AppendText(text);
            drone.OnError = message => window.AppendError(message);

            // Wire up drone events to dispatch redux-flow actions
            {
                // Each drone event becomes a new action carrying its payload, so drone data
                // reaches the state only through dispatch.
                var dispatcher = _provider.GetRequiredService<IActionDispatcher>();
                drone.OnReady = () => dispatcher.Dispatch(new DroneReadyAction());
                drone.OnMeasurementComplete = payload => dispatcher.Dispatch(new DroneFinishedAction { Result = payload });
                drone.OnUpdateTemperatureAndVoltage =
                    payload => dispatcher.Dispatch(new UpdateTemperatureAndVoltageAction { Payload = payload });
                drone.OnUpdateIREnergy = payload => dispatcher.Dispatch(new UpdateIREnergyAction { Energy = payload });
                drone.OnHeaterStatusChanged = payload => dispatcher.Dispatch(new HeaterStatusAction { Enabled = payload });
            }

            // Called only after every callback is assigned, so the handlers are already set when
            // the drone starts.
            drone.Init();
            
            window.Show();
        }
    }
}
