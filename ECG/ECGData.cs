/*
 * Holds two separate groups of types. The first is serializable data: two list wrappers of send
 * points, each point carrying a list of assistant names, plus region, FAP and assistant records.
 * The second is AnalisPQRST, which places P, Q, R, S and T marks on a 13-channel sampled signal.
 * SetDataValueC loads the samples and clears all marks. Analysis_curr then runs DataComplex on
 * channel 12 first and on channels 0–11 after it, because the per-channel searches borrow channel
 * 12's positions. Last, it fills any mark that is still zero by averaging. Callers read the
 * results with GetPosMetkaC and GetDataMetkaC, or adjust them with SetPosMetka and MovePosMetka.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ECG
{
    #region ECG1.0MonitorSend

    /// <summary>
    /// A value type, so reading it from a list yields a copy. The copy still points at the same
    /// sAssistant list, so adding names through a copy changes the list seen by the stored item as
    /// well.
    /// </summary>
    [Serializable]
    public struct structMedicAssist 
    {
        /// <summary>
        /// Starts empty only when the one-argument constructor is used. A default-constructed
        /// instance has this field null, and the add and delete methods below would then fail on
        /// it.
        /// </summary>
        public List<string> sAssistant;
        public string sNamePointSendECG;
        public structMedicAssist(string sNamePoint)
        {
            sNamePointSendECG = sNamePoint;
            sAssistant = new List<string>();
        }
    }

    /// <summary>
    /// Wraps a list of send points and edits the assistant names of the point at a given index. The
    /// class body matches PointsSendECG.
    /// </summary>
    [Serializable]
    public class massPointsSendECG
    {
        /// <summary>
        /// Silently does nothing when the list is empty or index is past the end. A negative index
        /// is not rejected here, so it reaches the list indexer and fails there.
        /// </summary>
        public void NameAssistantAdd(string sname, int index)
        {
            if (listR.Count > 0 && index < listR.Count)
            {
                // This is a copy of the struct, but Add below goes through the shared list
                // reference. The stored item therefore sees the new name before it is removed and
                // reinserted.
                structMedicAssist structMedicAssist = listR[index];
                structMedicAssist.sAssistant.Add(sname);

                //// удаление старого
                listR.RemoveAt(index);

                //// Если элемент не по последний, то вставляем в то же место, откуда удалили, если нет, то добавляем в конец списка.
                if (index < listR.Count) listR.Insert(index, structMedicAssist);
                else listR.Add(structMedicAssist);
            }
        }

        /// <summary>
        /// indexAssist is not range-checked before removal, so it must be a valid position in that
        /// point's assistant list.
        /// </summary>
        public void NameAssistantDelete(int indexPoint, int indexAssist)
        {
            if (listR.Count > 0 && indexPoint < listR.Count)
            {
                structMedicAssist structMedicAssist = listR[indexPoint];
                //// удаляем из структуры выбранного ассистента
                structMedicAssist.sAssistant.RemoveAt(indexAssist);

                // Reinsertion only happens when names remain and indexAssist is still in range.
                // Either way, the removal above has already changed the shared list held by the
                // stored item.
                if (structMedicAssist.sAssistant.Count > 0 && indexAssist < structMedicAssist.sAssistant.Count)
                {
                    //// удаление старого
                    listR.RemoveAt(indexPoint);
                    //// Если элемент не по последний, то вставляем в то же место, откуда удалили, если нет, то добавляем в конец списка.
                    if (indexPoint < listR.Count) listR.Insert(indexPoint, structMedicAssist);
                    else listR.Add(structMedicAssist);
                }
            }
        }

        /// <summary>
        /// Public and mutable. Both methods index it directly, so items keep their positions:
        /// reinsertion goes back to the same slot, or to the end when the slot was last.
        /// </summary>
        public List<structMedicAssist> listR = new List<structMedicAssist>();
    }

    /// <summary>
    /// Same add and delete logic as massPointsSendECG, over its own list of send points.
    /// </summary>
    [Serializable]
    public class PointsSendECG
    {
        /// <summary>
        /// Example: with three points and index 2, the item is removed, the list count becomes 2,
        /// index &lt; Count is false, and Add puts it back at position 2.
        /// </summary>
        public void NameAssistantAdd(string sname, int index)
        {
            if (listR.Count > 0 && index < listR.Count)
            {
                structMedicAssist structMedicAssist = listR[index];
                structMedicAssist.sAssistant.Add(sname);

                //// удаление старого
                listR.RemoveAt(index);

                //// Если элемент не по последний, то вставляем в то же место, откуда удалили, если нет, то добавляем в конец списка.
                if (index < listR.Count) listR.Insert(index, structMedicAssist);
                else listR.Add(structMedicAssist);
            }
        }

        /// <summary>
        /// As above, removing an assistant from the copied struct changes the list shared with the
        /// stored point before any reinsertion.
        /// </summary>
        public void NameAssistantDelete(int indexPoint, int indexAssist)
        {
            if (listR.Count > 0 && indexPoint < listR.Count)
            {
                structMedicAssist structMedicAssist = listR[indexPoint];
                //// удаляем из структуры выбранного ассистента
                structMedicAssist.sAssistant.RemoveAt(indexAssist);

                if (structMedicAssist.sAssistant.Count > 0 && indexAssist < structMedicAssist.sAssistant.Count)
                {
                    //// удаление старого
                    listR.RemoveAt(indexPoint);
                    //// Если элемент не по последний, то вставляем в то же место, откуда удалили, если нет, то добавляем в конец списка.
                    if (indexPoint < listR.Count) listR.Insert(indexPoint, structMedicAssist);
                    else listR.Add(structMedicAssist);
                }
            }
        }

        /// <summary>
        /// Each item is a structMedicAssist value. Edit an item through the methods above or by
        /// copy-and-replace, since assigning to a field of listR[i] directly does not compile for a
        /// struct element.
        /// </summary>
        public List<structMedicAssist> listR = new List<structMedicAssist>();
    }

    /// <summary>
    /// Pairs a region name with its FAP entries. Both properties have private setters, so they are
    /// fixed at construction.
    /// </summary>
    [Serializable]
    public class DataRegionSend
    {
        public string sNameRegion { get; private set; }
        public List<DataFAPsend> DataFAP { get; private set; }

        public DataRegionSend(string sNameRegion, List<DataFAPsend> DataFAP)
        {
            this.sNameRegion = sNameRegion;
            // ToList makes a new list, so later changes to the caller's list do not show here. A
            // null argument makes ToList throw.
            this.DataFAP = DataFAP.ToList();
        }
    }

    /// <summary>
    /// Record with a FAP name and a public name-to-name dictionary.
    /// </summary>
    [Serializable]
    public class DataFAPsend
    {
        public string sNameFAP { get; private set; }
        public Dictionary<string, string> listAssist;

        /// <summary>
        /// Only the name is stored here, and the listAssist field is left as its default.
        /// </summary>
        public DataFAPsend(string sNameFAP, List<DataAssistent> listAssist)
        {
            this.sNameFAP = sNameFAP;
        }
    }

    /// <summary>
    /// Immutable pair of an assistant name and a telephone type string.
    /// </summary>
    [Serializable]
    public class DataAssistent
    {
        public string sNameAssistent { get; private set; }
        public string sTypeTelephone { get; private set; }
        public DataAssistent(string sNameAssistent, string sTypeTelephone)
        {
            this.sNameAssistent = sNameAssistent;
            this.sTypeTelephone = sTypeTelephone;
        }
    }
    #endregion

    #region Medsystem479
    /// <summary>
    /// Each instance serves one block size. All buffers are sized in the constructor, and every
    /// analysis call reuses them.
    /// </summary>
    class AnalisPQRST
    {
        /// <summary>
        /// Channel-major samples: channel c occupies [c * sizeDataBlock, (c + 1) * sizeDataBlock).
        /// For example, with sizeData 400, channel 12 starts at index 4800.
        /// </summary>
        public double[] p_dDataValue;
        /// <summary>
        /// Rows are the mark indices below (1..14, so row 0 is never used by these names) and
        /// columns are channels 0..12. A value of 0 means "not found" throughout the search code.
        /// </summary>
        public int[,] Metka;
        /// <summary>
        /// The channel that SetPosMetka and MovePosMetka act on. It is reset to 0 by SetDataValueC
        /// and otherwise only changed by callers.
        /// </summary>
        public int nCurrChannel;

        /// <summary>
        /// Channel 12 is analysed first and acts as the reference that channels 0–11 are compared
        /// with and filled from.
        /// </summary>
        const int channels = 13;		//// Количество отведений 

        /// <summary>
        /// Largest distance in samples, counted from S_complex, that FindSEnd accepts for a first
        /// S_end guess before it uses its fallback search.
        /// </summary>
        const int MAX_S = 30;
        /// <summary>
        /// Same limit for FindTEnd, measured from T_complex.
        /// </summary>
        const int MAX_T = 200;

        //// метки индексов точек времени
        public int P_complex = 1;
        /// <summary>
        /// Integer names for Metka rows, used as the first index of Metka.
        /// </summary>
        public int Q_complex = 2;
        public int R_complex = 3;
        public int RR_complex = 4;
        public int RRR_complex = 5;
        public int S_complex = 6;
        public int T_complex = 7;
        /// <summary>
        /// Bound marks (beg/end) take rows 8–14. They are only ever written after the main wave
        /// marks of the same channel.
        /// </summary>
        public int P_beg = 8;
        
        public int Q_beg = 9;
        
        public int P_end = 10;
        
        public int Q_end = 11;
        public int R_end = 12;
        public int S_end = 13;
        public int T_end = 14;

        /// <summary>
        /// Smoothed first difference of the current channel, rebuilt by each DataComplex call.
        /// </summary>
        private double[] dDerivation;
        /// <summary>
        /// Sample positions of local maxima and minima of dDerivation for the channel last
        /// processed, with counts nMax and nMin. FindMaxPoz and FindMinPoz only search these lists,
        /// so they always refer to the current channel's extrema.
        /// </summary>
        private int[] pointMax;
        private int[] pointMin;
        private int nMax;
        private int nMin;
        /// <summary>
        /// Number of samples scanned, set by Analysis_curr. It must not exceed sizeDataBlock, or
        /// dDerivation is overrun.
        /// </summary>
        private int nMaxPoints;
        /// <summary>
        /// Expected R position passed to SetDataValueC. FindRComplex searches ±20 samples around
        /// it.
        /// </summary>
        private int PozRcomplex;
        private int sizeDataBlock;
        /// <summary>
        /// Lowest sample of the current channel, capped at 0 because the search starts from 0.
        /// FindMaxPoz uses it as the floor for any accepted maximum.
        /// </summary>
        private double dPointZero;

        /// <summary>
        /// Allocates sizeData samples per channel for 13 channels, plus per-channel work buffers of
        /// sizeData entries.
        /// </summary>
        public AnalisPQRST(int sizeData)
        {
            nCurrChannel = 0;
            sizeDataBlock = sizeData;
            p_dDataValue = new double[sizeData * channels];
            dDerivation = new double[sizeData];
            pointMax = new int[sizeData];
            pointMin = new int[sizeData];
            Metka = new int[15, channels];
        }

        public int SizeData
        {
            get { return sizeDataBlock; }
        }

        /// <summary>
        /// Инициализация данных для анализа
        /// </summary>
        /// <param name="dDataValue">сигнал ЭКГ</param>
        /// <param name="pozRcomplex">Положение R</param>
        public void SetDataValueC(double[] dDataValue, int pozRcomplex)
        {
            // dDataValue must hold at least sizeDataBlock * 13 values laid out channel-major, or
            // the copy throws.
            for (int i = 0; i < sizeDataBlock * channels; i++) p_dDataValue[i] = dDataValue[i];
            //// Сброс предыдущих меток
            for (int i = 0; i < 15; i++) for (int j = 0; j < channels; j++) { Metka[i, j] = 0; Metka[i, j] = 0; }
            nCurrChannel = 0;
            PozRcomplex = pozRcomplex;
        }

        /// <summary>
        /// Возвращает позицию искомой точки
        /// </summary>
        /// <param name="nMetka">Параметр, указывающтй, какую метку выдать</param>
        public int GetPosMetkaC(int nMetka, int nChannel)
        {
            // Returns a sample position, not a value. It is 0 when the mark was never found.
            return Metka[nMetka, nChannel];
        }

        public double GetDataMetkaC(int nMetka, int nChannel)
        {
            // Reads the sample at the mark within channel nChannel's block. For mark position 150
            // on channel 2 with block size 400, this reads index 950.
            return p_dDataValue[nChannel * sizeDataBlock + Metka[nMetka, nChannel]];
        }        

        public void SetPosMetka(int nMetka, int pos)
        {
            // Accepts only 0 ≤ pos < nMaxPoints. Before Analysis_curr has run, nMaxPoints is 0, so
            // every position is ignored.
            if (pos > -1 && pos < nMaxPoints) 
                Metka[nMetka, nCurrChannel] = pos;
        }

        public void MovePosMetka(int nMetka, int LeftRight, int offset)
        {
            // A non-zero LeftRight moves the mark left by offset, but only while it is above 5. A
            // zero value moves it right, but only while it is below nMaxPoints - 10. The offset is
            // not clipped, so a large offset can carry the mark past those limits.
            if (LeftRight != 0)
            {
                if (Metka[nMetka, nCurrChannel] > 5)
                    Metka[nMetka, nCurrChannel] -= offset;
            }
            else
            {
                if (Metka[nMetka, nCurrChannel] < nMaxPoints - 10)
                    Metka[nMetka, nCurrChannel] += offset;
            }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private int DataComplex(int chn)
        {
            int i = 0, j = 0;
            nMax = 0;
            nMin = 0;

            try
            {
                //// поиск минимального значения ЭКГ, для определения базовой линии
                dPointZero = 0;
                dDerivation[0] = 0;
                // Starts at j = 1 because the first difference needs the previous sample. Sample 0
                // is left out of the baseline minimum.
                for (j = 1; j < nMaxPoints; j++)
                {
                    if (p_dDataValue[chn * sizeDataBlock + j] < dPointZero)
                        dPointZero = p_dDataValue[chn * sizeDataBlock + j];
                    dDerivation[j] = p_dDataValue[chn * sizeDataBlock + j] - p_dDataValue[chn * sizeDataBlock + j - 1];
                }

                //// сглаживание
                for (j = 1; j < nMaxPoints - 1; j++)
                    dDerivation[j] = (2 * dDerivation[j] + dDerivation[j - 1] + dDerivation[j + 1]) / 4;

                //// поиск всех максимумов
                for (j = 7; j < nMaxPoints - 7; j++)
                {
                    if (dDerivation[j - 2] > 0 && dDerivation[j - 1] > 0 && dDerivation[j] >= 0
                        && dDerivation[j + 1] < 0 && dDerivation[j + 2] < 0)
                    {
                        pointMax[nMax] = j;
                        nMax++;
                    }
                }

                //// поиск всех минимумов
                for (j = 7; j < nMaxPoints - 7; j++)
                {
                    if (dDerivation[j - 2] < 0 && dDerivation[j - 1] < 0 && dDerivation[j] <= 0
                        && dDerivation[j + 1] > 0 && dDerivation[j + 2] > 0)
                    {
                        pointMin[nMin] = j;
                        nMin++;
                    }
                }

                // Either count being zero stops the analysis of this channel. Marks that are
                // already set stay as they are.
                if (nMax * nMin == 0) return (-1);

                //// Ищем наибольший провал - это будет S
                double dMaxDrop = 0;
                int pointMaxDrop = 0;
                double dSum;
                // Finds the start of the three-sample falling run with the most negative sum. For
                // derivatives -1, -2, -3 the sum is -6. Because dMaxDrop starts at 0, only
                // negative sums count. If none occurs, pointMaxDrop stays 0 and the R search below
                // does nothing.
                for (i = 1; i < nMaxPoints - 2; i++)
                {
                    if (dDerivation[i] < 0 && dDerivation[i + 1] < 0 && dDerivation[i + 2] < 0)
                    {
                        dSum = dDerivation[i] + dDerivation[i + 1] + dDerivation[i + 2];
                        if (dMaxDrop > dSum)
                        {
                            dMaxDrop = dSum;
                            pointMaxDrop = i;
                        }
                    }
                }

                //// Ищем начало R, двигаясь назад от наибольшего провала.
                for (i = pointMaxDrop; i > 7; i--)
                {
                    if (dDerivation[i] >= 0)
                    {
                        Metka[R_complex, chn] = i;
                        break;
                    }
                }
                //// Встали на минимум. Вот он и будет Q
                for (i = Metka[R_complex, chn] - 2; i > 7; i--)
                {
                    if (dDerivation[i] <= 0 && dDerivation[i - 1] <= 0 && dDerivation[i - 2] <= 0)
                    {
                        Metka[Q_complex, chn] = i;
                        break;
                    }
                }

                //// Ищем конец S
                for (i = pointMaxDrop; i < nMaxPoints - 2; i++)
                {
                    if (dDerivation[i] >= 0 && dDerivation[i + 1] >= 0 && dDerivation[i + 2] >= 0)
                    {
                        Metka[S_complex, chn] = i - 1;
                        break;
                    }
                }

                // Scans the 12 samples after S. Any strongly negative derivative there places RR
                // at the highest maximum strictly between S and S + 8. The call is repeated on
                // each hit but gives the same result every time.
                for (i = Metka[S_complex, chn]; i < Metka[S_complex, chn] + 12; i++)
                {
                    if (dDerivation[i] < -0.5)	//// если вторая волна на 1мм выше яновременной волны S, достигшей конца
                    {
                        Metka[RR_complex, chn] = FindMaxPoz(chn, Metka[S_complex, chn], Metka[S_complex, chn] + 8);
                    }
                }

                // The helpers read Q, R, S and RR set above. For channels 0–11, they also read
                // channel 12's marks.
                FindPComplex(chn);
                FindTComplex(chn);
                FindPBounds(chn);
                FindQBounds(chn);
                FindREnd(chn);
                FindSEnd(chn);
            }
            catch (System.Exception ex)
            { throw new SystemException("Ошибка анализа PQRST.", ex); }

            return 0;
        }

        /// <summary>
        /// nPoints sets how many samples per channel are scanned. Channel 12 is done first so its
        /// P, R and S can guide channels 0–11. DataComplex's return value is not checked here.
        /// </summary>
        public int Analysis_curr(int nPoints)
        {
            try
            {
                nMaxPoints = nPoints;

                DataComplex(12);

                for (int i = 0; i < channels - 1; i++)
                    DataComplex(i);

                // Only the listed marks are filled from other channels. R, S, RR, R_end and S_end
                // are not.
                TestMetka_12(Q_complex);
                TestMetka_12(Q_beg);
                TestMetka_12(Q_end);
                TestMetka_12(P_complex);
                TestMetka_12(P_beg);
                TestMetka_12(P_end);
                TestMetka_12(T_complex);
                TestMetka_12(T_end);
            }
            catch (System.Exception ex)
            { throw new SystemException("Ошибка анализа PQRST.", ex); }
            return 0;
        }

        /// <summary>
        /// Acts only when channel 12 has no value for this mark. It averages the non-zero marks of
        /// channels 0–11 with integer division, then writes that average to channel 12 and to each
        /// channel still at zero. For example, values 100, 103 and one zero give x = 203, n = 2, so
        /// 101 is written. If all twelve are zero, nothing changes.
        /// </summary>
        private void TestMetka_12(int metka)
        {
            if (Metka[metka, 12] == 0)
            {
                int x = 0;
                int n = 0;
                for (int i = 0; i < channels - 1; i++)
                {
                    if (Metka[metka, i] != 0)
                    {
                        x += Metka[metka, i];
                        n++;
                    }
                }
                if (n > 0)
                {
                    Metka[metka, 12] = x / n;
                    for (int j = 0; j < channels - 1; j++)
                        if (Metka[metka, j] == 0) Metka[metka, j] = x / n;
                }
            }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindQComplex(int chn)
        {
            int i = Metka[R_complex, chn] - 2;
            double d = 0;
            int k = 0;
            try
            {
                while (k < 1)
                {
                    d = p_dDataValue[chn * sizeDataBlock + i] - p_dDataValue[chn * sizeDataBlock + i - 1];
                    if (d <= 0) { k++; break; }
                    i--;
                }
                Metka[Q_complex, chn] = i;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindRComplex(int chn)
        {
            try
            {
                if (chn == 3)	//// канал aVF
                {
                    int pozMin = FindMinPoz(chn, 0, sizeDataBlock);
                    if (pozMin > 0)
                    {
                        double d = 0;
                        int k = pozMin - 2;
                        //// ищем начало R
                        while (d >= 0)
                        {
                            d = p_dDataValue[chn * sizeDataBlock + k - 1] - p_dDataValue[chn * sizeDataBlock + k];
                            k--;
                        }
                        Metka[R_complex, chn] = FindMaxPoz(chn, k, pozMin);

                        //// ищем RR, вторую волну
                        d = 0;
                        k = pozMin + 2;
                        while (d >= 0)
                        {
                            d = p_dDataValue[chn * sizeDataBlock + k] - p_dDataValue[chn * sizeDataBlock + k - 1];
                            k++;
                        }
                        if (k < pozMin + 10)
                            Metka[RR_complex, chn] = FindMaxPoz(chn, pozMin, pozMin + 10);
                    }
                }
                else
                {
                    int pozMax = FindMaxPoz(chn, PozRcomplex - 20, PozRcomplex + 20);
                    if (pozMax == 0) Metka[R_complex, chn] = PozRcomplex;
                    else Metka[R_complex, chn] = pozMax;
                    //// Анализ успешен, но максимум слишком далеко
                    if (chn<12 && 
                        (Metka[R_complex, chn] < (Metka[R_complex, 12] - 8) || Metka[R_complex, chn] > (Metka[R_complex, 12] + 8)))
                        Metka[R_complex, chn] = Metka[R_complex, 12];
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindSComplex(int chn)
        {
            try
            {
                if (chn != 3)
                {
                    int i = Metka[R_complex, chn] + 2;
                    double d = 0;
                    int k = 0;
                    while (k < 1)
                    {
                        d = p_dDataValue[chn * sizeDataBlock + i - 1] - p_dDataValue[chn * sizeDataBlock + i];
                        if (d <= 0) { k++; break; }
                        i++;
                    }
                    Metka[S_complex, chn] = i - 1;

                    //// Анализ успешен, но максимум слишком далеко
                    if (chn<12 &&
                        (Metka[S_complex, chn] < (Metka[R_complex, 12]) || Metka[S_complex, chn] > (Metka[S_complex, 12] + 8)))
                        Metka[S_complex, chn] = Metka[S_complex, 12];
                }
                else
                {
                    Metka[S_complex, chn] = FindMinPoz(chn, 0, sizeDataBlock);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindPComplex(int chn)
        {
            try
            {
                if (chn != 3)
                {
                    int pozMax;
                    // Channel 12 searches from the start of the block up to Q, or up to R when Q
                    // is 0. Other channels only search ±8 samples around channel 12's P, so
                    // channel 12 has to be analysed first.
                    if (chn == 12)
                    {
                        if (Metka[Q_complex, chn] != 0)
                            pozMax = FindMaxPoz(chn, 0, Metka[Q_complex, chn]);
                        else
                            pozMax = FindMaxPoz(chn, 0, Metka[R_complex, chn]);
                    }
                    else
                        pozMax = FindMaxPoz(chn, Metka[P_complex, 12] - 8, Metka[P_complex, 12] + 8);


                    // A result of 0 means no maximum was found in the window, so channel 12's P is
                    // copied.
                    if (pozMax == 0) Metka[P_complex, chn] = Metka[P_complex, 12];
                    else Metka[P_complex, chn] = pozMax;
                }
                else//// канал aVF
                {
                    // Channel 3 looks for the lowest turning point instead of the highest in the
                    // same ±8 window.
                    int pozMin = FindMinPoz(chn, Metka[P_complex, 12] - 8, Metka[P_complex, 12] + 8);
                    if (pozMin == 0) Metka[P_complex, chn] = Metka[P_complex, 12];
                    else Metka[P_complex, chn] = pozMin;
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindTComplex(int chn)
        {
            int pConst = 0;
            if (Metka[RR_complex, chn] > 0)
                pConst = Metka[RR_complex, chn] + 4;
            else
                pConst = Metka[S_complex, chn] + 4;
            int pCounter = 0, pMaxT = 0, pMinT = 0, pTek = 0, pTmin = 0;
            bool isZonePlus = false, isZoneMinus = false;
            int nSizePlus = 0, nSizeMinus = 0;

            try
            {
                if (chn != 3) // не AvF
                {
                    for (int i = pConst; i < nMaxPoints - 2; i++)
                    {
                        if (dDerivation[i] > 0)
                        {
                            if (!isZonePlus) { pTek = i; isZonePlus = true; }
                            pCounter++;
                        }
                        else
                        {
                            // A run is scored only when a non-positive sample ends it. A run still
                            // open when the loop stops at nMaxPoints - 2 is never compared.
                            if (isZonePlus && pCounter > nSizePlus)
                            {
                                nSizePlus = pCounter;
                                pMaxT = pTek;
                            }
                            isZonePlus = false;
                            pCounter = 0;
                        }
                    }
                    pCounter = 0;
                    if (pMaxT > 0) pConst = pMaxT;
                    for (int i = pConst; i < nMaxPoints - 2; i++)
                    {
                        if (dDerivation[i] < 0)
                        {
                            if (!isZoneMinus) { isZoneMinus = true; }
                            pCounter++;
                        }
                        else
                        {
                            if (isZoneMinus && pCounter > nSizeMinus)
                            {
                                nSizeMinus = pCounter;
                                pMinT = i;
                            }
                            isZoneMinus = false;
                            pCounter = 0;
                        }
                    }
                    // Marks are set only when both runs were found in the right order. Otherwise T
                    // and T_end keep their earlier values.
                    if (pMaxT > 0 && pMinT > pMaxT)
                    {
                        Metka[T_complex, chn] = FindMaxPoz(chn, pMaxT, pMinT);
                        Metka[T_end, chn] = pMinT;
                    }
                }
                else // для aVF начинаем поиск в обратном порядке от минимума (зубец S) к максимуму(зубец T)
                {
                    // Channel 3 mirrors the logic: first the longest falling run, taken from its
                    // start, then the longest rising run, taken from its end. T becomes the lowest
                    // turning point between them.
                    pCounter = 0;
                    for (int i = pConst; i < nMaxPoints - 2; i++)
                    {
                        if (dDerivation[i] < 0)
                        {
                            if (!isZoneMinus) { pTmin = i; isZoneMinus = true; }
                            pCounter++;
                        }
                        else
                        {
                            if (isZoneMinus && pCounter > nSizeMinus)
                            {
                                nSizeMinus = pCounter;
                                pMinT = pTmin;
                            }
                            isZoneMinus = false;
                            pCounter = 0;
                        }
                    }
                    pCounter = 0;
                    if (pMinT > 0) pConst = pMinT;
                    for (int i = pConst; i < nMaxPoints - 2; i++)
                    {
                        if (dDerivation[i] > 0)
                        {
                            if (!isZonePlus) { isZonePlus = true; }
                            pCounter++;
                        }
                        else
                        {
                            if (isZonePlus && pCounter > nSizePlus)
                            {
                                nSizePlus = pCounter;
                                pMaxT = i;
                            }
                            isZonePlus = false;
                            pCounter = 0;
                        }
                    }
                    if (pMinT > 0 && pMaxT > pMinT)
                    {
                        Metka[T_complex, chn] = FindMinPoz(chn, pMinT, pMaxT);
                        Metka[T_end, chn] = pMaxT;
                    }
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindPBounds(int chn)
        {
            int i;
            double d;

            if (Metka[P_complex, chn] <= 0) return;

            try
            {
                if (chn != 3)
                {
                    ////ищем начало
                    i = Metka[P_complex, chn] - 2;
                    d = 0;
                    int k = 0;
                    while (k < 1)
                    {
                        d = p_dDataValue[chn * sizeDataBlock + i] - p_dDataValue[chn * sizeDataBlock + i - 1];
                        if (d <= 0) { k++; break; }
                        i--;
                    }
                    Metka[P_beg, chn] = i;

                    //// ищем конец P
                    i = Metka[P_complex, chn] + 2;
                    d = 0;
                    k = 0;
                    while (k < 1)
                    {
                        d = p_dDataValue[chn * sizeDataBlock + i - 1] - p_dDataValue[chn * sizeDataBlock + i];
                        if (d <= 0) { k++; break; }
                        i++;
                    }
                    Metka[P_end, chn] = i;
                }
                else // канал aVF
                {
                    //// ищем начало P
                    i = Metka[P_complex, chn] - 2;
                    d = 0;
                    int k = 0;
                    while (k < 1)
                    {
                        d = p_dDataValue[chn * sizeDataBlock + i - 1] - p_dDataValue[chn * sizeDataBlock + i];
                        if (d <= 0) { k++; break; }
                        i--;
                    }
                    Metka[P_beg, chn] = i;

                    //// ищем конец P
                    i = Metka[P_complex, chn] + 2;
                    d = 0;
                    k = 0;
                    while (k < 1)
                    {
                        d = p_dDataValue[chn * sizeDataBlock + i] - p_dDataValue[chn * sizeDataBlock + i - 1];
                        if (d <= 0) { k++; break; }
                        i++;
                    }
                    Metka[P_end, chn] = i;
                }

                //// задаем минимальную ширину P
                if (Metka[P_complex, chn] - Metka[P_beg, chn] < 8) Metka[P_beg, chn] = Metka[P_complex, chn] - 8;
                if (Metka[P_end, chn] - Metka[P_complex, chn] < 8) Metka[P_end, chn] = Metka[P_complex, chn] + 8;

                // P_end may not pass the midpoint between P and Q, or between P and R when Q is 0.
                // For example, P = 100 and Q = 140 cap P_end at 120.
                if (Metka[Q_complex, chn] != 0)
                {
                    if (Metka[P_end, chn] > (Metka[Q_complex, chn] - Metka[P_complex, chn]) / 2 + Metka[P_complex, chn])
                        Metka[P_end, chn] = (Metka[Q_complex, chn] - Metka[P_complex, chn]) / 2 + Metka[P_complex, chn];
                }
                else
                {
                    if (Metka[P_end, chn] > (Metka[R_complex, chn] - Metka[P_complex, chn]) / 2 + Metka[P_complex, chn])
                        Metka[P_end, chn] = (Metka[R_complex, chn] - Metka[P_complex, chn]) / 2 + Metka[P_complex, chn];
                }

                // If the beginning is still 0 and P lies beyond sample 10, the beginning is placed
                // 10 samples before P.
                if (Metka[P_beg, chn] == 0 && Metka[P_complex, chn] > 10) Metka[P_beg, chn] = Metka[P_complex, chn] - 10;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindTEnd(int chn)
        {
            int i = 0;
            bool b = false;

            try
            {
                i = Metka[T_complex, chn] + 15; //// отступаем от зубца T 150мс.

                for (; i < 390; i++)
                {
                    if (qround(p_dDataValue[chn * sizeDataBlock + i]) == qround(p_dDataValue[chn * sizeDataBlock + i - 2]) &&
                        Math.Abs((int)qround(dDerivation[i])) == 0)
                    {
                        Metka[T_end, chn] = i;
                        break;
                    }
                    // Sets b when some sample differs from the value read at T's offset by more
                    // than that value's magnitude. This triggers the second search.
                    if (Math.Abs(p_dDataValue[Metka[T_complex, chn]] - p_dDataValue[chn * sizeDataBlock + i]) >
                        Math.Abs(p_dDataValue[Metka[T_complex, chn]])) b = true;
                }
                // The fallback runs when T_end lies more than MAX_T samples past T, or b was set.
                // It takes the first sample whose derivative magnitude times 5 is below the
                // reference magnitude.
                if (Metka[T_end, chn] - MAX_T > Metka[T_complex, chn] || b)
                {
                    i = Metka[T_complex, chn] + 15; //// отступаем от зубца T 150мс.


                    for (; i < 390; i++)
                    {
                        if (Math.Abs(dDerivation[i] * 5) < Math.Abs(dDerivation[Metka[T_complex, chn]] + 5))
                        {
                            Metka[T_end, chn] = i;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindSEnd(int chn)
        {
            int i = 0, j = 0;
            bool fl = false, fl2 = false;
            try
            {
                //// Сначала ищем минимум
                j = Metka[S_complex, chn];	//// начало S

                for (i = j + 2; i < Metka[T_complex, chn] - 10; i++)
                {
                    if (qround(dDerivation[i]) <= 0) { Metka[S_end, chn] = i; fl = true; break; }
                }
                if (!fl)
                {
                    j = 0;
                    for (i = Metka[S_complex, chn] + 7; i < Metka[T_complex, chn] - 20; i++)
                    {
                        if (qround(p_dDataValue[chn * sizeDataBlock + i])
                            == qround(p_dDataValue[chn * sizeDataBlock + i - 1])
                            && Math.Abs((int)qround(dDerivation[i])) == 0)
                        {
                            Metka[S_end, chn] = i;
                            break;
                        }
                        if (Math.Abs(p_dDataValue[chn * sizeDataBlock + Metka[S_complex, chn]]
                            - p_dDataValue[chn * sizeDataBlock + i]) > Math.Abs(p_dDataValue[chn * sizeDataBlock + Metka[S_complex, chn]]))
                            fl2 = true;
                    }
                    if (Metka[S_end, chn] - MAX_S > Metka[S_complex, chn] || fl2)
                    {
                        for (i = Metka[S_complex, chn] + 7; i < Metka[T_complex, chn] - 20; i++)
                        {
                            if (Math.Abs(dDerivation[i] * 5) < Math.Abs(dDerivation[Metka[S_complex, chn] + 5]))
                            {
                                Metka[S_end, chn] = i;
                                break;
                            }
                        }
                    }
                }
                // When every search fails, S_end defaults to 10 samples after S.
                if (Metka[S_end, chn] == 0) Metka[S_end, chn] = Metka[S_complex, chn] + 10;
                // The right-hand side equals S_end plus half of (T_end - S_end). The condition
                // therefore holds only when T_end lies before S_end, and S_end then moves halfway
                // back. For example, S_end 220 and T_end 200 give 210.
                if (Metka[T_end, chn] > 0 && Metka[S_end, chn] > (Metka[T_end, chn] - Metka[S_end, chn]) / 2 + Metka[S_end, chn])
                    Metka[S_end, chn] = (Metka[T_end, chn] - Metka[S_end, chn]) / 2 + Metka[S_end, chn];
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Анализ ЭКГ
        /// </summary>
        private void FindREnd(int chn)
        {
            int i = 0;

            try
            {
                for (i = Metka[R_complex, chn] + 3; i < Metka[R_complex, chn] + 50; i++)
                {
                    if ((p_dDataValue[chn * sizeDataBlock + i] > 0 && p_dDataValue[chn * sizeDataBlock + Metka[R_complex, chn]] < 0) ||
                        (p_dDataValue[chn * sizeDataBlock + i] < 0 && p_dDataValue[chn * sizeDataBlock + Metka[R_complex, chn]] > 0))
                    {
                        Metka[R_end, chn] = i;
                        break;
                    }
                }
                // Keeps R_end before S. If R_end is not found (so it is 0) and S is 0, R_end
                // becomes -2.
                if (Metka[R_end, chn] >= Metka[S_complex, chn])
                    Metka[R_end, chn] = Metka[S_complex, chn] - 2;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Skipped when Q is 0. Q_beg starts where the falling slope into Q ends on the left and
        /// defaults to Q - 5. It is kept after P_end + 2 but before Q, and never more than 5
        /// samples before Q. Q_end is the sample before the first positive value between Q and R,
        /// used only when Q's own value is negative. It defaults to Q + 5, is at least Q + 2, and
        /// is at most the Q–R midpoint.
        /// </summary>
        private void FindQBounds(int chn)
        {
            try
            {
                if (Metka[Q_complex, chn] == 0) return;
                int i = Metka[Q_complex, chn];

                if (p_dDataValue[chn * sizeDataBlock + i] < p_dDataValue[chn * sizeDataBlock + i - 1])
                {
                    // The loop moves left while each sample is below its predecessor. It has no
                    // lower bound, so a run reaching the block start ends in the swallowed index
                    // error.
                    for (; p_dDataValue[chn * sizeDataBlock + i] < p_dDataValue[chn * sizeDataBlock + i - 1]; i--) ;
                    Metka[Q_beg, chn] = i;
                }
                if (Metka[Q_beg, chn] == 0) Metka[Q_beg, chn] = Metka[Q_complex, chn] - 5;

                if (Metka[Q_beg, chn] < Metka[P_end, chn])
                {
                    Metka[Q_beg, chn] = Metka[P_end, chn] + 2;
                    if (Metka[Q_beg, chn] >= Metka[Q_complex, chn]) Metka[Q_beg, chn] = Metka[Q_complex, chn] - 2;
                }
                // Example: Q = 120 and Q_beg = 110 give a gap of 10, so Q_beg becomes 115.
                if ((Metka[Q_complex, chn] - Metka[Q_beg, chn]) > 5) Metka[Q_beg, chn] = Metka[Q_complex, chn] - 5;

                for (i = Metka[Q_complex, chn]; i < Metka[R_complex, chn]; i++)
                {
                    if (p_dDataValue[chn * sizeDataBlock + i] > 0 && p_dDataValue[chn * sizeDataBlock + Metka[Q_complex, chn]] < 0)
                    {
                        Metka[Q_end, chn] = i - 1;
                        break;
                    }
                }

                if (Metka[Q_end, chn] == 0) Metka[Q_end, chn] = Metka[Q_complex, chn] + 5;
                if (Metka[Q_end, chn] - Metka[Q_complex, chn] < 2) Metka[Q_end, chn] = Metka[Q_complex, chn] + 2;
                if (Metka[Q_end, chn] > (Metka[R_complex, chn] - Metka[Q_complex, chn]) / 2 + Metka[Q_complex, chn])
                    Metka[Q_end, chn] = (Metka[R_complex, chn] - Metka[Q_complex, chn]) / 2 + Metka[Q_complex, chn];
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2. Small values near zero
        /// therefore compare as 0.
        /// </summary>
        private double qround(double x)
        {
            if (x > 0) x = Math.Floor(x);
            else x = Math.Ceiling(x);
            return (x);
        }

        /// <summary>
        /// Returns the position of the lowest turning point strictly inside (pozBeg, pozEnd). Only
        /// values below 0 qualify, and 0 is returned when none is found, so callers read 0 as "not
        /// found".
        /// </summary>
        private int FindMinPoz(int chn, int pozBeg, int pozEnd)
        {
            int res = 0;
            double min = 0;

            for (int i = 0; i < nMin; i++)
                if (p_dDataValue[chn * sizeDataBlock + pointMin[i]] < min && pointMin[i] > pozBeg && pointMin[i] < pozEnd)
                {
                    min = p_dDataValue[chn * sizeDataBlock + pointMin[i]];
                    res = pointMin[i];
                }

            return res;
        }

        /// <summary>
        /// Returns the position of the highest turning point strictly inside the bounds whose value
        /// exceeds dPointZero, or 0 if none exists. A negative start is treated as 0, so windows
        /// like P - 8 near the block start stay usable.
        /// </summary>
        private int FindMaxPoz(int chn, int pozBeg, int pozEnd)
        {
            int res = 0;
            double max = dPointZero;

            if (pozBeg < 0) pozBeg = 0;

            for (int i = 0; i < nMax; i++)
                if (p_dDataValue[chn * sizeDataBlock + pointMax[i]] > max && pointMax[i] > pozBeg && pointMax[i] < pozEnd)
                {
                    max = p_dDataValue[chn * sizeDataBlock + pointMax[i]];
                    res = pointMax[i];
                }

            return res;
        }

    }
    #endregion
}
