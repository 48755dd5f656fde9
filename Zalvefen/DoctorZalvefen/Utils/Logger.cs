/*
 * Records log lines for the current thread with an indent and timing prefix, buffers their pieces
 * per thread, and writes each line either to Trace listeners or, in single-file mode, straight
 * onto the dated file that LogFileManager names, filtered by a TraceSwitch. Scope objects nest per
 * thread: opening one writes its message and deepens the indent, and disposing it writes the
 * message again and restores the outer scope. Indent, lock count, buffer, colour and SQL time are
 * thread-static, while stackCount, RecordPrefix and the settings are shared. Reset clears a
 * thread's state between units of work, and Flush hands its buffered text to LogFileManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using Zalvefen.DoctorZalvefen.Utils;

namespace Zalvefen.DoctorZalvefen.Utils
{
    internal static class Logger
    {
        /// <summary>
        /// Level filter used by WriteIf and EndMethod; it is registered under the name
        /// TraceLevelSwitch, so its level can come from the application configuration.
        /// </summary>
        public static TraceSwitch traceSwitch = new TraceSwitch("TraceLevelSwitch", "Application trace switch");
        
        /// <summary>
        /// Whole log tool may record logs to separate log file
        /// </summary>
        public static bool UseSigleFileLogging = false;

        /// <summary>
        /// One indent level. Indent appends it and Unindent strips this many characters from the
        /// front, so the indent string stays a repeat of it.
        /// </summary>
        private const string INDENTER = "|     ";
        /// <summary>
        /// Replaces each newline inside a message, so continuation lines start three spaces in and
        /// then carry the current indent.
        /// </summary>
        private const string NORMALIZER = "\n   ";

        /// <summary>
        /// Used by indentChars: two spaces per open BeginMethod call.
        /// </summary>
        private const string indentChar = "  ";

        /// <summary>
        /// Entry limit for a thread's buffer; EnsureNotTooLarge flushes once the count goes past
        /// it.
        /// </summary>
        private const int MAX_LIST_COUNTER = 4096;

        /// <summary>
        /// When set, receives each recorded line, and the indent at its start, whatever the trace
        /// switch level.
        /// </summary>
        public static TextWriter AdditionalOutput = null;
        

        private static bool m_BufferedOutput = true;

        /// <summary>
        /// The initializer only runs on the thread that first touches Logger; other threads start
        /// with null, which Normalize, Indent and Unindent all accept.
        /// </summary>
        [ThreadStatic]
        private static string mts_Indent = "";

        /// <summary>
        /// Per-thread text that RecordEvent appends to event log entries as the last recorded point
        /// when it is non-empty.
        /// </summary>
        [ThreadStatic] 
        private static string mts_LastRecordedTimestamp;

        /// <summary>
        /// Per-thread list of pending pieces (indent, timing, line text, line breaks); created on
        /// the first Push and emptied by Flush and Reset.
        /// </summary>
        [ThreadStatic]
        private static LinkedList<BufferEntry> mts_CurrentBuffer;
        /// <summary>
        /// Per-thread builder that Flush reuses, so each flush does not allocate a new 32 KB
        /// buffer.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder mts_Buffer;

        private static UTF8Encoding encoding;

        /// <summary>
        /// Suppresses logging on the current thread while alive: with doLockMode true it raises the
        /// thread's lock count and Dispose lowers it again. Nested lockers stack, because logging
        /// resumes only when every one has been disposed.
        /// </summary>
        public sealed class Locker : IDisposable
        {
            private readonly bool m_DoLockMode;

            public Locker(bool doLockMode)
            {
                m_DoLockMode = doLockMode;
                if (m_DoLockMode) Logger.Lock();
            }

            public void Dispose()
            {
                if (m_DoLockMode) Logger.Unlock();
            }
        }

        public static bool BufferedOutput
        {
            // Reads as false whatever m_BufferedOutput holds, so InternalWriteLine and
            // EnsureLineStart take their direct-write branches. The setter still stores the flag
            // and flushes the current thread's buffer when the flag changes from true to false.
            get { return false; }
            set
            {
                if (m_BufferedOutput != value)
                {
                    if (m_BufferedOutput) Flush();
                    m_BufferedOutput = value;
                }
            }
        }

        public static string LastRecordedTimestamp
        {
            get { return mts_LastRecordedTimestamp; }
            set { mts_LastRecordedTimestamp = value; }
        }

        /// <summary>
        /// Appends a literal piece. Its null args make Flush use Append, so braces in log text are
        /// never treated as format items.
        /// </summary>
        private static void Push(string value)
        {
            if (mts_CurrentBuffer == null) mts_CurrentBuffer = new LinkedList<BufferEntry>();
            mts_CurrentBuffer.AddLast(new BufferEntry(value, null));
            EnsureNotTooLarge();
        }

        /// <summary>
        /// Stores a format string with arguments; the formatting waits until Flush runs
        /// AppendFormat.
        /// </summary>
        private static void Push(string value, params object[] args)
        {
            if (mts_CurrentBuffer == null) mts_CurrentBuffer = new LinkedList<BufferEntry>();
            mts_CurrentBuffer.AddLast(new BufferEntry(value, args));
            EnsureNotTooLarge();
        }

        /// <summary>
        /// Once a thread's list holds more than 4096 entries, this appends a notice and flushes,
        /// which clears the list. A line usually adds three or four entries (indent, optional
        /// timing, text, line break), so this fires after roughly a thousand lines.
        /// </summary>
        private static void EnsureNotTooLarge()
        {
            if (mts_CurrentBuffer.Count > MAX_LIST_COUNTER)
            {
                mts_CurrentBuffer.AddLast(new BufferEntry("*** Flusing log buffer to release used memory ***", null));

                Flush();
            }
        }

        /// <summary>
        /// Writes the exception as a scope: the message opens it, the stack trace sits one level
        /// deeper, and each inner exception recurses into a further nested scope. The innermost
        /// stack trace of a three-deep chain therefore ends up three levels in, and disposing each
        /// scope repeats its message as the closing line.
        /// </summary>
        private static void InternalWriteException(Exception e)
        {
            using (Scope(PrefixString + "Exception: " + e.Message, EventLogEntryType.Error))
            {
                InternalWriteLine(e.StackTrace ?? "", EventLogEntryType.Error);
                if (e.InnerException != null)
                    InternalWriteException(e.InnerException);
            }
        }

        /// <summary>
        /// With one indent level, "a\nb" becomes "a\n   |     b", so follow-on lines line up under
        /// their scope.
        /// </summary>
        private static string Normalize(string line)
        {
            return line.Replace("\n", NORMALIZER + mts_Indent);
        }

        /// <summary>
        /// Drops the line when the thread is locked or the line is null. Otherwise it starts the
        /// line (indent and timing), buffers the normalized text plus a line break, and routes the
        /// text through WriteIf with the switch test for its entry type. It then copies the text to
        /// AdditionalOutput and marks the line finished, so the next call starts a fresh prefix.
        /// </summary>
        private static void InternalWriteLine(string line, EventLogEntryType type)
        {
            if (!IsLocked()
                && line != null)
            {
                EnsureLineStart();
                string wline = Normalize(line);
                
                Push(wline);
                Push("\r\n");
                if (!BufferedOutput)
                {
                    // Error, Warning and Information each need their own switch level; any other
                    // entry type, such as the audit types, is written regardless of the switch.
                    switch (type)
                    {
                        case EventLogEntryType.Error:
                            WriteIf(traceSwitch.TraceError, wline);
                            break;
                        case EventLogEntryType.Warning:
                            WriteIf(traceSwitch.TraceWarning, wline);
                            break;
                        case EventLogEntryType.Information:
                            WriteIf(traceSwitch.TraceInfo, wline);
                            break;
                        default:
                            WriteIf(true, wline);
                            break;
                    }
                }

                if (AdditionalOutput != null)
                    AdditionalOutput.WriteLine(wline);

                ResetLine();
            }
        }

        /// <summary>
        /// Created on first use and shared by all threads; WriteIf uses it to turn lines into UTF-8
        /// bytes.
        /// </summary>
        public static UTF8Encoding Encoding
        {
            get
            {
                if (encoding == null)
                {
                    encoding = new UTF8Encoding();
                }
                return encoding;
            }
        }

        /// <summary>
        /// Test logLevel
        /// </summary>
        public static bool TestLogWriter
        {
            set
            {
                // When true, WriteIf lets file errors in single-file mode propagate instead of
                // swallowing them.
                testLogWriter = value;
            }
        }
        private static bool testLogWriter = false;

        /// <summary>
        /// Does nothing when condition is false. In single-file mode it raises LoggerWriteLine,
        /// then opens today's file for append, writes the line with a \n ending and closes the file
        /// again, on every call; if no file path can be built, both the event and the write are
        /// skipped. In the other mode it raises the event and passes the line to Trace.WriteLine,
        /// whose listeners LogFileManager sets up.
        /// </summary>
        private static void WriteIf(bool condition, string line)
        {
            if (condition)
            {
                if (UseSigleFileLogging)
                {
                    string outputFile = LogFileManager.EnsureCurrentFoldersAndFiles();

                    if (outputFile != null)
                    {
                        // Normal mode: a failing event handler or file write is swallowed, so it
                        // does not reach the caller.
                        if (!testLogWriter)
                        {
                            try
                            {
                                LogWriter.OnLoggerWriteLine(line);
                                using (FileStream fs = new FileStream(outputFile, FileMode.Append, FileAccess.Write, FileShare.Read))
                                {
                                    byte[] buf = Encoding.GetBytes(line + "\n");
                                    fs.Write(buf, 0, buf.Length);
                                    fs.Close();
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            LogWriter.OnLoggerWriteLine(line);
                            using (FileStream fs = new FileStream(outputFile, FileMode.Append, FileAccess.Write, FileShare.Read))
                            {
                                byte[] buf = Encoding.GetBytes(line + "\n");
                                fs.Write(buf, 0, buf.Length);
                                fs.Close();
                            }
                        }
                    }
                }
                else
                {
                    LogWriter.OnLoggerWriteLine(line);

                    Trace.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Per-thread nesting count for Lock and Unlock; while it is above zero, InternalWriteLine
        /// ignores lines.
        /// </summary>
        [ThreadStatic]
        private static int mts_LockCounter;

        /// <summary>
        /// True once the indent and timing for the current line have been emitted; ResetLine clears
        /// it after the text is written.
        /// </summary>
        [ThreadStatic]
        private static bool mts_LineStarted;

        private static void ResetLine()
        {
            mts_LineStarted = false;
        }

        /// <summary>
        /// Runs before each line's text. It first sets the console colour for this thread, using
        /// DarkRed until Reset assigns one, because Reset never assigns the default value Black.
        /// Then, once per line, it pushes the indent and, inside a scope, that scope's timing, and
        /// writes the same prefix to Console.Error, Trace and AdditionalOutput. In single-file mode
        /// the file receives only the text from WriteIf, so the first row of each line carries no
        /// indent there.
        /// </summary>
        private static void EnsureLineStart()
        {
            if (!BufferedOutput)
                Console.ForegroundColor = mts_Color == default(ConsoleColor) ? ConsoleColor.DarkRed : mts_Color;

            if (!mts_LineStarted)
            {
                // The lock on typeof(Logger) makes threads pass through this block one at a time,
                // so one thread's prefix pieces reach the shared console and Trace in sequence.
                lock (typeof(Logger))
                {
                    // indent
                    Push(mts_Indent);

                    // The timing belongs to the innermost open scope. For a scope's opening line
                    // this is still the parent, because Indenter becomes current only after
                    // writing that line.
                    Indenter ind = Indenter.Current;
                    if (ind != null)
                        Push(ind.GetTiming());

                    if (!BufferedOutput)
                    {
                        Console.Error.Write(mts_Indent);
                        Trace.Write(mts_Indent);
                        if (ind != null)
                        {
                            Console.Error.Write(ind.GetTiming());
                            Trace.Write(ind.GetTiming());
                        }
                    }
                        
                    if (AdditionalOutput != null)
                        AdditionalOutput.Write(mts_Indent);

                    mts_LineStarted = true;
                }
            }
        }

        internal static string RecordPrefix;
        /// <summary>
        /// Returns "[prefix] " for a non-empty RecordPrefix and an empty string otherwise;
        /// RecordPrefix is one value shared by all threads.
        /// </summary>
        public static string PrefixString
        {
            get
            {
                var retValue = "";
                if (!string.IsNullOrEmpty(RecordPrefix)) retValue = string.Format("[{0}] ", RecordPrefix);
                return retValue;
            }
        }

        /// <summary>
        /// Shared counter that Reset increments atomically to pick each unit of work's colour.
        /// </summary>
        private static int m_numberOfRequests = 0;
        [ThreadStatic]
        private static ConsoleColor mts_Color;
        /// <summary>
        /// Prepares the current thread for a new unit of work. It picks a colour from the counter
        /// modulo 4 (the first call gets 1 and Blue, the fourth gets 0 and Gray), clears the
        /// indent, the line state and the pending buffer without flushing it, and drops the current
        /// scope. SQL time and the lock count are left as they are. Once the counter wraps past
        /// int.MaxValue, the remainders are negative and only 0 matches a case, so the thread keeps
        /// its previous colour.
        /// </summary>
        public static void Reset()
        {
            int number = Interlocked.Increment(ref m_numberOfRequests);
            switch (number % 4)
            {
                case 0:
                    mts_Color = ConsoleColor.Gray;
                    break;
                case 1:
                    mts_Color = ConsoleColor.Blue; 
                    break;
                case 2:
                    mts_Color = ConsoleColor.DarkGreen; 
                    break;
                case 3:
                    mts_Color = ConsoleColor.DarkYellow; 
                    break;
            }
            mts_Indent = "";
            mts_LineStarted = false;
            if (mts_CurrentBuffer != null)
                mts_CurrentBuffer.Clear();

            Indenter.Current = null;
        }

        public static void Lock()
        {
            mts_LockCounter++;
        }

        public static void Unlock()
        {
            mts_LockCounter--;
        }

        public static bool IsLocked()
        {
            return mts_LockCounter > 0;
        }

        /// <summary>
        /// Removes one level from the front; when less than one level is left, or the indent is
        /// null, it stays unchanged.
        /// </summary>
        private static void Unindent()
        {
            if (mts_Indent != null
                && mts_Indent.Length >= INDENTER.Length)
            {
                mts_Indent = mts_Indent.Substring(INDENTER.Length);
            }
        }

        private static void Indent()
        {
            mts_Indent += INDENTER;
        }

        /// <summary>
        /// Opens an indented scope. The caller must dispose it, normally with using, on the same
        /// thread, or the indent and the current scope stay deepened.
        /// </summary>
        public static IDisposable Scope(string message, EventLogEntryType type)
        {
            return new Indenter(message, type);
        }

        /// <summary>
        /// Scope object; through m_Old the scopes form a per-thread stack. Dispose restores m_Old
        /// as current, so scopes must end innermost first.
        /// </summary>
        private sealed class Indenter : IDisposable
        {
            [ThreadStatic]
            private static Indenter mts_Current;

            private readonly Indenter m_Old;
            private readonly string m_Message;
            private readonly Stopwatch m_sw = new Stopwatch();
            private readonly long m_sqlTimeStart;

            private readonly EventLogEntryType entryType; 

            /// <summary>
            /// Order matters. The SQL-time snapshot and the opening line come first, so the line
            /// sits at the outer indent with the parent's timing; only then does the scope become
            /// current, the indent deepen and the stopwatch start.
            /// </summary>
            public Indenter(string message, EventLogEntryType type)
            {
                m_sqlTimeStart = mts_SqlTime;
                m_Message = message;
                entryType = type;
                InternalWriteLine(message, type);
                m_Old = mts_Current;
                mts_Current = this;
                Logger.Indent();
                m_sw.Start();
            }

            public static Indenter Current
            {
                get { return mts_Current; }
                set { mts_Current = value; }
            }

            /// <summary>
            /// The closing line is written before Unindent and before the parent is restored, so it
            /// appears at the inner indent and carries this scope's own elapsed and SQL times.
            /// </summary>
            public void Dispose()
            {
                m_sw.Stop();
                InternalWriteLine(m_Message, entryType);
                Logger.Unindent();
                mts_Current = m_Old;
            }

            // Format: [{Elapsed} ms]({SQL time} ms)
            public string GetTiming()
            {
                // After 125 ms in the scope, during which CountSql added 40 ms on this thread,
                // this gives "[125](40)  ".
                return string.Format("[{0}]({1})  ", m_sw.ElapsedMilliseconds, mts_SqlTime - m_sqlTimeStart);
            }
        }

        /// <summary>
        /// Per-thread running total of SQL milliseconds. Scopes read the difference from their
        /// snapshot, and nothing in Logger resets the total.
        /// </summary>
        [ThreadStatic]
        private static long mts_SqlTime;
        public static void CountSql(long milliseconds)
        {
            mts_SqlTime += milliseconds;
        }


        #region Request Writer

        /// <summary>
        /// Joins this thread's pending entries into one string, formatting the entries that carry
        /// args, and hands it to LogFileManager.FlushLogBuffer. The finally block empties the
        /// builder, trims its capacity back to 32768 characters if it grew, and clears the list.
        /// This happens even when formatting or the hand-off throws, so those entries are dropped,
        /// not retried.
        /// </summary>
        public static void Flush()
        {
            if (mts_CurrentBuffer != null)
            {
                const int MAX_BUFFER_SIZE = 32 * 1024;

                StringBuilder wBuffer = mts_Buffer;
                if (wBuffer == null)
                {
                    mts_Buffer = wBuffer = new StringBuilder(MAX_BUFFER_SIZE);
                }

                try
                {
                    foreach (BufferEntry e in mts_CurrentBuffer)
                    {
                        if (e.Args != null)
                        {
                            wBuffer.AppendFormat(e.FormatString, e.Args);
                        }
                        else
                        {
                            wBuffer.Append(e.FormatString);
                        }
                    }

                    string bufferString = wBuffer.ToString();
                    LogFileManager.FlushLogBuffer(bufferString);
                }
                finally
                {
                    wBuffer.Length = 0;

                    if (wBuffer.Capacity > MAX_BUFFER_SIZE) wBuffer.Capacity = MAX_BUFFER_SIZE;

                    mts_CurrentBuffer.Clear();
                }
            }
        }

        #endregion

        #region Event writer

        private static string ms_EventSource;
        /// <summary>
        /// Stores the source used by RecordEvent and, when that source does not exist yet, creates
        /// it with a log of the same name. Any exception is swallowed, and the stored name is kept
        /// even then.
        /// </summary>
        public static void SetEventSource(string eventSource)
        {
            ms_EventSource = eventSource;
            try
            {
                if (!EventLog.SourceExists(eventSource))
                {
                    EventLog.CreateEventSource(eventSource, eventSource);
                }
            }
            catch { }
        }


        #endregion


        /// <summary>
        /// Prefixes the line with the current local time, in the culture's default format, before
        /// recording it.
        /// </summary>
        public static void WriteLine(string line, EventLogEntryType type)
        {
            InternalWriteLine(string.Format("{0} - {1}", DateTime.Now, line), type);
        }

        /// <summary>
        /// One space plus two per open BeginMethod: a stackCount of 2 gives five spaces, and zero
        /// or a negative count gives one.
        /// </summary>
        private static string indentChars
        {
            get
            {
                string indent = " ";
                for (int i = stackCount; i > 0; i--)
                {
                    indent += indentChar;
                }
                return indent;
            }
        }
        /// <summary>
        /// Depth of BeginMethod/EndMethod nesting, shared by all threads instead of being
        /// thread-static.
        /// </summary>
        static int stackCount = 0;
        /// <summary>
        /// Writes the begin line at the current depth and only then increments the depth. The
        /// nine-character "  :  :   " fills the column where EndMethod prints a duration such as
        /// 00:01:250, so begin and end lines align.
        /// </summary>
        public static MethodLogRecord BeginMethod(string MethodName, Dictionary<string, object> MethodParams)
        {
            MethodLogRecord methodRecord = new MethodLogRecord(MethodName, DateTime.Now, MethodParams);
            WriteLine(string.Format("[BEGIN] {0} {1} [{2}]", "  :  :   ", indentChars, methodRecord.MethodName), EventLogEntryType.Information);
            stackCount++;
            return methodRecord;
        }

        /// <summary>
        /// A null record is ignored and the depth is left alone. Otherwise the depth drops before
        /// writing, so the end line matches its begin line. Verbose level prints the full info with
        /// parameters and Info level prints the short info; below that nothing is written, but the
        /// depth still drops.
        /// </summary>
        public static void EndMethod(MethodLogRecord methodRecord, string additionalMessage)
        {
            if (methodRecord != null)
            {
                if (!string.IsNullOrEmpty(additionalMessage))
                {
                    methodRecord.AdditionalMessage = additionalMessage;
                }
                stackCount--;
                if (traceSwitch.TraceVerbose)
                    WriteLine(string.Format("[END  ] {0} {1} {2}", methodRecord.Duration, indentChars, methodRecord.FullInfo), EventLogEntryType.Information);
                else if (traceSwitch.TraceInfo)
                    WriteLine(string.Format("[END  ] {0} {1} {2}", methodRecord.Duration, indentChars, methodRecord.ShortInfo), EventLogEntryType.Information);
            }
        }


        #region Event Logging


        /// <summary>
        /// Writes an event log entry under the configured source, or DrZalvefen when none is set.
        /// The entry adds today's log file path and, when this thread has one, its last recorded
        /// timestamp. If writing fails, the exception message is recorded as an information line
        /// instead of being thrown.
        /// </summary>
        public static void RecordEvent(EventLogEntryType entryType, string message, int eventId)
        {
            try
            {
                var wLastRecordedTimestamp = mts_LastRecordedTimestamp;
                string outputPath = LogFileManager.EnsureCurrentFoldersAndFiles();

                EventLog.WriteEntry(ms_EventSource ?? "DrZalvefen",
                                      message + string.Format("\r\n    More details are available at: {0}", outputPath) +
                                      (string.IsNullOrEmpty(wLastRecordedTimestamp)
                                           ? ""
                                           : string.Format("\r\n    Last recorded {0}", wLastRecordedTimestamp)),
                                      entryType,
                                      eventId);
            }
            catch (Exception exc)
            {
                WriteLine(string.Format("[INFORMATION] {0}", exc.Message), EventLogEntryType.Information);
            }
        }

        #endregion


        #region Logging

        /// <summary>
        /// write Exception info
        /// </summary>
        public static void WriteException(Exception e)
        {
            // Frames the exception with a timestamp line before it and an empty line after it; the
            // empty string is not null, so it does produce a blank line.
            InternalWriteLine(string.Format("[{0}]", DateTime.Now), EventLogEntryType.Error);

            InternalWriteException(e);

            InternalWriteLine("", EventLogEntryType.Error);
        }

        #endregion

        #region SQL

        /// <summary>
        /// write sql command
        /// </summary>
        /// <param name="sqlCommand"></param>
        public static void WriteSqlCommand(SqlCommand sqlCommand)
        {
            WriteLine(getSqlString(sqlCommand), EventLogEntryType.Information);
        }

        private static string getSqlString(SqlCommand sqlCommand)
        {
            string sqlString = string.Format("exec {0} ", sqlCommand.CommandText);
            for (int i = 0; i < sqlCommand.Parameters.Count; i++)
            {
                if (sqlCommand.Parameters[i].Direction == ParameterDirection.Output)
                {
                    sqlString += "out ";
                    sqlString += sqlCommand.Parameters[i].ParameterName;
                    if (i != sqlCommand.Parameters.Count - 1) sqlString += ",";
                    sqlString += " ";
                }
                else
                {
                    sqlString += sqlCommand.Parameters[i].ParameterName;
                    sqlString += " = ";
                    if (sqlCommand.Parameters[i].SqlDbType == SqlDbType.NVarChar
                        || sqlCommand.Parameters[i].SqlDbType == SqlDbType.DateTime)
                    {
                        sqlString += "'";
                    }

                    if (sqlCommand.Parameters[i].Value != null)
                    {
                        sqlString += sqlCommand.Parameters[i].Value.ToString();
                    }
                    else
                    {
                        sqlString += "null";
                    }
                    if (sqlCommand.Parameters[i].SqlDbType == SqlDbType.NVarChar
                        || sqlCommand.Parameters[i].SqlDbType == SqlDbType.DateTime)
                    {
                        sqlString += "'";
                    }
                    if (i != sqlCommand.Parameters.Count - 1) sqlString += ",";
                    sqlString += " ";
                }
            }
            return sqlString;
        }

        #endregion
    }

    /// <summary>
    /// Pending buffer piece: a literal when Args is null, otherwise a format string that Flush
    /// formats with Args.
    /// </summary>
    public struct BufferEntry
    {
        private readonly string m_FormatString;
        private readonly object[] m_Args;

        public BufferEntry(string formatString, object[] args)
        {
            m_FormatString = formatString;
            m_Args = args;
        }

        public string FormatString
        {
            get { return m_FormatString; }
        }

        public object[] Args
        {
            get { return m_Args; }
        }
    }
}
