/*
 * Immediate-mode OpenGL drawing helpers. DrawSprite fills an axis-aligned rectangle with a texture
 * tinted by a color, or with the plain color when the texture name is empty. DrawPopup builds a
 * bordered text box from two such rectangles and writes the text with the engine's writer.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Interface.Loading;
using ClosedCAVE.Graphic.Fonts;

namespace ClosedCAVE.Interface
{
    public class Graphics
    {

        public static void DrawSprite(string pTexture, int pX, int pY, int pWidth, int pHeight)
        {
            DrawSprite(pTexture, pX, pY, pWidth, pHeight, Color.White);
        }

        public static void DrawSprite(string pTexture, int pX, int pY, int pWidth, int pHeight, Color pColor)
        {
            // An empty name binds texture 0, so the quad shows only the tint color.
            if (pTexture != "")
                GL.BindTexture(TextureTarget.Texture2D, GameEngine.Texture.GetTexture(pTexture).GLTextureID);
            else
            {
                GL.BindTexture(TextureTarget.Texture2D, 0);
            }

            GL.Color4(pColor);

            // Four vertices as a triangle strip make two triangles covering the rectangle; texture
            // coordinate (0,0) lands at (pX, pY) and (1,1) at the opposite corner.
            GL.Begin(BeginMode.TriangleStrip);
            GL.TexCoord2(0, 0);
            GL.Vertex2(pX, pY);
            GL.TexCoord2(0, 1);
            GL.Vertex2(pX, pY + pHeight);
            GL.TexCoord2(1, 0);
            GL.Vertex2(pX + pWidth, pY);
            GL.TexCoord2(1, 1);
            GL.Vertex2(pX + pWidth, pY + pHeight);
            GL.End();

            // Unbinding here keeps later draws from inheriting this texture.
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        public static void DrawPopup(string pInfoText, int pX, int pY, int pWidth, int pHeight)
        {
            int margin = 5;

            IFont infoFont = GameEngine.Writer.LoadFont("Efja", 40, FontStyle.Regular);
            infoFont.SetColor(Color.Black);

            DrawSprite("", pX, pY, pWidth, pHeight, Color.Black);
            // The fill is inset by margin on each side, so with margin 5 a 200-wide popup shows a
            // 5-unit black border around a 190-wide fill; the text starts another margin inside
            // the fill.
            DrawSprite("", pX + margin, pY + margin, pWidth - 2 * margin, pHeight - 2 * margin, Color.Thistle);
            GameEngine.Writer.Write(pInfoText, infoFont, pX + 2* margin, pY + 2 * margin, 1, pWidth - 4 * margin);
        }

    }
}
