/*
 * One selectable line of menu text. It stores its label, its font and the game-state name it
 * stands for, and draws the label red when selected and black otherwise. Selection and the enabled
 * flag are plain flags set by the owning menu.
 */
using System.Drawing;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Events;

namespace ClosedCAVE.Interface.Menu
{
    public class MenuEntry : UIElement
    {
        private string mEntryName;
        private IFont mFont;

        public string GameState { get; protected set; }

        public bool Enabled { get; protected set; }

        private bool mSelected = false;

        public MenuEntry(string pEntryName, string pGameState, IFont pFont, int pX, int pY, int pWidth, int pHeight)
            :base(pX, pY, pWidth, pHeight)
        {
            mEntryName = pEntryName;
            mFont = pFont;
            GameState = pGameState;
        }

        #region ILabel Implementation

        public override void OnRender()
        {
            mFont.SetColor(mSelected ? Color.Red : Color.Black);
            // Drawn at the entry's own X and Y because the menu's position is already applied as a
            // GL translation by the caller.
            GameEngine.Writer.Write(mEntryName, mFont, X, Y);
        }

        #endregion

        public void Select()
        {
            mSelected = true;
        }

        public void Deselect()
        {
            mSelected = false;
        }

        public override void Enable()
        {
            Enabled = true;
        }

        public override void Disable()
        {
            Enabled = false;
        }
    }

}
