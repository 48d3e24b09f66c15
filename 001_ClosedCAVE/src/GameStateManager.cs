/*
 * Listens for game-state change events and acts on the requested state name; this base version
 * only reacts to "Exit" by closing the engine window. OnInit must be called to register the
 * listener before any change request can reach ChangeGameState.
 */
using ClosedCAVE.Events;

namespace ClosedCAVE
{
    public class GameStateManager
    {
        protected int mCurrentGameState = 0;

        public GameStateManager()
        {
        }

        public void OnInit()
        {
            GameEngine.EventManager.RegisterEventListener(SystemEvents.CHANGE_GAME_STATE.EventType, // notify me of game state changes -> ChangeGameState
                                                               OnGameStateChangeRequested);
        }

        public virtual void OnUpdate(int pDeltaTime)
        {
        }
        

        private void OnGameStateChangeRequested(int pEventType, object pEventData)
        {
            // The event payload must be the state name as a string; any other non-null type makes
            // the cast throw.
            ChangeGameState((string)pEventData);
        }

        public virtual void ChangeGameState(string pGameStateRequested)
        {
            if (pGameStateRequested == "Exit")
            {
                GameEngine.Instance.Window.Close();
            }
        }
    }
}
