namespace ClosedCAVE.Helper.Animation
{
    public class LinearInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            // Constant speed: the weight is the fraction itself, so t=0.5 gives the middle.
            return pFraction;
        }

        protected override double CalculateV(double pFraction)
        {
            return pFraction;
        }
    }
}
