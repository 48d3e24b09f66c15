/*
 * Tests the engine's non-window services directly: the event queue's time budget, static logging
 * into a redirected console, interpolation curves, animation progress, the random index traversal,
 * the prime list, the ring buffer and the deferred updatable list. The logging test runs its
 * logger in a separate AppDomain so that domain's shared logger is made after the console is
 * redirected, and the text comes back through domain data. LogFileTests differs: it shares the
 * "Engine" collection's EngineThread, starts the game, and needs engine steps before log.txt holds
 * a logged line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedCAVE.Events;
using ClosedCAVE.Helper;
using ClosedCAVE.Helper.Animation;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Util;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine's services in Helper/, Util/ and Events/ that need no window.
    /// </summary>
    public class UtilityTests
    {
        [Fact]
        public void QueuedEventsRunInOrderWithinTheBudgetAndTheRestOnTheNextCall()
        {
            var seen = new List<object>();
            IEventManager events = new EventManagerFactory().CreateEventManager();
            events.RegisterEventType(1, 1);
            events.RegisterEventListener(1, (pType, pData) => { seen.Add(pData); Thread.Sleep(20); });
            events.QueueEvent(1, "a");
            events.QueueEvent(1, "b");
            events.QueueEvent(1, "c");
            Assert.Empty(seen);

            // Each listener call sleeps 20 ms, so a 5 ms budget is spent after "a" and "b" and "c"
            // stay queued for the next call.
            events.ProcessEventQueue(5);
            Assert.Equal(new object[] { "a" }, seen);
            // The test expects a budget of -1 to drain the rest of the queue, still in queue
            // order.
            events.ProcessEventQueue(-1);
            Assert.Equal(new object[] { "a", "b", "c" }, seen);
        }

        [Fact]
        public void StaticLogLinesCarryTheCallersTagAndLevel()
        {
            // A fresh domain, so its shared logger is made after the console is redirected there.
            var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(UtilityTests).Assembly.Location) };
            AppDomain domain = AppDomain.CreateDomain("Log", null, setup);
            try
            {
                // The callback runs inside the new domain, so its static logger and console are
                // separate from this one's; the captured text returns only through the "console"
                // data slot.
                domain.DoCallBack(LogToRedirectedConsole);
                // Each level tag is padded to ten characters before the tag name: "[WARN]" (6)
                // takes four spaces and "[DEBUG]" (7) takes three, then " - " and the message.
                Assert.Equal("[WARN]    Settings - missing x" + Environment.NewLine
                    + "[DEBUG]   Camera - moved" + Environment.NewLine, domain.GetData("console"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void LogToRedirectedConsole()
        {
            var console = new StringWriter();
            Console.SetOut(console);
            // The arguments fill the format string, so "missing {0}" with "x" is logged as
            // "missing x".
            Log.w("Settings", "missing {0}", "x");
            Log.d("Camera", "moved");
            AppDomain.CurrentDomain.SetData("console", console.ToString());
        }

        public static IEnumerable<object[]> Curves()
        {
            // Weights at 0, 0.25 and 1.
            yield return new object[] { Interpolator.Parse("linear"), 0f, 0.25f, 1f };
            // Weights at 0.25: squared 0.25² = 0.0625, invsquared 1 - 0.75² = 0.4375, cubed 0.25³,
            // invcubed 1 - 0.75³, smoothstep 3·0.0625 - 2·0.015625 = 0.15625.
            yield return new object[] { Interpolator.Parse("squared"), 0f, 0.0625f, 1f };
            yield return new object[] { Interpolator.Parse("invsquared"), 0f, 0.4375f, 1f };
            yield return new object[] { Interpolator.Parse("cubed"), 0f, 0.015625f, 1f };
            yield return new object[] { Interpolator.Parse("invcubed"), 0f, 0.578125f, 1f };
            yield return new object[] { Interpolator.Parse("smoothstep"), 0f, 0.15625f, 1f };
            yield return new object[] { Interpolator.Parse("discrete"), 0f, 0f, 1f };
            yield return new object[] { Interpolator.NOTQUITESURE, 0f, 0.3671875f, 1f };
        }

        [Theory]
        [MemberData(nameof(Curves))]
        public void InterpolatorsFollowTheirCurves(Interpolator pInterpolator, float pAt0, float pAtQuarter, float pAt1)
        {
            float[] fractions = { 0f, 0.25f, 1f };
            float[] weights = { pAt0, pAtQuarter, pAt1 };
            for (int i = 0; i < fractions.Length; i++)
            {
                // The expected value blends 10 toward 30 by the weight, e.g. squared at 0.25 gives
                // 10 + 20·0.0625 = 11.25, checked to four decimals for both float and double
                // overloads.
                Assert.Equal(10 + 20 * weights[i], pInterpolator.Interpolate(10f, 30f, fractions[i]), 4);
                Assert.Equal(10 + 20 * weights[i], pInterpolator.Interpolate(10.0, 30.0, fractions[i]), 4);
            }
        }

        [Fact]
        public void AnAnimationReachesItsTarget()
        {
            var animation = new Animation();
            animation.Start(100);
            animation.OnUpdate(60, 60);
            Assert.False(animation.Finished);
            // A further 60 takes the time past the 100 started with, so the animation finishes;
            // Progress must then be exactly 1, since INVCUBED reaches 30 only there.
            animation.OnUpdate(60, 120);
            Assert.True(animation.Finished);
            Assert.Equal(30f, Interpolator.INVCUBED.Interpolate(10f, 30f, animation.Progress));
        }

        [Fact]
        public void TheTraversalVisitsEveryIndexOnce()
        {
            var traversal = new RandomIndexTraversalGenerator();
            for (int count = 1; count <= 40; count++)
            {
                traversal.Init(count);
                int[] indices = Enumerable.Range(0, count).Select(i => traversal.Next()).ToArray();
                // Sorting the drawn indices and matching 0..count-1 proves each index came out
                // once and none was repeated, for every count from 1 to 40.
                Assert.Equal(Enumerable.Range(0, count), indices.OrderBy(i => i));
            }
        }

        [Fact]
        public void ThePrimeListHoldsOnlyPrimesAsItGrows()
        {
            PrimeNumberList.Init();
            Assert.False(PrimeNumberList.isPrime(1));
            Assert.False(PrimeNumberList.isPrimeBruteForce(1));
            // 1 is below the first prime, so 2 comes back; from 98, the numbers 98, 99 and 100 are
            // composite, giving 101.
            Assert.Equal(2, PrimeNumberList.getLowestPrimeGreaterEqualThan(1));
            Assert.Equal(101, PrimeNumberList.getLowestPrimeGreaterEqualThan(98));
            Assert.Equal(new[] { 2, 3, 5, 7, 11, 13 }, PrimeNumberList.Primes.Take(6));
        }

        [Fact]
        public void TheRingBufferWrapsAroundDroppingTheOldest()
        {
            var buffer = new RingBuffer<int>(3);
            buffer.Next(1);
            buffer.Next(2);
            Assert.Equal(0, buffer.Next(3));
            // Writing 4 into three slots drops 1, the oldest, and the test expects Next to return
            // it; enumeration then runs oldest first: 2, 3, 4.
            Assert.Equal(1, buffer.Next(4));
            Assert.Equal(new[] { 2, 3, 4 }, buffer);
        }

        [Fact]
        public void AddsAndRemovesWaitForTheNextUpdate()
        {
            var list = new UpdatableList<Animation>();
            var item = new Animation();
            list.Add(item);
            // Add only schedules the item; it shows up after OnUpdate, and Remove likewise waits
            // for the next update.
            Assert.Empty(list);
            list.OnUpdate(20, 20);
            Assert.Equal(new[] { item }, list);
            list.Remove(item);
            Assert.Equal(new[] { item }, list);
            list.OnUpdate(20, 40);
            Assert.Empty(list);
        }
    }

    /// <summary>
    /// Logging to log.txt, written out by the engine's loop.
    /// </summary>
    [Collection("Engine")]
    public class LogFileTests
    {
        private readonly EngineThread mEngine;

        public LogFileTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            // StartGame runs the game on the shared engine thread, which the "Engine" collection
            // keeps one test at a time.
            mEngine.StartGame();
        }

        [Fact]
        public void EachDebugLineReachesLogTxtOnceThroughTheEngineLoop()
        {
            Log.d("UtilityTests", "written {0}", 42);
            // Lines reach log.txt only as the engine loop runs, so stepping it is needed before
            // the file is read.
            mEngine.Step(20);
            Assert.Single(File.ReadAllLines("log.txt"), pLine => pLine == "written 42");

            // A logger made later keeps the lines written before.
            LogFactory.GetLogger(typeof(LogFileTests));
            // Making another logger must not truncate log.txt: the earlier line is still there,
            // once.
            Assert.Single(File.ReadAllLines("log.txt"), pLine => pLine == "written 42");
        }
    }
}
