using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Graphic.Scene
{
	public class PickRay2D : PickRay
	{

		/// <summary>
		/// Creates a pick ray along the Z axis that records up to pMaxIntersections intersections
		/// </summary>
		public PickRay2D(int pMaxIntersections)
			: base(pMaxIntersections)
		{
			// An origin w of 1 makes it a point, so the translation in the inverse matrix applies
			// to it.
			mOrigin = new Vector4F(0, 0, 1, 1);
			// The ray looks into the screen (-Z) as the cameras do, so a nearer node (larger Z, drawn
			// on top) gets the smaller distance.
			mDirection = new Vector4F(0, 0, -1, 0);
		}
		
		public override void Init(float pNormalizedX, float pNormalizedY)
		{
			base.Init(pNormalizedX, pNormalizedY);
			
			// Only X and Y follow the pointer. Z stays at 1 from the constructor.
			mOrigin.X = pNormalizedX;
			mOrigin.Y = pNormalizedY;
		}

	}
}
