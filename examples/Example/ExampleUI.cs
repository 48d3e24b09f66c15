using System.Drawing;
using ClosedCAVE;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.UI;
using ClosedCAVE.Graphic.UI.Popup;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Input;
using ClosedCAVE.Process;

namespace Example
{
    /// <summary>
    /// The example's UI on the view's UILayer (1280 x 1024 units, y up): a panel with an image that
    /// lights up under the mouse and logs clicks, and a label; a menu moved with the arrow keys and
    /// submitted with Enter, with a text field; and the engine's popups, of which Tab opens one and
    /// Space deletes it.
    /// </summary>
    public class ExampleUI : UIRoot
    {
        private static readonly string TAG = Log.Tag(typeof(ExampleUI));

        /// <summary>
        /// The font of the panel's label, DejaVu Sans from the example's resources, drawn through
        /// FreeType; once loaded it is the fallback for font ids not loaded. The menu entries, the
        /// text field and the popups write through GameEngine.Writer (QuickFont) instead. 32 units
        /// a line are 24 pixels in the 1024 x 768 window.
        /// </summary>
        public static readonly FontInfo FONT = new FontInfo("DejaVuSans", "DejaVuSans.ttf", 32, 18, 96,
            " abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890.:,;'\"(!?)+-*/_");

        public const string HINT_POPUP = "hint";

        public UIPanel Panel { get; private set; }
        public UIImage Image { get; private set; }
        public UILabel Label { get; private set; }
        public UIMenu Menu { get; private set; }
        public UITextField TextField { get; private set; }

        public ExampleUI(IGameLogic pGameLogic)
        {
            OnCreate(pGameLogic);

            // The panel takes its height from its children when it is packed.
            Panel = new UIPanel("white_px.png") { X = 40, Y = 650, Width = 500, Color = Color.DarkSlateBlue };
            Panel.OnCreate(pGameLogic);
            Image = new UIImage("logo.png", 100, 100) { X = 20, Y = 160, MouseListener = true };
            Image.OnCreate(pGameLogic);
            Image.MouseEntered += (e, x, y, sx, sy) => e.Color = Color.Yellow;
            Image.MouseLeft += (e, x, y, sx, sy) => e.Color = Color.White;
            Image.MouseLeftClicked += (e, x, y, sx, sy) => Log.d(TAG, "image clicked at {0}, {1}", x, y);
            Label = new UILabel("Text from FreeType,\nwith a line break, and wrapped at the label's width.", FONT.FontID) { X = 140, Y = 230, Width = 300 };
            Label.OnCreate(pGameLogic);
            Panel.AddChild(Image);
            Panel.AddChild(Label);
            AddChild(Panel);

            // The text field writes its info text 60 units above its value, so the entries are 100
            // apart for it to clear the entry above.
            Menu = new UIMenu { X = 750, Y = 875, EntrySpacing = 100 };
            Menu.OnCreate(pGameLogic);
            Menu.AddMenuEntry(new ExampleMenuEntry("Start"));
            Menu.AddMenuEntry(new ExampleMenuEntry("Options"));
            TextField = new UITextField("Name:", 0, 0);
            Menu.AddMenuEntry(TextField);
            AddChild(Menu);

            // The engine's popups show through this UI.
            AddChild(GameEngine.PopupFactory);
            GameEngine.EventManager.RegisterEventListener(InputEvents.TAB_PRESSED.EventType, OnTabPressed);
            GameEngine.EventManager.RegisterEventListener(InputEvents.SPACE_PRESSED.EventType, OnSpacePressed);
        }

        /// <summary>
        /// Tab opens the hint popup unless it is open.
        /// </summary>
        private void OnTabPressed(int pEventType, object pEventData)
        {
            if (GameEngine.PopupFactory.FindPopup(HINT_POPUP) == null)
            {
                UIPopup tPopup = GameEngine.PopupFactory.CreatePopup("A popup, which Space deletes.", HINT_POPUP, 750, 150, 5, 450, 150);
                Log.d(TAG, "popup {0} opened", tPopup.PId);
            }
        }

        /// <summary>
        /// Space deletes the hint popup if it is open.
        /// </summary>
        private void OnSpacePressed(int pEventType, object pEventData)
        {
            UIPopup tPopup = GameEngine.PopupFactory.FindPopup(HINT_POPUP);
            if (tPopup != null)
            {
                GameEngine.PopupFactory.DeletePopup(tPopup.PId);
                Log.d(TAG, "popup {0} deleted", tPopup.PId);
            }
        }

        public override void OnDelete()
        {
            base.OnDelete();
            GameEngine.EventManager.RemoveEventListener(InputEvents.TAB_PRESSED.EventType, OnTabPressed);
            GameEngine.EventManager.RemoveEventListener(InputEvents.SPACE_PRESSED.EventType, OnSpacePressed);
        }
    }

    /// <summary>
    /// A menu entry whose Submit starts a new ExampleMenuProcess through the game logic's process
    /// manager.
    /// </summary>
    public class ExampleMenuEntry : UIMenuEntry
    {
        public ExampleMenuEntry(string pEntryName) : base(pEntryName, 0, 0)
        {
        }

        public override int Submit()
        {
            SetFollowerProcess(new ExampleMenuProcess(mEntryName));
            return base.Submit();
        }
    }

    /// <summary>
    /// Logs the submitted entry when it starts, then runs until the next submit ends it.
    /// </summary>
    public class ExampleMenuProcess : BaseProcess
    {
        private static readonly string TAG = Log.Tag(typeof(ExampleMenuProcess));

        public string EntryName { get; private set; }

        public ExampleMenuProcess(string pEntryName)
        {
            EntryName = pEntryName;
        }

        public override void OnStart()
        {
            base.OnStart();
            Log.d(TAG, "menu entry {0} submitted", EntryName);
        }

        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
        }

        public override void OnDelete()
        {
        }
    }
}
