using System.Diagnostics;
using Zalvefen.DoctorZalvefen.Utils;

namespace DiagnostMessage
{
    /// <summary>
    /// Журнал диагностических сообщений программы: передаёт записи в LogWriter (Zalvefen).
    /// LogWriter.Initialize вызывается при старте программы.
    /// </summary>
    public static class DiagnosticLog
    {
        public static void WriteEntry(string message, EventLogEntryType type)
        {
            if (type == EventLogEntryType.Error)
                LogWriter.WriteErrorMessage(message);
            else
                LogWriter.WriteInfoMessage(message);
        }

        public static void WriteEntry(string message)
        {
            WriteEntry(message, EventLogEntryType.Information);
        }
    }
}
