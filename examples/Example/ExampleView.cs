/*
 * The view draws through GfxOpenTK2D on an ExampleSceneLayer sized to the settings' graphics
 * resolution, and it reads textures and fonts from the same archive as the actors. OnInit attaches
 * a keyboard and a mouse controller to the view's process manager. The keyboard controller
 * forwards each key to OnKeyPressed here, which keeps it in LastKey, logs it and acts on it, while
 * the mouse controller only logs left presses. On the change to GameRunning the background is set
 * and ExampleUI becomes the UI layer's content.
 */
using System.Drawing;
using ClosedCAVE;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Input;
using ClosedCAVE.Logic;
using ClosedCAVE.Resources;
using ClosedCAVE.Views;

namespace Example
{
    /// <summary>
    /// The human view: its scene turns blue when the game runs, and every key swaps that colour;
    /// C switches the scene between its 2D and 3D camera. Once the game runs, its UI layer shows
    /// the example's UI. Keys and the mouse reach it through its input controllers.
    /// </summary>
    public class ExampleView : HumanView
    {
        private static readonly string TAG = Log.Tag(typeof(ExampleView));

        public KeyCode LastKey { get; private set; }

        protected override IGraphics CreateGraphics()
        {
            return new GfxOpenTK2D();
        }

        protected override IResourceFile GetTextureResources()
        {
            return ResourceFileFactory.CreateFromUri(Program.RESOURCES);
        }

        protected override IResourceFile GetFontResources()
        {
            return ResourceFileFactory.CreateFromUri(Program.RESOURCES);
        }

        protected override SceneLayer CreateSceneLayer()
        {
            // With ExampleSettings this is 1280 by 1024.
            return new ExampleSceneLayer(GameEngine.Instance.Settings.GraphicsWidth, GameEngine.Instance.Settings.GraphicsHeight);
        }

        public override void OnInit()
        {
            base.OnInit();
            ProcessManager.AttachProcess(new ExampleKeyboardController(this));
            ProcessManager.AttachProcess(new ExampleMouseController(this));
        }

        public override void OnStateChanged(GameState pOldState, GameState pNewState)
        {
            if (pNewState == GameState.GameRunning)
            {
                Scene.BackgroundColor = Color.SteelBlue;
                // A new ExampleUI is built on each change to GameRunning.
                UI.SetUI(new ExampleUI(GameLogic));
            }
        }

        public void OnKeyPressed(KeyCode pKeyCode)
        {
            LastKey = pKeyCode;
            Log.d(TAG, "key {0}", pKeyCode);
            // The cast holds because CreateSceneLayer makes an ExampleSceneLayer.
            if (pKeyCode == KeyCode.C) ((ExampleSceneLayer)Scene).SwitchCamera();
            // Any colour other than SteelBlue becomes SteelBlue, so the first key in the black
            // scene turns it blue, and SteelBlue becomes DarkOrange.
            Scene.BackgroundColor = Scene.BackgroundColor == Color.SteelBlue ? Color.DarkOrange : Color.SteelBlue;
        }
    }

    public class ExampleKeyboardController : KeyboardController
    {
        public ExampleKeyboardController(HumanView pHumanView) : base(pHumanView)
        {
        }

        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
        }

        protected override void OnKeyPressed(KeyCode pKeyCode)
        {
            // The cast relies on OnInit passing the ExampleView itself.
            base.OnKeyPressed(pKeyCode);
            ((ExampleView)HumanView).OnKeyPressed(pKeyCode);
        }
    }

    public class ExampleMouseController : MouseController
    {
        private static readonly string TAG = Log.Tag(typeof(ExampleMouseController));

        public ExampleMouseController(HumanView pHumanView) : base(pHumanView)
        {
        }

        protected override void OnMouseLeftPressed(int pWindowX, int pWindowY)
        {
            Log.d(TAG, "click at {0}, {1}", pWindowX, pWindowY);
        }
    }
}
