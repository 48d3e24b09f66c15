/*
 * Boots and drives the game. Init first creates the event manager and registers the engine's event
 * types. It then builds the game state manager, font writer, popup and object factories, resource
 * file, texture loader, network manager, OpenTK window and scene manager, and initializes the
 * optional game logic last. Start raises the start events and hands control to the window's loop,
 * which calls OnUpdateFrame and OnRenderFrame on each tick and OnUnload when the window closes.
 * Most services sit in static fields behind static properties, so they stay null until Init has
 * run on the one instance from Instance.
 */
using System;
using System.Runtime.Remoting;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using ClosedCAVE.Configuration;
using ClosedCAVE.Events;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.UI.Popup;
using ClosedCAVE.GameObject;
using ClosedCAVE.Input;
using ClosedCAVE.Networking;
using ClosedCAVE.Scene;
using ClosedCAVE.Resources;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Helper;

namespace ClosedCAVE
{
    /// <summary>
    /// Manager für den Basis der Spiele. Object ist Singleton.
    /// Ist Root-Node der Spiel-Logik.
    /// Flow:
    /// -> Init
    /// -> Start
    /// 
    /// Update-loop:
    /// ...OnUpdateFrame
    /// ...OnRenderFrame
    /// </summary>
    public class GameEngine
    {
        /// <summary>
        /// Shared by every TriggerEvent, QueueEvent and listener call and by the game logic's Init.
        /// It is null until Init creates it, so any of those calls made before Init throws
        /// NullReferenceException.
        /// </summary>
        private static IEventManager mEventManager = null;
        private static IWriter mWriter = null;                            // Font-Output
        private static PopupFactory mPopupFactory = null;

        private static GameObjectFactory mGameObjectFactory = null;

        /// <summary>
        /// Opened in Init and disposed in OnUnload; the texture loader is initialized over it in
        /// between.
        /// </summary>
        private static IResourceFile mResourceFile = null;
        private static TextureLoader mTextureLoader = null;

        private static GameStateManager mGameStateMgr = null;

        #region Instance
        private static GameEngine sInstance; // Singleton

        /// <summary>
        /// Created lazily on first access. The constructor is private, so this is the only way to
        /// get an engine; calling it does not run Init.
        /// </summary>
        public static GameEngine Instance
        {
            get
            {
                if (GameEngine.sInstance == null)
                    GameEngine.sInstance = new GameEngine();

                return sInstance;
            }
        }

        public static IWriter Writer {
            get { return mWriter; }
        }

        public static PopupFactory PopupFactory {
            get { return mPopupFactory; }
        }

        public static SceneManager SceneManager {
            get { return mSceneManager; }
        }

        public static GameObjectFactory ObjectFactory {
            get { return mGameObjectFactory; }
        }

        public static IResourceFile Resources {
            get { return mResourceFile; }
        }

        public static TextureLoader Texture {
            get { return mTextureLoader; }
        }

        #endregion

        private GameWindow mGameWindow; // OpenTK window - Containing the OpenGl context and more
        private IGameSettings mSettings;
        private Time mTime;
        
        private static SceneManager mSceneManager; // Scene Manager - Handles the Scenegraph
        
        
        private IGameLogic mGameLogic;

        // Network stuff
        private NetworkManager mNetworkManager;

        /// <summary>
        /// Sum of the truncated per-frame millisecond deltas since Init; passed to the game logic
        /// each update as the total elapsed time.
        /// </summary>
        private long mTimeElapsedMs = 0;

        /// <summary>
        /// Set true by Start just before the loop begins and false by OnUnload when the window
        /// closes.
        /// </summary>
        private bool mRunning;
        
        private GameEngine()
        {
            mTime = new Time();
        }

