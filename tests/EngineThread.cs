using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using ClosedCAVE;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs all engine work on one thread, the one that owns the window's GL context, and drives
    /// the engine's loop by hand: Step calls the update and render handlers that GameWindow.Run
    /// would call.
    /// </summary>
    public class EngineThread : IDisposable
    {
        private readonly BlockingCollection<Action> mWork = new BlockingCollection<Action>();
        private readonly Thread mThread;

        public EngineThread()
        {
            mThread = new Thread(() => { foreach (Action work in mWork.GetConsumingEnumerable()) work(); });
            mThread.IsBackground = true;
            mThread.Start();
        }

        private static readonly string TestFolder = System.IO.Path.GetDirectoryName(typeof(EngineThread).Assembly.Location);

        public void Run(Action pWork)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                mWork.Add(() => { try { pWork(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null)
                throw new Exception("on the engine thread: " + error.Message, error);
        }

        public T Run<T>(Func<T> pWork)
        {
            T result = default(T);
            Run(() => { result = pWork(); });
            return result;
        }

        /// <summary>
        /// Initialises the engine as Program.Main does, in the folder with the game's resources,
        /// hiding an earlier window.
        /// </summary>
        public void StartGame()
        {
            Run(() =>
            {
                // Hidden, not disposed: Mesa still asks the X server about the old drawable.
                if (GameEngine.Instance.Window != null && GameEngine.Instance.Window.Exists)
                    GameEngine.Instance.Window.Visible = false;
                Environment.CurrentDirectory = TestFolder;
                GameEngine.Instance.Init(new Game.StateManager(), new Game.Settings(), "Gottesdienst-Simulator MMXIV");
                GameEngine.Instance.Window.Visible = true;
            });
        }

        /// <summary>
        /// Initialises the engine with the example's game logic as the example's Program does, in a
        /// folder with the example's resources, and starts the logic as GameEngine.Start does
        /// before it runs the window.
        /// </summary>
        public void StartExample()
        {
            Run(() =>
            {
                if (GameEngine.Instance.Window != null && GameEngine.Instance.Window.Exists)
                    GameEngine.Instance.Window.Visible = false;
                Environment.CurrentDirectory = System.IO.Path.Combine(TestFolder, "example");
                GameEngine.Instance.Init(new GameStateManager(), new Example.ExampleSettings(),
                    "ClosedCAVE Example", new Example.ExampleLogic());
                GameEngine.Instance.Window.Visible = true;
                GameEngine.Instance.GameLogic.OnStart();
            });
        }

        /// <summary>
        /// Runs updates of pFrameMs each for pTotalMs, handling the window's events, and renders
        /// the last frame while the window is open.
        /// </summary>
        public void Step(int pTotalMs, int pFrameMs = 20)
        {
            Run(() =>
            {
                for (int t = 0; t < pTotalMs; t += pFrameMs)
                {
                    GameEngine.Instance.Window.ProcessEvents();
                    GameEngine.Instance.OnUpdateFrame(null, new FrameEventArgs(pFrameMs / 1000.0));
                }
                // A closed window has no drawable left, as when Run's loop ends.
                if (GameEngine.Instance.Window.Exists)
                    GameEngine.Instance.OnRenderFrame(null, new FrameEventArgs(pFrameMs / 1000.0));
            });
        }

        /// <summary>
        /// The colour of a window pixel (x right, y down), read from the back buffer, which still
        /// holds the last frame after the swap here (Mesa). Runs on the engine thread.
        /// </summary>
        public static Color ReadPixel(int pX, int pY)
        {
            byte[] rgb = new byte[3];
            GL.ReadBuffer(ReadBufferMode.Back);
            GL.ReadPixels(pX, GameEngine.Instance.Window.ClientSize.Height - 1 - pY, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, rgb);
            return Color.FromArgb(rgb[0], rgb[1], rgb[2]);
        }

        public Color Pixel(int pX, int pY)
        {
            return Run(() => ReadPixel(pX, pY));
        }

        /// <summary>
        /// Presses keys the way a user does, through the X server (xdotool), with the pointer over
        /// the window, then lets the window handle them.
        /// </summary>
        public void Press(params string[] pKeys)
        {
            foreach (string key in pKeys)
            {
                Run(() => GameEngine.Instance.Window.ProcessEvents());
                Xdotool("mousemove 512 384");
                Xdotool("key " + key);
                Thread.Sleep(100);
                Step(40);
            }
        }

        public static void Xdotool(string pArguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo("xdotool", pArguments) { UseShellExecute = false }))
                process.WaitForExit();
        }

        public void Dispose()
        {
            mWork.CompleteAdding();
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<EngineThread>
    {
    }
}
