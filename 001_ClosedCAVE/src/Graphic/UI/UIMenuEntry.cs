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

        /// <summary>
        /// Writes the entry with the layer's graphics in the font "DejaVuSans": red when focused,
        /// else grey when locked, else green-yellow.
        /// </summary>
        public override void Render(UILayer pUILayer)
        {
            pUILayer.Graphics.SetFont("DejaVuSans");
            // The colour is set again on every render, because the focus and lock state can change
            // at any time.
            if (IsFocused)
                pUILayer.Graphics.Color = Color.Red;
            else if (mLocked)
                pUILayer.Graphics.Color = Color.Gray;
            else
                pUILayer.Graphics.Color = Color.GreenYellow;
            // The menu's PreRender has already moved the model-view to the menu, so the text is
            // placed at the entry's position in the menu.
            pUILayer.Graphics.DrawText(mEntryName, mPosition);
            pUILayer.Graphics.ResetColor();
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
    }
}
