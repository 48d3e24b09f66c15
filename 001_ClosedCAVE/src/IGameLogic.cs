using System.Resources;

using ClosedCAVE.Actors;
using ClosedCAVE.Events;
using ClosedCAVE.Logic;
using ClosedCAVE.Process;
using ClosedCAVE.Util;
using ClosedCAVE.Views;

namespace ClosedCAVE {
    #region IGameLogic
    /// <summary>
    /// Interface for the the main part of the game, the game logic plugin
    /// </summary>
    public interface IGameLogic : IUpdatable {
        /// <summary>
        /// Views are held in a renderable list.
        /// </summary>
        RenderableList<IView> Views { get; }

        IActor FindActor(string pName);
        /// <summary>
        /// Actors are addressed by ID in GetActor and DestroyActor, and by name in FindActor.
        /// </summary>
        IActor CreateActor(string pName, int pActorID = Actor.INVALID_ACTOR_ID);
        IActor GetActor(int pActorID);
        /// <summary>
        /// The result reports whether the actor was destroyed.
        /// </summary>
        bool DestroyActor(int pActorID);

        UpdatableList<IActor> Actors { get; }

        IProcessManager ProcessManager { get; }

        ActorFactory ActorFactory { get; }

        /// <summary>
        /// This is GameState from ClosedCAVE.Logic, not the coarser State enum declared below.
        /// </summary>
        GameState State { get; }

        GameLoadingProcess LoadingProcess { get; }
        ResourceLoadingProcess ResourceLoadingProcess { get; }

        /// <summary>
        /// The logic receives its event manager here.
        /// </summary>
        void Init(IEventManager pEventManager);

        void OnStart();
        void OnStop();

        /// <summary>
        /// Attaches a view to the logic which enables the visualization for the user
        /// </summary>
        /// <param name="pView">the view to attach</param>
        void AttachView(IView pView, bool pAttachImmediately = false);


        /// <summary>
        /// Detaches a view from the logic so that the user will not see it anymore
        /// </summary>
        /// <param name="pView">the view to detach</param>
        void DetachView(IView pView);


        /// <summary>
        /// Adds an actor to the logic. usually, the actor does not need to be added, because when it is created it is automatically added
        /// </summary>
        /// <param name="pActor"></param>
        void AddActor(IActor pActor);


        /// <summary>
        /// Removes an actor from the logic. usually you do not need to remove an actor manually because it is removed when it is destroyed
        /// </summary>
        /// <param name="pActor">the actor to remove</param>
        void RemoveActor(IActor pActor);

        /// <summary>
        /// Registers a loading process before the game loading process
        /// </summary>
        /// <param name="pLoadingProcess"></param>
        void RegisterForPreloading(LoadingProcess pLoadingProcess);

        /// <summary>
        /// Factories for the processes that make up startup, game init and the main menu.
        /// </summary>
        StartupProcess CreateStartupProcess();
        GameInitProcess CreateGameInitProcess();
        MainMenuProcess CreateMainMenuProcess();
    }
    #endregion

    #region state enums
    /// <summary>
    /// Coarse states of the application
    /// </summary>
    public enum State {
        /// <summary>
        /// Only three coarse states here; GameState holds the finer ones.
        /// </summary>
        Loading,
        MainMenu,
        Playing
    }
    #endregion

    #region IRenderable
    /// <summary>
    /// Interface for all objects that need to be rendered during the render phase
    /// </summary>
    public interface IRenderable {
        /// <summary>
        /// Handler for the rendering update
        /// </summary>
        void OnRender();

        /// <summary>
        /// Tells the caller whether OnRender should draw anything.
        /// </summary>
        bool Visible { get; }
    }
    #endregion

    #region IUpdatable
    /// <summary>
    /// Interface for all object that need to be updated regularly
    /// </summary>
    public interface IUpdatable {
        /// <summary>
        /// Update handler for scheduled updates/ticks of the object
        /// </summary>
        /// <param name="pTimeDeltaMs">time delta (ms) since the last update</param>
        /// <param name="pTimeElapsedMs">time elapsed (ms) since the beginning of the game</param>
        void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs);

        /// <summary>
        /// Flag wether the update is active or not
        /// </summary>
        bool Enabled { get; }
    }
    #endregion
}
