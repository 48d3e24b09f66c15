/*
 * Cubes the fraction, so the change starts slowly and speeds up: a fraction of 0.5 gives 0.125.
 */
namespace ClosedCAVE.Helper.Animation
{
    public class CubedInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            return (pFraction * pFraction * pFraction);
        }

        protected override double CalculateV(double pFraction)
        {
            return (pFraction * pFraction * pFraction);
        }
    }
}
