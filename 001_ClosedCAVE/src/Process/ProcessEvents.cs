using ClosedCAVE.Events;
namespace ClosedCAVE.Process
{
    public class ProcessEvents
    {
        /// dispatched, when a game process was detached from the process manager.
        /// the data is the process itself.
        public static readonly EventInfo PROCESS_FINISHED = new EventInfo("PROCESS_FINISHED", 10);


        public static void RegisterEventTypes(IEventManager pEventManager)
        {
            PROCESS_FINISHED.RegisterWith(pEventManager);
        }
    }
}
