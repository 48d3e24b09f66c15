/*
 * Models one seated believer that alternates between waiting and asking for a need. After a random
 * 1 to 2 second wait it picks a need, and it must get a matching FULFILL_NEED before its patience
 * runs out, or it leaves and walks out along three waypoints. HERETIC_ENTERED and HERETIC_LEFT
 * raise and lower a penalty that shortens the patience for the next need. Enable and Disable add
 * and remove the listeners. OnUpdate, fed elapsed milliseconds, drives the timers and the walk.
 */
using ClosedCAVE.Events;
using static ClosedCAVE.GameEngine;
using ClosedCAVE.GameObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Gottesdienst
{
    public class Believer : GameObject
    {
        /// <summary>
        /// Speed is in pixels per millisecond, so 0.07 moves one 32 px tile in about 457 ms.
        /// </summary>
        private static float mMovement = 0.07f;

        private List<Need> mNeeds;
        private Random mRandom;
        /// <summary>
        /// Pixel waypoints filled by Leave. The number left (3, 2 or 1) selects the walking phase
        /// in OnUpdate.
        /// </summary>
        private List<System.Drawing.Point> Points;
        /// <summary>
        /// Milliseconds of patience removed per heretic present: 1500 for each HERETIC_ENTERED,
        /// given back on HERETIC_LEFT.
        /// </summary>
        private int HereticPunishment;
        private int mTimeToNextPrayer;
        public Need CurrentNeed { get; protected set; }
        public int Patience { get; protected set; }
        public bool Left { get; protected set; }
        public bool Leaving { get; protected set; }
        public int RemainingPatience { get; protected set; }
        public float X { get; protected set; }
        public float Y { get; protected set; }
        public String IMGPath { get; protected set; }

        public Believer(int pX, int pY, int pPatience, List<Need> pNeeds, Random pRandom)
        {
            Points = new List<System.Drawing.Point>();
            mRandom = pRandom;
            mNeeds = pNeeds;
            // Seconds become milliseconds, so 10 gives 10000.
            Patience = pPatience * 1000;
            CurrentNeed = null;
            // Random.Next excludes its upper bound, so the first wait is 1000 or 2000 ms.
            mTimeToNextPrayer = mRandom.Next(1, 3) * 1000;
            // Tile coordinates become pixels at 32 per tile.
            X = pX * 32;
            Y = pY * 32;
            // Picks visitor1.png through visitor5.png.
            IMGPath = String.Format("visitor{0}.png", mRandom.Next(1, 6));
        }

        public override void Enable()
        {
            base.Enable();
            EventManager.RegisterEventListener(GameEvents.FULFILL_NEED.EventType, OnNeedFulfilled);
            EventManager.RegisterEventListener(GameEvents.PRAYER_FINISHED.EventType, OnPrayerFinished);
            EventManager.RegisterEventListener(GameEvents.HERETIC_ENTERED.EventType, OnHereticEntered);
            EventManager.RegisterEventListener(GameEvents.HERETIC_LEFT.EventType, OnHereticLeft);
        }

        public override void Disable()
        {
            base.Disable();
            EventManager.RemoveEventListener(GameEvents.FULFILL_NEED.EventType, OnNeedFulfilled);
            EventManager.RemoveEventListener(GameEvents.PRAYER_FINISHED.EventType, OnPrayerFinished);
            EventManager.RemoveEventListener(GameEvents.HERETIC_ENTERED.EventType, OnHereticEntered);
            EventManager.RemoveEventListener(GameEvents.HERETIC_LEFT.EventType, OnHereticLeft);
        }

        #region event handlers
        private void OnHereticEntered(int pEventType, Object pEventData)
        {
            HereticPunishment += 1500;
        }

        private void OnHereticLeft(int pEventType, Object pEventData)
        {
            // The penalty is read only in ChooseNewNeed, so a change does not alter a need that is
            // already counting down.
            HereticPunishment -= 1500;
            if(HereticPunishment < 0)
                String.Format("", new Object[] { });
        }

        private void OnNeedFulfilled(int pEventType, Object pEventData)
        {
            Need lNeed = (Need)pEventData;
            // Matching is by IconPath, not by reference. One event clears every believer whose
            // open need has that icon.
            if (CurrentNeed != null)
                if (CurrentNeed.IconPath == lNeed.IconPath)
                {
                    CurrentNeed = null;
                    mTimeToNextPrayer = mRandom.Next(1, 3) * 1000;
                    EventManager.TriggerEvent(GameEvents.HAPPY_BELIEVER.EventType, null);
                }
        }

        private void OnPrayerFinished(int pEventType, Object pEventData)
        {
        }
        #endregion

        private void ChooseNewNeed()
        {
            if (Left)
                return;

            if (mNeeds.Count == 0)
                return;

            // Any index from 0 to Count - 1 is equally likely.
            int lIndex = mRandom.Next(0, mNeeds.Count);
            CurrentNeed = mNeeds[lIndex];
            // For example, Patience 10000 with two heretics present (3000) gives 7000 ms. If the
            // penalty reaches Patience, the next update leaves at once.
            RemainingPatience = Patience - HereticPunishment;
        }

        public override void OnUpdate(int pDeltaTime)
        {
            if (!Left && CurrentNeed == null)
            {
                mTimeToNextPrayer -= pDeltaTime;
                if (mTimeToNextPrayer <= 0)
                {
                    // The timer is clamped at 0. With no needs, ChooseNewNeed returns without
                    // choosing and is retried on every update.
                    mTimeToNextPrayer = 0;
                    ChooseNewNeed();
                }
            }

            // This also runs in the same update that chose a need, so the first deduction happens
            // immediately.
            if (!Left && CurrentNeed != null)
            {
                RemainingPatience -= pDeltaTime;
                if (RemainingPatience <= 0)
                {
                    RemainingPatience = 0;
                    Leave();
                }
            }

            if (Leaving)
            {
                // leaving the church
                if (Points.Count == 3)
                {
                    // Phase one walks up to Points[0], one row above the seat. On arrival, the
                    // sprite name gains _left or _right depending on which side the aisle lies.
                    Y -= mMovement * pDeltaTime;
                    if (Y <= Points[0].Y)
                    {
                        Y = Points[0].Y;
                        Points.RemoveAt(0);
                        if (X > Points[0].X)
                            IMGPath = IMGPath.Replace(".png", "_left.png");
                        else
                            IMGPath = IMGPath.Replace(".png", "_right.png");
                    }
                }
                else if (Points.Count == 2)
                {
                    // Phase two walks sideways to the aisle x. If X already equals it, the
                    // right-hand branch snaps it in place at once.
                    if (X > Points[0].X)
                    {
                        X -= mMovement * pDeltaTime;
                        if (X <= Points[0].X)
                        {
                            X = Points[0].X;
                            Points.RemoveAt(0);

                            IMGPath = IMGPath.Replace("_left.png", "_down.png");
                        }
                    }
                    else
                    {
                        X += mMovement * pDeltaTime;
                        if (X >= Points[0].X)
                        {
                            X = Points[0].X;
                            Points.RemoveAt(0);

                            IMGPath = IMGPath.Replace("_right.png", "_down.png");
                        }
                    }
                }
                else if (Points.Count == 1)
                {
                    // Phase three walks down to the exit row. Clearing Leaving ends the walk, and
                    // LevelLabel then stops drawing the believer.
                    Y += mMovement * pDeltaTime;
                    if (Y >= Points[0].Y)
                    {
                        Y = Points[0].Y;
                        Points.RemoveAt(0);
                        Leaving = false;
                    }
                }
            }
        }

        public void Leave()
        {
            // Setting Left first stops the wait and patience branches of OnUpdate.
            Left = true;
            Leaving = true;
            CurrentNeed = null;
            Points.Add(new System.Drawing.Point((int)X, (int)Y - 32));
            int lX;
            // Chooses the aisle x from the believer's pixel x. X = 96 gives 352, X = 224 gives
            // 376, X = 480 gives 392, and X above 576 gives 416.
            if (X <= 5 * 32)
                lX = 11 * 32;
            else if (X <= 10 * 32)
                lX = 11 * 32 + 24;
            else if (X <= 18 * 32)
                lX = 12 * 32 + 8;
            else
                lX = 13 * 32;
            Points.Add(new System.Drawing.Point(lX, (int)Y - 32));
            Points.Add(new System.Drawing.Point(lX, 18 * 32 + 24));
            // Each call triggers one BELIEVER_LEFT.
            EventManager.TriggerEvent(GameEvents.BELIEVER_LEFT.EventType, null);
        }
    }
}