        /// <summary>
        /// Initializes the game engine with the given game state manager and settings.
        /// </summary>
        /// <param name="pSettings">Settings of the game</param>
        /// <param name="pGameLogic">The game's logic plug-in, or null for a game run by scenes alone</param>
        public void Init(GameStateManager pGameStateMgr, IGameSettings pSettings, string pGameName = "ClosedCAVE Game", IGameLogic pGameLogic = null)
        {
            // Reset so that a repeated Init counts elapsed time from zero again.
            mTimeElapsedMs = 0;

            EventManagerFactory eventMgrFactory = new EventManagerFactory();
            // Must be created first, because every later step announces its progress through
            // TriggerEvent, which dereferences this manager.
            mEventManager = eventMgrFactory.CreateEventManager();

#region register Engine events

            // The types are registered before any event is raised, starting with the
            // system-initialized event just below.
            SystemEvents.RegisterEventTypes(EventManager);
            DebugEvents.RegisterEventTypes(EventManager);
            ClosedCAVE.Graphic.GraphicEvents.RegisterEventTypes(EventManager);
            ClosedCAVE.Process.ProcessEvents.RegisterEventTypes(EventManager);
            ClosedCAVE.Input.InputEvents.RegisterEventTypes(EventManager);
            Components.ComponentEvents.RegisterEventTypes(EventManager);
            ClosedCAVE.Logic.GameStateEvents.RegisterEventTypes(EventManager);
            ClosedCAVE.Logic.GameLogicEvents.RegisterEventTypes(EventManager);
#endregion

            TriggerEvent(SystemEvents.EVENT_SYSTEM_INITIALIZED, null);

            // init state mgr
            mGameStateMgr = pGameStateMgr;
            // The state manager is initialized before the writer, resources, window and scene
            // manager exist, so its OnInit cannot rely on any of them.
            mGameStateMgr.OnInit();
            mGameLogic = pGameLogic;

#region init writer
            // Sized from pSettings rather than Settings, because mSettings is not assigned until
            // further down.
            mWriter = new ClosedCAVE.Graphic.Fonts.QuickFont.QuickFontWriter(pSettings.GraphicsWidth, pSettings.GraphicsHeight);
#endregion

#region Init PopupFactory
            mPopupFactory = new PopupFactory();
#endregion

#region Init GameObjectFactory
            mGameObjectFactory = new GameObjectFactory();
#endregion


            // Must be assigned before the window is built, because the window size and state are
            // read through Settings.
            mSettings = pSettings;

#region Init resources
            mResourceFile = ResourceFileFactory.CreateFromUri(@"zipresource:resources/textures.ira");
            // Opened once here and kept open for the texture loader until OnUnload closes it.
            mResourceFile.Open();
#endregion

#region Init texture-loader
            mTextureLoader = new TextureLoader();
            mTextureLoader.Init(mResourceFile);
#endregion

#region Init networking
            mNetworkManager = new NetworkManager();

            TriggerEvent(SystemEvents.NETWORK_SYSTEM_INITIALIZING, null);
            TriggerEvent(SystemEvents.NETWORK_SYSTEM_INITIALIZED, null);
#endregion

#region Init Window
            TriggerEvent(SystemEvents.GAME_WINDOW_INITIALIZING, null);

            mGameWindow = new GameWindow(Settings.WindowWidth, Settings.WindowHeight,
                                        GraphicsMode.Default,
                                        pGameName);

            mGameWindow.WindowState = Settings.WindowState;
            // These three handlers are how the window's loop drives the engine once Start calls
            // Run.
            mGameWindow.UpdateFrame += OnUpdateFrame;
            mGameWindow.RenderFrame += OnRenderFrame;
            mGameWindow.Unload += OnUnload;

            TriggerEvent(SystemEvents.GAME_WINDOW_INITIALIZED, null);
#endregion

#region Init Scene Manager
            // Created after the window. OnUpdateFrame and OnRenderFrame call it on every tick, so
            // it must exist before Start.
            mSceneManager = new SceneManager();
            mSceneManager.OnInit();
#endregion

#region Init game logic
            // Last, so the logic's Init finds the window, resources and scene manager.
            if (mGameLogic != null)
            {
                TriggerEvent(SystemEvents.GAME_LOGIC_INITIALIZING, null);
                mGameLogic.Init(mEventManager);
                TriggerEvent(SystemEvents.GAME_LOGIC_INITIALIZED, null);
            }
#endregion
        }
     
        /// <summary>
        /// Starts the gamelogic
        /// </summary>
        public void Start()
        {
            // Requires a completed Init, because it uses the event manager, the settings and the
            // window.
            TriggerEvent(SystemEvents.GAME_STARTING, null);

            mRunning = true;
            if (mGameLogic != null)
                mGameLogic.OnStart();

            TriggerEvent(SystemEvents.GAME_STARTED, null);
            // OpenTK's Run blocks while it runs the update and render loop until the window
            // closes, so code after a call to Start runs only after shutdown.
            mGameWindow.Run(Settings.TargetUpdaterate, Settings.TargetFramerate);
        }

