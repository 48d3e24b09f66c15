using System.Drawing;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics.Contracts;
using ClosedCAVE.Views;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic
{
	/// <summary>
	/// Fills the whole window with one colour. It has ZOrder 0, so it is sorted before layers with
	/// a positive ZOrder.
	/// </summary>
	public class BackgroundLayer : ScreenLayer
	{
		private static readonly string TAG = Log.Tag(typeof(BackgroundLayer));

		// pBackgroundColor is the color we're using to clear the depth/color buffer
		public BackgroundLayer (Color pBackgroundColor) : base (1, 1) 
		{ 
			BackgroundColor = pBackgroundColor;
			
			ZOrder = 0;
		}
		// In BackgroundLayer(Constructor) we use base(1,1) base constructor to define also Width = 1 and Height = 1 for BackgroundLayer ScreenLayer
		
		// ResizeViewport() is Applied in BackgroundLayer to make sure it's taking up the whole window
		// Firstly we setup the Viewport to default without window scale multiplier 
		// Then we use pWindowWidthPx and pWindowHeightPx, and we use the size of window as a viewport size!
		// With this function we place few variables into BackgroundLayer Viewport's Properties for rendering
		public override void ResizeViewport (int pWindowWidthPx, int pWindowHeightPx)
		{
			// Viewport setup inside a ScreenLayer (abstract)
			AspectRatio = 100; // With aspect ratio 100, we don't need to layout width and height, ratio is precisely taking up whole screen, so we can direcy lay out pWindowWidthPx and pWindowHeightPx to ViewportWidthPx and ViewportHeightPx 
			// Width, Height and AspectRatio are reset to a 1:1 layer so the whole window counts as
			// the viewport.
			Width = 1;
			Height = 1;
			
			ViewportXPx = 0;
			ViewportYPx = 0;
			
			// With 1 here, ToScreenLayerX and ToScreenLayerY map almost everything to 0. They have
			// no meaning for this layer.
			WindowWidth = 1;
			WindowHeight = 1;
			
			ViewportX = 0;
			ViewportY = 0;
			// This is viewport percentage to window			
			
			ViewportWidthPx = pWindowWidthPx;
			ViewportHeightPx = pWindowHeightPx;
			
			// End of Viewport setup inside a ScreenLayer (abstract)
		}
		
		public override void PreRender ()
		{
			// The base call already clears once. The clear below repeats it over the full window
			// and always uses BackgroundColor, so a transparent colour still clears.
			base.PreRender ();
			
			// Setup Viewport; this is being used in PreRender because of to reset viewport to ClearColor which is extended to whole background (it is background, and we're taking window size - due to ResizeViewport)
			GL.Viewport (ViewportXPx, ViewportYPx, ViewportWidthPx, ViewportHeightPx); // Window coordinate for viewport, viewport width and viewport height
			GL.Scissor  (ViewportXPx, ViewportYPx, ViewportWidthPx, ViewportHeightPx); // This is to limit clean only up viewport's size
	
			GL.ClearColor (BackgroundColor);
			GL.Clear (ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit); 
										//		  ^ here the Viewport setup is limiting ClearBuffer to modify part of window
		}
		
		public override void OnUpdate (int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// BackgroundLayer doesn't require an Update
		}

		/// <summary>
		/// Everything happens in PreRender. A missing override would not compile, since OnRender is
		/// abstract.
		/// </summary>
		public override void OnRender ()
		{
			// BackgroundLayer doesn't require a Render itself, PreRender() (which we have inherited) is enough to clear the complete background, which is actually a focus point
			// We do not need to overview ScreenLayer's PostRender() since that one is empty
		}
		
	}
}
