/*
 * Declares the engine's system event descriptors as static readonly EventInfo fields. Each is
 * built from a name string equal to its field name and a number, and most are grouped as ...ING /
 * ...ED pairs per subsystem or phase. RegisterEventTypes hands all forty descriptors to one
 * IEventManager through RegisterWith, in declaration order. Static readonly initializers run
 * before the static method can use the fields, so every descriptor already exists when
 * registration starts. Other code reads a descriptor's EventType, as GameLogic does when it
 * triggers the view-attached events.
 */
namespace ClosedCAVE.Events
{
	/// <summary>
	///		<b>SystemEvents</b>
	/// 
	/// System events declared and a helper to register them with the event-manager.
	/// </summary>
	public class SystemEvents
	{
		/// <summary>
		/// This descriptor is the only one in the class built with 1 as its second argument; every
		/// other one passes 10.
		/// </summary>
		public static readonly EventInfo EVENT_SYSTEM_INITIALIZED = new EventInfo("EVENT_SYSTEM_INITIALIZED", 1);

		// File system initialization.
		public static readonly EventInfo FILE_SYSTEM_INITIALIZING = new EventInfo("FILE_SYSTEM_INITIALIZING", 10);
		/// <summary>
		/// The INITIALIZING and INITIALIZED descriptors of a pair differ only in their name string,
		/// and both pass 10.
		/// </summary>
		public static readonly EventInfo FILE_SYSTEM_INITIALIZED = new EventInfo("FILE_SYSTEM_INITIALIZED", 10);


		// File system resource cache initialization.
		public static readonly EventInfo RESOURCE_CACHE_INITIALIZING = new EventInfo("RESOURCE_CACHE_INITIALIZING", 10);
		public static readonly EventInfo RESOURCE_CACHE_INITIALIZED = new EventInfo("RESOURCE_CACHE_INITIALIZED", 10);


		// Input system initialization.
		public static readonly EventInfo INPUT_SYSTEM_INITIALIZING = new EventInfo("INPUT_SYSTEM_INITIALIZING", 10);
		public static readonly EventInfo INPUT_SYSTEM_INITIALIZED = new EventInfo("INPUT_SYSTEM_INITIALIZED", 10);


		// Sound system initialization.
		public static readonly EventInfo SOUND_SYSTEM_INITIALIZING = new EventInfo("SOUND_SYSTEM_INITIALIZING", 10);
		public static readonly EventInfo SOUND_SYSTEM_INITIALIZED = new EventInfo("SOUND_SYSTEM_INITIALIZED", 10);


		// Network system initialization.
		public static readonly EventInfo NETWORK_SYSTEM_INITIALIZING = new EventInfo("NETWORK_SYSTEM_INITIALIZING", 10);
		public static readonly EventInfo NETWORK_SYSTEM_INITIALIZED = new EventInfo("NETWORK_SYSTEM_INITIALIZED", 10);


		// Game window initialization.
		public static readonly EventInfo GAME_WINDOW_INITIALIZING = new EventInfo("GAME_WINDOW_INITIALIZING", 10);
		public static readonly EventInfo GAME_WINDOW_INITIALIZED = new EventInfo("GAME_WINDOW_INITIALIZED", 10);


		// Graphics system initialization.
		public static readonly EventInfo GRAPHICS_SYSTEM_INITIALIZING = new EventInfo("GRAPHICS_SYSTEM_INITIALIZING", 10);
		public static readonly EventInfo GRAPHICS_SYSTEM_INITIALIZED = new EventInfo("GRAPHICS_SYSTEM_INITIALIZED", 10);


		// Game view states.
		public static readonly EventInfo VIEW_ATTACHED = new EventInfo("VIEW_ATTACHED", 10);
		/// <summary>
		/// Nothing raises VIEW_DETACHED; GameLogic only calls OnDetach when a view is
		/// removed.
		/// </summary>
		public static readonly EventInfo VIEW_DETACHED = new EventInfo("VIEW_DETACHED", 10);
		/// <summary>
		/// GameLogic's view-added callback triggers exactly one of HUMAN_VIEW_ATTACHED (when the
		/// view is a HumanView) or VIEW_ATTACHED (otherwise), with the view as event data. A
		/// listener that wants every attached view must therefore listen to both types.
		/// </summary>
		public static readonly EventInfo HUMAN_VIEW_ATTACHED = new EventInfo("HUMAN_VIEW_ATTACHED", 10);
		/// <summary>
		/// As with VIEW_DETACHED, GameLogic's view-removed callback only calls OnDetach and
		/// triggers no event of this type.
		/// </summary>
		public static readonly EventInfo HUMAN_VIEW_DETACHED = new EventInfo("HUMAN_VIEW_DETACHED", 10);


		// Game logic initialization.
		public static readonly EventInfo GAME_LOGIC_INITIALIZING = new EventInfo("GAME_LOGIC_INITIALIZING", 10);
		public static readonly EventInfo GAME_LOGIC_INITIALIZED = new EventInfo("GAME_LOGIC_INITIALIZED", 10);


		// Resource pre-loading states.
		public static readonly EventInfo PRELOADING_RESOURCES = new EventInfo("PRELOADING_RESOURCES", 10);
		public static readonly EventInfo FINISHED_PRELOADING_RESOURCES = new EventInfo("FINISHED_PRELOADING_RESOURCES", 10);


		// Game logic updating.
		public static readonly EventInfo GAME_LOGIC_UPDATING = new EventInfo("GAME_LOGIC_UPDATING", 10);
		public static readonly EventInfo GAME_LOGIC_UPDATED = new EventInfo("GAME_LOGIC_UPDATED", 10);


		// View rendering.
		public static readonly EventInfo VIEW_RENDERING = new EventInfo("VIEW_RENDERING", 10);
		public static readonly EventInfo VIEW_RENDERED = new EventInfo("VIEW_RENDERED", 10);


