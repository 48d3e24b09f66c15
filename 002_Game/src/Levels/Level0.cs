/*
 * Tutorial round: one need per prayer and patience 99, with an update that advances prayers and
 * benches but never the clock, the score or the loss check. The round ends only after four
 * HAPPY_BELIEVER events, which zero the clock and set the score to 10000, above this level's Gold
 * mark of 9999.
 */
using Game.Gottesdienst;
using System.Collections.Generic;

namespace Game.Levels
{
    public class Level0 : Level
    {
        protected override void SetPatience()
        {
            // InitLevel calls this after its defaults, so these values replace the base 60000
            // clock and medal scores.
            mPatience = 99;
            Number = 0;
            CurrentTime = 30000;
            MaxTime = 30000;
            Gold = 9999;
            Silver = 5000;
            Bronze = 1000;
            Briefing = "Willkommen zu Deinem persoenlichen Gottesdienst! Deine Worte erreichen die Herzen der Menschen. Waehle die passenden Predigten mit Q, S, P und L aus, um die Beduerfnisse der Glaeubigen zu erfuellen.\n" +
                       "                    [Beginne den Gottesdienst mit LEERTASTE]";
        }

        protected override void InitNeeds()
        {
            mNeeds.Add(new Need("need1.png"));
            mNeeds.Add(new Need("need2.png"));
            mNeeds.Add(new Need("need3.png"));
            mNeeds.Add(new Need("need4.png"));
        }

        private int mCount = 0;
        protected override void OnHappyBeliever(int pEventType, object pEventData)
        {
            mCount++;
            if (mCount >= 4)
            {
                CurrentTime = 0;
                Score = 10000;
            }
        }

        protected override void InitPredigten()
        {
            // Exactly four prayers, so SelectPrayers offers all of them and GetNewPrayer always
            // returns a played prayer to its own slot.
            mPredigten.Add(new Predigt("Der Herr ist ein Hirte!", 1, new[] {mNeeds[0]}));
            mPredigten.Add(new Predigt("Jesus liebt sogar Dich!", 1, new[] {mNeeds[1]}));
            mPredigten.Add(new Predigt("Gott glaubt an sich!", 1, new[] {mNeeds[2]}));
            mPredigten.Add(new Predigt("Baut Euch ein Boot!", 1, new[] {mNeeds[3]}));
        }

        public override void CreateBenches()
        {
            int[] x = { 2, 2, 2, 2, 7, 7, 7, 7, 15, 15, 15, 15, 20, 20, 20, 20 };
            int[] y = { 7, 10, 13, 16, 7, 10, 13, 16, 7, 10, 13, 16, 7, 10, 13, 16 };
            Benches = new List<Bench>();
            System.Random random = new System.Random();
            for (int i = 0; i < x.Length; i++)
            {
                // Same 16-bench grid as the base, but the sixth argument is false only for index 4
                // (x 7, y 7), and the seventh is true for every bench.
                Benches.Add(new Bench(x[i], y[i], mPatience, mNeeds, random, i != 4,true));
            }
        }
        
        public override void OnUpdate(int pDeltaTime)
        {
            if (!Started)
                return;


            // The clock is never decremented here, so this return fires only after OnHappyBeliever
            // sets CurrentTime to 0.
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
        }

    }
}
