using System.Drawing;
using ClosedCAVE;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's jobs, run through Program's way of starting the engine.
    /// </summary>
    [Collection("Engine")]
    public class GameTests
    {
        private readonly EngineThread mEngine;

        public GameTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            mEngine.StartGame();
        }

        private Color Pixel(int pX, int pY)
        {
            // Read from the back buffer, which still holds the last frame after the swap here (Mesa),
                // in window coordinates (y up).
            return mEngine.Run(() =>
            {
                byte[] rgb = new byte[3];
                GL.ReadBuffer(ReadBufferMode.Back);
                GL.ReadPixels(pX, 600 - 1 - pY, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, rgb);
                return Color.FromArgb(rgb[0], rgb[1], rgb[2]);
            });
        }

        [Fact]
        public void StartShowsTheLoadingScreenThenTheMainMenu()
        {
            mEngine.Step(500);
            Assert.True(mEngine.Run(() => GameEngine.SceneManager["Loading"].Enabled));
            Assert.Equal(Color.FromArgb(0x1a, 0x3a, 0x6b), Pixel(400, 300));   // logo.png

            mEngine.Step(3000);
            Assert.False(mEngine.Run(() => GameEngine.SceneManager["Loading"].Enabled));
            Assert.True(mEngine.Run(() => GameEngine.SceneManager["MainMenu"].Enabled));
            Assert.Equal(Color.FromArgb(0x7a, 0x4a, 0x21), Pixel(2 * 32 + 10, 7 * 32 + 10));   // bench.png
        }
    }
}
