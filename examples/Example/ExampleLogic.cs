/*
 * Builds the actor factory over the resource archive named by Program.RESOURCES and supplies the
 * processes for the startup, game init and main menu states: example-specific ones for the first
 * two and the engine's own MainMenuProcess for the menu. Each state change only adds a log line.
 */
using ClosedCAVE;
using ClosedCAVE.Actors;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Logic;
using ClosedCAVE.Resources;

namespace Example
{
    /// <summary>
    /// The example's game logic: it names the processes of its states and logs every state change.
    /// </summary>
    public class ExampleLogic : GameLogic
    {
        private static readonly string TAG = Log.Tag(typeof(ExampleLogic));

        public ExampleLogic()
        {
            // The factory gets this logic and reads actor files such as player.xml from the
            // archive.
            ActorFactory = new ActorFactory(this, ResourceFileFactory.CreateFromUri(Program.RESOURCES));
        }

        public override StartupProcess CreateStartupProcess()
        {
            return new ExampleStartupProcess(this);
        }

        public override GameInitProcess CreateGameInitProcess()
        {
            return new ExampleGameInitProcess(this);
        }

        public override MainMenuProcess CreateMainMenuProcess()
        {
            return new MainMenuProcess(this);
        }

        protected override void OnStateChanged(GameState pOldState, GameState pNewState)
        {
            Log.d(TAG, "state {0} -> {1}", pOldState, pNewState);
        }
    }
}
