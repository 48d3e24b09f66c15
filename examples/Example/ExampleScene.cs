using System.Drawing;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Math;

namespace Example
{
    /// <summary>
    /// The view's scene under a 2D camera, or a 3D one looking down at the player (SwitchCamera). Over
    /// the scene's nodes it draws a sprite, a rectangle and lines through IGraphics.
    /// </summary>
    public class ExampleSceneLayer : SceneLayer
    {
        private readonly Camera mCamera2D;
        private readonly Camera3D mCamera3D;

        public ExampleSceneLayer(int pWidth, int pHeight)
            : base(pWidth, pHeight, Color.Black, new Camera2D(pWidth, pHeight))
        {
            mCamera2D = Camera;
            mCamera2D.Init(0);

            mCamera3D = new Camera3D(pWidth, pHeight);
            mCamera3D.Init(0);
            // From its start at (1300, 550, -15) to 1500 above the player at (-200, 0).
            mCamera3D.MoveBy(new Vector3F(-1500, -550, 1515));
            mCamera3D.LookAt(new OpenTK.Vector3(-200, 0, 0));
        }

        public void SwitchCamera()
        {
            Camera = Camera == mCamera2D ? mCamera3D : mCamera2D;
        }

        public override void OnRender()
        {
            base.OnRender();
            Graphics.DrawSprite("logo.png", 100, -150, 20, 300, 200, Color.White);
            Graphics.DrawRect(-550, -400, -400, -250, 20, Color.Gold);
            Graphics.DrawLine(-600, -200, 600, -200, 30, Color.White);
            Graphics.DrawLine(-600, -450, 600, -250, 30);
        }
    }
}
