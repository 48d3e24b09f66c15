/*
 * Checks the engine's UI toolkit inside the running game. One test puts a button in a label in a
 * new scene and clicks it with real mouse events through xdotool. The other draws a pop-up
 * directly and reads the back buffer. The constructor first steps past the loading screen to the
 * main menu.
 */
using System.Drawing;
using ClosedCAVE;
using ClosedCAVE.Interface;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine's Interface toolkit inside the game's engine: buttons in labels and pop-ups.
    /// </summary>
    [Collection("Engine")]
    public class InterfaceTests
    {
        private readonly EngineThread mEngine;

        public InterfaceTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            mEngine.StartGame();
            // The same step as GameTests.OpenMenu, past the loading screen.
            mEngine.Step(3100, 100);
        }

        [Fact]
        public void AButtonInALabelCallsItsHandlerWhenClicked()
        {
            int clicks = 0;
            // The button at 10,10 inside a label at 100,100 must sit at window x 110 to 210, y 110
            // to 150 for the asserted hit. So (150,130) lies on it, and PointToScreen turns it
            // into the screen point xdotool needs.
            Point screen = mEngine.Run(() =>
            {
                UILabel label = new UILabel(100, 100, 300, 200);
                UIButton button = new UIButton("OK", 10, 10, 100, 40);
                button.OnButtonClicked = () => clicks++;
                label.AddElement(button);
                var scene = new ClosedCAVE.Scene.Scene("Buttons");
                scene.AddLabel(label);
                GameEngine.SceneManager.AddScene(scene, true);
                GameEngine.SceneManager.EnableScene("Buttons");
                return GameEngine.Instance.Window.PointToScreen(new Point(150, 130));
            });

            EngineThread.Xdotool("mousemove " + screen.X + " " + screen.Y + " click 1");
            mEngine.Step(100);
            Assert.Equal(1, clicks);

            // 200 pixels right is window x 350, inside the label but past the button's right edge
            // at 210, so the count stays 1.
            EngineThread.Xdotool("mousemove " + (screen.X + 200) + " " + screen.Y + " click 1");   // beside the button
            mEngine.Step(100);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void APopupDrawsABorderedBoxWithWrappedText()
        {
            int textRows = mEngine.Run(() =>
            {
                GL.Clear(ClearBufferMask.ColorBufferBit);
                new ClosedCAVE.Scene.Scene("Popup").OnRender();   // the 2D setup of a scene
                ClosedCAVE.Interface.Graphics.DrawPopup("Eins zwei drei vier fuenf sechs sieben acht", 100, 100, 300, 300);
                // Read in the same Run as the drawing, before any buffer swap, so the back buffer
                // still holds the pop-up.
                return DarkRowsInside(110, 110, 280, 280);
            });
            Assert.Equal(Color.Black.ToArgb(), mEngine.Pixel(102, 102).ToArgb());
            Assert.Equal(Color.Thistle.ToArgb(), mEngine.Pixel(390, 390).ToArgb());
            // Over 100 rows with dark pixels means the sentence was wrapped onto several lines,
            // not drawn as one.
            Assert.True(textRows > 100, "the text goes on over several lines: " + textRows);
        }

        /// <summary>
        /// Reads a pWidth by pHeight block of the back buffer and counts rows that hold a pixel
        /// with a red byte below 64. The break counts each row once. GL counts rows from the
        /// bottom, so y is flipped against the 600-pixel window height: for y 110 and height 280
        /// the read starts at 600 - 110 - 280 = 210.
        /// </summary>
        private static int DarkRowsInside(int pX, int pY, int pWidth, int pHeight)
        {
            byte[] rgb = new byte[pWidth * pHeight * 3];
            GL.ReadBuffer(ReadBufferMode.Back);
            GL.ReadPixels(pX, 600 - pY - pHeight, pWidth, pHeight, PixelFormat.Rgb, PixelType.UnsignedByte, rgb);
            int rows = 0;
            for (int y = 0; y < pHeight; y++)
            {
                for (int x = 0; x < pWidth; x++)
                {
                    if (rgb[(y * pWidth + x) * 3] < 64)
                    {
                        rows++;
                        break;
                    }
                }
            }
            return rows;
        }
    }
}
