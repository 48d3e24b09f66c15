/*
 * Runs one church-service round. InitLevel fills in the clock, medal scores, needs, benches and
 * prayers through the abstract hooks, Enable hooks up input and game events, and OnUpdate advances
 * everything each frame once space has started the round. Keys Q, S, P and L play one of four
 * offered prayers, and space plays the anti-anarchy prayer. The Praying flag blocks further
 * prayers until a PRAYER_FINISHED event clears it. Each played prayer raises the combo multiplier,
 * a leaving believer resets it, and score accrues from the remaining believers times that
 * multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedCAVE.Events;
using ClosedCAVE.GameObject;
using ClosedCAVE.Input;
using Game.Levels;
using OpenTK;
using OpenTK.Input;

namespace Game.Gottesdienst
{
    public abstract class Level : GameObject
    {
        protected List<Need> mNeeds;
        protected List<Predigt> mPredigten;
        protected int mPatience;
        private Random mRandom;
        public int Score;

        protected Level()
        {
            mNeeds = new List<Need>();
            mPredigten = new List<Predigt>();
            // Holds the four prayers offered on Q, S, P and L; the slot index matches the key
            // order.
            ActivePrayers = new List<Predigt>();
            mRandom = new Random();
            MultiTrack = 1;

            Anarchy = new Need("anarchy.png");
            // Built with empty text and only the Anarchy need; space plays it instead of an
            // offered prayer.
            AgainstAnarchy = new Predigt("", 1, new Need[] {Anarchy});
            // Created here rather than in InitLevel so that a subclass's SetPatience can already
            // add heretics.
            Heretics = new List<Heretic>();
        }

        public bool Praying { get; protected set; }
        public int Number { get; protected set; }
        public int Gold { get; protected set; }
        public int Silver { get; protected set; }
        public int Bronze { get; protected set; }
        public string GoldText { get; protected set; }
        public string SilverText { get; protected set; }
        public string BronzeText { get; protected set; }
        public float MaxTime { get; protected set; }
        public float CurrentTime { get; protected set; }
        public List<Predigt> ActivePrayers { get; protected set; }
        public List<Bench> Benches { get; protected set; }
        public Predigt CurrentPrayer { get; protected set; }
        public bool Lost { get; protected set; }
        public int MultiTrack { get; protected set; }
        public string MultiScoreText { get; protected set; }
        public int MultiScoreTimer { get; protected set; }
        public bool HereticOn { get; protected set; }
        public List<Heretic> Heretics { get; protected set; }
        public Need Anarchy { get; protected set; }
        public Predigt AgainstAnarchy { get; protected set; }
        public string Briefing { get; protected set; }
        public bool Started { get; protected set; }
        
        protected abstract void SetPatience();
        protected abstract void InitNeeds();
        protected abstract void InitPredigten();

        /// <summary>
        /// Every handler registered here is removed in Disable with the same delegate, so the two
        /// lists must change together.
        /// </summary>
        public override void Enable()
        {
            base.Enable();

            ClosedCAVE.GameEngine.EventManager.RegisterEventListener(InputEvents.TYPEWRITER_KEY_PRESSED.EventType, OnKeyPressed);
            ClosedCAVE.GameEngine.EventManager.RegisterEventListener(GameEvents.PRAYER_FINISHED.EventType, OnPrayerFinished);
            ClosedCAVE.GameEngine.EventManager.RegisterEventListener(GameEvents.BELIEVER_LEFT.EventType, OnBelieverLeaving);
            ClosedCAVE.GameEngine.EventManager.RegisterEventListener(InputEvents.SPACE_PRESSED.EventType, OnSpacePressed);
            ClosedCAVE.GameEngine.EventManager.RegisterEventListener(GameEvents.HAPPY_BELIEVER.EventType, OnHappyBeliever);
        }

        public override void Disable()
        {
            base.Disable();

            ClosedCAVE.GameEngine.EventManager.RemoveEventListener(InputEvents.TYPEWRITER_KEY_PRESSED.EventType, OnKeyPressed);
            ClosedCAVE.GameEngine.EventManager.RemoveEventListener(GameEvents.PRAYER_FINISHED.EventType, OnPrayerFinished);
            ClosedCAVE.GameEngine.EventManager.RemoveEventListener(GameEvents.BELIEVER_LEFT.EventType, OnBelieverLeaving);
            ClosedCAVE.GameEngine.EventManager.RemoveEventListener(InputEvents.SPACE_PRESSED.EventType, OnSpacePressed);
            ClosedCAVE.GameEngine.EventManager.RemoveEventListener(GameEvents.HAPPY_BELIEVER.EventType, OnHappyBeliever);
        }

        protected virtual void OnHappyBeliever(int pEventType, object pEventData)
        {
        }

        /// <summary>
        /// The first press only starts the round, which OnUpdate waits for; later presses play
        /// AgainstAnarchy unless a prayer is already running.
        /// </summary>
        public void OnSpacePressed(int pEventType, object pEventData)
        {
            if(!Started)
            {
                Started = true;
                return;
            }
            if (Praying) return;
            Praying = true;
            AgainstAnarchy.Activate();
            CurrentPrayer = AgainstAnarchy;
        }

        public void OnBelieverLeaving(int pEventType, object pEventData)
        {
            MultiTrack = 1;
            MultiScoreText = "";
            MultiScoreTimer = 0;
        }

        public void OnKeyPressed(int pEventType, object pEventData)
        {
            KeyCode key = (KeyCode) pEventData;

            if (key == KeyCode.Q) ActivatePrayer(0);
            if (key == KeyCode.S) ActivatePrayer(1);
            if (key == KeyCode.P) ActivatePrayer(2);
            if (key == KeyCode.L) ActivatePrayer(3);
        }

        private void ActivatePrayer(int pId)
        {
            // Praying stays set until OnPrayerFinished, so the combo and the slots change at most
            // once per finished prayer.
            if (Praying) return;
            // Combo example: from 1, the second prayer gives 3 and shows Combo, and the third
            // gives 4 and shows Combo!. Counts 5, 7, 8 and 10 show no text, and from 11 on every
            // prayer shows Godlike!!!.
            MultiTrack++;
            ClosedCAVE.GameEngine.EventManager.TriggerEvent(GameEvents.MULTI_SCORE_INCREASED.EventType, null);
            MultiScoreTimer = 800;
            MultiScoreText = "";
            if (MultiTrack == 3) MultiScoreText = "Combo";
            if (MultiTrack == 4) MultiScoreText = "Combo!";
            if (MultiTrack == 6) MultiScoreText = "Jesus loves you!";
            if (MultiTrack == 9) MultiScoreText = "Holy shit!";
            if (MultiTrack >= 11) MultiScoreText = "Godlike!!!";

            Praying = true;

            CurrentPrayer = ActivePrayers[pId];
            CurrentPrayer.Activate();

            // The played slot is refilled in place, so the other slots keep their keys.
            Predigt newPrayer = GetNewPrayer(pId);
            ActivePrayers.RemoveAt(pId);
            ActivePrayers.Insert(pId, newPrayer);
        }

        private void OnPrayerFinished(int pEventType, object pEventData)
        {
            Praying = false;
            CurrentPrayer = null;
        }

        /// <summary>
        /// Draws at random until the pick is not shown in another slot; the prayer just played at
        /// pId may come back. With exactly four prayers, as in Level0, only the slot's own prayer
        /// qualifies, so every slot keeps its prayer.
        /// </summary>
        private Predigt GetNewPrayer(int pId)
        {
            Predigt newPrayer;

            do
            {
                newPrayer = mPredigten[mRandom.Next(0, mPredigten.Count)];
            } while (ActivePrayers.Contains(newPrayer) && newPrayer != ActivePrayers[pId]);

            return newPrayer;
        }

        /// <summary>
        /// Defaults come first so that SetPatience can override the clock and medals. SetPatience
        /// must precede CreateBenches, which takes mPatience. InitNeeds must precede both
        /// CreateBenches and InitPredigten, and SelectPrayers needs a filled mPredigten.
        /// </summary>
        public void InitLevel()
        {
            MaxTime = 60000;
            CurrentTime = 60000;
            Gold = 2700;
            Silver = 2350;
            Bronze = 2000;
            GoldText = "Papst";
            SilverText = "Kardinal";
            BronzeText = "Prediger";
            SetPatience();
            InitNeeds();
            CreateBenches();
            InitPredigten();
            SelectPrayers();
        }

        /// <summary>
        /// Sixteen benches on a grid of columns x 2, 7, 15, 20 and rows y 7, 10, 13, 16, paired by
        /// index, all sharing one Random.
        /// </summary>
        public virtual void CreateBenches()
        {
            int[] x = {2, 2, 2, 2, 7, 7, 7, 7, 15, 15, 15, 15, 20, 20, 20, 20};
            int[] y = {7, 10, 13, 16, 7, 10, 13, 16, 7, 10, 13, 16, 7, 10, 13, 16};
            Benches = new List<Bench>();
            Random random = new Random();
            for (int i = 0; i < x.Length; i++)
            {
                Benches.Add(new Bench(x[i], y[i], mPatience, mNeeds, random, false, false));
            }
        }

        public void Lose()
        {
            Lost = true;
        }

        public override void OnUpdate(int pDeltaTime)
        {
            if (!Started)
                return;
            if (MultiScoreTimer > 0)
            {
                MultiScoreTimer -= pDeltaTime;
                if (MultiScoreTimer < 0) MultiScoreTimer = 0;
            }

            // When no believer is seated or still in the act of leaving, the round is lost and the
            // clock is set to 0.
            if (Benches.Sum(bench => bench.Believers.Count(believer => !believer.Left || believer.Leaving)) == 0)
            {
                CurrentTime = 0;
                Lost = true;
            }

            if (CurrentTime <= 0)
                return;

            AgainstAnarchy.OnUpdate(pDeltaTime);

            foreach (Predigt predigt in mPredigten)
            {
                predigt.OnUpdate(pDeltaTime);
            }

            foreach (Bench bench in Benches)
            {
                bench.OnUpdate(pDeltaTime);
            }

            // Score ticks once per 100-unit step of the clock. From 60000, a delta of 16 gives
            // 59984, and 600 > 599 awards once; on the next frame 599 equals 599, so nothing is
            // awarded. A frame that crosses several steps still awards only once.
            int tempTime = (int) CurrentTime/100;

            CurrentTime -= pDeltaTime;

            if (tempTime > (int) CurrentTime/100)
            {
                // The award is the number of believers not yet left times the combo, e.g. 12
                // believers at combo 3 add 36.
                Score += Benches.Sum(bench => bench.Believers.Count(believer => !believer.Left))*MultiTrack;
            }

            if (HereticOn)
            {
                foreach (Heretic heretic in Heretics)
                {
                    if(heretic.Activated) continue;
                    // A heretic activates once the remaining fraction of time reaches its
                    // threshold, e.g. threshold 0.5 with MaxTime 60000 fires at CurrentTime 30000
                    // or less.
                    if (CurrentTime/MaxTime <= heretic.Threshold)
                        heretic.Activate();
                }
            }

            if (HereticOn)
            {
                foreach (Heretic heretic in Heretics)
                {
                    heretic.OnUpdate(pDeltaTime);
                }
            }
        }

        /// <summary>
        /// Fills four distinct slots by rejection sampling, so mPredigten needs at least four
        /// distinct prayers or the loop never ends.
        /// </summary>
        public void SelectPrayers()
        {
            ActivePrayers.Clear();
            for (int i = 0; i < 4; i++)
            {
                Predigt newPrayer;
                do
                {
                    newPrayer = mPredigten[mRandom.Next(0, mPredigten.Count)];
                } while (ActivePrayers.Contains(newPrayer));

                ActivePrayers.Add(newPrayer);
            }
        }
    }
}
