using System;
using System.Collections;
using System.Collections.Generic;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Networking;

namespace ClosedCAVE.Logic
{
	#region Process Classes
	/// <summary>
	/// Base for one step of the game's state sequence; starting it requests the switch to State,
	/// and each concrete step hands over to the next one through Follower before marking itself
	/// Dead.
	/// </summary>
	public abstract class GameStateProcess : Process.BaseProcess
	{
		/// <summary>
		/// Stores the game logic in order to request state changes.
		/// </summary>
		protected IGameLogic GameLogic
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Stores the state this process handles.
		/// </summary>
		protected GameState State
		{
			get;
			set;
		}
		
		public override void OnStart()
		{
			// Call the base process' OnStart method
			base.OnStart();
			// Set the IGameLogic's new game state.
			ChangeState(this.State);
			// This process is valid now.
			Enable();
		}
		
		public override void OnDelete()
		{
			Reset();
		}
		
		public GameStateProcess(IGameLogic pGameLogic, GameState pState)
		{
			// Set the game logic.
			this.GameLogic = pGameLogic;
			// Store the game state.
			this.State = pState;
		}
		
		/// <summary>
		/// The change is only queued, so GameLogic.State still holds the old state until the game
		/// logic handles the request; OldState is read from it at queue time.
		/// </summary>
		protected void ChangeState(GameState pNewState)
		{
			// Build a new event data instance.
			GameStateEventData evtData = new GameStateEventData();
			// Set the states.
			evtData.OldState = GameLogic.State;
			evtData.NewState = pNewState;
			// Queue a new event to make the game logic change the current game state.
			GameEngine.Instance.QueueEvent(GameStateEvents.STATE_CHANGE_REQUESTED, evtData);
		}
	}
	
	public class IntroProcess : GameStateProcess
	{
		#region Constructors
		public IntroProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.Intro)
		{
		}
		#endregion
		
