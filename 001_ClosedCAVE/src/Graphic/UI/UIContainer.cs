using System;
using System.Collections.Generic;
using ClosedCAVE.Events;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using ClosedCAVE.Util;
using OpenTK.Input;

namespace ClosedCAVE.Graphic.UI
{
  /// <summary>
  /// Container that owns a list of child elements, forwards lifecycle events, input and rendering
  /// to them, and sizes itself to fit them.
  /// </summary>
  public class UIContainer : UIElement, IEnumerable<UIElement>
  {
    private static readonly string TAG = Log.Tag(typeof(UIContainer));

    #region Properties
    protected RenderableList<UIElement> Children { get; set; }
    #endregion
    #region Constructor
    public UIContainer(int pCapacity = 10)
    {
      // Children go through a RenderableList, so Add is deferred until AddItems runs; ItemAdded is
      // what calls OnAdd on each child.
      Children = new RenderableList<UIElement>(pCapacity, pCapacity, 1);
      Children.ItemAdded += ElementAddedDelegate;
      MouseListener = true;
    }
    #endregion
    #region Event Handling/Listening
    public override void OnAdd(UILayer pLayer, UIContainer pContainer)
    {
      base.OnAdd(pLayer, pContainer);
      // Flushes pending adds now that Layer is set, so children queued before this container
      // joined a layer get OnAdd with a real layer.
      Children.AddItems();
      Children.RemoveItems();
    }

    // Spreads the OnInit event to all the children.
    public override void OnInit()
    {
      base.OnInit();
      // Pending changes are applied before iterating, so children added since the last flush also
      // receive OnInit.
      Children.AddItems();
      Children.RemoveItems();
      foreach (var e in Children)
        e.OnInit();
    }

    // Spreads the OnPostInit event to all the children.
    public override void OnPostInit()
    {
      base.OnPostInit();
      Children.AddItems();
      Children.RemoveItems();
      foreach (var e in Children)
        e.OnPostInit();

      // Pack the elements together. Render positions (may have been) calculated during 'OnInit', allowing us to determine widths and heights.
      Pack();
    }
    #endregion
    #region Methods
    // Adds a child, if pAddImmediately is specified, the child will be added to Children immediately.
    // This is NOT recommended, as it may result in an concurrent exception.
    public void AddChild(UIElement pChild, bool pAddImmediately = false)
    {
      if (pAddImmediately)
        Children.AddImmediately(pChild);
      else
        Children.Add(pChild);
    }

    /// <summary>
    /// Passes this container's current Layer; a child added before the container itself is added
    /// receives whatever Layer holds at that moment.
    /// </summary>
    private void ElementAddedDelegate(UIElement pElement)
    {
      pElement.OnAdd(Layer, this);
    }

    // Packs this container to the smallest width and height so that all children fit.
    // Calls AddItems and RemoveItems on children's container to update its contents.
    // Children's render positions must be final when this method is called.
    public void Pack()
    {
      Children.AddItems();
      Children.RemoveItems();
      foreach (var e in Children)
      {
        // Child X/Y are offsets inside this container, so the far edges are offset plus size.
        // Example: X=10, Width=40 gives a right edge of 50.
        int elementRightEdge = e.X + e.Width, elementDownEdge = e.Y + e.Height;
        // Only grows: Width and Height start from their current values and never shrink here, even
        // if children got smaller or were removed.
        Width = Math.Max(Width, elementRightEdge);
        Height = Math.Max(Height, elementDownEdge);
      }
    }
    #endregion

    public IEnumerator<UIElement> GetEnumerator()
    {
      return Children.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return Children.GetEnumerator();
    }

    public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
    {
      // Updates go through the list itself rather than each child, so the list can apply its own
      // pending add/remove handling.
      Children.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
    }

    /// <summary>
    /// Children are drawn in list order, so later children draw over earlier ones. Invisible
    /// children skip all three render steps.
    /// </summary>
    public override void Render(UILayer pUILayer)
    {
      // render all elements
      foreach (var e in Children)
        if (e.Visible)
        {
          e.PreRender(pUILayer);
          e.Render(pUILayer);
          e.PostRender(pUILayer);
        }
    }

    // Spreads the OnDelete event to all the children.
    public override void OnDelete()
    {
      // Children are deleted before the container's own OnDelete runs.
      foreach (var e in Children)
        e.OnDelete();
      base.OnDelete();
    }

    // Processes mouse input by spreading it to all of this containers children.
    // Returns the element that processed the mouse input, or null if no element processed it.
    // If this container is MouseListener, we will spread the input.
    public override UIElement ProcessMouseInput(int pRelativeX, int pRelativeY,
        int pScreenLayerX, int pScreenLayerY, bool pLeftPressed,
        bool pMiddlePressed, bool pRightPressed, bool pMoved)
    {
      // ignore input if the container is not a MouseListener. If a container wants to receive mouse input, the container must specify that it is
      if (MouseListener && Visible && Enabled)
      {
        // Children are tried in list order and the first one that returns non-null wins; later
        // children never see that input.
        int relativeX, relativeY;
        UIElement processedBy;
        foreach (var e in Children)
        {
          // Relative to child (apply OUR offsets to OUR input)
          relativeX = pRelativeX - e.X;
          // Screen coordinates pass through unchanged; only the relative coordinates are shifted
          // into the child's space.
          relativeY = pRelativeY - e.Y;

          processedBy = e.ProcessMouseInput(relativeX, relativeY, pScreenLayerX, pScreenLayerY,
                            pLeftPressed, pMiddlePressed, pRightPressed, pMoved);

          // return only if a child processed the input (continue otherwise, maybe we contain another processing child)
          if (processedBy != null)
          {
            return processedBy;
          }
        }
      }
      return null;
    }
  }
}
