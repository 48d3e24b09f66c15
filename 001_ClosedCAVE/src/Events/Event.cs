using System;

namespace ClosedCAVE.Events
{
	/// <summary>
	/// Thrown by the event manager for duplicate or unknown event types and listeners.
	/// </summary>
	public class EventException : Exceptions.GameException
	{
		public EventException(string pMessage) :
			base(pMessage)
		{ }

		public EventException(string pMessage, Exception pCause) :
			base(pMessage, pCause)
		{ }
	}

	/// <summary>
	/// Reusable event record; the manager pools instances, so an Event must not be kept after its
	/// listeners return.
	/// </summary>
	public class Event
	{
		/// <summary>
		/// The "unknown" Event type, this is unused.
		/// </summary>
		public const int UNKNOWN = 0;

		// The event-type this event belongs to.
		private int mEventType = UNKNOWN;
		// The event-data attached to this event.
		private Object mEventData = null;

		public void Init(int pEventType, Object pEventData)
		{
			this.mEventType = pEventType;
			this.mEventData = pEventData;
		}

		public int EventType
		{
			get { return mEventType; }
		}

		public Object EventData
		{
			get { return mEventData; }
		}

		/// <summary>
		/// Clears the data reference so a pooled event does not keep the payload alive.
		/// </summary>
		public void Reset()
		{
			Init(UNKNOWN, null);
		}
	}
}
