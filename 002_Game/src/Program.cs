/*
 * Entry point: initializes the engine with this game's state manager, settings and window title,
 * then starts it.
 */
using ClosedCAVE;

namespace Game
{
    public class Program
    {
        static void Main(string[] args)
        {
            GameEngine.Instance.Init(
				new StateManager(), 
				new Settings(), 
				"Gottesdienst-Simulator MMXIV");
            GameEngine.Instance.Start();
        }
    }
}
