/*
 * Base class for UI widgets. It tracks position, size and visibility, runs a staged lifecycle, and
 * turns per-frame mouse state into hover, click and drag events. Elements pass through OnCreate
 * (game logic), OnAdd (layer and container), OnInit and OnPostInit in that order. Each stage
 * throws InvalidOperationException when an earlier one was skipped, and OnPostInit finally marks
 * the element initialized, enabled and visible. Global position and depth are summed up the
 * container chain, and PreRender/PostRender bracket drawing with a pushed translation matrix.
 * ProcessMouseInput keeps per-button down flags and press timestamps between frames and reads the
 * engine clock to tell clicks and double clicks apart.
 */
using System;
using System.Drawing;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.UI
{
    public abstract class UIElement : IUpdatable, IRenderable
    {
        /// <summary>
        /// Handlers receive the element, the pointer position relative to it, and the pointer
        /// position on the screen layer.
        /// </summary>
        public delegate void UIMouseEvent(UIElement pElement, int pRelativeX, int pRelativeY, int pScreenLayerX, int pScreenLayerY);

        /// <summary>
        /// Set by OnAdd; a null value here is how OnInit, OnPostInit, Enable and Show detect that
        /// OnAdd was skipped.
        /// </summary>
        public UILayer Layer
        {
            get
            {
                return mLayer;
            }
            protected set
            {
                mLayer = value;
            }
        }

        public UIContainer Container
        {
            get
            {
                return mContainer;
            }
            protected set
            {
                mContainer = value;
            }
        }

        /// <summary>
        /// Set by OnCreate; null means OnCreate has not run, which every lifecycle stage and
        /// Enable/Show reject.
        /// </summary>
        public IGameLogic GameLogic
        {
            get
            {
                return mGameLogic;
            }
            protected set
            {
                mGameLogic = value;
            }
        }

        public int X
        {
            get
            {
                return mX;
            }
            set
            {
                mX = value;
            }
        }

        public int Y
        {
            get
            {
                return mY;
            }
            set
            {
                mY = value;
            }
        }

        public int Width
        {
            get
            {
                return mWidth;
            }
            set
            {
                mWidth = value;
            }
        }

        public int Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                mHeight = value;
            }
        }

        /// <summary>
        /// Stays false until OnPostInit calls Enable; ProcessMouseInput ignores all input while it
        /// is false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            protected set
            {
                mEnabled = value;
            }
        }

        public bool Visible
        {
            get
            {
                return mVisible;
            }
            protected set
            {
                mVisible = value;
            }
        }

        /// <summary>
        /// Becomes true only in OnPostInit; Enable and Show refuse to run before that.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return mInitialized;
            }
            private set
            {
                mInitialized = value;
            }
        }

        /// <summary>
        /// Off by default; it must be set for ProcessMouseInput to raise any event.
        /// </summary>
        public bool MouseListener
        {
            get;
            set;
        }

        public Color Color { get; set; }

        public abstract void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs);
        public abstract void Render(UILayer pUILayer);


        private UILayer mLayer;
        private UIContainer mContainer;
        private IGameLogic mGameLogic;

        private int mX;
        private int mY;
        private int mWidth;
        private int mHeight;

        private bool mEnabled;
        private bool mVisible;
        private bool mInitialized;

        /// <summary>
        /// Records that OnInit ran, since no public flag exists for that stage; OnPostInit, Enable
        /// and Show check it.
        /// </summary>
        private bool mOnInitWasCalled = false;

        /// <summary>
        /// Enabled and Visible stay false here; only OnPostInit turns them on.
        /// </summary>
        protected UIElement()
        {
            MouseListener = false;
            Color = Color.White;
        }

        /// <summary>
        /// First lifecycle stage; a null game logic is rejected at once so later stages can rely on
        /// it.
        /// </summary>
        public virtual void OnCreate(IGameLogic pGameLogic)
        {
            if (pGameLogic == null)
            {
                throw new ArgumentNullException("pGameLogic", "can not set a null GameLogic");
            }

            this.GameLogic = pGameLogic;
        }

        /// <summary>
        /// Second stage. The container may be null, but GetGlobalX, GetGlobalY and GetZ dereference
        /// it, so an element added without one can't call those.
        /// </summary>
        public virtual void OnAdd(UILayer pLayer, UIContainer pContainer)
        {
            if (pLayer == null)
            {
                throw new ArgumentNullException("pLayer", "can not set a null UILayer");
            }
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException("UIElement.OnAdd was called but no valid GameLogic was set. It seems that UIElement.OnCreate was not called before.");
            }

            this.Layer = pLayer;
            this.Container = pContainer;
        }

        /// <summary>
        /// Third stage. It only records that it ran, after checking the first two stages; overrides
        /// should call the base so OnPostInit does not throw.
        /// </summary>
        public virtual void OnInit()
        {
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException("UIElement.OnInit was called but no valid GameLogic was set. It seems that UIElement.OnCreate was not called before.");
            }
            if (this.Layer == null)
            {
                throw new InvalidOperationException("UIElement.OnInit was called but no valid Layer was set. It seems that UIElement.OnAdd was not called before.");
            }

            mOnInitWasCalled = true;
        }

        /// <summary>
        /// Last stage; it needs all three earlier stages.
        /// </summary>
        public virtual void OnPostInit()
        {
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but no valid GameLogic was set. It seems that UIElement.OnCreate was not called before.");
            }
            if (this.Layer == null)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but no valid Layer was set. It seems that UIElement.OnAdd was not called before.");
            }
            if (!mOnInitWasCalled)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but it seems that UIElement.OnInit was not called before.");
            }

            // Initialized has to be set before Enable and Show, because both throw while it is
            // false.
            this.Initialized = true;
            Enable();
            Show();
        }

        /// <summary>
        /// Only checks that OnCreate ran; it does not clear Layer, Container or any of the flags.
        /// </summary>
        public virtual void OnDelete()
        {
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException("UIElement.OnDelete was called but no valid GameLogic was set. It seems that UIElement.OnCreate was not called before.");
            }
        }

        /// <summary>
        /// Stores the new size without checks; Intersects reads Width and Height directly, so the
        /// hit area follows at once.
        /// </summary>
        public virtual void Resize(int pWidth, int pHeight)
        {
            this.Width = pWidth;
            this.Height = pHeight;
        }

        //views the element from the root container
        public virtual int GetGlobalX()
        {
            // Recurses up the containers: an element at X 10 inside a container whose global X is
            // 50 yields 60.
            return X + Container.GetGlobalX();
        }

        //views the element from the root container 
        public virtual int GetGlobalY()
        {
            return Y + Container.GetGlobalY();
        }

        //views the element from the root container.
        //the element will be drawn on top of its parents.
        public virtual int GetZ()
        {
            // Each nesting level adds one: inside a container at depth 2 this element gets depth
            // 3, so it draws above the container.
            return 1 + Container.GetZ();
        }


        public virtual void PreRender(UILayer pUILayer)
        {
            // Translates by the local X and Y, not the global ones, plus the depth from GetZ.
            var translation = MatrixFactory.CreateTranslation(X, Y, GetZ());
            // Every PreRender must be followed by PostRender, which pops this matrix; otherwise
            // the layer's matrix stack grows each frame.
            pUILayer.PushAndSetMatrix(ref translation);
            // Sets the current OpenGL color so the drawing done afterwards uses the element's
            // Color.
            GL.Color3(Color);
        }

        public virtual void PostRender(UILayer pUILayer)
        {
            pUILayer.PopMatrix();
        }

        /// <summary>
        /// Both bounds are inclusive, so a 100-wide element accepts relative X from 0 through 100,
        /// which is 101 values in all.
        /// </summary>
        public virtual bool Intersects(int pRelativeX, int pRelativeY)
        {
            // if mouse x is larger or equal zero and smaller or equal the width of this element
            if (pRelativeX >= 0 && pRelativeX <= this.Width)
            {
                // and if mouse Y is larger or equal zero and smaller or equal this element's height
                if (pRelativeY >= 0 && pRelativeY <= this.Height)
                {
                    return true;
                }
            }

            return false;
        }

        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        public event UIMouseEvent MouseEntered = delegate { };
        public event UIMouseEvent MouseLeft = delegate { };
        public event UIMouseEvent MouseLeftPressed = delegate { };
        public event UIMouseEvent MouseLeftReleased = delegate { };
        public event UIMouseEvent MouseLeftClicked = delegate { };
        public event UIMouseEvent MouseLeftDragged = delegate { };
        public event UIMouseEvent MouseDoubleClicked = delegate { };
        public event UIMouseEvent MouseMiddlePressed = delegate { };
        public event UIMouseEvent MouseMiddleReleased = delegate { };
        public event UIMouseEvent MouseMiddleClicked = delegate { };
        public event UIMouseEvent MouseMiddleDragged = delegate { };
        public event UIMouseEvent MouseRightPressed = delegate { };
        public event UIMouseEvent MouseRightReleased = delegate { };
        public event UIMouseEvent MouseRightClicked = delegate { };
        public event UIMouseEvent MouseRightDragged = delegate { };

        #endregion

        #region Mouse Events
        /// <summary>
        /// Press-to-release time in milliseconds that still counts as a click; the upper bound is
        /// exclusive.
        /// </summary>
        private const int MAX_CLICK_DELTA = 200;
        private const int MIN_CLICK_DELTA = 0;

        /// <summary>
        /// Time of the last left click or double click; a new quick click within 1000 ms of it is
        /// raised as a double click.
        /// </summary>
        private long mLastClickTime = 0L;

        private bool mMouseOver = false;
        private bool mMouseLeftDown = false;
        private bool mMouseMiddleDown = false;
        private bool mMouseRightDown = false;

        /// <summary>
        /// Press times start at -1, and the release code measures a click only when the value is
        /// above zero, so a release with no recorded press raises no click.
        /// </summary>
        private long mMouseLeftPressed = -1L;
        private long mMouseMiddlePressed = -1L;
        private long mMouseRightPressed = -1L;
        #endregion

        /// <summary>
        /// Turns one frame of raw mouse state into element events. Only elements with MouseListener
        /// set that are both visible and enabled react; one under the pointer returns itself, else
        /// null.
        /// </summary>
        public virtual UIElement ProcessMouseInput(int pRelativeX, int pRelativeY, int pScreenLayerX, int pScreenLayerY, bool pLeftPressed, bool pMiddlePressed, bool pRightPressed, bool pMoved)
        {
            // When the element does not listen, or is hidden or disabled, none of the state below
            // changes and null is returned.
            if (MouseListener && Visible && Enabled)
            {
                if (Intersects(pRelativeX, pRelativeY))
                {
                    //mouse entered
                    if (!mMouseOver)
                    {
                        // Copies the button state on entry, so a button already held while
                        // crossing into the element raises no Pressed event here.
                        mMouseLeftDown = pLeftPressed;
                        mMouseMiddleDown = pMiddlePressed;
                        mMouseRightDown = pRightPressed;
                        mMouseOver = true;
                        this.MouseEntered(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                    }

                    //--------------------MOUSE LEFT----------------------
                    //left pressed
                    if (pLeftPressed)
                    {
                        if (!mMouseLeftDown)
                        {
                            mMouseLeftPressed = GameEngine.Instance.Time.ElapsedMillis;
                            this.mMouseLeftDown = true;
                            this.MouseLeftPressed(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                        }

                        // Dragged fires on every moved frame while the button is held, including
                        // the frame of the press itself.
                        if (pMoved)
                        {
                            this.MouseLeftDragged(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                        }
                    }
                    //left released
                    else
                    {
                        if (mMouseLeftDown)
                        {
                            mMouseLeftDown = false;
                            this.MouseLeftReleased(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);

                            if (mMouseLeftPressed > 0L)
                            {
                                // Example: pressed at 5000 ms and released at 5150 ms gives 150, a
                                // click; released at 5250 ms gives 250, which raises only the
                                // Released event.
                                var timediff = (int)(GameEngine.Instance.Time.ElapsedMillis - mMouseLeftPressed);
                                if (timediff >= MIN_CLICK_DELTA && timediff < MAX_CLICK_DELTA)
                                {
                                    // With the last click at 5150 ms, a second quick click
                                    // released at 5900 ms passes this test (5150 >= 4900) and is
                                    // raised as MouseDoubleClicked instead of MouseLeftClicked.
                                    if (mLastClickTime >= GameEngine.Instance.Time.ElapsedMillis - 1000L)
                                        this.MouseDoubleClicked(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                                    else
                                        this.MouseLeftClicked(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                                    // Updated after both kinds, so a third quick click within 1000
                                    // ms again counts as a double click.
                                    mLastClickTime = GameEngine.Instance.Time.ElapsedMillis;
                                }
                            }
                        }
                    }

                    //--------------------MOUSE MIDDLE----------------------
                    //middle pressed
                    if (pMiddlePressed)
                    {
                        if (!mMouseMiddleDown)
                        {
                            mMouseMiddleDown = true;
                            mMouseMiddlePressed = GameEngine.Instance.Time.ElapsedMillis;
                            this.MouseMiddlePressed(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                        }

                        if (pMoved)
                        {
                            this.MouseMiddleDragged(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                        }
                    }
                    //middle released
                    else
                    {
                        if (mMouseMiddleDown)
                        {
                            mMouseMiddleDown = false;
                            this.MouseMiddleReleased(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);

                            // Middle and right buttons use the same click timing but have no
                            // double-click case.
                            if (mMouseMiddlePressed > 0L)
                            {
                                var timediff = (int)(GameEngine.Instance.Time.ElapsedMillis - mMouseMiddlePressed);
                                if (timediff >= MIN_CLICK_DELTA && timediff < MAX_CLICK_DELTA)
                                {
                                    this.MouseMiddleClicked(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                                }
                            }
                        }
                    }

                    //--------------------MOUSE RIGHT----------------------
                    //right pressed
                    if (pRightPressed)
                    {
                        if (!mMouseRightDown)
                        {
                            mMouseRightDown = true;
                            mMouseRightPressed = GameEngine.Instance.Time.ElapsedMillis;
                            this.MouseRightPressed(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                        }

                        if (pMoved)
                        {
                            this.MouseRightDragged(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                        }
                    }
                    //right released
                    else
                    {
                        if (mMouseRightDown)
                        {
                            mMouseRightDown = false;
                            this.MouseRightReleased(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);

                            if (mMouseRightPressed > 0L)
                            {
                                var timediff = (int)(GameEngine.Instance.Time.ElapsedMillis - mMouseRightPressed);
                                if (timediff >= MIN_CLICK_DELTA && timediff < MAX_CLICK_DELTA)
                                {
                                    this.MouseRightClicked(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                                }
                            }
                        }
                    }

                    // Returning this tells the caller which element is under the pointer.
                    return this;
                }
                //mouse left element
                else
                {
                    if (mMouseOver)
                    {
                        // Clearing the down flags on exit means a button released outside raises
                        // no Released or click event on this element.
                        mMouseLeftDown = false;
                        mMouseMiddleDown = false;
                        mMouseRightDown = false;
                        mMouseOver = false;
                        this.MouseLeft(this, pRelativeX, pRelativeY, pScreenLayerX, pScreenLayerY);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the same stage checks as Show, so it works only once OnPostInit has marked the
        /// element initialized; Disable has no checks and works at any stage.
        /// </summary>
        public virtual void Enable()
        {
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but no valid GameLogic was set. It seems that UIElement.OnCreate was not called before.");
            }
            if (this.Layer == null)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but no valid Layer was set. It seems that UIElement.OnAdd was not called before.");
            }
            if (!mOnInitWasCalled)
            {
                throw new InvalidOperationException("UIElement.Enable was called but it seems that UIElement.OnInit was not called before.");
            }
            if (!this.Initialized)
            {
                throw new InvalidOperationException("UIElement.Enable was called but it seems that UIElement.OnPostInit was not called before.");
            }
            this.Enabled = true;
        }

        public virtual void Disable()
        {
            this.Enabled = false;
        }

        public void Show()
        {
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but no valid GameLogic was set. It seems that UIElement.OnCreate was not called before.");
            }
            if (this.Layer == null)
            {
                throw new InvalidOperationException("UIElement.OnPostInit was called but no valid Layer was set. It seems that UIElement.OnAdd was not called before.");
            }
            if (!mOnInitWasCalled)
            {
                throw new InvalidOperationException("UIElement.Enable was called but it seems that UIElement.OnInit was not called before.");
            }
            if (!this.Initialized)
            {
                throw new InvalidOperationException("UIElement.Enable was called but it seems that UIElement.OnPostInit was not called before.");
            }
            this.Visible = true;
        }

        /// <summary>
        /// Like Disable, it needs no checks and can run at any stage.
        /// </summary>
        public void Hide()
        {
            this.Visible = false;
        }

        public void OnRender()
        {
        }

        /// <summary>
        /// Logging tag derived from this type.
        /// </summary>
        private static readonly String TAG = Log.Tag(typeof(UIElement));
    }
}
