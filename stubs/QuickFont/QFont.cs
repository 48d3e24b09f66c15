// Stand-in for the QuickFont library (QFont, its render options and TransformViewport), which no
// package serves. Written from the callers in 001_ClosedCAVE/src/Graphic/Fonts/QuickFont: the
// characters 32..255 are rasterised once per QFont with System.Drawing into a texture atlas and
// drawn as textured quads in immediate mode (y down, the text's top-left at the given position):
// in the current GL transform, or, with Options.TransformToViewport set, in pixels of that viewport
// at the point the current transform projects the position to. The enums come from
// src/QuickFont/QFontEnums.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace QuickFont
{
    /// <summary>
    /// The viewport the text is meant for: its glyphs keep their pixel size in it, whatever the
    /// current projection and model-view.
    /// </summary>
    public class TransformViewport
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public TransformViewport(float pX, float pY, float pWidth, float pHeight)
        {
            X = pX;
            Y = pY;
            Width = pWidth;
            Height = pHeight;
        }
    }

    public class QFontRenderOptions
    {
        /// <summary>
        /// Colour (with alpha) the text is drawn in.
        /// </summary>
        public Color Colour { get; set; } = Color.White;

        public TransformViewport TransformToViewport { get; set; }
    }

    public class QFont
    {
        private const int FirstChar = 32;
        private const int LastChar = 255;
        private const int AtlasWidth = 1024;
        private const string FallbackFontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        public QFontRenderOptions Options { get; private set; }

        // Kept alive: a family from a PrivateFontCollection is only valid as long as the collection.
        private PrivateFontCollection mFontCollection;
        private Bitmap mAtlas;
        private int mTextureID;
        private Rectangle[] mCells = new Rectangle[LastChar - FirstChar + 1];
        private float[] mAdvances = new float[LastChar - FirstChar + 1];
        private int mPadding;
        private float mLineHeight;

        /// <summary>
        /// Loads pFontFile if it exists, else DejaVu Sans, else the generic sans serif font.
        /// pSize is in pixels.
        /// </summary>
        public QFont(string pFontFile, float pSize, FontStyle pStyle)
        {
            Options = new QFontRenderOptions();

            using (Bitmap measureBitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(measureBitmap))
            using (Font font = LoadFont(pFontFile, pSize, pStyle, g))
            {
                BuildAtlas(font, pSize, g);
            }
        }

        /// <summary>
        /// Creates the font and measures its line height (mLineHeight) with pGraphics.
        /// </summary>
        private Font LoadFont(string pFontFile, float pSize, FontStyle pStyle, Graphics pGraphics)
        {
            string file = File.Exists(pFontFile) ? pFontFile : (File.Exists(FallbackFontFile) ? FallbackFontFile : null);
            if (file == null)
            {
                Font genericFont = new Font(FontFamily.GenericSansSerif, pSize, pStyle, GraphicsUnit.Pixel);
                mLineHeight = genericFont.GetHeight(pGraphics);
                return genericFont;
            }

            mFontCollection = new PrivateFontCollection();
            mFontCollection.AddFontFile(file);
            FontFamily family = mFontCollection.Families[0];
            Font font = null;
            try
            {
                font = new Font(family, pSize, pStyle, GraphicsUnit.Pixel);
                mLineHeight = font.GetHeight(pGraphics);
                return font;
            }
            catch (ArgumentException)
            {
                // libgdiplus (Mono) fails on fonts of a PrivateFontCollection ("FontFamilyNotFound").
                // The family is then taken by its name from the system fonts, where fontconfig
                // finds it (DejaVu Sans is installed) or substitutes a similar one.
                if (font != null)
                {
                    font.Dispose();
                }
                font = new Font(family.Name, pSize, pStyle, GraphicsUnit.Pixel);
                mLineHeight = font.GetHeight(pGraphics);
                return font;
            }
        }

        private void BuildAtlas(Font pFont, float pSize, Graphics pGraphics)
        {
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            mPadding = (int)Math.Ceiling(pSize / 4) + 1;
            int cellHeight = (int)Math.Ceiling(mLineHeight) + 2 * mPadding;

            // Lay the cells out in rows of the atlas width
            int x = 0;
            int y = 0;
            for (int i = 0; i < mCells.Length; i++)
            {
                mAdvances[i] = pGraphics.MeasureString(((char)(FirstChar + i)).ToString(), pFont, PointF.Empty, format).Width;
                int cellWidth = (int)Math.Ceiling(mAdvances[i]) + 2 * mPadding;
                if (x + cellWidth > AtlasWidth)
                {
                    x = 0;
                    y += cellHeight;
                }
                mCells[i] = new Rectangle(x, y, cellWidth, cellHeight);
                x += cellWidth;
            }

            mAtlas = new Bitmap(AtlasWidth, y + cellHeight, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(mAtlas))
            {
                g.Clear(Color.Transparent);
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                for (int i = 0; i < mCells.Length; i++)
                {
                    g.DrawString(((char)(FirstChar + i)).ToString(), pFont, Brushes.White, mCells[i].X + mPadding, mCells[i].Y + mPadding, format);
                }
            }

            // Glyphs are white, only alpha carries the shape. Making every texel white keeps the
            // filtered edges from darkening towards the transparent black around them.
            BitmapData data = mAtlas.LockBits(new Rectangle(0, 0, mAtlas.Width, mAtlas.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int[] pixels = new int[mAtlas.Width * mAtlas.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] |= 0x00FFFFFF;
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            mAtlas.UnlockBits(data);
        }

        /// <summary>
        /// Uploads the atlas on first use, when a GL context surely exists.
        /// </summary>
        private void UploadAtlas()
        {
            mTextureID = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, mTextureID);
            BitmapData data = mAtlas.LockBits(new Rectangle(0, 0, mAtlas.Width, mAtlas.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, data.Width, data.Height, 0,
                OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
            mAtlas.UnlockBits(data);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
        }

        public void Print(string pText, Vector3 pPosition)
        {
            PrintLines(pText, float.PositiveInfinity, QFontAlignment.Left, pPosition);
        }

        /// <summary>
        /// Wraps the text at pMaxWidth on word boundaries.
        /// </summary>
        public void Print(string pText, float pMaxWidth, QFontAlignment pAlignment, Vector3 pPosition)
        {
            PrintLines(pText, pMaxWidth, pAlignment, pPosition);
        }

        public void Print(string pText, QFontAlignment pAlignment, Vector3 pPosition)
        {
            PrintLines(pText, float.PositiveInfinity, pAlignment, pPosition);
        }

        private void PrintLines(string pText, float pMaxWidth, QFontAlignment pAlignment, Vector3 pPosition)
        {
            if (mTextureID == 0)
            {
                UploadAtlas();
            }

            TransformViewport viewport = Options.TransformToViewport;
            if (viewport != null)
            {
                // The position goes through the current transform to normalised device coordinates
                // and from there to the viewport's pixels (y down from its top); the depth stays.
                Matrix4 modelView, projection;
                GL.GetFloat(GetPName.ModelviewMatrix, out modelView);
                GL.GetFloat(GetPName.ProjectionMatrix, out projection);
                Vector4 clip = Vector4.Transform(new Vector4(pPosition, 1), modelView * projection);
                pPosition = new Vector3(viewport.X + (clip.X / clip.W + 1) / 2 * viewport.Width,
                    viewport.Y + (1 - clip.Y / clip.W) / 2 * viewport.Height, -clip.Z / clip.W);
                GL.MatrixMode(MatrixMode.Projection);
                GL.PushMatrix();
                GL.LoadIdentity();
                GL.Ortho(viewport.X, viewport.X + viewport.Width, viewport.Y + viewport.Height, viewport.Y, -1, 1);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.PushMatrix();
                GL.LoadIdentity();
            }

            GL.BindTexture(TextureTarget.Texture2D, mTextureID);
            GL.Color4(Options.Colour);
            GL.Begin(PrimitiveType.Quads);

            float y = pPosition.Y;
            foreach (string line in WrapLines(pText, pMaxWidth))
            {
                // Centre centres every line on the given X, everything else is left aligned
                float x = pPosition.X - (pAlignment == QFontAlignment.Centre ? MeasureLine(line) / 2 : 0);
                foreach (char c in line)
                {
                    if (c < FirstChar || c > LastChar)
                    {
                        continue;
                    }
                    int i = c - FirstChar;
                    Rectangle cell = mCells[i];
                    // Snapped to whole pixels so the glyphs stay sharp
                    float left = (float)Math.Round(x) - mPadding;
                    float top = (float)Math.Round(y) - mPadding;
                    float u1 = (float)cell.Left / mAtlas.Width;
                    float u2 = (float)cell.Right / mAtlas.Width;
                    float v1 = (float)cell.Top / mAtlas.Height;
                    float v2 = (float)cell.Bottom / mAtlas.Height;

                    GL.TexCoord2(u1, v1); GL.Vertex3(left, top, pPosition.Z);
                    GL.TexCoord2(u2, v1); GL.Vertex3(left + cell.Width, top, pPosition.Z);
                    GL.TexCoord2(u2, v2); GL.Vertex3(left + cell.Width, top + cell.Height, pPosition.Z);
                    GL.TexCoord2(u1, v2); GL.Vertex3(left, top + cell.Height, pPosition.Z);

                    x += mAdvances[i];
                }
                y += mLineHeight;
            }

            GL.End();
            GL.BindTexture(TextureTarget.Texture2D, 0);

            if (viewport != null)
            {
                GL.MatrixMode(MatrixMode.Projection);
                GL.PopMatrix();
                GL.MatrixMode(MatrixMode.Modelview);
                GL.PopMatrix();
            }
        }

        /// <summary>
        /// Splits at "\n" and then greedily at spaces so no line is wider than pMaxWidth (a single
        /// word wider than that gets a line of its own).
        /// </summary>
        private List<string> WrapLines(string pText, float pMaxWidth)
        {
            List<string> lines = new List<string>();
            foreach (string paragraph in pText.Split('\n'))
            {
                string line = null;
                foreach (string word in paragraph.Split(' '))
                {
                    if (line == null)
                    {
                        line = word;
                    }
                    else if (line.Length > 0 && MeasureLine(line + " " + word) > pMaxWidth)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line += " " + word;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        private float MeasureLine(string pLine)
        {
            float width = 0;
            foreach (char c in pLine)
            {
                if (c >= FirstChar && c <= LastChar)
                {
                    width += mAdvances[c - FirstChar];
                }
            }
            return width;
        }
    }
}
