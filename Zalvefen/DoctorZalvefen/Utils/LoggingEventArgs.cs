using System;

namespace Zalvefen.DoctorZalvefen.Utils
{
    /// <summary>
    /// Carries a log line that has been written
    /// </summary>
    public class LoggingEventArgs : EventArgs
    {
        public string LogEntry { get; set; }

        public LoggingEventArgs(string logEntry)
        {
            LogEntry = logEntry;
        }
    }
}
