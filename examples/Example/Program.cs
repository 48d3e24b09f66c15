using ClosedCAVE;

namespace Example
{
    /// <summary>
    /// Starts the engine with the example's game logic, which walks the game states up to
    /// GameRunning and shows a human view.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The archive the engine opens at Init; the view's textures and the actors come from it too.
        /// </summary>
        public const string RESOURCES = "zipresource:resources/textures.ira";

        static void Main(string[] args)
        {
            GameEngine.Instance.Init(
                new GameStateManager(),
                new ExampleSettings(),
                "ClosedCAVE Example",
                new ExampleLogic());
            GameEngine.Instance.Start();
        }
    }
}
