/*
 * Turns typewriter key events into an editable string, drawn under an info text with a blinking
 * underscore as cursor. Enable and Disable add and remove the key listener, so typing reaches the
 * field only while it is enabled, and only a focused field changes its value. Each key goes
 * through ToSign, which maps it to a lowercase letter, a digit or one of three punctuation signs,
 * depending on the allow flags. OnUpdate flips the cursor state every 500 ms of gathered time, and
 * Render draws the current value and cursor state.
 */
using System.Drawing;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Events;
using ClosedCAVE.Input;
namespace ClosedCAVE.Graphic.UI {
    /// <summary>
    /// Class for an editable textfield.
    /// Implements the standard behaviour.
    /// Subclass for your purposes!
    /// </summary>
    public class UITextField : UIMenuEntry {
        #region fields
        /// <summary>
        /// The text typed so far. It starts empty and grows or shrinks by one character per key.
        /// </summary>
        protected string value;

        /// <summary>
        /// Cursor blink state and the milliseconds gathered towards the next flip. The underscore
        /// is shown while the state is false.
        /// </summary>
        protected bool toggleCursor;
        protected int toggleTimer;

        /// <summary>
        /// Choose which groups of keys ToSign turns into characters. All three are on by default.
        /// </summary>
        protected bool mAllowLetters;
        protected bool mAllowNumbers;
        protected bool mAllowSigns;

        protected string mInfoText;
        #endregion

        #region methods
        /// <summary>
        /// The menu entry name is left empty, since Render draws the info text and the value
        /// instead.
        /// </summary>
        public UITextField(string pInfoText, int pMenuLevel, int pNextMenuLevel,bool pAllowLetters = true, bool pAllowNumbers = true, bool pAllowSigns = true) : base("",pMenuLevel, pNextMenuLevel) {
            value= "";
            toggleCursor = true;
            toggleTimer = 0;
            mAllowLetters = pAllowLetters;
            mAllowNumbers = pAllowNumbers;
            mAllowSigns = pAllowSigns;
            mInfoText = pInfoText;
        }
        public override void Enable()
        {
            base.Enable();
            RegisterEventListener();
        }
        public override void Disable()
        {
            base.Disable();
            RemoveEventListener();
        }
        /// <summary>
        /// Registers OnPressingKey itself, so RemoveEventListener can remove the same handler
        /// later.
        /// </summary>
        private void RegisterEventListener()
        {
            GameEngine.EventManager.RegisterEventListener(InputEvents.TYPEWRITER_KEY_PRESSED.EventType, OnPressingKey);
        }
        private void RemoveEventListener()
        {
            GameEngine.EventManager.RemoveEventListener(InputEvents.TYPEWRITER_KEY_PRESSED.EventType, OnPressingKey);
        }

        /// <summary>
        /// Each enabled field registers its own listener, so focus decides which field takes the
        /// key.
        /// </summary>
        private void OnPressingKey(int pEventType, System.Object pEventData)
        {
            if (!IsFocused)
                return;

            // Backspace drops the last character and does nothing on an empty value. It never
            // reaches ToSign.
            if ((KeyCode)pEventData == KeyCode.Back) 
            {
                if (value.Length==0)
                    return;
                else
                {
                    value = value.Substring(0, value.Length - 1);
                    return;
                }

            }

            char sign = ToSign((KeyCode)pEventData);
            // A zero character means the key has no mapping under the allow flags, so the value
            // stays as it is.
            if (sign == 0) 
                return;
            value+= sign;
        }
        
        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {

            this.toggleTimer+=pTimeDeltaMs;
            // A loop rather than a single check keeps the blink rate right after a long frame.
            // From 0, a 1200 ms delta flips twice and leaves 200 ms. Exactly 500 ms does not flip
            // yet, because the test is strictly greater.
            while (this.toggleTimer > 500) {
                this.toggleTimer-=500;
                this.toggleCursor = !this.toggleCursor;
            }
        }

