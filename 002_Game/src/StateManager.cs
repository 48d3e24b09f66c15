/*
 * Switches scenes: state 0 waits until over 3000 ms of updates have passed, registers event types
 * and opens the main menu; ChangeGameState handles play, menu and level requests.
 */
using ClosedCAVE;

namespace Game
{
    public class StateManager : GameStateManager
    {
        private int mTimeInState = 0;

        public override void OnUpdate(int pDeltaTime)
        {
            switch (mCurrentGameState)
            {
                case 0:
                    mTimeInState += pDeltaTime;
                    if (mTimeInState > 3000)
                    {
                        GameEvents.RegisterEventTypes(GameEngine.EventManager);
                        ChangeGameState("MainMenu");
                    }
                    break;
            }
        }

        public override void ChangeGameState(string pGameStateRequested)
        {
            switch (pGameStateRequested)
            {
                case "Play":
                    // Any earlier Game scene is removed and a new GameScene added, so each Play
                    // starts from a fresh scene.
                    GameEngine.SceneManager.RemoveScene("Game");
                    GameEngine.SceneManager.AddScene(new GameScene(), true);
                    GameEngine.SceneManager.DisableScene("MainMenu");
                    GameEngine.SceneManager.EnableScene("Game");
                    mCurrentGameState = 2;
                    break;
                case "MainMenu":
                    // The menu scene is created only if absent, so returning to the menu reuses
                    // the existing one.
                    if (!GameEngine.SceneManager.SceneExists("MainMenu")) {
						GameEngine.SceneManager.AddScene(new MainMenuScene(), true);
					}
                    GameEngine.SceneManager.DisableScene("Loading");
                    GameEngine.SceneManager.DisableScene("Game");
                    GameEngine.SceneManager.EnableScene("MainMenu");
                    mCurrentGameState = 1;
                    break;
                // NextLevel and RepeatLevel cast the Game scene to GameScene, so they require a
                // Play request to have added it.
                case "NextLevel":
                    ((GameScene)GameEngine.SceneManager["Game"]).NextLevel();
                    break;
                case "RepeatLevel":
                    ((GameScene)GameEngine.SceneManager["Game"]).RepeatLevel();
                    break;
            }
            base.ChangeGameState(pGameStateRequested);
        }
    }
}
