/*
 * Runs per-channel digital filters over sample streams for up to 40 channels, with each channel's
 * enabled filters held as a bit word in flagFiltersOnOff. PushToConteinerFilters takes one sample
 * through these stages in order: noise smoothing, the 20-tap AFC kernel, at most one
 * baseline-removal (high-pass) stage and at most one low-pass FIR kernel. PushToTrendFilters
 * separately subtracts a windowed-average trend. Each stage keeps its own per-channel ring buffer
 * or baseline, so a channel's samples must arrive in time order. A stage whose window is not yet
 * full returns PARAM_GET_NO and stops the sample there. The init methods set coefficients shared
 * by all channels and reset the per-channel state.
 */
using System;

namespace Filter
{
    public class Filterd
    {
        /// <summary>
        /// Маска для SetFilterOnOff: значение 0x100 (не меньше числа каналов) означает «все каналы».
        /// </summary>
        public enum FilterMask { FILTER_TREND = 0x100 }
        /// <summary>
        /// Бит фильтра тренда в слове фильтров канала (как constfilter.FILTER_TREND).
        /// </summary>
        public enum FilterUsedData { USED_TREND = 0x100 }
      
        // максимальное количество каналов 
        private const Int32 MAX_CHANELLS = 40;        
        // параметр получен
        private const Int32 PARAM_GET_OK = 1;
        // параметр не получен
        private const Int32 PARAM_GET_NO = 0;

        // Шумовая фильтрация ------------------------------------------------
        // максимальный размер очереди Шумовой фильтрации

        private const Int32 MAX_SIZE_BUF_NOISE = 32;
        // Низкочастотная фильтрация ------------------------------------------
        // максимальный размер очереди Низкочастотной фильтрации
        private const Int32 MAX_SIZE_BUF_LOW_FREQ = 200;
        // максимальный размер очереди Тренда фильтрации
        private const Int32 MAX_SIZE_BUF_TREND = (8 * 600);
        // Высокочастотная фильтрация
        private double deltaConst0_03s = 0;
        /// <summary>
        /// Like deltaConst0_03s above, these are the start values for each channel's high-pass
        /// baseline, one per period bit. ReinitHigh copies them into the delta arrays and initHigh
        /// sets them; until then they are 0, so a fresh baseline starts at zero.
        /// </summary>
        private double deltaConst0_1s = 0;
        private double deltaConst0_3s = 0;
        private double deltaConst0_7s = 0;
        private double deltaConst2_3s = 0;
        private double deltaConst3_2s = 0;
        /// <summary>
        /// Per-channel word of enabled filters, built from constfilter bits by SetFilterOnOff and
        /// read on every push.
        /// </summary>
        private Int32[] flagFiltersOnOff = new Int32[MAX_CHANELLS];
        /// <summary>
        /// Flag word that PushToConteinerFilters last acted on; when it differs from
        /// flagFiltersOnOff, the channel's filter state is reset before the sample is processed.
        /// </summary>
        private Int32[] flagFiltersOnOffTmp = new Int32[MAX_CHANELLS];
        private Int32[] cnthighbytes = new Int32[MAX_CHANELLS];
        /// <summary>
        /// Divisors for the high-pass baseline update: each sample moves the baseline by output /
        /// factor, so a larger factor tracks more slowly. A factor of zero or below lets samples
        /// through without subtraction.
        /// </summary>
        private double factor0_03s = 7.3;
        private double factor0_1s = 22.0;
        private double factor0_3s = 65.0;
        private double factor0_7s = 155.0;
        /// <summary>
        /// The 2_3s and 3_2s stages divide by the smaller Step value right after a reset, so their
        /// baselines settle quickly. With these defaults the step is one tenth of the full factor,
        /// while initHigh sets it to one hundredth.
        /// </summary>
        private double factor2_3sStep = 229.75;
        private double factor2_3s = 2297.5;
        private double factor3_2sStep = 639.50;
        private double factor3_2s = 6395;
        /// <summary>
        /// Running baseline of each channel for each stage; pushHigh subtracts it from the sample.
        /// </summary>
        private double[] delta0_03s = new double[MAX_CHANELLS];
        private double[] delta0_1s = new double[MAX_CHANELLS];
        private double[] delta0_3s = new double[MAX_CHANELLS];
        private double[] delta0_7s = new double[MAX_CHANELLS];
        private double[] delta2_3s = new double[MAX_CHANELLS];
        private double[] delta3_2s = new double[MAX_CHANELLS];
        /// <summary>
        /// Samples seen per channel by the 2_3s and 3_2s stages since ReinitHigh, capped at 400;
        /// once a counter is above 140, the full factor replaces the step.
        /// </summary>
        private Int32[] cntPocketsTemp2_3s = new Int32[MAX_CHANELLS];
        private Int32[] cntPocketsTemp3_2s = new Int32[MAX_CHANELLS];
        // Шумовая фильтрация
        private Int32 m_iScaleNoise;
        /// <summary>
        /// Absolute difference between neighbouring samples at or above which pushNoise stops
        /// averaging and passes the raw sample; zero here, like a zero m_iScaleNoise, makes the
        /// noise stage a pass-through.
        /// </summary>
        private double NoiuseBorder;
        /// <summary>
        /// Per-channel ring buffer of recent noise-stage inputs, 32 slots each.
        /// </summary>
        private double[,] ArrayParamNoise = new double[MAX_CHANELLS,MAX_SIZE_BUF_NOISE];
        /// <summary>
        /// Ring indices: pFirstNoise is the oldest sample still in the window and pNextNoise is the
        /// slot the next sample is written to.
        /// </summary>
        private Int32[] pFirstNoise = new Int32[MAX_CHANELLS];
        private Int32[] pNextNoise = new Int32[MAX_CHANELLS];
        // Низкочастотная фильтрация
        private double mL15hzSum;
        /// <summary>
        /// These sums, along with mL15hzSum, are computed by InitLow; dividing by them gives each
        /// kernel a gain of 1 for a constant input.
        /// </summary>
        private double mL30hzSum;
        private double mL50hzSum;
        private double mL70hzSum;
        private double mLAFCSum;
        /// <summary>
        /// History for whichever of the 15, 30 and 70 Hz kernels is selected. The three share one
        /// buffer and index pair because the selection switch lets only one run at a time.
        /// </summary>
        private double[,] ArrayParamLow = new double[MAX_CHANELLS, MAX_SIZE_BUF_LOW_FREQ];
        private Int32[] pFirstLow = new Int32[MAX_CHANELLS];
        private Int32[] pNextLow = new Int32[MAX_CHANELLS];
        /// <summary>
        /// Separate history for the AFC kernel, so it and a low-pass kernel can run in series on
        /// the same channel without overwriting each other.
        /// </summary>
        private double[,] ArrayParamAFC = new double[MAX_CHANELLS, MAX_SIZE_BUF_LOW_FREQ];
        private Int32[] pFirstAFC = new Int32[MAX_CHANELLS];
        private Int32[] pNextAFC = new Int32[MAX_CHANELLS];
        /// <summary>
        /// 15-tap symmetric kernel peaking at 1.0 in the middle; its taps sum to about 4.0, and
        /// pushLow divides by that sum.
        /// </summary>
        private double[] mL15hz = new double[]
            {
                    -0.035163,	   /*-0.03516388*/
                    -0.103553,     /*-0.10355273*/
                    -0.118119,     /*-0.11811880*/
                    -0.000001,     /*-0.00000111*/
                    0.264564,     /*0.26456353*/
                    0.603552,     /*+0.60355234*/
                    0.888715,     /*+0.88871539*/
                    1.0,          /*+1.00000000*/
                    0.888718,     /*+0.88871858*/
                    0.603556,     /*+0.60355604*/
                    0.264568,     /*0.26456761*/
                    0.000002,     /*+0.00000244*/
                    -0.118118,     /*-0.11811789*/
                    -0.103554,     /*-0.10355400*/
                    -0.035163,     /*-0.03516252*/
            };

