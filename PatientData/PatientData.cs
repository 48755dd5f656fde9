using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using DiagnostMessage;


namespace PatientData
{
    /// <summary>
    /// Данные заголовка файла записи ЭКГ.
    /// </summary>
    public class PatientData
    {
        #region ..:: Поля класса ::..

        //Строка журнала в мероприятиях. Запись для печати жирным
        const int szStrJournal = 40;
        /// <summary>
        /// The time prefix of a journal record is 8 bytes of DateTime ticks, and the text follows
        /// it.
        /// </summary>
        const int sztimeJournal = 8;

        //дата рождения пациента
        private int iBornYear;
        private int iBornMonth;
        private int iBornDay;

        //рост пациента
        public int nHeight;
        //вес пациента
        public int nWeight;
        //индекс Кетле
        public int nIndex;
        //протокол обследования
        public int nProtocol;

        //точек в секунде, для нового 400, для старого 200
        public int nPointInSecond;

        //комплексы RR для радиотелеметрии
        public int nRRms;

        //Артериальное давление
        public string sArterialPressure;

        //большая запись в конце файла
        public string sCommentLarg; 
        
        // номер телефонного центра
        public string sCentralClinic;
        
        public string sNumberTicket;
        public string sNumberTerminal;
        public string sNameFileAfterRewrite;

        //дата записи
        public int WriteYear;
        public int WriteMonth;
        public int WriteDay;
        //время записи
        public int WriteHour;
        public int WriteMinute;

        public uint filtr;//битовое поле, признаки всех примененных фильтров
        
        //признак типа, устройства с которого передается запись
        public int nTypeDevice;
        
        //количество каналов, имеет смысл только для домашней модели
        public int m_iNumChannels; 
        
        //байты для одного отсчета
        public int nBytesInPocket;
        //количество байт в записи
        public int nBytesInData;
        //количество байт в массиве комплексов
        public int nBytesInMassRR;
        //количество байт для записи комментария
        public int nBytesInComment;
        //количество байт для записи журнала пациента
        public int nBytesInJournalPat;
        
        public int nBytesInMassArtefact;

        //статистика RR интервалов
        public int periodMin;
        public int periodMax;
        public int periodMean;
        public int periodMode;
        public int periodRange;
        public int nVertexHistogram;
        public int[] nHistogram;

        /// <summary>
        /// Длительность записи в секундах
        /// </summary>
        public  int RecordDuration;
        /// <summary>
        /// количество распознанных комплексов
        /// </summary>
        public int nNumberRRComplex;
        public int AmlitudeMode;
        
        /// <summary>
        /// Capacity 128 allows names of up to 127 chars through sNamePatient.
        /// </summary>
        private StringBuilder namePatient = new StringBuilder(128);//обнаружил что fullpath может быть втрое длинней файла в котором записана строка
        private StringBuilder gender = new StringBuilder(4);
        private StringBuilder amplif = new StringBuilder(12);
        private StringBuilder speed = new StringBuilder(12);
        private StringBuilder sfh = new StringBuilder(12);
        private StringBuilder sfl = new StringBuilder(12);
        private StringBuilder sheadrate = new StringBuilder(12);

        private StringBuilder clinic = new StringBuilder(30);
        private StringBuilder comment = new StringBuilder(200);
        private StringBuilder kodsearch = new StringBuilder(8);
        private StringBuilder assistent = new StringBuilder(30); 

        /// <summary>
        /// Интервалы между комплексами в глубину записи.
        /// </summary>
        public List<int> IntervalRRcomlexes = new List<int>();
        //позиции комплексов в записи, в отсчетах
        public List<int> PositionRRcomlexes = new List<int>();
        //ширина комплексов в отсчетах
        //длина одного массива 4 байта, всего 2 равных массива
        public List<int> WidthRRcomlexes = new List<int>();
        /// <summary>
        /// Журнал отображений в мероприятиях
        /// </summary>
        public List<JournalString> listJournal = new List<JournalString>();//записи журнала

       public  List<System.Windows.Point> listFragmentECGinReport = new List<System.Windows.Point>();
        public List<PointArtefact> listPointsArtefact = new List<PointArtefact>();//массив точек артефактов

        #endregion ..:: Поля класса ::..

        /// <summary>
        /// Класс используется только для создания объектов, которые
        /// содержат все данные, которые считываются из заголовка файла.
        /// </summary>
        public PatientData()
        {
            // Set to empty so that the length checks and the concatenation in AddLargComment work
            // before a file is read.
            sCommentLarg = "";
        }

        /// <summary>
        /// Дата и время начала записи.
        /// </summary>
        public DateTime dtStartRecord { get; private set; }

        /// <summary>
        /// Дата и время окончания записи.
        /// Вычисленное время соответствует последней точке в записи.
        /// </summary>
        public DateTime dtEndRecord { get; private set; }

        /// <summary>
        /// Продолжительность записи (полная длина).
        /// </summary>
        public TimeSpan dtRangeRecord { get; private set; }

        /// <summary>
        /// Фамилия врача ассистента, выполняющего исследование.
        /// </summary>
        public string sAssistent
        {
            get
            {
                return assistent.ToString();
            }
            set
            {
                int i = assistent.Length;
                assistent.Remove(0, i);
                // The text is clipped to one less than the builder's capacity. With capacity 30
                // that keeps at most 29 chars. The same rule applies to every setter of this kind
                // below.
                if (value.Length > assistent.Capacity - 1)
                {
                    assistent.Insert(0, value.Substring(0, assistent.Capacity - 1));
                }
                else
                {
                    assistent.Insert(0, value);
                }
            }
        }//public string sAssistent

        /// <summary>
        /// Строковое свойство для роста пациента.
        /// </summary>
        public string sHeight
        {
            get
            {
                // Heights from 11 to 249 are shown. Anything else, including the 0 stored after
                // bad input, shows as empty.
                if (nHeight > 10 && nHeight < 250)
                {
                    return nHeight.ToString();
                }
                return "";
            }//get

            set
            {
                try
                {
                    // Input that does not parse, or is out of range, stores 0 and does not keep
                    // the old value.
                    int n = int.Parse(value);
                    if (n > 10 && n < 250)
                    {
                        nHeight = n;
                    }
                    else
                    {
                        nHeight = 0;
                    }
                }//try
                catch
                {
                    nHeight = 0;
                }//catch
            }//set
        }//public string sHeight	

        /// <summary>
        /// Строковое свойство для веса пациента.
        /// </summary>
        public string sWeight
        {
            get
            {
                // Weights from 11 to 349 are shown. Anything else shows as empty.
                if (nWeight > 10 && nWeight < 350)
                {
                    return nWeight.ToString();
                }
                return "";
            }//get

            set
            {
                try
                {
                    int n = int.Parse(value);
                    if (n > 10 && n < 350)
                    {
                        nWeight = n;
                    }
                    else
                    {
                        nWeight = 0;
                    }
                }//try
                catch
                {
                    nWeight = 0;
                }//catch
            }//set
        }//sWeight

        /// <summary>
        /// Строковое свойство для поискового ключа пациента.
        /// </summary>
        public string sKodSearch
        {
            get
            {
                return kodsearch.ToString();
            }
            set
            {
                int i = kodsearch.Length;
                kodsearch.Remove(0, i);
                if (value.Length > kodsearch.Capacity - 1)
                {
                    kodsearch.Insert(0, value.Substring(0, kodsearch.Capacity - 1));
                }
                else
                {
                    kodsearch.Insert(0, value);
                }
            }
        }//public string sKodSearch 

