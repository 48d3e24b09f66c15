/*
 * Endless round with five needs, patience 5 and a 25000 clock that restarts whenever it runs out
 * without a loss. Five heretics tied to the Anarchy need activate as remaining time falls past
 * their thresholds and are reactivated on every restart, which makes space and AgainstAnarchy the
 * counter to them. Eleven prayers cover every pair of the five needs, plus one that covers all
 * five.
 */
using Game.Gottesdienst;
using System.Linq;

namespace Game.Levels
{
    public class Level5 : Level
    {
        protected override void SetPatience()
        {
            // Runs inside InitLevel after the base defaults, replacing the 60000 clock with 25000;
            // heretics can be added here because the base constructor already created the list.
            mPatience = 5;
            Number = 5;

            Gold = 100000;
            Silver = 50000;
            Bronze = 10000;

            CurrentTime = 25000;
            MaxTime = 25000;

            // Thresholds are fractions of remaining time: with MaxTime 25000, 0.9 fires at 22500
            // or less and 0.1 at 2500 or less.
            Heretics.Add(new Heretic(Anarchy, 0.1f));
            Heretics.Add(new Heretic(Anarchy, 0.3f));
            Heretics.Add(new Heretic(Anarchy, 0.5f));
            Heretics.Add(new Heretic(Anarchy, 0.7f));
            Heretics.Add(new Heretic(Anarchy, 0.9f));

            Briefing = "Der Papst hat die Woche der Religion ausgerufen. Deshalb musst du nun pausenlos durchpredigen. " +
                       "Dieser Gottesdienst wird niemals enden! Ausserdem hat vor der Tuer eine Bus voller Anarchisten geparkt. " +
                       "Da hilft dir nicht mal mehr Jesus... [LEERTASTE]";

            HereticOn = true;
        }
        
        /// <summary>
        /// Follows the base update, except that the clock restarts instead of ending the round.
        /// </summary>
        public override void OnUpdate(int pDeltaTime)
        {
             if (!Started) return;
            if (MultiScoreTimer > 0)
            {
                MultiScoreTimer -= pDeltaTime;
                if (MultiScoreTimer < 0) MultiScoreTimer = 0;
            }

            // Losing zeroes the clock, and Lost then also keeps the restart below from firing.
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

            int tempTime = (int) CurrentTime/100;

            CurrentTime -= pDeltaTime;

            // Restart example: CurrentTime 10 minus a delta of 16 gives -6, so the heretics are
            // reactivated and the clock returns to 25000. The score check then compares 0 with 250
            // and awards nothing that frame, and the ratio of 1 is above every threshold.
            if (CurrentTime <= 0 && !Lost)
            {
                foreach (Heretic heretic in Heretics)
                {
                    heretic.Reactivate();
                }
                
                CurrentTime = MaxTime;
            }


            if (tempTime > (int) CurrentTime/100)
            {
                Score += Benches.Sum(bench => bench.Believers.Count(believer => !believer.Left))*MultiTrack;
            }

            if (HereticOn)
            {
                foreach (Heretic heretic in Heretics)
                {
                    if(heretic.Activated) continue;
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

        protected override void InitNeeds()
        {
            mNeeds.Add(new Need("need1.png"));
            mNeeds.Add(new Need("need2.png"));
            mNeeds.Add(new Need("need3.png"));
            mNeeds.Add(new Need("need4.png"));
            mNeeds.Add(new Need("need5.png"));
        }

        protected override void InitPredigten()
        {
            mPredigten.Add(new Predigt("Jesus und der abbe Arm!", 1, new[] {mNeeds[0], mNeeds[1]}));
            mPredigten.Add(new Predigt("Dies ist kein Irrenhaus!", 1, new[] {mNeeds[0], mNeeds[2]}));
            mPredigten.Add(new Predigt("Gott glaubt nicht an Krieg!", 1, new[] {mNeeds[0], mNeeds[3]}));
            mPredigten.Add(new Predigt("Sie hat immer Recht!", 1, new[] {mNeeds[0], mNeeds[4]}));

            mPredigten.Add(new Predigt("Jesus und der Hypochonder!", 1, new[] {mNeeds[1], mNeeds[2]}));
            mPredigten.Add(new Predigt("Liebe deinen Feind!", 1, new[] {mNeeds[1], mNeeds[3]}));
            mPredigten.Add(new Predigt("Liebe deine Frau!", 1, new[] {mNeeds[1], mNeeds[4]}));

            mPredigten.Add(new Predigt("Das Gleichnis von der Taube!", 1, new[] {mNeeds[2], mNeeds[3]}));
            mPredigten.Add(new Predigt("Meine Frau, die Goettin!", 1, new[] {mNeeds[2], mNeeds[4]}));

            mPredigten.Add(new Predigt("Vom Krieg in die Ehe!", 1, new[] { mNeeds[3], mNeeds[4] }));

            // Index 10 covers all five needs; the ten prayers above cover each pair once.
            mPredigten.Add(new Predigt("Gott wird es richten!", 1, new[] { mNeeds[0], mNeeds[1], mNeeds[2], mNeeds[3], mNeeds[4] }));
        }
    }
}
