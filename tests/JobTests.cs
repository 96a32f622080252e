/*
 * Runs each job end to end through a fresh Analyser and checks the resulting State, console text
 * and error list. Readings are parsed under a German current culture, which uses a comma decimal
 * separator, so the asserts pass only because parsing uses the invariant culture. Loop progress is
 * checked by recording store selections with Rx before the run starts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Testing;
using vera_queen.Reduxed;
using Xunit;

namespace vera_queen.Tests
{
    /// <summary>
    /// One test a job, against the drone stand-in's replies in stubs/vera_drone/replies.
    /// </summary>
    public class JobTests
    {
        private readonly Analyser analyser = new Analyser();

        [Fact]
        public void StartUpReadingsReachTheState()
        {
            var state = analyser.State;

            // 79.8 matches the oven reading and 12.04 the 12V reading that
            // ReadingsParseTheirReplies parses from the same reply.
            Assert.Equal(79.8m, state.CurrentTemperatureAndVoltage.AverageTemperature);
            Assert.Equal(12.04m, state.CurrentTemperatureAndVoltage.Voltage);
            Assert.Equal(34000, state.IREnergy);
            Assert.True(state.HeaterEnabled);
            // The formatter pads each figure and shows 79.8 as 80, so the temperature is rounded
            // to whole degrees for display.
            Assert.Equal("Temperature:   80°C, Voltage:   12.04V, IR: 34000",
                Format.TemperatureVoltageIR(state.CurrentTemperatureAndVoltage, state.IREnergy));
        }

        [Fact]
        public async Task ConsoleShowsSayErrorAndUnknownMessages()
        {
            // The reply written for the mystery command carries a message type the drone does not
            // recognise, which the drone then reports through OnError.
            File.WriteAllText(Path.Combine("replies", "mystery"), "{\"type\":\"mystery\"}\n");

            await analyser.Drone.Start();
            // A command with no reply yields an empty response, and its name is reported on
            // OnError instead of being thrown.
            var response = await analyser.Drone.SendAsync("NO_SUCH_COMMAND");
            await analyser.Drone.Command("mystery");

            Assert.Contains("Analysing sample", analyser.Text);
            Assert.Equal("", response);
            Assert.Contains(analyser.Errors, e => e.Contains("NO_SUCH_COMMAND"));
            Assert.Contains("Unknown message: {\"type\":\"mystery\"}", analyser.Errors);
        }

        [Fact]
        public void LoopCountFollowsThePlusAndMinusRules()
        {
            var dispatcher = analyser.Dispatcher;

            // Decreasing from the default leaves TotalLoopCount null, the unlimited setting, and a
            // further decrease keeps it null rather than going negative.
            dispatcher.Dispatch(new DecreaseLoopCountAction());
            Assert.Null(analyser.State.TotalLoopCount);
            dispatcher.Dispatch(new DecreaseLoopCountAction());
            Assert.Null(analyser.State.TotalLoopCount);
            // Increasing from null restarts the count at 1.
            dispatcher.Dispatch(new IncreaseLoopCountAction());
            Assert.Equal(1, analyser.State.TotalLoopCount);
            // A hundred increases overshoot the cap, so the count settles at LOOP_COUNT_MAX.
            for (var i = 0; i < 100; i++)
            {
                dispatcher.Dispatch(new IncreaseLoopCountAction());
            }
            Assert.Equal(State.LOOP_COUNT_MAX, analyser.State.TotalLoopCount);
        }

        [Fact]
        public async Task MeasurementRunRunsEachLoopAndKeepsTheResult()
        {
            analyser.Dispatcher.Dispatch(new IncreaseLoopCountAction());
            // Replay buffers each Measuring state's LoopIndex from the moment Connect is called,
            // so values emitted while Start runs are not missed.
            var measured = analyser.Store.Select(s => (s.LoopState, s.LoopIndex))
                .Where(x => x.LoopState == LoopState.Measuring).Select(x => x.LoopIndex).Replay();
            measured.Connect();

            await analyser.Driver.Start();

            // The replayed sequence never completes because the store keeps emitting, so Take(2)
            // is what ends the enumeration instead of blocking.
            Assert.Equal(new[] { 0, 1 }, measured.ToEnumerable().Take(2));
            Assert.Equal(PageId.Experiment, analyser.State.Page);
            Assert.Equal("run-1", analyser.State.Result.Id);
            // The names come from Format.GasColumnAsName, so CH4, CO2 and H2S are the first three
            // gas columns of the result.
            Assert.Equal(new[] { "CH4", "CO2", "H2S" }, analyser.State.Result.List.Select(m => m.Name));
            Assert.Equal(LoopState.Done, analyser.State.LoopState);
            Assert.False(analyser.State.CurrentlyRunning);
        }

        [Fact]
        public async Task StopEndsAnUnlimitedRunDuringItsWait()
        {
            // One decrease from the default makes the run unlimited, so the driver waits between
            // loops instead of finishing.
            analyser.Dispatcher.Dispatch(new DecreaseLoopCountAction());

            // The task is held, not awaited, so the test can see Waiting and abort while the run
            // is paused.
            var run = analyser.Driver.Start();
            Assert.Equal(LoopState.Waiting, analyser.State.LoopState);
            analyser.Driver.Abort();
            // WaitAsync bounds the wait, so an abort that fails to end the run fails the test
            // after ten seconds instead of hanging it.
            await run.WaitAsync(TimeSpan.FromSeconds(10));

            Assert.Equal(LoopState.Done, analyser.State.LoopState);
            Assert.False(analyser.State.CurrentlyRunning);
        }

        [Fact]
        public async Task CleanSwapAndCalibrateRunWhileInOtherProcess()
        {
            // Each job pairs its started action, its drone command, its done action and the
            // console text the command should produce.
            var jobs = new (object Started, Func<Drone, Task> Command, object Done, string Said)[]
            {
                (new CleanStartedAction(), DroneCommandExtension.Clean, new CleanDoneAction(), "Cleaning done"),
                (new SwapSensorStartedAction(), DroneCommandExtension.SwapSensor, new SwapSensorDoneAction(), "Sensor swapped"),
                (new CalibrateSensorStartedAction(), DroneCommandExtension.Calibrate, new CalibrateSensorDoneAction(), "Sensor calibrated"),
            };
            foreach (var job in jobs)
            {
                var said = (Text: "", InOtherProcess: false);
                // Records the last text together with InOtherProcess at that moment, showing that
                // the command ran while the flag was set.
                analyser.Drone.OnText = text => said = (text, analyser.State.InOtherProcess);

                analyser.Dispatcher.Dispatch(job.Started);
                await job.Command(analyser.Drone);
                analyser.Dispatcher.Dispatch(job.Done);

                Assert.Equal((job.Said, true), said);
                // The done action clears the flag again before the next job starts.
                Assert.False(analyser.State.InOtherProcess);
            }
        }

        [Fact]
        public void PagesMoveToTheLoopSelectorAndBack()
        {
            Assert.Equal(PageId.ProcessSelector, analyser.State.Page);
            analyser.Dispatcher.Dispatch(new SelectPageAction { Page = PageId.LoopSelector });
            Assert.Equal(PageId.LoopSelector, analyser.State.Page);
            // ReturnAfterDoneAction leads from the loop selector back to ProcessSelector, the
            // initial page.
            analyser.Dispatcher.Dispatch(new ReturnAfterDoneAction());
            Assert.Equal(PageId.ProcessSelector, analyser.State.Page);
        }

        [Fact]
        public async Task SampleLoopParsesEveryColumnAndFailsOnItsErrorReply()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var measurements = await analyser.Drone.SampleLoop(1);

            Assert.Equal(Enumerable.Range(1, 11), measurements.Select(m => (int)m.GasColumn));
            Assert.Equal("CH4", measurements[0].Name);
            Assert.Equal(1223.09m, measurements[0].MilligramPerLiter);
            Assert.Equal(9.29m, measurements[0].StandardDeviation);
            // Index 5 holds column 6, Nitrogen, whose PPM figure 10161 has no decimal part.
            Assert.Equal(("Nitrogen", 10161m), (measurements[5].Name, measurements[5].MilligramPerLiter));
            Assert.Equal(("n-Pentane", 31.86m), (measurements[10].Name, measurements[10].StandardDeviation));

            // The message matches the one SampleLoop's predicate throws on an "Exceeded time
            // index" reply.
            var error = await Assert.ThrowsAsync<Exception>(() => analyser.Drone.SampleLoop(9));
            Assert.Equal("Measurement failed.", error.Message);
        }

        [Fact]
        public async Task ReadingsParseTheirReplies()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var values = await analyser.Drone.ReadTemperatureAndVoltage();

            // Values are compared in the column order of the temperature and voltage reply.
            Assert.Equal(new[] { 3.31, 5.02, 12.04, 59.8, 60, 70.1, 70, 79.8, 80 }, new[] {
                values.STACK_3V3, values.STACK_5V, values.STACK_12V,
                values.LEFT_COLUMN_TEMP, values.LEFT_COLUMN_TEMP_TGT,
                values.RIGHT_COLUMN_TEMP, values.RIGHT_COLUMN_TEMP_TGT,
                values.OVEN_TEMP, values.OVEN_TEMP_TGT });
            // 34000 is the ENERGY column of the reply's second data row.
            Assert.Equal(34000, await analyser.Drone.ReadIRWavelengthProfile());
            Assert.True(await analyser.Drone.ReadHeaterStatus());
        }

        [Fact]
        public void DecoratedDispatcherLogsWhatDispatchingThrows()
        {
            var logger = new FakeLogger<DecoratedDispatcher<State>>();
            // The test passes only if Dispatch logs the exception and does not rethrow it, since
            // an escaping exception would fail the test.
            var dispatcher = new DecoratedDispatcher<State>(analyser.Store, logger);
            // Subscribers run during the store's Dispatch, so this throw surfaces inside the
            // dispatcher's call; using ends the subscription when the test ends.
            using var page = analyser.Store.Select(s => s.Page).Subscribe(p =>
            {
                if (p == PageId.LoopSelector) throw new InvalidOperationException("no page");
            });

            dispatcher.Dispatch(new SelectPageAction { Page = PageId.LoopSelector });

            // LatestRecord is the last log entry, and it must carry the subscriber's exception.
            Assert.Equal("no page", logger.LatestRecord.Exception.Message);
        }
    }
}
