using OpenTK.Graphics.OpenGL;
using System;
using System.Drawing;
using System.Diagnostics.Contracts;
using ClosedCAVE.Views;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Graphic.Scene;

namespace ClosedCAVE.Graphic
{
	/// <summary>
	/// Base for layers drawn into their own centred viewport. CompareTo orders layers by ZOrder,
	/// lowest first.
	/// </summary>
	public abstract class ScreenLayer : IUpdatable, IRenderable, IComparable<ScreenLayer>
	{
		private static readonly string TAG = Log.Tag(typeof(ScreenLayer));
		
		private MatrixStack mModelViewStack;
		
		public int ZOrder { get; set;  }
		
		public HumanView View     { get; protected set; } // viewport uses View.WindowWidthPx and HumanView.WindowHeightPx to work
		public bool      Enabled  { get; protected set; }
		public bool      Visible  { get; protected set; }
		
		// SCREEN PROPERTIES
		public int AspectRatio { get; protected set; } // Aspect ration multiplied by hundred from Screen Width and Screen Height
		public int Width       { get; protected set; } // Screen Width
		public int Height      { get; protected set; } // Screen Height

		// VIEWPORT PROPERTIES USING PIXELS WITHOUT WINDOW SCALE MULTIPLIER
		public int ViewportWidthPx  { get; protected set; } // Viewport Width in pixels
		public int ViewportHeightPx { get; protected set; } // Viewport Height in pixels
		
		// WINDOW PROPERTIES
		protected int WindowWidth  { get; set; } // These are coordinations which are using absolute window size multiplied by screen size per window size ratio
		protected int WindowHeight { get; set; } 
		
		// VIEWPORT POSITIONS USING PIXELS WITHOUT WINDOW SCALE MULTIPLIER
		public int ViewportXPx { get; protected set; }
		public int ViewportYPx { get; protected set; }
		
		// VIEWPORT POSITIONS WITH SCREEN AND WINDOW SIZE RATIO
		public int ViewportX { get; protected set; }
		public int ViewportY { get; protected set; }
		
		// OPENGL COLORS
		public Color BackgroundColor { get; set; } // the Color for Clearing the ClearColor, if transparent it won't clear
		
		
		protected ScreenLayer (int pWidth, int pHeight)
		{
			Width      = pWidth;
			Height     = pHeight;
			// Integer percent, e.g. 1920x1080 gives 177. Height zero throws DivideByZeroException.
			AspectRatio = Width * 100 / Height;
			
			// Capacity 32; the nesting depth of PushAndSetMatrix calls must stay within what
			// MatrixStack allows.
			mModelViewStack = new MatrixStack (32);
		}
		
		public abstract void OnUpdate (int pTimeDeltaMs, long pTimeElapsedMs);
		public abstract void OnRender ();
		

		
		public virtual void OnAdd (HumanView pHumanView)
		{ 
			// This sets the View which this ScreenLayer will be using later, eg. Window Properties and so on
			View = pHumanView;
		}
		
		/// <summary>
		/// Requires OnAdd to have set View first, otherwise View is null here.
		/// </summary>
		public virtual void Init ()
		{
			// This function (Init()) is overided by BackgroundLayer (which adjusts Viewport inside this function) and
			// 3DLayer which doesn't use any viewport
			ResizeViewport (
				View.WindowWidthPx, 
				View.WindowHeightPx);
			
			// Must follow ResizeViewport, because centring reads ViewportWidthPx and
			// ViewportHeightPx.
			RepostitionViewport (
				View.WindowWidthPx,
				View.WindowHeightPx);
		}
		
		public virtual void ResizeViewport (int pWindowWidthPx, int pWindowHeightPx)
		{
			// We use window height due to aspect ration calculation
			ViewportHeightPx = pWindowHeightPx;
			// Width follows the layer's aspect ratio, e.g. height 1000 at ratio 177 gives 1770 px.
			// It may exceed the window width.
			ViewportWidthPx = (ViewportHeightPx * AspectRatio) / 100;
			
			// Window size in layer units, e.g. window 1920 px, Width 1920, viewport 1770 px gives
			// 2082. A window height of zero divides by zero.
			WindowWidth = (pWindowWidthPx * Width) / ViewportWidthPx;
			WindowHeight = (pWindowHeightPx * Height) / ViewportHeightPx;
		}
		
