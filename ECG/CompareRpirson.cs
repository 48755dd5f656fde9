/*
 * Keeps a library of ECG fragments on disk, each stored as 8 channels of 320 points with a text
 * description, and finds the stored fragment closest to a new one. The constructor reads the
 * library from the work directory, and SaveBaseOnDisk writes it back. CompareData copies a
 * fragment from an interleaved 13-column sample array into the shared sfSrc buffer and scores it
 * against every record. AddCurrentRecord stores that same buffer, so it saves whatever the last
 * CompareData call loaded. GetDataRecordFromBase maps a stored record back into the interleaved
 * layout.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace ECG {
    class CompareRpirson {
        private basaRecordsPQRST baseRec;
        private string sNameFile;
        private int m_iNumChannels8;
        private int m_iNumChannels12;
        private int nPointsFragm;
        /// <summary>
        /// Working fragment of 8 rows by 320 points; CompareData fills it and AddCurrentRecord
        /// files it into the library.
        /// </summary>
        sfw sfSrc;
        /// <summary>
        /// Set when an existing library file failed to load; while it is set SaveBaseOnDisk returns
        /// false without touching the disk.
        /// </summary>
        private bool flLoadError;

        /// <summary>
        /// Инициализация и загрузка из файла
        /// </summary>
        public CompareRpirson() {
            // An empty library stays in use if the file is missing or cannot be read; the load
            // error is logged, and a file that cannot be read is never overwritten by a save.
            baseRec = new basaRecordsPQRST();
            sNameFile = "PQRSTrecords.ecs";
            m_iNumChannels8 = 8;
            m_iNumChannels12 = 12;
            nPointsFragm = 320;
            sfSrc = new sfw(m_iNumChannels8, nPointsFragm);

            Stream f = null;
            if(File.Exists(SettingApp.WorkDirectory + sNameFile)) {
                try {
                    f = File.OpenRead(SettingApp.WorkDirectory + sNameFile);
                    BinaryFormatter bf = new BinaryFormatter();
                    // The binder limits which types the stream may create. Any other type throws,
                    // and the catch below then sets flLoadError.
                    bf.Binder = new RecordsBinder();
                    // дессериализация
                    baseRec = (basaRecordsPQRST)bf.Deserialize(f);
                }
                catch(Exception exp) {
                    flLoadError = true;
                    DiagnostMessage.DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                }

                finally {
                    if(f != null)
                        f.Close();
                }
            }
        }
        /// <summary>
        /// посохранить библиотеку на диск
        /// </summary>
        /// <returns>Истину при успешной записи</returns>
        public bool SaveBaseOnDisk() {
            Stream f = null;
            bool bt = false;
            if(flLoadError)
                return bt;
            try {
                // The library is written to a temporary file first; the old file is replaced only
                // after the write succeeded, so a failed write leaves it as it was and the
                // result is then false.
                f = File.Create(SettingApp.WorkDirectory + sNameFile + ".tmp");
                BinaryFormatter bf = new BinaryFormatter();
                // серилизация
                bf.Serialize(f, baseRec);
                f.Close();
                f = null;
                // File.Move throws when the destination already exists, so the old library is
                // deleted first.
                if(File.Exists(SettingApp.WorkDirectory + sNameFile))
                    File.Delete(SettingApp.WorkDirectory + sNameFile);
                File.Move(SettingApp.WorkDirectory + sNameFile + ".tmp", SettingApp.WorkDirectory + sNameFile);
                bt = true;
            }
            catch(Exception exp) {
                DiagnostMessage.DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
            }
            finally {
                if(f != null)
                    f.Close();
            }
            return bt;
        }
        /// <summary>
        /// Получить данные желаемой записи из базы 
        /// </summary>
        /// <param name="nRec">Номер выбранной записи</param>
        /// <param name="BufBaseDataFragm">Буфер c данными</param>
        /// <returns>Расшифрока записи</returns>
        public string GetDataRecordFromBase(int nRec, ref float[] BufBaseDataFragm) {
            string s = "---";

            int k = 0;
            // The buffer holds 320 rows of 13 values, one row per point, so it needs at least 320
            // * 13 = 4160 entries; the value for point j of channel i sits at j * 13 + i.
            if(baseRec.listR.Count > 0 && nRec < baseRec.listR.Count &&
                            BufBaseDataFragm.Length >= nPointsFragm * (m_iNumChannels12 + 1)) {
                for(int i = 0; i < m_iNumChannels12; i++) {
                    // Channels 2 to 5 are not stored, so stored row k maps to channels 0, 1, 6, 7,
                    // 8, 9, 10, 11. Those four buffer columns keep their earlier contents.
                    if(i > 1 && i < 6)
                        continue;

                    for(int j = 0; j < nPointsFragm; j++)
                        BufBaseDataFragm[j * (m_iNumChannels12 + 1) + i] =
                                        (float)baseRec.listR[nRec].dat[k, j];
                    k++;
                }
                s = baseRec.listR[nRec].sTxt;
            }
            else {
                // For an out-of-range record index, channels 0 to 11 are zeroed and "---" is
                // returned.
                for(int i = 0; i < m_iNumChannels12; i++) {
                    for(int j = 0; j < nPointsFragm; j++)
                        BufBaseDataFragm[j * (m_iNumChannels12 + 1) + i] = 0;
                }
            }
            return s;
        }
        /// <summary>
        /// Число записей в базе
        /// </summary>
        public int NumberRecordsInBase {
            get { return baseRec.listR.Count; }
        }
        /// <summary>
        /// добавить цифровой k отвечевший за PQRST и фрагмент ЭКГ в базу
        /// </summary>
        /// <param name="s">Расшифрока записи</param>
        public void AddCurrentRecord(string s) {
            // sfw is a struct, so Add stores a copy that shares sfSrc's dat array.
            sfSrc.sTxt = String.Copy(s);
            baseRec.listR.Add(sfSrc);
            // Giving sfSrc a fresh copy of the array keeps the next CompareData call from
            // overwriting the record just added.
            sfSrc.dat = (double[,])sfSrc.dat.Clone();
            SaveBaseOnDisk();
        }

        /// <summary>
        /// Удалить выбранную запись из базы 
        /// </summary>
        /// <param name="rec">Номер выбранной записи</param>
        /// <returns>Возвращается оставшаяся запись</returns>
        public int DeleteRecordFromBase(int rec) {
            int rc = rec;
            if(baseRec.listR.Count > 0 && rc < baseRec.listR.Count) {
                baseRec.listR.RemoveAt(rc);
                // The returned index is clamped to the new last record. For example, deleting
                // index 2 of 3 returns 1, and deleting the only record returns -1. The change
                // stays in memory until the next save.
                if(rc > baseRec.listR.Count - 1)
                    rc = baseRec.listR.Count - 1;
            }
            return rc;
        }

        /// <summary>
        /// Переписать расшифровку записи 
        /// </summary>
        /// <param name="nRec">Номер выбранной записи</param>
        /// <param name="s">Расшифрока записи</param>
        public void ReWriteRecord(int nRec, string s) {
            if(baseRec.listR.Count > 0 && nRec < baseRec.listR.Count) {
                // sf is a copy of the struct, so setting sTxt does not change the list element.
                // The copy is therefore put back at the same index.
                sfw sf = baseRec.listR[nRec];
                sf.sTxt = String.Copy(s);
                baseRec.listR.RemoveAt(nRec);
                if(nRec == baseRec.listR.Count)
                    baseRec.listR.Add(sf);
                else
                    baseRec.listR.Insert(nRec, sf);

            }
        }
        /// <summary>
        /// Сравнить данные с существующей базой 
        /// </summary>
        /// <param name="data">Данные фрагмента ЭКГ</param>
        /// <param name="dCorrMax">Вычисленная точность совпадения</param>
        public int CompareData(float[] data, int nStartPoint, ref double dCorrMax) {
            int rec = -1;
            dCorrMax = 0;
            int k = 0;
            try {
                #region загружаем в массив данные фрагмента

                for(int i = 0; i < m_iNumChannels12; i++) {
                    for(int j = 0; j < nPointsFragm; j++) {
                        if(!(i > 1 && i < 6)) {
                            // Example: with nStartPoint 100, point j = 0 of channel i = 6 is read
                            // from (100 + 0) * 13 + 6 = 1306 into row k = 2. Points past the end
                            // of data leave the old row values in place.
                            int n = (nStartPoint + j) * (m_iNumChannels12 + 1) + i;
                            if(n < data.Length)
                                sfSrc.dat[k, j] = data[n];
                        }
                    }
                    if(!(i > 1 && i < 6))
                        k++;
                }
                #endregion
                int n_rec = 0;
                // сравнение с записями базы
                if(baseRec.listR.Count > 0) {
                    for(int nr = 0; nr < baseRec.listR.Count; nr++) {
                        double res;
                        // Because the test below uses a strict greater-than, a tie keeps the
                        // earlier record.
                        res = optic_filter(sfSrc.dat, baseRec.listR[nr].dat, nPointsFragm, m_iNumChannels8);
                        if(dCorrMax < res) {
                            dCorrMax = res;
                            n_rec = nr;
                        }
                    }
                    // A record counts as a match only when the best score is above 0.9. dCorrMax
                    // still reports the best score when nothing matches.
                    if(dCorrMax > 0.9)
                        rec = n_rec;
                }
            }
            catch(Exception exp) {
                // Any failure is rethrown as a SystemException carrying only the original message.
                throw new SystemException(exp.Message);
            }

            return rec;
        }

        /// <summary>
        /// получить библиотеку целиком
        /// </summary>
        public basaRecordsPQRST GetbasaRecords {
            // This returns the live library object itself. Changes made through it are what
            // SaveBaseOnDisk writes.
            get { return baseRec; }
        }
        /// <summary>
        /// Метод, вычисляющий точность совпадения существующей записи и выбранного PQRS
        /// </summary>
        /// <param name="dSrcMassive">Массив фрагмента</param>
        /// <param name="dBaseMassive"> Массив точек базы</param>
        /// <param name="nPoints">Число точек</param>
        /// <param name="nLines">Число каналов</param>
        double optic_filter(double[,] dSrcMassive, double[,] dBaseMassive, int nPoints, int nLines) {
            // For each of the nLines rows this computes the Pearson correlation between the two
            // fragments, then averages the results. The score lies between -1 and 1.
            double i, j, n, plus, plusswap, mod, modswap, obr, spa, y;
            double res, sumres = 0.0;
            for(int k = 0; k < nLines; k++) {
                //vuchet covariii;
                res = spa = plus = modswap = plusswap = mod = obr = 0.0;
                for(n = 0; n < nPoints; n++) {
                    i = (double)dSrcMassive[k, (int)n];
                    j = (double)dBaseMassive[k, (int)n];

                    plus += i;
                    plusswap += j;
                    modswap += i * j;
                    mod += i * i;
                    obr += j * j;

                }
                //начиннаем вычислять коэф корреляции ;

                double avrg1;
                double avrg2;
                // The means come from the sums built in the first pass.
                avrg1 = plus / nPoints;
                avrg2 = plusswap / nPoints;
                res = 0;
                // mod and obr are reset so that the second pass accumulates centred sums of
                // squares, which give the variances.
                mod = obr = 0.0;
                for(int num = 0; num < nPoints; num++) {
                    res += (dSrcMassive[k, num] - avrg1) * (dBaseMassive[k, num] - avrg2);

                    mod += (dSrcMassive[k, num] - avrg1) * (dSrcMassive[k, num] - avrg1);
                    obr += (dBaseMassive[k, num] - avrg2) * (dBaseMassive[k, num] - avrg2);
                }
                spa = mod * obr;
                // A row with zero variance adds nothing but still counts in the divisor. Example:
                // seven rows with r = 1 and one flat row give 7 / 8 = 0.875, which falls below
                // CompareData's 0.9 threshold.
                if(spa > 0) {
                    spa = Math.Sqrt(spa);
                    y = res / spa;
                    sumres += y;
                }
            }
            return sumres / nLines;
        }

        /// <summary>
        /// Допускает при чтении библиотеки только типы записей
        /// </summary>
        private sealed class RecordsBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                // Type.GetType returns null for an unknown name, and null matches none of the four
                // allowed types, so it is rejected too.
                Type t = Type.GetType(typeName + ", " + assemblyName, false);
                if(t == typeof(basaRecordsPQRST) || t == typeof(sfw) ||
                            t == typeof(sfw[]) || t == typeof(List<sfw>))
                    return t;
                throw new SerializationException("Недопустимый тип в библиотеке записей.");
            }
        }

        [Serializable]
        public struct sfw {
            /// <summary>
            /// Rows are the stored channels and columns are the points of the fragment.
            /// </summary>
            public double[,] dat;
            public string sTxt;
            public sfw(int nChann, int nPoint) {
                dat = new double[nChann, nPoint];
                sTxt = "";
            }
        }
        [Serializable]
        public class basaRecordsPQRST {
            public List<sfw> listR = new List<sfw>();

            /// <summary>
            /// Returns true when a record has the same text and all 8 × 320 values are equal. The
            /// loop bounds are fixed at the library's fragment size rather than read from dat.
            /// </summary>
            public bool FindEqvRecord(sfw sf) {
                bool flag = false;
                for(int n1 = 0; n1 < listR.Count; n1++) {
                    sfw sb = listR[n1];
                    if(sf.sTxt.Equals(sb.sTxt)) {
                        bool fl = true;
                        for(int i = 0; i < 8; i++) {
                            for(int j = 0; j < 320; j++) {
                                if(sf.dat[i, j] != sb.dat[i, j]) {
                                    fl = false;
                                    break;
                                }
                            }
                            if(!fl)
                                break;
                        }
                        if(fl) {
                            flag = true;
                            break;
                        }
                    }
                }
                return flag;
            }
        }
    }
}