        /// <summary>
        /// Строковое свойство для Имя Отчество.
        /// </summary>
        public string sNamePatient
        {
            get
            {
                return namePatient.ToString();
            }
            set
            {
                int i = namePatient.Length;
                namePatient.Remove(0, i);
                if (value.Length > namePatient.Capacity - 1)
                {
                    namePatient.Insert(0, value.Substring(0, namePatient.Capacity - 1));
                }
                else
                {
                    namePatient.Insert(0, value);
                }
            }
        }//public string sNamePatient 

        /// <summary>
        /// Строковое свойство для пола пациента.
        /// </summary>
        public string sGender
        {
            get
            {
                return gender.ToString();
            }
            set
            {
                int i = gender.Length;
                gender.Remove(0, i);
                if (value.Length > gender.Capacity - 1)
                {
                    gender.Insert(0, value.Substring(0, gender.Capacity - 1));
                }
                else
                {
                    gender.Insert(0, value);
                }
            }
        }//public string sGender 

        /// <summary>
        /// Строковое свойство для возраста пациента.
        /// </summary>
        public string sAge
        {
            get
            {
                try
                {
                    // Age is computed by comparing dates that are moved into the year 1900, so
                    // only month and day decide whether a birthday has passed. Born 15-06-1980 and
                    // recorded 10-03-2020 gives 40 - 1 = 39. A 29 February date cannot exist in
                    // 1900, so it goes to the catch and returns "---".
                    DateTime dtBorn = new DateTime(BornYear, BornMonth, BornDay);
                    DateTime dtBorn1900 = new DateTime(1900, BornMonth, BornDay);
                    DateTime dtRecord = new DateTime(WriteYear, WriteMonth, WriteDay);
                    DateTime dtRecord1900 = new DateTime(1900, WriteMonth, WriteDay);
                    if (dtBorn.Ticks < dtRecord.Ticks)
                    {
                        int n = dtRecord.Year - dtBorn.Year;
                        if (dtRecord1900.Ticks < dtBorn1900.Ticks)
                        {
                            n--;
                        }
                        return n.ToString();
                    }
                    else
                    {
                        // A birth date on or after the recording date gives "---", not an age of
                        // zero or less.
                        return "---";
                    }
                }//try
                catch(System.Exception exc)
                { 
                    DiagnosticLog.WriteEntry(exc.Message +"\n\r" + exc.StackTrace,System.Diagnostics.EventLogEntryType.Error);;
                    return "---";
                }//catch
            }
        }//public string sAge

        /// <summary>
        /// Строковое свойство для амплитуды.
        /// </summary>
        public string sAmplif
        {
            get
            {
                return amplif.ToString();
            }
            set
            {
                int i = amplif.Length;
                amplif.Remove(0, i);
                if (value.Length > amplif.Capacity - 1)
                {
                    amplif.Insert(0, value.Substring(0, amplif.Capacity - 1));
                }
                else
                {
                    amplif.Insert(0, value);
                }
            }
        }//public string sAmplif

        /// <summary>
        /// Строковое свойство для скорости.
        /// </summary>
        public string sSpeed
        {
            get
            {
                return speed.ToString();
            }
            set
            {
                int i = speed.Length;
                speed.Remove(0, i);
                if (value.Length > speed.Capacity - 1)
                {
                    speed.Insert(0, value.Substring(0, speed.Capacity - 1));
                }
                else
                {
                    speed.Insert(0, value);
                }
            }
        }//public string sSpeed

        /// <summary>
        /// Строковое свойство для ЧСС.
        /// </summary>
        public string sHeadRate
        {
            get
            {
                return sheadrate.ToString();
            }
            set
            {
                int i = sheadrate.Length;
                sheadrate.Remove(0, i);
                if (value.Length > sheadrate.Capacity - 1)
                {
                    sheadrate.Insert(0, value.Substring(0, sheadrate.Capacity - 1));
                }
                else
                {
                    sheadrate.Insert(0, value);
                }
            }
        }//public string sHeadRate

        /// <summary>
        /// Строковое свойство для ФВЧ.
        /// </summary>
        public string sFilterHigh
        {
            get
            {
                return sfh.ToString();
            }
            set
            {
                int i = sfh.Length;
                sfh.Remove(0, i);
                if (value.Length > sfh.Capacity - 1)
                {
                    sfh.Insert(0, value.Substring(0, sfh.Capacity - 1));
                }
                else
                {
                    sfh.Insert(0, value);
                }
            }
        }//public string sFilterHigh

        /// <summary>
        /// Строковое свойство для ФНЧ.
        /// </summary>
        public string sFilterLow
        {
            get
            {
                return sfl.ToString();
            }
            set
            {
                int i = sfl.Length;
                sfl.Remove(0, i);
                if (value.Length > sfl.Capacity - 1)
                {
                    sfl.Insert(0, value.Substring(0, sfl.Capacity - 1));
                }
                else
                {
                    sfl.Insert(0, value);
                }
            }
        }//public string sFilterLow

        /// <summary>
        /// Строковое свойство для клиники.
        /// </summary>
        public string sClinic
        {
            get
            {
                return clinic.ToString();
            }
            set
            {
                int i = clinic.Length;
                clinic.Remove(0, i);
                if (value.Length > clinic.Capacity - 1)
                {
                    clinic.Insert(0, value.Substring(0, clinic.Capacity - 1));
                }
                else
                {
                    clinic.Insert(0, value);
                }
            }
        }//public string sClinic

        /// <summary>
        /// Строковое свойство для комментария.
        /// </summary>
        public string sComment
        {
            get
            {
                return comment.ToString();
            }
            set
            {
                int i = comment.Length;
                comment.Remove(0, i);
                if (value.Length > comment.Capacity - 1)
                {
                    comment.Insert(0, value.Substring(0, comment.Capacity - 1));
                }
                else
                {
                    comment.Insert(0, value);
                }
            }
        }//public string sComment

        /// <summary>
        /// Строковое свойство для даты записи.
        /// </summary> 
        public string sRecordTime
        {
            get
            {
                return string.Format("{0:00}:{1:00}  {2:00}-{3:00}-{4}",WriteHour, WriteMinute,WriteDay,WriteMonth,WriteYear);
            }//get
        }//public string sRecordTime

        /// <summary>
        /// Строковое свойство для длительности записи.
        /// </summary>
        public string sRecordRange
        {
            get
            {
                return string.Format("{0:00}:{1:00}:{2:00}", dtRangeRecord.Hours, dtRangeRecord.Minutes, dtRangeRecord.Seconds);
            }//get
        }//public string sRecordRange

        /// <summary>
        /// Строковое свойство времени окончания записи.
        /// </summary>
        public string sRecordEnd
        {
            get
            {
                return string.Format("{0:00}:{1:00}  {2:00}-{3:00}-{4}", dtEndRecord.Hour, dtEndRecord.Minute, dtEndRecord.Day, dtEndRecord.Month, dtEndRecord.Year);
            }//get
        }//public string sRecordEnd