		public virtual void RepostitionViewport (int pWindowWidthPx, int pWindowHeightPx)
		{
			// Centres the viewport. A viewport wider than the window gives a negative X.
			ViewportXPx = (pWindowWidthPx / 2) - (ViewportWidthPx / 2);
			ViewportYPx = (pWindowHeightPx / 2) - (ViewportHeightPx / 2);
			
			ViewportX = (ViewportXPx * WindowWidth) / View.WindowWidthPx; // View.WindowWidthPx is WindowWidth without multiplier, that's the reason why we use ViewportXPx
			ViewportY = (ViewportYPx * WindowHeight) / View.WindowHeightPx; // View.WindowHeightPx is WindowHeight without multiplier, that's the reason why we use ViewportYPx
		}

		// The Viewport is setup here, should be overriden by 3DLayer which has its own Viewport setup, so that it's not needed
		// Coordinate system which we're using here is (-1.0 for very top left corner, 1.0 for very bottom right corner - we're using coordinates from glOrtho
		// Viewport is organised with width an height, uses screen size and is part of window
		// viewportX, viewportY and ClearColor are the part of the window where singular ScreenLayer will be drawn
		// That part is set up with GL.Viewport and GL.Scissor, but that function is called from PreRender();
		public virtual void PreRender ()
		{
			GL.Viewport (ViewportXPx, ViewportYPx, ViewportWidthPx, ViewportHeightPx); // Window coordinate for viewport, viewport width and viewport height
			// Scissor must match the viewport so the clears below only touch this layer's area.
			GL.Scissor  (ViewportXPx, ViewportYPx, ViewportWidthPx, ViewportHeightPx); // This is to limit clean only up viewport's size
			
			// This method is overriden by BackgroundLayer which setups viewport (again) clears its color
			if (BackgroundColor == Color.Transparent) {
				// Transparent layers keep the colour below and only reset depth, so they draw over
				// lower layers.
				GL.Clear (ClearBufferMask.DepthBufferBit);
			} else {
				GL.ClearColor (BackgroundColor); // Here ClearBuffer is called, it will clear the area from Viewport setup, with the color (if not transparent)
				GL.Clear (ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit); 
										//		  ^ here the Viewport setup is limiting ClearBuffer to modify part of window
			}
		}
		
		public virtual void PostRender()
		{
		}
		
		
		// Y is focused from top to bottom on the Window!
		public virtual int ToScreenLayerX (int pWindowX)
		{
			// Scales window pixels into layer units, then subtracts the viewport offset. Integer
			// division truncates.
			return ( ( (pWindowX * WindowWidth) / View.WindowWidthPx ) - ViewportX ); 
		}
		
		// Y(calc) is focused from bottom to top on the Window!
		public virtual int ToScreenLayerY (int pWindowY)
		{
			// Flips Y, because window input counts from the top and GL counts from the bottom.
			int yCalc = View.WindowHeightPx - pWindowY;
			return ( ( (yCalc * WindowHeight) / View.WindowHeightPx) - ViewportY );
		}
		
		/// <summary>
		/// Every call must be paired with PopMatrix. The new matrix is the old top multiplied by
		/// pMatrix.
		/// </summary>
		public void PushAndSetMatrix (ref Matrix4F pMatrix)
		{
			mModelViewStack.Push();
			
			Matrix4F result;
			mModelViewStack.MultTop (ref pMatrix, out result);
			GL.LoadMatrix (ref result.M11);
		}
		
		public void PopMatrix()
		{
			// Reloads the restored top so GL matches the stack again.
			mModelViewStack.Pop();
			Matrix4F top = mModelViewStack.Top;
			GL.LoadMatrix (ref top.M11);
		}
		
		public Matrix4F GetTopMatrix()
		{
			return mModelViewStack.Top;
		}
		
		public int CompareTo (ScreenLayer pScreenLayer)
		{
			// A plain subtraction can overflow for ZOrder values of extreme magnitude.
			return ZOrder - pScreenLayer.ZOrder;
		}
		
		public void Enable()
		{
			Enabled = true;
		}
		
		public void Disable()
		{
			Enabled = false;
		}
		
		public void Show()
		{
			Visible = true;
		}
		
		public void Hide()
		{
			Visible = false;
		}
	}
}
