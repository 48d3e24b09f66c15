using System.Collections.Generic;

using ClosedCAVE.Actors;
using ClosedCAVE.Events;
using ClosedCAVE.Logic;
using ClosedCAVE.Process;
using ClosedCAVE.Util;
using ClosedCAVE.Views;

using Log = ClosedCAVE.Helper.Logging.Log;

namespace ClosedCAVE
{
	/// <summary>
	/// The logic of the game, i.e. the actual game.
	/// 
	/// @Note:
	/// Game logic usually adds "events" and responses to those so the decision 
	/// making is not really the main purpose of the class.
	/// 
	/// The only thing this core logic class really does is keeps track of 
	/// actors / game objects / any READY (PRE_INITIALIZED/INITIALIZED?) objects.
	/// </summary>
	public abstract class GameLogic : IGameLogic, IUpdatable
	{
		/// <summary>
		/// Log tag derived from this type, so log lines can be attributed to the game logic.
		/// </summary>
		private static readonly string	TAG = Log.Tag(typeof(GameLogic));


		/// <summary>
		/// Basic list containing all the registered actors.
		/// </summary>
		private Dictionary<int, IActor> mActorRegister;
		// Event manager for the game-logic.
		protected IEventManager			mEventManager;

		public bool Enabled
		{
			get;
			protected set;
		}
		public RenderableList<IView> Views { get; protected set; }
		public UpdatableList<IActor>	Actors { get; protected set; }
		public IProcessManager			ProcessManager { get; protected set; }

		public ActorFactory ActorFactory { get; protected set; }
		public GameState State { get; protected set; }

		public GameLoadingProcess LoadingProcess { get; protected set; }
		public ResourceLoadingProcess ResourceLoadingProcess { get; protected set; }


		/// <summary>
		/// Creates the startup process.
		/// Must be called before the a Logic object is "enabled." Returns NULL if no startup process is required.
		/// </summary>
		/// <returns></returns>
		public abstract StartupProcess CreateStartupProcess();
		public abstract GameInitProcess CreateGameInitProcess();


		/// <summary>
		/// Create the main menu process.
		/// Must be called before the a Logic object is "enabled."  Returns NULL if no main menu process is required.
		/// </summary>
		/// <returns></returns>
		public abstract MainMenuProcess CreateMainMenuProcess();


		/// <summary>
		/// Default constructor
		/// </summary>
		public GameLogic() :
			this(10, 100)
		{ }


		/// <summary>
		///		<b>Public GameLogic constructor</b>
		/// 
		/// Non-default constructor that allows specifying the expected capacity 
		/// (maximum amount) of items (=actors/game objects) which should be storable in our 
		/// actor-containers (arrays).
		/// </summary>
		public GameLogic(int pViewCapacity, int pActorCapacity)
		{
			// The view container allows calling AddImmediately() on items.
			Views = new RenderableList<IView>(pViewCapacity, pViewCapacity, 1);
			// We need to create callback-delegate messages with which we notify views (renderers) of new view additions/removals.
			Views.ItemAdded		+= ViewAddedDelegate;
			// Views.ItemRemoved only calls OnDetach; no VIEW_DETACHED or HUMAN_VIEW_DETACHED event
			// is triggered here.
			Views.ItemRemoved	+= ViewRemovedDelegate;

			// Create main container for the actors.
			Actors = new UpdatableList<IActor>(pActorCapacity, pActorCapacity, 1);
			// Notifications about actor additions.
			Actors.ItemAdded	+= ActorAddedDelegate;

			// The register is keyed by actor ID and filled only by CreateActor; actors added
			// through AddActor alone are not in it, so GetActor and DestroyActor cannot see them.
			mActorRegister = new Dictionary<int, IActor>(pActorCapacity);


			// The process manager is created here, but its processes only advance through
			// OnUpdate.
			ProcessManager = ProcessManagerFactory.CreateProcessManager();


			// Every logic starts in Initializing and follows each STATE_CHANGED; State has no setter
			// outside this class and its subclasses.
			State = GameState.Initializing;

			LoadingProcess = new GameLoadingProcess(this);
			ResourceLoadingProcess = new ResourceLoadingProcess(this);
		}


