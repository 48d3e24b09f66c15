/*
 * Computes hash * 31 + char per character, as (hash << 5) - hash is 31 times hash; null and empty
 * strings give 0.
 */
using System;

namespace ClosedCAVE.Helper {
    public static class SimpleHash {
        public static int FromString(String pValue) {
            if(pValue == null) {
                return 0;
            }
            int hash = 0;
            for(int i = 0; i < pValue.Length; i++) {
                hash = (hash << 5) - hash + pValue[i];
            }
            return hash;
        }
    }
}