        /// <summary>
        /// 9-tap symmetric kernel; its taps sum to about 2.5.
        /// </summary>
        private double[] mL30hz = new double[]
            {
                    -0.0772554,
                    -0.106763,
                    0.202253,
                    0.731761,
                    1.000000,
                    0.731765,
                    0.202557,
                    -0.106762,
                    -0.077255
            };

        /// <summary>
        /// 10-tap kernel with integer taps summing to 24.
        /// </summary>
        private double[] mL50hz = new double[]
            {
                    1.0,
                    -2.0,
                    0.000000,
                    6.0,
                    7.0,
                    7.0,
                    6.0,
                    0.000000,
                    -2.0,
                    1.0
            };

        /// <summary>
        /// 4-tap kernel; its sum is 2·0.731761 − 2·0.106763 = 1.249996.
        /// </summary>
        private double[] mL70hz = new double[]
            {
                    -0.106763,
                    0.731761,
                    0.731761,
                    -0.106763
            };

        /// <summary>
        /// 20-tap symmetric kernel run by push_AFC; its taps sum to 24, and the first output comes
        /// with the 20th sample after a reset.
        /// </summary>
        private double[] mLAFC = new double[]
            {
                    1.0,
                    1.0,
                    -2.0,
                    -2.0,
                    -1.0,
                    -1.0,
                    4.0,
                    4.0,
                    4.0,
                    4.0,
                    4.0,
                    4.0,
                    4.0,
                    4.0,
                    -1.0,
                    -1.0,
                    -2.0,
                    -2.0,
                    1.0,
                    1.0
            };
  
        // Тренд фильтрация
        private double m_dCorrect;
        /// <summary>
        /// Sum of the raw trend weights, accumulated by InitTrend after ReInitTrend zeroes it.
        /// m_dCorrect above holds the weighted sum of the current trend window.
        /// </summary>
        private double m_dFactorSum;
        /// <summary>
        /// Per-channel trend history of 4800 slots; during warm-up, slots 1 to m_iScale/2 − 1
        /// receive mirrored samples.
        /// </summary>
        private double[,] ArrayParamTrend = new double[MAX_CHANELLS, MAX_SIZE_BUF_TREND];
        private Int32[] pFirstTrend = new Int32[MAX_CHANELLS];
        private Int32[] pNextTrend = new Int32[MAX_CHANELLS];
        /// <summary>
        /// Warm-up sample counter per channel, used to place mirrored values before the first real
        /// sample.
        /// </summary>
        private Int32[] pParTemp = new Int32[MAX_CHANELLS];
        /// <summary>
        /// Advances in step with pFirstTrend, and ParametrSrc's index is taken from it.
        /// </summary>
        private Int32[] pDiagnostTemp = new Int32[MAX_CHANELLS];