		#region "Events"
		/// <summary>
		/// Delegated message to notify when a new game view has been added to the game logic.
		/// </summary>
		/// <param name="pView"></param>
		private void ViewAddedDelegate(IView pView)
		{
			// Notify the actual view.
			pView.OnAttach(this);
			// Notify listeners (actually just the view-managers of VIEW_ATTACHED or HUMAN_VIEW_ATTACHED).
			if (pView is HumanView)
			{
				// ViewAddedDelegate uses mEventManager, which is only set by Init, so no view may
				// be added before Init has run. HumanView is tested first, so a human view raises
				// only HUMAN_VIEW_ATTACHED and never VIEW_ATTACHED as well.
				mEventManager.TriggerEvent(SystemEvents.HUMAN_VIEW_ATTACHED.EventType, pView);
			}
			else
			{
				mEventManager.TriggerEvent(SystemEvents.VIEW_ATTACHED.EventType, pView);
			}
		}


		/// <summary>
		/// Delegated message to notify when a game view has been removed from the game logic.
		/// </summary>
		/// <param name="pView"></param>
		private void ViewRemovedDelegate(IView pView)
		{
			pView.OnDetach();
		}


		/// <summary>
		/// With pActorID 0 the factory assigns the ID; the ID is the register key, and the actor is
		/// added to Actors.
		/// </summary>
		public IActor CreateActor(string pName, int pActorID = Actor.INVALID_ACTOR_ID)
		{
			IActor tActor = this.ActorFactory.CreateActor(pName, pActorID);
			// Dictionary.Add throws ArgumentException when an actor with the same ID is already
			// registered. ActorFactory must be assigned by a subclass before this call.
			mActorRegister.Add(tActor.ID, tActor);
			AddActor(tActor);
			return tActor;
		}


		/// <summary>
		/// Returns null for an unknown ID instead of throwing.
		/// </summary>
		public IActor GetActor(int pActorID)
		{
			IActor tActor;
			mActorRegister.TryGetValue(pActorID, out tActor);
			return tActor;
		}


