/*
 * Defines the third level: a 45-second round with patience 6, three heretics, five needs and ten
 * two-need sermons. SetPatience fills in timing, medals and heretics, while InitPredigten depends
 * on InitNeeds having added all five needs.
 */
namespace Game.Levels
{
	public class Level3 : Game.Gottesdienst.Level
	{
		protected override void SetPatience()
		{
			mPatience = 6;
			Number = 3;
			Gold = 75000;
			Silver = 50000;
			Bronze = 10000;
			// 45000 ms gives a 45-second round.
			CurrentTime = 45000;
			MaxTime = 45000;

			// Heretics are added before HereticOn is set; all three take the same Anarchy argument
			// and differ only in their factor.
			Heretics.Add(new Gottesdienst.Heretic(Anarchy, 0.75f));
			Heretics.Add(new Gottesdienst.Heretic(Anarchy, 0.5f));
			Heretics.Add(new Gottesdienst.Heretic(Anarchy, 0.25f));
			HereticOn = true;

			Briefing = "Seitdem in den Medien viel ueber die gleichgeschlechtliche Ehe berichtet wird, " +
				"wollen auch deine Glaeubigen mehr darueber wissen. Ausserdem hast du deine Predigten verbessert, " +
				"so dass diese mehrere Beduerfnisse abdecken. Gott sei mit dir! [LEERTASTE]";
		}
		protected override void InitNeeds()
		{
			mNeeds.Add(new Gottesdienst.Need("need1.png"));
			mNeeds.Add(new Gottesdienst.Need("need2.png"));
			mNeeds.Add(new Gottesdienst.Need("need3.png"));
			mNeeds.Add(new Gottesdienst.Need("need4.png"));
			mNeeds.Add(new Gottesdienst.Need("need5.png"));
		}
		protected override void InitPredigten()
		{
			int duration = 1;
			// The ten sermons are every unordered pair of the five needs, listed as 0-1, 0-2, 0-3,
			// 0-4, 1-2, 1-3, 1-4, 2-3, 2-4, 3-4, so each need appears in exactly four sermons.
			mPredigten.Add(new Gottesdienst.Predigt("Jesus und der abbe Arm!", duration, mNeeds[0], mNeeds[1]));
			mPredigten.Add(new Gottesdienst.Predigt("Dies ist kein Irrenhaus!", duration, mNeeds[0], mNeeds[2]));
			mPredigten.Add(new Gottesdienst.Predigt("Gott glaubt nicht an Krieg!", duration, mNeeds[0], mNeeds[3]));
			mPredigten.Add(new Gottesdienst.Predigt("Sie hat immer Recht!", duration, mNeeds[0], mNeeds[4]));
			mPredigten.Add(new Gottesdienst.Predigt("Jesus und der Hypochonder!", duration, mNeeds[1], mNeeds[2]));
			mPredigten.Add(new Gottesdienst.Predigt("Liebe deinen Feind!", duration, mNeeds[1], mNeeds[3]));
			mPredigten.Add(new Gottesdienst.Predigt("Liebe deine Frau!", duration, mNeeds[1], mNeeds[4]));
			mPredigten.Add(new Gottesdienst.Predigt("Das Gleichnis von der Taube!", duration, mNeeds[2], mNeeds[3]));
			mPredigten.Add(new Gottesdienst.Predigt("Meine Frau, die Goettin!", duration, mNeeds[2], mNeeds[4]));
			mPredigten.Add(new Gottesdienst.Predigt("Vom Krieg in die Ehe!", duration, mNeeds[3], mNeeds[4]));
		}
	}
}
