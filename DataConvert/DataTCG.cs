/*
 * Decodes a stream of byte samples into tone symbols and turns them into eight accumulated traces,
 * packed as 33-byte frames. PushToDecoder removes the DC level from each sample, normalizes and
 * clips it, and stores it in the ring buffer buffer2. Every 20 samples it runs fft_fft on an
 * 80-sample window, which picks the strongest and second-strongest weighted bins and a
 * probability. At each 80-sample boundary the four analyses of the block become a symbol code,
 * which drives start detection, the window offset dislocation and the current channel's trace in
 * output_signal. Completed columns queue in prtemp, and ConvertShortToByte turns them into
 * interpolated point pairs in resData; DecoderInit must run first and rebuilds the windows through
 * init_fft.
 */
using System;
using System.Text;

namespace DataConvert
{
    /// <summary>
    /// Every PushToDecoder call reads and updates this state, so one instance keeps the history of
    /// one sample stream.
    /// </summary>
    public class DataTCG
    {
        /// <summary>
        /// Slow average of the DC-free sample magnitude with weight 1/1000, used as the divisor
        /// when scaling samples; starting at 50 keeps the first samples from being scaled up
        /// sharply.
        /// </summary>
        double energy = 50;             // Энергия сигнала.
        double maxs;          // Самый длинный сигнал.
        /// <summary>
        /// r1 follows the raw input with weight 1/20 and is subtracted from every sample.
        /// </summary>
        double r1;                      // Для фильтрации постоянной составляющей.
        double r2;

        /// <summary>
        /// Share of the strongest weighted bin in the weighted total, written by fft_fft.
        /// </summary>
        double probability = 0;         // Вероятность.
        /// <summary>
        /// Holds current_pr[1] of the previous block, updated only under protocol 0.
        /// </summary>
        double bak_pr = 0;              // Предыдущее значение вероятности.
        double weight = 0;              // Вес.

        /// <summary>
        /// Counts equalizer steps, one per block at takt 2; DecoderInit does not reset it.
        /// </summary>
        long calc = 0;                  // Счетчик для эквалайзера.

        /// <summary>
        /// Kept from the previous call when every weighted value is zero.
        /// </summary>
        int frr = 0;                    // FFT (максимум спектра).
        int bak_frr = 0;                // Предыдущий FFT.
        int frr2 = 1;                   // Второй FFT (следующий по величине).
        int temp = 0;

        /// <summary>
        /// Index 0..3 of the analysis within the current 80-sample block; reset at each block
        /// boundary before that boundary's analysis is stored.
        /// </summary>
        int takt = 0;                   // Номер отсчета в блоке.
        double current_energy = 0;      // Энергия сигнала.
        /// <summary>
        /// Slow average of probability with weight 1/1001, starting at 0.58; used to reject weak
        /// start bits.
        /// </summary>
        double pr_border;               // Граница прохождения по вероятности.
        double energy_for_equalizer;    // Энергия сигнала для использования эквалайзера.
        /// <summary>
        /// Symbol code of the block: 1, 2, 4, 5 for tones, 3 for the start bit, 7 for the start
        /// marker, 0 for a rejected start bit; an unmapped bin index passes through unchanged.
        /// </summary>
        int result = 0;
        int res;
        int bakres;
        int bak2res;
        int bak3res;
        int protocol;                   // Тип протокола энергетического обнаружения (0 - телеграф).

        int j1 = 0;                     // Для организации синусоиды в XOR.
        int mem_x_corr = 0;             // Положение по вертикали всех сигналов.

        int j;                          // Для примитивного вывода в консоль и в функциях.
        int j2;
        int flag;                       // Наличие синусоиды в сигнале телеграфа.
        int k2;                         // Для вывода.

