namespace ClosedCAVE.Helper.Animation
{
    public class SquaredInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            // Starts slowly and speeds up toward the end, less sharply than cubed. At t=0.5 the
            // weight is 0.25.
            return (pFraction * pFraction);
        }

        protected override double CalculateV(double pFraction)
        {
            return (pFraction * pFraction);
        }
    }
}
