using System;
using System.Collections;
using System.Linq;

namespace ECG
{
    /// <summary>
    /// Knowledge base of rhythm-pattern samples. Records are kept in insertion order, and an index
    /// into MassiveData is the record's position.
    /// </summary>
    [Serializable]
    public class basaExpert
    {
        /// <summary>
        /// Поиск объекта в базе данных
        /// </summary>
        /// <param name="sf">объект для поиска </param>
        /// <returns>true если найден объект</returns>
        public bool FindEquialObjects(sfw sf)
        {
            // Matches on the key text alone, using current-culture comparison. Code, doctor and
            // samples are not compared, so two records with the same key but different diagnoses
            // count as equal here.
            if (MetkaData.Count > 0)
            {
                foreach (sfw sr in MetkaData)
                {
                    if (sr.sTxt.Equals(sf.sTxt, StringComparison.CurrentCulture))
                        return true;
                }
            }
            return false;
        }

        private ArrayList MetkaData = new ArrayList();
        /// <summary>
        /// массив данных объектов в базе данных
        /// </summary>
        public ArrayList MassiveData
        {
            // Returns the live list rather than a copy, so callers that add or remove through it
            // change the base directly.
            get
            {
                return MetkaData;
            }
        }

        /// <summary>
        /// текущий указатель на записи
        /// </summary>
        int currentpos = 0;

        /// <summary>
        /// возвращает и устанавливает текущее положение указателя для обращения к записам базы данных
        /// </summary>
        public int currentPos
        {
            get { return currentpos; }
            set { currentpos = value; }
        }
        /// <summary>
        /// Количество всех записей в базе данных
        /// </summary>
        public int AllRecords
        {
            // This is the number of records, not the highest index: valid positions run from 0 to
            // AllRecords - 1.
            get
            {
                return MetkaData.Count;
            }

        }
        /// <summary>
        /// Добавление объекта в базу данных
        /// </summary>
        /// <param name="sf"></param>
        public void AddData(sfw sf)
        {
            MetkaData.Add(sf);
        }
        sfw pSfw;
        /// <summary>
        /// возвращает объект из базы данных
        /// </summary>
        /// <param name="currpos"></param>
        /// <returns>объект базы данных</returns>
        public sfw GetObjectExpertBase(int currpos)
        {
            // The copy constructor duplicates the sample array and the strings, so editing the
            // returned record leaves the stored one unchanged. An out-of-range index throws from
            // the list.
            pSfw = new sfw(200, (sfw)MetkaData[currpos]);
            return pSfw;
        }

        double[] d;
        /// <summary>
        /// Возвращает данные объекта базы данных
        /// </summary>
        /// <param name="currpos"></param>
        /// <returns>данные объекта</returns>
        public double[] GetDataExpertBase(int currpos)
        {
            // Only the first 200 samples are copied. A stored record with fewer than 200 samples
            // throws IndexOutOfRangeException here.
            d = new double[200];
            sfw s = (sfw)MetkaData[currpos];
            for (int i = 0; i < 200; i++)
            {
                d[i] = s.dat[i];
            }
            return d;
        }

        /// <summary>
        /// удаляет текущую запись из ExpertBase
        /// </summary>
        /// <param name="index">текущий указатель</param>
        public void deleteCurrentRecord(int index)
        {
            // An index at or past the end, or any index on an empty base, is ignored without
            // error. A negative index still throws from RemoveAt.
            if (MetkaData.Count > 0)
            {
                if (index < MetkaData.Count)
                {
                    MetkaData.RemoveAt(index);
                }
            }
        }
        /// <summary>
        /// вставляет запись в базу данных
        /// </summary>
        /// <param name="sf">struct элемент базы знаний</param>
        /// <param name="index">место в списке</param>
        public void insertRecord(sfw sf, int index)
        {
            // When the base is empty the record becomes its first entry. Otherwise an index at or
            // past the end appends the record instead of throwing.
            if (MetkaData.Count > 0)
            {
                if (index < MetkaData.Count)
                {
                    MetkaData.Insert(index, sf);
                }
                else
                {
                    MetkaData.Add(sf);
                }
            }
            else
            {
                MetkaData.Add(sf);
            }
        }
        /// <summary>
        /// проверка добавления эквивалентной записи 
        /// эквивалентность определяется по списку параметров и сгустка
        /// только диагноз должен быть различен
        /// </summary>
        /// <param name="sf">добавляемая запись</param>
        /// <returns>истина, если найдена эквивалентная запись</returns>
        public bool FindEqvRecord(sfw sf)
        {
            bool fl = false;
            for (int i = 0; i < MetkaData.Count; i++)
            {
                sfw sr = (sfw)MetkaData[i];
                // Key, diagnosis code and doctor use ordinal equality here, unlike the
                // culture-aware check in FindEquialObjects. Any null string in the new record
                // throws.
                if (sf.sTxt.Equals(sr.sTxt) && sf.sKod.Equals(sr.sKod) && sf.sDoctor.Equals(sr.sDoctor))
                {
                    bool flMas = true;
                    // Samples must match exactly over the first 200 values, and both arrays must
                    // hold at least 200 of them.
                    for (int j = 0; j < 200; j++)
                    {
                        if (sr.dat[j] != sf.dat[j])
                        {
                            flMas = false;
                            break;
                        }
                    }
                    if (flMas)
                    {
                        fl = true;
                        break;
                    }

                }
            }
            return fl;
        }
    }
    /// <summary>
    /// структура описания образа ритмограммы
    /// </summary>
    [Serializable]
    public struct sfw
    {
        /// <summary>
        /// данные образа
        /// </summary>
        public double[] dat;
        /// <summary>
        /// текст ключа образа
        /// </summary>
        public string sTxt;
        /// <summary>
        /// Ф.И.О доктора, который добавил образ в базу
        /// </summary>
        public string sDoctor;
        /// <summary>
        /// код диагноза
        /// </summary>
        public string sKod;
        /// <summary>
        /// конструктор объекта базы данных
        /// </summary>
        /// <param name="lnDat">количество элементов массива образа ритмограммы</param>
        public sfw(int lnDat)
        {
            // All strings start empty rather than null, so the Equals calls in the search methods
            // do not throw on a freshly built record.
            dat = new double[lnDat];
            sTxt = "";
            sDoctor = "";
            sKod = "";
        }
        /// <summary>
        /// конструктор для копирования объекта
        /// </summary>
        /// <param name="lnDat"></param>
        /// <param name="sdf"></param>
        public sfw(int lnDat, sfw sdf)
        {
            // The copy takes the full length of the source array, whatever value lnDat has.
            dat = (from element in sdf.dat select element).ToArray();
            sTxt = String.Copy(sdf.sTxt);
            sDoctor = String.Copy(sdf.sDoctor);
            sKod = String.Copy(sdf.sKod);

        }
    }
}
