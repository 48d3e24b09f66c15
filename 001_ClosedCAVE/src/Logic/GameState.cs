namespace ClosedCAVE.Logic {
    public enum GameState {
        /// <summary>
        /// Initializing is the default value of 0.
        /// </summary>
        Initializing,
        Startup,
        LoadingResources,   // no need to exit this when all is alreay loaded
        Intro,
        MainMenu,

        GameSetup,
        GameLoading,
        GameInit,

        WaitingForPlayers,
        GameRunning,

        CustomState1,
        CustomState2,
    }


    public struct GameStateEventData {
        public GameState OldState;
        public GameState NewState;
    }
}
