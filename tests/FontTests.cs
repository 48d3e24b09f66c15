using System;
using System.IO;
using System.Linq;
using ClosedCAVE;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.Fonts.FreeType;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Resources;
using Example;
using OpenTK.Graphics.OpenGL;
using Tao.FreeType;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Texture fonts rasterised by FreeType from the example's DejaVu Sans, preloaded, looked up and
    /// written with by GfxOpenTK2D.
    /// </summary>
    [Collection("Engine")]
    public class FontTests
    {
        private readonly EngineThread mEngine;

        public FontTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            mEngine.StartExample();
            // The first update creates the example's view, whose font then loads with the resources.
            mEngine.Step(20);
        }

        private static IGraphics Graphics
        {
            get { return ((ExampleView)GameEngine.Instance.GameLogic.Views.Items[0]).Graphics; }
        }

        /// <summary>Rows of a BGRA raster (one byte of alpha a pixel) that have any ink.</summary>
        private static int[] InkRows(byte[] pRaster, int pLineHeight)
        {
            int width = pRaster.Length / 4 / pLineHeight;
            return Enumerable.Range(0, pLineHeight)
                .Where(row => Enumerable.Range(0, width).Any(col => pRaster[(row * width + col) * 4 + 3] != 0))
                .ToArray();
        }

        [Fact]
        public void GlyphsAreRasterisedAtTheFontSizeOnOneBaseline()
        {
            IResourceFile tArchive = ResourceFileFactory.CreateFromUri("zipresource:" + Path.Combine(
                Path.GetDirectoryName(typeof(FontTests).Assembly.Location), "example", "resources", "textures.ira"));
            tArchive.Open();
            FreeTypeLib.Init();
            FreeTypeFont tFont = new FreeTypeFont();
            tFont.Init(tArchive.LoadResource("DejaVuSans.ttf").Buffer);

            // 12 pt at 96 dpi are 16 px an em. DejaVu Sans has 2048 units an em, its capitals are
            // 1493 high (11.7 px) and its descender 483 (3.8 px, so the baseline is 4 px up).
            RasteredFont tRaster = tFont.ToRasteredFont(new FontInfo("DejaVuSans", "DejaVuSans.ttf", 24, 12, 96, "Hxp\u00A0"));
            int[] tH = InkRows(tRaster['H'], 24);
            Assert.Equal(12, tH.Length);
            Assert.Equal(24 - 1 - 4, tH.Last());
            Assert.Equal(tH.Last(), InkRows(tRaster['x'], 24).Last());
            Assert.InRange(InkRows(tRaster['p'], 24).Last(), 24 - 4, 24 - 1);
            // The no-break space has a glyph without pixels.
            Assert.Empty(InkRows(tRaster['\u00A0'], 24));

            // A scalable font has no fixed bitmap sizes.
            IntPtr tFacePtr;
            FT_FaceRec tFace = FreeTypeLib.NewMemoryFace(tArchive.LoadResource("DejaVuSans.ttf").Buffer, out tFacePtr);
            Assert.Equal(0, FreeTypeLib.GetAvailableSizes(tFace).height);
            FreeTypeLib.DisposeFace(tFacePtr);
        }

        [Fact]
        public void FontsLoadOneAnUpdateWithTheirProgress()
        {
            var tProcess = new TextureFontLoadingProcess(1, 2);
            mEngine.Run(() =>
            {
                tProcess.Init(Graphics.Fonts);
                tProcess.LoadTextureFont(new FontInfo("first", "DejaVuSans.ttf"));
                tProcess.LoadTextureFont(new FontInfo("second", "DejaVuSans.ttf"));
                GameEngine.Instance.GameLogic.ProcessManager.AttachProcess(tProcess);
            });

            mEngine.Step(20);
            Assert.Equal(0.5f, tProcess.Progress);
            Assert.Equal("first", Graphics.Fonts.GetTextureFont("first", false).FontID);
            Assert.Throws<GameException>(() => Graphics.Fonts.GetTextureFont("second", false));

            mEngine.Step(40);
            Assert.Equal(1f, tProcess.Progress);
            Assert.True(tProcess.Dead);
            Assert.Equal("second", Graphics.Fonts.GetTextureFont("second", false).FontID);
        }

        [Fact]
        public void AnUnknownFontIdGetsTheFallbackFontOnceOneIsSet()
        {
            // Before the example's font has loaded there is no fallback.
            Assert.Throws<GameException>(() => Graphics.Fonts.GetTextureFont("Efja"));

            mEngine.Step(1500);
            TextureFont tFont = Graphics.Fonts.GetTextureFont(ExampleUI.FONT.FontID, false);
            Assert.Same(tFont, Graphics.Fonts.GetTextureFont("Efja"));
            Assert.Throws<GameException>(() => Graphics.Fonts.GetTextureFont("Efja", false));
            Assert.Throws<GameException>(() => Graphics.Fonts.SetFallbackFont("Efja"));
        }

        [Fact]
        public void TextWrapsAtTheWidthAndAtItsLineBreaks()
        {
            mEngine.Step(1500);
            // Lines of 32 px, written from y 500 down in a window-sized projection (y up).
            bool[,] tInk = mEngine.Run(() =>
            {
                TextureFont tFont = Graphics.Fonts.GetTextureFont(ExampleUI.FONT.FontID);
                int tWidth = 2 * (tFont['a'].WidthPx + tFont['b'].WidthPx) + 1;
                Graphics.BeforRenderFrame();
                GL.Viewport(0, 0, 1024, 768);
                GL.Scissor(0, 0, 1024, 768);
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                GL.Ortho(0, 1024, 0, 768, -100, 100);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
                Graphics.DrawText("ab ab\nab ab ab", new Vector3F(100, 500, 0), ExampleUI.FONT.FontID, tWidth);

                byte[] tRgb = new byte[1024 * 768 * 3];
                GL.ReadBuffer(ReadBufferMode.Back);
                GL.ReadPixels(0, 0, 1024, 768, PixelFormat.Rgb, PixelType.UnsignedByte, tRgb);
                bool[,] tResult = new bool[1024, 768];
                for (int i = 0; i < 1024 * 768; i++)
                    tResult[i % 1024, i / 1024] = tRgb[i * 3] + tRgb[i * 3 + 1] + tRgb[i * 3 + 2] > 0;
                return tResult;
            });

            // Line n covers y 500 - 32 n to 532 - 32 n; its ink from the first to the last column.
            Func<int, int[]> tColumns = n => Enumerable.Range(0, 1024)
                .Where(x => Enumerable.Range(500 - 32 * n, 32).Any(y => tInk[x, y])).ToArray();
            int[][] tLines = Enumerable.Range(0, 4).Select(tColumns).ToArray();

            // "ab ab", "ab ab", "ab": each line starts at the left, the last is shorter, no fourth.
            Assert.Equal(tLines[0].First(), tLines[1].First());
            Assert.Equal(tLines[0].Last(), tLines[1].Last());
            Assert.Equal(tLines[0].First(), tLines[2].First());
            Assert.True(tLines[2].Last() < tLines[1].Last() - 20);
            Assert.Empty(tLines[3]);
        }
    }
}
