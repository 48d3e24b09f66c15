/*
 * Top container of a UI tree. Its global position is just its own X and Y with no parent offset
 * added, and its depth is always 0.
 */
using ClosedCAVE.Helper.Math;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.UI
{
    public class UIRoot : UIContainer
    {
        public override int GetGlobalX()
        {
            return X;
        }

        public override int GetGlobalY()
        {
            return Y;
        }
        public override int GetZ()
        {
            return 0;
        }

        public UIRoot()
            : base(10)
        {
        }
    }
}
