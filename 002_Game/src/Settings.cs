/*
 * Configures an 800 by 600 normal window whose size matches the graphics resolution, targeting 60
 * frames and 60 updates per second.
 */
using ClosedCAVE.Configuration;
using ClosedCAVE.Graphic;
using OpenTK;

namespace Game
{
    public class Settings : GameSettings
    {
		public Settings( )
        {
            AspectRatio = 125;
            GraphicsWidth = 800;
            GraphicsHeight = 600;
            WindowState = WindowState.Normal;
            WindowWidth = 800;
            WindowHeight = 600;
            TargetFramerate = 60;
            TargetUpdaterate = 60;
            // Milliseconds spent on event processing per update.
            EventProcessingMillis = 12;
        }
    }
}
