using ClosedCAVE.Events;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Views;
using OpenTK.Input;

namespace ClosedCAVE.Input
{
	/// <summary>
	/// Keeps a pressed flag for each key code and turns key presses into engine events.
	/// </summary>
	public abstract class KeyboardController : InputController
	{
		private static readonly string TAG = Log.Tag(typeof(KeyboardController));
		
		private KeyboardDevice mKeyboard;
		private bool[] mKeyStates;
		
		public KeyboardController(HumanView pHumanView) : base(pHumanView)
		{
			// Indexed by the numeric key code, so every code that can arrive must be below 131.
			mKeyStates = new bool[(int) KeyCode.LastKey];
		}
		
		#region Interface
		public override void OnStart()
		{
			base.OnStart();
			
			mKeyboard = GameEngine.Instance.Window.Keyboard;
			mKeyboard.KeyDown += OnKeyDownDelegate;
			mKeyboard.KeyUp += OnKeyUpDelegate;
		}
		public override void OnDelete()
		{
			// Uses the keyboard taken in OnStart, so OnDelete must not run before OnStart.
			mKeyboard.KeyDown -= OnKeyDownDelegate;
			mKeyboard.KeyUp -= OnKeyUpDelegate;
			
			// Remove all pressed keys.
			System.Array.Clear(mKeyStates, 0, mKeyStates.Length);
			Reset();
		}
		
		protected bool IsPressed(KeyCode pKeyCode)
		{
			return mKeyStates[(int) pKeyCode];
		}
		
		private void OnKeyDownDelegate(object sender, KeyboardKeyEventArgs e)
		{
			// Key codes are a direct numeric cast of the OpenTK key, so both enums must keep the
			// same values.
			KeyCode keyCode = TranslateToKeyCode(e.Key);
			mKeyStates[(int) keyCode] = true;
			OnKeyPressed(keyCode);
		}
		
		protected virtual void OnKeyPressed(KeyCode pKeyCode)
		{
			// Fire an event if it is an arrow key.
			if(pKeyCode == KeyCode.Left
			   || pKeyCode == KeyCode.Right
			   || pKeyCode == KeyCode.Up
			   || pKeyCode == KeyCode.Down)
			{
				GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_PRESSED.EventType, pKeyCode);
			}
			// Fire an event if the Enter key has been pressed.
			if(pKeyCode == KeyCode.Enter
			   || pKeyCode == KeyCode.KeypadEnter)
			{
				GameEngine.EventManager.QueueEvent(InputEvents.ENTER_KEY_PRESSED.EventType, pKeyCode);
			}
			// Fire an event if a key pressed is a typewriter key.
			if(pKeyCode >= KeyCode.A && pKeyCode <= KeyCode.Number9
			   || pKeyCode == KeyCode.Period || pKeyCode == KeyCode.Minus
			   || pKeyCode == KeyCode.Comma
			   || pKeyCode == KeyCode.Back || pKeyCode >= KeyCode.Keypad0 && pKeyCode <= KeyCode.Keypad9)
			{
				GameEngine.EventManager.QueueEvent(InputEvents.TYPEWRITER_KEY_PRESSED.EventType, pKeyCode);
			}
			
			// Fire an event if the space bar has been pressed.
			if(pKeyCode == KeyCode.Space)
			{
				GameEngine.EventManager.QueueEvent(InputEvents.SPACE_PRESSED.EventType, null);
			}
			
			// Fire an event if the tab key has been pressed.
			if(pKeyCode == KeyCode.Tab)
			{
				GameEngine.EventManager.QueueEvent(InputEvents.TAB_PRESSED.EventType, null);
			}
		}
		
		private void OnKeyUpDelegate(object sender, KeyboardKeyEventArgs e)
		{
			KeyCode keyCode = TranslateToKeyCode(e.Key);
			mKeyStates[(int) keyCode] = false;
			OnKeyReleased(keyCode);
		}
		
		protected virtual void OnKeyReleased(KeyCode pKeyCode)
		{
			
		}
		
		private KeyCode TranslateToKeyCode(Key pKey)
		{
			return (KeyCode) pKey;
		}
		#endregion		
	}
}