        /// <summary>
        /// bakresult, bak2result and bak3result hold the last three symbol codes and shift at the
        /// end of every block decision.
        /// </summary>
        int bakresult = 0;              // Значения result в определенные моменты времени (фрагменты сигналов).
        int bak2result = 0;
        int bak3result = 0;
        int bak4result = 0;
        /// <summary>
        /// Advances by one per counted block, so consecutive symbols go to consecutive channel
        /// columns of output_signal.
        /// </summary>
        int channel;                    // Номер канала.

        /// <summary>
        /// Starts at 1; its residues modulo 20 and 80 mark the analysis and block boundaries, and
        /// modulo buffer2.Length the write position.
        /// </summary>
        uint countBytes = 1;            // Количество пробегов с момента запуска.

        int j11;                        // Для вывода в консоль.
        long u;
        int m;

        /// <summary>
        /// Gives four analyses per 80-sample block; PHASE_SHIFT * 15 = 300 samples is how far
        /// behind the newest sample each analysis window starts.
        /// </summary>
        int PHASE_SHIFT;                // Начало фазы для накопления пакета отсчетов под БФП (50 Гц).

        /// <summary>
        /// Starts at 3 so that x - 3 is a valid row; it stops advancing at 2998.
        /// </summary>
        int x;                           // Длина сигнала канала.
        /// <summary>
        /// Compared with bak_t to raise start 128 counted blocks after the start marker.
        /// </summary>
        int t;                          // Суммарная длина всех сигналов каналов.
        int bak_t;                      // Длина предыдущего канала.
        /// <summary>
        /// Columns advance and frames are produced only once this is 1.
        /// </summary>
        int start;                      // Начало передачи.

        int draw_energy;

        int handle1;
        int handle2;

        int quantity;
        int q3;
        int j3;

        int position;
        int qt;

        int series;                           // Серия.
        double z;
        double z1;
        double bak_ev;
        double[] data = new double[80];     // Чистые данные для FFT.
        double[] data1 = new double[80];    // Копия data[80] для статистики (усреднение).

        double[] current_pr = new double[8];    // Вероятность текущая.
        double[] current_pr_w = new double[8];  // Вероятность с учетом веса.
        double[] spect = new double[100];       // Спектр.
        double[] spect1 = new double[100];      // Спектр для статистики (усреднение).
        double[] eq = new double[100];          // Эквалайзер.
        double[] quant = new double[100];       // Количество выполнения условий.

        /// <summary>
        /// Row i is the window pair for bin i, built by init_fft.
        /// </summary>
        double[,] wind_sinus = new double[100, 80];     // Окна с синусом и косинусом для FFT.
        double[,] wind_cosinus = new double[100, 80];

        /// <summary>
        /// Only bins with positive weight compete for frr and frr2; the equalizer keeps adjusting
        /// these weights.
        /// </summary>
        double [] filter= new double[100];              // Массив фильтров(100 каналов).
        /// <summary>
        /// First index is the column x, second the channel; only channels 0..7 are cleared and
        /// copied out.
        /// </summary>
        double[,] output_signal = new double[3000, 130];// Значения для синтеза синусоиды.
        double[] shift = new double[4];                 // Для организации синусоиды в XOR.

        /// <summary>
        /// Indexed by takt; slots 0..3 hold the strongest bins of the four analyses of a block.
        /// </summary>
        byte[] current_FFT = new byte[6];       // Запись FFTок в байты.
        byte[] second_FFT = new byte[6];        // Запись обратных FFTок в байты.

        /// <summary>
        /// Ring of normalized samples stored as sbyte bits; 6400 bytes hold 80 blocks, well beyond
        /// the 300-sample read delay.
        /// </summary>
        byte[] buffer2 = new byte[6400]; // Для организации задержки стартового бита в XOR (~8 измерений).

        int[] memory_result = new int[128];     // Запись (тактов).
        int[] memory_second_result = new int[128];
        double[] memory_probability = new double[128];

        double[] tmp1 = new double[10]; // Для вывода.
        int[] tmp2 = new int[10];
        /// <summary>
        /// r holds the normalized sample, mem_r the raw one.
        /// </summary>
        double r = 0;                   // Преобразованный отсчет сигнала.
        double mem_r = 0;               // Преобразованный отсчет сигнала.

