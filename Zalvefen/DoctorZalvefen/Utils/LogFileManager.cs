using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using System.Diagnostics;


namespace Zalvefen.DoctorZalvefen.Utils
{
    /// <summary>
    /// Manages output file(s)
    /// </summary>
    public static class LogFileManager
    {
        /// <summary>
        /// Root folder for log files; set once by Initialize and read on every write.
        /// </summary>
        private static string ms_Folder;
        private static string ms_ApplicationName;

        /// <summary>
        /// Guards Initialize so that later calls are ignored. It is set only after the request
        /// writer has started.
        /// </summary>
        private static bool isInitialised;
        /// <summary>
        /// Read only when a trace listener is created, so changing it later has no effect until
        /// ResetOutputLogFile runs.
        /// </summary>
        private static bool outputToConsole;
        /// <summary>
        /// File listener added by InitTraceListener; closed when it is replaced.
        /// </summary>
        private static TextWriterTraceListener ms_TraceListener;

        /// <summary>
        /// root directory for output
        /// </summary>
        public static string Folder
        {
            get { return ms_Folder; }
        }

        /// <summary>
        /// application name. has to be set in configuration
        /// </summary>
        public static string ApplicationName
        {
            get { return ms_ApplicationName; }
        }

        #region Initialisation and services

        /// <summary>
        /// Initialises log writer. Opens the file, creates Trace listeners.
        /// </summary>
        /// <param name="applicationName">Name of the application to create log folder</param>
        /// <param name="logFolder">folder for primary log files. Check that rdn folder with logFolderName can be created in this folder!</param>
        /// <param name="eventSource">Event log to record events. If null or empty, no event log record will be written. If specified, event log source will be ensured.</param>
        internal static void Initialize(string applicationName, string logFolder, string eventSource, bool useSigleFileLogging)
        {
            // Only the first call takes effect. The folder, application name and single-file mode
            // cannot be changed by calling again.
            if (!isInitialised)
            {
                // A null or empty folder falls back to the fixed path below, which must be
                // writable or every write is skipped silently.
                if (string.IsNullOrEmpty(logFolder))
                {
                    // trying to run on first complog-server in PRD 
                    // only then all predefined paths are writable
                    logFolder = @"d:\logs";
                }

                ms_Folder = logFolder;
                ms_ApplicationName = applicationName;

                // Must be set before the listener check below, which reads this flag to choose
                // between trace listeners and direct file appends.
                Logger.UseSigleFileLogging = useSigleFileLogging;

                // In single-file mode lines are appended straight to the file by Logger.WriteIf,
                // so no trace listener is added.
                if (!Logger.UseSigleFileLogging)
                    InitTraceListener();

                // The source is registered before the event below is written, so that entry is
                // recorded under it rather than under the default source.
                if (!string.IsNullOrEmpty(eventSource))
                    Logger.SetEventSource(eventSource);

                // The folder is written to the event log so that operators can find the text logs.
                Logger.RecordEvent(EventLogEntryType.Information,
                    string.Format("Initializing text logging to {0} by {1}", ms_Folder, applicationName), 0);

                // Starts the background writer. Because isInitialised is set only afterwards, a
                // failure here lets a later call retry.
                RequestLogWriter.InitalizeRequestLogWriter();
                isInitialised = true;
            }
        }

        /// <summary>
        /// Add OutputLogFile to Trace Listeners
        /// </summary>
        internal static void ResetOutputLogFile()
        {
            // In single-file mode there are no listeners to replace, so this does nothing.
            if (!Logger.UseSigleFileLogging)
            {
                // Clear removes every trace listener in the process, not only the ones added here.
                // The new listener then points at today's file name.
                Trace.Listeners.Clear();
                if (ms_TraceListener != null)
                    ms_TraceListener.Close();
                InitTraceListener();
            }
        }

        /// <summary>
        /// Also adds a console trace listener to see any logs immediately
        /// </summary>
        public static bool OutputToConsole
        {
            get { return outputToConsole; }
            set { outputToConsole = value; }
        }


        private static void InitTraceListener()
        {
            // The file name is fixed when the listener is created. Lines go to the same dated file
            // until ResetOutputLogFile is called, even after midnight.
            TextWriterTraceListener traceListener = new TextWriterTraceListener(EnsureCurrentFoldersAndFiles());

            Trace.Listeners.Add(traceListener);
            ms_TraceListener = traceListener;

            // The console listener is added after the file listener, and only if OutputToConsole
            // was set beforehand.
            if (OutputToConsole) Trace.Listeners.Add(new ConsoleTraceListener());
        }

        /// <summary>
        /// Returns the full path of today's log file and creates the folder if needed. Returns null
        /// on any failure, such as a null or invalid folder; callers must then skip the write.
        /// </summary>
        public static string EnsureCurrentFoldersAndFiles()
        {
            string result;
            try
            {
                // ensure folder for date
                string outputFile = GetFileByDate();
                // The folder is resolved against the current working directory when it is
                // relative.
                result = Path.GetFullPath(ms_Folder);
                if (!Directory.Exists(result))
                    Directory.CreateDirectory(result);

                result = Path.Combine(result, outputFile);
            } catch (Exception) {
                result = null;
            }
            return result;
        }
        private static string GetFileByDate()
        {
            // A null application name gives a file name starting with a space. With name "Tool" on
            // 5 March 2024 the result is "Tool 2024 03 05.log".
            string retValue = (ApplicationName ?? "") + " " + DateTime.Today.ToString("yyyy MM dd") + ".log";
            return retValue;
        }
        
