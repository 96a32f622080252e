/*
 * Tests the State rules that loop driving relies on: when Stop is offered, when an abort is kept,
 * and that the drone rejects the same command while it is still running. Actions go straight to
 * the dispatcher, without the loop driver.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xunit;

namespace vera_queen.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        private readonly Analyser analyser = new Analyser();

        /// <summary>
        /// Dispatches the actions in order, then takes the current CanAbort value; actions
        /// accumulate across calls within one test.
        /// </summary>
        private async Task<bool> CanAbortAfter(params object[] actions)
        {
            Array.ForEach(actions, analyser.Dispatcher.Dispatch);
            return await analyser.Derived.CanAbort.FirstAsync();
        }

        [Fact]
        public async Task StopIsOfferedOnlyWhileAnotherLoopCanBeCut()
        {
            Assert.False(await CanAbortAfter());
            Assert.True(await CanAbortAfter(new IncreaseLoopCountAction(), new StartAction(), new LoopAction { Current = 0 }));
            // Loop 1 is the last loop of this run, so no further loop is left to cut.
            Assert.False(await CanAbortAfter(new LoopAction { Current = 1 }));

            // Unlimited: an abort while measuring is dropped, one while waiting is kept.
            Assert.True(await CanAbortAfter(new DecreaseLoopCountAction(), new DecreaseLoopCountAction(),
                new StartAction(), new LoopAction { Current = 5 }, new AbortAction()));
            // The abort came while measuring, so it was dropped.
            Assert.False(analyser.State.Aborting);
            // Once waiting, the abort is kept and Stop is no longer offered.
            Assert.False(await CanAbortAfter(new WaitAction { Until = DateTime.Now }, new AbortAction()));
            Assert.True(analyser.State.Aborting);
        }

        [Fact]
        public async Task TheSameCommandSentTwiceWhileRunningFails()
        {
            Task second = null;
            // The first Start's console text starts Start again while the first is still running,
            // and ??= keeps only that first overlapping call.
            analyser.Drone.OnText = _ => second ??= analyser.Drone.Start();

            await analyser.Drone.Start();

            // The overlapping Start fails with ArgumentException, while a Start after the first
            // has finished succeeds.
            await Assert.ThrowsAsync<ArgumentException>(() => second);
            await analyser.Drone.Start();
        }
    }
}
