/*
 * A heretic that, once activated, walks up from the door toward the altar and back down. It
 * triggers HERETIC_ENTERED when activated and HERETIC_LEFT when it passes the door row again. It
 * carries one need; a FULFILL_NEED with that icon while it is active turns it around early. To
 * reuse an instance, call Reactivate and then Activate.
 */
using System;
using static ClosedCAVE.GameEngine;
using ClosedCAVE.Events;

namespace Game.Gottesdienst
{
    public class Heretic
    {
        public int X { get; protected set; }
        public int Y { get; protected set; }
        public bool Activated { get; protected set; }
        private bool Leaving;
        public Need Need { get; protected set; }
        private bool mHasLeft = false;
        public string IMGPath { get; protected set; }
        public float Threshold { get; protected set; }

        public Heretic(Need pNeed, float pThreshold)
        {
            // The door position is tile column 12 and y = 616 px.
            X = 12 * 32;
            Y = 19 * 32 + 8;
            this.Need = pNeed;
            Threshold = pThreshold;
            IMGPath = "heretic1up.png";

            EventManager.RegisterEventListener(GameEvents.FULFILL_NEED.EventType, OnNeedFulfilled);
        }

        private void OnNeedFulfilled(int pEventType, Object pEventData)
        {
            if (!Activated)
                return;

            Need lNeed = (Need)pEventData;
            // Matching is by IconPath, like the believers.
            if (lNeed.IconPath == Need.IconPath)
            {
                IMGPath = "heretic1down.png";
                Leaving = true;
            }
        }

        /// <summary>
        /// Resets to the door position so the same instance can be activated again; mHasLeft is
        /// cleared so HERETIC_LEFT can be triggered again.
        /// </summary>
        public void Reactivate()
        {
            Activated = false;

            X = 12 * 32;
            Y = 19 * 32 + 8;
            IMGPath = "heretic1up.png";
            Leaving = false;
            mHasLeft = false;
        }

        /// <summary>
        /// Activate does not reset the position, so a reused heretic needs Reactivate first. Each
        /// call triggers one HERETIC_ENTERED.
        /// </summary>
        public void Activate()
        {
            Activated = true;
            EventManager.TriggerEvent(GameEvents.HERETIC_ENTERED.EventType, null);
        }

        public void OnUpdate(int pDeltaTime)
        {
            if (!Activated)
                return;

            if (!Leaving)
            {
                // Speed is 0.1 px per ms, truncated to int per frame. A 16 ms frame moves 1 px and
                // a 25 ms frame moves 2 px.
                Y -= (int)(pDeltaTime * 0.1f);

                // It turns back at y = 200 px, near the altar.
                if (Y <= 6 * 32 + 8)
                {
                    IMGPath = "heretic1down.png";
                    Leaving = true;
                }
            }

            // This runs in the same update that sets Leaving, so the turn starts immediately.
            if (Leaving)
            {
                Y += (int)(pDeltaTime * 0.1f);

                // mHasLeft makes sure HERETIC_LEFT is triggered only once per activation, so
                // believers undo exactly one 1500 ms penalty.
                if (!mHasLeft && Y > 19 * 32 + 8)
                {
                    mHasLeft = true;
                    EventManager.TriggerEvent(GameEvents.HERETIC_LEFT.EventType, null);
                }
            }
        }
    }
}
