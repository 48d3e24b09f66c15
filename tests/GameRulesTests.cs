/*
 * Exercises the game's level rules by triggering the game's events and calling OnUpdate with
 * chosen milliseconds. The rules cover scoring, combos, sermons and needs, believer patience,
 * heretics, the endless level and the result rating. Each test starts the game through the shared
 * engine and registers the game's event types. Started builds, enables and starts a level, which
 * is then advanced directly, without Step. Only the rating check renders, inside Run on the GL
 * thread, and reads one pixel of the result box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ClosedCAVE;
using ClosedCAVE.Events;
using ClosedCAVE.Input;
using Game;
using Game.Gottesdienst;
using Game.Interface;
using Game.Levels;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the levels rest on, driven through the game's own events.
    /// </summary>
    [Collection("Engine")]
    public class GameRulesTests
    {
        private readonly EngineThread mEngine;

        public GameRulesTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            mEngine.StartGame();
            // Registers the game's own event types on the event manager, which the level and
            // believer listeners and the Trigger calls here use.
            GameEvents.RegisterEventTypes(GameEngine.EventManager);
        }

        /// <summary>
        /// In these tests a space press after enabling is what starts a level.
        /// </summary>
        private static T Started<T>() where T : Level, new()
        {
            T level = new T();
            level.InitLevel();
            level.Enable();
            Trigger(InputEvents.SPACE_PRESSED, null);
            return level;
        }

        /// <summary>
        /// TriggerEvent delivers the event at once, so its effect can be asserted on the very next
        /// line.
        /// </summary>
        private static void Trigger(EventInfo pEvent, object pData)
        {
            GameEngine.EventManager.TriggerEvent(pEvent.EventType, pData);
        }

        /// <summary>
        /// Counts the believers on all benches who have not left, which is each payout's score at
        /// multiplier 1.
        /// </summary>
        private static int Seated(Level pLevel)
        {
            return pLevel.Benches.Sum(bench => bench.Believers.Count(believer => !believer.Left));
        }

        [Fact]
        public void SeatedBelieversScoreOncePerHundredMillisecondsTimesTheMultiplier()
        {
            Level1 level = Started<Level1>();
            int seated = Seated(level);

            level.OnUpdate(50);    // 30000 -> 29950 crosses a 100 ms boundary
            level.OnUpdate(50);    // 29950 -> 29900 does not
            level.OnUpdate(250);   // 29900 -> 29650 pays only once
            // Two payouts at multiplier 1: with 10 seated believers, 20.
            Assert.Equal(2 * seated, level.Score);

            Trigger(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.Q);
            // The sermon raised the multiplier to 2, so this 100 ms adds 2 × seated more.
            level.OnUpdate(100);
            Assert.Equal(2 * seated + 2 * seated, level.Score);
        }

        [Fact]
        public void SermonsRaiseTheComboUntilABelieverLeaves()
        {
            Level1 level = Started<Level1>();
            Trigger(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.Q);
            Trigger(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.S);   // ignored while preaching
            Assert.Equal(2, level.MultiTrack);

            level.OnUpdate(1000);   // the sermon of one second ends
            Assert.False(level.Praying);
            // With the sermon over, another sermon raises the combo to 3 and shows the Combo text.
            Trigger(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.L);
            Assert.Equal(3, level.MultiTrack);
            Assert.Equal("Combo", level.MultiScoreText);

            // A believer leaving resets the multiplier to 1 and clears the text.
            level.Benches[0].Believers[0].Leave();
            Assert.Equal(1, level.MultiTrack);
            Assert.Equal("", level.MultiScoreText);
        }

        [Fact]
        public void ASermonFulfilsTheMatchingNeedsOnly()
        {
            // Level4 draws from sixteen sermons, so the preached slot mostly gets another one.
            Level4 level = Started<Level4>();
            level.OnUpdate(2000);   // every seated believer has a need now
            Predigt sermon = level.ActivePrayers[0];
            List<Believer> believers = level.Benches.SelectMany(bench => bench.Believers).Where(b => !b.Left).ToList();
            // Believers whose current need is one of the sermon's needs; only these are fulfilled.
            List<Believer> matching = believers.Where(b => sermon.Needs.Contains(b.CurrentNeed)).ToList();

            Trigger(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.Q);
            Assert.Same(sermon, level.CurrentPrayer);
            Assert.All(matching, believer => Assert.Null(believer.CurrentNeed));
            Assert.All(believers.Except(matching), believer => Assert.NotNull(believer.CurrentNeed));
        }

        [Fact]
        public void AHereticShortensThePatienceOfTheNextNeedAndABelieverOutOfPatienceWalksOut()
        {
            List<Need> needs = new List<Need> { new Need("need1.png") };
            // Same arguments and seed as the believer, but never enabled, so it does not hear
            // HERETIC_ENTERED and gives the baseline patience.
            Believer calm = new Believer(2, 7, 10, needs, new Random(1));
            Believer believer = new Believer(3, 7, 10, needs, new Random(1));
            believer.Enable();
            int left = 0;
            GameEngine.EventManager.RegisterEventListener(GameEvents.BELIEVER_LEFT.EventType, (type, data) => left++);

            Trigger(GameEvents.HERETIC_ENTERED, null);
            calm.OnUpdate(2000);
            believer.OnUpdate(2000);
            // The heretic cost the enabled believer 1500 ms more patience than the calm one.
            Assert.Equal(calm.RemainingPatience - 1500, believer.RemainingPatience);

            // Spending exactly the remaining patience makes it leave and raises BELIEVER_LEFT
            // once.
            believer.OnUpdate(believer.RemainingPatience);
            Assert.True(believer.Left);
            Assert.True(believer.Leaving);
            Assert.Equal(1, left);
            // Allows up to 200 updates of 50 ms, 10 s in all, for the walk out.
            for (int i = 0; i < 200 && believer.Leaving; i++)
                believer.OnUpdate(50);
            Assert.False(believer.Leaving);
            // The door's Y is 18 × 32 + 24 = 600.
            Assert.Equal(18 * 32 + 24, believer.Y);   // at the church door
        }

        [Fact]
        public void HereticsComeAtTheirThresholdAndTheCounterSermonSendsThemAway()
        {
            Level5 level = Started<Level5>();
            int entered = 0, gone = 0;
            GameEngine.EventManager.RegisterEventListener(GameEvents.HERETIC_ENTERED.EventType, (type, data) => entered++);
            GameEngine.EventManager.RegisterEventListener(GameEvents.HERETIC_LEFT.EventType, (type, data) => gone++);

            level.OnUpdate(2400);   // 22600 of 25000 left: above 0.9
            Assert.Equal(0, entered);
            // 22400 / 25000 = 0.896 falls below the 0.9 threshold, so one heretic enters.
            level.OnUpdate(200);
            Assert.Equal(1, entered);
            Heretic heretic = level.Heretics.Single(h => h.Activated);
            Assert.Equal(0.9f, heretic.Threshold);

            level.OnUpdate(100);
            Assert.True(heretic.Y < 19 * 32 + 8);   // walking in
            // A space press sends the heretic away; 20 updates of 100 ms let it walk out,
            // switching to its downward image and raising HERETIC_LEFT once.
            Trigger(InputEvents.SPACE_PRESSED, null);
            for (int i = 0; i < 20; i++)
                heretic.OnUpdate(100);
            Assert.Equal("heretic1down.png", heretic.IMGPath);
            Assert.Equal(1, gone);
        }

        [Fact]
        public void TheEndlessLevelWrapsItsTimeAndCallsItsHereticsBack()
        {
            Level5 level = Started<Level5>();
            Assert.True(level.Bronze < level.Silver && level.Silver < level.Gold);
            // 2600 ms passes the 0.9 threshold, as in the previous test.
            level.OnUpdate(2600);
            Assert.Contains(level.Heretics, h => h.Activated);

            // 2600 + 22400 = 25000 uses up the whole time: the level starts over at MaxTime
            // without being lost and calls its heretics back.
            level.OnUpdate(22400);
            Assert.Equal(level.MaxTime, level.CurrentTime);
            Assert.False(level.Lost);
            Assert.DoesNotContain(level.Heretics, h => h.Activated);
        }

        [Fact]
        public void TheRatingNeedsAScoreAboveEachThreshold()
        {
            Level0 level = Started<Level0>();
            for (int i = 0; i < 4; i++)
                Trigger(GameEvents.HAPPY_BELIEVER, null);
            Assert.Equal(0, level.CurrentTime);

            // 10000 is the lowest gold score and 9999 gets silver; 5000 gets sandy brown and 1000
            // red.
            var ratings = new[] { (10000, Color.Gold), (9999, Color.Silver), (5000, Color.SandyBrown), (1000, Color.Red) };
            foreach (var (score, colour) in ratings)
            {
                level.Score = score;
                Assert.Equal(colour.ToArgb(), ResultBoxColour(level));
            }
            // A lost level is rated red whatever its score.
            level.Lose();
            level.Score = 10000;
            Assert.Equal(Color.Red.ToArgb(), ResultBoxColour(level));
        }

        /// <summary>
        /// Renders a scene holding only the level's label and returns the colour at (400, 400),
        /// with y counted from the top.
        /// </summary>
        private int ResultBoxColour(Level pLevel)
        {
            return mEngine.Run(() =>
            {
                var scene = new ClosedCAVE.Scene.Scene("Result");
                scene.AddLabel(new LevelLabel(pLevel));
                scene.OnRender();
                return EngineThread.ReadPixel(400, 400).ToArgb();
            });
        }
    }
}
