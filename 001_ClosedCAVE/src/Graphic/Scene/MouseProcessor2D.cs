/*
 * Turns per-frame mouse samples, together with a flag saying whether the pointer is over a node,
 * into enter, leave, press, drag, release and click events for each of the three buttons.
 * ProcessMouseInput is the entry point and must be called every frame. It keeps hover state and
 * per-button down flags and press times between calls. Each event handler returns whether it
 * consumed the input, and these results are OR-ed into the value returned to the caller.
 */
using ClosedCAVE.Helper.Logging;
using OpenTK.Graphics;

namespace ClosedCAVE.Graphic.Scene
{
	/// <summary>
	/// Yes this is a very mouse implemented processor. Once we do multi
	/// touch, this class needs a deserialize
	/// </summary>
	
	public class MouseProcessor2D
	{
		
		private static readonly string TAG = Log.Tag(typeof(MouseProcessor2D));
		
		/// <summary>
		/// A release counts as a click only if it comes within [MIN_CLICK_DELTA, MAX_CLICK_DELTA)
		/// milliseconds of the press. Example: a press at 1000 ms and a release at 1150 ms gives a
		/// delta of 150, which is a click; a release at 1200 ms gives 200, which is not below 200,
		/// so there is no click.
		/// </summary>
		private const int MAX_CLICK_DELTA = 200;
		private const int MIN_CLICK_DELTA = 0;

		/// <summary>
		/// This delegate accepts a Mouse and returns boolean since in the UI stack
		/// when an event is consumed, we stop passing the event to other elements
		/// </summary>
		
		public delegate bool MouseEvent2D(ClosedCAVE.Input.MouseInputData pMouseInputData, bool pIntersects, int pScreenLayerX, int pScreenLayerY);
		
		public event MouseEvent2D MouseEntered;
		public event MouseEvent2D MouseLeft;
		public event MouseEvent2D MouseLeftPressed;
		public event MouseEvent2D MouseLeftReleased;
		public event MouseEvent2D MouseLeftClicked;
		public event MouseEvent2D MouseLeftDragged;
		public event MouseEvent2D MouseMiddlePressed;
		public event MouseEvent2D MouseMiddleReleased;
		public event MouseEvent2D MouseMiddleClicked;
		public event MouseEvent2D MouseMiddleDragged;
		public event MouseEvent2D MouseRightPressed;
		public event MouseEvent2D MouseRightReleased;
		public event MouseEvent2D MouseRightClicked;
		public event MouseEvent2D MouseRightDragged;
		
		private bool mMouseOver = false;
		private bool mMouseLeftDown = false;
		private bool mMouseMiddleDown = false;
		private bool mMouseRightDown = false;
		/// <summary>
		/// -1 means no press has been recorded yet. The rPressTime &gt; 0 test then suppresses the
		/// click, and it also suppresses it for a press stamped at exactly 0 ms.
		/// </summary>
		private long mMouseLeftPressed = -1;
		private long mMouseMiddlePressed = -1;
		private long mMouseRightPressed = -1;
		
		//yikes, probably a better way to do this
		private bool ProcessMouseButton(bool pPressed, ref bool rDown, ref long rPressTime, MouseEvent2D pPressedCallback, MouseEvent2D pDraggedCallback, MouseEvent2D pReleasedCallback, MouseEvent2D pClickedCallback, ClosedCAVE.Input.MouseInputData pMouseInputData, bool pIntersects, int pScreenLayerX, int pScreenLayerY, Click pClick)
		{
			// Runs the state machine for one button: up to down fires pressed, held with movement
			// fires dragged, and down to up fires released and possibly clicked.
			bool lResult = false;
			if(pPressed)
			{
				// Pressed fires only on the transition from up to down; frames where the button
				// stays held skip this branch.
				if(!rDown)
				{
					rDown = true;
					rPressTime = GameEngine.Instance.Time.ElapsedMillis;
					
					if (pPressedCallback != null)
					{
						lResult |= CallMouseEventDelegate(pPressedCallback, pMouseInputData, pIntersects, pScreenLayerX, pScreenLayerY);
					}
				}
				
				// Dragged fires on every held frame whose input reports movement, including the
				// frame of the press itself.
				if (pMouseInputData.Moved)
				{
					if (pDraggedCallback != null)
					{
						lResult |= CallMouseEventDelegate(pDraggedCallback, pMouseInputData, pIntersects, pScreenLayerX, pScreenLayerY);
					}
				}
			}
			else
			{
				// A release is reported only if this processor saw the button down; leaving the
				// node clears the down flags, so a release made outside the node produces no
				// event.
				if (rDown)
				{
					rDown = false;
					if (pReleasedCallback != null)
					{
						lResult |= CallMouseEventDelegate(pReleasedCallback, pMouseInputData, pIntersects, pScreenLayerX, pScreenLayerY);
					}
					
					//call the clicked method if MAX_CLICK_DELTA milliseconds has not passed since press
					if (rPressTime > 0)
					{
						long lPressTime = 0;
						// This reads the same field that rPressTime refers to, chosen by which
						// button is being processed.
						if (pClick == Click.Left)
							lPressTime = mMouseLeftPressed;
						if (pClick == Click.Middle)
							lPressTime = mMouseMiddlePressed;
						if (pClick == Click.Right)
							lPressTime = mMouseRightPressed;
							
						int lDelta = (int)(GameEngine.Instance.Time.ElapsedMillis - lPressTime);
						if(lDelta >= MIN_CLICK_DELTA && lDelta < MAX_CLICK_DELTA)
						{
							if (pClickedCallback != null)
							{
								lResult |= CallMouseEventDelegate(pClickedCallback, pMouseInputData, pIntersects, pScreenLayerX, pScreenLayerY);
							}
						}
					}
				}
			}
			return lResult;
		}
		
