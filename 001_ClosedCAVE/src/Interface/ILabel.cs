#region using directives

using OpenTK;

using ClosedCAVE;
using ClosedCAVE.Graphic;
using ClosedCAVE.Util;

#endregion

namespace ClosedCAVE.Interface {
    /// <summary>
    /// Interface for a base label object (will not be used when designing a ui!)
    /// ui-objects are gui-objects (buttons, menus) that delegate an oncalled method to their parent
    /// which is i.e. the main UIRoot which handles the onXYZCalled methods and takes the appropiate
    /// actions
    /// </summary>
    public interface ILabel {
        /* Mouse-Handling */
        void OnMouseEntered(float pX, float pY);
        /// <summary>
        /// All mouse handlers get float coordinates.
        /// </summary>
        void OnMouseLeft(float pX, float pY);
        void OnMouseLeftPressed(float pX, float pY);
        void OnMouseMoved(float pX, float pY);
        void OnMouseWheelChanged(float pX, float pY, float pWheelPrecise, float pWheelPreciseDelta);

        // Render-Handling
        void Enable();
        void Disable();
        void OnRender();

        // XY-Position of the ui-layer
        int X { get; }
        /// <summary>
        /// X, Y, Width and Height are in whole units.
        /// </summary>
        int Y { get; }
        int Width { get; }
        int Height { get; }
    }
}
