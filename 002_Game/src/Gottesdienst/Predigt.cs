/*
 * Represents a sermon: Activate announces each covered need as a FULFILL_NEED event and starts a
 * countdown, and OnUpdate, fed elapsed milliseconds, ticks it down and fires PRAYER_FINISHED once
 * at zero.
 */
using System;
using ClosedCAVE;

namespace Game.Gottesdienst
{
    public class Predigt
    {
        public int Duration { get; protected set; }

        public String Description { get; protected set; }

        public Need[] Needs { get; protected set; }

        private int mRemainingCooldown;
        public int RemainingTime { get; protected set; }

        public Predigt(String pDescription, int pDuration, params Need[] pNeeds)
        {
            Description = pDescription;
            Duration = pDuration;
            Needs = pNeeds;
        }
        
        public void OnUpdate(int pDeltaTime)
        {
            if (RemainingTime > 0)
            {
                RemainingTime -= pDeltaTime;

                // Example: Duration 1 gives 1000; after 62 ticks of 16 it is 8, the next tick
                // makes it -8, which is clamped to 0, so the event fires once.
                if (RemainingTime <= 0) { // Wenn gerade vorbei
                    RemainingTime = 0;
                    GameEngine.EventManager.TriggerEvent(GameEvents.PRAYER_FINISHED.EventType, null);
                }
            }
        }

        public bool IsReady()
        {
            return mRemainingCooldown == 0;
        }

        public void Activate()
        {
            RemainingTime = Duration * 1000;
            foreach (Need need in Needs)
                GameEngine.EventManager.TriggerEvent(GameEvents.FULFILL_NEED.EventType, need);
        }
    }
}