		/// <summary>
		/// Only actors in the register are affected; the actor leaves the Actors list with the next
		/// update, and ACTOR_DESTROYED is queued rather than triggered, so listeners see it only on
		/// the next queue processing. The result tells whether the actor was removed.
		/// </summary>
		public bool DestroyActor(int pActorID)
		{
			IActor tActor = GetActor(pActorID);
			if (null != tActor)
			{
				if (mActorRegister.Remove(pActorID))
				{
					RemoveActor(tActor);
					mEventManager.QueueEvent(GameLogicEvents.ACTOR_DESTROYED.EventType, tActor);
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Very useful and comfortable methods for finding actors by their name... maybe
		/// a bit slow implementation though, especially if the actor structure is very 
		/// deep (levels of child actors (child actors can have their own child actors).
		/// </summary>
		/// <param name="pName"></param>
		/// <returns></returns>
		public IActor FindActor(string pName)
		{
			IActor tActor;
			// Each top-level actor is searched through GetFirstByName before moving to the next,
			// so the first match in Actors order wins; null when no actor matches.
			foreach (IActor tCurrent in Actors)
			{
				tActor = tCurrent.GetFirstByName(pName);
				if (null != tActor) return tActor;
			}
			return null;
		}
		#endregion


		#region "Game logic views attaching."
		/// <summary>
		/// Attaches a view to the game logic.
		/// </summary>
		/// <param name="pView">The view to attach.</param>
		/// <param name="pAttachImmediately">Should the view be added to the view array immediately as opposed to
		/// waiting for it to be added the next time the array receives a NotifyAll call?</param>
		/// <returns></returns>
		public void AttachView(IView pView, bool pAttachImmediately = false)
		{
			// With immediate attach the ItemAdded callback runs now, so the event manager must
			// already be set by Init.
			if (pAttachImmediately)
			{
				Views.AddImmediately(pView);
			}
			else
			{
				Views.Add(pView);
			}
		}


		public void DetachView(IView pView)
		{
			Views.Remove(pView);
		}


		/// <summary>
		/// Attaches an actor (adds it to the (updateable) list of actors).
		/// </summary>
		public void AddActor(IActor pActor)
		{
			Actors.Add(pActor);
		}


		/// <summary>
		/// Delegated message for notification about actor additions.
		/// </summary>
		/// <param name="pActor"></param>
		private void ActorAddedDelegate(IActor pActor)
		{
			// Actors added to the logic are given a null parent.
			pActor.OnAdd(null);
		}
		

		public void RemoveActor(IActor pActor)
		{
			Actors.Remove(pActor);
		}
		#endregion


		#region "IUpdatable (CAVE) implementation."
		/// <summary>
		/// Order per frame: views, then processes, then actors; a process that changes actors
		/// affects them within the same frame.
		/// </summary>
		public virtual void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			Views.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
			ProcessManager.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
			Actors.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
		}
		#endregion


		#region "Loading."
		public void RegisterForPreloading(LoadingProcess pLoadingProcess)
		{
			// Loading processes are collected on the game loading process, not attached to the
			// process manager here.
			LoadingProcess.Preload(pLoadingProcess);
		}
		#endregion


		#region "IInitializable"
		/// <summary>
		/// The event manager must be passed in before OnStart and before any view is attached;
		/// ActorFactory must already be set, otherwise Init throws.
		/// </summary>
		public virtual void Init(IEventManager pEventManager)
		{
			this.mEventManager = pEventManager;
			ActorFactory.Init();
        }
		#endregion


		#region "ILogicEventListener"
		public virtual void OnStart()
		{
			// Both state event types must already be registered with the manager, or
			// RegisterEventListener throws EventException. Calling OnStart twice throws because
			// the listener is already registered.
			mEventManager.RegisterEventListener(GameStateEvents.STATE_CHANGE_REQUESTED.EventType,
				OnStateChangeRequestedDelegate);
			mEventManager.RegisterEventListener(GameStateEvents.STATE_CHANGED.EventType,
				OnStateChangedDelegate);
			// CreateStartupProcess may return null, which is passed to AttachProcess unchecked.
			IProcess tProcess = CreateStartupProcess();
			ProcessManager.AttachProcess(tProcess);
		}


		public virtual void OnStop()
		{
			// RemoveEventListener throws when the listener is not registered, so OnStop must
			// follow exactly one OnStart.
			mEventManager.RemoveEventListener(GameStateEvents.STATE_CHANGE_REQUESTED.EventType,
				OnStateChangeRequestedDelegate);
			mEventManager.RemoveEventListener(GameStateEvents.STATE_CHANGED.EventType,
				OnStateChangedDelegate);
		}
		#endregion


		#region "Game-state events."
		/// <summary>
		/// Game state change was requested, check constraints/permission and (try to) change...
		/// </summary>
		/// <param name="pEventType"></param>
		/// <param name="pEventData"></param>
		private void OnStateChangeRequestedDelegate(int pEventType, object pEventData)
		{
			// The event data must be a boxed GameStateEventData, or the cast throws
			// InvalidCastException.
			GameStateEventData tEventData = (GameStateEventData)pEventData;

			// It's possible for the game logic to deny the actual state change, so dispatch differently.
			GameState tGameState = OnStateChangeRequested(tEventData.OldState, tEventData.NewState);
			// A returned state equal to the old one means the request was denied and no
			// STATE_CHANGED is queued. STATE_CHANGED is queued rather than triggered, so
			// OnStateChanged runs during a later queue processing, not within this request.
			if (tGameState != tEventData.OldState)
			{
				GameStateEventData tGameStateEventData;
				tGameStateEventData.OldState = tEventData.OldState;
				tGameStateEventData.NewState = tGameState;
				mEventManager.QueueEvent(GameStateEvents.STATE_CHANGED.EventType, tGameStateEventData);
			}
		}


		/// <summary>
		/// Default accepts every requested state; overrides may return pOldState to deny, or
		/// another state to redirect.
		/// </summary>
		protected virtual GameState OnStateChangeRequested(GameState pOldState, GameState pNewState)
		{
			return pNewState;
		}


		private void OnStateChangedDelegate(int pEventType, object pEventData)
		{
			GameStateEventData tEventData = (GameStateEventData)pEventData;
			State = tEventData.NewState;
			OnStateChanged(tEventData.OldState, tEventData.NewState);
		}


		/// <summary>
		/// Hook for subclasses; State already holds pNewState.
		/// </summary>
		protected virtual void OnStateChanged(GameState pOldState, GameState pNewState)
		{
		}
		#endregion
	}
}
