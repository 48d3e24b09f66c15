/*
 * Drives the example's game logic through the engine: per-frame update and render events, process
 * chaining, the state sequence up to GameRunning, preloading progress, actors, view attachment and
 * real key input. Every test starts the example afresh through StartExample and then advances time
 * with Step. Step runs 20 ms updates and renders once at the end, so effects show only after
 * enough steps. Engine calls run inside Run on the GL thread. State, lists and flags filled there
 * are read on the test thread after Run or Step returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ClosedCAVE;
using ClosedCAVE.Actors;
using ClosedCAVE.Events;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Input;
using ClosedCAVE.Logic;
using ClosedCAVE.Process;
using Example;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine hosting a game logic, run through the example's way of starting the engine.
    /// </summary>
    [Collection("Engine")]
    public class GameLogicTests
    {
        private readonly EngineThread mEngine;

        public GameLogicTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            // StartExample also calls the logic's OnStart, so the logic has started before the
            // test's first Step.
            mEngine.StartExample();
        }

        /// <summary>
        /// Read anew on each use, since every test's StartExample passes the engine a new
        /// ExampleLogic.
        /// </summary>
        private IGameLogic Logic
        {
            get { return GameEngine.Instance.GameLogic; }
        }

        /// <summary>A loading process whose progress the test sets.</summary>
        private class SetLoadingProcess : LoadingProcess
        {
            /// <summary>
            /// OnUpdate does nothing, so Progress changes only through Set, and the process ends
            /// only when it is killed.
            /// </summary>
            public void Set(float pProgress) { Progress = pProgress; }
            public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs) { }
            public override void OnDelete() { }
        }

        [Fact]
        public void TheEngineUpdatesAndRendersTheLogicEachFrameAndStopsItAtUnload()
        {
            var tEvents = new List<string>();
            mEngine.Run(() =>
            {
                // Each listener captures its own tInfo and records the names in the order the
                // engine raises them.
                foreach (EventInfo tInfo in new[] { SystemEvents.GAME_LOGIC_UPDATING, SystemEvents.GAME_LOGIC_UPDATED,
                                                    SystemEvents.VIEW_RENDERING, SystemEvents.VIEW_RENDERED })
                    GameEngine.Instance.RegisterEventListener(tInfo, (t, d) => tEvents.Add(tInfo.EventName));
            });
            // One 20 ms step is one update followed by one render.
            mEngine.Step(20);
            Assert.Equal(new[] { "GAME_LOGIC_UPDATING", "GAME_LOGIC_UPDATED", "VIEW_RENDERING", "VIEW_RENDERED" }, tEvents);

            // OnStop takes the logic off the state events.
            mEngine.Run(() => GameEngine.Instance.OnUnload(null, EventArgs.Empty));
            // After OnUnload a state change event no longer reaches the logic, whose State stays
            // Initializing.
            mEngine.Run(() => GameEngine.EventManager.TriggerEvent(GameStateEvents.STATE_CHANGED.EventType,
                new GameStateEventData { OldState = GameState.Initializing, NewState = GameState.GameRunning }));
            Assert.Equal(GameState.Initializing, Logic.State);
        }

        [Fact]
        public void ADeadProcessHandsOverToItsFollower()
        {
            // Texture loading processes with nothing queued end on their first update.
            var tFirst = new TextureLoadingProcess(1, 1) { Follower = new TextureLoadingProcess(1, 1) };
            // Finished processes are collected in order from the PROCESS_FINISHED event's data.
            var tFinished = new List<object>();
            mEngine.Run(() =>
            {
                GameEngine.Instance.RegisterEventListener(ProcessEvents.PROCESS_FINISHED, (t, d) => tFinished.Add(d));
                Logic.ProcessManager.AttachProcess(tFirst);
            });
            // Ten updates, enough for both processes, since each one ends on its first update.
            mEngine.Step(200);

            Assert.Contains(tFirst, tFinished);
            // The follower finishes after its predecessor and is not left in the process list.
            Assert.True(tFinished.IndexOf(tFirst) < tFinished.IndexOf(tFirst.Follower));
            Assert.DoesNotContain(tFirst.Follower, Logic.ProcessManager.ProcessList);
        }

        [Fact]
        public void TheStatesPassInOrderToGameRunning()
        {
            var tChanges = new List<string>();
            mEngine.Run(() => GameEngine.Instance.RegisterEventListener(GameStateEvents.STATE_CHANGED, (t, d) =>
            {
                GameStateEventData tData = (GameStateEventData)d;
                tChanges.Add(tData.OldState + ">" + tData.NewState);
            }));
            // 75 updates of 20 ms carry the logic through all nine state changes.
            mEngine.Step(1500);

            Assert.Equal(new[] { "Initializing>Startup", "Startup>LoadingResources", "LoadingResources>Intro",
                                 "Intro>MainMenu", "MainMenu>GameSetup", "GameSetup>GameLoading", "GameLoading>GameInit",
                                 "GameInit>WaitingForPlayers", "WaitingForPlayers>GameRunning" }, tChanges);
            Assert.Equal(GameState.GameRunning, Logic.State);
            Assert.IsType<ExampleView>(Logic.Views.Items[0]);
            // The example creates a Player actor on the way to GameRunning.
            Assert.NotNull(mEngine.Run(() => Logic.FindActor("Player")));
        }

        [Fact]
        public void PreloadingWaitsForItsProcessesAndAveragesTheirProgress()
        {
            var tHalf = new SetLoadingProcess();
            var tFull = new SetLoadingProcess();
            var tGame = new SetLoadingProcess();
            mEngine.Run(() =>
            {
                // Two processes are preloaded with the resource loading process and one is
                // registered for the game's preloading, each held open until it is killed.
                Logic.ResourceLoadingProcess.Preload(tHalf);
                Logic.ResourceLoadingProcess.Preload(tFull);
                Logic.RegisterForPreloading(tGame);
            });
            // 25 updates leave the state at LoadingResources while its processes are unfinished.
            mEngine.Step(500);
            Assert.Equal(GameState.LoadingResources, Logic.State);

            mEngine.Run(() => { tHalf.Set(0.5f); tFull.Set(1f); });
            mEngine.Step(20);
            // Progress is the average of the preloaded processes: (0.5 + 1) / 2 = 0.75.
            Assert.Equal(0.75f, Logic.ResourceLoadingProcess.Progress);

            mEngine.Run(() => { tHalf.Kill(); tFull.Kill(); });
            mEngine.Step(500);
            // The resources are done, but tGame holds the state at GameLoading until it is killed.
            Assert.Equal(GameState.GameLoading, Logic.State);

            mEngine.Run(() => tGame.Kill());
            mEngine.Step(500);
            Assert.Equal(GameState.GameRunning, Logic.State);
        }

        [Fact]
        public void ActorsAreCreatedFoundAndDestroyed()
        {
            IActor tActor = mEngine.Run(() => Logic.CreateActor("Hero", 42));
            // An update runs before the lookups; GetActor finds the actor by ID and FindActor by
            // name.
            mEngine.Step(20);
            Assert.Equal(42, tActor.ID);
            Assert.Same(tActor, Logic.GetActor(42));
            Assert.Same(tActor, mEngine.Run(() => Logic.FindActor("Hero")));

            Assert.True(mEngine.Run(() => Logic.DestroyActor(42)));
            mEngine.Step(20);
            Assert.Null(Logic.GetActor(42));
            Assert.Null(mEngine.Run(() => Logic.FindActor("Hero")));
            // Destroying an ID that is already gone returns false.
            Assert.False(mEngine.Run(() => Logic.DestroyActor(42)));
        }

        [Fact]
        public void ADetachedViewLeavesTheLogicAndHearsNoMoreStateChanges()
        {
            var tView = new ExampleView();
            mEngine.Run(() =>
            {
                // Created with ID 7, then attached and initialised in this order on the engine
                // thread.
                tView.OnCreate(7);
                Logic.AttachView(tView, true);
                tView.OnInit();
                tView.OnPostInit();
            });
            Assert.True(tView.Attached && tView.Visible);
            Assert.Contains(tView, Logic.Views.Items);

            mEngine.Run(() => Logic.DetachView(tView));
            // The detach has taken effect by the next update.
            mEngine.Step(20);
            Assert.False(tView.Attached);
            Assert.DoesNotContain(tView, Logic.Views.Items);

            mEngine.Run(() => GameEngine.EventManager.TriggerEvent(GameStateEvents.STATE_CHANGED.EventType,
                new GameStateEventData { OldState = GameState.WaitingForPlayers, NewState = GameState.GameRunning }));
            // The detached view's background stays black after the change to GameRunning.
            Assert.Equal(Color.Black, tView.Scene.BackgroundColor);
        }

        [Fact]
        public void AKeyReachesTheHumanView()
        {
            // Reaches GameRunning so the example's view is attached.
            mEngine.Step(1500);
            var tView = (ExampleView)Logic.Views.Items[0];
            int tArrowEvents = 0;
            mEngine.Run(() => GameEngine.EventManager.RegisterEventListener(
                InputEvents.ARROW_KEY_PRESSED.EventType, (type, data) => tArrowEvents++));

            // Sent through the X server, so the key passes through the window's own input
            // handling.
            mEngine.Press("Up");

            Assert.Equal(KeyCode.Up, tView.LastKey);
            Assert.Equal(1, tArrowEvents);
            // (512, 384) is where Press puts the pointer.
            Assert.Equal(Color.DarkOrange.ToArgb(), mEngine.Pixel(512, 384).ToArgb());
        }
    }
}
