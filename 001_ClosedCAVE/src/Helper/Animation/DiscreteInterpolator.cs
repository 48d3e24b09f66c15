namespace ClosedCAVE.Helper.Animation
{
    public class DiscreteInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            // Jumps: the start value holds until the fraction reaches 1, which Animation sets
            // exactly when it finishes, and then the end value is taken.
            return (pFraction >= 1 ? 1f : 0f);
        }

        protected override double CalculateV(double pFraction)
        {
            return (pFraction >= 1 ? 1.0 : 0.0);
        }
    }
}
