using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;

using ClosedCAVE.Resources;
using ClosedCAVE.Process;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Graphic.UI;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Views {
	/// <summary>
	/// A human view is a view on components that are visible to a human player
	/// </summary>
	public abstract class HumanView : View {
		/// <summary>
		/// Tag string for log output from this class.
		/// </summary>
		private static readonly string TAG = Log.Tag(typeof(HumanView));

		// layer stacking system for all screenlayer we want to render
		private List<ScreenLayer> screenLayers;
		public List<ScreenLayer> ScreenLayers {
			get { return screenLayers; }
			protected set { screenLayers = value; }
		}
		private BackgroundLayer background;
		public BackgroundLayer Background {
			get { return background; }
			protected set { background = value; }
		}

		private SceneLayer scene;
		public SceneLayer Scene {
			get { return scene; }
			protected set { scene = value; }
		}

		private UILayer ui;
		public UILayer UI {
			get { return ui; }
			protected set { ui = value; }
		}

		private IGraphics graphics;
		public IGraphics Graphics {
			get { return graphics; }
			protected set { graphics = value; }
		}

		private IProcessManager processManager;
		public IProcessManager ProcessManager {
			get { return processManager; }
			protected set { processManager = value; }
		}

		private int windowWidthPX;
		public int WindowWidthPx {
			get { return windowWidthPX; }
			protected set { windowWidthPX = value; }
		}

		private int windowHeightPX;
		public int WindowHeightPx {
			get { return windowHeightPX; }
			protected set { windowHeightPX = value; }
		}


		// Graphics Settings
		private int minAspectRatio;
		public int MinAspectRatio {
			get { return minAspectRatio; }
			protected set { minAspectRatio = value; }
		}


		// abstract methods - must to be set
		protected abstract IGraphics CreateGraphics();
		protected abstract IResourceFile GetTextureResources();
		protected abstract IResourceFile GetFontResources();


		#region constructor and init

		/// <summary>
		/// Instantiates a new human view on components
		/// </summary>
		protected HumanView() {
			// Initial capacity only; OnInit adds three layers and the list grows if more are added
			// before initialisation.
			ScreenLayers = new List<ScreenLayer>(5);
			ProcessManager = ProcessManagerFactory.CreateProcessManager();
		}

		/// <summary>
		/// Gets called when the view has been attached to the game logic
		/// </summary>
		/// <param name="pGameLogic"></param>
		public override void OnAttach(IGameLogic pGameLogic) {
			base.OnAttach(pGameLogic);
		}

		/// <summary>
		/// Gets called when the view is detached; it stops following the window's size
		/// </summary>
		public override void OnDetach() {
			GameEngine.Instance.Window.Resize -= WindowResizeDelegate;
			base.OnDetach();
		}

		/// <summary>
		/// Initializes the view
		/// </summary>
		public override void OnInit() {
			base.OnInit();

			// Subscribed before the size is cached, so every later resize refreshes WindowWidthPx
			// and WindowHeightPx through Resize.
			GameEngine.Instance.Window.Resize += WindowResizeDelegate;
			WindowWidthPx = GameEngine.Instance.Window.Width;
			WindowHeightPx = GameEngine.Instance.Window.Height;

			// Create graphics
			Graphics = CreateGraphics();
			// Graphics is created and initialised before any layer is created or initialised
			// below.
			Graphics.Init(GetTextureResources(), GetFontResources());

			// Background
			Background = new BackgroundLayer(Color.Black);
			// The default layers use ZOrder 0 for the background, 1 for the scene and 2 for the
			// UI.
			Background.ZOrder = 0;

			// Scene
			Scene = CreateSceneLayer();

			// create UI
			UI = CreateUILayer();

			// Add screen layers
			AddScreenLayer(Background);
			AddScreenLayer(Scene);
			AddScreenLayer(UI);

			// Sort screen layers
			screenLayers.Sort();

			// Initialize screenLayers
			for (int i = 0; i < screenLayers.Count; i++) {
				// Layers initialise in the order left by the sort above.
				ScreenLayer screenLayer = screenLayers[i];
				screenLayer.Init();
			}
		}

		/// <summary>
		/// Post-initialization of the view
		/// </summary>
		public override void OnPostInit() {
			base.OnPostInit();

			// make the view visible
			Enable();
			// Enable runs before Show.
			Show();
		}
		#endregion

		/// <summary>
		/// Adds a screen layer to the view
		/// </summary>
		/// <param name="pScreenLayer">the screen layer to add</param>
		protected void AddScreenLayer(ScreenLayer pScreenLayer) {
			// Layers can only be added before the view is initialised; afterwards this throws
			// GameException. MinAspectRatio ends as the largest AspectRatio of all added layers,
			// e.g. layers with 133 and 177 leave 177.
			if (!Initialized) {
				if (pScreenLayer.AspectRatio > MinAspectRatio) {
					MinAspectRatio = pScreenLayer.AspectRatio;
				}

				// The layer is in the list before its OnAdd runs.
				screenLayers.Add(pScreenLayer);
				pScreenLayer.OnAdd(this);
			} else {
				// Post-initialization adding of screenlayers is NOT allowed!
				throw new GameException("screen-layers can only be added as long as the view has not yet been (post-)initialized");
			}
		}


		#region update, render ands events

        /// <summary>
        /// Update handler for the human view
        /// </summary>
        /// <param name="pTimeDeltaMs"></param>
        /// <param name="pTimeElapsedMs"></param>
        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs) {
            // Processes update before the screen layers on each tick.
            ProcessManager.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);

            for (int i = 0; i < ScreenLayers.Count; i++) {
                ScreenLayer screenLayer = ScreenLayers[i];
                screenLayer.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
            }
        }

		/// <summary>
		/// Renderhandler for the human view
		/// </summary>
		public override void OnRender() {
			// While the view is hidden, nothing is cleared or drawn; GameEngine swaps the buffers.
			if (Visible) {
				// Clear the backbuffer and depth buffer
				Graphics.BeforRenderFrame();

				// render only the visible screenlayers
				for (int i = 0; i < ScreenLayers.Count; i++) {
					ScreenLayer screenLayer = ScreenLayers[i];

					// A hidden layer skips PreRender, OnRender and PostRender alike.
					if (screenLayer.Visible) {
						screenLayer.PreRender();
						screenLayer.OnRender();
						screenLayer.PostRender();
					}
				}
			}
		}


		/// <summary>
		/// Handles window-resizing
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pArgs"></param>
		protected void WindowResizeDelegate(object pSender, EventArgs pArgs) {
			// Only the width is corrected, never the height, using integer division. With height
			// 600 and MinAspectRatio 177, 600 * 177 / 100 = 1062, so any width below 1062 becomes
			// 1062. Wider windows are left as they are, and a MinAspectRatio of 0 never widens.
			if (GameEngine.Instance.Window.Height * MinAspectRatio / 100 > GameEngine.Instance.Window.Width) {
				GameEngine.Instance.Window.Width = GameEngine.Instance.Window.Height * MinAspectRatio / 100;
			}

			// Runs on every resize, even when the width was not changed.
			Resize();
		}

		/// <summary>
		/// Tells all screenlayers to resize and reposition themselves if needed
		/// </summary>
		private void Resize() {
			// The cached size is refreshed first, so every layer gets the same values.
			WindowWidthPx = GameEngine.Instance.Window.Width;
			WindowHeightPx = GameEngine.Instance.Window.Height;

			foreach (ScreenLayer screenLayer in screenLayers) {	
				// Each layer is resized before it is repositioned.
				screenLayer.ResizeViewport(WindowWidthPx, WindowHeightPx);
				screenLayer.RepostitionViewport(WindowWidthPx, WindowHeightPx);
			}
		}
		#endregion

		#region screenlayercreation

		/// <summary>
		/// Factory method for scene-layers. Set another camera type here in subclasses if you need to.
		/// </summary>
		/// <returns>the fresh scene layer</returns>
		protected virtual SceneLayer CreateSceneLayer() {
			// Create camera
			Camera camera = new Camera3D(GameEngine.Instance.Settings.GraphicsWidth, GameEngine.Instance.Settings.GraphicsHeight);
			camera.Init(0);

			// The scene layer and its camera are sized from the graphics settings, not from the
			// window.
			return new SceneLayer(GameEngine.Instance.Settings.GraphicsWidth, GameEngine.Instance.Settings.GraphicsHeight, Color.Black, camera) { ZOrder = 1 };
		}

		/// <summary>
		/// Factory method for ui-layers. Inits a ui-root-window as the visible ui. Override it to change the behavior
		/// </summary>
		/// <returns>the new fresh ui layer</returns>
		protected virtual UILayer CreateUILayer() {
			// Create UI-Layer
			UILayer ui = new UILayer(GameEngine.Instance.Settings.GraphicsWidth, GameEngine.Instance.Settings.GraphicsHeight);
			UIRoot uiRoot = new UIRoot();
			// The UI root is created against this view's GameLogic.
			uiRoot.OnCreate(GameLogic);
			ui.SetUI(uiRoot, true);
			ui.ZOrder = 2;

			return ui;
		}
		#endregion
	}
}
