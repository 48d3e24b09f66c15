/*
 * Describes an event type by name, integer ID and expected listener count. The name-only
 * constructor derives the ID from SimpleHash.FromString(name), and RegisterWith passes the ID and
 * count to an event manager's RegisterEventType.
 */
using ClosedCAVE.Helper;

namespace ClosedCAVE.Events
{
  public class EventInfo
  {
    private int mEventType;
    private string mEventName;
    private int mEstimatedListeners;

    public EventInfo(string pName, int pEstimatedListeners)
      : this(SimpleHash.FromString(pName), pName, pEstimatedListeners)
    {
    }

    public EventInfo(int pEventType, string pEventName, int pEstimatedListeners)
    {
      mEventType = pEventType;
      mEventName = pEventName;
      mEstimatedListeners = pEstimatedListeners;
    }

    public int EventType
    {
      get { return mEventType; }
    }

    public string EventName
    {
      get { return mEventName; }
    }

    public int EstimatedListeners
    {
      get { return mEstimatedListeners; }
    }

    public void RegisterWith(IEventManager pEventManager)
    {
      pEventManager.RegisterEventType(EventType, EstimatedListeners);
    }
  }
}