        /// <summary>
        /// Field initializers, including the arrays declared after this constructor, run before
        /// DecoderInit, so it can fill them.
        /// </summary>
        public DataTCG()
        {
            DecoderInit();
        }

        /// <summary>
        /// Resets running state, filter weights and windows; calc, buffer2, prtemp and pr keep
        /// their contents.
        /// </summary>
        public void DecoderInit()
        {
            energy = 50.0; frr = 0; bak_frr = 0; frr2 = 1;
            takt = 0; current_energy = 0.0; pr_border = 0.58;
            energy_for_equalizer = 0.0; result = 0; protocol = 0;
            j1 = 0; bakresult = 0; bak2result = 0; bak3result = 0; bak4result = 0;
            channel = 0; x = 3; t = 0; bak_t = 0; start = 0;
            draw_energy = 0;
            series = 0; bak_pr = 0.0;
            PHASE_SHIFT = 20;
            // Only the eight channel columns of output_signal are cleared.
            for (int i11 = 0; i11 < 8; i11++)              // Сброс сигналов каналов (8 каналов по 3000 точек).
            {
                for (int v = 0; v < 3000; v++)
                    output_signal[v, i11] = 0.0;
                nPointPeak[i11] = 0;
                parMax[i11] = 0;
                parMin[i11] = 0;
                dOffsetLine[i11] = 0;
            }
            // Uses the field j as its counter; eq starts at 1, which the equalizer reads as a bin
            // that has not won yet.
            for (j = 0; j < 100; j++)                      // Инициализация массива фильтров.
            {
                filter[j] = spect[j] = quant[j] = 0;
                eq[j] = 1;
            }
            // Bins 9, 14, 19, 26 and 36 are the bins mapped to codes 1 to 5, each weighted 4; bin
            // 39 gets 4 * protocol, which is 0 here because protocol was just reset.
            filter[9] = 4; filter[14] = 4; filter[19] = 4;
            filter[26] = 4; filter[36] = 4;
            filter[39] = 4 * protocol;

            r1 = 0.0;
            countBytes = 1;
            dislocation = 0;
            pLoad = 0;
            pRead = 0;
            nCntOffset = 0;

            // Rebuilds the sine and cosine windows used by fft_fft.
            init_fft();
        }
        /// <summary>
        /// Smoothed magnitude (weight 1/30) of the normalized, clipped sample, so it lies between 0
        /// and 50.
        /// </summary>
        public double CurrentEnergy
        {
            get { return current_energy; }
        }
        // Поместить отсчет в декодер (последний аргумент - буфер с результатом прохождения пакета отсчетов byte[] 33).
        // Если функция вернула 1, то поступил пакет байт для телеграфа.
        // Если вернула -1, то буфер данных для визуализации телеграфа переполнен.
        public int PushToDecoder(byte dot, ref byte[] resBuf)
        {
            int res = 0;
            try
            {
                r = dot;
                mem_r = r;
                // Example: a constant input of 128 drives r1 to 128 and r to 0.
                r1 = (r1 * 19 + r) / 20;
                r -= r1;
                energy = (energy * 999 + Math.Abs(r)) / 1000;
                // Scaling by 30/energy keeps the average magnitude near 30 before clipping to ±50;
                // a DC-free sample of 10 with energy 5 becomes 60 and is clipped to 50.
                r *= 30;
                r /= energy;
                if (r > 50) r = 50;
                if (r < -50) r = -50;
                current_energy = (current_energy * 29 + Math.Abs(r)) / 30;
                // The double is truncated toward zero to sbyte and its bits stored; reading back
                // through sbyte restores the sign.
                buffer2[countBytes % buffer2.Length] = unchecked((byte)(sbyte)r);
                if ((countBytes % PHASE_SHIFT) == 0)
                {
                    // Every 80th sample closes a block: the four analyses in slots 0..3 are judged
                    // before the new analysis overwrites slot 0.
                    if ((countBytes % 80) == 0)
                    {
                        takt = 0;
                        // The block's symbol comes from the second analysis, slot 1.
                        result = current_FFT[1];
                        // Under protocol 0, a start bit right after a start bit is replaced by the
                        // second-strongest bin when its probability times 1.57 is below the
                        // previous block's; e.g. bak_pr 0.9 and current_pr[1] 0.5 give 0.785 <
                        // 0.9.
                        if (protocol == 0)
                            if (result == 19 && current_pr[1] * 1.57 < bak_pr && (bakresult == 3))
                                result = second_FFT[1];
                        if (protocol == 0)
                            bak_pr = current_pr[1];

                        // A start bit directly after a single start bit is rejected as 0 when its
                        // probability is under 84% of pr_border; with pr_border 0.58 the limit is
                        // about 0.487.
                        if (result == 19 && current_pr[1] < 0.84 * pr_border &&
                      (bakresult == 3) && (bak2result != 3))
                            result = 0;
                        else
                        {
                            // second_FFT[1] is mapped to the same codes in place.
                            if (result == 9) result = 1; //передадчточастота1//
                            if (result == 14) result = 2; //передадчточастота 2//
                            if (result == 19) result = 3; //стартовый бит//
                            if (result == 26) result = 4; //приемчточастота1//
                            if (result == 36) result = 5; //приемчточастота2//
                            if (second_FFT[1] == 9) second_FFT[1] = 1;
                            if (second_FFT[1] == 14) second_FFT[1] = 2;
                            if (second_FFT[1] == 19) second_FFT[1] = 3;
                            if (second_FFT[1] == 26) second_FFT[1] = 4;
                            if (second_FFT[1] == 36) second_FFT[1] = 5;
                            // Off-air.
                            if (current_energy > 0)
                            {
                                // Filter bad results.
                                if (current_FFT[0] != current_FFT[1] && current_FFT[0] != current_FFT[2] && current_FFT[0] != current_FFT[3] && current_FFT[1] == current_FFT[2] && current_FFT[1] == current_FFT[3])
                                {
                                    // Runs when analysis 0 disagrees while analyses 1 to 3 agree;
                                    // adding 5 moves every later analysis window 5 samples forward
                                    // in buffer2.
                                    dislocation += 5;           // Lead result[1].
                                }


                                if (current_FFT[3] != current_FFT[0] && current_FFT[3] != current_FFT[1] && current_FFT[3] != current_FFT[2] && current_FFT[0] == current_FFT[1] && current_FFT[0] == current_FFT[2])
                                {
                                    // When analysis 3 alone disagrees the windows move 2 samples
                                    // back, so a forward correction is larger than a backward one.
                                    dislocation -= 2;           // Deceliate result[1].
                                }
                                // Whole 80-sample blocks keep the phase, so the shift stays within one block.
                                dislocation %= 80;
                            }
                        }
                        // Three start bits followed by code 1 form the start marker: code 7,
                        // channel back to 0, and bak_t records t; protocol 0 then skips the trace
                        // update.
                        if (result == 1 && bakresult == 3 && bak2result == 3 && bak3result == 3)
                        {
                            result = 7;
                            channel = 0;
                            bak_t = t;
                            if (protocol == 0)
                                goto TheEnd;
                        }                                                                       // Start algorithm.
                        // Without a marker bak_t is 0, so this also fires once t reaches 128 after
                        // initialization.
                        if ((result != 6) && (t - bak_t == 128))
                        {
                            start = 1;
                            if (protocol == 0)
                                goto TheEnd;
                        }

                        // Energy below 1 on the 0..50 scale writes a zero step.
                        if (current_energy < 1)
                        {
                            output_signal[x, channel] = 0;
                        }
                        else if (x >= 10)
                        {
                            // Step size grows with the start bits before the tone: none gives ±1
                            // or ±4, one gives ±10 or ±31, two give ±73 or ±152; codes 1 and 2
                            // step up, 4 and 5 step down.
                            if (result == 1 && bakresult != 3) { output_signal[x, channel] = 001; goto _END; } //минус 1 Гц//
                            if (result == 2 && bakresult != 3) { output_signal[x, channel] = 004; goto _END; } // плюс 3 Гц//
                            if (result == 4 && bakresult != 3) { output_signal[x, channel] = -1; goto _END; } // плюс 1 Гц//
                            if (result == 5 && bakresult != 3) { output_signal[x, channel] = -4; goto _END; } // минус 3 Гц//
                            if (result == 1 && bakresult == 3 && bak2result != 3) { output_signal[x, channel] = 10; goto _END; } // минус 1 Гц//
                            if (result == 2 && bakresult == 3 && bak2result != 3) { output_signal[x, channel] = 31; goto _END; } // плюс 3 Гц//
                            if (result == 4 && bakresult == 3 && bak2result != 3) { output_signal[x, channel] = -10; goto _END; } // плюс 1 Гц//
                            if (result == 5 && bakresult == 3 && bak2result != 3) { output_signal[x, channel] = -31; goto _END; }

                            if (result == 1 && bakresult == 3 && bak2result == 3) { output_signal[x, channel] = 73; goto _END; }
                            if (result == 2 && bakresult == 3 && bak2result == 3) { output_signal[x, channel] = 152; goto _END; }
                            if (result == 4 && bakresult == 3 && bak2result == 3) { output_signal[x, channel] = -73; goto _END; }
                            if (result == 5 && bakresult == 3 && bak2result == 3) { output_signal[x, channel] = -152; goto _END; }
                            // Other codes leave the cell untouched and skip channel advance and
                            // t++, so the next block writes the same channel.
                            goto TheEnd;
                        }
                        else output_signal[x, channel] = 0;

                    _END:
                        flag = 0;
                        // flag comes from the step before accumulation: |step| < 3 gives 3, from 3
                        // up to under 15 gives 1, larger gives 0.
                        if (Math.Abs(output_signal[x, channel]) < 15)
                            flag = 1;
                        if (Math.Abs(output_signal[x, channel]) < 3)
                            flag = 3;
                        // Adding the previous column turns steps into a running sum per channel;
                        // 0.0265 then pulls the sum toward zero each column.
                        if (t > 1)
                            output_signal[x, channel] = output_signal[x, channel] + output_signal[x - 1, channel];
                        if (output_signal[x, channel] > 0)
                            output_signal[x, channel] -= 0.0265;
                        else
                            output_signal[x, channel] += 0.0265;
                        // Small steps replace column x - 2 by the plain mean of x - 3, x - 2 and x
                        // - 1.
                        if ((flag == 3) && (t > 2))
                        {
                            double middle = (output_signal[x - 2, channel] * 1 + output_signal[x - 3, channel] * 1 + output_signal[x - 1, channel]) / 3;
                            output_signal[x - 2, channel] = middle;
                        }
                        // Medium steps weight x - 2 by 14 of 16; neighbors 10 and 10 around 40
                        // give 36.25 here against 20 with flag 3.
                        if ((flag == 1) && (t > 2))
                        {
                            double middle2 = (output_signal[x - 2, channel] * 14 + output_signal[x - 3, channel] * 1 + output_signal[x - 1, channel]) / 16;
                            output_signal[x - 2, channel] = middle2;
                        }

                        // After channel 7 the column is complete.
                        channel++;
                        if (channel > 7)
                        {
                            if (start == 1)
                            {
                                channel = 0;
                                // x stops at 2998; from then on every completed column returns -1.
                                if (x < 2998)
                                {
                                    x++;
                                    // After x advances, x - 3 is the previous x - 2, which no
                                    // later smoothing touches; values are truncated to short.
                                    prtemp[pLoad, 0] = (short)(output_signal[x - 3, 0]);
                                    prtemp[pLoad, 1] = (short)(output_signal[x - 3, 1]);
                                    prtemp[pLoad, 2] = (short)(output_signal[x - 3, 2]);
                                    prtemp[pLoad, 3] = (short)(output_signal[x - 3, 3]);
                                    prtemp[pLoad, 4] = (short)(output_signal[x - 3, 4]);
                                    prtemp[pLoad, 5] = (short)(output_signal[x - 3, 5]);
                                    prtemp[pLoad, 6] = (short)(output_signal[x - 3, 6]);
                                    prtemp[pLoad, 7] = (short)(output_signal[x - 3, 7]);
                                    pLoad++;
                                    // A frame is built only when prtemp holds at least two rows
                                    // beyond pRead, because ConvertShortToByte reads rows pRead -
                                    // 1 to pRead + 1.
                                    if (pLoad - pRead > 2)
                                    {
                                        byte[] res_b = ConvertShortToByte();
                                        // Only the first 33 bytes of resData are copied: header
                                        // plus 16 shorts.
                                        for (int f = 0; f < 33; f++)
                                        {
                                            resBuf[f] = res_b[f];
                                        }
                                        res = 1;
                                    }
                                }
                                else
                                    res = -1;


                            }
                        }
                        // t counts blocks that finished the trace step; jumps to TheEnd skip it.
                        t++;
                    // The symbol history shifts on every block decision, including blocks that
                    // jumped here.
                    TheEnd:
                        bak3result = bak2result;
                        bak2result = bakresult;
                        bakresult = result;

                    }

                    // Before 300 samples data keeps its previous contents, all zero after
                    // construction.
                    if (countBytes > (PHASE_SHIFT * 15))                                               // Хардкод. Задержка 8 измерений для начала FFT (15!!!).
                    {
                        for (j = 0; j < 80; j++)
                        {                                                                               // Запись чистых данных для FFT в массив.
                            // The window starts 300 samples behind the current count plus
                            // dislocation, wraps around buffer2, and each value is doubled.
                            data[j] = unchecked((sbyte)buffer2[(j + countBytes + dislocation- (PHASE_SHIFT * 15)) % buffer2.Length]) * 2;
                        }
                    }
                    // fft_fft sets frr, frr2 and probability, stored below in this analysis's
                    // slot.
                    fft_fft(data);
                    current_FFT[takt] = (byte)frr;
                    second_FFT[takt] = (byte)frr2;
                    current_pr[takt] = probability;
                    takt++;                                                                   // ТАКТ!
                }
                countBytes++;
            }
            catch { }

            return res;
        }

