/*
 * Builds the main menu as a static picture of the church interior made from labels, with a menu on
 * top and a key hint written each frame using a font loaded once in OnCreate.
 */
using ClosedCAVE;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Interface;
using ClosedCAVE.Interface.Menu;
using ClosedCAVE.Scene;
using System.Drawing;

namespace Game
{
    public class MainMenuScene : Scene
    {
        private IFont mFont;

        public MainMenuScene() : base("MainMenu")
        {
        }

        public override void OnCreate()
        {
			mLabels.Add(new UILabel(0, 0, 800, 600, "church.png"));
			int[] xPos = new int[]
			{
				2,2,2,2,
				7,7,7,7,
				15,15,15,15,
				20,20,20,20
			};
			int[] yPos = new int[]
			{
				7,10,13,16,
				7,10,13,16,
				7,10,13,16,
				7,10,13,16
			};

			// Uses the level bench grid scaled by 32 pixels per unit, so x 2 and y 7 places a 96
			// by 32 bench at pixel 64, 224.
			for(int i = 0; i < xPos.Length; i++) 
				mLabels.Add(new UILabel(xPos[i]*32,yPos[i]*32, 96, 32, "bench.png"));
			mLabels.Add(new UILabel(11 * 32, 4 * 32, 96, 64, "altar.png"));
			mLabels.Add(new UILabel(12 * 32, 3 * 32, 32, 32, "priest.png"));
            Menu newGame = new Menu(20, -60, 500, 500);
            mLabels.Add(newGame);
            // The "Play" string here matches the case in StateManager.ChangeGameState that starts
            // a fresh game.
            newGame.AddMenuEntry("Neue Predigt beginnen","Play", 30);
            newGame.AddMenuEntry("Kirche verlassen", "Exit", 30);

            mFont = GameEngine.Writer.LoadFont("Efja", 16, FontStyle.Regular);
        }

        public override void OnRender()
        {
            base.OnRender();

            mFont.SetColor(Color.White);
            GameEngine.Writer.Write("[Pfeiltasten und Enter]", mFont, 30, 5);
        }
    }
}
