/*
 * Reads a multichannel recording frame by frame, filters each channel and finds heartbeats in a
 * combined energy trace. It stores beat positions, RR intervals in milliseconds and beat widths in
 * the patient data. InitRhythmogram drives a pass: it resets detector state through
 * InitPreprocessing, then hands each decoded frame to PushDataForCalcRR. That method calls
 * Preprocessing, which produces the next baseline-corrected value and tests window outputs from
 * earlier calls, and then slides the new value through the window. All detector state lives in
 * fields, so it must be reset before every pass.
 */
using System;
using PatientData;
using System.IO;
using Filter;
using DataConvert;
using System.Diagnostics;
using System.Windows.Forms;
using Spline3;


namespace ECG
{
    class Rhythmogram
    {
        PatientData.PatientData patData;
        /// <summary>
        /// Holds the filtered values of the current frame, one per channel; only the first 12 are
        /// passed to the detector.
        /// </summary>
        double[] bfPar = new double[14]; //входной буфер

        /// <summary>
        /// Sets the seconds covered by dbf and dbt; InitPreprocessing derives their length from it.
        /// </summary>
        int SizeFragmetInSecond = 600; //длина фрагмента, в сек. для вычисления RR-комплексов 
        /// <summary>
        /// Per-channel history of 8 slots: odd slots hold the last four raw samples and even slots
        /// hold midpoints between consecutive raw samples, shifted once per Preprocessing call.
        /// </summary>
        unsafe double[,] intern_ECG_mem= new double[12, 8];         //память
        /// <summary>
        /// Holds the previous raw sample of each channel, used to form the midpoint slot.
        /// </summary>
        double[] tmp  = new double[12];
        /// <summary>
        /// A slowly following copy of each filtered channel; the difference from it is the
        /// derivative summed into the energy.
        /// </summary>
        double[] b3 = new double[12];

        /// <summary>
        /// количество входных каналов
        /// </summary>
        const int MaxChan = 12;
        /// <summary>
        /// Samples since the last recorded beat, and samples the trace has spent above the width
        /// threshold.
        /// </summary>
        unsafe int IntervRRpoints, widthRRpoints;
        /// <summary>
        /// Максимальное колчичество точек в файле
        /// </summary>
        public int MaxPoint;
        /// <summary>
        /// A slow running baseline subtracted from the channel energy norm.
        /// </summary>
        unsafe double FromKIHfilter;
        /// <summary>
        /// CurrHemming is the newest window output; CurrHemming_0, _1 and _2 hold it and the two
        /// before it, and _1 is the one tested for a peak.
        /// </summary>
        unsafe double CurrHemming_0, CurrHemming, CurrHemming_1, CurrHemming_2;
        unsafe double SQRT_from_EvklidLine_Sum;
        unsafe double EvklidLine_Sum;
        /// <summary>
        /// Baseline-corrected norm handed from Preprocessing to the window history p_a.
        /// </summary>
        unsafe double moment;
        /// <summary>
        /// Имя файла с сигналом LEAD2
        /// </summary>
        public string sNameFile;
        /// <summary>
        /// Samples processed since InitPreprocessing; beat positions are this index minus offset.
        /// </summary>
        unsafe int nCurrentPoint;
        unsafe long calc_complex;
        /// <summary>
        /// Set when a beat is recorded and cleared once its width is stored.
        /// </summary>
        unsafe bool flRRset;
        //************************************
        //********** начало  процедуры оконного интегрирования
        double energy = 80;
        /// <summary>
        /// Window length in samples; InitPreprocessing sets 30 at 200 samples per second, otherwise
        /// 60.
        /// </summary>
        int size=60;
        /// <summary>
        /// Only the first size+1 entries are filled.
        /// </summary>
        unsafe double[] wind = new double[140];
        /// <summary>
        /// offset
        /// </summary>
        public int offset = 19;

        int nd ;  /* two-byte interpretation */
        double dParf;
        /// <summary>
        /// Per-channel work buffer: it holds the raw sample on entry to Preprocessing and the
        /// filtered value afterwards.
        /// </summary>
        double[] bak2 = new double[16];/* already much is not necessary */
      