        /* Функция БПФ. */
        void fft_fft(double[] data)
        {
            double real, imag, max_spec, sum_spec, imag_total, anti_maxfft;
            int i, j;
            double constDouble = 22;

            try
            {
                // Bins 24, 39, 81, 52, 85 and 76 are computed only to be added to symbol bins;
                // other unweighted bins keep their previous spect.
                for (i = 0; i < 100; i++)
                    if (filter[i] > 0.0 || i == 24 || i == 39 || i == 81 || i == 52 || i == 85 || i == 76)
                    {
                        imag = 0;
                        imag_total = 0;
                        for (j = 0; j < 80; j++)
                        {
                            imag += data[j] * wind_sinus[i, j];
                            imag_total += data[j] * wind_cosinus[i, j];
                        }

                        // The sine and cosine correlation sums are combined through
                        // constDataTCG.hypot.
                        spect[i] = constDataTCG.hypot(imag, imag_total);                                  // Длина вектора с требуемой суммой и разностью между ортогональными векторами.
                    }
                // Each auxiliary bin adds its magnitude times a factor over 22: bin 24 to 9, which
                // is then divided by 2.5; 39 and 81 to 14; 52 and 85 to 19; 76 to 26.
                spect[9] += 0.9 * spect[24] / constDouble; spect[9] /= 2.5;
                spect[14] += 1.4 * spect[39] / constDouble; spect[14] += 1.4 * spect[81] / constDouble;
                spect[19] += 1.9 * spect[52] / constDouble; spect[19] += 1.9 * spect[85] / constDouble;
                spect[26] += 2.6 * spect[76] / constDouble;

                // frr is the bin with the largest spect * filter among weighted bins; sum_spec is
                // the weighted total.
                max_spec = 0; sum_spec = 0;
                for (i = 0; i < 100; i++)
                    if (filter[i] > 0.0)
                    {
                        sum_spec += spect[i] * filter[i];
                        if (spect[i] * filter[i] > max_spec)
                        {
                            max_spec = spect[i] * filter[i];
                            frr = i;
                        } // fft (максимальное значение на одной из частот в спектре).
                    }
                max_spec = 0;
                for (i = 0; i < 100; i++)
                {
                    if (filter[i] > 0.0 && i != frr)
                    {
                        if (spect[i] * filter[i] > max_spec)                 // Для второго fft (максимальное значение на одной из частот в спектре).
                        {
                            max_spec = spect[i] * filter[i];
                            frr2 = i;
                        }
                    }
                }
                // Example: top weighted value 60 with total 99 gives 60 / 100 = 0.6; the +1 keeps
                // the division defined when all values are zero.
                probability = spect[frr] * filter[frr] / (sum_spec + 1);     // Для альтернативной вероятности.
                pr_border = (pr_border * 1000 + probability) / 1001;

                // The equalizer learns once per block, on the analysis at takt 2.
                if (takt == 2)
                {
                    /* Acquisition of the equalizator. */
                    calc++;
                    // eq accumulates the winning bin's raw magnitude and quant how often it won.
                    eq[frr] += spect[frr];
                    quant[frr]++;
                    for (i = 0; i < 100; i++)
                    {
                        if (filter[i] > 0.0)
                        {
                            // Every tenth step after 50, with energy above 3, a won bin's weight
                            // moves halfway toward 200000 * quant / eq; mean magnitude 50000 gives
                            // target 4, 100000 gives 2, turning 4 into 3.
                            if (eq[i] != 1 && ((calc % 10) == 9) && calc > 50)
                            {
                                // Guards the division against quant being 0.
                                if (quant[i] == 0) quant[i]++;
                                if (current_energy > 3)
                                {
                                    filter[i] = (filter[i] + 200 / (eq[i] / (1000 * quant[i]))) / 2;
                                }
                            }
                            // A bin that has not won gains 1 weight per block once calc passes 50.
                            if (eq[i] == 1 && calc > 50) filter[i]++;

                        }
                    }
                }
            }
            catch { }
        }

