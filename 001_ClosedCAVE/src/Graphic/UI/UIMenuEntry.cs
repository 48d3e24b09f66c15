using System.Collections.Generic;
using ClosedCAVE.Events;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Process;
using ClosedCAVE.Graphic.Fonts;
using System.Drawing;


namespace ClosedCAVE.Graphic.UI
{
    /// <summary>
    /// Interface for accessing one entry in the menu. 
    /// 
    /// Optional: call SetFocus() to assign the focus to the menu entry.
    /// 
    /// <para/>Example:
    /// <code>UIMenu myMenu = new UIMenu();
    /// 
    /// UIMenuEntry myEntry = new UIMenuEntry("Menu Entry Example", 0, 1);
    /// myMenu.AddMenuEntry(myEntry);
    /// </code>
    /// </summary>
    public class UIMenuEntry : UIElement
    {
        /// <summary>
        /// Only entries whose level equals the menu's current level are shown, updated and
        /// focusable.
        /// </summary>
        public int MenuLevel { get; protected set; }
        /// <summary>
        /// Holds a ProcessObject that is triggered upon submitting the menu entry.
        /// </summary>
        protected IProcess mFollowerProcess = null;
        /// <summary>
        /// Creates a menu entry for a menu.
        /// 
        /// Override the update method to specify the appearance of the menu entry.
        /// </summary>
        public UIMenuEntry(string pEntryName, int pMenuLevel, int pNextMenuLevel)
        {
            mEntryName = pEntryName;
            IsFocused = false;
            MenuLevel = pMenuLevel;
            mNextMenuLevel = pNextMenuLevel;
            // Both fonts are loaded when the entry is constructed, so GameEngine.Writer must
            // already exist at that point.
            mFont = GameEngine.Writer.LoadFont("Efja", 16, FontStyle.Regular);
            mHighlightFont = GameEngine.Writer.LoadFont("Efja", 16, FontStyle.Italic);
            mHighlightFont.SetColor(Color.Red);
        }
        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            
        }


        /// <summary>
        /// Adds a process, that is triggered upon submitting the menu entry. (optional)
        /// </summary>
        /// <param name="pProcess"></param>
        public void SetFollowerProcess(ClosedCAVE.Process.IProcess pProcess)
        {
            mFollowerProcess = pProcess;
        }
        /// <returns>Triggers the next menu level or the process.</returns>
        public virtual int Submit()
        {
            if (mFollowerProcess == null)
                return mNextMenuLevel;
            else
            {
                List<IProcess> processList = GameEngine.Instance.GameLogic.ProcessManager.ProcessList;
                // This assumes the process list is not empty; with no process running, indexing
                // throws.
                processList[0].Follower = mFollowerProcess;
                processList[0].Kill();
                return mNextMenuLevel;
            }
        }




        


        public void SetPosition(int x, int y)
        {
            mPosition = new Vector3F(x, y, 0);
        }
        public void SetPosition(Vector3F pPosition)
        {
            mPosition = pPosition;
        }

        public void SetFocus()
        {
            IsFocused = true;
        }
        public void RemoveFocus()
        {
            IsFocused = false;
        }

        public override void Render(UILayer pUILayer)
        {
            // Writer.Write uses its own fonts, so this font choice on the graphics object does not
            // affect the text drawn below.
            pUILayer.Graphics.SetFont("DejaVuSans");
            // The colour is set again on every render, because the lock state can change at any
            // time. The highlight font keeps its red colour from the constructor.
            if (mLocked)
                mFont.SetColor(System.Drawing.Color.Gray);
            else
                mFont.SetColor(System.Drawing.Color.GreenYellow);
            // The menu's PreRender has already moved the model-view to the menu, so the text is
            // placed at the entry's position in the menu.
            GameEngine.Writer.Write(mEntryName, (IsFocused ? mHighlightFont : mFont), mPosition.X, mPosition.Y);
        }

        #region GETTER & SETTER

        public void Lock()
        {
            mLocked = true;
        }
        public void Unlock()
        {
            mLocked = false;
        }
        public bool IsLocked()
        {
            return mLocked;
        }
        #endregion

        protected string mEntryName;
        protected Vector3F mPosition;
        protected bool IsFocused;
        private bool mLocked;
        private int mNextMenuLevel;
        
        
        protected IFont mFont;
        protected IFont mHighlightFont;
    }
}
