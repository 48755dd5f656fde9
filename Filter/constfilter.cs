/*
 * Defines the bits that make up a channel's filter word in Filterd, combined with OR and tested
 * with AND. Filterd's switch statements act on the high-pass or low-pass group only when exactly
 * one bit of that group is set.
 */
using System;

namespace Filter
{
    public class constfilter
    {
        public const Int32 FILTER_NOISE = 0x1;
        public const Int32 FILTER_HIGH_FREQ_0_03s = 0x2;
        public const Int32 FILTER_HIGH_FREQ_0_1s = 0x4;
        public const Int32 FILTER_HIGH_FREQ_0_3s = 0x8;
        public const Int32 FILTER_HIGH_FREQ_0_7s = 0x10;
        public const Int32 FILTER_HIGH_FREQ_2_3s = 0x800;
        public const Int32 FILTER_HIGH_FREQ_3_2s = 0x1000;
        public const Int32 FILTER_LOW_FREQ_15Hz = 0x20;
        public const Int32 FILTER_LOW_FREQ_30Hz = 0x40;
        public const Int32 FILTER_LOW_FREQ_40Hz = 0x200;
        public const Int32 FILTER_LOW_FREQ_50Hz = 0x400;
        public const Int32 FILTER_LOW_FREQ_70Hz = 0x80;
        public const Int32 FILTER_LOW_AFC = 0x2000;
        /// <summary>
        /// Union of the six high-pass bits above: 0x2|0x4|0x8|0x10|0x800|0x1000 = 0x181E.
        /// </summary>
        public const Int32 FILTER_HIGH_FREQ_ALL = 0x181E;
        /// <summary>
        /// 0x20|0x40|0x80 = 0xE0, the 15, 30 and 70 Hz bits only; the 40 Hz and 50 Hz bits lie
        /// outside this mask.
        /// </summary>
        public const Int32 FILTER_LOW_FREQ_ALL = 0xE0;
        public const Int32 FILTER_TREND = 0x100;

    }
}
