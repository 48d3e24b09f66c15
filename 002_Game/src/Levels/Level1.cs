/*
 * Defines the first level: a 30-second round with patience 7, four needs, four single-need sermons
 * and sixteen benches. InitPredigten reads mNeeds by index, so InitNeeds must have filled at least
 * four needs before it runs.
 */
using System;
using System.Collections.Generic;
using Game.Gottesdienst;

namespace Game.Levels
{
    public class Level1 : Level
    {
        protected override void SetPatience()
        {
            mPatience = 7;
            Number = 1;
            CurrentTime = 30000;
            MaxTime = 30000;
            Gold = 1000;
            Silver = 800;
            Bronze = 500;

			Briefing = "Deine erste Predigt war ein voller Erfolg! Viele neue Glaeubige besuchen deinen Gottesdienst. " +
				"Aber pass auf: Wenn ihre Beduerfnisse nicht erfuellt werden, verlassen sie die Kirche!  " +
				"Du kannst Kombos erzeugen, indem Du erfolgreich predigst, ohne dass ein Glaeubiger geht. [LEERTASTE]";
		}

        protected override void InitNeeds()
        {
            mNeeds.Add(new Need("need1.png"));
            mNeeds.Add(new Need("need2.png"));
            mNeeds.Add(new Need("need3.png"));
            mNeeds.Add(new Need("need4.png"));
        }

        protected override void InitPredigten()
        {
            // Each sermon here covers exactly one need, one sermon per need.
            mPredigten.Add(new Predigt("Der Herr ist ein Hirte!", 1, mNeeds[0]));
            mPredigten.Add(new Predigt("Jesus liebt sogar Dich!", 1, mNeeds[1]));
            mPredigten.Add(new Predigt("Gott glaubt an sich!", 1, mNeeds[2]));
            mPredigten.Add(new Predigt("Baut Euch ein Boot!", 1, mNeeds[3]));
        }

        public override void CreateBenches()
        {
            // xPos and yPos are read pairwise by index, giving four columns at x 2, 7, 15 and 20,
            // each with rows at y 7, 10, 13 and 16; both arrays must stay the same length.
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

            Benches = new List<Bench>();
            // One Random instance is shared by all sixteen benches rather than created per bench.
            Random rnd = new Random();

            for (int i = 0; i < xPos.Length; i++)
            {
                // The flag is true only for rows with y of 13 and 16, so the back two rows of each
                // column stay empty.
                Benches.Add(new Bench(xPos[i], yPos[i], mPatience, mNeeds, rnd, yPos[i]>10, false));
            }
        }

    }
}
