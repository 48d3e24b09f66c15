using ClosedCAVE.Configuration;
using ClosedCAVE.Graphic;
using OpenTK;

namespace Game
{
    public class Settings : GameSettings
    {
		public Settings( )
        {
            // 125 appears to be width/height × 100: 800/600 ≈ 1.33.
            AspectRatio = 125;
            GraphicsWidth = 800;
            GraphicsHeight = 600;
            WindowState = WindowState.Normal;
            WindowWidth = 800;
            WindowHeight = 600;
            TargetFramerate = 60;
            TargetUpdaterate = 60;
            // Presumably milliseconds spent on event processing per cycle.
            EventProcessingMillis = 12;
        }
    }
}
