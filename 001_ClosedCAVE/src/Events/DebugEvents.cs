/*
 * Registers the garbage-collection event and fires it from a finalizer. A GCListener is created
 * with no reference kept, so a collection finalizes it; the finalizer triggers
 * GARBAGE_COLLECTION_PERFORMED and, while the engine is running, creates the next listener. The
 * finalizer runs on the runtime's finalizer thread.
 */
namespace ClosedCAVE.Events
{
  /**
	* Simple static list of debug related events.
	*/
  public class DebugEvents
  {
    #region Events
    public readonly static EventInfo GARBAGE_COLLECTION_PERFORMED = new EventInfo("GARBAGE_COLLECTION_PERFORMED", 1);
    #endregion

    // register all events
    public static void RegisterEventTypes(IEventManager pEventManager)
    {
      GARBAGE_COLLECTION_PERFORMED.RegisterWith(pEventManager);

      new GCListener();
    }

    private class GCListener
    {
      ~GCListener()
      {
        GameEngine.Instance.TriggerEvent(GARBAGE_COLLECTION_PERFORMED, null);
        if (GameEngine.Instance.Running)
          new GCListener();
      }
    }
  }
}
