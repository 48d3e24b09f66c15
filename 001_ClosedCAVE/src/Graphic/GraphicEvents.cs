/*
 * Declares the graphics event types as shared static EventInfo objects, and registers all four
 * with an event manager in one call.
 */
using ClosedCAVE.Events;

namespace ClosedCAVE.Graphic
{
	public class GraphicEvents
	{
		/* Frame Rendering */
		public static readonly EventInfo FRAME_RENDERING = new EventInfo("FRAME_RENDERING", 10);
		public static readonly EventInfo FRAME_RENDERED = new EventInfo("FRAME_RENDERED", 10);

		/* Texture Stuff */
		public static readonly EventInfo TEXTURE_LOADED = new EventInfo("TEXTURE_LOADED", 10);
		/// <summary>
		/// TextureFontLoadingProcess queues this event once per loaded font, with the loaded
		/// TextureFont as its payload.
		/// </summary>
		public static readonly EventInfo TEXTURE_FONT_LOADED = new EventInfo("TEXTURE_FONT_LOADED", 10);

		public static void RegisterEventTypes(IEventManager pEventManager)
		{
			FRAME_RENDERING.RegisterWith(pEventManager);
			FRAME_RENDERED.RegisterWith(pEventManager);

			TEXTURE_LOADED.RegisterWith(pEventManager);
			TEXTURE_FONT_LOADED.RegisterWith(pEventManager);
		}
	}
}
