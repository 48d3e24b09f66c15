/*
 * Clickable rectangle that draws a background, red while the mouse is over it and wheat otherwise,
 * with black centred text. A left press invokes the OnButtonClicked delegate.
 */
using ClosedCAVE.Graphic.Fonts;
using System.Drawing;

namespace ClosedCAVE.Interface
{
    public class UIButton : UIElement
    {
        public OnButtonClicked OnButtonClicked;
        
        private string mText;
        IFont mFont;

        public UIButton(string pText, int pX, int pY, int pWidth, int pHeight)
            : base(pX, pY, pWidth, pHeight)
        {
            mText = pText;
            mFont = GameEngine.Writer.LoadFont("Efja", 50, FontStyle.Regular);
        }

        public override void OnRender()
        {
            mFont.SetColor(Color.Black);
            // Draws at 0,0 because the parent UILabel has already translated to the button's
            // corner.
            Graphics.DrawSprite("", 0, 0, Width, Height, mMouseOver ? Color.Red : Color.Wheat);
            GameEngine.Writer.WriteCentred(mText, mFont, Width / 2, 0, 1);
        }

        public override void OnMouseLeftPressed(float pX, float pY)
        {
            OnButtonClicked();
        }
    }
}
