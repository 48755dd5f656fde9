using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.SqlClient;
using Zalvefen.Logging;

namespace Zalvefen.DoctorZalvefen.Utils
{
    public static class LogWriter
    {
        /// <summary>
        /// Initializes logger. This method should be called before any other methods. 
        /// </summary>
        /// <param name="logFolder">Log folder</param>
        /// <param name="eventSource">Source for event log.</param>
        public static void Initialize(string logFolder, string eventSource, string applicationName)
        {
            LogFileManager.Initialize(applicationName, logFolder, eventSource, false);
        }

        public static void Initialize(string logFolder, string eventSource, string applicationName, bool useSigleFileLogging)
        {
            // Also passed to LogFileManager.Initialize, which sets it again only on the first
            // call.
            Logger.UseSigleFileLogging = useSigleFileLogging;

            LogFileManager.Initialize(applicationName, logFolder, eventSource, useSigleFileLogging);
        }

        
        public static void ResetOutputLogFile()
        {
            LogFileManager.ResetOutputLogFile();
        }

        /// <summary>
        /// Logs error message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="writeStackTrace">Indicates that stacktrace will be written (bool)</param>
        public static void WriteErrorMessage(string message, bool writeStackTrace)
        {
            if (writeStackTrace)
            {
                // Environment.StackTrace includes the logging frames themselves at the top.
                Logger.WriteLine(string.Format("{0}[ERROR] {1} \nStack trace: {2}", Logger.PrefixString, message,
                    Environment.StackTrace ?? ""), EventLogEntryType.Error);
            }
            else
            {
                Logger.WriteLine(string.Format("{0}[ERROR] {1}", Logger.PrefixString, message), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Logs error message
        /// </summary>
        /// <param name="message"></param>
        public static void WriteErrorMessage(string message)
        {
            WriteErrorMessage(message, false);
        }

        /// <summary>
        /// Logs info message
        /// </summary>
        /// <param name="message"></param>
        public static void WriteInfoMessage(string message)
        {
            Logger.WriteLine(string.Format("[INFORMATION] {0}", message), EventLogEntryType.Information);
        }

        /// <summary>
        /// Logs info message with GUI counting information
        /// </summary>
        /// <param name="message"></param>
        /// <param name="treeActionInstanceCount">Count of tree action instances to determine if memory leak exists</param>
        public static void WriteInfoMessageWithGUICounters(string message, int treeActionInstanceCount)
        {
            // The check is made first so the handle and GDI queries run only when info logging is
            // on.
            if (Logger.traceSwitch.TraceInfo)
            {
                WriteInfoMessage(message
                        + string.Format(" Handle={0}, GDI Object={1}, User Object={2}, TreeActionCount={3}",
                          Process.GetCurrentProcess().HandleCount,
                          NativeMethods.GetGuiResourcesGDICount(),
                          NativeMethods.GetGuiResourcesUserCount(),
                          treeActionInstanceCount));
            }
        }


        /// <summary>
        /// Write SQL command.
        /// </summary>
        /// <param name="sqlCommand"></param>
        public static void WriteSqlCommand(SqlCommand sqlCommand)
        {
            Logger.WriteSqlCommand(sqlCommand);
        }

        /// <summary>
        /// Test logLevel
        /// </summary>
        public static bool TestLogWriter
        {
            set
            {
                Logger.TestLogWriter = value;
            }
        }

        /// <summary>
        /// Logs UI event.
        /// </summary>
        /// <param name="message"></param>
        [Obsolete]
        public static void LogUIEvent(string message)
        {
            WriteInfoMessage(message);
        }

        /// <summary>
        /// Logs error message for Exception
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="additionalMessage"></param>
        public static void WriteErrorMessage(Exception exception, string additionalMessage)
        {
            // Wraps the exception so the additional message appears as the outer one. The original
            // is logged as its inner exception.
            Logger.WriteException(new Exception(additionalMessage, exception));
        }

        /// <summary>
        /// Logs UI event.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        [Obsolete]
        public static void LogUIEvent(string format, params object[] args)
        {
            LogUIEvent(string.Format(format, args));
        }

        /// <summary>
        /// Logs error message for Exception
        /// </summary>
        /// <param name="exception"></param>
        public static void WriteErrorMessage(Exception exception)
        {
            Logger.WriteException(exception);
        }


        /// <summary>
        /// Sets prefix
        /// </summary>
        /// <param name="prefix"></param>
        public static void SetRecordPrefix(string prefix)
        {
            Logger.RecordPrefix = prefix;
        }

        /// <summary>
        /// Clears thread prefix
        /// </summary>
        public static void ClearRecordPrefix()
        {
            // An empty prefix makes PrefixString return an empty string. The prefix is shared by
            // all threads, not per thread.
            SetRecordPrefix(string.Empty);

        }

        /// <summary>
        /// Logs beginning of method execution.
        /// </summary>
        /// <param name="methodInfo"></param>
        public static MethodLogRecord BeginMethod(MethodBase methodInfo)
        {
            return BeginMethod(methodInfo, null);
        }

        public static MethodLogRecord BeginMethod(string methodName)
        {
            return Logger.BeginMethod(methodName, null);
        }

        /// <summary>
        /// Logs beginning of method execution with logged parameters. Parameter values are dumped by default ToString method. "out" parameters of method are not logged.
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <param name="methodParamValues"></param>
        public static MethodLogRecord BeginMethod(MethodBase methodInfo, params object[] methodParamValues)
        {
            // Values are matched to the non-out parameters by position. Out parameters are skipped
            // without using a value.
            var methodParams = new Dictionary<string, object>();
            if (methodParamValues != null)
            {
                ParameterInfo[] mparams = methodInfo.GetParameters();
                int j = 0;
                for (int i = 0; i < mparams.Length; i++)
                {
                    if (!mparams[i].IsOut)
                    {
                        // With fewer values than parameters, an error is logged and the parameters
                        // collected so far are kept. Extra values are ignored.
                        if (j < methodParamValues.Length)
                        {
                            methodParams.Add(mparams[i].Name, methodParamValues[j]);
                        }
                        else
                        {
                            WriteErrorMessage(
                                string.Format("Error logging method {0} - unproper method list",
                                              methodInfo.Name));
                            break;
                        }
                        j++;
                    }
                }
            }

            // An empty dictionary is still passed when no values were given, so FullInfo prints
            // "()".
            return Logger.BeginMethod(methodInfo.Name, methodParams);
        }

        /// <summary>
        /// Logs end of method execution.
        /// </summary>
        /// <param name="methodRecord"></param>
        public static void EndMethod(MethodLogRecord methodRecord)
        {
            Logger.EndMethod(methodRecord, null);
        }

        /// <summary>
        /// Logs end of method execution with additional message.
        /// </summary>
        /// <param name="methodRecord"></param>
        /// <param name="additionalMessage"></param>
        public static void EndMethod(MethodLogRecord methodRecord, string additionalMessage)
        {
            Logger.EndMethod(methodRecord, additionalMessage);
        }

        /// <summary>
        /// Records log event.
        /// </summary>		
        /// <param name="entryType"></param>
        /// <param name="message"></param>
        public static void RecordEvent(EventLogEntryType entryType, string message)
        {
            Logger.RecordEvent(entryType, message, 0);
        }


        public static void Flush()
        {
            Logger.Flush();
        }

        public static event EventHandler<LoggingEventArgs> LoggerWriteLine;

        internal static void OnLoggerWriteLine(string logEntry)
        {
            // The event is raised with a null sender, synchronously on the logging thread. A
            // throwing handler breaks the logging call unless the caller catches it.
            if (LoggerWriteLine != null)
                LoggerWriteLine(null, new LoggingEventArgs(logEntry));
        }

        /// <summary>
        /// Internal trace switch for test purpose
        /// </summary>
        /// <returns></returns>
        public static TraceSwitch GetTraceSwitch()
        {
            return Logger.traceSwitch;
        }
    }
}
