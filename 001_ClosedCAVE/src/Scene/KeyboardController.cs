/*
 * Tracks which keys are held and turns OpenTK keyboard events into queued engine input events.
 * OnInit hooks the window keyboard's KeyDown and KeyUp and OnDelete unhooks them, so OnInit has to
 * run first. Each press sets its flag before OnKeyPressed runs, so an override calling IsPressed
 * there already sees the key as held.
 */
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Input;
using OpenTK.Input;

namespace ClosedCAVE.Scene
{
    public class KeyboardController
    {
        private KeyboardDevice mKeyboard;
        private bool[] mKeyStates;

        private static readonly string TAG = Log.Tag(typeof(KeyboardController));

        public KeyboardController()
        {
            // One flag per key code below LastKey, indexed by the key code's integer value.
            mKeyStates = new bool[(int) KeyCode.LastKey];
        }

        public void OnInit()
        {
            mKeyboard = GameEngine.Instance.Window.Keyboard;
            mKeyboard.KeyDown += OnKeyDownDelegate;
            mKeyboard.KeyUp += OnKeyUpDelegate;
        }

        public void OnDelete()
        {
            mKeyboard.KeyDown -= OnKeyDownDelegate;
            mKeyboard.KeyUp -= OnKeyUpDelegate;
        }

        protected bool IsPressed(KeyCode pKeyCode)
        {
            // Reads the flag the key handlers keep; it stays false until a KeyDown for that key
            // arrives.
            return mKeyStates[(int) pKeyCode];
        }

        private void OnKeyDownDelegate(object sender, KeyboardKeyEventArgs e)
        {
            KeyCode keyCode = TranslateToKeyCode(e.Key);
            mKeyStates[(int) keyCode] = true;

            OnKeyPressed(keyCode);
        }

        protected virtual void OnKeyPressed(KeyCode pKeyCode)
        {
            // Send Arrow Key Events
            if (pKeyCode == KeyCode.Left
                || pKeyCode == KeyCode.Right
                || pKeyCode == KeyCode.Up
                || pKeyCode == KeyCode.Down)
            {
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_PRESSED.EventType, pKeyCode);
            }

            // Send Enter Key Event
            if (pKeyCode == KeyCode.Enter || pKeyCode == KeyCode.KeypadEnter)
            {
                GameEngine.EventManager.QueueEvent(InputEvents.ENTER_KEY_PRESSED.EventType, pKeyCode);
            }

            // Send TypeWriter Key
            if (pKeyCode >= KeyCode.A && pKeyCode <= KeyCode.Z
                || pKeyCode >= KeyCode.Number0 && pKeyCode <= KeyCode.Number9
                || pKeyCode == KeyCode.Period
                || pKeyCode == KeyCode.Minus
                || pKeyCode == KeyCode.Comma
                || pKeyCode == KeyCode.Back
                || pKeyCode >= KeyCode.Keypad0 && pKeyCode <= KeyCode.Keypad9)
            {
                // Each && pair binds before the ||, so each range check stands alone; the ranges
                // depend on letters, digits and keypad digits being contiguous in KeyCode.
                GameEngine.EventManager.QueueEvent(InputEvents.TYPEWRITER_KEY_PRESSED.EventType, pKeyCode);
            }

            if (pKeyCode == KeyCode.Space)
            {
                // Space and Tab carry no data, while the other events pass the key code so one
                // event type can cover several keys.
                GameEngine.EventManager.QueueEvent(InputEvents.SPACE_PRESSED.EventType, null);
            }

            if (pKeyCode == KeyCode.Tab) 
            {
                GameEngine.EventManager.QueueEvent(InputEvents.TAB_PRESSED.EventType, null);
            }

            // Send ESC Key event
            if (pKeyCode == KeyCode.Escape)
            {
                GameEngine.EventManager.QueueEvent(InputEvents.ESCAPE_KEY_PRESSED.EventType, pKeyCode);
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
            // Send Arrow Key Events
            if (pKeyCode == KeyCode.Left
                || pKeyCode == KeyCode.Right
                || pKeyCode == KeyCode.Up
                || pKeyCode == KeyCode.Down)
            {
                // Only arrow keys report a release; every other release just clears its flag.
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_RELEASED.EventType, pKeyCode);
            }
        }

        private KeyCode TranslateToKeyCode(Key pKey)
        {
            // A plain cast, so KeyCode must use the same numeric values as OpenTK's Key.
            return (KeyCode) pKey;
        }
    }
}
