/*
 * Thin wrapper around System.Random that also produces floats and doubles; Init must run first,
 * since every method draws from the generator it creates.
 */
using System;

namespace ClosedCAVE.Helper {
    public class RandomGenerator {
        private Random rnd;

        public RandomGenerator() { }

        public void Init(int seed) {
            rnd = new Random(seed);
        }

        public int Next() {
            return rnd.Next();
        }

        public int Next(int max) {
            return rnd.Next(max);
        }

        public int Next(int min, int max) {
            return rnd.Next(min, max);
        }

        [Obsolete("Bad Test results asserted!")]
        public float NextFloat() {
            return (float)NextDouble();
        }

        public float NextFloat(int pDecimalPoint) {
            return (float)NextDouble(pDecimalPoint);
        }

        /// <summary>
        /// Divides a draw from 0 to 499 by one from 500 to 999, so results lie from 0 up to 0.998.
        /// </summary>
        [Obsolete("Bad test results asserted!")]
        public double NextDouble() {
            return (double)rnd.Next(500) / rnd.Next(500, 1000);
        }

        /// <summary>
        /// Test results asserted a near uniform randomness.
        /// </summary>
        /// <param name="pDecimalPoint">1 to 9</param>
        /// <returns></returns>
        public double NextDouble(int pDecimalPoint) {
            if (pDecimalPoint < 1 || pDecimalPoint > 9)
                throw new ArgumentOutOfRangeException("pDecimalPoint");

            // With 2 decimal places max is 100 and the draw is 0 to 100 inclusive, so the result
            // runs from 0.00 to 1.00 in steps of 0.01.
            int max = (int)System.Math.Pow(10, pDecimalPoint);
            return (double)rnd.Next(max + 1) / max;
        }

    }
}