        private double[] m_masdBaseElem = new double[MAX_SIZE_BUF_TREND];
        /// <summary>
        /// Trend weights, scaled by InitTrend to sum to 10; only the first m_iScale entries are
        /// used.
        /// </summary>
        private double[] m_masdFactor = new double[MAX_SIZE_BUF_TREND];
        private double[,] dParamTemp = new double[MAX_CHANELLS,MAX_SIZE_BUF_TREND];
        /// <summary>
        /// Trend window length in samples; 0 makes pushToTrend pass samples through.
        /// </summary>
        private Int32 m_iScale;
        /// <summary>
        /// Sets the defaults: a 600-sample trend window, high-pass baselines at the zero deltaConst
        /// values, the low-pass kernel sums and empty buffers. The noise stage stays a pass-through
        /// until initNoise gives it a window and a border.
        /// </summary>
        public Filterd()
        {
            // InitTrend sets m_iScale before resetting, because ReInitTrend places each channel's
            // first trend write at m_iScale / 2 (300 here).
            InitTrend(600);


            for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
			{
				ReinitHigh(nCountCh);
			}

            InitLow();

		    for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
			{
				ReinitNoise(nCountCh);
			}
        }

        /// <summary>
        /// Turns every filter off on every channel. Both words are cleared together, so the next
        /// push sees no change and does not reset any buffers.
        /// </summary>
        public void ClearFiltersAllChanels()
        {
            for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
            {
                flagFiltersOnOff[nCountCh] = 0;
                flagFiltersOnOffTmp[nCountCh] = 0;
            }
        }
        /// <summary>
        /// Resets the noise, high-pass, low-pass and AFC state of every channel, and through
        /// ReInitTrend the trend state of all channels, without changing which filters are enabled.
        /// </summary>
        public void ReInitFilters()
        {
            for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
            {
                ReinitNoise(nCountCh);   
                ReinitHigh(nCountCh);
                ReinitLow(nCountCh);
                ReInitTrend();
                cnthighbytes[nCountCh] = 0;
            }
        }
        /// <summary>
        /// Runs the trend filter on one sample when bit 0x100 is set. Parametr is replaced only
        /// when a trend output is ready, and ParametrSrc then receives a stored raw sample. During
        /// warm-up the method returns PARAM_GET_NO and leaves both untouched. With the bit clear,
        /// the sample passes through with PARAM_GET_OK. Unlike PushToConteinerFilters, it does not
        /// check for flag changes.
        /// </summary>
        public Int32 PushToTrendFilters(Int32 nNumberChanell, ref double Parametr, ref double ParametrSrc, Int32 nOffsetDiagn)
		{
			double dParametrCh = Parametr;

            // фильтр Тренд
			if ((flagFiltersOnOff[nNumberChanell] & 0x100) != 0)
			{
				if (pushToTrend(nNumberChanell, ref dParametrCh, ref ParametrSrc, nOffsetDiagn) != PARAM_GET_OK)
				{
					return PARAM_GET_NO;
				}
				else
				{
					Parametr = dParametrCh;
				}
			}
            return PARAM_GET_OK;
		}
        /// <summary>
        /// Passes one sample of a channel through the enabled stages and returns PARAM_GET_OK with
        /// the filtered value in Parametr. It returns PARAM_GET_NO when a stage is still filling
        /// its window, leaving Parametr at the output of the stages that finished. A later stage
        /// sees a sample only if every earlier stage produced one, so its buffer starts filling
        /// only after the earlier windows are full.
        /// </summary>
        public Int32 PushToConteinerFilters(Int32 nNumberChanell, ref double Parametr)
        {
            Int32 Get_Data;
            double Parametr_Out = Parametr;

            // A changed flag word means the channel's buffers hold data filtered under other
            // settings, so they are emptied first. The ReInitTrend call here resets the trend
            // state of every channel, not only this one.
            if (flagFiltersOnOff[nNumberChanell] != flagFiltersOnOffTmp[nNumberChanell])
            {

                ReinitNoise(nNumberChanell);
                ReInitTrend();
                ReinitHigh(nNumberChanell);
                ReinitLow(nNumberChanell);
                // обновил временное состояние
                flagFiltersOnOffTmp[nNumberChanell] = flagFiltersOnOff[nNumberChanell];
            }

            // фильтр шумы
            if ((flagFiltersOnOff[nNumberChanell] & constfilter.FILTER_NOISE) != 0)
            {
                // pushNoise also returns OK when a jump makes it pass the raw sample through, and
                // Parametr_Out is then the unchanged input.
                if (pushNoise(nNumberChanell, ref Parametr_Out) != PARAM_GET_OK)
                {
                    return PARAM_GET_NO;
                }
                else
                {
                    Parametr = Parametr_Out;
                }
            }

            // фильтры низких частот 
            if ((flagFiltersOnOff[nNumberChanell] & constfilter.FILTER_LOW_FREQ_50Hz) != 0)
            {
                // The AFC kernel is selected by the FILTER_LOW_FREQ_50Hz bit, and after each reset
                // it needs 20 samples before it produces output.
                if (push_AFC(nNumberChanell, ref Parametr_Out) != PARAM_GET_OK)
                {
                    return PARAM_GET_NO;
                }
                else
                {
                    Parametr = Parametr_Out;
                }
            }

            // фильтры высоких низких частот 
            Int32 nFilterHigh;
            Get_Data = PARAM_GET_OK;
            // Only a word with exactly one high-pass bit matches a case in pushHigh; with none or
            // several set, the sample passes unchanged. Example: flags 0x6 (0x2|0x4) give regh
            // 0x6, which falls to the default case.
            Int32 regh = flagFiltersOnOff[nNumberChanell] & constfilter.FILTER_HIGH_FREQ_ALL;
            cnthighbytes[nNumberChanell]++;
            // pushHigh always returns PARAM_GET_OK, so Get_Data stays OK and the high-pass output
            // always becomes Parametr.
            Get_Data = pushHigh(nNumberChanell, ref Parametr_Out, regh );
            if (Get_Data > 0)
            {
                Parametr = Parametr_Out;
            }
            Parametr = Parametr_Out;

            // фильтры низких частот
            nFilterHigh = flagFiltersOnOff[nNumberChanell] & constfilter.FILTER_LOW_FREQ_ALL;
            // As with the high-pass group, only one of the 15, 30 and 70 Hz bits selects a kernel;
            // for example, 0x40|0x80 = 0xC0 matches no case and skips low-pass filtering.
            switch (nFilterHigh)
            {
                case constfilter.FILTER_LOW_FREQ_15Hz:
                    if (push_15hz(nNumberChanell, ref Parametr_Out) != PARAM_GET_OK)
                    {
                        return PARAM_GET_NO;
                    }
                    else
                    {
                        Parametr = Parametr_Out;
                    }
                    break;
                case constfilter.FILTER_LOW_FREQ_30Hz:
                    if (push_30hz(nNumberChanell, ref Parametr_Out) != PARAM_GET_OK)
                    {
                        return PARAM_GET_NO;
                    }
                    else
                    {
                        Parametr = Parametr_Out;
                    }
                    break;
                case constfilter.FILTER_LOW_FREQ_70Hz:
                    if (push_70hz(nNumberChanell, ref Parametr_Out) != PARAM_GET_OK)
                    {
                        return PARAM_GET_NO;
                    }
                    else
                    {
                        Parametr = Parametr_Out;
                    }
                    break;
                default:
                    break;
            }
            return Get_Data;
        }
        /// <summary>
        /// Sets or clears the given bits on one channel, or on all 40 channels when nNumberChanell
        /// is 40 or more. The change takes effect at the channel's next PushToConteinerFilters
        /// call, which notices the new word and resets the channel. Always returns 0.
        /// </summary>
        public Int32 SetFilterOnOff(Int32 nNumberChanell, Int32 filters, bool flag)
        {
            Int32 lCountNumber;
            if (nNumberChanell < MAX_CHANELLS)
            {
                if (flag == true)
                {
                    // включаю
                    flagFiltersOnOff[nNumberChanell] |= filters;
                }
                else
                {
                    // выключаю
                    flagFiltersOnOff[nNumberChanell] &= ~filters;
                }
            }
            else
            {
                for (lCountNumber = 0; lCountNumber < MAX_CHANELLS; lCountNumber++)
                {
                    if (flag == true)
                    {
                        // включаю
                        flagFiltersOnOff[lCountNumber] |= filters;
                    }
                    else
                    {
                        // выключаю
                        flagFiltersOnOff[lCountNumber] &= ~filters;
                    }
                }

            }
            return 0;
        }
        /// <summary>
        /// Returns the channel's filter word, or 0 for a channel number of 40 or more, which looks
        /// the same as a channel with no filters enabled.
        /// </summary>
        public Int32 GetFilterOnOff(Int32 nNumberChanell)
        {
            if (nNumberChanell < MAX_CHANELLS)
            {
                return flagFiltersOnOff[nNumberChanell];
            }
            return 0;
        }