		/// <summary>
		/// Invokes each subscriber separately and ORs their results. Invoking the multicast
		/// delegate directly would return only the last handler's value.
		/// </summary>
		private bool CallMouseEventDelegate(MouseEvent2D pCallback, ClosedCAVE.Input.MouseInputData pMouse, bool pIntersects, int pScreenLayerX, int pScreenLayerY)
		{
			bool lResult = false;
			if (pCallback != null)
			{
				MouseEvent2D lCallback;
				foreach (var lDelegate in pCallback.GetInvocationList())
				{
					lCallback = (MouseEvent2D) lDelegate;
					lResult |= lCallback(pMouse, pIntersects, pScreenLayerX, pScreenLayerY);
				}
			}
			return lResult;
		}
		
		public bool ProcessMouseInput(ClosedCAVE.Input.MouseInputData pMouse, bool pIntersects, int pScreenLayerX, int pScreenLayerY)
		{
			bool lResult = false;
			if(pIntersects)
			{
				// On entry, the down flags are copied from the current button state, so a button
				// already held when the pointer arrives produces no pressed event. Its later
				// release still fires released, and the click test then uses whatever press time
				// is stored.
				if(!mMouseOver)
				{
					//Init down values with mouse button state: if they're true then don't send mouse pressed events...
					mMouseLeftDown = pMouse.LeftPressed;
					mMouseMiddleDown = pMouse.MiddlePressed;
					mMouseRightDown = pMouse.RightPressed;
					mMouseOver = true;
					if (MouseEntered != null)
					{
						lResult |= CallMouseEventDelegate(MouseEntered, pMouse, pIntersects, pScreenLayerX, pScreenLayerY);
					}
				}
				
				// All three buttons are processed every frame; `|=` does not short-circuit, so a
				// consumed left-button event does not skip the middle or right handlers.
				lResult |= ProcessMouseButton(pMouse.LeftPressed, ref mMouseLeftDown, ref mMouseLeftPressed, MouseLeftPressed, MouseLeftDragged, MouseLeftReleased, MouseLeftClicked, pMouse, pIntersects, pScreenLayerX, pScreenLayerY, Click.Left);
				lResult |= ProcessMouseButton(pMouse.MiddlePressed, ref mMouseMiddleDown, ref mMouseMiddlePressed, MouseMiddlePressed, MouseMiddleDragged, MouseMiddleReleased, MouseMiddleClicked, pMouse, pIntersects, pScreenLayerX, pScreenLayerY, Click.Middle);
				lResult |= ProcessMouseButton(pMouse.RightPressed, ref mMouseRightDown, ref mMouseRightPressed, MouseRightPressed, MouseRightDragged, MouseRightReleased, MouseRightClicked, pMouse, pIntersects, pScreenLayerX, pScreenLayerY, Click.Right);
			}
			else
			{
				//Mouse is not over this node
				if(mMouseOver)
				{
					// Press times are not reset here, only the down flags.
					mMouseLeftDown = false;
					mMouseMiddleDown = false;
					mMouseRightDown = false;
					mMouseOver = false;
					if (MouseLeft != null)
					{
						lResult |= CallMouseEventDelegate(MouseLeft, pMouse, pIntersects, pScreenLayerX, pScreenLayerY);
					}
				}
			}
			return lResult;
		}
	}
}