        /// <summary>
        /// Holds the last size baseline-corrected values, oldest first.
        /// </summary>
        double[] p_a = new double[100];  /* data for analis */
        /// <summary>
        /// Multiplier that turns energy into the detection threshold; it is above 1 in every
        /// branch, so the width threshold energy is lower.
        /// </summary>
        double K1=1.61;
        /// <summary>
        /// передать данные в текстовый файл после классфикации - фрагмет ритмограммы
        /// </summary>
        public double[] dbf;
        /// <summary>
        /// передать данные в текстовый файл после классфикации - фрагмет сигнала энергий
        /// </summary>
        public double[] dbt;
        /// <summary>
        /// The argument must be a PatientData instance, otherwise the cast throws.
        /// </summary>
        public Rhythmogram(object patdata)
        {
            patData = (PatientData.PatientData)patdata;
        }
        /// <summary>
        /// Requires sNameFile to be set. Each frame is nBytesInPocket+1 bytes, and channel n is the
        /// 16-bit value starting at byte 2n+1.
        /// </summary>
        unsafe public void InitRhythmogram(int levelRR)
        {
            
            FileStream filestr = null;
            byte[] bf = new byte[patData.nBytesInPocket + 1];
            patData.nNumberRRComplex = 0;
            Filterd fil = new Filterd();
            Progress pg = new Progress();
            pg.Show();
            pg.colorText = System.Drawing.Color.Red;
            pg.TextLabel = "Подсчет RR-комплексов";
            //********** начало  процедуры оконного интегрирования
            fil.initHigh((double)RasparadayECGFOR.Fd_4000 * 4 * 1.2039 * 0.4, (double)RasparadayECGFOR.Fd_2000 * 1.1475, 2048);
            fil.initHigh((double)RasparadayECGFOR.Fd_4000 * 4 * 1.2039 * 0.8, (double)RasparadayECGFOR.Fd_4000 * 1.6 * 2 * 0.9992, 4096);
            uint fl = SettingApp.set.Filters;
            fl = (fl & (0xffffffff ^ (uint)(0x100 | 0x80)));
            fil.SetFilterOnOff(0 | 0x40 | 0x40 << 1 | 0x40 << 2 | 0x40 << 3 | 0x40 << 4 | 0x40 << 5 | 0x40 << 6 | 0x40 << 7, (0 | 0x100) >> 8, false);
            fil.ReInitFilters();
            try
            {
                filestr = File.OpenRead(sNameFile);
                // One progress step per frame, so the maximum is the frame count.
                pg.progressBar1.Maximum = patData.nBytesInData / (patData.nBytesInPocket + 1);
                int lnCurrent = 0;
                // Truncated to whole seconds: 2,400,000 data bytes in 25-byte frames at 200
                // samples per second give 96,000 frames and 480 s.
                patData.RecordDuration = patData.nBytesInData / (patData.nBytesInPocket+1) / patData.nPointInSecond;
                patData.PositionRRcomlexes.Clear();
                patData.WidthRRcomlexes.Clear();
                patData.IntervalRRcomlexes.Clear();
                MaxPoint = 0;
                // Must run before the first frame, because it clears detector state, picks window
                // parameters and allocates dbf and dbt.
                InitPreprocessing(levelRR);
                try
                {
                    // Samples start after a 516-byte header.
                    filestr.Seek(516 + (long)lnCurrent, SeekOrigin.Begin);
                    int k = filestr.Read(bf, 0, patData.nBytesInPocket + 1);
                    while (lnCurrent < patData.nBytesInData)
                    {
                        // A short read ends the loop, so a trailing partial frame is ignored.
                        if (k < patData.nBytesInPocket + 1)
                            break;
                        for (int nChan = 0; nChan < patData.m_iNumChannels; nChan++)
                        {
                            nd = BitConverter.ToInt16(bf, nChan * 2 + 1);
                            dParf = (double)nd;
                            fil.PushToConteinerFilters(nChan, ref dParf);
                            bfPar[nChan] = dParf;
                        }
                        //++++++++поиск
                        MaxPoint++;
                        PushDataForCalcRR(bfPar);
                        //================= получение кадра
                        lnCurrent += (int)patData.nBytesInPocket + 1;
                        // Progress moves by 10 every 10 frames and is held at Maximum-1, so Value
                        // never exceeds Maximum.
                        if (MaxPoint % 10 == 0)
                        {
                            if (pg.progressBar1.Value + 10 >= pg.progressBar1.Maximum)
                            {
                                pg.progressBar1.Value = pg.progressBar1.Maximum - 1;
                            }
                            else
                            {
                                pg.progressBar1.Value += 10;
                            }
                            pg.progressBar1.Update();
                        }
                        k = filestr.Read(bf, 0, patData.nBytesInPocket + 1);
                    }
                    // The last entry of each list is dropped, but a list with a single entry keeps
                    // it.
                    if (patData.PositionRRcomlexes.Count > 1)
                        patData.PositionRRcomlexes.RemoveAt(patData.PositionRRcomlexes.Count - 1);
                    if (patData.IntervalRRcomlexes.Count > 1)
                        patData.IntervalRRcomlexes.RemoveAt(patData.IntervalRRcomlexes.Count - 1);
                    if (patData.WidthRRcomlexes.Count > 1)
                        patData.WidthRRcomlexes.RemoveAt(patData.WidthRRcomlexes.Count - 1);
                    // The beat count is taken after the trim.
                    patData.nNumberRRComplex=patData.PositionRRcomlexes.Count;
                }
                catch (Exception ex)
                {
                    DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
            finally
            {
                if (filestr != null)
                    filestr.Close();
            }
            pg.Close();
       } 
       /// <summary>
       /// Returns the window output currently tested for a peak.
       /// </summary>
       public double dCurrentHemming
        {
            get { return CurrHemming_1; }
        }
        /// <summary>
        /// Returns the present detection threshold.
        /// </summary>
        public double dCurrentEnergy
        {
            get { return energy*K1; }
        }
        unsafe public void InitPreprocessing(int levelRR)
        {
            try
            {
                int p;
                for (p = 0; p < MaxChan; p++)
                    b3[p] = tmp[p] = 0f;
                for (int i = 0; i < MaxChan; i++)
                    for (int j = 0; j < 8; j++)
                        intern_ECG_mem[i, j] = 0;
                IntervRRpoints = widthRRpoints = 0;
                CurrHemming_0 = CurrHemming_1 = FromKIHfilter = CurrHemming_2 = 0.0;
                nCurrentPoint = 0;
                SQRT_from_EvklidLine_Sum = 0.0;
                calc_complex = 0;
                moment = 0.0;
                EvklidLine_Sum = 0.0;
                flRRset = false;
                // At 200 samples per second the window is 30 samples and positions move back 18
                // samples; other rates use 60 and 35.
                if (patData.nPointInSecond == 200)
                {
                    K1 = 1.21;

                    size = 30;
                    offset = 18;
                    // Unless levelRR is 0, energy keeps whatever the field held: the initial 80 or
                    // the decayed value from a previous pass.
                    if (levelRR == 0)
                        energy = 20f;
                }
                else
                {
                    K1 = 1.81;
                    size = 60;
                    energy = 60;
                    offset = 35;
                }
                for (p = 0; p < size; p++)
                    p_a[p] = 0;

                // Computes w(p) = -cos(2πp/size)·sin²(πp/size), which is zero at both ends, 1 at
                // the centre and negative near the edges; with size 30, p=5 gives -0.5·0.25 =
                // -0.125.
                for (p = 0; p < size + 1; p++)
                {
                    wind[p] = (-Math.Cos(2.0 * Math.PI * p / size) * Math.Sin(Math.PI * p / size) * Math.Sin(Math.PI * p / size));
                }
                // Length is frame bytes × samples per second × 600; 25-byte frames at 200 Hz give
                // 3,000,000 entries.
                dbf = new double[(patData.nBytesInPocket + 1) * patData.nPointInSecond*SizeFragmetInSecond];
                dbt = new double[(patData.nBytesInPocket + 1) * patData.nPointInSecond * SizeFragmetInSecond];
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }

        /// <summary>
        /// data must hold at least 12 values. The CurrHemming computed here is first seen by
        /// Preprocessing on the next call.
        /// </summary>
        unsafe public int PushDataForCalcRR(double[] data)
        {
            int nLenRR = 0;
            try
            {
                for (int i = 0; i < 12; i++)
                    bak2[i] = data[i];

                nLenRR=Preprocessing();
                // Shift left so p_a stays oldest first.
                for (int i = 0; i < size - 1; i++)
                {
                    p_a[i] = p_a[i + 1];
                }
                p_a[size - 1] = moment;
                moment = 0.0f;
                double sm = 0.0;
                
                for (int i = 0; i < size; i++)
                    sm += p_a[i] * wind[i];
                sm /= 10;
                CurrHemming = sm;
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
            return nLenRR;

        }
        /// <summary>
        /// Returns the RR interval in ms when this sample records a beat after the first one, else
        /// 0.
        /// </summary>
        unsafe int Preprocessing()
        {
            int nLenRR = 0;
            double sums = 0;
            int i;
            try
            {
                EvklidLine_Sum = 0.0;
                for (i = 0; i < MaxChan; i++)
                {
                    // Only channels 0, 1 and 6 to 11 enter the energy.
                    if (i >= 0 && i<2 || (i >5 && i<MaxChan))
                    {
                        intern_ECG_mem[i, 1] = intern_ECG_mem[i, 3];	/* shift samples back by one time step */
                        intern_ECG_mem[i, 0] = intern_ECG_mem[i, 2];
                        intern_ECG_mem[i, 3] = intern_ECG_mem[i, 5];
                        intern_ECG_mem[i, 2] = intern_ECG_mem[i, 4];
                        intern_ECG_mem[i, 5] = intern_ECG_mem[i, 7];
                        intern_ECG_mem[i, 4] = intern_ECG_mem[i, 6];
                        intern_ECG_mem[i, 7] = bak2[i];
                        intern_ECG_mem[i, 6] = (double)((bak2[i] + tmp[i]) / 2.0f);
                        tmp[i] = bak2[i];
                        // The weights -1, 3, 4, 4, 3, -1 sum to 12, so a constant input passes
                        // unchanged.
                        bak2[i] = (double)((-intern_ECG_mem[i, 0] + 3.0f * intern_ECG_mem[i, 2] + 4.0f * intern_ECG_mem[i, 3] + 4.0f * intern_ECG_mem[i, 4] + 3.0 * intern_ECG_mem[i, 5] - intern_ECG_mem[i, 7]) / 12.0f);/* this is the actual filter */
                        sums = (double)(bak2[i] - b3[i]);/* differntiate */
                        b3[i] = (double)(b3[i] + sums / 3);/* smooth differentiation */
                        // Squared derivatives of the eight channels are summed; the square root
                        // below gives their Euclidean norm.
                        EvklidLine_Sum += sums * sums;
                    }
                }
                // A zero sum leaves the previous baseline-corrected value in place rather than
                // setting it to 0.
                if (EvklidLine_Sum > 0.0)
                {
                    SQRT_from_EvklidLine_Sum = Math.Sqrt((double)EvklidLine_Sum);
                }
                CurrHemming_0 = CurrHemming;
                // Index 0 of dbf and dbt is never written, because nCurrentPoint must exceed
                // offset.
                if (nCurrentPoint > offset && nCurrentPoint < dbf.Length && nCurrentPoint < dbt.Length)
                {
                    dbf[nCurrentPoint - offset] = (double)CurrHemming_1;
                    dbt[nCurrentPoint - offset] = (double)energy * K1;
                }
                // A beat candidate is a strict local maximum of the middle window output above
                // energy·K1.
                if (CurrHemming_1 > CurrHemming_0 && CurrHemming_1 > CurrHemming_2 && CurrHemming_1 > energy * K1)
                {
                    // The threshold follows the peak: energy 60 and a peak of 150 give (300 +
                    // 87.72)/6 ≈ 64.62.
                    energy = (energy * 5 + CurrHemming_1 / 1.71) / 6.0;
                    // Peaks within a fifth of a second of the last beat (40 samples at 200 Hz) are
                    // not recorded, though they still raise energy.
                    if (IntervRRpoints > patData.nPointInSecond/5)
                    {
                        patData.PositionRRcomlexes.Add(nCurrentPoint - offset);
                        flRRset = true;
                        if (calc_complex > 0)
                        {
                            // Integer milliseconds: 160 samples at 200 Hz give 800. The first beat
                            // adds no interval, so this list is one shorter than the positions.
                            nLenRR = IntervRRpoints*1000/patData.nPointInSecond;
                            patData.IntervalRRcomlexes.Add(nLenRR);
                        }
                        calc_complex++;
                        IntervRRpoints = 0;
                    }
                    else
                    {
                        if (calc_complex > 0)
                            nLenRR = 0;
                    }
                }
                IntervRRpoints++;
                // Width is counted against energy, below the detection threshold since K1 exceeds
                // 1.
                if (CurrHemming_1 > energy)
                {
                    widthRRpoints++;
                }
                else
                {
                    // The width is recorded only when the energy falls back below the threshold
                    // after a recorded beat. flRRset prevents a second width for the same beat;
                    // an excursion without a beat is counted and dropped.
                    if (CurrHemming_2 > energy)
                    {
                        if (flRRset)
                            patData.WidthRRcomlexes.Add(widthRRpoints);
                        widthRRpoints = 0;
                        flRRset = false;
                    }
                }
                // Per-sample decay, about a factor of 0.85 per second at 200 Hz.
                energy *= 0.9992;

                // Ages the three window outputs before the next call.
                CurrHemming_2 = CurrHemming_1;
                CurrHemming_1 = CurrHemming_0;
                // The baseline moves by 1/1000 of the difference per sample: a norm of 100 over a
                // zero baseline gives moment 100 and baseline 0.1.
                SQRT_from_EvklidLine_Sum -= FromKIHfilter;
                FromKIHfilter += SQRT_from_EvklidLine_Sum / 1000.0;
                nCurrentPoint++;
                moment = SQRT_from_EvklidLine_Sum;
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
            return nLenRR;
        }
    }
}
