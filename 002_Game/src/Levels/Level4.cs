/*
 * Defines the fourth level: a 60-second round with patience 6, five heretics, five needs and
 * sixteen sermons mixing single-need, two-need and all-need sermons. InitPredigten indexes mNeeds
 * up to 4, so InitNeeds must run first.
 */
using Game.Gottesdienst;

namespace Game.Levels
{
	public class Level4 : Level
	{
		protected override void SetPatience()
		{
			mPatience = 6;
			Number = 4;
			Gold = 75000;
			Silver = 50000;
			Bronze = 25000;
			CurrentTime = 60000;
			MaxTime = 60000;

			// The five heretics differ only in their factor, spaced evenly from 0.1 to 0.9 in
			// steps of 0.2.
			Heretics.Add(new Heretic(Anarchy, 0.1f));
			Heretics.Add(new Heretic(Anarchy, 0.3f));
			Heretics.Add(new Heretic(Anarchy, 0.5f));
			Heretics.Add(new Heretic(Anarchy, 0.7f));
			Heretics.Add(new Heretic(Anarchy, 0.9f));

			Briefing = "Deine Glaeubigen werden ungeduldiger und vermissen die alten Predigten, die sich nur auf ein Thema konzentrierten. " +
				"Jetzt musst du wirklich flexibel sein. [LEERTASTE]";
			HereticOn = true;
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
			// The first five sermons each cover one need, indices 0 to 4 in order.
			mPredigten.Add(new Predigt("Der Herr Dich bewirte!", 1, mNeeds[0]));
			mPredigten.Add(new Predigt("Und Jesus sprach: Liebe dich!", 1, mNeeds[1]));
			mPredigten.Add(new Predigt("Der Weg ist das Ziel!", 1, mNeeds[2]));
			mPredigten.Add(new Predigt("Begrabt die Schwerter!", 1, mNeeds[3]));
			mPredigten.Add(new Predigt("Die Ehe bis ins Grab!", 1, mNeeds[4]));
			// The next ten cover every unordered pair of the five needs, the same list as the
			// third level.
			mPredigten.Add(new Predigt("Jesus und der abbe Arm!", 1, mNeeds[0], mNeeds[1]));
			mPredigten.Add(new Predigt("Dies ist kein Irrenhaus!", 1, mNeeds[0], mNeeds[2]));
			mPredigten.Add(new Predigt("Gott glaubt nicht an Krieg!", 1, mNeeds[0], mNeeds[3]));
			mPredigten.Add(new Predigt("Sie hat immer Recht!", 1, mNeeds[0], mNeeds[4]));
			mPredigten.Add(new Predigt("Jesus und der Hypochonder!", 1, mNeeds[1], mNeeds[2]));
			mPredigten.Add(new Predigt("Liebe deinen Feind!", 1, mNeeds[1], mNeeds[3]));
			mPredigten.Add(new Predigt("Liebe deine Frau!", 1, mNeeds[1], mNeeds[4]));
			mPredigten.Add(new Predigt("Das Gleichnis von der Taube!", 1, mNeeds[2], mNeeds[3]));
			mPredigten.Add(new Predigt("Meine Frau, die Goettin!", 1, mNeeds[2], mNeeds[4]));
			mPredigten.Add(new Predigt("Vom Krieg in die Ehe!", 1, mNeeds[3], mNeeds[4]));
			// The last sermon covers all five needs, so activating it fires five FULFILL_NEED
			// events.
			mPredigten.Add(new Predigt("Gott wird es richten!", 1, mNeeds[0], mNeeds[1], mNeeds[2], mNeeds[3], mNeeds[4]));
		}
	}
}
