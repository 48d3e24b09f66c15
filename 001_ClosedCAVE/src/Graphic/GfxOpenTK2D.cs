/*
 * Draws 2D sprites, bitmap-font text, filled rectangles and lines with immediate-mode OpenGL
 * through OpenTK, fetching textures and glyphs from the Textures and Fonts lookups.
 * BeforRenderFrame must run at the start of each frame: it enables depth, scissor, texturing,
 * blending and an alpha test, then clears color and depth, and every later draw relies on that
 * state. Each draw method binds or unbinds a texture and emits one quad or line between GL.Begin
 * and GL.End. Most draws that set a tint put back the shared Color afterwards. Text flows from the
 * DrawText overloads down to DrawChar, which draws one glyph and returns its width so the caller
 * can advance the pen; Write instead cuts glyphs out of a single fixed-grid sheet.
 */
using System;
using System.Linq;
using ClosedCAVE.Resources;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic
{
    /// <summary>
    /// Its only state of its own is the default font id; otherwise it works directly on the OpenGL
    /// state machine, so the order of draw calls decides which blend function, color and bound
    /// texture each draw inherits.
    /// </summary>
    public class GfxOpenTK2D : Graphics
    {
        #region Constants
        private const int backZ = -100;
        private const int frontZ = 0;
        /// <summary>
        /// Depth used by the DrawLine overloads that take only X and Y coordinates.
        /// </summary>
        private const int defaultZ = 50;
        #endregion

        #region Graphics Implementation
        public override void Init(IResourceFile pTextureResources, IResourceFile pFontResources)
        {
            base.Init(pTextureResources, pFontResources);
        }

        public override void BeforRenderFrame()
        {
            GL.Enable(EnableCap.ScissorTest);
            GL.Enable(EnableCap.DepthTest);
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.Blend);
            // Premultiplied-alpha blending is the frame default; any DrawSprite call switches to
            // SrcAlpha, OneMinusSrcAlpha and leaves that in place until this method runs again.
            GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.OneMinusSrcAlpha);
            // Alpha greater than 0 passes, so fully transparent texels are discarded and write no
            // depth; Write raises this threshold while it draws.
            GL.AlphaFunc(AlphaFunction.Greater, 0.0f);
            GL.Enable(EnableCap.AlphaTest);

            GL.ClearColor(Color.Black);
            // Depth is cleared along with color because the depth test is on; otherwise last
            // frame's depth values would hide this frame's quads.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);
        }

        public override void AfterRenderFrame()
        { }

        public override void ResetFont()
        {
            mFontID = "";
        }

        public override void SetFont(string pFontID)
        {
            mFontID = pFontID;
        }

        /// <summary>
        /// Uses the font id last stored by SetFont or ResetFont and draws the whole message from
        /// index 0.
        /// </summary>
        public override void DrawText(string pMessage, Vector3F pos)
        {
            DrawText(pMessage.ToCharArray(), pos, mFontID, 0, pMessage.Length);
        }

        public override void DrawText(string pMessage, Vector3F pos, string pFontID)
        {
            DrawText(pMessage.ToCharArray(), pos, pFontID, 0, pMessage.Length);
        }

        public override void DrawText(char[] pMessage, Vector3F pPos, string pFontID, int pIndex, int pLength)
        {
            // A null array draws nothing; pIndex and pLength are used as given, so the range must
            // lie inside pMessage.
            if (pMessage == null)
            {
                return;
            }

            TextureFont font = Fonts.GetTextureFont(pFontID, true);

            // used for the writing process
            Vector3F WritingPos = new Vector3F(pPos);

            // Pen position: X grows by each glyph's width, and Y drops by the font's line height
            // on each line feed, so lines stack toward smaller Y.
            for (int i = pIndex; i < pIndex + pLength; i++)
            {
                char currChar = pMessage[i];

                switch (currChar)
                {
                    case '\n':
                        {
                            /*
						 * new line
						 */
                            WritingPos.X = pPos.X;
                            // Example: with LineHeight 20 and pPos.Y 100, the second line is drawn
                            // at Y 80 and the third at 60, each starting again at pPos.X.
                            WritingPos.Y -= font.LineHeight;
                            break;
                        }
                    // Carriage returns are skipped, so CRLF text breaks once, on the LF.
                    case '\r':
                        {
                            break;
                        }
                    // Any other character, spaces included, is drawn as a glyph of the font, and
                    // the pen moves right by the width DrawChar returns.
                    default:
                        {
                            /*
						 * Render character
						 */

                            WritingPos.X += DrawChar(currChar, WritingPos, font);

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Only non-space glyph widths count toward pMaxWidthPerLine, from the start of each line. The
        /// index of the most recent space is kept as the preferred break point, and 0 means no space
        /// has been seen yet in the line.
        /// </summary>
        public override void DrawText(string pMessage, Vector3F pPosition, string pFontId, int pMaxWidthPerLine)
        {
            // A glyph is looked up for every character, but only non-space, non-newline widths are
            // added to the line total.
            TextureFont font = Fonts.GetTextureFont(pFontId, true);

            int lastSpace = 0;
            int currLength = 0;

            // split string if needed otherwise just draw it
            for (int i = 0; i < pMessage.Length; i++)
            {
                TextureData tex = font[pMessage[i]];

                // space
                if (pMessage[i] == ' ')
                {
                    lastSpace = i;
                }
                else if (pMessage[i] == '\n') // a line break of the text starts a new line
                {
                    // A newline already in the text resets the line width and forgets the last
                    // space, so a later break never reaches back across it.
                    lastSpace = 0;
                    currLength = 0;
                }
                else // no space
                {
                    currLength += tex.WidthPx;
                }

                // Reaching the limit exactly also breaks. Example with 10px glyphs, limit 30 and
                // "abcd": c brings the count to 30, so a newline goes in before c, giving
                // "ab\ncd". The loop then meets c again and counts it as the first glyph of the
                // new line.
                if (currLength >= pMaxWidthPerLine)
                {
                    if (lastSpace == 0)
                    {
                        pMessage = pMessage.Insert(i, "\n");
                        currLength = 0;
                    }
                    else // split string at last space, which becomes the line break
                    {
                        // The space becomes the newline, and i is set to it, so after the loop's
                        // increment the word after it is measured again from zero. Example with
                        // 10px glyphs, limit 30 and "ab cd": the space is at index 2, c reaches
                        // 30, the text becomes "ab\ncd", and scanning resumes at c.
                        pMessage = pMessage.Remove(lastSpace, 1).Insert(lastSpace, "\n");
                        i = lastSpace;
                        lastSpace = 0;

                        currLength = 0;
                    }
                }
            }

            // The wrapped string is drawn through the ordinary newline handling of DrawText,
            // starting at pPosition.
            DrawText(pMessage, pPosition, pFontId);
        }

        #region DrawSprite

        #region DrawSprite vec 100%
        /// <summary>
        /// The quad spans the texture's pixel size times pScale from pos toward larger X and Y; a
        /// 32x16 texture at pScale 2 covers 64 by 32 units. Texture t runs from 1 on the lower-Y
        /// edge to 0 on the upper edge.
        /// </summary>
        public override void DrawSprite(string pResourceID, Vector3F pos, float pScale = 1)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float texWidth = texture.WidthPx * pScale;
            float texHeight = texture.HeightPx * pScale;
                    
            float H = pos.X;
            float V = pos.Y;

            float H2 = H + texWidth;
            float V2 = V + texHeight;

            GL.Enable(EnableCap.Blend);
            // This straight-alpha blend function stays set after the draw and replaces the frame's
            // One, OneMinusSrcAlpha for every later draw.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Begin(BeginMode.Quads);

            // No color is set here, so the quad takes whatever GL color the previous call left
            // current.
            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pos.Z); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pos.Z); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pos.Z); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pos.Z); // H, V2

            GL.End();
        }

        /// <summary>
        /// Stretches the whole texture over pWidth by pHeight and ignores its pixel size; otherwise
        /// it matches the scaled overload.
        /// </summary>
        public override void DrawSprite(string pResourceID, Vector3F pos, float pWidth, float pHeight)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);
            
            float H = pos.X;
            float V = pos.Y;

            float H2 = H + pWidth;
            float V2 = V + pHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pos.Z); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pos.Z); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pos.Z); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pos.Z); // H, V2

            GL.End();
        }

        /// <summary>
        /// Same scaled quad as the Vector3F overload, with the position passed as separate floats.
        /// </summary>
        public override void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pScale = 1)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float texWidth = texture.WidthPx * pScale;
            float texHeight = texture.HeightPx * pScale;

            float H = pX;
            float V = pY;

            float H2 = H + texWidth;
            float V2 = V + texHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pZ); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pZ); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pZ); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pZ); // H, V2

            GL.End();
        }

        /// <summary>
        /// Same stretched quad as the Vector3F overload, with the position passed as separate
        /// floats.
        /// </summary>
        public override void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pWidth, float pHeight)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float H = pX;
            float V = pY;

            float H2 = H + pWidth;
            float V2 = V + pHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pZ); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pZ); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pZ); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pZ); // H, V2

            GL.End();
        }
        #endregion

        #region DrawSprite vec 99%

        /// <summary>
        /// Tinted variant: the color is set before GL.Begin so it applies to all four vertices. The
        /// shared Color is put back afterwards so later untinted draws are not tinted.
        /// </summary>
        public override void DrawSprite(string pResourceID, Vector3F pos, Color pColor, float pScale = 1)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float texWidth = texture.WidthPx * pScale;
            float texHeight = texture.HeightPx * pScale;

            float H = pos.X;
            float V = pos.Y;

            float H2 = H + texWidth;
            float V2 = V + texHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Color4(pColor);
            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pos.Z); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pos.Z); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pos.Z); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pos.Z); // H, V2

            GL.End();

            GL.Color4(Color);

        }

        /// <summary>
        /// Tinted, stretched quad; it restores the shared Color like the scaled tinted overload.
        /// </summary>
        public override void DrawSprite(string pResourceID, Vector3F pos, float pWidth, float pHeight, Color pColor)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float H = pos.X;
            float V = pos.Y;

            float H2 = H + pWidth;
            float V2 = V + pHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Color4(pColor);
            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pos.Z); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pos.Z); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pos.Z); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pos.Z); // H, V2

            GL.End();

            GL.Color4(Color);
        }

        /// <summary>
        /// Tinted, scaled quad with separate float coordinates.
        /// </summary>
        public override void DrawSprite(string pResourceID, float pX, float pY, float pZ, Color pColor, float pScale = 1)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float texWidth = texture.WidthPx * pScale;
            float texHeight = texture.HeightPx * pScale;

            float H = pX;
            float V = pY;

            float H2 = H + texWidth;
            float V2 = V + texHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Color4(pColor);
            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pZ); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pZ); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pZ); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pZ); // H, V2

            GL.End();

            GL.Color4(Color);
        }

        /// <summary>
        /// Tinted, stretched quad with separate float coordinates.
        /// </summary>
        public override void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pWidth, float pHeight, Color pColor)
        {
            TextureData texture = Textures.GetTexture(pResourceID);

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float H = pX;
            float V = pY;

            float H2 = H + pWidth;
            float V2 = V + pHeight;

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.Color4(pColor);
            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(H, V, pZ); // H, V
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(H2, V, pZ); // H2, V
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(H2, V2, pZ); // H2, V2
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(H, V2, pZ); // H, V2

            GL.End();

            GL.Color4(Color);
        }
        #endregion

        #endregion

        #region Write
        /// <summary>
        /// Draws fixed-size text from one glyph sheet, named pFontFile plus ".png". Each character
        /// is a square of pSize units, placed pSize apart to the right of pX.
        /// </summary>
        public override void Write(string pMessage, float pX, float pY, float pZ, string pFontFile, float pSize, Color pColor)
        {
            TextureData tex = Textures.GetTexture(pFontFile + ".png");
            GL.BindTexture(TextureTarget.Texture2D, tex.GLTextureID);

            float H = pX;
            float V = pY;

            float H2 = H + pSize;
            float V2 = V + pSize;

            // Blending is turned off for this text. The alpha test at 0.5 alone decides which
            // texels are kept: those with alpha above 0.5, the glyphs, pass.
            GL.Disable(EnableCap.Blend);
            GL.Enable(EnableCap.AlphaTest);
            GL.AlphaFunc(AlphaFunction.Greater, 0.5f);


            // Horizontal pen offset in whole units. It grows by (int)pSize per character, so a
            // pSize of 10.7 advances 10 while each quad stays 10.7 wide.
            int offset = 0;
            // A character's index in this string picks its sheet cell. The four spaces fill
            // indices 44 to 47, so 'A' sits at 48, the first cell of the second column.
            string sheetChars = "abcdefghijklmnopqrstuvwxyz0123456789.,_|[]()    ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            for (int i = 0; i < pMessage.Length; i++)
            {
                char actualchar = pMessage[i];

                int y = 0;
                int x = 0;

                // Each cell is 64 pixels square in a sheet treated as 256 by 3072, which gives 4
                // columns of 48 cells.
                int delta = 64;

                float maxX = 256;
                float maxY = 3072;

                // Spaces and characters missing from the sheet only advance the pen. The explicit
                // space check matters because a space would otherwise match index 44 and draw that
                // cell.
                if (actualchar == ' ' || !sheetChars.Contains(actualchar.ToString()))
                {
                    offset += (int)pSize;
                }
                else
                {
                    for (int u = 0; u < sheetChars.Length; u++)
                    {
                        if (sheetChars[u] == actualchar)
                        {
                            // Example: 'b' (u 1) gives x 0, y 64; 'A' (u 48) gives x 64, y 0.
                            x = (u / 48) * delta;
                            y = (u % 48) * delta;
                            break;
                        }
                    }

                    // The row offset y, normalized by 3072, is used as the s coordinate, and the
                    // column offset x, normalized by 256, as t. t runs from normX2 on the lower-Y
                    // edge to normX on the upper one.
                    float normX = x / maxX;
                    float normY = y / maxY;
                    float normX2 = (x + delta) / maxX;
                    float normY2 = (y + delta) / maxY;
                    
                    // These filters apply to the bound sheet texture: linear when minified,
                    // nearest when magnified.
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);

                    GL.Color4(pColor);
                    GL.Begin(BeginMode.Quads);
                    GL.TexCoord2(normY, normX2); GL.Vertex3(H + offset, V, pZ);
                    GL.TexCoord2(normY2, normX2); GL.Vertex3(H2 + offset, V, pZ);
                    GL.TexCoord2(normY2, normX); GL.Vertex3(H2 + offset, V2, pZ);
                    GL.TexCoord2(normY, normX); GL.Vertex3(H + offset, V2, pZ);

                    offset += (int)pSize;

                    GL.End();

                    // Each glyph restores the shared Color; the next glyph sets pColor again
                    // before its quad.
                    GL.Color4(Color);
                }

            }

            // Blending and the frame's alpha test (BeforRenderFrame) are restored for later draws.
            GL.Enable(EnableCap.Blend);
            GL.AlphaFunc(AlphaFunction.Greater, 0.0f);
        }
        #endregion

        #region DrawRect

        #region DrawRect vec 100%
        /// <summary>
        /// Fills an untextured quad from pStart to pEnd in the current GL color. The two side
        /// corners take the mean of both Z values, so with Z 0 and 10 the corners get 0, 5, 10 and
        /// 5. That keeps the quad planar, tilted between the two depths.
        /// </summary>
        public override void DrawRect(Vector3F pStart, Vector3F pEnd)
        {
            // disable texture 
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.Begin(BeginMode.Quads);
            GL.Vertex3(pStart.X, pStart.Y, pStart.Z); // H, V
            GL.Vertex3(pEnd.X, pStart.Y, (pEnd.Z + pStart.Z) / 2); // H2, V
            GL.Vertex3(pEnd.X, pEnd.Y, pEnd.Z); // H2, V2
            GL.Vertex3(pStart.X, pEnd.Y, (pEnd.Z + pStart.Z) / 2); // H, V2
            GL.End();
        }

        /// <summary>
        /// Same quad in pColor, with the shared Color restored afterwards.
        /// </summary>
        public override void DrawRect(Vector3F pStart, Vector3F pEnd, Color pColor)
        {
            // disable texture 
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.Color4(pColor);

            GL.Begin(BeginMode.Quads);
            GL.Vertex3(pStart.X, pStart.Y, pStart.Z); // H, V
            GL.Vertex3(pEnd.X, pStart.Y, (pEnd.Z + pStart.Z) / 2); // H2, V
            GL.Vertex3(pEnd.X, pEnd.Y, pEnd.Z); // H2, V2
            GL.Vertex3(pStart.X, pEnd.Y, (pEnd.Z + pStart.Z) / 2); // H, V2
            GL.End();

            GL.Color4(Color);
        }
        #endregion

        #region DrawRect vec 99%
        /// <summary>
        /// Flat quad at the single depth pZ, with corners (x1,y1), (x2,y1), (x2,y2), (x1,y2), drawn
        /// in the current GL color.
        /// </summary>
        public override void DrawRect(float pX1, float pY1, float pX2, float pY2, float pZ)
        {
            // disable texture 
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.Begin(BeginMode.Quads);
            GL.Vertex3(pX1, pY1, pZ); // H, V
            GL.Vertex3(pX2, pY1, pZ); // H2, V
            GL.Vertex3(pX2, pY2, pZ); // H2, V2
            GL.Vertex3(pX1, pY2, pZ); // H, V2
            GL.End();
        }

        public override void DrawRect(float pX1, float pY1, float pX2, float pY2, float pZ, Color pColor)
        {
            // disable texture 
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.Color4(pColor);

            GL.Begin(BeginMode.Quads);
            GL.Vertex3(pX1, pY1, pZ); // H, V
            GL.Vertex3(pX2, pY1, pZ); // H2, V
            GL.Vertex3(pX2, pY2, pZ); // H2, V2
            GL.Vertex3(pX1, pY2, pZ); // H, V2
            GL.End();

            // Resets to white rather than to the shared Color, unlike the other tinted draws.
            GL.Color4(Color.White);
        }
        #endregion

        #endregion

        #region DrawLine

        #region DrawLine vec 100%
        /// <summary>
        /// Texturing is switched off for the line and back on afterwards, since BeforRenderFrame
        /// leaves Texture2D enabled. The start vertex is red and the end green, and no color is
        /// restored, so the GL color stays green after the call.
        /// </summary>
        public override void DrawLine(Vector3F pStart, Vector3F pEnd)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Begin(BeginMode.Lines);

            GL.Color4(1.0f, 0.0f, 0.0f, 1.0f);
            GL.Vertex3(pStart.X, pStart.Y, pStart.Z);

            GL.Color4(0.0f, 1.0f, 0.0f, 1.0f);
            GL.Vertex3(pEnd.X, pEnd.Y, pEnd.Z);

            GL.End();
            GL.Enable(EnableCap.Texture2D);
        }

        /// <summary>
        /// The color set before GL.Begin applies to both vertices; the shared Color is restored
        /// afterwards.
        /// </summary>
        public override void DrawLine(Vector3F pStart, Vector3F pEnd, Color pColor)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Color4(pColor);
            GL.Begin(BeginMode.Lines);

            GL.Vertex3(pStart.X, pStart.Y, pStart.Z);

            GL.Vertex3(pEnd.X, pEnd.Y, pEnd.Z);

            GL.End();
            GL.Color4(Color);
            GL.Enable(EnableCap.Texture2D);
        }
        #endregion

        #region DrawLine vec 99%
        /// <summary>
        /// Same red-to-green line as the Vector3F overload, but flat at defaultZ (50).
        /// </summary>
        public override void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Begin(BeginMode.Lines);

            GL.Color4(1.0f, 0.0f, 0.0f, 1.0f);
            GL.Vertex3(pStartX, pStartY, defaultZ);

            GL.Color4(0.0f, 1.0f, 0.0f, 1.0f);
            GL.Vertex3(pEndX, pEndY, defaultZ);

            GL.End();
            GL.Enable(EnableCap.Texture2D);
        }

        /// <summary>
        /// Tinted line at defaultZ, restoring the shared Color.
        /// </summary>
        public override void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, Color pColor)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Color4(pColor);
            GL.Begin(BeginMode.Lines);

            GL.Vertex3(pStartX, pStartY, defaultZ);

            GL.Vertex3(pEndX, pEndY, defaultZ);

            GL.End();
            GL.Color4(Color);
            GL.Enable(EnableCap.Texture2D);
        }

        /// <summary>
        /// Red-to-green line at the given depth pZ.
        /// </summary>
        public override void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, float pZ)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Begin(BeginMode.Lines);

            GL.Color4(1.0f, 0.0f, 0.0f, 1.0f);
            GL.Vertex3(pStartX, pStartY, pZ);

            GL.Color4(0.0f, 1.0f, 0.0f, 1.0f);
            GL.Vertex3(pEndX, pEndY, pZ);

            GL.End();
            GL.Enable(EnableCap.Texture2D);
        }

        /// <summary>
        /// Tinted line at the given depth pZ, restoring the shared Color.
        /// </summary>
        public override void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, float pZ, Color pColor)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Color4(pColor);
            GL.Begin(BeginMode.Lines);

            GL.Vertex3(pStartX, pStartY, pZ);

            GL.Vertex3(pEndX, pEndY, pZ);

            GL.End();
            GL.Color4(Color);
            GL.Enable(EnableCap.Texture2D);
        }
        #endregion

        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Looks up the font by id and delegates, for callers that hold only a font id.
        /// </summary>
        public float DrawChar(char pChar, Vector3F pPos, string pFontID)
        {
            return DrawChar(pChar, pPos, Fonts.GetTextureFont(pFontID, true));
        }

        /// <summary>
        /// Draws one glyph as a quad of the glyph texture's pixel width by the font's line height,
        /// starting at pPos and growing toward larger X and Y. Returns that width so DrawText can
        /// advance its pen.
        /// </summary>
        public float DrawChar(char pChar, Vector3F pPos, TextureFont pFont)
        {
            TextureData texture = pFont[pChar];

            GL.BindTexture(TextureTarget.Texture2D, texture.GLTextureID);

            float endX = pPos.X + texture.WidthPx;
            float endY = pPos.Y + pFont.LineHeight;

            // Every glyph is tinted with the shared Color, so a color left by an earlier draw does
            // not carry into text.
            GL.Color4(Color);
            // Filters are set on each glyph texture as it is bound: linear when minified, nearest
            // when magnified.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(pPos.X, pPos.Y, pPos.Z); // TOP LEFT
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(endX, pPos.Y, pPos.Z); // TOP RIGHT
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(endX, endY, pPos.Z); // BOTTOM RIGHT
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(pPos.X, endY, pPos.Z); // BOTTOM LEFT
            GL.End();

            return texture.WidthPx;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Font id used by DrawText(string, Vector3F); SetFont and ResetFont are its only writers
        /// besides this initializer.
        /// </summary>
        private string mFontID = "";

        private static readonly string TAG = Log.Tag(typeof(GfxOpenTK2D));
        #endregion
    }
}
