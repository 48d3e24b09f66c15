using System.Collections.Generic;
using ClosedCAVE;
using ClosedCAVE.Actors;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Logic;
using ClosedCAVE.Views;

namespace Example
{
    /// <summary>
    /// Startup: creates the example's view, then has textures preloaded for it.
    /// </summary>
    public class ExampleStartupProcess : StartupProcess
    {
        public ExampleStartupProcess(IGameLogic pGameLogic) : base(pGameLogic)
        {
        }

        protected override HumanView CreateHumanView()
        {
            return new ExampleView();
        }

        /// <summary>
        /// logo.png loads while the resources load, priest.png while the game loads.
        /// </summary>
        protected override void OnStartupCompleted()
        {
            GameLogic.ResourceLoadingProcess.Preload(CreateTextureLoadingProcess("logo.png"));
            GameLogic.RegisterForPreloading(CreateTextureLoadingProcess("priest.png"));
        }

        private TextureLoadingProcess CreateTextureLoadingProcess(string pResourceID)
        {
            TextureLoadingProcess tProcess = new TextureLoadingProcess(5000, 1);
            tProcess.Init(mHumanView.Graphics.Textures);
            tProcess.LoadTexture(pResourceID);
            return tProcess;
        }
    }

    /// <summary>
    /// Game init: the world starts with one actor, "Player".
    /// </summary>
    public class ExampleGameInitProcess : GameInitProcess
    {
        public ExampleGameInitProcess(IGameLogic pGameLogic) : base(pGameLogic)
        {
        }

        protected override List<IActor> CreateInitialActors()
        {
            return new List<IActor> { GameLogic.ActorFactory.CreateActor("Player") };
        }

        protected override void OnActorsCreated()
        {
        }
    }
}
