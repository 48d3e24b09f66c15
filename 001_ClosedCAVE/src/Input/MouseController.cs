using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Views;
using OpenTK.Input;

namespace ClosedCAVE.Input
{
	/// <summary>
	/// Snapshot of mouse state that actors can read at any time; being a struct, readers get a
	/// copy.
	/// </summary>
	public struct MouseInputData
	{
		public int WindowX;
		public int WindowY;
		public bool LeftPressed;
		public bool MiddlePressed;
		public bool RightPressed;
		public bool Moved;
		public float WheelPrecise;

		public override string ToString()
		{
			return $"MouseInputData {{ {WindowX}, {WindowY}; left: {LeftPressed}; middle: {MiddlePressed}; right: {RightPressed}; moved: {Moved}; wheel: {WheelPrecise:F2} }}";
		}
	}
	
	/// <summary>
	/// Tracks button, position and wheel state from OpenTK mouse events and notifies subclasses
	/// through the virtual hooks.
	/// </summary>
	public abstract class MouseController : InputController
	{
		private MouseDevice mMouse;
		private int mLastWindowX;
		private int mLastWindowY;
		private MouseInputData mMouseInputData;
		public MouseInputData MouseInputData => this.mMouseInputData;
		
		public MouseController(HumanView pHumanView) : base(pHumanView)
		{
			
		}
		
		#region Interface
		public override void OnStart()
		{
			base.OnStart();
			
			// Get the mouse device
			mMouse = GameEngine.Instance.Window.Mouse;
			
			// Copy the mouse's data to input data that actors can read at any time.
			mMouseInputData.WheelPrecise = mMouse.WheelPrecise;
			mMouseInputData.WindowX = mMouse.X;
			mMouseInputData.WindowY = mMouse.Y;
			
			// Initialize the button states to released.
			mMouseInputData.LeftPressed = false;
			mMouseInputData.RightPressed = false;
			mMouseInputData.MiddlePressed = false;
			
			// Remember the current mouse position for the next update in order to detect whether the mouse has moved.
			mLastWindowX = mMouseInputData.WindowX;
			mLastWindowY = mMouseInputData.WindowY;
			
			// Add event handlers
			mMouse.ButtonDown += OnButtonDownDelegate;
			mMouse.ButtonUp += OnButtonUpDelegate;
			mMouse.Move += OnMoveDelegate;
			mMouse.WheelChanged += OnWheelChangedDelegate;
		}
		public override void OnDelete()
		{
			mMouse.ButtonDown -= OnButtonDownDelegate;
			mMouse.ButtonUp -= OnButtonUpDelegate;
			mMouse.Move -= OnMoveDelegate;
			mMouse.WheelChanged -= OnWheelChangedDelegate;
			Reset();
		}
		
		/// <summary>
		/// Moved compares against the position seen at the previous update, so it is true for
		/// exactly one update after any movement, however many move events came in between. Each
		/// update hands the snapshot to the view's layers, as does each button event, so a press and
		/// release between two updates still reach them.
		/// </summary>
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// Detemine whether the mouse has moved since we asked for it last.
			if(mLastWindowX != mMouseInputData.WindowX || mLastWindowY != mMouseInputData.WindowY)
			{
				mMouseInputData.Moved = true;
			}
			else
			{
				mMouseInputData.Moved = false;
			}
			mLastWindowX = mMouseInputData.WindowX;
			mLastWindowY = mMouseInputData.WindowY;
			ProcessMouseInput();
		}
		
		/// <summary>
		/// The UI layer on top gets the input first, the scene layer when no UI element took it.
		/// </summary>
		private void ProcessMouseInput()
		{
			if (HumanView.UI.ProcessMouseInput(mMouseInputData) == null)
			{
				HumanView.Scene.ProcessMouseInput(mMouseInputData);
			}
		}
		
