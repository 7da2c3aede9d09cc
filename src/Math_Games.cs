using System;

namespace TexHold_Core
{
    /// <summary>
    /// Small integer helpers for keys and card counts.
    /// </summary>
    public static class Math_Games
    {
        /// <summary>
        /// x to the power n, for n >= 0; e.g. pow(16, 4) = 65536.
        /// </summary>
        public static UInt64 pow(UInt64 x, int n)
        {
            UInt64 nRet = 1;
            for (int i = 0; i < n; i++)
            {
                nRet *= x;
            }
            return nRet;
        }

        /// <summary>
        /// Number of k-subsets of n items, e.g. C(52,2) = 1326, C(52,7) = 133784560.
        /// </summary>
        public static Int64 CombinationsNoRep(int n, int k)
        {
            Int64 nRet = 1;
            // Each step is exact: the product of i consecutive numbers is divisible by i!.
            for (int i = 1; i <= k; i++)
            {
                nRet = nRet * (n - k + i) / i;
            }
            return nRet;
        }
    }
}
