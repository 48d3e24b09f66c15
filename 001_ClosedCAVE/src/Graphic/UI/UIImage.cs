/*
 * Draws a textured rectangle as a UI element from one point buffer. The constructor makes the
 * buffer object, OnCreate creates it, and OnInit looks up the texture by resource ID and uploads
 * four corner points with a triangle-strip index list. Render draws the buffer, OnDelete frees it,
 * and Resize moves the corners and uploads them again.
 */
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.UI
{
  public class UIImage : UIElement
  {
    private string mResourceID;
    private GLPointBuffer mPointBuffer;

    private GLPoint[] mPoints = new GLPoint[4];
    /// <summary>
    /// As a triangle strip, indices 0,1,2,3 form the triangles (0,1,2) and (1,2,3), which together
    /// cover the rectangle.
    /// </summary>
    private ushort[] mIndices = new ushort[]
		{
			0, 1, 2, 3
		};
    private int mGLTextureID = 0;

    public UIImage(string pResourceID, int pWidth, int pHeight)
    {
      mResourceID = pResourceID;
      Width = pWidth;
      Height = pHeight;
      mPointBuffer = new GLPointBuffer();
    }

    public override void OnCreate(IGameLogic pGameLogic)
    {
      base.OnCreate(pGameLogic);
      mPointBuffer.Create();
    }

    public override void OnInit()
    {
      base.OnInit();
      var textureData = Layer.Graphics.Textures.GetTexture(mResourceID);
      mGLTextureID = textureData.GLTextureID;
      // update texture coordinates and vertices
      mPoints[0] = new GLPoint(0, 1, 0, 0);//top left
      // The last two values are the point's position, as Resize confirms by rewriting Position.
      // The vertical position grows toward the bottom, so the bottom corners sit at Height.
      mPoints[1] = new GLPoint(0, 0, 0, Height);//bottom left
      mPoints[2] = new GLPoint(1, 1, Width, 0);//top right 
      mPoints[3] = new GLPoint(1, 0, Width, Height);//bottom right 

      mPointBuffer.BufferPointData(mPoints, BufferUsageHint.StaticDraw);
      mPointBuffer.BufferIndexData(mIndices, BeginMode.TriangleStrip, BufferUsageHint.StaticDraw);
      mPointBuffer.TextureID = mGLTextureID;
    }

    public override void Render(UILayer pUILayer)
    {
      mPointBuffer.Render();
    }

    public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
    {
    }

    public override void OnDelete()
    {
      base.OnDelete();
      mPointBuffer.Delete();
    }

    public override void Resize(int pWidth, int pHeight)
    {
      base.Resize(pWidth, pHeight);
      // Only the coordinates that depend on size change, and the top-left corner stays at 0,0.
      // Example: resizing to 200x100 puts bottom-left at (0,100), top-right at (200,0) and
      // bottom-right at (200,100).
      mPoints[1].Position.Y = pHeight;
      mPoints[2].Position.X = Width;
      mPoints[3].Position.X = Width;
      mPoints[3].Position.Y = Height;
      mPointBuffer.BufferPointData(mPoints, BufferUsageHint.StaticDraw);
    }
  }
}