		private void OnButtonDownDelegate(object sender, MouseButtonEventArgs pEventArgs)
		{
			// Button events also carry a position, which is stored so the snapshot stays current
			// even without a move event.
			mMouseInputData.WindowX = pEventArgs.X;
			mMouseInputData.WindowY = pEventArgs.Y;
			switch(pEventArgs.Button)
			{
				case MouseButton.Left: 
					// The hook runs before the flag is set, so during OnMouseLeftPressed the
					// snapshot still shows the button as released; the release hooks likewise
					// still see it pressed.
					OnMouseLeftPressed(pEventArgs.X, pEventArgs.Y);
					mMouseInputData.LeftPressed = true;
					break;
				case MouseButton.Right:
					OnMouseRightPressed(pEventArgs.X, pEventArgs.Y);
					mMouseInputData.RightPressed = true;
					break;
				case MouseButton.Middle:
					OnMouseMiddlePressed(pEventArgs.X, pEventArgs.Y);
					mMouseInputData.MiddlePressed = true;
					break;
			}
			ProcessMouseInput();
		}
		
		private void OnButtonUpDelegate(object sender, MouseButtonEventArgs pEventArgs)
		{
			mMouseInputData.WindowX = pEventArgs.X;
			mMouseInputData.WindowY = pEventArgs.Y;
			switch(pEventArgs.Button)
			{
				case MouseButton.Left: 
					OnMouseLeftReleased(pEventArgs.X, pEventArgs.Y);
					mMouseInputData.LeftPressed = false;
					break;
				case MouseButton.Right:
					OnMouseRightReleased(pEventArgs.X, pEventArgs.Y);
					mMouseInputData.RightPressed = false;
					break;
				case MouseButton.Middle:
					OnMouseMiddleReleased(pEventArgs.X, pEventArgs.Y);
					mMouseInputData.MiddlePressed = false;
					break;
			}
			ProcessMouseInput();
		}
		
		private void OnMoveDelegate(object pSender, MouseMoveEventArgs pEventArgs)
		{
			// Delta is old minus new: moving from x 100 to x 110 gives -10, the opposite sign of
			// the movement.
			int deltaWindowX = mMouseInputData.WindowX - pEventArgs.X;
			mMouseInputData.WindowX = pEventArgs.X;
			int deltaWindowY = mMouseInputData.WindowY - pEventArgs.Y;
			mMouseInputData.WindowY = pEventArgs.Y;
			
			OnMouseMoved(mMouseInputData.WindowX, mMouseInputData.WindowY,
			             deltaWindowX, deltaWindowY);
			
		}
		
		private void OnWheelChangedDelegate(object pSender, MouseWheelEventArgs pEventArgs)
		{
			float deltaWheelPrecise = pEventArgs.DeltaPrecise;
			// Stores the absolute wheel value, while the hook also gets the change since the last
			// wheel event.
			mMouseInputData.WheelPrecise = pEventArgs.ValuePrecise;
			mMouseInputData.WindowX = pEventArgs.X;
			mMouseInputData.WindowY = pEventArgs.Y;
			
			OnMouseWheelChanged(mMouseInputData.WindowX, mMouseInputData.WindowY,
			                    mMouseInputData.WheelPrecise, deltaWheelPrecise);
		}
		
		protected virtual void OnMouseLeftPressed(int pWindowX, int pWindowY)
		{
			
		}
		
		protected virtual void OnMouseLeftReleased(int pWindowX, int pWindowY)
		{
			
		}
		
		protected virtual void OnMouseRightPressed(int pWindowX, int pWindowY)
		{
			
		}
		
		protected virtual void OnMouseRightReleased(int pWindowX, int pWindowY)
		{
			
		}
		
		protected virtual void OnMouseMiddlePressed(int pWindowX, int pWindowY)
		{
			
		}
		
		protected virtual void OnMouseMiddleReleased(int pWindowX, int pWindowY)
		{
			
		}
		
		protected virtual void OnMouseMoved(int pWindowX, int pWindowY, int pDeltaX, int pDeltaY)
		{
			
		}
		
		protected virtual void OnMouseWheelChanged(int pWindowX, int pWindowY, float pWheelPrecise, float pWheelPreciseDelta)
		{
			
		}
		
		#endregion
	}
}