        #endregion


        


        #region Request Writer
        /// <summary>
        /// Request Writer class. Writes log file buffers in background
        /// </summary>
        public static class RequestLogWriter
        {
            /// <summary>
            /// Auto-reset, so one Set wakes the worker once, however many requests were queued
            /// meanwhile.
            /// </summary>
            private static readonly AutoResetEvent ms_NotifyWriterEvent = new AutoResetEvent(false);
            /// <summary>
            /// Shared by all threads. Every access is made under lock on the queue itself.
            /// </summary>
            private static readonly Queue<LogWriterRequest> ms_Queue = new Queue<LogWriterRequest>();


            /// <summary>
            /// Initializes request log writer with worker thread
            /// </summary>
            public static void InitalizeRequestLogWriter()
            {
                // Declared before it is assigned so the delegate can pass itself to
                // RegisterWaitForSingleObject and re-arm.
                WaitOrTimerCallback innerLogWriter = null;

                innerLogWriter = delegate
                {
                    lock (ms_Queue)
                    {
                        // An empty queue means a wake-up by timeout or an initial run. An idle
                        // marker is queued so the file shows the writer is still alive.
                        if (ms_Queue.Count == 0)
                             ms_Queue.Enqueue(new LogWriterRequest());
                    
                        // Drains everything queued, including requests added while the current one
                        // is being written.
                        while (ms_Queue.Count > 0)
                        {
                            LogWriterRequest request = ms_Queue.Dequeue();

                            // The lock is released during file IO so that FlushLogBuffer callers
                            // are not blocked. It is re-entered in finally so the enclosing lock
                            // can exit correctly even if the write throws.
                            Monitor.Exit(ms_Queue);
                            try
                            {
                                WriteRequest(request);
                            }
                            finally
                            {
                                Monitor.Enter(ms_Queue);
                            }
                        }
                    }

                    // Re-arms once, with executeOnlyOnce true. It fires on the next Set, or after
                    // 10 minutes with an idle marker. Only one wait is pending at a time.
                    ThreadPool.RegisterWaitForSingleObject(ms_NotifyWriterEvent, innerLogWriter, null, new TimeSpan(0,10,0), true);
                };

                // The first pass runs on the calling thread, so it writes an idle line
                // synchronously during initialisation.
                innerLogWriter(null, false);
            }

            /// <summary>
            /// Writes body of the request to file
            /// </summary>
            /// <param name="request"></param>
            private static void WriteRequest(LogWriterRequest request)
            {
                try
                {
                    // The path is resolved per request, so writes move to a new dated file after
                    // midnight.
                    string outputFile = EnsureCurrentFoldersAndFiles();

                    if (outputFile != null)
                    {
                        byte[] binBufferWithPreamble;

                        using(MemoryStream ms = new MemoryStream())
                        {
                            // The UTF-8 byte order mark is emitted only when the file does not
                            // exist yet, so appends never insert a mark in the middle of a file.
                            Encoding preambleEmitter = new UTF8Encoding(!File.Exists(outputFile));
                            using (TextWriter tw = new StreamWriter(ms, preambleEmitter))
                            {
                                // A null buffer still produces a blank line.
                                tw.Write(request.Buffer ?? "\r\n");
                                tw.WriteLine();
                            }

                            binBufferWithPreamble = ms.ToArray();
                        }

                        // The file is opened and closed per request. FileShare.Read lets viewers
                        // read the log while it is open.
                        using (FileStream fs = new FileStream(outputFile, FileMode.Append, FileAccess.Write, FileShare.Read))
                        {
                            fs.Write(binBufferWithPreamble, 0, binBufferWithPreamble.Length);
                        }

                    }
                } catch { }
            }

            /// <summary>
            /// Flushes log buffer to output file
            /// </summary>
            /// <param name="buffer"></param>
            public static void FlushLogBuffer(string buffer)
            {
                // Called from any thread. It only queues the text; the pool thread does the write.
                LogWriterRequest request = new LogWriterRequest(buffer);
                
                lock(ms_Queue)
                {
                    ms_Queue.Enqueue(request);
                }

                // Signalled outside the lock. If the worker is already draining, the request is
                // picked up by that loop or by the next wake-up.
                ms_NotifyWriterEvent.Set();
            }
            

        }
        #endregion

        /// <summary>
        /// Logger entry to log file
        /// </summary>
        private class LogWriterRequest
        {
            private readonly string m_Buffer;

            public LogWriterRequest(string buffer)
            {
                m_Buffer = buffer;
            }

            public LogWriterRequest()
            {
                // Idle marker written when the writer wakes with nothing queued; it uses the long
                // date and time pattern.
                m_Buffer = string.Format("{0} [IDLE]\r\n", DateTime.Now.ToString("F"));
            }

            public string Buffer
            {
                get { return m_Buffer; }
            }
        }



        #region LogToOutputFile

        /// <summary>
        /// Accepts a log buffer; currently the buffer is not written anywhere
        /// </summary>
        /// <param name="buffer"></param>
        public static void FlushLogBuffer(string buffer)
        {
        }


        #endregion
    }
}
