using ClosedCAVE.Graphic.UI;
using ClosedCAVE.Graphic.Fonts;
using System.Drawing;
using ClosedCAVE.Resources;
using ClosedCAVE.Util;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.UI.Popup
{
  /**
   * UI-Element which represents a popup containing informational text. 
   */
  public class UIPopup : UIElement
  {
    #region Members
    private string mText;
    private IFont mFont;
    #endregion
    #region Properties

    /// <summary>
    /// Set to false in the constructor and never changed in this class.
    /// </summary>
    public bool IsModular
    {
      get;
      protected set;
    }

    public int PId
    {
      get;
      protected set;
    }

    public float Z
    {
      get
      {
        return Position.Z;
      }
    }
    /// <summary>
    /// Position carries Z as well; Z is read through the Z property, but Render passes the whole
    /// vector to DrawSprite.
    /// </summary>
    public Vector3F Position
    {
      get;
      protected set;
    }
    public string Name
    {
      get;
      protected set;
    }

    #endregion

    // Creates the popup with the given information text
    // Sets all necessary variables.
    public UIPopup(string pInfoText, string pPopupName, int pPId)
    {
      IsModular = false;
      // Placeholder values that CreatePopup replaces right away through MoveTo and SetBoundaries.
      Position = new Vector3F(1000f, 750f, 0f);
      Width = 500;
      Height = 250;
      PId = pPId;
      mText = pInfoText;
      Name = pPopupName;
      // The font is loaded per popup at construction, so creating popups needs GameEngine.Writer
      // to be ready.
      mFont = GameEngine.Writer.LoadFont("Efja", 12, FontStyle.Regular);
    }
    /**
     * Sets the width and height-boundaries of the popup.
     */
    public void SetBoundaries(int pWidth, int pHeight)
    {
      Width = pWidth;
      Height = pHeight;
    }
    /**
     * Moves the popup to the given position.
     */
    public void MoveTo(Vector3F pPos)
    {
      Position = pPos;
    }
    /**
     * Moves the popup by the given offset.
     */
    public void MoveBy(Vector3F pOffset)
    {
      // Relative move: the offset is added to the current Position, unlike MoveTo, which replaces
      // it.
      Position += pOffset;
    }
    // not used.
    public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
    {

    }
    /**
     * Writes the popup to the screen.
     */
    public override void Render(UILayer pUILayer)
    {
      // Draws a pink rectangle of Width x Height at Position, with the text drawn over it.
      pUILayer.Graphics.DrawSprite("white_px.png", Position, Width, Height, Color.Pink);
      mFont.SetColor(Color.Black);
      // The text starts 20 px inside the left side and 20 px below Position.Y + Height, with wrap
      // width Width - 40, one step in front of the rectangle. Example: Width 500 gives a 460 px
      // text width.
      GameEngine.Writer.Write(mText, mFont, Position.X + 20, Position.Y - 20 + Height, Position.Z + 1, Width - 40);
    }
    /**
     * Changes the information-text
     */
    public void ChangeText(string pText)
    {
      mText = pText;
    }
  }
}
