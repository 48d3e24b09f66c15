/*
 * Keeps the current mouse state in a MouseInputData struct, fed by OpenTK mouse events, and passes
 * presses, moves and wheel changes on to each enabled scene in graphics coordinates. OnStart must
 * run first: it takes the engine window's mouse, seeds the struct from it and subscribes the
 * handlers, which OnDelete unsubscribes again. The handlers write position and button flags as
 * events arrive, while OnUpdate, called from the game loop, compares the position with its last
 * snapshot to set Moved.
 */
using System;
using System.Collections.Generic; 
using OpenTK.Input;

namespace ClosedCAVE.Scene
{
    /// <summary>
    /// Utilizes OpenTK to read and send mouse input.
    /// </summary>
    public class MouseController
    {
        /// <summary>
        /// Stays null until OnStart, so OnUpdate has nothing to work on and OnDelete has nothing to
        /// unsubscribe from before then.
        /// </summary>
        private MouseDevice mMouse;

        /// <summary>
        /// This and mLastWindowY hold the position seen by the previous OnUpdate, the baseline for
        /// Moved.
        /// </summary>
        private int mLastWindowX;

        private int mLastWindowY;

        private MouseInputData mMouseInputData;
        /// <summary>
        /// MouseInputData is a struct, so this returns a copy; later events do not change a value
        /// already read.
        /// </summary>
        public MouseInputData MouseInputData
        {
            get { return mMouseInputData; }
        }

        /// <summary>
        /// The caller's list itself is kept, so scenes it adds or removes later are reached by the
        /// next dispatch.
        /// </summary>
        private List<Scene> mScenes;

        public MouseController()
        {}

        /// <summary>
        /// Called once before the GameApplication is started.
        /// </summary>
        /// <param name="pScenes">The current list of scenes</param>
        public void OnStart(List<Scene> pScenes)
        {
            mScenes = pScenes;
            mMouse = GameEngine.Instance.Window.Mouse;
            // Seeding from the device makes the first OnUpdate report Moved false unless an event
            // moved the mouse first.
            mMouseInputData.WheelPrecise = mMouse.WheelPrecise;
            mMouseInputData.WindowX = mMouse.X;
            mMouseInputData.WindowY = mMouse.Y;
            mMouseInputData.LeftPressed = false;
            mMouseInputData.RightPressed = false;
            mMouseInputData.MiddlePressed = false;
            mLastWindowX = mMouseInputData.WindowX;
            mLastWindowY = mMouseInputData.WindowY;

            // Handlers are attached only after seeding, so no event writes into a half-filled
            // struct.
            mMouse.ButtonDown += OnButtonDownDelegate;
            mMouse.ButtonUp += OnButtonUpDelegate;
            mMouse.Move += OnMoveDelegate;
            mMouse.WheelChanged += OnWheelChangedDelegate;
        }

        /// <summary>
        /// Called once after the GameApplication has stopped.
        /// </summary>
        public void OnDelete()
        {
            mMouse.ButtonDown -= OnButtonDownDelegate;
            mMouse.ButtonUp -= OnButtonUpDelegate;
            mMouse.Move -= OnMoveDelegate;
            mMouse.WheelChanged -= OnWheelChangedDelegate;
        }

        /// <summary>
        /// May be called once per GameApplication.LoopOnce, frequency depends 
        /// on the GameApplication.
        /// </summary>
        public void OnUpdate()
        {
            // Button and wheel events also write WindowX/Y, so any of them can set Moved. Example:
            // last 100,50, a move to 104,50, then OnUpdate gives true; a second OnUpdate with no
            // events gives false. Moving away and back between two updates leaves Moved false.
            if (mLastWindowX != mMouseInputData.WindowX ||
                mLastWindowY != mMouseInputData.WindowY)
            {
                mMouseInputData.Moved = true;
            }
            else
            {
                mMouseInputData.Moved = false;
            }
            mLastWindowX = mMouseInputData.WindowX;
            mLastWindowY = mMouseInputData.WindowY;
        }


