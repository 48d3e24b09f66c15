/*
 * Blends two values by a curved fraction. Each subclass maps the fraction to a weight v in
 * CalculateV. The Interpolate overloads apply the same blend, end * v + start * (1 - v), to
 * floats, doubles and each vector component. Shared instances are kept in static fields, and Parse
 * looks them up by name.
 */
using ClosedCAVE.Helper.Math;
using System;

namespace ClosedCAVE.Helper.Animation
{
    /// <summary>
    /// Float-Interpolator takes 2 values and a fraction [0:1] and calculates the result. Subclasses define behaviour.
    /// </summary>
    /// <example>
    /// A default example for float-interpolation:
    /// <code>
    /// Interpolator float_interpolator = Interpolator.LINEAR;
    /// float result = float_interpolator.Interpolate(startvalue, endvalue, 0.5f); //calculates the middle between startvalue and endvalue
    /// </code>
    /// </example>
    public abstract class Interpolator
    {
        /// <summary>
        /// One instance per curve, reused by every caller.
        /// </summary>
        public static readonly Interpolator DISCRETE = new DiscreteInterpolator();
        public static readonly Interpolator LINEAR = new LinearInterpolator();
        public static readonly Interpolator SQUARED = new SquaredInterpolator();
        public static readonly Interpolator INVSQUARED = new InvSquaredInterpolator();
        public static readonly Interpolator CUBED = new CubedInterpolator();
        public static readonly Interpolator INVCUBED = new InvCubedInterpolator();
        public static readonly Interpolator SMOOTHSTEP = new SmoothstepInterpolator();
        public static readonly Interpolator NOTQUITESURE = new NotQuiteSureInterpolator();

        /// <summary>
        /// Maps a fraction to the blend weight. There are float and double versions so that each
        /// Interpolate overload stays in its own precision.
        /// </summary>
        protected abstract float CalculateV(float pFraction);

        protected abstract double CalculateV(double pFraction);

        /// <summary>
        /// The fraction goes to CalculateV without clamping. With CUBED, start 10, end 20 and
        /// fraction 0.5 give v = 0.125, and 20 * 0.125 + 10 * 0.875 = 11.25.
        /// </summary>
        public float Interpolate(float pStart, float pEnd, float pFraction)
        {
            float v = CalculateV(pFraction);
            return (pEnd * v + pStart * (1 - v));
        }

        public double Interpolate(double pStart, double pEnd, double pFraction)
        {
            double v = CalculateV(pFraction);
            return (pEnd * v + pStart * (1 - v));
        }

        /// <summary>
        /// Each component is blended with the same weight v, so the curve is computed once per
        /// call.
        /// </summary>
        public Vector3F Interpolate(Vector3F pStart, Vector3F pEnd, float pFraction)
        {
            float v = CalculateV(pFraction);
            Vector3F result; //struct is copied on return
            result.X = pEnd.X * v + pStart.X * (1 - v);
            result.Y = pEnd.Y * v + pStart.Y * (1 - v);
            result.Z = pEnd.Z * v + pStart.Z * (1 - v);
            return result;
        }

        public Vector4F Interpolate(Vector4F pStart, Vector4F pEnd, float pFraction)
        {
            float v = CalculateV(pFraction);
            Vector4F result; //struct is copied on return
            result.X = pEnd.X * v + pStart.X * (1 - v);
            result.Y = pEnd.Y * v + pStart.Y * (1 - v);
            result.Z = pEnd.Z * v + pStart.Z * (1 - v);
            result.W = pEnd.W * v + pStart.W * (1 - v);
            return result;
        }

        /// <summary>
        /// Matching ignores case through ToUpper. Any name not listed throws FormatException.
        /// </summary>
        public static Interpolator Parse(string pInterpolatorName)
        {
            switch (pInterpolatorName.ToUpper())
            {
                case "DISCRETE": return DISCRETE;
                case "LINEAR": return LINEAR;
                case "SQUARED": return SQUARED;
                case "INVSQUARED": return INVSQUARED;
                case "CUBED": return CUBED;
                case "INVCUBED": return INVCUBED;
                case "SMOOTHSTEP": return SMOOTHSTEP;
                default: throw new System.FormatException("The interpolator-name " + pInterpolatorName + " could not be parsed");
            }
        }

        
    }
}
