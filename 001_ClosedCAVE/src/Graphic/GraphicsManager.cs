/*
 * Creates one GfxOpenTK2D with the manager and exposes it read-only.
 */
namespace ClosedCAVE.Graphic
{
	public class GraphicsManager
	{
		private IGraphics mGraphics = new GfxOpenTK2D();

		public IGraphics GraphicsEngine
		{
			get
			{
				return mGraphics;
			}
		}
	}
}
