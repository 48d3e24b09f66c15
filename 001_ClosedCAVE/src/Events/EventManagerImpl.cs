using System;
using System.Collections.Generic;

namespace ClosedCAVE.Events
{
	/// <summary>
	///		<b>EventManagerFactory</b>
	/// 
	/// Factory class for creating an event-manager, this is for possibly allowing multiple implementations of an event-manager.
	/// </summary>
	public class EventManagerFactory
	{
		/// <summary>
		/// Creates a new instance of {@link EventManager}.
		/// </summary>
		/// <returns>Returns a new instance of {@link EventManager}.</returns>
		public IEventManager CreateEventManager()
		{
			// All capacities are 0, so the pool starts empty and, with a pool capacity of 0,
			// PutEventToPool never stores any event; each queued event is a new allocation.
			return new EventManagerImpl(0, 0, 0, 0);
		}
	}

	/// <summary>
	///		<b>EventManagerImpl</b>
	/// 
	///	Implementation of an event-manager.
	///	</summary>
	public class EventManagerImpl : IEventManager
	{
		// Holds the referenes to all listeners via event-type keys for calling "safe" (dependent on event structure...
		// since actors are requiring to register their event-types this is "safe" access at all times?)...
		private Dictionary<int, List<DEventListener>> mListenerDictionary;
		/// <summary>
		/// Stored but not used; list sizes come from pEstimatedListeners.
		/// </summary>
		private int mListenerCapacity;

		/// <summary>
		/// Event queue references currently being processed.
		/// </summary>
		private Queue<Event> mEventProcessingQueue;

		/// <summary>
		/// Event queue references buffer for buffered insertions while processing an event queue.
		/// </summary>
		private Queue<Event> mEventBufferQueue;

		/// <summary>
		/// Pool of events that are kept reserved with maximized performance (other than maybe some cache misses) 
		/// becuase previously allocated memory can/should be reused.
		/// </summary>
		private Stack<Event> mEventPool;
		private int mEventPoolCapacity;
		/// <summary>
		/// Set in the constructor and not updated afterwards; mEventPool.Count gives the actual
		/// pool size.
		/// </summary>
		private int mEventPoolSize;

		/// <summary>
		/// Creates an instance of the EventManager which will register a specified amount of {@link IEventListener}s for any 
		/// registered {@link IEvent}.
		/// </summary>
		/// <param name="pEventRegisterCapacity">E</param>
		/// <param name="pListenerCapacity">the number of listeners which will be registered for each event.</param>
		/// <param name="pEventQueueCapacity"></param>
		/// <param name="pEventPoolCapacity">The maximum number of events allowed in pool of reusable events for 
		/// minimizing the number of memory allocations.</param>
		public EventManagerImpl(int pEventRegisterCapacity, int pListenerCapacity, int pEventQueueCapacity,
			int pEventPoolCapacity)
		{
			// Capacities are only initial sizes for the collections; Dictionary, Queue and Stack
			// throw ArgumentOutOfRangeException if a capacity is negative.
			mListenerDictionary = new Dictionary<int, List<DEventListener>>(pEventRegisterCapacity);
			mListenerCapacity = pListenerCapacity;

			mEventProcessingQueue = new Queue<Event>(pEventQueueCapacity);
			mEventBufferQueue = new Queue<Event>(pEventQueueCapacity);

			mEventPool = new Stack<Event>(pEventPoolCapacity);
			mEventPoolCapacity = pEventPoolCapacity;
			for (uint i = 0; i < pEventPoolCapacity; ++i)
			{
				mEventPool.Push(new Event()); // Fill up the pool with blank events... to reuse these won't need to be allocated each time. (speed trade for memory).
			}
			mEventPoolSize = pEventPoolCapacity;
		}


		/// <summary>
		/// Each event type can be registered once; it must be registered before any listener,
		/// trigger or processing for it.
		/// </summary>
		public void RegisterEventType(int pEventType, int pEstimatedListeners)
		{
			if (mListenerDictionary.ContainsKey(pEventType))
			{
				throw new EventException("event type already registered with event-manager: " + pEventType);
			}
			mListenerDictionary.Add(pEventType, new List<DEventListener>(pEstimatedListeners));
		}


		/// <summary>
		/// Listeners of the removed type are dropped with it; events of that type still queued will
		/// throw when processed.
		/// </summary>
		public void RemoveEventType(int pEventType)
		{
			if (false == mListenerDictionary.Remove(pEventType))
			{
				throw new EventException("event-type is not registered with event-manager: " + pEventType);
			}
		}


		public void RegisterEventListener(int pEventType, DEventListener pEventListener)
		{
			if (null == pEventListener)
			{
				throw new ArgumentNullException("pEventListener");
			}
			// Find the list of event listeners for the specific event-type...
			List<DEventListener> listeners = GetListenersForEventType(pEventType);
			// Delegate equality compares target and method, so the same method on the same
			// instance cannot be registered twice.
			if (listeners.Contains(pEventListener))
			{
				throw new EventException("event-listener is already listening for event-type " + pEventType);
			}
			listeners.Add(pEventListener);
		}


		public void RemoveEventListener(int pEventType, DEventListener pEventListener)
		{
			if (null == pEventListener)
			{
				throw new ArgumentNullException("pEventListener");
			}
			// Find the list of event listeners for the specific event-type...
			List<DEventListener> listeners = GetListenersForEventType(pEventType);
			if (!listeners.Remove(pEventListener))
			{
				throw new EventException("event-listener could not be removed, it was not registered for the event-type " + pEventType);
			}
		}


