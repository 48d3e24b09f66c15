using System;

namespace ClosedCAVE.Helper {
    /// <summary>
    /// Random index traversal generator can be initialized with a number,
    /// subsequently it provides indices, up to that number, in a seemingly
    /// random order, where no index is chosen more than once, unless one
    /// has gone through all potential number of indices. The Method 'Next'
    /// will generate the next number.
    /// 
    /// Works best with small ElementCounts, because the hashing values
    /// grows cubic in magnitude of ElementCount.
    /// HashValue = skip * (e*e) + skip * e + skip 
    /// where: e = ElementCount
    /// 0 < ElementCount < 1626 !!
    /// </summary>
    public class RandomIndexTraversalGenerator {

        private int mElementCount;
        int mCurrentIndex;
        int mSkip = 0;
        int mPrim = 0;

        public int ElementCount {
            get {
                return mElementCount;
            }
        }

        public int CurrentIndex {
            get {
                return mCurrentIndex;
            }
        }

        public int Skip {
            get {
                return mSkip;
            }
        }

        public int Prim {
            get {
                return mPrim;
            }
        }

        public RandomIndexTraversalGenerator() { }


        /// <summary>
        /// Initializes the indexer with a limit.
        /// 
        /// Skip: [1.. -1+e*e*e]     
        ///      -> all possible indices must be an integral devisor of {2, ... ,e*e*e} of which the result is no prime,
        ///      -> 1 because smallest possible value; -1+e*e*e because the highest possible value will be e*e*e
        /// Prim: [2.. e*(e-1)+1] P {x is prime}
        ///      -> smallest prime starts at 2; e*(e-1)+1 is the determined bound,
        ///      -> because with 1 to (e-1) products upon e one gets e, 2*e, ... , (e*(e-1)) which all
        ///         have e as an integral devisor, due to this reason they can not occure, because no prime
        ///         can be found in this matter. By addition of 1 to the latter result one receives a new prime and thus
        ///         the maximum value needed during progression for the mPrim member.
        ///      -> to be able to return every possible number {0, ..., (e-1)} given by index Next(), the prim
        ///         number needs to be greater or equal elementCount.
        /// </summary>
        /// <param name="pElementCount"></param>
        public void Init(int pElementCount) {
            PrimeNumberList.Init();
            // Below e = 1626 the skip is at most e^3 - 1, which is under 2^32, so a skip that
            // overflows int always comes out negative, and the loop below draws again.
            if (pElementCount > 0 && pElementCount < 1626) {//2^31/(1626^3) > 2^31/(int.Max/4)
                mElementCount = pElementCount;
                // Taking the prime at or above e leaves no more than prime - e indices that Next
                // has to pass over.
                mPrim = PrimeNumberList.getLowestPrimeGreaterEqualThan(mElementCount);
                RandomGenerator rg = new RandomGenerator();
                // The seed is only the millisecond part of the clock, so there are just 1000
                // possible sequences.
                rg.Init(DateTime.UtcNow.Millisecond);
                // A skip that is a multiple of the prime would keep returning the same index.
                do {
                    mSkip = rg.Next(mElementCount) * (mElementCount * mElementCount) + rg.Next(mElementCount) * mElementCount + rg.Next(mElementCount);
                } while (mSkip < 0 || (mElementCount > 1 && mSkip % mPrim == 0));
                // The first index is drawn here during Init, so the first external Next call
                // returns the second index.
                Next();
            } else {
                throw new ArgumentException("pElementCount has to be greater zero and lower 1626!");
            }
        }

        /// <summary>
        ///  idx = current + randSkip
        /// </summary>
        /// <returns>Next index of the random index permutation.</returns>
        public int Next() {

            do {
                // Adds the skip modulo the prime. This cycles through all residues, as skip is no
                // multiple of the prime; the skip is reduced first, so the sum can not overflow.
                mCurrentIndex += mSkip % mPrim;
                // Values of e and above are skipped, so every value returned lies in [0, e).
                mCurrentIndex %= mPrim;
            } while (mCurrentIndex >= mElementCount);

            return mCurrentIndex;
        }
    }
}
