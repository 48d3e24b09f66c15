using System;
using System.Collections.Generic;
using ClosedCAVE.Events;
using ClosedCAVE.Input;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Graphic.Fonts;
namespace ClosedCAVE.Graphic.UI
{
    /// <summary>
    /// Keyboard menu of entries grouped by level. Enter submits the focused entry, and the level
    /// that entry returns decides which entries are shown next.
    /// </summary>
    public class UIMenu : UIContainer
    {
        /// <summary>
        /// Creates an instance of the UIMenu class.
        /// </summary>
        public UIMenu() : base(10)
        {
            mMenuEntries = new List<UIMenuEntry>(10);
            // Vertical distance between entries of one level; each entry is placed 65 units below
            // the one before it.
            EntrySpacing = 65;
        }

        public int EntrySpacing
        {
            get;
            set;
        }

        public override void OnInit()
        {
            base.OnInit();
            foreach (UIMenuEntry entry in mMenuEntries)
            {
                // Entries are kept in a separate list, not among the container's children, so they
                // are created and initialised by hand here.
                entry.OnCreate(GameLogic);
                entry.OnAdd(Layer, this);
                entry.OnInit();
                entry.OnPostInit();
            }
        }
        /// <summary>
        /// Adds a menu entry to a menu window.
        /// </summary>
        public void AddMenuEntry(UIMenuEntry pMenuEntry)
        {
            mMenuEntries.Add(pMenuEntry);
            AdjustEntryPositions();
            if (mMenuEntries.Count == 1) //set focus to first menu entry
                Focus(0);

            // If the menu is already active, a new entry is initialised at once, since OnInit has
            // already run for the others; OnPostInit enables it, which only its level keeps.
            if (Enabled)
            {
                pMenuEntry.OnCreate(GameLogic);
                pMenuEntry.OnAdd(Layer, this);
                pMenuEntry.OnInit();
                pMenuEntry.OnPostInit();
                if(pMenuEntry.MenuLevel != mCurrentMenuLevel)
                    pMenuEntry.Disable();
            }

        }
        private void AdjustEntryPositions()
        {
            int counter = 0;
            foreach (UIMenuEntry entry in mMenuEntries)
            {
                if(entry.MenuLevel != mCurrentMenuLevel)
                {
                    continue;
                }
                // Entries of the current level get Y offsets 0, -65, -130 and so on. Entries on
                // other levels keep their old positions.
                entry.SetPosition(0, counter);
                counter -= EntrySpacing;
            }
        }

        private void OnArrowKeyPressed(int pEventType, Object pEventData)
        {
            KeyCode keyCode = (KeyCode)pEventData;

            if (keyCode == KeyCode.Up)
                Previous();
            if (keyCode == KeyCode.Down)
                Next();
        }
        private void OnEnterKeyPressed(int pEventType, Object pEventData)
        {
            // This guard is never reached after construction, because Enable sets the focus to 0
            // and FocussedID starts at 0.
            if (FocussedID == -1)
                return;

            if (mMenuEntries[FocussedID].IsLocked())
                return;

            // The entries of the old level are disabled before Submit changes the current level,
            // and the entries of the new level are enabled afterwards. Reordering these steps
            // would leave the wrong set active.
            DisableMenuEntries();
            mCurrentMenuLevel = mMenuEntries[FocussedID].Submit();
            EnableMenuEntries();
        }

        private void Next()
        {
            int counter = 0;
            do
            {
                counter++;
                // Gives up after 150 steps, so a level where every entry is locked fails instead
                // of looping forever.
                if (counter > 150)
                    throw new GameException("Error: Menu stuck in endless loop.");
                // Wraps from the last entry back to the first.
                Focus((FocussedID + 1) % mMenuEntries.Count);
            } while (!(mMenuEntries[FocussedID].MenuLevel == mCurrentMenuLevel && !mMenuEntries[FocussedID].IsLocked()));
        }
        private void Previous()
        {
            int counter = 0;
            do
            {
                counter++;
                // Gives up after 150 steps, as Next does.
                if (counter > 150)
                    throw new GameException("Error: Menu stuck in endless loop.");
                // Adding Count before the modulo keeps the index non-negative when stepping back
                // from 0.
                Focus((FocussedID - 1 + mMenuEntries.Count) % mMenuEntries.Count);
            } while (!(mMenuEntries[FocussedID].MenuLevel == mCurrentMenuLevel && !mMenuEntries[FocussedID].IsLocked()));
        }



