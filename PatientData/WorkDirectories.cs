using System;

namespace PatientData
{
    /// <summary>
    /// Значения настроек программы, нужные библиотекам: база данных, врач, содержание отчёта.
    /// Заполняются программой при загрузке и сохранении настроек.
    /// </summary>
    public static class WorkDirectories
    {
        public static string DataBasePath;
        public static string WorkDirectory;
        public static bool flSetNameDoctorNo;
        public static string CurrentnameDoctor;

        public static bool flInsReportIntervAllecg;
        public static bool flInsReportSkaterogr;
        public static bool flInsReportTableTachiBradi;
        public static bool flInsReportECGmimaxRR;
        public static bool flInsReportECGselect;
        public static bool flInsReportJournal;
        public static bool flInsreportExpert;
        public static DateTime dtBegDay;
        public static DateTime dtBegNight;
    }
}