        /// <summary>
        /// Год рождения пациента(или другого лица) с проверкой
        /// правильности введенной даты.
        /// </summary>
        public int BornYear
        {
            get
            {
                return this.iBornYear;
            }//get
            set
            {
                this.iBornYear = value;
                // Any year up to 1900 is stored as 1900, which also stands for an unknown birth
                // year.
                if (this.iBornYear < 1901)
                {
                    this.iBornYear = 1900;
                }//if
                return;
            }//set
        }//public int BornYear
        /// <summary>
        /// Месяц рождения пациента(или другого лица) с проверкой
        /// правильности введенной даты.
        /// </summary>
        public int BornMonth
        {
            get
            {
                return this.iBornMonth;
            }//get
            set
            {
                this.iBornMonth = value;
                // Month 0 or above 12 becomes 1. Negative values are stored unchanged.
                if ((this.iBornMonth == 0) || (this.iBornMonth > 12))
                {
                    this.iBornMonth = 1;
                }
                return;
            }//set
        }//public int BornMonth

        /// <summary>
        /// День рождения пациента(или другого лица) с проверкой
        /// правильности введенной даты.
        /// </summary>
        public int BornDay
        {
            get
            {
                return this.iBornDay;
            }//get
            set
            {
                this.iBornDay = value;
                // Day 0 or above 31 becomes 1. The day is not checked against the month, so 31-02
                // passes here.
                if ((this.iBornDay == 0) || (this.iBornDay > 31))
                {
                    this.iBornDay = 1;
                }
                return;
            }//set
        }//public int BornDay

        /// <summary>
        /// Строковое свойство для определения фамилии и инициалов пациента.
        /// </summary>
        public string sPatientName_Born
        {
            get
            {
                return sNamePatient + ", " + sGender + ", " + string.Format("{0:00}-{1:00}-{2}", BornDay, BornMonth, BornYear);
            }//get
        }//sPatientName_Born

        /// <summary>
        /// Строковое свойство для заголовка всех страниц печати.
        /// </summary>
        public string sHeaderPrintPage
        {
            get
            {
                string strTrend = "";
                // Bit 0x100 of filtr marks that the trend was removed. The header then says so,
                // and otherwise prints a single space.
                if ((filtr & 0x100) != 0)
                {
                    strTrend = "Тренд устранен";
                }
                else { strTrend = " "; } //if

                return @"ЭКГ: " + sNamePatient + "; Пол:" + sGender + "; Возраст: " + sAge + ";   " + "Рост: " + sHeight + "  Вес: " + sWeight + "  ;записана:  " + sRecordTime + ";\r\n" + sAmplif + "; " + sSpeed + "; ФВЧ=" + sFilterHigh + ",ФНЧ=" + sFilterLow + "," + strTrend + "    " + sClinic + ";[" + sAssistent + "]";
            }//get
        }//public string sHeaderPrintPage

        /// <summary>
        /// Метод вызывается для печати изображения заводского идентификатара
        /// ЭКГ, выравнивается к правому краю листа.
        /// </summary>
        /// <param name="flPrintLandscape">флаг альбомности.</param>
        /// <param name="g">графический контекст.</param>
        public void PrintFactory(Graphics g, bool flPrintLandscape)
        {
            string TypeTransmit;

            // Device type 13 is printed as radio telemetry. Every other type is printed as
            // telephone transmission.
            if (nTypeDevice == 13)
            {
                TypeTransmit = "  [ Радиотелеметрия ]   ";
            }
            else
            {
                TypeTransmit = "  [ Передача по телефону ]   ";
            }//if

            GraphicsPath pathFactory = new GraphicsPath();
            float x1, x2, x3, x4;
            // The strings are laid out vertically. These x values are positions along the text
            // direction, shifted by 300 in landscape.
            if (flPrintLandscape == true)
            {
                x1 = 300;
                x2 = 450;
                x3 = 650;
                x4 = 950;
            }
            else
            {
                x1 = 0;
                x2 = 150;
                x3 = 450;
                x4 = 750;
            }//if flPrintLandscape

            pathFactory.AddString("TELECARD" + new string('®', 1), new FontFamily("Arial"), (int)FontStyle.Bold /*nFontStyle*/, 16 /*dbsz*/, new PointF(0, x1), new StringFormat(StringFormatFlags.DirectionVertical));
            pathFactory.AddString(TypeTransmit, new FontFamily("Arial"), (int)FontStyle.Regular /*nFontStyle*/, 14 /*dbsz*/, new PointF(0, x2), new StringFormat(StringFormatFlags.DirectionVertical));
            pathFactory.AddString("ДДЦ: [" + sCentralClinic + "]", new FontFamily("Arial"), (int)FontStyle.Regular /*nFontStyle*/, 14 /*dbsz*/, new PointF(0, x3), new StringFormat(StringFormatFlags.DirectionVertical));
            pathFactory.AddString("www.ecg-vendor.example", new FontFamily("Arial"), (int)FontStyle.Regular /*nFontStyle*/, 8 /*dbsz*/, new PointF(0, x4), new StringFormat(StringFormatFlags.DirectionVertical));

            Matrix matrixFactorytelecard = new Matrix();
            // Rotating 180 degrees about (16, 500) turns the vertical text around so that it reads
            // from the other edge of the sheet.
            matrixFactorytelecard.RotateAt(180, new PointF(16, 500));
            pathFactory.Transform(matrixFactorytelecard);

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.FillPath(System.Drawing.Brushes.Black, pathFactory);

        }//public void PrintFactory(Graphics g, bool flPrintLandscape)