		#region Interface
		
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
		}

		/// <summary>
		/// Runs for a single update: it picks a main menu follower unless one was set from outside,
		/// then ends at once.
		/// </summary>
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether a follower has already been set.
			if(Follower == null)
			{
				// Let the game logic create a main menu process.
				Follower = GameLogic.CreateMainMenuProcess();
			}

			// This process is no longer required.
			Dead = true;
		}

		public override void OnDelete()
		{
			Reset();
		}
		#endregion
	
	}
	
	/// <summary>
	/// Waits until every preloaded loading process has reported PROCESS_FINISHED, publishing the
	/// mean progress meanwhile, then hands over to an intro process.
	/// </summary>
	public class ResourceLoadingProcess : GameStateProcess
	{
		#region Attributes
		/// <summary>
		/// Remembers the loading processes (and so the needed resources) to allow for discovery of the loading progress.
		/// </summary>
		protected List<LoadingProcess> mLoadingProcesses;
		#endregion
		
		#region Properties
		/// <summary>
		/// Stores the progress of the resource loading.
		/// </summary>
		public float Progress
		{
			get;
			protected set;
		}
		#endregion
		
		#region Constructors
		public ResourceLoadingProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.LoadingResources)
		{
			// Create loading processes list.
			mLoadingProcesses = new List<LoadingProcess>(10);
		}
		#endregion
		
		#region Interface
		/// <summary>
		/// The listener must be registered before the loading processes are attached, otherwise a
		/// process finishing immediately could be missed and would stay in the list forever.
		/// </summary>
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
			// Register for process events.
			GameEngine.Instance.RegisterEventListener(Process.ProcessEvents.PROCESS_FINISHED, OnProcessFinished);
			// Attach the loading processes to the process manager.
			foreach(LoadingProcess loadingProcess in mLoadingProcesses)
			{
				GameLogic.ProcessManager.AttachProcess(loadingProcess);
			}
		}
		public override void OnDelete()
		{
			// Call the base method.
			base.OnDelete();
			// Remove for process events.
			GameEngine.Instance.RemoveEventListener(Process.ProcessEvents.PROCESS_FINISHED, OnProcessFinished);
		}
		
		/// <summary>
		/// Processes added before start are attached in OnStart; those added after start are
		/// attached here, so each is attached exactly once.
		/// </summary>
		public void Preload(LoadingProcess pProcess)
		{
			// Append the process to the list.
			mLoadingProcesses.Add(pProcess);
			// Check whether this process has already started.
			if(Started)
			{
				GameLogic.ProcessManager.AttachProcess(pProcess);
			}
		}
		
		/// <summary>
		/// With nothing queued this finishes on the first update, so an empty preload list skips
		/// straight to the follower.
		/// </summary>
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether there are no more loading processes left.
			if(mLoadingProcesses.Count == 0)
			{
				// Notify everyone that we finished preloading the resources.
				GameEngine.Instance.QueueEvent(Events.SystemEvents.FINISHED_PRELOADING_RESOURCES, null);
				// Set the progress to 100%.
				Progress = 1f;
				// Check whether the game logic has not already created the next process yet.
				if(Follower == null)
				{
					// Now create an intro process.
					Follower = new IntroProcess(GameLogic);
				}
				Dead = true;
			}
			else
			{
				// Update progress.
				Progress = 0f;
				for(int i = 0; i < mLoadingProcesses.Count; i++)
				{
					LoadingProcess loadingProcess = mLoadingProcesses[i];
					Progress += loadingProcess.Progress;
				}
			
				// Mean of the per-process progress: two processes at 0.5 and 1.0 give 0.75. Count
				// is nonzero in this branch, so no division by zero.
				Progress /= mLoadingProcesses.Count;
			}

		}
		#endregion
		
		#region Callbacks
		/// <summary>
		/// Any finished process arrives here; only loading processes are removed, and Remove does
		/// nothing for one that was never preloaded.
		/// </summary>
		protected void OnProcessFinished(int pEventType, object pEventData)
		{
			// Check whether this is a loading process.
			if(pEventData is LoadingProcess)
			{
				// Remove this loading process, since it has finished .
				mLoadingProcesses.Remove((LoadingProcess)pEventData);
 			}
		}
		#endregion
	}
	
	/// <summary>
	/// Spreads world setup over two updates: the first creates and adds the actors, the second runs
	/// OnInit on all of them, then OnPostInit on all, so post-init code can rely on every actor
	/// being initialised.
	/// </summary>
	public abstract class GameInitProcess : GameStateProcess
	{
		protected abstract List<Actors.IActor> CreateInitialActors();
		protected abstract void OnActorsCreated();

		#region Attributes
		protected List<Actors.IActor> mActors = null;
		#endregion
		
		#region Constructors
		public GameInitProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.GameInit)
		{
		}
		#endregion
		
		#region Interface
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether there are no actors
			if(mActors == null)
			{
				// Create a few actors
				mActors = CreateInitialActors();
				foreach(Actors.IActor actor in mActors)
				{
					GameLogic.AddActor(actor);
				}
			}
			// We already created the initial actors
			else
			{
				// Now call each actor's method OnInit().
				foreach(Actors.IActor actor in mActors)
				{
					actor.OnInit();
				}
				// Call the actor's OnPostInit.
				foreach(Actors.IActor actor in mActors)
				{
					actor.OnPostInit();
				}

				// Subclasses see the actors fully initialised here, before the waiting-for-players
				// step is chosen.
				OnActorsCreated();

				// This process is no longer needed.
				Dead = true;
				// Set the follower to a new process waiting for players.
				if(Follower == null)
				{
					Follower = new WaitingForPlayersProcess(GameLogic);
				}
			}
		}
		
		public override void OnDelete()
		{
			// Clearing the actors makes a restarted process create a fresh set instead of
			// re-initialising old ones.
			Reset();
			// Reset the actors to null.
			mActors = null;
		}
		#endregion
	}
	
	/// <summary>
	/// Same flow as the resource loading step, but the follower comes from the game logic's
	/// CreateGameInitProcess rather than a fixed type.
	/// </summary>
	public class GameLoadingProcess : GameStateProcess
	{
		#region Attributes
		/// <summary>
		/// Remembers the loading processes (and so the needed resources) to allow for discovery of the loading progress.
		/// </summary>
		protected List<LoadingProcess> mLoadingProcesses;
		#endregion
		
		#region Properties
		/// <summary>
		/// Stores the progress of the resource loading.
		/// </summary>
		public float Progress
		{
			get;
			protected set;
		}
		#endregion
		
		#region Constructors
		public GameLoadingProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.GameLoading)
		{
			// Create loading processes list.
			mLoadingProcesses = new List<LoadingProcess>(10);
		}
		#endregion
		
		#region Interface
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
			// Register for process events.
			GameEngine.Instance.RegisterEventListener(Process.ProcessEvents.PROCESS_FINISHED, OnProcessFinished);
			// Attach the loading processes to the process manager.
			foreach(LoadingProcess loadingProcess in mLoadingProcesses)
			{
				GameLogic.ProcessManager.AttachProcess(loadingProcess);
			}
		}
		public override void OnDelete()
		{
			// Call the base method.
			base.OnDelete();
			// Remove for process events.
			GameEngine.Instance.RemoveEventListener(Process.ProcessEvents.PROCESS_FINISHED, OnProcessFinished);
		}
		
		public void Preload(LoadingProcess pProcess)
		{
			// Append the process to the list.
			mLoadingProcesses.Add(pProcess);
			// Check whether this process has already started.
			if(Started)
			{
				GameLogic.ProcessManager.AttachProcess(pProcess);
			}
		}
		
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether there are no more loading processes left.
			if(mLoadingProcesses.Count == 0)
			{
				// Notify everyone that we finished preloading the resources.
				GameEngine.Instance.QueueEvent(Events.SystemEvents.FINISHED_PRELOADING_RESOURCES, null);
				// Set the progress to 100%.
				Progress = 1f;
				// Check whether the game logic has not already created the next process yet.
				if(Follower == null)
				{
					// Now let the game logic create a game init process.
					Follower = GameLogic.CreateGameInitProcess();
				}
				Dead = true;
			}
			else
			{
				// Update progress.
				Progress = 0f;
				for(int i = 0; i < mLoadingProcesses.Count; i++)
				{
					LoadingProcess loadingProcess = mLoadingProcesses[i];
					Progress += loadingProcess.Progress;
				}
			
				// Average progress across the remaining processes; finished ones have already been
				// removed, so the value can drop when a process leaves the list.
				Progress /= mLoadingProcesses.Count;
			}
		}
		#endregion
		
		#region Callbacks
		protected void OnProcessFinished(int pEventType, object pEventData)
		{
			// Check whether this is a loading process.
			if(pEventData is LoadingProcess)
			{
				// Remove this loading process, since it has finished .
				mLoadingProcesses.Remove((LoadingProcess)pEventData);
 			}
		}
		#endregion
	}
	
	public class GameRunningProcess : GameStateProcess
	{
		#region Constructors
		public GameRunningProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.GameRunning)
		{
		}
		#endregion
		
		#region Interface
		
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
		}

		/// <summary>
		/// Final state: it never sets Dead or a follower, so it runs until something else ends it.
		/// </summary>
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
		}

		public override void OnDelete()
		{
			Reset();
		}
		#endregion	
	}
	
	public class GameSetupProcess : GameStateProcess
	{
		#region Constructors
		public GameSetupProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.GameSetup)
		{
		}
		#endregion
		
		#region Interface
		
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
		}

		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether a follower has already been set.
			if(Follower == null)
			{
				// Continue with the game logic's loading process.
				Follower = GameLogic.LoadingProcess;
			}

			// This process is no longer required.
			Dead = true;
		}

		public override void OnDelete()
		{
			Reset();
		}
		#endregion	
	}
	
	public class MainMenuProcess : GameStateProcess
	{
		#region Constructors
		public MainMenuProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.MainMenu)
		{
			
		}
		#endregion
		
		#region Interface
		
		public override void OnStart()
		{
			// Call the base method.
			base.OnStart();
		}

		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether a follower has already been set.
			if(Follower == null)
			{
				// Create a game setup process.
				Follower = new GameSetupProcess(GameLogic);
			}
			
			// This process is no longer required.
			Dead = true;
		}

		public override void OnDelete()
		{
			Reset();
		}
		#endregion		
	}
	
	public abstract class StartupProcess : GameStateProcess
	{
		protected abstract Views.HumanView CreateHumanView();
		protected abstract void OnStartupCompleted();

		#region Attributes
		protected Views.HumanView mHumanView = null;
		#endregion
		
		#region Constructors
		public StartupProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.Startup)
		{
		}
		#endregion
		
		#region Interface
		
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
		}
		
		/// <summary>
		/// The first update creates the human view and takes it through its life cycle; the next
		/// one completes startup and goes on to the game logic's resource loading.
		/// </summary>
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether the HumanView hasn't been created yet.
			if(mHumanView == null)
			{
				mHumanView = CreateHumanView();
				mHumanView.OnCreate(GameLogic.Views.Items.Count);
				GameLogic.AttachView(mHumanView, true);
				mHumanView.OnInit();
				mHumanView.OnPostInit();
			}
			// Check whether the human view has been loaded.
			else
			{
				// Notify the game logic.
				OnStartupCompleted();
				
				// We don't need this process anymore.
				Dead = true;
				
				// Continue with the game logic's resource loading process.
				if(Follower == null)
				{
					Follower = GameLogic.ResourceLoadingProcess;
				}
			}
		}
		
		/// <summary>
		/// Dropping the view means a reused process creates a new human view.
		/// </summary>
		public override void Reset()
		{
			// Call the base's method.
			base.Reset();
			// Delete the human view.
			mHumanView = null;
		}
		#endregion
	}
	
	public class WaitingForPlayersProcess : GameStateProcess
	{
		#region Constructors
		public WaitingForPlayersProcess(IGameLogic pGameLogic) : base(pGameLogic, GameState.WaitingForPlayers)
		{
		}
		#endregion
		
		#region Interface
		
		public override void OnStart()
		{
			// Call the base's method.
			base.OnStart();
		}

		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Check whether a follower has already been set.
			if(Follower == null)
			{
				// Create a game running process.
				Follower = new GameRunningProcess(GameLogic);
			}

			// This process is no longer required.
			Dead = true;
		}

		public override void OnDelete()
		{
			Reset();
		}
		#endregion		
	}
	#endregion
	#region Events
	public class GameLogicEvents
	{
		public readonly static Events.EventInfo ACTOR_CREATED = new Events.EventInfo("ACTOR_CREATED", 10);
		public readonly static Events.EventInfo ACTOR_DESTROYED = new Events.EventInfo("ACTOR_DESTROYED", 10);
		
		public static void RegisterEventTypes(Events.IEventManager pEventManager)
		{
			ACTOR_CREATED.RegisterWith(pEventManager);
			
			ACTOR_DESTROYED.RegisterWith(pEventManager);
		}
	}

	
	public class GameStateEvents
	{
		public readonly static Events.EventInfo STATE_CHANGE_REQUESTED = new Events.EventInfo("STATE_CHANGE_REQUESTED", 10);
		
		public readonly static Events.EventInfo STATE_CHANGED = new Events.EventInfo("STATE_CHANGED", 10);
		
		public static void RegisterEventTypes(Events.IEventManager pEventManager)
		{
			STATE_CHANGE_REQUESTED.RegisterWith(pEventManager);
			
			STATE_CHANGED.RegisterWith(pEventManager);
		}
	}
	#endregion
	#region State
	public class GameStateManager
	{
		public GameStateManager()
		{
			
		}
	}
	#endregion
}