		// Event queue processing.
		public static readonly EventInfo EVENT_QUEUE_PROCESSING = new EventInfo("EVENT_QUEUE_PROCESSING", 10);
		public static readonly EventInfo EVENT_QUEUE_PROCESSED = new EventInfo("EVENT_QUEUE_PROCESSED", 10);


		// Game states.
		public static readonly EventInfo GAME_STARTING = new EventInfo("GAME_STARTING", 10);
		/// <summary>
		/// GameLogic's State follows GameStateEvents.STATE_CHANGED, and GameLogic listens to
		/// GameStateEvents.STATE_CHANGE_REQUESTED. It does not use these GAME_* descriptors or
		/// CHANGE_GAME_STATE.
		/// </summary>
		public static readonly EventInfo GAME_STARTED = new EventInfo("GAME_STARTED", 10);
		public static readonly EventInfo GAME_PAUSING = new EventInfo("GAME_PAUSING", 10);
		public static readonly EventInfo GAME_PAUSED = new EventInfo("GAME_PAUSED", 10);
		public static readonly EventInfo GAME_RESUMING = new EventInfo("GAME_RESUMING", 10);
		public static readonly EventInfo GAME_RESUMED = new EventInfo("GAME_RESUMED", 10);
		public static readonly EventInfo GAME_STOPPING = new EventInfo("GAME_STOPPING", 10);
		public static readonly EventInfo GAME_STOPPED = new EventInfo("GAME_STOPPED", 10);
		
		// Game save state.
		public static readonly EventInfo GAME_SAVING = new EventInfo("GAME_SAVING", 10);
		public static readonly EventInfo GAME_SAVED = new EventInfo("GAME_SAVED", 10);


		// Change game state.
		public static readonly EventInfo CHANGE_GAME_STATE = new EventInfo("CHANGE_GAME_STATE", 10);

		// Create all global event-types and original listener settings (change during run-time is possible).
		public static void RegisterEventTypes(IEventManager pEventManager)
		{
			// Each field above is passed here exactly once. A new descriptor added to the class
			// also needs its own RegisterWith line, or this method will not hand it to the
			// manager.
			EVENT_SYSTEM_INITIALIZED.RegisterWith(pEventManager);
			FILE_SYSTEM_INITIALIZING.RegisterWith(pEventManager);
			FILE_SYSTEM_INITIALIZED.RegisterWith(pEventManager);
			RESOURCE_CACHE_INITIALIZING.RegisterWith(pEventManager);
			RESOURCE_CACHE_INITIALIZED.RegisterWith(pEventManager);
			INPUT_SYSTEM_INITIALIZING.RegisterWith(pEventManager);
			INPUT_SYSTEM_INITIALIZED.RegisterWith(pEventManager);
			SOUND_SYSTEM_INITIALIZING.RegisterWith(pEventManager);
			SOUND_SYSTEM_INITIALIZED.RegisterWith(pEventManager);
			NETWORK_SYSTEM_INITIALIZING.RegisterWith(pEventManager);
			NETWORK_SYSTEM_INITIALIZED.RegisterWith(pEventManager);
			GAME_WINDOW_INITIALIZING.RegisterWith(pEventManager);
			GAME_WINDOW_INITIALIZED.RegisterWith(pEventManager);
			GRAPHICS_SYSTEM_INITIALIZING.RegisterWith(pEventManager);
			GRAPHICS_SYSTEM_INITIALIZED.RegisterWith(pEventManager);
			// GameLogic triggers the view-attached types synchronously from its Views list's added
			// callback. EventManagerImpl.TriggerEvent throws EventException for a type never given
			// to RegisterEventType, so with that manager a view that attaches before its type is
			// known there fails.
			VIEW_ATTACHED.RegisterWith(pEventManager);
			VIEW_DETACHED.RegisterWith(pEventManager);
			HUMAN_VIEW_ATTACHED.RegisterWith(pEventManager);
			HUMAN_VIEW_DETACHED.RegisterWith(pEventManager);
			GAME_LOGIC_INITIALIZING.RegisterWith(pEventManager);
			GAME_LOGIC_INITIALIZED.RegisterWith(pEventManager);
			PRELOADING_RESOURCES.RegisterWith(pEventManager);
			FINISHED_PRELOADING_RESOURCES.RegisterWith(pEventManager);
			GAME_LOGIC_UPDATING.RegisterWith(pEventManager);
			GAME_LOGIC_UPDATED.RegisterWith(pEventManager);
			VIEW_RENDERING.RegisterWith(pEventManager);
			VIEW_RENDERED.RegisterWith(pEventManager);
			// EventManagerImpl.ProcessEventQueue swaps its buffer and processing queues only when
			// the processing queue is empty, and it returns the milliseconds left of its limit. It
			// raises neither of these two descriptors itself.
			EVENT_QUEUE_PROCESSING.RegisterWith(pEventManager);
			EVENT_QUEUE_PROCESSED.RegisterWith(pEventManager);
			GAME_STARTING.RegisterWith(pEventManager);
			GAME_STARTED.RegisterWith(pEventManager);
			GAME_PAUSING.RegisterWith(pEventManager);
			GAME_PAUSED.RegisterWith(pEventManager);
			GAME_RESUMING.RegisterWith(pEventManager);
			GAME_RESUMED.RegisterWith(pEventManager);
			GAME_STOPPING.RegisterWith(pEventManager);
			GAME_STOPPED.RegisterWith(pEventManager);
			GAME_SAVING.RegisterWith(pEventManager);
			GAME_SAVED.RegisterWith(pEventManager);
			CHANGE_GAME_STATE.RegisterWith(pEventManager);
		}
	}
}
