/*
 * Defines seven keyboard event types as static EventInfo objects, each named by a string equal to
 * its field name, and registers all of them with an event manager in one call, as ComponentEvents
 * does for its own type.
 */
using ClosedCAVE.Events;

namespace ClosedCAVE.Input
{
	/// <summary>
	/// Events the keyboard controllers queue. The key events carry the KeyCode as their data,
	/// SPACE_PRESSED and TAB_PRESSED carry none.
	/// </summary>
	public class InputEvents
	{
		/// <summary>
		/// All seven types are built with the same second argument, 10.
		/// </summary>
		public static readonly EventInfo ARROW_KEY_PRESSED = new EventInfo("ARROW_KEY_PRESSED", 10);
		public static readonly EventInfo ARROW_KEY_RELEASED = new EventInfo("ARROW_KEY_RELEASED", 10);
		public static readonly EventInfo ENTER_KEY_PRESSED = new EventInfo("ENTER_KEY_PRESSED", 10);
		public static readonly EventInfo ESCAPE_KEY_PRESSED = new EventInfo("ESCAPE_KEY_PRESSED", 10);
		public static readonly EventInfo TYPEWRITER_KEY_PRESSED = new EventInfo("TYPEWRITER_KEY_PRESSED", 10);
		public static readonly EventInfo SPACE_PRESSED = new EventInfo("SPACE_PRESSED", 10);
		public static readonly EventInfo TAB_PRESSED = new EventInfo("TAB_PRESSED", 10);

		/// <summary>
		/// Every field above has exactly one RegisterWith call here, so a new event type needs both
		/// a field and a line in this method.
		/// </summary>
		public static void RegisterEventTypes(IEventManager pEventManager)
		{
			ARROW_KEY_PRESSED.RegisterWith(pEventManager);
			ARROW_KEY_RELEASED.RegisterWith(pEventManager);
			ENTER_KEY_PRESSED.RegisterWith(pEventManager);
			ESCAPE_KEY_PRESSED.RegisterWith(pEventManager);
			TYPEWRITER_KEY_PRESSED.RegisterWith(pEventManager);
			SPACE_PRESSED.RegisterWith(pEventManager);
			TAB_PRESSED.RegisterWith(pEventManager);
		}
	}
}