        /* Инициализация массивов синуса и косинуса для спектроанализатора. */
        void init_fft()
        {
            double constInt1 = 200;
            double constInt2 = 1.35;     // Начальное смещение каналов.
            int h;
            // This local r shadows the field r and equals m on every row.
            int r = -1;

            for (int m = 0; m < 100; m++)
            {
                r++; h = 0;
                while (h < 80)
                {
                    double der = h;

                    // The window factor sqrt(1.04 - cos(pi*h/40)) is about 0.2 at h = 0 and
                    // largest at h = 40; bin m has (m - 1.35)/200 cycles per sample, so bin 9
                    // makes about 3.06 cycles over 80 samples.
                    wind_sinus[r, h] = (Math.Sqrt(Math.Sin((-Math.PI / 2) + ((Math.PI / 40) * der)) + 1.04) * (Math.Sin(((2 * Math.PI) / constInt1) * der * ((double)m - constInt2)) * 30));
                    // Same carrier with a quarter-period phase offset.
                    wind_cosinus[r, h] = Math.Sqrt(Math.Sin((-Math.PI / 2) + ((Math.PI / 40) * der)) + 1.04) * (Math.Sin((Math.PI / 2) + ((2 * Math.PI) / constInt1) * der * ((double)m - constInt2)) * 30);
                    h++;
                }
            }
        }