        /// <summary>
        /// Метод для разбора заголовка файла
        /// </summary>
        /// <param name="sFile">Полное имя файла с путем</param>
        /// <exception cref="System.SystemException"> Неправильный формат файла.</exception> 
        public void ParseHeaderFile(string sFile)
        {
            FileStream fsHeader = null;
            try
            {
                fsHeader = File.OpenRead(sFile);
                // The file length is cast to int, so sizes are handled only up to int range.
                int nSizeFile = (int)fsHeader.Length;
                byte[] arrBytes = new byte[516];
                    
                // считываем все 516 байт заголовка, заполняем поля класса PatientData
                //что можно успешно преобразовать читаем, остальное не трогаем
                fsHeader.Read(arrBytes, 0, 516);

                    //данные о пациенте, для стационарной записи должны быть, для домашней нет
                    //но это не значит что дома, эти данные вообще не записываются в запись
                    try
                    {
                        BornYear = BitConverter.ToInt32(arrBytes, 140);
                    }//try
                    catch
                    {
                        BornYear = 1900;
                    }//catch
                    // The setter already maps years below 1901 to 1900. This check also sends
                    // anything past 2050 to 1900.
                    if (BornYear < 1900 || BornYear > 2050)
                    {
                        BornYear = 1900;
                    }//if

                    try
                    {
                        BornMonth = BitConverter.ToInt32(arrBytes, 144);
                    }//try
                    catch
                    {
                        BornMonth = 1;
                    }//catch
                    if (BornMonth < 1 || BornMonth > 12)
                    {
                        BornMonth = 1;
                    }//if

                    try
                    {
                        BornDay = BitConverter.ToInt32(arrBytes, 148);
                    }//try
                    catch
                    {
                        BornDay = 1;
                    }//catch
                    if (BornDay < 1 || BornDay > 31)
                    {
                        BornDay = 1;
                    }//if

                    // Byte 152 is the gender flag: 0 means male, and any other value means female.
                    // SetDataInHeader writes it back as 0 or 1.
                    if (arrBytes[152] == 0)
                    {
                        sGender = "М";
                    }//if
                    else
                    {
                        sGender = "Ж";
                    }//else

                    //читаем ФИО пациента
                    int i = 0;
                    // Scans for the zero terminator of the name starting at offset 90. If no
                    // terminator appears within 46 bytes, the length is reset to 0 and the default
                    // name "Пациент" is used.
                    while (arrBytes[i + 90] > 0)
                    {
                        i++;
                        if (i > 45)
                        {
                            i = 0;
                            break;
                        }//if
                    }//while
                    if (i > 0)
                    {
                        sNamePatient = Encoding.GetEncoding(1251).GetString(arrBytes, 90, i);
                    }//if
                    else
                    {
                        sNamePatient = "Пациент";
                    }//else

                    //читаем клинику
                    i = 0;
                    // The clinic field starts at 52. A missing terminator within 30 bytes gives an
                    // empty clinic.
                    while (arrBytes[i + 52] > 0)
                    {
                        i++;
                        if (i > 29)
                        {
                            i = 0;
                            break;
                        }//if
                    }//while
                    if (i > 0)
                    {
                        sClinic = Encoding.GetEncoding(1251).GetString(arrBytes, 52, i);
                    }//if
                    else
                    {
                        sClinic = "";
                    }//else

                    //код ключ для поиска, который вводится оператором
                    i = 0;
                    // The search code starts at 82 and is read as empty when no terminator appears
                    // within 9 bytes.
                    while (arrBytes[i + 82] > 0)
                    {
                        i++;
                        if (i > 8)
                        {
                            i = 0;
                            break;
                        }//if
                    }//while

                    if (i > 0)
                    {
                        sKodSearch = Encoding.GetEncoding(1251).GetString(arrBytes, 82, i);
                    }//if
                    else
                    {
                        sKodSearch = "";
                    }//else

                    //читаем комментарий
                    i = 0;
                    // The comment starts at 153 and is given the default text when it is empty or
                    // unterminated within 199 bytes.
                    while (arrBytes[i + 153] > 0)
                    {
                        i++;
                        if (i > 198)
                        {
                            i = 0;
                            arrBytes[i] = 0;
                            break;
                        }
                    }
                    if (i > 0)
                    {
                        sComment = Encoding.GetEncoding(1251).GetString(arrBytes, 153, i);
                    }//if
                    else
                    {
                        sComment = "Комментарии...";
                    }//else

                    //фамилия ассистента, если имеется в заголовке файла
                    i = 0;
                    // The assistant field starts at 400. An unterminated field is read as empty.
                    while (arrBytes[i + 400] > 0)
                    {
                        i++;
                        if (i > 29)
                        {
                            i = 0;
                            arrBytes[i] = 0;
                            break;
                        }//if
                    }//while
                    if (i > 0)
                    {
                        sAssistent = Encoding.GetEncoding(1251).GetString(arrBytes, 400, i);
                    }//if
                    else
                    {
                        sAssistent = "";
                    }//else

                    // читаем Артериальное давление
                    i = 0;
                    // Blood pressure starts at 44. When it is empty or unterminated, it reads as
                    // "неуст.".
                    while (arrBytes[i + 44] > 0)
                    {
                        i++;
                        if (i > 29)
                        {
                            i = 0;
                            arrBytes[i] = 0;
                            break;
                        }
                    }
                    if (i > 0)
                    {
                        sArterialPressure = Encoding.GetEncoding(1251).GetString(arrBytes, 44, i);
                    }
                    else
                    {
                        sArterialPressure = "неуст.";
                    }

                    //дата записи
                    WriteYear = BitConverter.ToInt16(arrBytes, 378);
                    WriteMonth = BitConverter.ToInt16(arrBytes, 380);
                    WriteDay = BitConverter.ToInt16(arrBytes, 384);
                    WriteHour = BitConverter.ToInt16(arrBytes, 386);
                    WriteMinute = BitConverter.ToInt16(arrBytes, 388);
                    // An impossible date or time throws here. The outer catch rethrows it as
                    // SystemException, so the caller sees a format error and no partial duration.
                    dtStartRecord = new DateTime(WriteYear, WriteMonth, WriteDay, WriteHour, WriteMinute, 0);

                    try
                    {
                        new DateTime(WriteYear, WriteMonth, WriteDay, WriteHour, WriteMinute, 0);
                    }
                    catch
                    {
                        //Неправильный формат файла
                        throw new System.SystemException("Неправильный формат файла");
                    }//TRY,CATH

                    //семейство устройства, стационарное или домашнее
                    nTypeDevice = BitConverter.ToInt32(arrBytes, 4);
                    //временное решение эти параметры для AR3
                    m_iNumChannels = BitConverter.ToInt32(arrBytes, 360);
                    // The offset is the value of szStrJournal, which is 40. Changing that constant
                    // moves where this field is read and written.
                    nBytesInPocket = BitConverter.ToInt32(arrBytes, szStrJournal);
                    nBytesInData = BitConverter.ToInt32(arrBytes, 356);
                    nBytesInMassRR = BitConverter.ToInt32(arrBytes, 364);

                    nPointInSecond = BitConverter.ToInt32(arrBytes, 372);
                    // Only 200 and 400 points per second are accepted from the file. Other values
                    // fall back to 200 for device 14 and to 400 for any other device.
                    if ((nPointInSecond != 200) && (nPointInSecond != 400))
                    {
                        //это для старого формата файлов
                        //у HeartMonitor-a точек в секунде 200
                        if (nTypeDevice == 14)
                        {
                            nPointInSecond = 200;
                        }//if
                        else
                        {
                            nPointInSecond = 400;
                        }//else
                    }//if

                    // The duration is trusted only when the data holds more than ten frames.
                    // Otherwise both start and end are set to the current time, and dtRangeRecord
                    // keeps its previous value.
                    if (nBytesInData > (nBytesInPocket + 1) * 10)
                    {
                        // A frame is nBytesInPocket + 1 bytes. RecordDuration is truncated to
                        // whole seconds by the two integer divisions.
                        RecordDuration = (nBytesInData / (nBytesInPocket + 1));//длинна файла в кадрах
                        RecordDuration /= nPointInSecond;//длинна файла в секундах
                        // The frame count is computed in long so that multiplying by 10,000,000
                        // ticks per second does not overflow int. Worked example: 2,400,000 data
                        // bytes with nBytesInPocket = 1 give 1,200,000 frames. At 400 points per
                        // second that is 3,000 s, which is 30,000,000,000 ticks.
                        dtRangeRecord = new TimeSpan((long)nBytesInData / (long)(nBytesInPocket + 1) * (long)10000000 / (long)nPointInSecond);
                        dtEndRecord = dtStartRecord.Add(dtRangeRecord);
                    }//if
                    else
                    {
                        dtStartRecord = DateTime.Now;
                        dtEndRecord = DateTime.Now;
                    }//else

                    //если кол-во комплексов не кратно реальной длительности, то ставим массив комплексов равным 0
                    if ((nBytesInMassRR / 8 > nBytesInData / ((nBytesInPocket + 1) * 1 * 50)) || (nBytesInMassRR < 0))
                    {
                        nBytesInMassRR = 0;
                    }//if

                    //чтение комплексов
                    if (nBytesInMassRR > 0)
                    {
                        // The sections after the 516-byte header follow in a fixed order: data,
                        // complexes, comment, journal, artefacts. Each seek offset is the sum of
                        // all the sizes before it.
                        fsHeader.Seek(516 + nBytesInData, SeekOrigin.Begin);

                        byte[] arr = new byte[4];
                        nNumberRRComplex = 0;
                        PositionRRcomlexes.Clear();
                        WidthRRcomlexes.Clear();
                        IntervalRRcomlexes.Clear();

                        // Each complex on disk is 8 bytes: a 4-byte position in samples followed
                        // by a 4-byte width.
                        for (int l = 0; l < nBytesInMassRR / 8; l++)
                        {
                            fsHeader.Read(arr, 0, 4);
                            int nNM1 = System.BitConverter.ToInt32(arr, 0);
                            PositionRRcomlexes.Add(nNM1);
                            fsHeader.Read(arr, 0, 4);
                            int nNW1 = System.BitConverter.ToInt32(arr, 0);
                            WidthRRcomlexes.Add(nNW1);
                            if (l > 0)
                            {
                                // Interval in milliseconds from consecutive positions. Two beats
                                // 400 samples apart at 400 points per second give 400*1000/400 =
                                // 1000 ms. The first complex has no interval, so this list is one
                                // shorter than the position list.
                                IntervalRRcomlexes.Add((PositionRRcomlexes[l] - PositionRRcomlexes[l - 1])*1000 / nPointInSecond);
                            }//if
                            nNumberRRComplex++;
                        }//for
                    }//if
                    else
                    {
                        if (nBytesInData == 0)
                        {
                            // When the header gives no data length and there are no complexes,
                            // everything after the 516-byte header is taken as data.
                            nBytesInData = (int)(nSizeFile - 516);
                        }//if
                    }//else

                    //чтение комментария
                    //длина холтерорских файлов с патологиями подсчитана неправильно
                    sCommentLarg = "";
                    nBytesInComment = BitConverter.ToInt32(arrBytes, 368);
                    // The comment size is clamped to the bytes actually left after data and
                    // complexes. A negative value or one that overruns the file becomes 0.
                    if ((nBytesInComment > (nSizeFile - (516 + nBytesInData + nBytesInMassRR))) || (nBytesInComment < 0))
                    {
                        nBytesInComment = 0;
                    }//if

                    if (nBytesInComment > 0)
                    {
                        //массив комментариев
                        char[] tmp = new char[nBytesInComment / 2];
                        byte[] arrComment = new byte[nBytesInComment];
                        fsHeader.Seek(516 + nBytesInData + nBytesInMassRR, SeekOrigin.Begin);
                        fsHeader.Read(arrComment, 0, nBytesInComment);

                        // A first char of zero means no comment text was stored, and the
                        // placeholder "-------" is shown instead.
                        if (arrComment[0] != 0 || arrComment[1] != 0)
                        {// записи комментария в файле может и не быть
                            for (int i1 = 0; i1 < nBytesInComment / 2; i1++)
                            {
                                tmp[i1] = BitConverter.ToChar(arrComment, i1 * 2);
                            }//for

                            string sTmpComment = new string(tmp);
                            sCommentLarg = sTmpComment;
                        }//if
                        else
                        {
                            sCommentLarg = "-------";
                        }//else
                    }//if

                    //журнал отображений пациенту
                    listJournal.Clear();
                    nBytesInJournalPat = BitConverter.ToInt32(arrBytes, 448);
                    // A journal size over 5000 bytes is treated as corrupt and ignored.
                    if (nBytesInJournalPat > 5000)
                    {
                        nBytesInJournalPat = 0;
                    }
                    if (nBytesInJournalPat > 0)
                    {
                        //количество записей журнала
                        int k = nBytesInJournalPat / 88;
                        if (k > 0)
                        {
                            fsHeader.Seek(516 + nBytesInData + nBytesInMassRR + nBytesInComment, SeekOrigin.Begin);
                            byte[] arr = new byte[nBytesInJournalPat];
                            char[] arrJournal = new char[szStrJournal];
                            for (int l = 0; l < k; l++)
                            {
                                fsHeader.Read(arr, 0, 88);
                                Int64 tt = BitConverter.ToInt64(arr, 0);
                                DateTime dt = new DateTime(tt);
                                for (int l1 = 0; l1 < szStrJournal; l1++)
                                {
                                    // Char l1 starts after the 8-byte tick prefix. For example,
                                    // char 3 is at bytes 14 and 15.
                                    arrJournal[l1] = BitConverter.ToChar(arr, l1 * 2 + sztimeJournal);

                                }
                                string strJournal = new string(arrJournal);
                                JournalString PrintRec = new JournalString(dt,strJournal);
                                listJournal.Add(PrintRec);
                            }//for
                        }//if
                    }//if 
          
                    //чтение точек артефактов
                    listPointsArtefact.Clear();

                    nBytesInMassArtefact = BitConverter.ToInt32(arrBytes, 452);
                    // An artefact size over 2000 bytes is ignored. Each 8-byte entry holds a
                    // 4-byte start followed by a 4-byte length.
                    if (nBytesInMassArtefact > 2000)
                    {
                        nBytesInMassArtefact = 0;
                    }

                    if (nBytesInMassArtefact > 0)
                    {
                        fsHeader.Seek(516 + nBytesInData + nBytesInMassRR + nBytesInComment + nBytesInJournalPat, SeekOrigin.Begin);
                        byte[] arr = new byte[8];
                        int start, length;
                       
                        for (int l = 0; l < nBytesInMassArtefact / 8; l++)
                        {
                            fsHeader.Read(arr, 0, 8);
                            start = BitConverter.ToInt32(arr, 0);
                            length = BitConverter.ToInt32(arr, 4);

                            listPointsArtefact.Add(new PointArtefact(start, length));
                        
                        }//for
                    }//if
                   
                 
                    nHeight = BitConverter.ToInt32(arrBytes, 432);
                    nWeight = BitConverter.ToInt32(arrBytes, 436);
                    nIndex = BitConverter.ToInt32(arrBytes, 440);
                    nProtocol = BitConverter.ToInt32(arrBytes, 444);

                    sNumberTicket = "0";
                    sNumberTerminal = "0";
            }//try
            catch (Exception exc)
            {
                // Every failure leaves as SystemException with only the message, so callers cannot
                // tell I/O errors from format errors by type.
                throw new SystemException(exc.Message);
            }//catch
            finally
            {
                // The stream is closed on every path, including when an exception is thrown.
                if (fsHeader != null)
                {
                  fsHeader.Close();
                }
            }
 
        }//public void ParseHeaderFile(string sFile)


