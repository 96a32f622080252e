/*
 * Home page that offers measure, clean, swap-sensor and calibrate. Three store bindings are armed
 * on Loaded and released on Unloaded. The four buttons are enabled only while InOtherProcess is
 * false, and the InProcess element is shown only while it is true. The readings display is
 * refreshed from temperature, IR energy and heater state. Clean, swap and calibrate each wrap an
 * awaited drone call between a Started action and a Done action, which set and clear that flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace vera_queen
{
    public partial class ProcessSelectorPage : UserControl
    {
        private readonly Reduxed.UIReadBinder binder = new Reduxed.UIReadBinder(false);
        private readonly Drone drone;
        private readonly Reduxed.IActionDispatcher dispatcher;

        public ProcessSelectorPage(Reduxed.IActionDispatcher dispatcher, Drone drone, ReduxSimple.ReduxStore<State> store)
        {
            InitializeComponent();
            this.dispatcher = dispatcher;
            this.drone = drone;

            binder.BindEnabled(
                new UIElement [] { MeasureButton, CleanButton, SwapSensorButton, CalibrateSensorButton },
                store.Select(x => !x.InOtherProcess))
                    .Bind(store.Select(state => (state.CurrentTemperatureAndVoltage, state.IREnergy, state.HeaterEnabled)),
                        x => Measurements.Update(x.CurrentTemperatureAndVoltage, x.IREnergy, x.HeaterEnabled))
                    .BindVisibility(InProcess, store.Select(x => x.InOtherProcess ? Visibility.Visible : Visibility.Hidden));

            Loaded += (s, e) => binder.Arm();
            Unloaded += (s, e) => binder.Disarm();
        }

        private void Measure_Click(object sender, RoutedEventArgs e)
        {
            // Measure does not contact the drone here; it only moves to the loop selector page.
            dispatcher.Dispatch(new SelectPageAction { Page = PageId.LoopSelector });
        }

        private async void Clean_Click(object sender, RoutedEventArgs e)
        {
            dispatcher.Dispatch(new CleanStartedAction());
            await drone.Clean();
            dispatcher.Dispatch(new CleanDoneAction());
        }

        private async void SwapSensor_Click(object sender, RoutedEventArgs e)
        {
            dispatcher.Dispatch(new SwapSensorStartedAction());
            await drone.SwapSensor();
            dispatcher.Dispatch(new SwapSensorDoneAction());
        }

        private async void CalibrateSensorButton_Click(object sender, RoutedEventArgs e)
        {
            dispatcher.Dispatch(new CalibrateSensorStartedAction());
            await drone.Calibrate();
            dispatcher.Dispatch(new CalibrateSensorDoneAction());
        }
    }
}