        /// <summary>
        /// Sets the starting baseline and divisor for every high-pass stage whose bit is set in
        /// nHighFiltr, several at once if several bits are set. It then restarts every channel's
        /// high-pass state, so the new values apply from the next sample.
        /// </summary>
        public void initHigh(double factorDelta, double factor, UInt32 nHighFiltr)
        {
            if ((nHighFiltr & constfilter.FILTER_HIGH_FREQ_0_03s) != 0)
            {
                this.deltaConst0_03s = (double)factorDelta;
                this.factor0_03s = factor;

            }
            if ((nHighFiltr & constfilter.FILTER_HIGH_FREQ_0_1s) != 0)
            {
                this.deltaConst0_1s = (double)factorDelta;
                this.factor0_1s = factor;

            }
            if ((nHighFiltr & constfilter.FILTER_HIGH_FREQ_0_3s) != 0)
            {
                this.deltaConst0_3s = (double)factorDelta;
                this.factor0_3s = factor;

            }
            if ((nHighFiltr & constfilter.FILTER_HIGH_FREQ_0_7s) != 0)
            {
                this.deltaConst0_7s = (double)factorDelta;
                this.factor0_7s = factor;

            }
            if ((nHighFiltr & constfilter.FILTER_HIGH_FREQ_2_3s) != 0)
            {
                this.deltaConst2_3s = (double)factorDelta;
                this.factor2_3s = factor;
                // Example: a factor of 2297.5 gives a step divisor of 22.975 for the first samples
                // after a reset.
                this.factor2_3sStep = factor / 100.0;
            }
            if ((nHighFiltr & constfilter.FILTER_HIGH_FREQ_3_2s) != 0)
            {
                this.deltaConst3_2s = (double)factorDelta;
                this.factor3_2s = factor;
                this.factor3_2sStep = factor / 100.0;
            }
            // Restarting all channels keeps every baseline consistent with the new start value and
            // divisor.
            for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
            {
                ReinitHigh(nCountCh);
            }
        }