        /// <summary>
        /// Game Update, called by the GameWindow
        /// </summary>
        public void OnUpdateFrame(Object pSender, FrameEventArgs pFrameEventArgs)
        {
            // Converts seconds to whole milliseconds by truncation: 0.0166 s gives 16 ms. The
            // dropped 0.6 ms is not carried over into mTimeElapsedMs.
            int deltaTimeMs = (int)(pFrameEventArgs.Time * 1000);

            mTimeElapsedMs += deltaTimeMs;

            TriggerEvent(SystemEvents.EVENT_QUEUE_PROCESSING, null);
            // Queued events are dispatched before the scenes, the state manager and the logic
            // update, so each of them sees those events in this same tick.
            mEventManager.ProcessEventQueue(Settings.EventProcessingMillis);
            TriggerEvent(SystemEvents.EVENT_QUEUE_PROCESSED, null);

            // Writes the log lines queued since the last frame to log.txt.
            Helper.Logging.Log.Update();

            // Scenes update before the state manager and the game logic, and all three get the
            // same truncated delta.
            mSceneManager.OnUpdate(deltaTimeMs);
    
            // Call to game state manager OnUpdate
            mGameStateMgr.OnUpdate(deltaTimeMs);

            if (mGameLogic != null)
            {
                TriggerEvent(SystemEvents.GAME_LOGIC_UPDATING, null);
                mGameLogic.OnUpdate(deltaTimeMs, mTimeElapsedMs);
                TriggerEvent(SystemEvents.GAME_LOGIC_UPDATED, null);
            }
        }

        /// <summary>
        /// Game Draw
        /// </summary>
        public void OnRenderFrame(Object pSender, FrameEventArgs pFrameEventArgs)
        {
            // Scenes draw first and the logic's views draw after them, before the single buffer
            // swap.
            mSceneManager.OnRender();

            if (mGameLogic != null)
            {
                TriggerEvent(SystemEvents.VIEW_RENDERING, null);
                mGameLogic.Views.OnRender();
                TriggerEvent(SystemEvents.VIEW_RENDERED, null);
            }

            // The one buffer swap of the frame, after the scenes and the views have drawn.
            mGameWindow.SwapBuffers();
        }

        public void OnUnload(Object pSender, EventArgs pEventArgs)
        {
            // Runs from the window's Unload event while the window closes, after Run's loop has
            // ended.
            TriggerEvent(SystemEvents.GAME_STOPPING, null);

            // Stop engine-loop
            mRunning = false;
            if (mGameLogic != null)
                mGameLogic.OnStop();
            // Closes the resource file that Init opened, after the game logic has been told to
            // stop.
            mResourceFile.Dispose();

            TriggerEvent(SystemEvents.GAME_STOPPED, null);
        }

	    public IGameSettings Settings
	    {
		    get { return mSettings; }
	    }

        public static IEventManager EventManager
        {
            get { return mEventManager; }
        }

        public void TriggerEvent(EventInfo pEventInfo, Object pEventData)
        {
            // Raises the event at once through the shared manager, passing the type carried by
            // pEventInfo. Like every wrapper here, it throws NullReferenceException before Init
            // has created that manager.
            mEventManager.TriggerEvent(pEventInfo.EventType, pEventData);
        }

        public void QueueEvent(EventInfo pEventInfo, Object pEventData)
        {
            mEventManager.QueueEvent(pEventInfo.EventType, pEventData);
        }

        public void RegisterEventListener(EventInfo pEventInfo, DEventListener pEventListener)
        {
            mEventManager.RegisterEventListener(pEventInfo.EventType, pEventListener);
        }

        public void RemoveEventListener(EventInfo pEventInfo, DEventListener pEventListener)
        {
            mEventManager.RemoveEventListener(pEventInfo.EventType, pEventListener);
        }

        public bool Running
        {
            get { return mRunning; }
        }

        public GameWindow Window
        {
            get { return mGameWindow; }
        }

	    public INetwork Network	{
		    // Dereferences the network manager, so reading this before Init throws
		    // NullReferenceException.
		    get { return mNetworkManager.NetworkEngine; }
	    }

        public NetworkManager NetworkManager
        {
            get { return mNetworkManager; }
        }

        public IGameLogic GameLogic
        {
            get { return mGameLogic; }
        }

        public Time Time
        {
            get { return mTime; }
        }

#region Private Helper
        /// <summary>
        /// Builds an XmlGameSettings over the resource file at pSettingsResourceUri for the given
        /// ID, initializes it, and makes it the engine's settings in place of the ones Init stored.
        /// </summary>
        private void LoadSettings(String pSettingsResourceID, String pSettingsResourceUri)
        {
            IResourceFile resFile = ResourceFileFactory.CreateFromUri(pSettingsResourceUri);
            
            XmlGameSettings settings = new XmlGameSettings(resFile, pSettingsResourceID);
            settings.Init();

            mSettings = settings;
        }
#endregion
    }
}
