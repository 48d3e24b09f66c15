/*
 * Draws a rectangle centred on the node's origin as a four-vertex triangle strip, tinted with a
 * fixed color and optionally textured from a named resource. The constructor fills the vertices
 * once. OnAdd resolves the texture through the scene's texture store, and Render sets the color
 * before the base class draws the uploaded buffer.
 */
using System.Drawing;
using ClosedCAVE.Components;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.Scene
{
    public class RenderRectNode: RenderMeshNode<RenderComponent>
    {
        private string mResourceID;
        private Color mColor;
        private GLVertex[] mVertices = new GLVertex[4];
        /// <summary>
        /// In strip order these indices form triangles (0,1,2), which is lower left, lower right
        /// and upper left, and (1,2,3), which is lower right, upper left and upper right. Together
        /// they cover the whole rectangle.
        /// </summary>
        private ushort[] mIndices = new ushort[] { 0, 1, 2, 3 };

        protected override GLVertex[] Vertices
        {
            get { return mVertices; }
        }

        protected override ushort[] Indices
        {
            get { return mIndices; }
        }

        protected override BeginMode Mode
        {
            get { return BeginMode.TriangleStrip; }
        }

        public RenderRectNode(RenderComponent pOwner, float pWidth, float pHeight, Color pColor, string pResourceID = null, RenderPass pPass = RenderPass.Static)
            : base(pOwner, pPass)
        {
            mColor = pColor;
            mResourceID = pResourceID;

            // Halving centres the rectangle on the origin. For example, width 4 and height 2 give
            // corners running from (-2,-1) to (2,1).
            float halfWidth = pWidth / 2;
            float halfHeight = pHeight / 2;
            float minX = -halfWidth;
            float minY = -halfHeight;

            // Start with lower left
            mVertices[0].Position.X = minX;
            mVertices[0].Position.Y = minY;
            // Texture X follows width; Y runs from 1 at the bottom to 0 at the top, because images
            // are stored top row first (as in GfxOpenTK2D's sprites).
            mVertices[0].Texture.X = 0f;
            mVertices[0].Texture.Y = 1f;
            // Every vertex gets the same normal, (0,0,-1), facing along negative Z.
            mVertices[0].Normal.X = 0f;
            mVertices[0].Normal.Y = 0f;
            mVertices[0].Normal.Z = -1f;

            // Lower right
            mVertices[1].Position.X = halfWidth;
            mVertices[1].Position.Y = minY;
            mVertices[1].Texture.X = 1f;
            mVertices[1].Texture.Y = 1f;
            mVertices[1].Normal.X = 0f;
            mVertices[1].Normal.Y = 0f;
            mVertices[1].Normal.Z = -1f;

            // Upper left
            mVertices[2].Position.X = minX;
            mVertices[2].Position.Y = halfHeight;
            mVertices[2].Texture.X = 0f;
            mVertices[2].Texture.Y = 0f;
            mVertices[2].Normal.X = 0f;
            mVertices[2].Normal.Y = 0f;
            mVertices[2].Normal.Z = -1f;

            // Upper right
            mVertices[3].Position.X = halfWidth;
            mVertices[3].Position.Y = halfHeight;
            mVertices[3].Texture.X = 1f;
            mVertices[3].Texture.Y = 0f;
            mVertices[3].Normal.X = 0f;
            mVertices[3].Normal.Y = 0f;
            mVertices[3].Normal.Z = -1f;
        }

        public override void OnAdd(SceneLayer pScene)
        {
            // Without a resource ID the texture is left as it was.
            if (mResourceID != null)
                TextureID = pScene.View.Graphics.Textures.GetTexture(mResourceID).GLTextureID;
        }

        public override void Render(SceneLayer pScene)
        {
            // The color is set first so that the vertices drawn next take it. It stays in GL state
            // after this call.
            GL.Color3(mColor);
            base.Render(pScene);
        }
    }
}
