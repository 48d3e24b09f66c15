using ClosedCAVE.Configuration;

namespace Example
{
    /// <summary>
    /// The engine's default settings with half their graphics size, 1280 x 1024 units in the same
    /// aspect ratio, so the text of GameEngine.Writer, whose fonts are sized in graphics units,
    /// shows at about 12 pixels in the 1024 x 768 window.
    /// </summary>
    public class ExampleSettings : DefaultGameSettings
    {
        public ExampleSettings()
        {
            GraphicsWidth = 1280;
            GraphicsHeight = 1024;
        }
    }
}
