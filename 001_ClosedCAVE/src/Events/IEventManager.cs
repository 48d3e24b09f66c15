namespace ClosedCAVE.Events {
    /// <summary>
    /// Listeners receive the event type and an untyped payload they must cast.
    /// </summary>
    public delegate void DEventListener(int pEventType, object pEventData);

    public interface IEventManager {
        /// <summary>
        /// pEstimatedListeners is only a size estimate.
        /// </summary>
        void RegisterEventType(int pEventType, int pEstimatedListeners);
        void RemoveEventType(int pEventType);

        /// <summary>
        /// The same listener is registered per event type.
        /// </summary>
        void RegisterEventListener(int pEventType, DEventListener pEventListener);
        void RemoveEventListener(int pEventType, DEventListener pEventListener);

        // Triggers an event immediately
        void TriggerEvent(int pEventType, object pEventData);

        // Queues an event for later processing
        void QueueEvent(int pEventType, object pEventData);

        // Processes all queued events
        int ProcessEventQueue(int pTimelimitMs);
    }
}
