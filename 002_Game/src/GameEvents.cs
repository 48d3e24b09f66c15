using ClosedCAVE.Events;

namespace Game
{
    /// <summary>
    /// Here all game events are defined. Events are used to let the game react on user input. 
    /// </summary>
    public class GameEvents
    {
        /// <summary>
        /// Event definitions are used to let the event manager know wich events are of wich type,
        /// where the second parameter is the estimated number of listeners.
        /// </summary>
        public static readonly EventInfo PRAYER_FINISHED = new EventInfo("PRAYER_FINISHED", 4);
        /// <summary>
        /// FULFILL_NEED carries the Need that a prayer answered; Believer and Heretic listeners
        /// cast the event data to Need and compare it by IconPath.
        /// </summary>
        public static readonly EventInfo FULFILL_NEED = new EventInfo("FULFILL_NEED", 4);
        public static readonly EventInfo BELIEVER_LEFT = new EventInfo("BELIEVER_LEFT", 4);
        public static readonly EventInfo MULTI_SCORE_INCREASED = new EventInfo("MULTI_SCORE_INCREASED", 4);
        public static readonly EventInfo HERETIC_ENTERED = new EventInfo("HERETIC_ENTERED", 64);
        public static readonly EventInfo HERETIC_LEFT = new EventInfo("HERETIC_LEFT", 64);
        public static readonly EventInfo HAPPY_BELIEVER = new EventInfo("HAPPY_BELIEVER", 4);


        /// <summary>
        /// Register event types
        /// </summary>
        public static void RegisterEventTypes(IEventManager pEventManager)
        {
            // Every event above must be registered here before any listener or trigger uses its
            // EventType.
            PRAYER_FINISHED.RegisterWith(pEventManager);
            FULFILL_NEED.RegisterWith(pEventManager);
            BELIEVER_LEFT.RegisterWith(pEventManager);
            MULTI_SCORE_INCREASED.RegisterWith(pEventManager);
            HERETIC_ENTERED.RegisterWith(pEventManager);
            HERETIC_LEFT.RegisterWith(pEventManager);
            HAPPY_BELIEVER.RegisterWith(pEventManager);
        }

    }
}
