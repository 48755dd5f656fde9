/*
 * Holds a Euclidean-length helper and named integer constants.
 */
using System;

namespace DataConvert
{
    public class constDataTCG
    {
        /// <summary>
        /// Length of the vector (x, y): hypot(3, 4) returns 5.
        /// </summary>
        public static double hypot(double x, double y)
        {
            return Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
        }
        #region Other consts
        public const int FRQ0 = 0;
        public const int FRQ1 = 9;
        public const int FRQ2 = 14;
        public const int FRQ3 = 19;
        public const int FRQ4 = 26;
        public const int FRQ5 = 36;
        public const int FRQ6 = 39;
        public const int FRQ = 100;
        public const int FORMAT1 = 80;
        public const int FORM = 80;
        public const int DOT = 3000;
        public const int NUM_CHANNELS = 8;
        #endregion
    }
}
