namespace ClosedCAVE.Helper.Animation
{
    public class InvSquaredInterpolator : Interpolator
    {
        protected override float CalculateV(float pFraction)
        {
            // Mirror image of the squared curve: it starts fast and eases into the end. At t=0.5
            // the weight is 1-0.25 = 0.75.
            return (1 - (1 - pFraction) * (1 - pFraction));
        }

        protected override double CalculateV(double pFraction)
        {
            return (1 - (1 - pFraction) * (1 - pFraction));
        }
    }
}