        /// <summary>
        /// Метод записывает данные из класса в 516 байтовый массив. С целью минимального
        /// изменения заголовка.
        /// </summary>
        /// <param name="bTmp"></param>
        public void SetDataInHeader(byte[] bTmp)
        {
            //сохранения изменений в заголовке файла
            int i = 0;
            // Code page 1251 is one byte per char, so the byte index matches the string index. The
            // break after index 49 keeps the name within bytes 90-139 and its terminator at 139 at
            // most, just before the birth year at 140.
            byte[] arrTmp = Encoding.GetEncoding(1251).GetBytes(sNamePatient);
            //ФИО пациента, 90 байт от начала
            for (i = 0; i < sNamePatient.Length; i++)
            {
                bTmp[i + 90] = arrTmp[i];
                if (i > 48)
                {
                    break;
                }//if
            }//for
            // When the loop runs to the end, i equals the text length, and the terminator goes
            // right after the text.
            bTmp[i + 90] = 0x00;

            arrTmp = Encoding.GetEncoding(1251).GetBytes(sClinic);
            //клиника, 52 байт смещение
            for (i = 0; i < sClinic.Length; i++)
            {
                // Clinic bytes 52-81 at most, with the terminator at 81, just before the search
                // code at 82.
                bTmp[i + 52] = arrTmp[i];
                if (i > 28)
                {
                    break;
                }//if
            }//for
            bTmp[i + 52] = 0x00;

            arrTmp = Encoding.GetEncoding(1251).GetBytes(sKodSearch);
            //поисковый код
            for (i = 0; i < sKodSearch.Length; i++)
            {
                // The search code uses at most bytes 82-89, keeping its terminator before the name
                // at 90.
                bTmp[i + 82] = arrTmp[i];
                if (i > 6)
                {
                    break;
                }//if
            }//for
            bTmp[i + 82] = 0x00;

            arrTmp = Encoding.GetEncoding(1251).GetBytes(sComment);
            //комментарии смещения менять не нужно
            for (i = 0; i < sComment.Length; i++)
            {
                // The comment uses at most bytes 153-352, including its terminator.
                bTmp[i + 153] = arrTmp[i];
                if (i > 198)
                {
                    break;
                }//if
            }//for
            bTmp[i + 153] = 0x00;

            arrTmp = Encoding.GetEncoding(1251).GetBytes(sAssistent);
            //Фамилия врача-ассистента смещения менять не нужно
            for (i = 0; i < sAssistent.Length; i++)
            {
                // The assistant's name uses at most bytes 400-430, including its terminator, so it
                // ends before the height at 432.
                bTmp[i + 400] = arrTmp[i];
                if (i > 29)
                {
                    break;
                }//if
            }//for
            bTmp[i + 400] = 0x00;

            //артериальное давление
            arrTmp = Encoding.GetEncoding(1251).GetBytes(sArterialPressure);
            for (i = 0; i < sArterialPressure.Length; i++)
            {
                // Blood pressure is limited to 8 bytes at 44-51, which puts its terminator before
                // the clinic at 52.
                bTmp[i + 44] = arrTmp[i];
                if (i > 6)
                {
                    break;
                }//if
            }//for
            bTmp[i + 44] = 0x00;

            arrTmp = BitConverter.GetBytes(BornDay);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 148] = arrTmp[i];
            }//for

