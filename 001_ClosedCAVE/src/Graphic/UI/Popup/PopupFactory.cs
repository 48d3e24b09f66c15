using ClosedCAVE.Helper.Math;
using System.Collections.Generic;

namespace ClosedCAVE.Graphic.UI.Popup
{
  /// <summary>
  /// Keeps its own popup list separate from Children; popups are rendered only by this class's
  /// Render, never through the container.
  /// </summary>
  public class PopupFactory : UIContainer
  {
    private List<UIPopup> mPopupList;


    /// <summary>
    /// Increments on every CreatePopup and is never reused, so each popup gets a distinct PId for
    /// DeletePopup even when names repeat.
    /// </summary>
    private int PId = 0;

    public PopupFactory()
      : base(10)
    {
      mPopupList = new List<UIPopup>(16);
      GameLogic = GameEngine.Instance.GameLogic;
    }
    /**
     * Creates a popup containing the text pInfoText and given dimensions.
     */
    public UIPopup CreatePopup(string pInfoText, string pPopupName, int pX, int pY, int pZ, int pWidth, int pHeight)
    {
      // PId++ hands out the current value, then advances it: the first popup gets 0.
      UIPopup popup = new UIPopup(pInfoText, pPopupName, PId++);
      popup.MoveTo(Vector3F.UnitX * pX + Vector3F.UnitY * pY + Vector3F.UnitZ * pZ);
      popup.SetBoundaries(pWidth, pHeight);
      mPopupList.Add(popup);
      return popup;
    }
    /**
     * Finds a popup with name pPopupName, returns it if found. Otherwise returns null.
     */
    public UIPopup FindPopup(string pPopupName)
    {
      foreach (var popup in mPopupList)
      {
        // Names are not unique; the first popup created with a matching name is returned.
        if (popup.Name == pPopupName)
          return popup;
      }
      return null;
    }
    /**
     * Renders the popups.
     */
    public override void Render(UILayer pUILayer)
    {
      // Draws only the popups, not the base container's children, in creation order.
      foreach (var popup in mPopupList)
      {
        popup.Render(pUILayer);
      }
    }

    /**
     * Deletes the popup with the specific PId.
     */
    public void DeletePopup(int pPId)
    {
      foreach (var popup in mPopupList)
      {
        if (popup.PId == pPId)
        {
          // Returning right after Remove is required: continuing the foreach after changing the
          // list would throw.
          mPopupList.Remove(popup);
          return;
        }
      }
    }

  }
}
