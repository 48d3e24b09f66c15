using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using ClosedCAVE;
using ClosedCAVE.Events;
using ClosedCAVE.Graphic.UI;
using ClosedCAVE.Graphic.UI.Popup;
using ClosedCAVE.Input;
using ClosedCAVE.Interface.Menu;
using Example;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The UI toolkit of human views, run through the example's UI once the game runs.
    /// </summary>
    [Collection("Engine")]
    public class UITests
    {
        private readonly EngineThread mEngine;

        public UITests(EngineThread pEngine)
        {
            mEngine = pEngine;
            mEngine.StartExample();
            // The pointer rests where no UI element is.
            EngineThread.Xdotool("mousemove 512 384");
            mEngine.Step(1500);
        }

        private IGameLogic Logic
        {
            get { return GameEngine.Instance.GameLogic; }
        }

        private ExampleView View
        {
            get { return (ExampleView)Logic.Views.Items[0]; }
        }

        private ExampleUI UI
        {
            get { return (ExampleUI)View.UI.Root; }
        }

        /// <summary>
        /// Reads the last frame at a point of the UI layer: its 1280 x 1024 units show in the
        /// window's 960 x 768 pixels from x 32, y up like the window's buffer.
        /// </summary>
        private Color[] Pixels(int pLayerX, int pLayerY, int pWidth = 1, int pHeight = 1)
        {
            return mEngine.Run(() =>
            {
                int w = pWidth * 3 / 4, h = pHeight * 3 / 4;
                byte[] rgb = new byte[Math.Max(w, 1) * Math.Max(h, 1) * 3];
                GL.ReadBuffer(ReadBufferMode.Back);
                // Rows packed without padding, as the buffer is sized; GL pads them to 4 bytes else.
                GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
                GL.ReadPixels(32 + pLayerX * 3 / 4, pLayerY * 3 / 4, Math.Max(w, 1), Math.Max(h, 1), PixelFormat.Rgb, PixelType.UnsignedByte, rgb);
                return Enumerable.Range(0, rgb.Length / 3).Select(i => Color.FromArgb(rgb[i * 3], rgb[i * 3 + 1], rgb[i * 3 + 2])).ToArray();
            });
        }

        private void Queue(EventInfo pEvent, params KeyCode[] pKeys)
        {
            mEngine.Run(() =>
            {
                foreach (KeyCode tKey in pKeys)
                    GameEngine.EventManager.QueueEvent(pEvent.EventType, tKey);
            });
            mEngine.Step(40);
        }

        [Fact]
        public void TheExampleShowsAPanelWithAnImageAndALabelAndAMenu()
        {
            // The panel (at 40, 650) is packed to its children: the image reaches 160 + 100 up.
            Assert.Equal(260, UI.Panel.Height);
            Assert.Equal(Color.DarkSlateBlue.ToArgb(), Pixels(40 + 475, 650 + 250)[0].ToArgb());
            // logo.png is one flat colour.
            Assert.Equal(Color.FromArgb(26, 58, 107).ToArgb(), Pixels(40 + 70, 650 + 210)[0].ToArgb());
            // The label's first line (at 140, 230 in the panel) is written in white.
            Assert.Contains(Pixels(40 + 140, 650 + 230, 200, 32), c => c.R > 200 && c.G > 200 && c.B > 200);
            // The menu's focused first entry (at 750, 875) is written in red, hanging below it.
            Assert.Contains(Pixels(750, 875 - 32, 100, 32), c => c.R > 200 && c.G < 60 && c.B < 60);
        }

        [Fact]
        public void AnElementRunsItsLifeCycleInOrder()
        {
            var tLabel = new UILabel("late", ExampleUI.FONT.FontID);
            Assert.Throws<ArgumentNullException>(() => tLabel.OnCreate(null));
            Assert.Throws<InvalidOperationException>(() => tLabel.OnAdd(View.UI, UI));
            tLabel.OnCreate(Logic);
            Assert.Throws<ArgumentNullException>(() => tLabel.OnAdd(null, UI));
            tLabel.OnAdd(View.UI, UI);
            Assert.Throws<InvalidOperationException>(() => tLabel.OnPostInit());
            Assert.Throws<InvalidOperationException>(() => tLabel.Enable());

            mEngine.Run(() => { tLabel.OnInit(); tLabel.OnPostInit(); });
            Assert.True(tLabel.Initialized && tLabel.Enabled && tLabel.Visible);
        }

        [Fact]
        public void TheMenuWrapsAroundAndSubmitsTheFocusedEntry()
        {
            // An entry added to the running menu joins it as the last one.
            mEngine.Run(() => UI.Menu.AddMenuEntry(new ExampleMenuEntry("Late")));

            // Up from the first entry wraps to the last; its submit follows the running process.
            Queue(InputEvents.ARROW_KEY_PRESSED, KeyCode.Up);
            Queue(InputEvents.ENTER_KEY_PRESSED, KeyCode.Enter);
            Assert.Equal("Late", Logic.ProcessManager.ProcessList.OfType<ExampleMenuProcess>().Single().EntryName);

            // The submit focused the first entry again; two down is the text field.
            Queue(InputEvents.ARROW_KEY_PRESSED, KeyCode.Down, KeyCode.Down);
            Queue(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.A);
            Assert.Equal("a", UI.TextField.Value);

            // Down from the last entry wraps to the first.
            Queue(InputEvents.ARROW_KEY_PRESSED, KeyCode.Down, KeyCode.Down);
            Queue(InputEvents.ENTER_KEY_PRESSED, KeyCode.Enter);
            Assert.Equal("Start", Logic.ProcessManager.ProcessList.OfType<ExampleMenuProcess>().Single().EntryName);
        }

        [Fact]
        public void AMenuComesBackAtItsFirstLevelAndGivesUpOnLockedEntries()
        {
            UIMenuEntry tFirst = null, tSecond = null;
            var tMenu = new UIMenu();
            mEngine.Run(() =>
            {
                tFirst = new UIMenuEntry("First", 0, 1);
                tSecond = new UIMenuEntry("Second", 1, 0);
                var tRoot = new UIRoot();
                tRoot.OnCreate(Logic);
                tMenu.OnCreate(Logic);
                tMenu.AddMenuEntry(tFirst);
                tMenu.AddMenuEntry(tSecond);
                tRoot.AddChild(tMenu);
                View.UI.SetUI(tRoot);
            });

            // Submitted to the second level, then disabled and enabled: the first level is back.
            Queue(InputEvents.ENTER_KEY_PRESSED, KeyCode.Enter);
            Assert.False(tFirst.Enabled);
            mEngine.Run(() => { tMenu.Disable(); tMenu.Enable(); });
            Assert.True(tFirst.Enabled);

            // With every entry of the level locked, Up gives up as Down does.
            tFirst.Lock();
            Assert.IsType<ClosedCAVE.Exceptions.GameException>(
                Assert.ThrowsAny<Exception>(() => Queue(InputEvents.ARROW_KEY_PRESSED, KeyCode.Up)).InnerException);
        }

        [Fact]
        public void ATextFieldTakesOnlyTheKeysItAllows()
        {
            var tField = new UITextField("Number:", 0, 0, false, true, false);
            mEngine.Run(() =>
            {
                var tRoot = new UIRoot();
                tRoot.OnCreate(Logic);
                var tMenu = new UIMenu();
                tMenu.OnCreate(Logic);
                tMenu.AddMenuEntry(tField);
                tRoot.AddChild(tMenu);
                View.UI.SetUI(tRoot);
            });

            Queue(InputEvents.TYPEWRITER_KEY_PRESSED, KeyCode.A, KeyCode.Number5, KeyCode.Keypad7, KeyCode.Period,
                KeyCode.Minus, KeyCode.Back, KeyCode.Number0);
            Assert.Equal("50", tField.Value);
        }

        [Fact]
        public void PopupsAreShownFoundByNameAndDeleted()
        {
            PopupFactory tPopups = GameEngine.PopupFactory;
            Assert.Same(Logic, tPopups.GameLogic);
            UIPopup tFirst = mEngine.Run(() => tPopups.CreatePopup("first", "note", 750, 150, 5, 450, 150));
            UIPopup tSecond = mEngine.Run(() => tPopups.CreatePopup("second", "note", 50, 50, 5, 150, 100));
            Assert.Same(tFirst, tPopups.FindPopup("note"));
            Assert.Null(tPopups.FindPopup("other"));
            mEngine.Step(20);
            Assert.Equal(Color.Pink.ToArgb(), Pixels(750 + 400, 150 + 25)[0].ToArgb());
            // Its text is written in black over the rectangle, from 20 inside its top left corner.
            Assert.Contains(Pixels(750 + 20, 150 + 150 - 20 - 32, 100, 32), c => c.R < 100);

            mEngine.Run(() => tPopups.DeletePopup(tFirst.PId));
            Assert.Same(tSecond, tPopups.FindPopup("note"));
            mEngine.Step(20);
            Assert.NotEqual(Color.Pink.ToArgb(), Pixels(750 + 400, 150 + 25)[0].ToArgb());
        }

        [Fact]
        public void AnElementUnderTheMouseLightsUpAndTakesClicks()
        {
            var tClicks = new List<int>();
            mEngine.Run(() => UI.Image.MouseLeftClicked += (e, x, y, sx, sy) => tClicks.Add(x));

            // The image's middle, (110, 860) in the layer, is at (114, 123) in the window.
            Mouse("mousemove 114 123");
            Assert.Equal(Color.Yellow, UI.Image.Color);
            Assert.Same(UI.Image, mEngine.Run(() => View.UI.ProcessMouseInput(new MouseInputData { WindowX = 114, WindowY = 123 })));

            Mouse("click 1");
            Assert.Single(tClicks);

            Mouse("mousemove 600 600");
            Assert.Equal(Color.White, UI.Image.Color);
            Assert.Null(mEngine.Run(() => View.UI.ProcessMouseInput(new MouseInputData { WindowX = 600, WindowY = 600 })));
        }

        private void Mouse(string pXdotool)
        {
            mEngine.Run(() => GameEngine.Instance.Window.ProcessEvents());
            EngineThread.Xdotool(pXdotool);
            Thread.Sleep(100);
            mEngine.Step(40);
        }
    }

    public class MenuEntryTests
    {
        [Fact]
        public void AMenuEntryIsEnabledAndDisabledThroughItsLabel()
        {
            var tLabel = new ClosedCAVE.Interface.UILabel(0, 0, 100, 100);
            var tEntry = new MenuEntry("Start", "Game", null, 0, 0, 100, 20);
            tLabel.AddElement(tEntry);

            tLabel.Enable();
            Assert.True(tEntry.Enabled);
            tLabel.Disable();
            Assert.False(tEntry.Enabled);
        }
    }
}
