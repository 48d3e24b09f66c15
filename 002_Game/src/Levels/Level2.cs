/*
 * Defines the second level: the same sixteen-bench layout and four needs as the first, but with
 * two sermons per need, one heretic and much higher medal thresholds. SetPatience both configures
 * the round and adds to Heretics, and InitPredigten requires InitNeeds to have added at least four
 * needs first.
 */
using Game.Gottesdienst;
using System;
using System.Collections.Generic;

namespace Game.Levels
{
    public class Level2 : Level
    {
        protected override void SetPatience()
        {
            mPatience = 7;
            Number = 2;
            // CurrentTime and MaxTime are in milliseconds; 30000 gives a 30-second level.
            CurrentTime = 30000;
            MaxTime = 30000;
            Gold = 150000;
            Silver = 75000;
            Bronze = 20000;
            HereticOn = true;

            Heretics.Add(new Gottesdienst.Heretic(Anarchy, 0.5f));

            Briefing = "Die Kirche ist echt voll! Du musst Abwechslung bieten: " +
			"Immer wenn du eine Predigt nutzt, wird sie durch eine andere ersetzt! " +
			"Ausserdem lockt dein Gottesdienst nun auch Unglaeubige an: " +
			"Predige mit [LEERTASTE] gegen die Anarchisten, denn sie verstimmen deine Glaeubigen. [LEERTASTE]";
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
            int duration = 1;
            // Sermons come in pairs per need: indices 0 and 1 cover need 0, 2 and 3 cover need 1,
            // and so on, so each need has two interchangeable sermons.
            mPredigten.Add(new Predigt("Der Herr ist ein Hirte!", duration, mNeeds[0]));
            mPredigten.Add(new Predigt("Folget den Herren!", duration, mNeeds[0]));
            mPredigten.Add(new Predigt("Die Ehe als Sakrileg!", duration, mNeeds[1]));
            mPredigten.Add(new Predigt("Jesus liebt sogar Dich!", duration, mNeeds[1]));
            mPredigten.Add(new Predigt("Gott glaubt an sich!", duration, mNeeds[2]));
            mPredigten.Add(new Predigt("Vom frommen Gott!", duration, mNeeds[2]));
            mPredigten.Add(new Predigt("Baut Euch ein Boot!", duration, mNeeds[3]));
            mPredigten.Add(new Predigt("Atomkraft? Nein, Danke!", duration, mNeeds[3]));
        }
        public override void CreateBenches()
        {
            // Same grid as the first level: sixteen positions paired by index across x and y.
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
            Random rnd = new Random();

            for (int i = 0; i < xPos.Length; i++)
            {
                // Every bench here gets false for the flag that the first level sets for rows 13
                // and 16, so all four rows are built alike.
                Benches.Add(new Bench(xPos[i], yPos[i], mPatience, mNeeds, rnd, false, false));
            }
        }
    }
}
