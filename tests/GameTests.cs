/*
 * Drives the running game end to end through the shared EngineThread fixture. Each test starts the
 * game, steps the engine forward and presses keys by name. It then checks which scenes are
 * enabled, which Level object the game scene holds and the colour of chosen window pixels. All
 * engine state is read inside mEngine.Run, so lookups happen on the engine's thread. The tests
 * share one engine through the "Engine" collection, and every constructor calls StartGame before a
 * test steps it.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using ClosedCAVE;
using ClosedCAVE.GameObject;
using Game;
using Game.Gottesdienst;
using Game.Levels;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's jobs, run through Program's way of starting the engine and real key presses.
    /// </summary>
    [Collection("Engine")]
    public class GameTests
    {
        /// <summary>
        /// The engine fixture shared by the "Engine" collection; every step, key press and pixel
        /// read in these tests goes through it.
        /// </summary>
        private readonly EngineThread mEngine;

        /// <summary>
        /// xUnit builds a new instance for each test, so StartGame runs once before every test
        /// here.
        /// </summary>
        public GameTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            mEngine.StartGame();
        }

        /// <summary>
        /// Both the lookup and the Enabled read run on the engine thread; the null check makes a
        /// scene that is not there read as false instead of failing on Enabled.
        /// </summary>
        private bool SceneEnabled(string pName)
        {
            return mEngine.Run(() => GameEngine.SceneManager[pName] != null && GameEngine.SceneManager[pName].Enabled);
        }

        /// <summary>The level the game scene plays now.</summary>
        private Level CurrentLevel()
        {
            return mEngine.Run(() =>
            {
                // Reads the scene's private mObjects list by reflection to reach the Level object
                // itself; Single() throws unless the game scene holds exactly one object.
                var objects = (System.Collections.Generic.List<ObjectHandle>)typeof(ClosedCAVE.Scene.Scene)
                    .GetField("mObjects", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(GameEngine.SceneManager["Game"]);
                return (Level)objects.Single().Object;
            });
        }

        /// <summary>
        /// Steps past the loading screen so that the main menu is the scene taking key presses.
        /// </summary>
        private void OpenMenu()
        {
            mEngine.Step(3100, 100);
        }

        [Fact]
        public void StartShowsTheLoadingScreenThenTheMainMenu()
        {
            mEngine.Step(500);
            Assert.True(SceneEnabled("Loading"));
            Assert.Equal(Color.FromArgb(0x1a, 0x3a, 0x6b), mEngine.Pixel(400, 300));   // logo.png

            mEngine.Step(3000);
            Assert.False(SceneEnabled("Loading"));
            Assert.True(SceneEnabled("MainMenu"));
            // The point sits 10 pixels inside the tile at column 2, row 7 of a 32-pixel grid:
            // (2*32+10, 7*32+10) = (74, 234).
            Assert.Equal(Color.FromArgb(0x7a, 0x4a, 0x21), mEngine.Pixel(2 * 32 + 10, 7 * 32 + 10));   // bench.png
        }

        [Fact]
        public void MenuWrapsDownToTheFirstEntryAndStartsAGame()
        {
            OpenMenu();
            // Two Downs from the initial selection must wrap round to the entry that starts a
            // game; Return then swaps MainMenu for Game with Level0.
            mEngine.Press("Down", "Down", "Return");
            Assert.True(SceneEnabled("Game"));
            Assert.False(SceneEnabled("MainMenu"));
            Assert.IsType<Level0>(CurrentLevel());
            Assert.False(CurrentLevel().Started);   // the briefing bubble until Space
        }

        [Fact]
        public void MenuWrapsUpToTheLastEntryAndLeavesTheChurch()
        {
            OpenMenu();
            bool closed = false;
            // The handler is attached on the engine thread and sets a captured local; the flag is
            // read only after a further step so the close has been handled.
            mEngine.Run(() => GameEngine.Instance.Window.Closed += (sender, args) => closed = true);
            // One Up from the initial selection wraps to the last entry, which closes the window.
            mEngine.Press("Up", "Return");
            mEngine.Step(100);
            Assert.True(closed);
            Assert.False(mEngine.Run(() => GameEngine.Instance.Window.Exists));
        }

        [Fact]
        public void LevelsArePlayedPassedLostRepeatedAndLeft()
        {
            OpenMenu();
            // Return starts Level0 and space dismisses its briefing, so Started turns true.
            mEngine.Press("Return", "space");
            Level level0 = CurrentLevel();
            Assert.True(level0.Started);

            // Preach all four sermons in turn until four needs were met: the tutorial is passed.
            for (int round = 0; round < 10 && level0.CurrentTime > 0; round++)
            {
                foreach (string key in new[] { "q", "s", "p", "l" })
                {
                    mEngine.Step(1500, 50);
                    mEngine.Press(key);
                }
            }
            Assert.Equal(10000, level0.Score);
            mEngine.Step(100);
            Assert.Equal(Color.Gold.ToArgb(), mEngine.Pixel(400, 400).ToArgb());   // the result box: "paepstlich!"

            // Return leaves the result box for the next level, and space starts its play.
            mEngine.Press("Return", "space");
            Level level1 = CurrentLevel();
            Assert.IsType<Level1>(level1);

            // Nobody is helped: every believer walks out and the level is lost.
            mEngine.Step(25000, 100);
            Assert.True(level1.Benches.SelectMany(bench => bench.Believers).All(believer => believer.Left));
            Assert.True(level1.Lost);
            Assert.Equal(Color.Red.ToArgb(), mEngine.Pixel(400, 400).ToArgb());   // "ketzerisch!"

            // After a loss Return replays the same level type, and NotSame shows it is a fresh
            // Level object, not the lost one.
            mEngine.Press("Return");
            Assert.IsType<Level1>(CurrentLevel());
            Assert.NotSame(level1, CurrentLevel());

            // Space starts the replayed level; after another long run, Escape leaves the game for
            // the main menu.
            mEngine.Press("space");
            mEngine.Step(25000, 100);
            mEngine.Press("Escape");
            Assert.True(SceneEnabled("MainMenu"));
            Assert.False(SceneEnabled("Game"));
        }

        [Fact]
        public void AfterTheLastLevelTheMainMenuReturns()
        {
            OpenMenu();
            mEngine.Press("Return");
            mEngine.Run(() =>
            {
                // Five NextLevel events sent straight to the event manager move from Level0 to
                // Level5 without playing; a sixth, past the last level, brings back the main menu.
                for (int i = 0; i < 5; i++)
                    GameEngine.EventManager.TriggerEvent(ClosedCAVE.Events.SystemEvents.CHANGE_GAME_STATE.EventType, "NextLevel");
            });
            Assert.IsType<Level5>(CurrentLevel());
            mEngine.Run(() => GameEngine.EventManager.TriggerEvent(ClosedCAVE.Events.SystemEvents.CHANGE_GAME_STATE.EventType, "NextLevel"));
            Assert.True(SceneEnabled("MainMenu"));
            Assert.False(SceneEnabled("Game"));

            // Enabled again, the game scene starts over.
            mEngine.Run(() => GameEngine.SceneManager.EnableScene("Game"));
            // CurrentLevel now gives a Level0, not the Level5 left behind.
            Assert.IsType<Level0>(CurrentLevel());
        }

        [Fact]
        public void AScoreAtTheBronzeThresholdRepeatsTheLevel()
        {
            OpenMenu();
            mEngine.Press("Return", "space");
            Level level0 = CurrentLevel();
            // Four HAPPY_BELIEVER events match the four needs met in the tutorial run above. Score
            // is then set to exactly Bronze. Both happen in one Run, so no frame runs in between.
            mEngine.Run(() =>
            {
                for (int i = 0; i < 4; i++)
                    GameEngine.EventManager.TriggerEvent(GameEvents.HAPPY_BELIEVER.EventType, null);
                level0.Score = level0.Bronze;
            });
            // Return must repeat Level0 with a new object, so a score equal to Bronze does not
            // count as passed.
            mEngine.Press("Return");
            Assert.IsType<Level0>(CurrentLevel());
            Assert.NotSame(level0, CurrentLevel());
        }
    }
}
