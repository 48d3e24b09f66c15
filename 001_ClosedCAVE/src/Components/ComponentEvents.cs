using ClosedCAVE.Events;

namespace ClosedCAVE.Components
{
    public class ComponentEvents
    {
        /// dispatched, when a render component has created and initialized its scene node.
        /// the data is the render component itself.
        public static readonly EventInfo RENDER_COMPONENT_CREATED = new EventInfo("RENDER_COMPONENT_CREATED", 10);


        public static void RegisterEventTypes(IEventManager pEventManager)
        {
            RENDER_COMPONENT_CREATED.RegisterWith(pEventManager);
        }
    }
}
