/*
 * Vertical text menu built on a label. Entries are stacked at a fixed row height and one is
 * highlighted. Arrow-key events move the highlight with wrap-around, and the Enter event queues a
 * game-state change carrying the selected entry's state name. The keyboard listeners are
 * registered in Enable and removed in Disable, so the menu reacts to keys only between those
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedCAVE.Input;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Events;
using System.Drawing;

namespace ClosedCAVE.Interface.Menu
{
    public class Menu : UILabel
    {
        private IFont mFont;
        private List<MenuEntry> mEntries;
        /// <summary>
        /// -1 means nothing is selected; it becomes 0 when the first entry is added.
        /// </summary>
        private int mSelectedEntry = -1;
        /// <summary>
        /// Used both as each entry's height and as the vertical step between entries.
        /// </summary>
        private int mEntryHeight = 90;

        public Menu(int pX, int pY, int pWidth, int pHeight)
            : base(pX, pY, pWidth, pHeight)
        {
            mEntries = new List<MenuEntry>();
            mFont = GameEngine.Writer.LoadFont("Efja", 40, FontStyle.Regular);
            mFont = GameEngine.Writer.LoadFont("Efja", 50, FontStyle.Regular);
        }

        public void AddMenuEntry(string pEntryName, string pGameState, int pFontSize = 50)
        {
            // Each call replaces mFont, and the entry keeps the font object it was built with, so
            // each entry can have its own size.
            mFont = GameEngine.Writer.LoadFont("Efja", pFontSize, FontStyle.Regular);
            
            // Entry n (0-based) gets y = 90 * (n + 1), so the first sits at 90 and the row at 0
            // stays empty; x is 0 relative to the menu.
            MenuEntry _Entry = new MenuEntry(pEntryName, pGameState, mFont, 0, mEntryHeight * (mEntries.Count+1), Width, mEntryHeight);
            // The first entry becomes the selection, so the arrow keys and Enter always have an
            // index to work with once any entry exists.
            if (mEntries.Count == 0)
            {
                mSelectedEntry = 0;
                _Entry.Select();
            }

            mEntries.Add(_Entry);
        }

        #region ILabel Implementation

        /// <summary>
        /// Called from UILabel.OnRender after the menu's translation, so entry coordinates are
        /// menu-relative; no background sprite is drawn because this replaces the base drawing.
        /// </summary>
        public override void RenderLabel()
        {
            foreach (MenuEntry _Entry in mEntries)
            {
                _Entry.OnRender();
            }
        }

        #endregion

        #region Input

        void OnArrowKeyPressed(int pEventType, object pEventData)
        {
            KeyCode _KeyCode = (KeyCode)pEventData;

            if (_KeyCode == KeyCode.Up)
                MoveUp();
            if (_KeyCode == KeyCode.Down)
                MoveDown();
        }

        void OnEnterKeyPressed(int pEventType, object pEventData)
        {
            // Skips when there is no selection or the index is past the end.
            if (mSelectedEntry == -1 || mSelectedEntry >= mEntries.Count) return;

            GameEngine.EventManager.QueueEvent(SystemEvents.CHANGE_GAME_STATE.EventType, mEntries[mSelectedEntry].GameState);
        }

        private void MoveUp()
        {
            // Once any entry exists, mSelectedEntry is at least 0 because the first AddMenuEntry
            // set it.
            if (mEntries.Count == 0) return;
            mEntries[mSelectedEntry].Deselect();
            // Adding Count - 1 before the modulo keeps the result non-negative: with 3 entries,
            // index 0 becomes (0 + 2) % 3 = 2, the last entry.
            mSelectedEntry = (mSelectedEntry + mEntries.Count - 1) % mEntries.Count;
            mEntries[mSelectedEntry].Select();
        }

        private void MoveDown()
        {
            if (mEntries.Count == 0) return;
            mEntries[mSelectedEntry].Deselect();
            // Wraps from the last entry to the first: with 3 entries, index 2 becomes 3 % 3 = 0.
            mSelectedEntry = (mSelectedEntry + 1) % mEntries.Count;
            mEntries[mSelectedEntry].Select();
        }

        #endregion

        public override void Enable()
        {
            base.Enable();
            foreach (MenuEntry _Entry in mEntries)
            {
                _Entry.Enable();
            }

            // Keyboard handling is tied to the enabled state; Disable removes these same two
            // handlers.
            GameEngine.EventManager.RegisterEventListener(InputEvents.ARROW_KEY_PRESSED.EventType,
                                                                OnArrowKeyPressed);

            GameEngine.EventManager.RegisterEventListener(InputEvents.ENTER_KEY_PRESSED.EventType,
                                                                OnEnterKeyPressed);
        }

        public override void Disable()
        {
            base.Disable();
            foreach (MenuEntry _Entry in mEntries)
            {
                _Entry.Disable();
            }

            GameEngine.EventManager.RemoveEventListener(InputEvents.ARROW_KEY_PRESSED.EventType,
                                                                OnArrowKeyPressed);

            GameEngine.EventManager.RemoveEventListener(InputEvents.ENTER_KEY_PRESSED.EventType,
                                                                OnEnterKeyPressed);
        }

    }
}
