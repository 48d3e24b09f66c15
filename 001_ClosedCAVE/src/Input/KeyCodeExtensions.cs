/*
 * Sorts keyboard codes into broad categories with one switch, so callers can write keyCode.Group()
 * to learn whether a key is a letter, function key, cursor key and so on. C# rejects case labels
 * with equal values, so each listed code belongs to exactly one group.
 */
using ClosedCAVE.Events;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Views;
using OpenTK.Input;

namespace ClosedCAVE.Input
{
	public static class KeyCodeExtensions
	{
		/// <summary>
		/// The same digit lands in different groups depending on where it is pressed:
		/// KeyCode.Number5.Group() gives Typewriter, while KeyCode.Keypad5.Group() gives Keypad.
		/// Likewise, KeyCode.KeypadEnter.Group() gives Enter rather than Keypad, because its case
		/// sits in the Enter group.
		/// </summary>
		public static KeyGroup Group(this KeyCode pKeyCode)
		{
			switch(pKeyCode)
			{
				// Application key group.
				case KeyCode.Menu:
					return KeyGroup.Application;
				
				// System key group.
				case KeyCode.LWin: case KeyCode.RWin:
					return KeyGroup.System;
				
				// Enter key group.
				case KeyCode.Enter: case KeyCode.KeypadEnter:
					return KeyGroup.Enter;
				
				// Function key group.
				case KeyCode.F1: case KeyCode.F2: case KeyCode.F3: case KeyCode.F4:
				case KeyCode.F5: case KeyCode.F6: case KeyCode.F7: case KeyCode.F8:
				case KeyCode.F9: case KeyCode.F10: case KeyCode.F11: case KeyCode.F12:
				case KeyCode.F13: case KeyCode.F14: case KeyCode.F15: case KeyCode.F16:
				case KeyCode.F17: case KeyCode.F18: case KeyCode.F19: case KeyCode.F20:
				case KeyCode.F21: case KeyCode.F22: case KeyCode.F23: case KeyCode.F24:
				case KeyCode.F25: case KeyCode.F26: case KeyCode.F27: case KeyCode.F28:
				case KeyCode.F29: case KeyCode.F30: case KeyCode.F31: case KeyCode.F32:
				case KeyCode.F33: case KeyCode.F34: case KeyCode.F35:
					return KeyGroup.Function;
				
				// Cursor key group.
				case KeyCode.Up: case KeyCode.Down: case KeyCode.Left: case KeyCode.Right:
					return KeyGroup.Cursor;
				
				// Separato numpad key group.
				case KeyCode.Keypad0: case KeyCode.Keypad1: case KeyCode.Keypad2:
				case KeyCode.Keypad3: case KeyCode.Keypad4: case KeyCode.Keypad5:
				case KeyCode.Keypad6: case KeyCode.Keypad7: case KeyCode.Keypad8:
				case KeyCode.Keypad9: case KeyCode.KeypadDivide: case KeyCode.KeypadMultiply:
				case KeyCode.KeypadMinus: case KeyCode.KeypadAdd: case KeyCode.KeypadDecimal:
					return KeyGroup.Keypad;
				
				// Typewriter key group.
				case KeyCode.LShift: case KeyCode.RShift: case KeyCode.LControl: case KeyCode.RControl:
				// The modifier keys (Shift, Control and Alt on both sides), along with Space, Tab,
				// Back and CapsLock, count as Typewriter keys here, the same as the letters and
				// digits.
				case KeyCode.LAlt: case KeyCode.RAlt: case KeyCode.Space: case KeyCode.Tab:
				case KeyCode.Back: case KeyCode.CapsLock:
				case KeyCode.A: case KeyCode.B: case KeyCode.C: case KeyCode.D: case KeyCode.E:
				case KeyCode.F: case KeyCode.G: case KeyCode.H: case KeyCode.I: case KeyCode.J:
				case KeyCode.K: case KeyCode.L: case KeyCode.M: case KeyCode.N: case KeyCode.O:
				case KeyCode.P: case KeyCode.Q: case KeyCode.R: case KeyCode.S: case KeyCode.T:
				case KeyCode.U: case KeyCode.V: case KeyCode.W: case KeyCode.X: case KeyCode.Y:
				case KeyCode.Z: case KeyCode.Number0: case KeyCode.Number1: case KeyCode.Number2:
				case KeyCode.Number3: case KeyCode.Number4: case KeyCode.Number5: case KeyCode.Number6:
				case KeyCode.Number7: case KeyCode.Number8: case KeyCode.Number9: 
				case KeyCode.Tilde: case KeyCode.Minus: case KeyCode.Plus:
				case KeyCode.LBracket: case KeyCode.BracketRight: case KeyCode.Semicolon:
				case KeyCode.Quote: case KeyCode.Comma: case KeyCode.Period: case KeyCode.Slash:
				case KeyCode.BackSlash:
					return KeyGroup.Typewriter;
				
				// Other key group.
				case KeyCode.Escape: case KeyCode.Insert: case KeyCode.Delete: case KeyCode.PageUp:
				case KeyCode.PageDown: case KeyCode.Home: case KeyCode.End: case KeyCode.ScrollLock:
				case KeyCode.PrintScreen: case KeyCode.Pause: case KeyCode.NumLock: 
				case KeyCode.Clear: case KeyCode.Sleep: case KeyCode.LastKey:
					return KeyGroup.Other;
			}
			// Any code with no case above ends up here, including an integer cast to KeyCode that
			// names no enum member.
			return KeyGroup.Unknown;
		}
	}
}
