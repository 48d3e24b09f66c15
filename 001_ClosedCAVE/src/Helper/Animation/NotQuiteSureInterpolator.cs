/*
 * Weights the fraction with a cubic Bezier curve through the control values 0, 1, -0.5 and 1. It
 * runs from 0 at fraction 0 to 1 at fraction 1, and at 0.5 it gives 0.375 - 0.1875 + 0.125 =
 * 0.3125.
 */
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Helper.Animation
{
    public class NotQuiteSureInterpolator : Interpolator
    {


        private float p0 = 0;
        private float p3 = 1;
        private float p1 = 1f;
        private float p2 = -0.5f;

        protected override float CalculateV(float pFraction)
        {
          return
          (1 - pFraction) * (1 - pFraction) * (1 - pFraction) * p0
            + 3 * (1 - pFraction) * (1 - pFraction) * pFraction * p1
            + 3 * (1 - pFraction) * pFraction * pFraction * p2
            + pFraction * pFraction * pFraction * p3;
        }

        protected override double CalculateV(double pFraction)
        {
          return
          (1 - pFraction) * (1 - pFraction) * (1 - pFraction) * p0
            + 3 * (1 - pFraction) * (1 - pFraction) * pFraction * p1
            + 3 * (1 - pFraction) * pFraction * pFraction * p2
            + pFraction * pFraction * pFraction * p3;
        }
    }
}