        /// <summary>
        /// Sets the focus to the menu entry ID entryID.
        /// </summary>
        /// <param name="pEntryID">Must be smaller than the number of the menu entries in the menu.</param>
        private void Focus(int pEntryID)
        {
            // Out-of-range IDs are ignored. Negative IDs are not checked.
            if (pEntryID >= mMenuEntries.Count)
                return;
            if (FocussedID != -1)
                mMenuEntries[FocussedID].RemoveFocus();
            mMenuEntries[pEntryID].SetFocus();
            FocussedID = pEntryID;
        }

        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            foreach (UIMenuEntry entry in mMenuEntries)
                if (entry.MenuLevel == mCurrentMenuLevel)
                    entry.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
        }
        public override void Render(UILayer pUILayer)
        {
            foreach (UIMenuEntry entry in mMenuEntries)
                if (entry.MenuLevel == mCurrentMenuLevel)
                    entry.Render(pUILayer);
        }



        public override void Enable()
        {
            base.Enable();
            GameEngine.EventManager.RegisterEventListener(InputEvents.ARROW_KEY_PRESSED.EventType, OnArrowKeyPressed);
            GameEngine.EventManager.RegisterEventListener(InputEvents.ENTER_KEY_PRESSED.EventType, OnEnterKeyPressed);
            mCurrentMenuLevel = 0;
            // FocussedID is set before Focus, so Focus first removes focus from entry 0 and then
            // gives it back.
            FocussedID = 0;
            Focus(0);
            // Entries on other levels are disabled, and entries on level 0 that an earlier submit
            // disabled are enabled again.
            foreach (UIMenuEntry entry in mMenuEntries)
            {
                if (entry.MenuLevel != mCurrentMenuLevel)
                {
                    if(entry.Enabled)
                    entry.Disable();
                    continue;
                }
                if (!entry.Enabled)
                    entry.Enable();
            }
        }
        public override void Disable()
        {
            GameEngine.EventManager.RemoveEventListener(InputEvents.ARROW_KEY_PRESSED.EventType, OnArrowKeyPressed);
            GameEngine.EventManager.RemoveEventListener(InputEvents.ENTER_KEY_PRESSED.EventType, OnEnterKeyPressed);
            // This assumes at least one entry exists; an empty menu throws here.
            mMenuEntries[FocussedID].RemoveFocus();
            base.Disable();
        }

        private void EnableMenuEntries()
        {
            foreach(UIMenuEntry entry in mMenuEntries)
            {
                if (entry.MenuLevel != mCurrentMenuLevel)
                    continue;
                entry.Enable();
            }
            AdjustEntryPositions();
            // Focus goes to the first entry of the new level, even if that entry is locked.
            for (int i = 0; i < mMenuEntries.Count; i++)
                if (mMenuEntries[i].MenuLevel == mCurrentMenuLevel)
                {
                    Focus(i);
                    break;
                }
        }
        private void DisableMenuEntries()
        {
            foreach (UIMenuEntry entry in mMenuEntries)
            {
                if (entry.MenuLevel != mCurrentMenuLevel)
                    continue;
                entry.Disable();
            }
        }

        private List<UIMenuEntry> mMenuEntries;
        private int FocussedID;
        /// <summary>
        /// Level 0 is the start level, and Enable always returns the menu to it.
        /// </summary>
        private int mCurrentMenuLevel = 0;
        
    }
}
