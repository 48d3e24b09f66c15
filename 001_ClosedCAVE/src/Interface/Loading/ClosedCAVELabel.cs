/*
 * Logo label, 4000 by 3000 units, centred on the configured graphics size, which sets the GL clear
 * color to black each time it renders.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Interface.Loading
{
    public class ClosedCAVELabel : UILabel
    {

        public ClosedCAVELabel()
            : base(GameEngine.Instance.Settings.GraphicsWidth / 2 - 2000, GameEngine.Instance.Settings.GraphicsHeight / 2 - 1500, 4000, 3000, "logo.png")
        {
        }

        public override void RenderLabel()
        {
            GL.ClearColor(Color.Black);
            base.RenderLabel();
        }

    }
}
