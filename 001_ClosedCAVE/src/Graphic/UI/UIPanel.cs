/*
 * Draws a textured rectangle the size of the panel. It is built once after initialisation into a
 * point buffer and freed on delete.
 */
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Helper.Math;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.UI
{
    public class UIPanel : UIContainer
    {
        private string mResourceID;
        private int mGLTextureID;
        private GLPointBuffer mPointBuffer;
        private GLPoint[] mPoints = new GLPoint[4];
        private ushort[] mIndices = new ushort[4] { 0, 1, 2, 3 };

        public UIPanel(string pResourceID)
            : base(10)
        {
          mResourceID = pResourceID;
          mPointBuffer = new GLPointBuffer();
        }
          

        public override void OnPostInit()
        {
          base.OnPostInit();

          TextureData textureData = Layer.Graphics.Textures.GetTexture(mResourceID);
          mGLTextureID = textureData.GLTextureID;

          // The panel size is taken as a fraction of the texture's pixel size, so a 128-wide panel
          // on a 256-pixel texture gets u = 0.5.
          float u = (float)Width / (float)textureData.WidthPx;
          float v = (float)Height / (float)textureData.HeightPx;

          // The four points pair 0 or u and 0 or v with corner values from 0 to Width and 0 to
          // Height. Drawn with indices 0 to 3 as a triangle strip, they form two triangles.
          mPoints[0] = new GLPoint(0, v, 0, 0);
          mPoints[1] = new GLPoint(0, 0, 0, Height);
          mPoints[2] = new GLPoint(u, v, Width, 0);
          mPoints[3] = new GLPoint(u, 0, Width, Height);

          // Runs in OnPostInit and not in the constructor, because the texture size and the Layer
          // are only known once the panel has been added, and its size once it has been packed.
          mPointBuffer.Create();
          mPointBuffer.BufferPointData(mPoints, BufferUsageHint.StaticDraw);
          mPointBuffer.BufferIndexData(mIndices, BeginMode.TriangleStrip, BufferUsageHint.StaticDraw);
          mPointBuffer.TextureID = mGLTextureID;
        }
        #region Rendering

        public override void Render(UILayer pUILayer)
        {
          // The colour is set before the buffer is drawn, and the panel is drawn before
          // base.Render.
          GL.Color3(this.Color);
          mPointBuffer.Render();

          base.Render(pUILayer);
        }

        public override void OnDelete()
        {
          base.OnDelete();
          mPointBuffer.Delete();
        }
        #endregion
    }
}
