/*
 * Draws a level's whole state as one 800x600 label and turns key presses into game-state changes
 * once time is up. RenderLabel draws back to front: church, benches, priest, believers with
 * patience bars and need bubbles, then either the four prayer scrolls, time bar, score and
 * multiplier or the briefing, then heretics, and finally an end box. OnKeyPressed applies the same
 * lost-or-bronze test as the end box to choose between repeating and advancing. Enable and Disable
 * add and remove the listeners.
 */
using Game.Gottesdienst;
using Game.Levels;
using System;
using System.Drawing;
using System.Linq;
using ClosedCAVE.Events;
using static ClosedCAVE.GameEngine;
using ClosedCAVE.GameObject;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Input;
using ClosedCAVE.Interface;
using Graphics = ClosedCAVE.Interface.Graphics;

namespace Game.Interface
{
    public class LevelLabel : UILabel
    {
        private Level mLevel;
        private IFont mPrayerFont, mEndFont, mTextFont, mScoreFont;

        public LevelLabel(Level pLevel)
            : base(0, 0, 25 * 32, 600, "")
        {
            mLevel = pLevel;
            // These fonts are loaded once. The multiplier fonts in RenderLabel are loaded on every
            // frame.
            mPrayerFont = Writer.LoadFont("Efja", 12, FontStyle.Regular);
            mEndFont = Writer.LoadFont("Efja", 60, FontStyle.Regular);
            mTextFont = Writer.LoadFont("Efja", 20, FontStyle.Regular);
            mScoreFont = Writer.LoadFont("Efja", 18, FontStyle.Regular);
        }

        public override void Enable()
        {
            base.Enable();

            // One handler serves all three key events, and the event data is cast to KeyCode.
            EventManager.RegisterEventListener(ClosedCAVE.Input.InputEvents.TYPEWRITER_KEY_PRESSED.EventType, OnKeyPressed);
            EventManager.RegisterEventListener(GameEvents.MULTI_SCORE_INCREASED.EventType, OnMultiScoreIncreased);
            EventManager.RegisterEventListener(ClosedCAVE.Input.InputEvents.ENTER_KEY_PRESSED.EventType, OnKeyPressed);
            EventManager.RegisterEventListener(ClosedCAVE.Input.InputEvents.ESCAPE_KEY_PRESSED.EventType, OnKeyPressed);
        }

        public override void Disable()
        {
            base.Disable();
            EventManager.RemoveEventListener(ClosedCAVE.Input.InputEvents.TYPEWRITER_KEY_PRESSED.EventType, OnKeyPressed);
            EventManager.RemoveEventListener(GameEvents.MULTI_SCORE_INCREASED.EventType, OnMultiScoreIncreased);
            EventManager.RemoveEventListener(ClosedCAVE.Input.InputEvents.ENTER_KEY_PRESSED.EventType, OnKeyPressed);
            EventManager.RemoveEventListener(ClosedCAVE.Input.InputEvents.ESCAPE_KEY_PRESSED.EventType, OnKeyPressed);
        }

        #region event handlers
        private void OnKeyPressed(int pEventType, Object pEventData)
        {
            KeyCode lKeyCode = (KeyCode)pEventData;

            // Keys are ignored while time remains. Escape goes to the menu only when the level is
            // lost or at or below bronze; otherwise only Enter acts.
            if (mLevel.CurrentTime <= 0)
            {
                if ((mLevel.Lost || mLevel.Score <= mLevel.Bronze) && lKeyCode == KeyCode.Escape)
                {
                    EventManager.TriggerEvent(ClosedCAVE.Events.SystemEvents.CHANGE_GAME_STATE.EventType, "MainMenu");
                }
                else if (lKeyCode == KeyCode.Enter)
                {
                    if (mLevel.Lost || mLevel.Score <= mLevel.Bronze)
                        EventManager.TriggerEvent(ClosedCAVE.Events.SystemEvents.CHANGE_GAME_STATE.EventType, "RepeatLevel");
                    else
                        EventManager.TriggerEvent(ClosedCAVE.Events.SystemEvents.CHANGE_GAME_STATE.EventType, "NextLevel");
                }
            }
        }

        private void OnMultiScoreIncreased(int pEventType, Object pEventData)
        {

        }
        #endregion

