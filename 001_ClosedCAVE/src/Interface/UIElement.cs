/*
 * Base UI element implementing ILabel with a position, a size and default event handlers. Entering
 * and leaving set mMouseOver, moving records the last mouse position, and the other handlers do
 * nothing. A parent such as UILabel passes positions already made relative to the element's
 * corner.
 */
namespace ClosedCAVE.Interface
{
    public class UIElement : ILabel
    {
        #region ILabel
        public int X { get; protected set; }

        public int Y { get; protected set; }

        public int Width { get; protected set; }

        public int Height { get; protected set; }
        #endregion

        /// <summary>
        /// Last position given to OnMouseMoved, in the element's local coordinates as supplied by
        /// the parent.
        /// </summary>
        protected float mMouseLastX;
        protected float mMouseLastY;

        /// <summary>
        /// Set by OnMouseEntered and cleared by OnMouseLeft; subclasses read it for hover drawing.
        /// </summary>
        protected bool mMouseOver = false;

        public UIElement(int pX, int pY, int pWidth, int pHeight)
        {
            X = pX;
            Y = pY;
            Width = pWidth;
            Height = pHeight;
        }

        #region ILabel Implementation

        public virtual void OnRender()
        {
            // just a dummy since children will override if they need to
        }

        public virtual void OnMouseEntered(float pX, float pY)
        {
            mMouseOver = true;
        }

        public virtual void OnMouseLeft(float pX, float pY)
        {
            mMouseOver = false;
        }

        public virtual void OnMouseWheelChanged(float pX, float pY, float pWheelPrecise, float pWheelPreciseDelta)
        { }

        public virtual void Enable()
        { }

        public virtual void Disable()
        { }

        public virtual void OnMouseMoved(float pX, float pY)
        {
            mMouseLastX = pX;
            mMouseLastY = pY;
        }

        public virtual void OnMouseLeftPressed(float pX, float pY)
        {
            // just a dummy since children will override if they need to
        }

        #endregion

    }
}
