/*
 * Shows a running experiment. The constructor binds store slices to the measurement controls, the
 * status line, the temperature/voltage/IR readout and the enabled state of the Stop and Return
 * buttons. The binder is armed on Loaded and disarmed on Unloaded, so updates reach the page only
 * while it is loaded. Stop asks LoopDriver to abort, and Return dispatches an action to the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using ReduxSimple;
using vera_queen.Reduxed;

namespace vera_queen
{
    /// <summary>
    /// Experiment page
    /// </summary>
    public partial class ExperimentPage : UserControl
    {
        /// <summary>
        /// Captured once from MainGrid's direct children in their XAML order. Results are paired to
        /// controls in that order.
        /// </summary>
        private readonly IReadOnlyList<MeasurementControl> measurementControls;

        private readonly UIReadBinder binder = new UIReadBinder(false);

        private readonly IActionDispatcher dispatcher;
        private readonly LoopDriver loopDriver;

        public ExperimentPage(ReduxStore<State> store, DerivedState derived, IActionDispatcher dispatcher, LoopDriver loopDriver)
        {
            this.InitializeComponent();
            this.measurementControls = MainGrid.Children.OfType<MeasurementControl>().ToList();
            this.dispatcher = dispatcher;
            this.loopDriver = loopDriver;

            this.binder.Bind(
                store.Select(state => state.Result),
                SetMeasurements
                )
                .Bind(
                    store
                        .Select(state => (state.LoopState, state.WaitTimeout, state.LoopIndex, state.TotalLoopCount, state.Aborting)),
                    x => ShowLoopState(x.LoopState, x.WaitTimeout, x.LoopIndex, x.TotalLoopCount, x.Aborting)
                )
                .Bind(
                    store
                        .Select(state => (state.CurrentTemperatureAndVoltage, state.IREnergy, state.HeaterEnabled)),
                    x => Measurements.Update(x.CurrentTemperatureAndVoltage, x.IREnergy, x.HeaterEnabled)
                )
                .BindEnabled(StopButton, derived.CanAbort)
                .BindEnabled(ReturnButton, store.Select(state => !state.CurrentlyRunning));

            this.Loaded += (s, e) => {
                binder.Arm();
            };

            this.Unloaded += (s, e) => {
                binder.Disarm();
            };
        }


        void ClearMeasurments() {
            foreach (var c in measurementControls) {
                c.SetModel(null);
            }
            SetDuration(null);
        }

        /// <summary>
        /// Measuring with current 0 and total 3 gives "Measuring (1/3)", and with a null total
        /// "Measuring (1/∞)". Waiting shows the timeout as 24-hour H:mm:ss. States other than
        /// Measuring, Waiting and Done give an empty string.
        /// </summary>
        public static string LoopStateString(LoopState state, DateTime timeOut, int current, int? total) {
            switch (state) {
                case LoopState.Measuring:
                    return $"Measuring ({current+1}/{Format.ValueOrInfinity(total)})";
                case LoopState.Waiting:
                    return $"Waiting until {timeOut:H:mm:ss}";
                case LoopState.Done:
                    return $"Finished";
                default:
                    return "";
            }
        }

        public void ShowLoopState(LoopState state, DateTime timeOut, int current, int? total, bool aborting)
        {
            string text = LoopStateString(state, timeOut, current, total);
            if (aborting) {
                text += " Stopping...";
            }
            Status.Text = text;
        }



        /// <summary>
        /// A null result clears every control. Otherwise the items are cut or padded with nulls to
        /// the control count: 2 items and 4 controls leave the last two controls null, and 6 items
        /// and 4 controls drop the last two items.
        /// </summary>
        public void SetMeasurements(ExperimentResult result)
        {
            if (result == null) {
                ClearMeasurments();
                return;
            }
            var resultElements = result.List.Take(measurementControls.Count).Concat(Enumerable.Repeat<Measurement>(null, Math.Max(0, measurementControls.Count - result.List.Count)));
            var pairs = resultElements.Zip(measurementControls, (model, control) => (model, control));
            foreach (var (model, control) in pairs) {
                control.SetModel(model);
            }
            SetDuration(result.Duration);
        }

        private void SetDuration(TimeSpan? duration) {
            // 12.345 seconds shows as "Duration: 12.3s", and null shows as "Duration: -".
            var durationText = duration.HasValue ? $"{duration.Value.TotalSeconds:0.0}s" : "-";
             Duration.Text = $"Duration: {durationText}";
        }

        private void Stop_Click(object sender, RoutedEventArgs e) {
            loopDriver.Abort();
        }

        private void Return_Click(object sender, RoutedEventArgs e) {
            dispatcher.Dispatch(new ReturnAfterDoneAction {});
        }
    }
}
