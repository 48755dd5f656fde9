/*
 * Holds fixed numeric settings for the new telecard decoder together with a small geometry helper.
 */
using System;

namespace DataConvert
{
    // TeleCardNew       
    public class constDataTCGn
    {
        public const int FRQ_1_1 = 15;
        public const int FRQ_2_4 = 30;
        public const int FRQ3    = 17;
        public const int FRQ_4__1 = 22;
        public const int FRQ_5__4 = 25;
        public const int FRQ_6_31 = 27;
        public const int FRQ_7__31 = 12;
        public const int FRQ_8_10 = 35;
        public const int FRQ_9__10 = 32;
        public const int FRQ_11_73 = 20;
        
        public const Int32 FRQ_OLD2 = 7;  //        rate_font_telecard2
        public const Int32 FRQ_OLD1 = 1;  //        rate_font_telecard1
        public const Int32 FRQ = 100;     //        rate_font_new_telecard
        public const Int32 FORMAT1 = 80;  //        просмотра
        public const Int32 DOT = 6000;

        /// <summary>
        /// Returns the square root of x² + y², for example hypot(3, 4) = 5.
        /// </summary>
        public static double hypot(double x, double y) { return Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2)); }
    }
}
