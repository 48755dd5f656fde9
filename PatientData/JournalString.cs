using System;

namespace PatientData
{
    /// <summary>
    /// Строка журнала пациента: время события и текст (до 40 символов).
    /// </summary>
    public class JournalString
    {
        public DateTime dt;
        public string sTxt;

        public JournalString(DateTime dt, string sTxt)
        {
            this.dt = dt;
            this.sTxt = sTxt;
        }
    }
}