        protected char ToSign(KeyCode k) {
            char sign = '\0'; //stays zero if the key cannot be turned into a sign.

            // Letters map to lowercase only.
            if (this.mAllowLetters) {
                switch (k) {
                    case KeyCode.A:
                        sign = 'a';
                        break;
                    case KeyCode.B:
                        sign = 'b';
                        break;
                    case KeyCode.C:
                        sign = 'c';
                        break;
                    case KeyCode.D:
                        sign = 'd';
                        break;
                    case KeyCode.E:
                        sign = 'e';
                        break;
                    case KeyCode.F:
                        sign = 'f';
                        break;
                    case KeyCode.G:
                        sign = 'g';
                        break;
                    case KeyCode.H:
                        sign = 'h';
                        break;
                    case KeyCode.I:
                        sign = 'i';
                        break;
                    case KeyCode.J:
                        sign = 'j';
                        break;
                    case KeyCode.K:
                        sign = 'k';
                        break;
                    case KeyCode.L:
                        sign = 'l';
                        break;
                    case KeyCode.M:
                        sign = 'm';
                        break;
                    case KeyCode.N:
                        sign = 'n';
                        break;
                    case KeyCode.O:
                        sign = 'o';
                        break;
                    case KeyCode.P:
                        sign = 'p';
                        break;
                    case KeyCode.Q:
                        sign = 'q';
                        break;
                    case KeyCode.R:
                        sign = 'r';
                        break;
                    case KeyCode.S:
                        sign = 's';
                        break;
                    case KeyCode.T:
                        sign = 't';
                        break;
                    case KeyCode.U:
                        sign = 'u';
                        break;
                    case KeyCode.V:
                        sign = 'v';
                        break;
                    case KeyCode.W:
                        sign = 'w';
                        break;
                    case KeyCode.X:
                        sign = 'x';
                        break;
                    case KeyCode.Y:
                        sign = 'y';
                        break;
                    case KeyCode.Z:
                        sign = 'z';
                        break;
                }
            }
            //not else, because numbers and signs may be allowed as well
            if (this.mAllowNumbers) {
                // Keypad and top-row digit keys give the same digit.
                switch (k) {
                    case KeyCode.Keypad0:
                    case KeyCode.Number0:
                        sign = '0';
                        break;
                    case KeyCode.Keypad1:
                    case KeyCode.Number1:
                        sign = '1';
                        break;
                    case KeyCode.Keypad2:
                    case KeyCode.Number2:
                        sign = '2';
                        break;
                    case KeyCode.Keypad3:
                    case KeyCode.Number3:
                        sign = '3';
                        break;
                    case KeyCode.Keypad4:
                    case KeyCode.Number4:
                        sign = '4';
                        break;
                    case KeyCode.Keypad5:
                    case KeyCode.Number5:
                        sign = '5';
                        break;
                    case KeyCode.Keypad6:
                    case KeyCode.Number6:
                        sign = '6';
                        break;
                    case KeyCode.Keypad7:
                    case KeyCode.Number7:
                        sign = '7';
                        break;
                    case KeyCode.Keypad8:
                    case KeyCode.Number8:
                        sign = '8';
                        break;
                    case KeyCode.Keypad9:
                    case KeyCode.Number9:
                        sign = '9';
                        break;
                }
            }
            //not else, because signs may be allowed as well
            if (this.mAllowSigns) {
                // The three switches cover separate keys, so at most one of them sets the result
                // even when all flags are on.
                switch (k) {
                    case KeyCode.Period:
                        sign = '.';
                        break;
                    case KeyCode.Comma:
                        sign = ',';
                        break;
                    case KeyCode.Minus:
                        sign = '-';
                        break;
                }
            }
            return sign;
        }

        /// <summary>
        /// Readable from outside but settable only by subclasses; typing writes the field directly.
        /// </summary>
        public string Value {
            get {
                return value;
            }
            protected set {
                this.value = value;
            }
        }

        public override void Render(UILayer pUILayer)
        {
            this.mFont.SetColor(System.Drawing.Color.GreenYellow);
            // The info text is drawn 60 units above the value line, both at the field's position in
            // the menu, to which the menu's PreRender has already moved the model-view.
            GameEngine.Writer.Write(mInfoText, mFont, mPosition.X, 60 + mPosition.Y);
            // toggleCursor starts true, so after construction the underscore first shows once 500
            // ms have passed in OnUpdate. An unfocused field draws its value without it.
            if (IsFocused)
                GameEngine.Writer.Write(value + (toggleCursor ? "" : "_"), mFont, mPosition.X, mPosition.Y);
            else
                GameEngine.Writer.Write(value, mFont, mPosition.X, mPosition.Y);
        }
        #endregion
    }
}