		/// <summary>
		/// Listeners run synchronously in registration order. Count is re-read each iteration, so a
		/// listener added during dispatch is called in the same round, and a removal during
		/// dispatch can skip the next listener.
		/// </summary>
		public void TriggerEvent(int pEventType, Object pEventData)
		{
			List<DEventListener> listeners = GetListenersForEventType(pEventType);
			for (int i = 0; i < listeners.Count; i++)
			{
				listeners[i](pEventType, pEventData);
			}
		}


		/// <summary>
		/// Queued events are never dispatched here; they wait in the buffer queue until
		/// ProcessEventQueue swaps it in. The event type is not checked until then.
		/// </summary>
		public void QueueEvent(int pEventType, Object pEventData)
		{
			// Get an event from the event pool which is either already created (so it can be reused) or it is 
			// allocated if necessary.
			Event tEvent = GetEventFromPool();
			tEvent.Init(pEventType, pEventData);
			mEventBufferQueue.Enqueue(tEvent);
		}


		/// <summary>
		/// A negative limit processes the whole queue. Queues are swapped only when the processing
		/// queue is empty, so events left over by a timeout are finished first, and events queued
		/// during processing wait for a later call. Example: a limit of 5 ms with start at 100
		/// gives an end time of 105; the loop stops once the clock passes 105. A limit of 0 still
		/// dispatches events until the clock advances. The return value is the remaining time,
		/// negative when overrun; with a negative limit it is always 0.
		/// </summary>
		public int ProcessEventQueue(int pTimelimitMs)
		{
			// No special time limit ~ use endless loop with actually never reaching that time limit...
			bool useEndlessLoop = (pTimelimitMs < 0);

			long tEventProcessingStartTime = GetTime();
			long tEventProcessingEndTime = tEventProcessingStartTime;
			if (false == useEndlessLoop)
			{
				// Normal time limit...
				tEventProcessingEndTime += pTimelimitMs;
			}

			// Switch queues if necessary.
			if (mEventProcessingQueue.Count == 0)
			{
				Queue<Event> tTempQueue = mEventProcessingQueue;
				mEventProcessingQueue = mEventBufferQueue;
				mEventBufferQueue = tTempQueue;
				tTempQueue = null;
			}

			// Loop until time is up.
			while ((tEventProcessingStartTime <= tEventProcessingEndTime) &&
				(mEventProcessingQueue.Count > 0))
			{
				// Get next event and pass it on to event listeners.
				Event tEvent = mEventProcessingQueue.Dequeue();

				// If a listener throws, the event is lost from the queue and is not returned to
				// the pool.
				TriggerEvent(tEvent.EventType, tEvent.EventData);

				// Update time for new iteration.
				if (!useEndlessLoop)
				{
					tEventProcessingStartTime = GetTime();
				}

				// Return used event... so it can be reused instead of allocating new memory.
				PutEventToPool(tEvent);
			}

			// Return the time left of the time limit...
			return (int)(tEventProcessingEndTime - tEventProcessingStartTime);
		}


		/// <summary>
		/// Helper for receiving a list of listeners for a specific event type.
		/// </summary>
		/// <param name="pEventType">The specific event-type to retrieve all listeners for.</param>
		/// <returns>Returns a list with all listeners registered for the requested event-type.</returns>
		protected List<DEventListener> GetListenersForEventType(int pEventType)
		{
			// Find the list of event listeners for the specific event-type...
			List<DEventListener> listeners;
			// A registered type with no listeners returns an empty list, unlike an unregistered
			// type, which throws.
			mListenerDictionary.TryGetValue(pEventType, out listeners);
			if (null != listeners)
			{
				return listeners;
			}
			throw new EventException("event-type is not registered with event-manager: " + pEventType);
		}


		/// <summary>
		/// Protected helper for receiving an event object from the pool of events allowing event re-using
		/// helps save memory and keep model cohesion since we don't move from one place to another all the 
		/// time... but instead reuse the previously used memory.
		/// </summary>
		/// <returns></returns>
		protected Event GetEventFromPool()
		{
			if (mEventPool.Count > 0)
			{
				return mEventPool.Pop();
			}
			else
			{
				// No events left (maybe something wrong but just assume growth of pool capacity was wrong calculated)
				// Create a new instance (will be added to pool on finishing up the queue).
				return new Event();
			}
		}


		/// <summary>
		/// Protected helper for adding an event back to the pool for re-using the memory space of past events.
		/// </summary>
		/// <param name="pEvent">The event to return to the pool for future memory reuse.</param>
		protected void PutEventToPool(Event pEvent)
		{
			// Reset before the capacity check, so events dropped from a full pool are cleared too;
			// the pool never grows beyond its initial capacity.
			pEvent.Reset();
            if (mEventPool.Count < mEventPoolCapacity)
			{
				mEventPool.Push(pEvent);
			}
		}


		/// <summary>
		/// Protected helper for receiving the current time.
		/// </summary>
		/// <returns>Returns the current time.</returns>
		protected long GetTime()
		{
			// Time comes from the global engine instance, so the manager requires
			// GameEngine.Instance to exist when processing the queue.
			return GameEngine.Instance.Time.ElapsedMillis;
		}
	}
}
