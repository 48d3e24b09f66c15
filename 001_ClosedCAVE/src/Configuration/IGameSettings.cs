/*
 * Declares read-only startup settings for graphics size, window state and size, and target frame
 * and update rates.
 */
using OpenTK;

namespace ClosedCAVE.Configuration {
    public interface IGameSettings {
        /* Graphics */
        int AspectRatio { get; }
        /// <summary>
        /// HumanView sizes its 3D camera, scene layer and UI layer from GraphicsWidth and
        /// GraphicsHeight.
        /// </summary>
        int GraphicsWidth { get; }
        int GraphicsHeight { get; }

        /* Window */
        WindowState WindowState { get; }
        int WindowWidth { get; }
        int WindowHeight { get; }

        /* Others */
        int TargetFramerate { get; }
        int TargetUpdaterate { get; }
        int EventProcessingMillis { get; }
    }
}