        public override void RenderLabel()
        {
            Graphics.DrawSprite("church.png", 0, 0, 25 * 32, 600);
            Graphics.DrawSprite("altar.png", 11 * 32, 4 * 32, 3 * 32, 2 * 32);

            foreach (Bench bench in mLevel.Benches)
            {
                // Bench tiles become pixels. The 96 px width spans three seats.
                Graphics.DrawSprite("bench.png", 32 * bench.X, 32 * bench.Y, 96, 32);
            }

            Graphics.DrawSprite("priest.png", 12 * 32, 3 * 32, 32, 32);

            foreach (Bench bench in mLevel.Benches)
            {
                foreach(Believer believer in bench.Believers)
                {
                    // A believer who has left is drawn only while walking out; after the walk it
                    // disappears.
                    if (believer.Left)
                    {
                        if (believer.Leaving)
                            Graphics.DrawSprite(believer.IMGPath, (int)believer.X, (int)believer.Y, 32, 32);
                    }
                    else
                    {
                        Graphics.DrawSprite(believer.IMGPath, (int)believer.X, (int)believer.Y, 32, 32);
                        if (believer.CurrentNeed != null)
                        {
                            // For example, remaining 2500 of 10000 gives a ratio of 0.25. That
                            // yields the colour (191, 63, 0), bars 8 and 7 px wide, and a red
                            // bubble because the ratio is below 0.5.
                            float lRatio = (float)believer.RemainingPatience / believer.Patience;
                            Color lColor = Color.FromArgb((int)(255 * (1 - lRatio)), (int)(255 * lRatio), 0);
                            Graphics.DrawSprite("", (int)believer.X, (int)believer.Y - 38, (int)(32 * lRatio), 12, Color.Black);
                            Graphics.DrawSprite("", (int)believer.X + 2, (int)believer.Y - 36, (int)(28 * lRatio), 10, lColor);
                            Graphics.DrawSprite("bubble1.png", (int)believer.X, (int)believer.Y - 32, 32, 32, lRatio < 0.5f ? Color.Red : Color.White);
                            Graphics.DrawSprite(believer.CurrentNeed.IconPath, (int)believer.X, (int)believer.Y - 32, 32, 32);
                        }
                    }
                }
            }

            if (mLevel.Started)
            {
                // ActivePrayers must hold at least four entries. Indexes 0 to 3 are shown with the
                // shortcuts Q, S, P and L.
                RenderPrayer(mLevel.ActivePrayers[0], "Q", 25, 50, 300, 60);
                RenderPrayer(mLevel.ActivePrayers[1], "S", 25, 120, 300, 60);
                RenderPrayer(mLevel.ActivePrayers[2], "P", 475, 50, 300, 60);
                RenderPrayer(mLevel.ActivePrayers[3], "L", 475, 120, 300, 60);

                // The red part grows as CurrentTime falls, covering (1 - CurrentTime / MaxTime) of
                // 500 px. Level5 shows no red part.
                float lRatio = mLevel.CurrentTime / mLevel.MaxTime;
                Graphics.DrawSprite("", 25, 20, 500, 25, Color.Black);
                if (!(mLevel is Level5))
                    Graphics.DrawSprite("", 25, 20, (int)(500 * (1 - lRatio)), 25, Color.Red);

                mPrayerFont.SetColor(Color.White);
                Writer.Write("Level " + mLevel.Number, mPrayerFont, 50, 20);

                mScoreFont.SetColor(Color.White);
                Writer.Write("Score: " + mLevel.Score, mScoreFont, 25 * 32 - 170, 15);

                if (!(mLevel is Level0))
                {
                    // Size is MultiTrack + 15, capped at 25. MultiTrack 4 gives size 19 with green
                    // and blue at 65, so the text turns redder as the multiplier rises. Drawing at
                    // 35 - lSize raises larger text.
                    int lSize = mLevel.MultiTrack + 15;
                    if (lSize > 25)
                        lSize = 25;
                    IFont lFont = Writer.LoadFont("Efja", lSize, FontStyle.Bold);
                    lFont.SetColor(Color.FromArgb(255, 255 - 10 * lSize, 255 - 10 * lSize));
                    Writer.Write("x" + mLevel.MultiTrack, lFont, 550, 35 - lSize);

                    // The popup text shows only while its timer is positive and the text is
                    // non-empty.
                    if (mLevel.MultiScoreTimer > 0 && !String.IsNullOrEmpty(mLevel.MultiScoreText))
                    {
                        IFont lMultiScoreFont = Writer.LoadFont("Efja", 20 + mLevel.MultiTrack * 2, FontStyle.Bold);
                        lMultiScoreFont.SetColor(Color.Yellow);
                        Writer.WriteCentred(mLevel.MultiScoreText, lMultiScoreFont, 400, 250, 1);
                    }
                }
            }
            else
            {
                // Before the level starts, the briefing is shown in the priest's bubble, wrapped
                // at 700 px.
                Graphics.DrawSprite("priestBubble.png", 0, 0, 25 * 32, 3 * 32);
                mPrayerFont.SetColor(Color.Black);
                Writer.Write(mLevel.Briefing, mPrayerFont, 50, 10, 1, 700);
            }

            foreach (Heretic heretic in mLevel.Heretics)
            {
                // HereticOn gates every heretic, and null entries are skipped.
                if (mLevel.HereticOn && heretic != null)
                {
                    Graphics.DrawSprite(heretic.IMGPath, heretic.X, heretic.Y, 32, 32);
                    Graphics.DrawSprite("shield.png", heretic.X + 16, heretic.Y - 16, 32, 32);
                    Graphics.DrawSprite(heretic.Need.IconPath, heretic.X + 16, heretic.Y - 16, 32, 32);
                }
            }

            if (mLevel.CurrentTime <= 0)
            {
                // When time is up and no believer is still seated, the level is marked lost here,
                // during rendering, so the box below turns red.
                if (mLevel.Benches.Sum(bench => bench.Believers.Count(believer => !believer.Left)) == 0)
                {
                    mLevel.Lose();
                }

                Color lColor = Color.Red;
                String lText = "ketzerisch!";

                // The thresholds are strict and checked in rising order, so the highest one passed
                // wins. A score equal to Silver keeps the bronze text.
                if (mLevel.Score > mLevel.Bronze && !mLevel.Lost)
                {
                    lColor = Color.SandyBrown;
                    lText = "nett...";
                }
                if (mLevel.Score > mLevel.Silver && !mLevel.Lost)
                {
                    lColor = Color.Silver;
                    lText = "prophetisch!";
                }
                if (mLevel.Score > mLevel.Gold && !mLevel.Lost)
                {
                    lColor = Color.Gold;
                    lText = "paepstlich!";
                }

                Graphics.DrawSprite("", 170, 170, 460, 250, Color.Black);
                Graphics.DrawSprite("infoBox.png", 175, 175, 450, 240, lColor);
                Writer.Write("Deine Predigt war " + lText, mTextFont, 190, 190);
                Writer.Write("Score: " + mLevel.Score, mEndFont, 190, 225);
                // The same test as OnKeyPressed: ENTER repeats a level lost or at or below bronze.
                if(mLevel.Lost || mLevel.Score <= mLevel.Bronze)
                    Writer.Write("[ESCAPE] Beenden\n[ENTER] Erneut predigen", mTextFont, 190, 320);
                else
                    Writer.Write("[ESCAPE] Beenden\n[ENTER] Naechster Gottesdienst", mTextFont, 190, 320);
            }
        }

        /// <summary>
        /// The scroll is darkened while a prayer is running. Need icons start 80 px in and are
        /// spaced 40 px apart, so offsets run 80, 120, 160.
        /// </summary>
        private void RenderPrayer(Predigt pPredigt, String pShortcut, int pX, int pY, int pWidth, int pHeight)
        {
            mPrayerFont.SetColor(Color.Black);
            Graphics.DrawSprite("scroll.png", pX, pY, pWidth, pHeight,
                mLevel.Praying ? Color.DarkSlateGray : Color.White);
            Writer.Write(pPredigt.Description, mPrayerFont, pX + 10, pY + 5);
            Writer.Write(pShortcut, mPrayerFont, pX + 10, pY + 25);
            int i = 0;
            foreach (Need need in pPredigt.Needs)
            {
                Graphics.DrawSprite(need.IconPath, pX + 80 + (i++ * 40), pY + 25, 32, 32);
            }
        }
    }
}
