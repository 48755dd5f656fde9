/*
 * Turns a stream of 8-bit signal samples into eight-channel output rows, one sample per
 * PushToDecoder call. The method removes the DC offset from each sample, normalizes its level and
 * keeps it in a 6400-sample ring. Every 10 samples fft_ff correlates an 80-sample window against a
 * fixed set of bins and, once per 80-sample frame, records the strongest bin as a symbol. When a
 * marker bin closes a word, fft_ff maps the symbols to digits, checks them with con_summa, matches
 * them against the dictionary in slovo (com_slovo) and adds new ones (save_slovo). It then sets
 * stop, and the next frame boundary in PushToDecoder turns the digits into amplitudes, filters and
 * integrates them into output_signal, and packs them through prtemp and ConvertShortToByte into
 * the caller's buffer. DecoderInit must run first; the constructor calls it, and it loads the
 * dictionary that WriteMassiveSlovo saves.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace DataConvert
{
    public class DataTCGn
    {
        #region Константы
        //данные константы характерны для считывания пакет-слов из файла
        private const int nSizeMassiveSlova = 704000; //длина файла со словарем
                                                      //данные константы характерны для формирования пакет-слов
        private const int nLengthSlovo = 11; //длина слова
        #endregion
        #region Служебные поля

        /// <summary>
        /// Флаг определяющий надо ли делать сброс в ноль ФАПЧ
        /// </summary>
        public bool flResetFapch = false;

        //файл со словарем
        public string sFileNameMassiveSlovar = "";

        /// <summary>
        /// Выставляется при исправлении слова
        /// по словарю
        /// </summary>
        public bool flChangeSlovo = false;

        /// <summary>
        /// Кол-во сохраненных слов
        /// </summary>
        public int nCountSavedSlovo { get; private set; }

        /// <summary>
        /// общее кол-во создаваемых слов
        /// </summary>
        public int nCountAllSlovo { get; private set; }

        /// <summary>
        /// Кол-во не сохраняемых слов добавлено
        /// в статистику
        /// </summary>
        public int nCountAddSlovo { get; private set; }

        #endregion

        #region Переменные

        private int nFlErrSoundCard = 0;

        /// <summary>
        /// Last sample that was passed through; PushToDecoder feeds it again in place of the
        /// incoming byte when it inserts a sample.
        /// </summary>
        private byte prevdot = 0;
        /// <summary>
        /// Indexed by winning bin: at takt 3, fft_ff adds the square root of that bin's smoothed
        /// peak here, and qw counts how often the bin won.
        /// </summary>
        double[] power_e = new double[100];

        long[] qw = new long[100];
        
        /// <summary>
        /// Winner of the previous fft_ff call, used to detect a change of winner for timing.
        /// bak2_e..bak5_e instead hold the winners of the last four recorded symbols (takt 3 only).
        /// </summary>
        private int bak_e=0;
        private int bak2_e = 0;
        private int bak3_e = 0;
        private int bak4_e = 0;
        private int bak5_e = 0;
        /// <summary>
        /// Second-largest smoothed bin value of the current fft_ff call; e2 is its bin.
        /// </summary>
        private double d1 = 0;
        private int e2 = 0;
        /// <summary>
        /// Write index shared by the 100-entry symbol rings buffer_e, buffer_e2 and buffer_ee; it
        /// wraps modulo 100.
        /// </summary>
        private int step = 0;
        private int[] buffer_e3 = new int[100];
        private int[] buffer_e2 = new int[100];
        /// <summary>
        /// Winning bin of each recorded symbol. fft_ff rewrites entries in place into digit codes
        /// 0..9 when a word closes. Only indices 0..99 are used.
        /// </summary>
        private int[] buffer_e = new int[101];
        /// <summary>
        /// Per-bin history of the last eight spectra: fft_ff shifts columns 1..7 down to 0..6 and
        /// writes the newest value into column 7.
        /// </summary>
        private double[,] sm = new double[100, 8];

        /// <summary>
        /// Ratio of second-strongest to strongest bin for each recorded symbol; packP turns it into
        /// a per-digit confidence.
        /// </summary>
        private double[] buffer_ee = new double[100];
        /// <summary>
        /// Symbols recorded since the last word boundary; fft_ff compares it with nLengthSlovo to
        /// decide when a word may end.
        /// </summary>
        private int calc_impuls = 0;

        private double ee = 0;
        private int q2t=0;
        private int q1t=0;

        /// <summary>
        /// Ring of normalized samples indexed by i % 6400; fft_ff windows are read 1300 samples
        /// behind the newest one, shifted by dislocation.
        /// </summary>
        private short[] buffer2 = new short[6400];
        private double[] data = new double[80];
        /// <summary>
        /// Only indices 3 and 4 are set by init_fft, both to sin²(4π/9) and sin²(5π/9), which are
        /// equal (about 0.970). So the smoothed spectrum is the sum of two history columns with
        /// equal weight.
        /// </summary>
        private double[] wind = new double[8];
        private int current_error = 0;
        private int error = 0;
        /// <summary>
        /// Precomputed windowed sine and cosine tables, 100 bins by 80 samples, filled once by
        /// init_fft; fft_ff correlates each window against them.
        /// </summary>
        private double[,] wind_sinus = new double[100,80];
        private double[,] wind_cosinus =new double[100, 80];
        /// <summary>
        /// Per-bin weight: a zero entry excludes the bin from correlation and peak search, a
        /// nonzero entry scales its magnitude (4 gives a factor 0.4 after the division by 10).
        /// </summary>
        private double[] filter = new double[100];
        /// <summary>
        /// When 1, PushToDecoder applies the ten-tap filter over the correct ring to each output
        /// row; the constructor sets it to 0.
        /// </summary>
        public int full_band;
        /// <summary>
        /// Rows are indexed by x, columns 0..7 are the eight channels. Rows are written, integrated
        /// and smoothed in place before being emitted three rows late.
        /// </summary>
        private double[,] output_signal = new double[6000, 130];
        /// <summary>
        /// Per-channel ring of the last ten unfiltered values, indexed by x % 10, feeding the
        /// full_band filter.
        /// </summary>
        private double[,] correct = new double[8, 10];

        private short[,] pr = new short[2,12];

        /// <summary>
        /// Offset added to the read position in buffer2. fft_ff nudges it by ±1 to keep symbol
        /// changes at the frame boundary, and PushToDecoder compares it with md to adjust sample
        /// insertion.
        /// </summary>
        private double dislocation;

        /// <summary>
        /// Queue of emitted rows: pLoad is the write row and pRead the read row. Both advance once
        /// per emitted row, so ConvertShortToByte always reads the row just written.
        /// </summary>
        private short[,] prtemp = new short[6000, 8];
        private int[] nPointPeak = new int[8];
        private short[] nTempData = new short[8];
        /// <summary>
        /// Output packet buffer: byte 0 is the packet count, then 16 bytes per packet (eight little
        /// 2-byte values), starting at offset 1.
        /// </summary>
        private byte[] resData = new byte[128];

        /// <summary>
        /// Dictionary of known words, filled from the file in DecoderInit and searched by
        /// com_slovo, extended by save_slovo.
        /// </summary>
        private byte[] slovo = new byte[nSizeMassiveSlova];

        /// <summary>
        /// Шаг смещения следующего пакет-слова
        /// </summary>
        private int PHASE_SHIFT;

        /// <summary>
        /// Running mean of |r| with weight 5/6 on the old value, used as the gain divisor.
        /// current_energy is a slower 99/100 average of it, r1 is the DC estimate, err counts
        /// failed words, step2 is the timing step.
        /// </summary>
        private double energy;
        private double current_energy;
        private double r1;
        private int err;
        private double step2;

        #endregion

        public DataTCGn(string sworkdir)
        {
            // DecoderInit runs before full_band is cleared, so the decoder state is ready before
            // any PushToDecoder call.
            DecoderInit(sworkdir);
            full_band = 0;
        }

        /// <summary>
        /// Очистка массива слов от мусора
        /// </summary>
        public void ClearMassiveSlovo()
        {
            // Select/ToArray builds a new zero-filled array of the same length and replaces the
            // reference.
            slovo = slovo.Select(n => (byte)0).ToArray();
        }

        /// <summary>
        /// Возвращает кол-во пакет-слов
        /// </summary>
        /// <returns></returns>
        public int GetCountAllSlovo()
        {
            // Counts entries whose first byte (index % 11 == 0) is nonzero; an entry whose first
            // digit is 0 is not counted, whatever its other bytes hold.
            return slovo.Where((n, index) => index % nLengthSlovo == 0 && n != 0).Count();
        }

        /// <summary>
        /// Сохранение массива пакет-слов
        /// в файл
        /// </summary>
        public bool WriteMassiveSlovo()
        {
            var flWriteSlovoOk = false;

            FileStream fs = null;
            try
            {

                // FileMode.Create truncates an existing file, so the full 704000-byte dictionary
                // is always rewritten.
                fs = File.Open(sFileNameMassiveSlovar, FileMode.Create, FileAccess.Write);
                if (fs != null)
                {
                    fs.Write(slovo, 0, nSizeMassiveSlova);
                }
                flWriteSlovoOk = true;

            }
            catch (Exception e)
            {
                flWriteSlovoOk = false;
                MessageBox.Show(e.Message);
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            return flWriteSlovoOk;

        }

        /// <summary>
        /// Инициализация декодера
        /// </summary>
        public void DecoderInit(string sworkdir)
        {
            // The sworkdir argument does not affect the path; the dictionary is always read from
            // this name relative to the current directory.
            sFileNameMassiveSlovar = @".\ecg0.dat";
            // guant_200 = 3 sets how many marker-20 words are summed into one output row before it
            // is emitted (see high_hz_flag).
            guant_200 = 3;
            energy = 50;
            takt = 0;
            nul = 0;
            // The no_nul history flags start at 1, so start_analyse cannot clear until enough
            // words have passed their checksum to shift zeros through every flag.
            no_nul1 = 1;
            no_nul2 = 1;
            no_nul3 = 1;
            no_nul4 = 1;
            no_nul11 = 1;
            no_nul21 = 1;
            no_nul31 = 1;
            current_energy = 0;
            stopflag = 0;
            old_format = 0;
            stop = 0;
            // Output rows start at x = 4. Row 4 is forced to zero by the integration step, and
            // rows below 13 are cleared.
            x = 4;
            bakstop = 0;
            channel = 0;
            PHASE_SHIFT = 10;
            err = 0;
            sum_err = 0;
            start_analyse = 1;
            dislocation = 0;
            pLoad = 0;
            pRead = 0;
            flag = 0;
            flag_stop_FAPCH = 0;
            prev_imp = 0;
            number_slova = 0;
            nCountAddSlovo = 0;
            md = 0;
            // shift0 and shift1 are static, so resetting them here affects every instance.
            shift0 = 400;
            shift1 = 400;
            low_hz_flag = 0;
            high_hz_flag = 1;
            // These loops use the class fields j and i as counters; i is set to 1 afterwards, so
            // the sample counter restarts at 1.
            for (j = 0; j < 8; j++)
                for (i = 0; i < 6000; i++) output_signal[i, j] = 0;
            for (j = 0; j < 100; j++)
            {
                filter[j] = 0;
            }
            for (j = 0; j < 80; j++) data[j] = 0;
            for (j = 0; j < buffer2.Length; j++) buffer2[j] = 0;
            for (j = 0; j < wind.Length; j++) wind[j] = 0;
            for (j = 0; j < 100; j++)
            {
                power_e[j] = 0;
                qw[j] = 0;
            }
            for (j = 0; j < 8; j++)
                for (i = 0; i < 6; i++) correct[j, i] = 0;

            for (j = 0; j < 6000; j++)
                for (i = 0; i < 8; i++) prtemp[j, i] = 0;
            for (j = 0; j < pack.Length; j++)
            {
                pack[j] = 0;
                pack2[j] = 0;

                packP[j] = 0;
            }
            // Enables the bins used as symbols. fft_ff maps 15,30,22,25,27,12,35,32 to digits
            // 1,2,4,5,6,7,8,9, and 17 and 20 act as word markers.
            filter[17] = 4;
            filter[20] = 4;
            filter[30] = 4;
            filter[12] = 4;
            filter[15] = 4;
            filter[35] = 4;
            filter[22] = 4;
            filter[25] = 4;
            filter[27] = 4;
            filter[32] = 4;

            // Bin 7 stays enabled only while start_analyse is 1; PushToDecoder sets it to 0 once
            // analysis starts.
            filter[1] = 0;
            filter[7] = 4;

            // init_fft also resets the word counters and the symbol rings, so it must precede the
            // dictionary load.
            init_fft();
            quality = 0;
            q1 = 0;
            current_quality = 0;
            // Digit-to-checksum values used by con_summa: 1→0, 2→1, 4→4, 5→5, 6→3, 7→7, 8→2, 9→6.
            // Digits 0 and 3 keep the default 0. Every value fits in 3 bits.
            ks[1] = 0;
            ks[2] = 1;
            ks[4] = 4;
            ks[5] = 5;
            ks[6] = 3;
            ks[7] = 7;
            ks[8] = 2;
            ks[9] = 6;

            r1 = 0;

            i = 1;

            FileStream fs = null;
            try
            {
                // The dictionary is cleared first, so if opening or reading the file fails, the
                // decoder works with an empty dictionary after the message box.
                ClearMassiveSlovo();

                fs = File.OpenRead(sFileNameMassiveSlovar);
                if (fs != null)
                {
                    fs.Read(slovo, 0, nSizeMassiveSlova);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        private double current_quality;

        /// <summary>
        /// Сумма декодерных ошибок
        /// </summary>
        public int sum_err { get; private set; }

        /// <summary>
        /// Модуль текущей энергии 
        /// колебаний сигнала
        /// </summary>
        public double CurrentEnergy
        {
            // Slow average of the gain divisor energy, updated once per sample in PushToDecoder.
            get
            {
                return current_energy;
            }
        }

        /// <summary>
        /// Текущая ошибка декодера
        /// </summary>
        public double CurrentQuality
        {
            // Ranges 0..100 and is updated once every 100 recorded symbols in fft_ff.
            get
            {
                return current_quality;
            }
        }

        /// <summary>
        /// Текущая ошибка структуры пакетов
        /// </summary>
        public int n_Error
        {
            // Checksum result of the last closed word: 1 if con_summa rejected it, else 0.
            get
            {
                return nul;
            }
        }

        #region old version

        /** Декодирование потока звука  */
        /// <summary>
        /// Добавляет данные байта на декодирование
        /// сигнала
        /// </summary>
        /// <param name="dot">байт значения сигнала</param>
        /// <returns>колличество пакетов в буфере</returns>
        public int PushToDecoder(byte dot, ref byte[] resBuf1, ref bool flInsertPacketSound)
        {
            int iAnswer = 0; //переменная ответа подсчет посылок
            // Reset on every call, so packets placed in resData by this call start again at offset
            // 1.
            nPocketsInBuf = 0; //счетчик количества готовых упалов в очереди

            try
            {
                i++;

                // Tracks the direction dislocation moved since the previous sample. Falling makes
                // shift0 smaller (insertions more often) and multiplies shift1 by 10/9, e.g.
                // 400→444. Rising does the opposite, e.g. 400→360. Both are floored at 120.
                if (dislocation < md)
                {
                    shift0--;
                    shift1 = (shift1 * 10) / 9;

                }
                else
                    if (dislocation > md)
                    {
                        shift0++;
                        shift1 = (shift1 * 9) / 10;

                    }
                md = dislocation;
                if (shift0 < 120) shift0 = 120;
                if (shift1 < 120) shift1 = 120;

                flInsertPacketSound = false;
                // A sample is inserted only when i is a multiple of shift0 and dislocation has
                // fallen to -100 or below. Then the incoming byte is dropped, the previous one is
                // used again and the caller is told through flInsertPacketSound.
                if ((i % shift0 != 0) || (dislocation > -100))
                {
                    r = dot; //сигнал в текущий момент времени
               
                   prevdot = dot;

                   
                }
                else
                {
                    r = prevdot;

                    flInsertPacketSound = true;
                }

                k2 = k;
                // r1 follows the input with weight 5/6 on the old value, and subtracting it
                // removes the DC level: a constant input of 128 settles to r = 0.
                r1 = (r1 * 5 + r) / 6;
                r -= r1;


                // Past this sample count the method returns 0 at once and no further decoding or
                // output occurs.
                if (i >= 1672524) return iAnswer = 0;

                // energy limitation

                current_energy = (current_energy * 99 + Math.Abs(energy)) / 100;
                // Clamping before the update keeps the divisor at least 5/6, so the division below
                // never divides by zero.
                if (energy < 1) energy = 1;
                energy = (energy * 5 + Math.Abs(r)) / 6;

                // Scales the sample so its running average magnitude maps to 30. For example r
                // equal to energy becomes 30, and three times energy (90) is clipped to 80.
                r = (30 * r) / energy;
                if (r > 80) r = 80;
                if (r < -80) r = -80;

                

                buffer2[i % 6400] = (short)r; //в этом массиве работа с буферизацией звука

                // Analysis runs every PHASE_SHIFT samples; the inner block runs only at multiples
                // of 80, the frame boundary where takt restarts at 0.
                if (i % PHASE_SHIFT == 0)
                {
                    if (i % 80 == 0) //кратно 80
                    {

                        //analyse slovo
                        takt = 0;

                        // Once the latest word and every history flag show passing checksums,
                        // analysis starts for good and bin 7 is dropped from the filter.
                        if ((no_nul1 == 0) && (no_nul2 == 0) && (no_nul3 == 0) && (no_nul4 == 0) &&
                            (nul == 0) && (no_nul31 == 0) && (no_nul21 == 0) && (no_nul11 == 0) && (start_analyse == 1))
                        {
                            start_analyse = 0;
                            filter[7] = 0;
                            filter[1] = 0;
                        }

                        // While the stream has been flagged old_format before analysis started,
                        // every frame boundary returns -1 without producing output.
                        if (((old_format == 1) && (start_analyse == 1)))
                        {
                            iAnswer = -1;

                            return iAnswer;
                        }
                        // stop is set by fft_ff when a word closes and is consumed here exactly
                        // once, at the next frame boundary.
                        if (stop == 1)
                        {
                            stop = 0;
                            j = 0;
                            if (stopflag == 1) high_hz_flag++;


                            // For marker 17 words each channel digit sets an amplitude: 1→1, 2→3,
                            // 4→-1, 5→-3, 8→5, 6→10, 9→-5, 7→-10. Other digits leave the row as it
                            // was. During warm-up (x < 50) all digits are treated as 0.
                            if (stopflag == 0)
                            {
                                for (channel = 0; channel < 8; channel++) //запись полученных слов
                                {
                                    if (x < 50) { pack[channel] = 0; }

                                    if (pack[channel] == 1)
                                    {
                                        output_signal[x, channel] = 1;
                                    }
                                    else if (pack[channel] == 2)
                                    {
                                        output_signal[x, channel] = 3;
                                    }
                                    else if (pack[channel] == 4)
                                    {
                                        output_signal[x, channel] = -1;
                                    }
                                    else if (pack[channel] == 5)
                                    {
                                        output_signal[x, channel] = -3;
                                    }
                                    else if (pack[channel] == 8)
                                    {
                                        output_signal[x, channel] = 5;
                                    }
                                    else if (pack[channel] == 6)
                                    {
                                        output_signal[x, channel] = 10;
                                    }
                                    else if (pack[channel] == 9)
                                    {
                                        output_signal[x, channel] = -5;
                                    }
                                    else if (pack[channel] == 7)
                                    {
                                        output_signal[x, channel] = -10;
                                    }
                                } //next channel
                            } //end if
                            else
                            {
                                // For marker 20 words the amplitudes are larger steps (1, 7, 25,
                                // 79 and their negatives) and are added to row x, so several words
                                // sum into one row before it is emitted. Any recognized digit
                                // clears low_hz_flag.
                                for (channel = 0; channel < 8; channel++)
                                {
                                    if (x < 50) { pack[channel] = 0; }

                                    if (pack[channel] == 1) { output_signal[x, channel] += 1; low_hz_flag = 0; }
                                    else if (pack[channel] == 2) { output_signal[x, channel] += 7; low_hz_flag = 0; }
                                    else if (pack[channel] == 4) { output_signal[x, channel] += -1; low_hz_flag = 0; }
                                    else if (pack[channel] == 5) { output_signal[x, channel] += -7; low_hz_flag = 0; }
                                    else if (pack[channel] == 8) { output_signal[x, channel] += 25; low_hz_flag = 0; }
                                    else if (pack[channel] == 6) { output_signal[x, channel] += 79; low_hz_flag = 0; }
                                    else if (pack[channel] == 9) { output_signal[x, channel] += -25; low_hz_flag = 0; }
                                    else if (pack[channel] == 7) { output_signal[x, channel] += -79; low_hz_flag = 0; }
                                    else if ((pack[channel] == 0) || (start_analyse == 0)) { output_signal[x, channel] = 0; }
                                }
                            }

                            // Marker 20 words emit a row only when high_hz_flag reaches guant_200.
                            // With guant_200 = 3, high_hz_flag counts 1, 2, 3 and is reset at the
                            // end of the frame, so every third such word emits.
                            if ((stopflag == 0) || (high_hz_flag >= guant_200))
                            {
                                // For marker 17 words the loop runs twice. low_hz_flag goes 0→1,
                                // so the next row is zeroed and the loop repeats; then it goes
                                // 1→2, is reset to 0 and the loop ends. So each such word produces
                                // two rows.
                                do
                                {
                                    if (stopflag == 0) low_hz_flag++;

                                    for (channel = 0; channel < 8; channel++)
                                    {
                                        if (x < 13) output_signal[x, channel] = 0;

                                        // Stores the raw value before filtering, so the filter
                                        // below always works on unfiltered history.
                                        correct[channel, x % 10] = output_signal[x, channel];

                                        if (x > 10)
                                        {
                                            // Ten-tap filter over the last ten raw values with
                                            // coefficients 2,-6,6,-8,-11,11,-8,6,-6,2, negated and
                                            // divided by 12.5. A constant input v gives
                                            // -(-12v)/12.5 = 0.96v. The x > 10 guard keeps every
                                            // (x - k) index non-negative.
                                            if (full_band == 1) output_signal[x, channel] =
                                                -((correct[channel, x % 10] * 2 -
                                                correct[channel, (x - 1) % 10] * 6 +
                                                correct[channel, (x - 2) % 10] * 6 -
                                                correct[channel, (x - 3) % 10] * 8 -
                                                correct[channel, (x - 4) % 10] * 11 +
                                                correct[channel, (x - 5) % 10] * 11 -
                                                correct[channel, (x - 6) % 10] * 8 +
                                                correct[channel, (x - 7) % 10] * 6 -
                                                correct[channel, (x - 8) % 10] * 6 +
                                                correct[channel, (x - 9) % 10] * 2) / 12.5);

                                        }
                                        // flag is a running mean of squared output values across
                                        // all channels (weight 11/12), so Math.Sqrt(flag) below is
                                        // an RMS level.
                                        flag = (flag * 11 + output_signal[x, channel] * output_signal[x, channel]) / 12;




                                        // Integrates each row onto the previous one, so the digits
                                        // act as steps of a running level; row 4 is reset to zero
                                        // as the starting point.
                                        if (x > 3) output_signal[x, channel] = output_signal[x, channel] + output_signal[x - 1, channel] * 1;
                                        if (x == 4) output_signal[x, channel] = 0;

                                        // Pulls every integrated value 0.07 toward zero per row,
                                        // so the level drifts back when no steps arrive.
                                        if (output_signal[x, channel] > 0) output_signal[x, channel] -= 0.07;
                                        else output_signal[x, channel] += 0.07;

                                        // At low RMS, row x-2 is replaced by a weighted mean of
                                        // rows x-1, x-2 and x-3, with weight w = 5 - rms/3 on x-3.
                                        // At rms 0 this is (a + b + 5c)/7; at rms 6 it is (a + b +
                                        // 3c)/5.
                                        if (Math.Sqrt(flag) < 7)
                                        {
                                            r = (output_signal[x - 2, channel] + output_signal[x - 3, channel] * (5 - Math.Sqrt(flag) / 3) + output_signal[x - 1, channel]) / (2 + (5 - Math.Sqrt(flag) / 3));
                                            output_signal[x - 2, channel] = r;
                                        }
                                    }

                                    // Row x-3 is emitted because rows up to x-2 may still be
                                    // rewritten by the smoothing above.
                                    if (x > 4)
                                    {

                                        // Together with the prtemp assignment below, this
                                        // reordering gives prtemp[pLoad, k] = output_signal[x-3,
                                        // 7-k], so the emitted channels come out in reverse order,
                                        // each truncated to short.
                                        nTempData[0] = (short)output_signal[x - 3, 2];
                                        nTempData[1] = (short)output_signal[x - 3, 0];
                                        nTempData[2] = (short)output_signal[x - 3, 7];
                                        nTempData[3] = (short)output_signal[x - 3, 3];
                                        nTempData[4] = (short)output_signal[x - 3, 5];
                                        nTempData[5] = (short)output_signal[x - 3, 1];
                                        nTempData[6] = (short)output_signal[x - 3, 6];
                                        nTempData[7] = (short)output_signal[x - 3, 4];



                                        prtemp[pLoad, 0] = nTempData[2];
                                        prtemp[pLoad, 1] = nTempData[6];
                                        prtemp[pLoad, 2] = nTempData[4];
                                        prtemp[pLoad, 3] = nTempData[7];
                                        prtemp[pLoad, 4] = nTempData[3];
                                        prtemp[pLoad, 5] = nTempData[0];
                                        prtemp[pLoad, 6] = nTempData[5];
                                        prtemp[pLoad, 7] = nTempData[1];
                                        pLoad++;
                                        byte[] resByteBufTemp = ConvertShortToByte();


                                        // Copies 33 bytes, the count byte plus two 16-byte packets
                                        // (1 + 2 * 16), which matches the two rows a marker 17
                                        // word produces. resBuf1 must hold at least 33 bytes.
                                        for (int m = 0; m < 33; m++)
                                        {
                                            resBuf1[m] = resByteBufTemp[m];

                                        }
                                        iAnswer = 1; //кол-во пакетов 1-индикатор создания очеридного пакета

                                    }
                                    ev = 0;
                                    // The sum of adjacent channel differences reduces to
                                    // output_signal[x-3,7] - output_signal[x-3,0].
                                    for (j = 0; j < 8; j++) if (j > 0) ev += output_signal[x - 3, j] - output_signal[x - 3, j - 1];

                                    // Before analysis starts x stays fixed, so every word rewrites
                                    // the same row.
                                    if (start_analyse == 0) x++;
                                    if (low_hz_flag > 1) low_hz_flag = 0;
                                    if (low_hz_flag == 1)
                                    {
                                        for (channel = 0; channel < 8; channel++)
                                        {
                                            if (x < 6000) output_signal[x, channel] = 0;
                                        }
                                    }
                                } while (low_hz_flag == 1); //end do


                                // The output rows are exhausted once x passes 6000, and the method
                                // reports -2 from then on.
                                if (x > 6000)
                                {
                                    iAnswer = -2;
                                    return iAnswer;

                                }
                            }

                        }

                        if (high_hz_flag > guant_200 - 1) high_hz_flag = 0;
                        bakstop = stopflag;
                    }



                    // Needs at least 1300 samples so the window, read 1300 samples behind the
                    // newest one, has data. For example i = 2000 with dislocation 0 reads
                    // buffer2[700..779].
                    if (i > 1300)
                    {
                        for (j = 0; j < 80; j++)
                        {
                            data[j] = 2 * buffer2[(j + i + (int)dislocation - 1300) % 6400];
                        }
                        fft_ff(data);
                    }

                    takt++;
                }

            }
            catch { }

            
            return iAnswer;
        }

        /// <summary>
        /// Инициализация параметров преобразования Фурье
        /// </summary>
        private void init_fft()
        {
            bak_e = 0;
            bak2_e = 0;
            bak3_e = 0;
            bak4_e = 0;
            bak5_e = 0;
            d1 = 0;
            e2 = 0;
            step = 0;
            for (int j = 0; j < 100; j++)
            {
                buffer_e3[j] = 0;
                buffer_e2[j] = 0;
                buffer_ee[j] = 0;
                buffer_e[j] = 0;
                for (int y = 0; y < 8; y++) sm[j, y] = 0;

            }
            calc_impuls = 0;
            ee = 0;
            step2 = 0;
            q2t = 0;
            q1t = 0;

            nCountSavedSlovo = 0;
            nCountAllSlovo = 0;
            nCountAddSlovo = 0;

            double n = 200;
            double p;
            int s;
            int t = -1;
            double w;

            // Only wind[3] and wind[4] receive weights; the others stay 0 from DecoderInit.
            for (s = 3; s < 5; s++)
            {

                w = s;
                wind[s] = Math.Sin(Math.PI * (s + 1) / 9) * Math.Sin(Math.PI * (s + 1) / 9);
            }
            // Bins 7, 12, 17, 22, 27 and 32 are evaluated half a bin higher. This gives every
            // enabled bin a whole number of cycles in 80 samples, e.g. bin 17 → 17.5 * 80 / 200 =
            // 7 cycles and bin 15 → 6.
            for (int u = 0; u < 100; u++)
            {
                p = 0;
                if (u == 17) p += 0.5;
                if (u == 7) p = 0.5;
                if (u == 12) p += 0.5;
                if (u == 27) p += 0.5;
                if (u == 32) p = 0.5;
                if (u == 22) p += 0.5;

                t++;

                for (s = 0; s < 80; s++)
                {
                    w = s;

                    // The window is sqrt(1.02 - cos(πw/40)): about 0.14 at both ends of the 80
                    // samples and about 1.42 in the middle. It multiplies a sine (and, below, a
                    // cosine) of amplitude 30 at (u + p)/200 cycles per sample.
                    wind_sinus[t, s] = Math.Sqrt(Math.Sin(-(Math.PI / 2) + ((Math.PI / 40)) * w) + 1.02) *
                                       (Math.Sin((2 * Math.PI / n) * w * (u + p)) * 30);
                    wind_cosinus[t, s] = Math.Sqrt(Math.Sin(-(Math.PI / 2) + ((Math.PI / 40)) * w) + 1.02) *
                                         (Math.Sin(Math.PI / 2 + (2 * Math.PI / n) * w * (u + p)) * 30);


                }

            }
        }

        /// <summary>
        /// Computes each enabled bin directly by correlation rather than by a fast transform. It
        /// then picks the strongest and second-strongest bins, adjusts timing, and at takt 3
        /// records a symbol and may close a word.
        /// </summary>
        private void fft_ff(double[] data1)
        {
            int n, u, w = 0;

            double[] spectr = new double[100];

            double pre, emm, max;



            max = 0; u = 0;


            // Shifts each enabled bin's history down one column before the new magnitude is
            // written into column 7.
            while (u < 100)
            {
                for (int m = 1; m < 8; m++)
                {
                    if (filter[u] != 0)
                    {
                        sm[u, m - 1] = sm[u, m];
                    }
                }

                u++;
            }




            for (u = 0; u < 100; u++)
            {
                if (filter[u] != 0)
                {
                    pre = 0; emm = 0;

                    for (n = 0; n < 80; n++)
                    {
                        pre += data1[n] * wind_sinus[u, n];
                        emm += data1[n] * wind_cosinus[u, n];
                    }


                    // Magnitude from the sine and cosine sums through constDataTCGn.hypot, scaled
                    // by the bin's filter weight.
                    spectr[u] = constDataTCGn.hypot(pre, emm) * filter[u] / 10;
                    sm[u, 7] = spectr[u];
                }
            }


            max = 0;
            max = 0;



            // Each bin's smoothed value uses history columns 3 and 4, the spectra computed four
            // and three calls ago (40 and 30 samples back).
            for (u = 1; u < 100; u++)
            {
                if (filter[u] > 0)
                {
                    spectr[u] = 0;
                    for (int m = 3; m < 5; m++) spectr[u] += sm[u, m] * wind[m];
                }
            }



            max = 0;
            // w is the strongest enabled bin and e2 the strongest other one. Ties keep the lower
            // bin because the comparison is strict.
            for (u = 1; u < 100; u++)
                if ((filter[u] > 0) && (max < spectr[u]))
                {
                    w = u;
                    max = spectr[u];

                }
            d1 = 0;
            for (u = 1; u < 100; u++)
                if ((filter[u] > 0) && (u != w) && (d1 < spectr[u]))
                {
                    e2 = u;
                    d1 = spectr[u];

                }

            // ee is the ratio second/max in 0..1: near 0 means one clear winner. If every bin is
            // zero, ee keeps its previous value.
            if (max > 0) ee = d1 / max;
            step2 = 1;

            // A new winner should appear at the frame boundary. A change early in the frame (takt
            // < 3) moves the read window one sample later; a change late in it (takt > 5) moves it
            // one sample earlier.
            if (w != bak_e)
            {
                if (takt < 3)
                {
                    dislocation += step2;
                }
                if (takt > 5)
                {
                    dislocation -= step2;
                }
            }
            bak_e = w;
            // Only the mid-frame call (takt 3) records a symbol, so there is one symbol per 80
            // samples.
            if (takt == 3)
            {
                buffer_e[step] = w;
                buffer_e2[step] = e2;
                buffer_ee[step] = ee;
                quality += ee;
                q1 = q1 + 1;
                // Every 100 symbols the summed ratios become a 0..100 score: (100 - sum - 50) * 5,
                // clipped. A sum of 45 gives 25, a sum of 20 gives 100, and any sum of 50 or more
                // gives 0.
                if (q1 % 100 == 0)
                {
                    quality = 100 - quality; quality -= 50;
                    if (quality < 0) quality = 0;
                    quality *= 5;
                    if (quality > 100) quality = 100;
                    current_quality = quality;
                    quality = 0;
                }

                power_e[w] += Math.Sqrt(max);
                qw[w] += 1;



                // Four recorded 17s followed by a 7 mark the stream as old_format, which
                // PushToDecoder reports as -1 before analysis starts.
                if ((bak2_e == 17) && (bak5_e == 17) && (bak3_e == 17) && (bak4_e == 17) && (w == 7))
                    old_format = 1;

                calc_impuls++;

                // A word closes on a marker (17 or 20) after more than 11 symbols, provided the
                // previous symbol was not a marker. Once more than 50 words have closed at exactly
                // 12 symbols, a word is also cut at 12 symbols without a marker.
                if ((flag_stop_FAPCH > 50 && calc_impuls == 12) || ((w == 17) || (w == 20)) && (calc_impuls > nLengthSlovo))
                {
                    if ((flag_stop_FAPCH > 50 && calc_impuls == 12) || (bak2_e != 17) && (bak2_e != 20))
                    {
                        if (calc_impuls == 12 && flag_stop_FAPCH < 51) flag_stop_FAPCH++;
                        if ((nul == 1) && (no_nul4 == 1) && (no_nul3 == 1)) { flag_stop_FAPCH--; }

                        prev_imp = calc_impuls;
                        calc_impuls = 0;

                        // A cut without a marker leaves stopflag as it was.
                        if (w == 17) stopflag = 0;
                        if (w == 20) stopflag = 1;


                        // Looks back over 13 symbols: offset 0 is the closing marker and offset 11
                        // the opening one. Markers set speed (17→3, 20→0), and the opening marker
                        // wins because it is processed later. Bins become digits; digit values
                        // never equal bin numbers above 9, so re-mapping overlapping entries
                        // leaves them unchanged.
                        for (int nreverce = 0; nreverce < 13; nreverce++)//для анализа считанного слова
                        {
                            n = (step + 100 - nreverce) % 100;
                            if ((nreverce == 0) || (nreverce == nLengthSlovo))
                            {
                                if (buffer_e[n] == 17)
                                {
                                    speed = buffer_e[n] = 3;

                                }
                                else
                                    if (buffer_e[n] == 20)
                                        speed = buffer_e[n] = 0; 

                            }

                            if (buffer_e[n] == 22)//Если такой код записан
                            {
                                buffer_e[n] = 4;
                            }
                            else
                                if (buffer_e[n] == 15)
                                {
                                    buffer_e[n] = 1;
                                }
                                else
                                    if (buffer_e[n] == 30)
                                    {
                                        buffer_e[n] = 2;
                                    }
                                    else
                                        if (buffer_e[n] == 25)
                                        {
                                            buffer_e[n] = 5;
                                        }
                                        else
                                            if (buffer_e[n] == 32)
                                            {
                                                buffer_e[n] = 9;
                                            }
                                            else
                                                if (buffer_e[n] == 12)
                                                {
                                                    buffer_e[n] = 7;
                                                }
                                                else
                                                    if (buffer_e[n] == 35)
                                                    {
                                                        buffer_e[n] = 8;
                                                    }
                                                    else
                                                        if (buffer_e[n] == 27)
                                                        {
                                                            buffer_e[n] = 6;
                                                        }

                            if (buffer_e[n] == 17) buffer_e[n] = 0;
                            if (buffer_e[n] == 20) buffer_e[n] = 0;

                            if (buffer_e[n] == 20) buffer_e[n] = 0;
                            if (buffer_e[n] == 17) buffer_e[n] = 0;

                            buffer_e3[n] = buffer_e[n];
                        }


                        current_error = 0;
                        //Составление пакета-слова  =  пакета данных

                        for (int i = 3; i < nLengthSlovo; i++)
                        {
                            if (buffer_e[(step + 100 - i) % 100] > 9) buffer_e[(step + 100 - i) % 100] = 0;
                            pack[i - 3] = buffer_e[(step + 100 - i) % 100];
                        }
                        pack[8] = buffer_e[(step + 100 - 2) % 100];
                        pack[9] = buffer_e[(step + 100 - 1) % 100];



                        for (int i = 3; i < nLengthSlovo; i++)
                        {
                            if (buffer_e2[(step + 100 - i) % 100] > 9) buffer_e2[(step + 100 - i) % 100] = 0;
                            pack2[i - 3] = buffer_e2[(step + 100 - i) % 100];
                        }
                        pack2[8] = buffer_e2[(step + 100 - 2) % 100];
                        pack2[9] = buffer_e2[(step + 100 - 1) % 100];


                        // Confidence per digit as 100 - 100 * ratio, e.g. ratio 0.3 → 70, so clear
                        // winners score near 100.
                        for (int i = 3; i < nLengthSlovo; i++)
                        {
                            packP[i - 3] = 100 - (int)(100 * buffer_ee[(step + 100 - i) % 100]);
                        }

                        packP[8] = 100 - (int)(100 * buffer_ee[(step + 100 - 2) % 100]);
                        packP[9] = 100 - (int)(100 * buffer_ee[(step + 100 - 1) % 100]);

                        nul = con_summa();
                        xxx = com_slovo();

                        // Words are stored only when the checksum passes and the output has passed
                        // its first 50 rows.
                        if ((nul == 0) && (x > 50))
                        {
                            save_slovo();

                        }//запись слов

                        // On a checksum failure, digits with confidence below 90 are taken from
                        // the best dictionary match. If that match scored under 200, all ten
                        // digits become 0.
                        if (nul == 1)
                        {
                            flChangeSlovo = true;

                            for (int n1 = 0; n1 < 10; n1++)
                            {
                                if (packP[n1] < 90)
                                {
                                    pack[n1] = slovo[(number_slova) * nLengthSlovo + n1];
                                }
                                if (xxx < 200) pack[n1] = 0;
                            }
                        }

                        if (nul != 0) { err++; sum_err += 1; }

                        // Shifts the pass/fail history so the start condition in PushToDecoder
                        // sees the results of the most recent words.
                        no_nul11 = no_nul21;
                        no_nul21 = no_nul31;
                        no_nul31 = no_nul1;

                        no_nul3 = 0;
                        no_nul1 = no_nul2;
                        no_nul2 = no_nul3;
                        no_nul3 = no_nul4;
                        no_nul4 = nul;

                        // Hands the finished word to PushToDecoder, which turns it into output at
                        // the next frame boundary.
                        stop = 1;
                    }
                }

                // step advances and the bak history shifts only at takt 3, once per recorded
                // symbol.
                step++;
                step %= 100;

                bak5_e = bak4_e;
                bak4_e = bak3_e;
                bak3_e = bak2_e;
                bak2_e = w;
            }
        }

        /** Проверка контрольных сумм */
        private int con_summa()
        {
            // Sums the checksum values of the eight data digits. The low 3 bits must equal
            // ks[pack[8]] and bits 3..5 must equal ks[pack[9]]. For example eight 2s sum to 8,
            // giving x1 = 0 and x2 = 1, so pack[8] must be 0, 1 or 3 and pack[9] must be 2. The
            // maximum sum 56 fits in 6 bits.
            var answer = 0;
            try
            {
                int summ = 0;
                for (int n00 = 0; n00 < 8; n00++)
                {
                    summ += ks[pack[n00]];
                }

                int x1 = summ & 7;
                int x2 = summ & 56;
                x2 = x2 >> 3;

                if (x1 != ks[pack[8]] || (x2 != ks[pack[9]]))
                {
                    answer = 1;
                }
                
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                return 0;
            }
            return answer;
        }

        /** Проверка слова со словарём */
        private int com_slovo()
        {
            // Scores each entry with the current speed: +packP for each matching digit, -packP/2
            // for each mismatch. All ten matching at confidence 80 give 800; one mismatch gives 9
            // * 80 - 40 = 680. number_slova keeps the first best entry. If no entry has this
            // speed, -10000 is returned.
            int maxq2 = -10000;
            try
            {


                for (int num_sl = 0; num_sl < nSizeMassiveSlova / nLengthSlovo; num_sl++) //массив под размер слова!!
                {
                    // All-zero entries have speed byte 0, so they take part whenever speed is 0.
                    if (slovo[num_sl * nLengthSlovo + 10] == speed)
                    {
                        q2t = 0;
                        for (int m1 = 0; m1 < 10; m1++)
                        {
                            if (slovo[num_sl * nLengthSlovo + m1] != pack[m1])
                                q2t -= packP[m1] / 2;
                            else q2t += packP[m1];
                        }

                        // This comparison runs only for entries of the same speed.
                        if (q2t > maxq2) { maxq2 = q2t; number_slova = num_sl; }
                    }

                }

            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                return maxq2;
            }
            return maxq2;
        }
        /// <summary>
        /// Adds the current word unless an entry with the same speed and the same ten digits
        /// already exists. The new entry goes at the index equal to the number of non-empty
        /// entries, so filled entries must stay packed from the start of the array.
        /// </summary>
        private void save_slovo()
        {
            int free_mass = 0;
            int num_sl;

            for (num_sl = 0; num_sl < 64000; num_sl++)
            {
                // An entry counts as used if any of its 11 bytes is nonzero.
                for (int b = 0; b < nLengthSlovo; b++) if (slovo[num_sl * nLengthSlovo + b] != 0) { free_mass++; break; }

                if (slovo[num_sl * nLengthSlovo + 10] == speed)
                {
                    q1t = 0;
                    // q1t becomes 1 at the first differing digit; it stays 0 only for an exact
                    // match, which ends the method without saving.
                    for (int m2 = 0; m2 < 10; m2++)
                    {
                        if (slovo[num_sl * nLengthSlovo + m2] != pack[m2])
                        {
                            q1t++;
                            break;
                        }
                    }
                    if (q1t == 0) return;
                }
            }

            num_sl = free_mass;



            // Writes only past the first 50 output rows and only while fewer than 64000 entries
            // are in use.
            if ((x > 50) && (free_mass < 64000))
            {
                for (int m3 = 0; m3 < 10; m3++) slovo[num_sl * nLengthSlovo + m3] = (byte)pack[m3];
                slovo[num_sl * nLengthSlovo + 10] = (byte)speed;

                 nCountSavedSlovo++;
            }
        }

        /// <summary>
        /// Упаковка очередного сегмента в буфер байтов
        /// </summary>
        private byte[] ConvertShortToByte()
        {
            // Each channel value is split into two bytes in machine byte order and placed at 1 +
            // 16 * packet + 2 * channel. For example the second packet's channel 3 goes to bytes
            // 23 and 24.
            for (int nChannel = 0; nChannel < 8; nChannel++)
            {
                byte[] bytes = BitConverter.GetBytes(prtemp[pRead, nChannel]);
                resData[16 * nPocketsInBuf + nChannel * 2 + 1] = bytes[0];
                resData[16 * nPocketsInBuf + nChannel * 2 + 2] = bytes[1];
            }
            nPocketsInBuf++;
            // Byte 0 holds the number of packets placed since PushToDecoder last reset the count.
            // The same resData array is returned each time.
            resData[0] = nPocketsInBuf;
            pRead++;
            return resData;
        }
        #endregion

        #region sound

        /// <summary>
        /// Only indices 0..9 are used: eight data digits and two checksum digits. pack2 holds the
        /// runner-up bins and packP the confidences, in the same layout.
        /// </summary>
        private int[] pack = new int[16];
        private int[] pack2 = new int[16];

        private int[] packP = new int[16];
        int[] ks = new int[10];

        /// <summary>
        /// Static, so every instance shares and adjusts the same insertion intervals.
        /// </summary>
        private static long shift0 = 400;
        private static long shift1 = 400;

        /// <summary>
        /// Sample counter advanced once per PushToDecoder call; it drives the 10-, 80- and
        /// 6400-sample cycles.
        /// </summary>
        private long i;
        private int guant_200;
        private double flag;

        private int no_nul21;
        private int no_nul31;
        private int no_nul11;

        /// <summary>
        /// Position within the 80-sample frame, 0..7, advanced once per fft_ff call and reset at
        /// each frame boundary.
        /// </summary>
        private int takt;

        private int xxx;

        private int number_slova;

        private double md;

        private int k2;
        private int nul;

        private int speed;

        private int prev_imp;

        private int no_nul4;
        private int no_nul3;
        private int no_nul2;
        private int no_nul1;

        /// <summary>
        /// Кол-во сформированных пакетов в буфере
        /// </summary>
        private byte nPocketsInBuf;

        /// <summary>
        /// low_hz_flag drives the two-row loop for marker 17 words. high_hz_flag counts marker 20
        /// words up to guant_200.
        /// </summary>
        private int low_hz_flag;
        private int high_hz_flag;

        private double r;
        private double ev;
        private int bakstop;


        private int channel;

        private int pLoad;
        private int pRead;
        private double quality;
        private int q1;

        /// <summary>
        /// 1 until enough consecutive words pass their checksum; while set, x does not advance and
        /// bin 7 stays enabled.
        /// </summary>
        private int start_analyse;

        private int j;
        private int k;
        /// <summary>
        /// Current output row in output_signal, starting at 4.
        /// </summary>
        private int x;
        private int stop;
        /// <summary>
        /// 0 after a marker 17 word and 1 after a marker 20 word; it selects how PushToDecoder
        /// turns digits into amplitudes.
        /// </summary>
        private int stopflag;
        private int old_format;
        /// <summary>
        /// Counts words that closed at exactly 12 symbols, up to 51. It is decreased when the last
        /// word and two earlier history flags show checksum failures.
        /// </summary>
        private int flag_stop_FAPCH;
        #endregion
    }
}
