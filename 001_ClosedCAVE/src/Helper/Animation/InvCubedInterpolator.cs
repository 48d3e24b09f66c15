/*
 * Mirrors the cubic curve as 1 - (1 - f)^3, so the change starts fast and slows down: 0.5 gives
 * 0.875.
 */
namespace ClosedCAVE.Helper.Animation
{
    public class InvCubedInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            return (1 - (1 - pFraction) * (1 - pFraction) * (1 - pFraction));
        }

        protected override double CalculateV(double pFraction)
        {
            return (1 - (1 - pFraction) * (1 - pFraction) * (1 - pFraction));
        }
    }
}