        // инициализация высокочастотных фильтров
        public void ReinitHigh(Int32 nNumberChanell)
        {
            // Each channel's baseline restarts at the configured start value, not at its first
            // sample.
            this.delta0_03s[nNumberChanell] = deltaConst0_03s;
            this.delta0_1s[nNumberChanell] = deltaConst0_1s;
            this.delta0_3s[nNumberChanell] = deltaConst0_3s;
            this.delta0_7s[nNumberChanell] = deltaConst0_7s;
            this.delta2_3s[nNumberChanell] = deltaConst2_3s;
            this.delta3_2s[nNumberChanell] = deltaConst3_2s;
            // Zeroing the counters puts the 2_3s and 3_2s stages back on their smaller step
            // divisor.
            this.cntPocketsTemp2_3s[nNumberChanell] = 0;
            this.cntPocketsTemp3_2s[nNumberChanell] = 0;
        }
        /// <summary>
        /// Removes a slowly moving baseline: the output is the input minus the channel's baseline,
        /// and the baseline then moves by output / factor. Example with factor 7.3 and baseline 0:
        /// input 73 gives 73 and baseline 10; a second 73 gives 63 and baseline 10 + 63/7.3 ≈
        /// 18.63. Only the selected stage's state changes.
        /// </summary>
        private Int32 pushHigh(Int32 nNumberChanell, ref double Parametr, Int32 nFilterHigh)
        {
            Int32 Get_Data = PARAM_GET_OK;

            switch (nFilterHigh)
            {
                case constfilter.FILTER_HIGH_FREQ_0_03s:

                    if (this.factor0_03s > 0)
                    {
                        Parametr = Parametr - this.delta0_03s[nNumberChanell];

                    }
                    this.delta0_03s[nNumberChanell] += Parametr / this.factor0_03s;

                    break;
                case constfilter.FILTER_HIGH_FREQ_0_1s:

                    if (this.factor0_1s > 0)
                    {
                        Parametr = Parametr - this.delta0_1s[nNumberChanell];

                    }
                    this.delta0_1s[nNumberChanell] += Parametr / this.factor0_1s;

                    break;
                case constfilter.FILTER_HIGH_FREQ_0_3s:

                    if (this.factor0_3s > 0)
                    {
                        Parametr = Parametr - this.delta0_3s[nNumberChanell];

                    }
                    this.delta0_3s[nNumberChanell] += Parametr / this.factor0_3s;

                    break;
                case constfilter.FILTER_HIGH_FREQ_0_7s:

                    if (this.factor0_7s > 0)
                    {
                        Parametr = Parametr - this.delta0_7s[nNumberChanell];
                    }
                    this.delta0_7s[nNumberChanell] += Parametr / this.factor0_7s;

                    break;
                case constfilter.FILTER_HIGH_FREQ_2_3s:
                    if (this.factor2_3s > 0)
                    {
                        Parametr = Parametr - this.delta2_3s[nNumberChanell];
                    }
                    // The divisor is chosen from this channel's own counter, so each channel uses
                    // the start-up step until it has passed 140 samples since its reset.
                    this.delta2_3s[nNumberChanell] += Parametr / (this.cntPocketsTemp2_3s[nNumberChanell] > 140 ? this.factor2_3s : this.factor2_3sStep);
                    // The counter stops at 400 so it cannot keep growing; past 140 its exact value
                    // no longer matters.
                    if (this.cntPocketsTemp2_3s[nNumberChanell] < 400)
                    {
                        this.cntPocketsTemp2_3s[nNumberChanell]++;
                    }

                    break;
                case constfilter.FILTER_HIGH_FREQ_3_2s:

                    if (this.factor3_2s > 0)
                    {
                        Parametr = Parametr - this.delta3_2s[nNumberChanell];
                    }
                    // Same start-up scheme as the 2_3s stage, with its own counter and step.
                    this.delta3_2s[nNumberChanell] += Parametr / (this.cntPocketsTemp3_2s[nNumberChanell] > 140 ? this.factor3_2s : this.factor3_2sStep);
                    if (this.cntPocketsTemp3_2s[nNumberChanell] < 400)
                    {
                        this.cntPocketsTemp3_2s[nNumberChanell]++;
                    }

                    break;
                default:
                    break;
            }
            return Get_Data;
        }
        /// <summary>
        /// Empties the channel's noise window; with a 6-sample window, seven new samples are needed
        /// before an average comes out.
        /// </summary>
        public void ReinitNoise(Int32 nNumberChanell)
        {
            pFirstNoise[nNumberChanell] = 0;
            pNextNoise[nNumberChanell] = 0;
        }
        /// <summary>
        /// Any factors value below 32 selects a fixed 6-sample window, and a larger one disables
        /// the stage; border is the jump threshold. All channels' noise windows are emptied.
        /// </summary>
        public void initNoise(Int32 factors, double border)
        {
            if (factors < MAX_SIZE_BUF_NOISE)
            {
                m_iScaleNoise = 6;
            }
            else
            {
                m_iScaleNoise = 0;
            }

            NoiuseBorder = border;

            for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
			{
				pFirstNoise[nCountCh] = 0;	
				pNextNoise[nCountCh] = 0;
			}
        }
        /// <summary>
        /// Smooths with a 6-sample moving average but lets sudden jumps through. Each sample is
        /// stored. Once seven are held, the six oldest are checked in neighbouring pairs. If any
        /// pair differs by NoiuseBorder or more, the current raw sample is returned as it is;
        /// otherwise their mean replaces it. The window slides by one either way, so the average
        /// never includes the newest sample. Returns PARAM_GET_NO while fewer than seven samples
        /// are stored.
        /// </summary>
        private Int32 pushNoise(Int32 nNumberChanell, ref double Parametr)
        {
            double correct;
            Int32 loopindex;
            double cntnvp;
            Int32 retval = PARAM_GET_NO;

            // Returning 1 (PARAM_GET_OK) without touching the buffer makes a disabled stage a
            // pass-through.
            if (m_iScaleNoise == 0 || NoiuseBorder == 0)
            {
                return 1;
            }
            Int32 pFirst = pFirstNoise[nNumberChanell];
            Int32 pNext = pNextNoise[nNumberChanell];

            ArrayParamNoise[nNumberChanell, pNext] = Parametr;
            pNext = (pNext + 1) % MAX_SIZE_BUF_NOISE;
            // Number of samples held; pNext equal to pFirst after a write counts as a full 32.
            Int32 cnt = pNext > pFirst ? pNext - pFirst : MAX_SIZE_BUF_NOISE - pFirst + pNext;

            if (m_iScaleNoise < cnt)
            {
                Int32 pFirstPrev = pFirst;
                // pFirst moves one slot before the checks, so the early return on a jump still
                // slides the window.
                pFirst = (pFirst + 1) % MAX_SIZE_BUF_NOISE;
                correct = 0.0;
                cntnvp = 0.0;
                for (loopindex = 0; loopindex < m_iScaleNoise - 1; loopindex++)
                {
                    Int32 pFirstNext = (pFirstPrev + 1) % MAX_SIZE_BUF_NOISE;
                    correct = ArrayParamNoise[nNumberChanell, pFirstNext] - ArrayParamNoise[nNumberChanell, pFirstPrev];
                    cntnvp = cntnvp + ArrayParamNoise[nNumberChanell, pFirstPrev];

                    // Example with border 5 and oldest samples 10, 11, 20: the difference of 9
                    // between the second and third stops the averaging, and the raw current sample
                    // is kept.
                    if (Math.Abs(correct) >= NoiuseBorder)
                    {
                        pFirstNoise[nNumberChanell] = pFirst;
                        pNextNoise[nNumberChanell] = pNext;
                        return 1;
                    }

                    pFirstPrev = (pFirstPrev + 1) % MAX_SIZE_BUF_NOISE;
                }

                // The loop added only the first five samples; this adds the sixth before dividing
                // by 6.
                cntnvp = cntnvp + ArrayParamNoise[nNumberChanell, pFirstPrev];
                Parametr = cntnvp / m_iScaleNoise;
                retval = PARAM_GET_OK;
            }

            pFirstNoise[nNumberChanell] = pFirst;
            pNextNoise[nNumberChanell] = pNext;
            return retval;
        }