        private void OnButtonDownDelegate (object sender, MouseButtonEventArgs pEventArgs)
        {
            mMouseInputData.WindowX = pEventArgs.X;
            mMouseInputData.WindowY = pEventArgs.Y;
            // Buttons other than left, right and middle update only the position.
            switch (pEventArgs.Button)
            {
                case MouseButton.Left:
                    // The scene callback runs before the flag is set, so during it MouseInputData
                    // still shows the button as released; the release path likewise still shows it
                    // as pressed.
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
        }

        private void OnButtonUpDelegate (object sender, MouseButtonEventArgs pEventArgs)
        {
            mMouseInputData.WindowX = pEventArgs.X;
            mMouseInputData.WindowY = pEventArgs.Y;
            switch (pEventArgs.Button)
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
        }

        private void OnMoveDelegate (object pSender, MouseMoveEventArgs pEventArgs)
        {
            // The delta is old minus new, so moving right is negative. Example: WindowX 100 and
            // event X 110 give vDeltaX -10. Deltas stay in window pixels.
            int vDeltaX = mMouseInputData.WindowX - pEventArgs.X;
            mMouseInputData.WindowX = pEventArgs.X;
            int vDeltaY = mMouseInputData.WindowY - pEventArgs.Y;
            mMouseInputData.WindowY = pEventArgs.Y;
            OnMouseMoved(mMouseInputData.WindowX, mMouseInputData.WindowY, vDeltaX, vDeltaY);
        }

        private void OnWheelChangedDelegate (object pSender, MouseWheelEventArgs pEventArgs)
        {
            // The event's delta is passed on as is, while ValuePrecise is stored as the wheel's
            // overall value.
            float vWheelPreciseDelta = pEventArgs.DeltaPrecise;
            mMouseInputData.WheelPrecise = pEventArgs.ValuePrecise;
            mMouseInputData.WindowX = pEventArgs.X;
            mMouseInputData.WindowY = pEventArgs.Y;
            OnMouseWheelChanged(mMouseInputData.WindowX, mMouseInputData.WindowY, mMouseInputData.WheelPrecise, vWheelPreciseDelta);
        }

        /// <summary>
        /// Scales a window pixel proportionally into graphics space. Example: window width 800,
        /// graphics width 1600, X 200 gives 200 / 800 * 1600 = 400. Float arithmetic keeps
        /// fractions rather than truncating.
        /// </summary>
        private float ToGraphicsX (int pWindowX)
        {
            return (float)pWindowX 
                / (float)GameEngine.Instance.Settings.WindowWidth 
                * (float)GameEngine.Instance.Settings.GraphicsWidth;
        }

        private float ToGraphicsY (int pWindowY)
        {
            return (float)pWindowY 
                / (float)GameEngine.Instance.Settings.WindowHeight 
                *  (float)GameEngine.Instance.Settings.GraphicsHeight;
        }

        #region event functions

        protected virtual void OnMouseLeftPressed (int pWindowX, int pWindowY)
        {
            // Scenes are visited in list order and Enabled is read at dispatch time, so a scene
            // disabled now gets nothing.
            foreach (Scene vScene in mScenes)
            {
                if (vScene.Enabled)
                    vScene.OnMouseLeftPressed(ToGraphicsX(pWindowX), ToGraphicsY(pWindowY));
            }
        }

        /// <summary>
        /// Left, right and middle releases and the middle press forward nothing here; subclasses
        /// can override these hooks.
        /// </summary>
        protected virtual void OnMouseLeftReleased (int pWindowX, int pWindowY)
        { }

        protected virtual void OnMouseRightPressed (int pWindowX, int pWindowY)
        {
            foreach (Scene vScene in mScenes)
            {
                if (vScene.Enabled)
                    vScene.OnMouseRightPressed(ToGraphicsX(pWindowX), ToGraphicsY(pWindowY));
            }
        }

        protected virtual void OnMouseRightReleased (int pWindowX, int pWindowY)
        { }

        protected virtual void OnMouseMiddlePressed (int pWindowX, int pWindowY)
        { }

        protected virtual void OnMouseMiddleReleased (int pWindowX, int pWindowY)
        { }

        protected virtual void OnMouseMoved (int pWindowX, int pWindowY, 
                                             int pDeltaX, int pDeltaY)
        {
            // The position is scaled to graphics space but the deltas are passed through in window
            // pixels.
            foreach (Scene vScene in mScenes)
            {
                if (vScene.Enabled)
                    vScene.OnMouseMoved(ToGraphicsX(pWindowX), ToGraphicsY(pWindowY), pDeltaX, pDeltaY);
            }
        
        }

        protected virtual void OnMouseWheelChanged (int pWindowX, int pWindowY,
                                                    float pWheelPrecise, float pWheelPreciseDelta)
        {
            foreach (Scene vScene in mScenes)
            {
                if (vScene.Enabled)
                    vScene.OnMouseWheelChanged(ToGraphicsX(pWindowX), ToGraphicsY(pWindowY),
                                               pWheelPrecise, pWheelPreciseDelta);
            }
        }
        #endregion
    }

    /// <summary>
    /// A simple struct containing the 3 mouse-buttons and the
    /// mouse-position.
    /// </summary>
    public struct MouseInputData
    {
        /// <summary>
        /// The current mouse window coordinate x
        /// </summary>
        public int WindowX;
        /// <summary>
        /// The current mouse window coordinate y
        /// </summary>
        public int WindowY;
        /// <summary>
        /// The left-mouse-button's pressed state
        /// </summary>
        public bool LeftPressed;
        /// <summary>
        /// The middle-mouse-button's pressed state
        /// </summary>
        public bool MiddlePressed;
        /// <summary>
        /// The right-mouse-button's pressed state
        /// </summary>
        public bool RightPressed;
        /// <summary>
        /// True if the mouse has been moved since the last call
        /// to OnUpdate
        /// </summary>
        public bool Moved;
        /// <summary>
        /// Mouse-wheel value
        /// </summary>
        public float WheelPrecise;

        public override string ToString ()
        {
            // Doubled braces print literal braces; the wheel value is shown with two decimals.
            return String.Format("MouseInputData {{ {0}, {1}; left: {2}; middle: {3}; right: {4}; moved: {5}; wheel: {6:F2} }}",
                                 WindowX, WindowY, LeftPressed, MiddlePressed, RightPressed, Moved, WheelPrecise);
        }
    }
}
