namespace ClosedCAVE.Helper.Animation
{
    public class SmoothstepInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            // 3t^2 - 2t^3: eases in and out, with zero slope at both ends. At t=0.5 the weight is
            // 0.5.
            return (pFraction * pFraction * (3 - 2 * pFraction));
        }

        protected override double CalculateV(double pFraction)
        {
            return (pFraction * pFraction * (3 - 2 * pFraction));
        }
    }
}