        /// <summary>
        /// Sums each kernel's taps once so pushLow and pushAFC can normalise, then empties every
        /// channel's low-pass and AFC history. Example: the AFC taps sum to 24, so a constant input
        /// of 2 gives 48 / 24 = 2.
        /// </summary>
        public void InitLow()
        {
            // контрольные суммы фильтров
            mL15hzSum = 0;
            mL30hzSum = 0;
            mL50hzSum = 0;
            mL70hzSum = 0;
            mLAFCSum = 0;

            for (int i = 0; i < mL15hz.Length; i++)
            {
                mL15hzSum = mL15hzSum + mL15hz[i];
            }
            for (int i = 0; i < mL30hz.Length; i++)
            {
                mL30hzSum = mL30hzSum + mL30hz[i];
            }
            for (int i = 0; i < mL50hz.Length; i++)
            {
                mL50hzSum = mL50hzSum + mL50hz[i];
            }
            for (int i = 0; i < mL70hz.Length; i++)
            {
                mL70hzSum = mL70hzSum + mL70hz[i];
            }
            for (int i = 0; i < mLAFC.Length; i++)
            {
                mLAFCSum = mLAFCSum + mLAFC[i];
            }

            for (Int32 nCountCh = 0; nCountCh < MAX_CHANELLS; nCountCh++)
            {
                ReinitLow(nCountCh);              
            }
        }
        /// <summary>
        /// Only the indices are reset; old values stay in the buffers but are overwritten before
        /// any window reads them.
        /// </summary>
        public void ReinitLow(Int32 nNumberChanell)
        {
            pFirstLow[nNumberChanell] = 0;
            pNextLow[nNumberChanell] = 0;
            pFirstAFC[nNumberChanell] = 0;
            pNextAFC[nNumberChanell] = 0;
        }

        /// <summary>
        /// The 15, 30 and 70 Hz wrappers all use ArrayParamLow, so switching between them needs
        /// ReinitLow first, which PushToConteinerFilters does on any flag change.
        /// </summary>
        private Int32 push_15hz(Int32 nNumberChanell, ref double Parametr)
        {
            return pushLow(nNumberChanell,ref Parametr, mL15hz.Length, mL15hzSum, mL15hz);
        }

        private Int32 push_30hz(Int32 nNumberChanell ,ref double Parametr)
        {
            return pushLow(nNumberChanell, ref Parametr, mL30hz.Length, mL30hzSum, mL30hz);
        }

