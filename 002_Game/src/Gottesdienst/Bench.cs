/*
 * A bench at tile (X, Y) that creates and enables up to three believers on consecutive tiles, and
 * whose OnUpdate passes the elapsed time to each of them.
 */
using System;
using System.Collections.Generic;

namespace Game.Gottesdienst
{
    public class Bench
    {
        public int X { get; protected set; }
        public int Y { get; protected set; }

        public List<Believer> Believers { get; protected set; }

        public Bench(int pX, int pY, int pPatience, List<Need> pNeeds, Random pRandom, bool pSupressBelievers = false, bool pOnlyOne = false)
        {
            X = pX;
            Y = pY;
            Believers = new List<Believer>();
            // A suppressed bench keeps an empty list but is still drawn.
            if (pSupressBelievers)
                return;
            for (int i = 0; i < 3; i++)
            {
                // With pOnlyOne only i == 0 is added, so Believers[i] always indexes the believer
                // just added.
                if (!pOnlyOne || i == 0)
                {
                    Believers.Add(new Believer(X + i, Y, pPatience, pNeeds, pRandom));
                    Believers[i].Enable();
                }
            }
        }

        public void OnUpdate(int pDeltaTime)
        {
            foreach (Believer believer in Believers)
            {
                believer.OnUpdate(pDeltaTime);
            }
        }
    }
}