            arrTmp = BitConverter.GetBytes(BornMonth);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 144] = arrTmp[i];
            }//for

            arrTmp = BitConverter.GetBytes(BornYear);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 140] = arrTmp[i];
            }//for

            if (sGender == "М")
            {
                bTmp[152] = 0;
            }//if
            else
            {
                bTmp[152] = 1;
            }//else

            arrTmp = BitConverter.GetBytes(nHeight);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 432] = arrTmp[i];
            }//for
            
            arrTmp = BitConverter.GetBytes(nWeight);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 436] = arrTmp[i];
            }//for

            arrTmp = BitConverter.GetBytes(nIndex);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 440] = arrTmp[i];
            }//for

            arrTmp = BitConverter.GetBytes(nProtocol);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 444] = arrTmp[i];
            }//for

            arrTmp = BitConverter.GetBytes(nTypeDevice);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 4] = arrTmp[i];
            }

            arrTmp = System.BitConverter.GetBytes(m_iNumChannels);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 360] = arrTmp[i];
            }//for
 
            arrTmp = System.BitConverter.GetBytes(nBytesInPocket);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + szStrJournal] = arrTmp[i];
            }//for

            arrTmp = System.BitConverter.GetBytes(nBytesInData);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 356] = arrTmp[i];
            }//for

            // The writer accepts 100, 200 and 400. The reader accepts only 200 and 400.
            if ((nPointInSecond != 100) && (nPointInSecond != 200))
            {
                nPointInSecond = 400;
            }//if

            arrTmp = System.BitConverter.GetBytes(nPointInSecond);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 372] = arrTmp[i];
            }//for

            //дата записи
            arrTmp = System.BitConverter.GetBytes(WriteYear);
            // Only the low 2 bytes of each date value are stored.
            bTmp[378] = arrTmp[0];
            bTmp[379] = arrTmp[1];
            arrTmp = System.BitConverter.GetBytes(WriteMonth);
            bTmp[380] = arrTmp[0];
            bTmp[381] = arrTmp[1];
            arrTmp = System.BitConverter.GetBytes(WriteDay);
            bTmp[384] = arrTmp[0];
            bTmp[385] = arrTmp[1];
            arrTmp = System.BitConverter.GetBytes(WriteHour);
            bTmp[386] = arrTmp[0];
            bTmp[387] = arrTmp[1];
            arrTmp = System.BitConverter.GetBytes(WriteMinute);
            bTmp[388] = arrTmp[0];
            bTmp[389] = arrTmp[1];

            //массив комплексов RR
            nBytesInMassRR = 0;
            // The complex array is written only when there are at least two positions. Its size is
            // 8 bytes per complex, covering position and width.
            if (PositionRRcomlexes.Count > 1)
            {
                nBytesInMassRR = PositionRRcomlexes.Count * 8;
            }//if

            arrTmp = System.BitConverter.GetBytes(nBytesInMassRR);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 364] = arrTmp[i];
            }//for

            //комментарий
            nBytesInComment = 0;
            // The comment size at 368 is written only for a non-empty comment. Otherwise bTmp
            // keeps whatever bytes it already had there.
            if (sCommentLarg != "")
            {
                nBytesInComment = (sCommentLarg.Length) * 2;
                arrTmp = System.BitConverter.GetBytes(nBytesInComment);
                for (i = 0; i < 4; i++)
                {
                    bTmp[i + 368] = arrTmp[i];
                }//for
            }//if

            // журнал отображений
            nBytesInJournalPat = 0;
            if (listJournal.Count > 0)
            {
                // 88 bytes per journal record, matching the reader.
                nBytesInJournalPat = listJournal.Count * 88;
            }

            arrTmp = System.BitConverter.GetBytes(nBytesInJournalPat);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 448] = arrTmp[i];
            }//for

            nBytesInMassArtefact = 0;
            if (listPointsArtefact.Count > 0)
            {
                // 8 bytes per artefact entry, matching the reader.
                nBytesInMassArtefact = listPointsArtefact.Count * 8;
            }//if

            arrTmp = System.BitConverter.GetBytes(nBytesInMassArtefact);
            for (i = 0; i < 4; i++)
            {
                bTmp[i + 452] = arrTmp[i];
            }//for

        }//public void SetDataInHeader()
        
        /// <summary>
        /// Формирование системной директории, в ней хранятся все файлы записей, которые
        /// записаны на пациента.Метод формирует панные, фамиля рождения, дата рождения.
        /// </summary>
        /// <returns>имя дирректории пациента</returns>
        public string NameDirPatient{
            get
            {

                // Leading spaces become '#', and the scan stops at the first non-space char.
                // Invalid file-name chars, together with '?', ':' and '*', also become '#'.
                // Reading this property rewrites sNamePatient and sClinic.
                char[] tmp = sNamePatient.ToCharArray();

                for (int i = 0; i < tmp.Length; i++)
                {
                    //если стоит пробел то замена на #
                    if (tmp[i] != 0x20) { break; }
                    tmp[i] = (char)0x23;
                }

                //проверка имени пациента на запрещенные символы
                for (int i = 0; i < tmp.Length; i++)
                {
                    foreach (char chFileToChange in Path.GetInvalidFileNameChars())
                    {
                        if (tmp[i] == chFileToChange || tmp[i] == 0x3F || tmp[i] == 0x3A || tmp[i] == 0x2A)
                        {
                            tmp[i] = (char)0x23;
                        }//if
                    }//foreach
                }//for
                string str = new string(tmp);
                sNamePatient = str;

                //проверка имени клиники на запрещенные символы
                tmp = sClinic.ToCharArray();

                for (int i = 0; i < tmp.Length; i++)
                {
                    if (tmp[i] != 0x20) { break; }
                    tmp[i] = (char)0x23;
                }
                for (int i = 0; i < tmp.Length; i++)
                {
                    foreach (char chFileToChange in Path.GetInvalidFileNameChars())
                    {
                        if (tmp[i] == chFileToChange || tmp[i] == 0x3F || tmp[i] == 0x3A || tmp[i] == 0x2A)
                        {
                            tmp[i] = (char)0x23;
                        }//if
                    }//foreach
                }//for
                str = new string(tmp);
                sClinic = str;

                // Produces a folder path such as DataBasePath + "Name_1980-6-15_М_Clinic". The
                // date parts are not zero-padded.
                return WorkDirectories.DataBasePath + sNamePatient + "_" + BornYear.ToString() + "-" + BornMonth.ToString() + "-" + BornDay.ToString() + "_" + sGender + "_" + sClinic;
            }
        }//public string NameDirPatient

        /// <summary>
        /// Записываются: дата записи, время записи, поисковый код.
        /// </summary>
        /// <returns>Имя файла пациента</returns>
        public string NameFilePatient
        {
            get
            {
                // Produces a file name such as "2020-3-10 9-5_KEY.ecg", without zero padding.
                return WriteYear.ToString() + "-" + WriteMonth.ToString() + "-" + WriteDay.ToString() + " " + WriteHour.ToString() + "-" + WriteMinute.ToString() + "_" + sKodSearch + ".ecg";
            }//get
        }//public string NameFilePatient

        /// <summary>
        /// Полное имя файла пациента
        /// </summary>
        public string FullNameFilePatient
        {
            get
            {
                return System.IO.Path.Combine(NameDirPatient, NameFilePatient);
            }
        }


        public void AddLargComment(object sender, string sFileSrc, string sFileDst)
        {
            try
            {
                // Counts up to six line breaks and cuts the comment at the sixth, so the doctor
                // line always appears at or below line seven.
                int i = 0; int n = -1;
                do
                {
                    n = sCommentLarg.IndexOf('\n', n + 1);
                    if (n == -1) { break; }
                    i++;
                } while (i != 6);

                if (n != -1)
                {
                    sCommentLarg = sCommentLarg.Substring(0, n);
                }
                //изменяется позиция лейбла комментария врача
                //добавляется нужное число переводов строк
                if (i < 6)
                {
                    // A shorter comment is padded with line breaks to six lines, so the doctor's
                    // label stays at the same position.
                    for (int j = 0; j < 6 - i; j++)
                    {
                        sCommentLarg = sCommentLarg + "\n";
                    }//for
                    sCommentLarg = sCommentLarg + "       Врач:          ______________            ";

                }//if 
                if (i == 6)
                {
                    sCommentLarg = sCommentLarg + "       Врач          ______________            ";
                }
                // The current doctor's name is appended only when flSetNameDoctorNo is false.
                if (!WorkDirectories.flSetNameDoctorNo)
                {
                    sCommentLarg = sCommentLarg + "/ " + WorkDirectories.CurrentnameDoctor + " /";
                }
                //запись комментария и фамилии врача в файл
                ChangeFile(sFileSrc);
            }//try
            catch (Exception exc)
            {
                throw new SystemException("Ошибка записи комментария", exc);
            } //catch
        }//public void AddLargComment(object sender,string sFileSrc)

        /// <summary>
        /// Записывает в Header измененные данные в класс из заголовка файла,
        ///  открывается файл записи для записи, и если в классе имеются новые корректно 
        /// записывается еще массив комментария.
        /// </summary>
        /// <param name="sFileName">полное имя файла для изменения</param>
        public bool ChangeFile(string sFileName)
        {
            FileStream fs = null;
               bool flResult =false;
            byte[] arrTmp = new byte[516];
            try
            {
                fs = File.Open(sFileName, FileMode.Open, FileAccess.ReadWrite);
                fs.Read(arrTmp, 0, 516);
                fs.Seek(0, SeekOrigin.Begin);
                SetDataInHeader(arrTmp);
                fs.Write(arrTmp, 0, 516);
                // Cuts the file right after the data, so that the trailing sections can be
                // rewritten at sizes that differ from the old ones. This must come after the
                // header is built, because SetDataInHeader recomputes those sizes.
                fs.SetLength(516 + nBytesInData);

                int nLength = 0;
                //запись в файл массива комплексов RR
                if (nBytesInMassRR > 0)
                {
                    // Positions and widths are interleaved. Positions go at offset 0 of each
                    // 8-byte slot, and widths start at offset 4.
                    byte[] arrByt = new byte[nBytesInMassRR];
                    nLength = 0;

                    foreach (int n in PositionRRcomlexes)
                    {
                        byte[] p = System.BitConverter.GetBytes(n);
                        for (int i = 0; i < 4; i++)
                        {
                            arrByt[nLength + i] = p[i];
                        }//for
                        nLength = nLength + 8;
                    }//foreach

                    nLength = 4;
                    foreach (int n in WidthRRcomlexes)
                    {
                        byte[] p = System.BitConverter.GetBytes(n);
                        for (int i = 0; i < 4; i++)
                        {
                            arrByt[nLength + i] = p[i];
                        }//for
                        nLength = nLength + 8;
                    }//foreach
                    fs.Seek(516 + nBytesInData, SeekOrigin.Begin);
                    fs.Write(arrByt, 0, nBytesInMassRR);
                }//if RR

                //запись в файл комментариев
                if (nBytesInComment != 0)
                {
                    char[] lrgrmk = sCommentLarg.ToCharArray();
                    byte[] arrComment = new byte[nBytesInComment];
                    nLength = 0;
                    // Each comment char is stored as 2 bytes, so nBytesInComment / 2 chars are
                    // written.
                    for (int i = 0; i < nBytesInComment / 2; i++)
                    {
                        byte[] p = System.BitConverter.GetBytes(lrgrmk[i]);
                        arrComment[nLength] = p[0];
                        nLength++;
                        arrComment[nLength] = p[1];
                        nLength++;
                    }//for
                    fs.Seek(516 + nBytesInData + nBytesInMassRR, SeekOrigin.Begin);
                    fs.Write(arrComment, 0, nBytesInComment);
                }//if комментарий

                //запись журнала отображения пациенту
                if (nBytesInJournalPat >= 88)
                {
                    byte[] arr = new byte[nBytesInJournalPat];
                    char[] arrJournal = new char[szStrJournal];
                    fs.Seek(516 + nBytesInData + nBytesInMassRR + nBytesInComment, SeekOrigin.Begin);
                    foreach (JournalString PrintRec in listJournal)
                    {
                        // The text buffer is cleared for each record, so shorter texts are padded
                        // with '\0' and do not carry tail chars from the previous record.
                        for (int i = 0; i < szStrJournal; i++)
                        { arrJournal[i] = '\0'; }//for                                     
                        Int64 b64 = PrintRec.dt.Ticks;
                        byte[] t64 = BitConverter.GetBytes(b64);
                        for (int i = 0; i < 8; i++)
                        {
                            arr[i] = t64[i];
                        }
                        int n1 = szStrJournal;
                        // Journal text is cut to 40 chars to fit the fixed 88-byte record.
                        if (PrintRec.sTxt.Length < szStrJournal) { n1 = PrintRec.sTxt.Length; }
                        char[] arrText = PrintRec.sTxt.ToCharArray(0, n1);
                        for (int i = 0; i < arrText.Length; i++)
                        {
                            arrJournal[i] = arrText[i];
                        }//for
                        nLength = sztimeJournal;
                        for (int l1 = 0; l1 < szStrJournal; l1++)
                        {
                            byte[] b = System.BitConverter.GetBytes(arrJournal[l1]);
                            arr[nLength] = b[0];
                            nLength++;
                            arr[nLength] = b[1];
                            nLength++;

                        }
                        fs.Write(arr, 0, 88);
                    }//foreach
                }//if есть элементы в массиве

                //массив артефактов
                if (nBytesInMassArtefact > 0)
                {
                    fs.Seek(516 + nBytesInData + nBytesInMassRR + nBytesInComment + nBytesInJournalPat, SeekOrigin.Begin);

                    foreach (PointArtefact pa in listPointsArtefact)
                    {
                        byte[] arr = System.BitConverter.GetBytes(pa.startpoint);
                        fs.Write(arr, 0, 4);
                        arr = System.BitConverter.GetBytes(pa.length);
                        fs.Write(arr, 0, 4);
                    }//foreach
                }//if


                flResult = true;

            }//try
            catch(Exception e) 
            {
                // Errors are shown to the user, and the method returns false instead of throwing.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }//catch(Exception)
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return flResult;
        }//public bool ChangeFile(string sFileName)

        /// <summary>
        /// Перемещает файл с исходным именем в другой директории в директорию пациента 
        /// если директория пациента не существует то создается. Запись меняется на  
        ///  новую данные из класса. Рекомандуется использовать чтобы записи попадали в 
        ///  директории пациентов, в соответствии с фамиилеей и датой рождения, таким образом
        ///  однофамильцы с разной датой рождения не будут путаться между собой при поиске. 
        ///  полезно если записи записанны в разных местах, или если им были даны определенные 
        ///  имена файлов и директорий. 
        /// </summary>
        /// <param name="sFileSrc"></param>
        /// <returns> полное имя файла записи</returns>
        public string ReWriteFile(string sFileSrc)
        {
            string NewFileName = null;
            try
            {
                NewFileName = this.FullNameFilePatient;

                //проверим лежат ли файлы в одной директории
                if (!Path.GetDirectoryName(sFileSrc).Equals(Path.GetDirectoryName(NewFileName)))
                {
                    // The patient folder is created on demand before the file is moved into it.
                    if (!Directory.Exists(this.NameDirPatient))
                    {
                        Directory.CreateDirectory(this.NameDirPatient);
                    }

                    // Spins until the moved file is visible, so that ChangeFile opens the new
                    // path.
                    File.Move(sFileSrc, NewFileName);
                    //ждем окончания операции перемещения файла
                    //без этого может выполнятся следующая строка,и добавления сообщения
                    //об ошибке
                    do
                    { }//do
                    while (!File.Exists(NewFileName));

                    //а теперь изменим класс в соответствии с новым именем отвечающим правилу
                    //ФИО - ДАТА - ПАСПОРТ
                    //в классе должны уже присутствовать все измененные данные о записи
                    ChangeFile(NewFileName);
                    string sStarDir = Path.GetDirectoryName(sFileSrc);
                    //если директория пуста, то удаляем ее
                    if (Directory.GetFiles(sStarDir).Length == 0)
                    {
                        Directory.Delete(sStarDir);
                    }
                }//if из разных директорий
                else
                {
                    if (!Path.GetFileName(sFileSrc).Equals(Path.GetFileName(NewFileName)))
                        File.Move(sFileSrc, NewFileName);
                        //ждем окончания операции перемещения файла
                        //без этого может выполнятся следующая строка,и добавления сообщения
                        //об ошибке
                        do
                        { }//do
                        while (!File.Exists(NewFileName));
                        ChangeFile(NewFileName);
                }
            }//try
            catch (Exception err)
            {
                DiagnosticLog.WriteEntry(err.Message, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(err.Message);
                // Any failure is logged and shown to the user, and the method returns null instead
                // of a path.
                NewFileName = null;
            }//catch
            return NewFileName;
        }//public string ReWriteFile(string sFileSrc)

        /// <summary>
        /// Builds the beat-interval histogram in 20 ms bins starting at the shortest interval.
        /// Worked example: intervals 800, 810 and 845 ms give min 800, max 845, range 45 and 3
        /// bins, and the counts land as [2,0,1]. From those, periodMode is 800 and AmlitudeMode is
        /// 2*100/3 = 66. Nothing is computed when the list is empty, so the statistics keep their
        /// previous values.
        /// </summary>
        public void CalculationRhythmogram()
        {
            //для счетчика комплексов 1 комплекс минимум для рхитмограммы -2 комплекса
            if (IntervalRRcomlexes.Count > 0)
            {
                periodMin = IntervalRRcomlexes[0];
                periodMax = IntervalRRcomlexes[0];

                int nVertex = 0;
                nVertexHistogram = 0;
                int i = 0;

                periodMin = IntervalRRcomlexes.Min();
                periodMax = IntervalRRcomlexes.Max();
                //диапазон
                periodRange = periodMax - periodMin;
                //срединное
                periodMean = periodMin + periodRange / 2;
                //вершины гистограммы, шаг 20 мс
                nVertexHistogram = periodRange / 20;
                if (periodRange % 20 > 0)
                {
                    nVertexHistogram++;
                }//if

                // The array is one longer than nVertexHistogram because an offset that is an exact
                // multiple of 20 lands past the last counted bin. With a range of 40 there are 2
                // bins, yet the longest interval goes to index 2, so the length must be 3.
                nHistogram = new int[nVertexHistogram + 1];
                //обнуляем гистограмму
                for (int l = 0; l < nVertexHistogram; l++)
                {
                    nHistogram[l] = 0;
                }
                //подсчет гистороммы
                i = 0;
                foreach (int n in IntervalRRcomlexes)
                {
                    // Offset from the shortest interval divided by 20 gives the bin index. For
                    // example, 845 - 800 = 45, and 45 / 20 = 2.
                    nVertex = n - periodMin;
                    //интервалы составляют по 20 мс каждый
                    nVertex = nVertex / 20;
                    nHistogram[nVertex]++;
                    i++;
                }//foreach

                //поиск доминанты
                int nNumMax = 0;
                int nMax = nHistogram[nNumMax];
                for (int l = 0; l < nVertexHistogram; l++)
                {
                    if (nHistogram[l] > nMax)
                    {
                        nMax = nHistogram[l];
                        nNumMax = l;
                    }//if
                }//for

                // The dominant interval is the lower edge of the most populated bin. On a tie, the
                // first bin found with that count is kept.
                periodMode = periodMin + nNumMax * 20;
                //размах доминанты как процент
                AmlitudeMode = nHistogram[nNumMax] * 100 / IntervalRRcomlexes.Count;
            }//if
        }//public void CalculationRhythmogram()

    } // public class PatientData
}//namespace PatientData