        private Int32 push_50hz(Int32 nNumberChanell, ref double Parametr)
        {
            return pushLow(nNumberChanell, ref Parametr, mL50hz.Length, mL50hzSum, mL50hz);
        }

        private Int32 push_70hz(Int32 nNumberChanell, ref double Parametr)
        {            
            return pushLow(nNumberChanell, ref Parametr, mL70hz.Length, mL70hzSum, mL70hz);
        }
        /// <summary>
        /// Uses ArrayParamAFC, kept apart from the low-pass history.
        /// </summary>
        private Int32 push_AFC(Int32 nNumberChanell, ref double Parametr)
        {
            return pushAFC(nNumberChanell, ref Parametr, mLAFC.Length, mLAFCSum, mLAFC);
        }

        /// <summary>
        /// FIR filter over the channel's newest m_iScale samples: the oldest is weighted by the
        /// first tap, the newest by the last, and the total is divided by the tap sum. pFirst then
        /// advances, so the window stays m_iScale long. Example with the 4-tap kernel and inputs 1,
        /// 2, 3, 4: (−0.106763 + 1.463522 + 2.195283 − 0.427052) / 1.249996 ≈ 2.5. The parameters
        /// hide the trend fields of the same names, which this method does not touch.
        /// </summary>
        private Int32 pushLow(Int32 nNumberChanell, ref double Parametr, Int32 m_iScale, double m_dFactorSum, double[] m_masdFactor)
        {
            double correct;
            Int32 loopindex;

            Int32 retval = PARAM_GET_NO;

            Int32 pFirst = pFirstLow[nNumberChanell];
            Int32 pNext = pNextLow[nNumberChanell];

            ArrayParamLow[nNumberChanell, pNext] = Parametr;
            pNext = (pNext + 1) % MAX_SIZE_BUF_LOW_FREQ;
            Int32 cnt = pNext > pFirst ? pNext - pFirst : MAX_SIZE_BUF_LOW_FREQ - pFirst + pNext;

            // Fires once cnt reaches m_iScale, so the first m_iScale − 1 samples after a reset
            // return PARAM_GET_NO.
            if ((m_iScale - 1) < cnt)
            {
                Int32 pFirstPrev = pFirst;
                pFirst = (pFirst + 1) % MAX_SIZE_BUF_LOW_FREQ;
                correct = 0.0;
                for (loopindex = 0; loopindex < m_iScale; loopindex++)
                {
                    correct = correct + ArrayParamLow[nNumberChanell, pFirstPrev] * m_masdFactor[loopindex];
                    pFirstPrev = (pFirstPrev + 1) % MAX_SIZE_BUF_LOW_FREQ;
                }

                Parametr = correct / m_dFactorSum;
                retval = PARAM_GET_OK;
            }

            pFirstLow[nNumberChanell] = pFirst;
            pNextLow[nNumberChanell] = pNext;
            return retval;
        }

        /// <summary>
        /// Same FIR computation as pushLow, but on the AFC buffer and indices.
        /// </summary>
        private Int32 pushAFC(Int32 nNumberChanell, ref double Parametr, Int32 m_iScale, double m_dFactorSum, double[] m_masdFactor)
        {
            double correct;
            Int32 loopindex;

            Int32 retval = PARAM_GET_NO;

            Int32 pFirst = pFirstAFC[nNumberChanell];
            Int32 pNext = pNextAFC[nNumberChanell];

            ArrayParamAFC[nNumberChanell, pNext] = Parametr;
            pNext = (pNext + 1) % MAX_SIZE_BUF_LOW_FREQ;
            Int32 cnt = pNext > pFirst ? pNext - pFirst : MAX_SIZE_BUF_LOW_FREQ - pFirst + pNext;

            if ((m_iScale - 1) < cnt)
            {
                Int32 pFirstPrev = pFirst;
                pFirst = (pFirst + 1) % MAX_SIZE_BUF_LOW_FREQ;
                correct = 0.0;
                for (loopindex = 0; loopindex < m_iScale; loopindex++)
                {
                    correct = correct + ArrayParamAFC[nNumberChanell, pFirstPrev] * m_masdFactor[loopindex];
                    pFirstPrev = (pFirstPrev + 1) % MAX_SIZE_BUF_LOW_FREQ;
                }

                Parametr = correct / m_dFactorSum;
                retval = PARAM_GET_OK;
            }

            pFirstAFC[nNumberChanell] = pFirst;
            pNextAFC[nNumberChanell] = pNext;
            return retval;
        }