        int nCntOffset;

        /// <summary>
        /// Row of the last turning point per channel, or 0 after a monotone step.
        /// </summary>
        int[] nPointPeak = new int[8];
        double[] parMax = new double[8];
        double[] parMin = new double[8];
        double[] dOffsetLine = new double[8];

        /// <summary>
        /// Row 0 holds the interpolated point and row 1 the sample for each of the eight channels.
        /// </summary>
        short[,] pr = new short[2, 12];
        /// <summary>
        /// Queue of finished columns: pLoad is the next row to write, pRead the next row to
        /// convert.
        /// </summary>
        short[,] prtemp = new short[3000, 8];

        /// <summary>
        /// Kept within -79..79 by the modulo.
        /// </summary>
        int dislocation;
        int pLoad;
        int pRead;
        /// <summary>
        /// Reused frame buffer; byte 0 is 0x02, bytes 1 to 32 hold 16 shorts.
        /// </summary>
        byte[] resData = new byte[128];

        // Детектирует пик.
        private byte[] ConvertShortToByte()
        {
            // Row 0 has no predecessor, so the first call starts at row 1; nPointPeak still 0 then
            // selects the after-turning-point form.
            if (pRead == 0) pRead++;
            for (int nChanel = 0; nChanel < 8; nChanel++)
            {
                short val0 = prtemp[pRead - 1, nChanel];
                short val1 = prtemp[pRead,     nChanel];
                short val2 = prtemp[pRead + 1, nChanel];
                pr[1, nChanel] = prtemp[pRead, nChanel];
                if ((val1 >= val0) && (val2 >= val1))
                {
                    // восходящая линия
                    if (pRead - 1 == nPointPeak[nChanel])
                    {
                        // пересекли минимум или максимум
                        pr[0, nChanel] = (short)(val0 + (val1 - val0) / 4);
                    }
                    else
                    {
                        // Midpoint on a plain rise: 10 then 30 gives 20; right after a turning
                        // point it is a quarter from 10, giving 15.
                        pr[0, nChanel] = (short)((val0 + val1) / 2);
                    }
                    nPointPeak[nChanel] = 0;
                }
                else if ((val1 >= val0) && (val2 <= val1))
                {
                    // нисходящая после восходящей
                    pr[0, nChanel] = (short)(val1 - (val1 - val0) / 2);
                    // At a local maximum the midpoint is used and the row is remembered as a
                    // turning point.
                    nPointPeak[nChanel] = pRead;
                }
                else if ((val0 >= val1) && (val1 >= val2))
                {
                    // нисходящая
                    if (pRead - 1 == nPointPeak[nChanel])
                    {
                        // пересекли максимум или минимум
                        pr[0, nChanel] = (short)(val0 - (val0 - val1) / 4);
                    }
                    else
                    {
                        // Falling counterpart: midpoint, or a quarter down from val0 right after a
                        // turning point.
                        pr[0, nChanel] = (short)((val0 + val1) / 2);
                    }
                    nPointPeak[nChanel] = 0;
                }
                else if ((val0 >= val1) && (val1 <= val2))
                {
                    // восходящая после нисходящей
                    pr[0, nChanel] = (short)(val1 + (val0 - val1) / 4);
                    // At a local minimum the point is a quarter from val1 toward val0: 30, 10, 20
                    // gives 15.
                    nPointPeak[nChanel] = pRead;
                }
            }
            // One row is consumed per call, matching one column loaded per frame.
            pRead++;
            for (int nPoint = 0; nPoint < 2; nPoint++)
            {
                for (int nChanel = 0; nChanel < 8; nChanel++)
                {
                    // Bytes follow BitConverter's machine byte order; channel c's point lands at 1
                    // + 2c and its sample at 17 + 2c.
                    byte[] array = BitConverter.GetBytes(pr[nPoint, nChanel]);
                    resData[nChanel * 2 + nPoint * 16 + 1] = array[0];
                    resData[nChanel * 2 + 1 + nPoint * 16 + 1] = array[1];
                }
            }
            resData[0] = 0x02;

            return resData;
        }
    }

}
