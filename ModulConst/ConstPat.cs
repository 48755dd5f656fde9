namespace ModulConst
{
    /// <summary>
    /// Layout of the header that precedes the sample data in a .pat file. Each constant is a byte
    /// offset into that header.
    /// </summary>
    public class ConstPat //структура файл типа *.pat
    {
        /// <summary>
        /// Each lead is a single bit, so a set of leads is an OR of flags. All twelve together give
        /// 4095, which fits in a short.
        /// </summary>
        public enum chan : short //номера отведений 
        {
            I = 1,
            II = 2,
            III = 4,
            AVR = 8,
            AVL = 16,
            AVF = 32,
            V1 = 64,
            V2 = 128,
            V3 = 256,
            V4 = 512,
            V5 = 1024,
            V6 = 2048
        };

        public const int offTypeDevice = 4; //4 тип прибора
        public const int off_id = 8; //8 ID пациента

        public const int offBytesInPocket = 40; //40
        public const int offAD = 44; //44
        public const int offClinic = 52; //52

        public const int offKodSearch = 82; //82 - символ 82 (последний) может прочитать код поиска для экономии
        /// <summary>
        /// The name spans 50 bytes, up to the birth year at 140.
        /// </summary>
        public const int offNamePatient = 90; //90 имя пациента
        public const int offBornYear = 140; //140 год рождения
        public const int offBornMonth = 144; //144 месяц рождения
        public const int offBornDay = 148; //148 день рождения

        public const int offSex = 152;//152 Пол
        /// <summary>
        /// The comment field occupies 203 bytes, from 153 up to 356.
        /// </summary>
        public const int offComment = 153; // 153 - комментарий 
        public const int offBytesInData = 356; //356

        public const int offNumChannels = 360; //360

        public const int offBytesInMassRR = 364;

        public const int offBytesInComment = 368;
        public const int offPointInSecond = 372;//372


        public const int offResrv1 = 376;//376


        /// <summary>
        /// The write-time fields sit 2 bytes apart, so each one holds a 16-bit value.
        /// </summary>
        public const int offWriteYear = 378;//378
        public const int offWriteMonth = 380;//380
        public const int offDayOfWeek = 382;//382
        public const int offWriteDay = 384;//384
        public const int offWriteHour = 386;//386
        public const int offWriteMinute = 388;//388
        public const int offWriteSecond = 390;//390
        public const int offWriteMilliSec = 392;//392

        public const int offWard = 394;//394 -  номер из памяти поликлиника
        public const int offAssistent = 400;//400 - в этом поле указываем идентификатор фонда либо номер прибора

        public const int offHeight = 432;//432 - в этом поле указываем РОСТ 
        public const int offWeight = 436;//436- в этом поле указываем ВЕС 

        public const int offIndex = 440;//440   в это поле берем из IAD файла номер по порядку из базы
        public const int offProtocol = 444;//444
        public const int offJournalPat = 448;//448
        public const int offPointsArtefact = 452;// 452

        public const int offResrv2 = 456;//456

        public const int offDepartment = 488;//488 - это поле для записи  DEPARTMENT - отделение

        /// <summary>
        /// Sample data starts right after the header, so this must stay equal to
        /// constDataConvert.nSizeHead.
        /// </summary>
        public const int offBegData = 516;//516

    }

}