        /// <summary>
        /// Builds the trend weights w[i] = −cos(2πi/N)·sin²(πi/N) for window length N = iScale and
        /// scales them to sum to 10, after resetting all channels' trend state. The raw weights sum
        /// to N/4, e.g. 150 for N = 600, so each is multiplied by 10/150. iScale may be at most
        /// 4800, the length of m_masdFactor.
        /// </summary>
        public void InitTrend(Int32 iScale)
        {
            m_iScale = iScale;

            // ReInitTrend zeroes m_dFactorSum, so the sum below starts from zero on every call.
            ReInitTrend();
            int i;
            for (i = 0; i < m_iScale; i++)
            {
                m_masdFactor[i] = -Math.Cos(2.0 * Math.PI * i / m_iScale) * Math.Sin(Math.PI * i / m_iScale) * Math.Sin(Math.PI * i / m_iScale);
                m_dFactorSum = m_dFactorSum + m_masdFactor[i];
            }
            // Index 0 can be skipped because its raw weight is already 0, since sin 0 = 0.
            for (i = 1; i < m_iScale; i++)
            {
                m_masdFactor[i] = m_masdFactor[i] * 10.0 / m_dFactorSum;
            }

        }
        /// <summary>
        /// Resets the trend state of all 40 channels at once. Writing starts at slot m_iScale / 2,
        /// leaving the slots before it for mirrored warm-up values, so the first real sample sits
        /// at the centre of the first window.
        /// </summary>
        public void ReInitTrend()
        {

            m_dCorrect = 0.0;
            m_dFactorSum = 0.0;

            for (Int32 nCountChanells = 0; nCountChanells < MAX_CHANELLS; nCountChanells++)
            {
                pFirstTrend[nCountChanells] = 0;
                // This depends on m_iScale being set already; with m_iScale 600, each channel's
                // first sample goes to slot 300.
                pNextTrend[nCountChanells] = m_iScale / 2;
                pParTemp[nCountChanells] = 0;
                pDiagnostTemp[nCountChanells] = 0;
            }
        }
        /// <summary>
        /// Subtracts a weighted moving average from each sample, with the output delayed by N =
        /// m_iScale samples. Samples are stored from slot N/2 on. While the window fills, each new
        /// sample is also reflected about the first one into the slots before it, so the first
        /// outputs see a symmetric history. Once N + N/2 + 1 slots are held, each call outputs the
        /// centre sample of the oldest N slots minus their weighted mean, and the window slides by
        /// one slot.
        /// </summary>
        private Int32 pushToTrend(Int32 nCountChanells, ref double Parametr, ref double ParametrSrc, Int32 nOffsetDiagn)
        {
            Int32 loopindex;
            double missparam;
            Int32 newindexparam;
            Int32 retval = PARAM_GET_NO;

            if (m_iScale == 0)
            {
                return 1;
            }
            Int32 pFirst = pFirstTrend[nCountChanells];
            Int32 pNext = pNextTrend[nCountChanells];
            Int32 pcntnvp = pParTemp[nCountChanells];
            Int32 pdiagn = pDiagnostTemp[nCountChanells];

            ArrayParamTrend[nCountChanells, pNext] = Parametr;
            pNext = (pNext + 1) % MAX_SIZE_BUF_TREND;
            Int32 cnt = pNext > pFirst ? pNext - pFirst : MAX_SIZE_BUF_TREND - pFirst + pNext;

            // Example for N = 600: the k-th sample leaves pNext at 300 + k, so the first output
            // comes with the 601st sample, when cnt reaches 901.
            if ((m_iScale + m_iScale / 2) < cnt)
            {


                Int32 pFirstPrev = pFirst;
                m_dCorrect = 0.0;
                // m_dCorrect is shared by all channels but is rebuilt from zero here before each
                // use.
                for (loopindex = 0; loopindex < m_iScale; loopindex++)
                {
                    m_dCorrect = m_dCorrect + ArrayParamTrend[nCountChanells, pFirstPrev] * m_masdFactor[loopindex];
                    pFirstPrev = (pFirstPrev + 1) % MAX_SIZE_BUF_TREND;
                }
                pFirstPrev = (pFirst + m_iScale / 2) % MAX_SIZE_BUF_TREND;
                // pdiagn equals pFirst here, so this reads the sample nOffsetDiagn slots before
                // the centre. With nOffsetDiagn 0, ParametrSrc is the raw value whose filtered
                // form goes out in Parametr.
                newindexparam = (pdiagn + m_iScale / 2 - nOffsetDiagn) % MAX_SIZE_BUF_TREND;
                // Dividing m_dCorrect by 10 gives the weighted mean, because InitTrend scaled the
                // weights to sum to 10.
                Parametr = ArrayParamTrend[nCountChanells, pFirstPrev] - m_dCorrect / 10;
                ParametrSrc = ArrayParamTrend[nCountChanells, newindexparam];
                retval = PARAM_GET_OK;
                // pdiagn and pFirst advance together, which keeps them equal.
                pdiagn = (pdiagn + 1) % MAX_SIZE_BUF_TREND;
                pFirst = (pFirst + 1) % MAX_SIZE_BUF_TREND;
            }
            else
            {
                if (pcntnvp > 0)
                {
                    // For warm-up sample k (1 ≤ k < N/2), the value 2·A[N/2] − x is written at
                    // slot N/2 − k, mirroring x about the first sample. Example: a first sample of
                    // 10 and then 12 puts 8 at slot 299. Slot 0 is never filled, but its weight is
                    // 0.
                    if (pcntnvp < m_iScale / 2)
                    {
                        missparam = ArrayParamTrend[nCountChanells, m_iScale / 2] - (Parametr - ArrayParamTrend[nCountChanells, m_iScale / 2]);
                        ArrayParamTrend[nCountChanells, m_iScale / 2 - pcntnvp] = missparam;
                    }
                }
                // The counter keeps running after the mirror slots are filled, but it is then
                // ignored.
                pcntnvp = (pcntnvp + 1) % MAX_SIZE_BUF_TREND;
            }

            pFirstTrend[nCountChanells] = pFirst;
            pNextTrend[nCountChanells] = pNext;
            pParTemp[nCountChanells] = pcntnvp;
            pDiagnostTemp[nCountChanells] = pdiagn;

            return retval;

        }




    }
}
