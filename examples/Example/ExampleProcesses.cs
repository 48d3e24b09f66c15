using System.Collections.Generic;
using ClosedCAVE;
using ClosedCAVE.Actors;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Fonts;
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
        /// logo.png and the UI's font load while the resources load, priest.png while the game
        /// loads; the font becomes the fallback font once loaded.
        /// </summary>
        protected override void OnStartupCompleted()
        {
            GameLogic.ResourceLoadingProcess.Preload(CreateTextureLoadingProcess("logo.png"));
            GameLogic.RegisterForPreloading(CreateTextureLoadingProcess("priest.png"));

            TextureFontLoader tLoader = mHumanView.Graphics.Fonts;
            TextureFontLoadingProcess tFonts = new TextureFontLoadingProcess(5000, 1);
            tFonts.Init(tLoader);
            tFonts.LoadTextureFont(ExampleUI.FONT);
            GameLogic.ResourceLoadingProcess.Preload(tFonts);
            GameEngine.Instance.RegisterEventListener(GraphicEvents.TEXTURE_FONT_LOADED,
                (t, d) => tLoader.SetFallbackFont(((TextureFont)d).FontID));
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
    /// Game init: the world starts with one actor, "Player", read from player.xml, which shows in
    /// the scene through its render component.
    /// </summary>
    public class ExampleGameInitProcess : GameInitProcess
    {
        public ExampleGameInitProcess(IGameLogic pGameLogic) : base(pGameLogic)
        {
        }

        protected override List<IActor> CreateInitialActors()
        {
            IActor tPlayer = GameLogic.ActorFactory.CreateActorFromXmlResource("player.xml");
            tPlayer.AddComponent(new ExampleRenderComponent());
            return new List<IActor> { tPlayer };
        }

        protected override void OnActorsCreated()
        {
        }
    }
}
