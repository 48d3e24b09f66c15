using System;
using System.Collections.Generic;
using System.Linq;

namespace ClosedCAVE.Helper {
    /// <summary>
    /// Collection class for prime numbers.
    /// 
    /// Primes are calculated using an optimized Sieve of 
    /// Eratosthenes, that optimizes upward using a high 
    /// cut-off. When a high cut-off is incremented the 
    /// primes are calculated from the very beginning. 
    /// (e.g. High = 50 => Primes {2,3,5,7,11,13}... => High = 60 => Primes {2,...})
    /// </summary>
    public class PrimeNumberList {
        /// <summary>
        /// The sieve state is static and shared by every caller, and Init resets it for all of
        /// them.
        /// </summary>
        static private List<int> mPrimes = new List<int>();
        /// <summary>
        /// Index i is true while i is still a prime candidate. Indices 0 and 1 start false, as
        /// they are no primes.
        /// </summary>
        static private List<bool> mPrimeStateList = new List<bool>();

        /// <summary>
        /// Updates prime number collection.
        /// </summary>
        public static void Init() {
            mPrimeStateList.Clear();
            mPrimes.Clear();
            mPrimeStateList.Add(false);
            mPrimeStateList.Add(false);
            updatePrimes(0);
        }

        /// <summary>
        /// Test if a number is stored in the collection as prime.
        /// </summary>
        /// <param name="n">Number to test.</param>
        /// <returns>True if the number is prime.</returns>
        public static bool isPrime(int n) {
            // Grows the sieve up to n first.
            HigherBound = n;
            return (mPrimes.IndexOf(n) != -1);
        }

        /// <summary>
        /// Test if a number is prime using brute-force algorithm.
        /// 
        /// NOTE: Using isPrime() should be faster.
        /// Checking needs ~ O(n/2).
        /// </summary>
        /// <param name="n">Number to test.</param>
        /// <returns>True if the number is prime.</returns>
        public static bool isPrimeBruteForce(int n) {
            // 0, 1 and negative numbers are no primes.
            if (n < 2) return false;
            for (int i = 2; i <= n / 2; i++)
                if (n % i == 0) return false;
            return true;
        }

        /// <summary>
        /// Returns the lowest value stored in the list, that is 
        /// greater-equal-than n.
        /// </summary>
        /// <param name="n">Lower bound for primes.</param>
        /// <returns>Lowest prime greater-equal-than n</returns>
        public static int getLowestPrimeGreaterEqualThan(int n) {
            if (n > 0) {
                int i = 0;
                while (i < mPrimes.Count) {

                    if (mPrimes[i] >= n)
                        return mPrimes[i];

                    ++i;
                }

                //element was not found in prime numbers list!
                //calculate higher bound and search again...
                HigherBound = n * 2;
                // i keeps its position, so only the newly added primes are scanned.
                while (i < mPrimes.Count) {

                    if (mPrimes[i] >= n)
                        return mPrimes[i];

                    ++i;
                }
            }
            throw new ArgumentException("Value is lower or equal zero!");
        }

        /// <summary>
        /// Returns the stored primes in ascending order.
        /// </summary>
        public static List<int> Primes {
            get {
                return mPrimes;
            }
        }

        /// <summary>
        /// The highest number the sieve has checked. Setting a smaller value does nothing, so the
        /// sieve only ever grows.
        /// </summary>
        public static int HigherBound {
            get {
                return mPrimeStateList.Count-1;
            }
            set {
                if(value > HigherBound) {
                    upsizeTo(value);
                }
            }
        }
        

        /// <summary>
        /// Sieves only the newly added range (oldHighBound, pNewHigherBound], using the candidates
        /// found so far.
        /// </summary>
        private static void upsizeTo(int pNewHigherBound) {
            int oldHighBound = HigherBound;
            for (int i = oldHighBound + 1; i <= pNewHigherBound; i++)
                mPrimeStateList.Add(true);

            int number = 2;
            int start = 2;
            // Factors up to half the bound are enough, because any composite up to N has a factor
            // of at most N/2.
            while (number <= pNewHigherBound / 2) {
                if (!mPrimeStateList[number]) {
                    number++;
                    continue;
                }
                // Start at the first multiple of number above oldHighBound. With old bound 10 and
                // number 3 that gives 3 + 10 - 1 = 12.
                start = number + oldHighBound - (oldHighBound % number);
                // The number itself is never struck, so marking starts at its second multiple.
                if (start < 2 * number) {
                    start = 2 * number;
                }
                for (int i = start; i <= pNewHigherBound; i += number) {
                    mPrimeStateList[i] = false;
                }
                number++;
            }

            // Adds only the new indices, keeping mPrimes in ascending order.
            updatePrimes(oldHighBound + 1);
        }

        /// <summary>
        /// Call this if upsize was executed.
        /// </summary>
        private static void updatePrimes(int pStartIdx) {
            for (int i = pStartIdx; i < mPrimeStateList.Count; i++)
                if (mPrimeStateList[i])
                    mPrimes.Add(i);
        }
    }
}
