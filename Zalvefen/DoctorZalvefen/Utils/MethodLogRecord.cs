/*
 * Holds a method's name, start time and logged parameters, and turns them into the duration and
 * info strings that Logger.EndMethod writes. Each of these strings reads DateTime.Now when it is
 * accessed, so two reads give different finish times.
 */
using System;
using System.Collections.Generic;

namespace Zalvefen.DoctorZalvefen.Utils
{
    public class  MethodLogRecord
    {
        private string methodName;
        private DateTime start;
        /// <summary>
        /// When null, no parameter list is printed at all; an empty dictionary prints empty
        /// parentheses.
        /// </summary>
        private Dictionary<string, object> methodParams;

        /// <summary>
        /// Constructor of method log record.
        /// </summary>
        /// <param name="MethodName">Name of method.</param>
        /// <param name="Start">start time.</param>
        /// <param name="MethodParams">Method parameters.</param>
        public MethodLogRecord(string MethodName, DateTime Start, Dictionary<string, object> MethodParams)
        {
            this.methodName = MethodName;
            this.start = Start;
            this.methodParams = MethodParams;
        }

        /// <summary>
        /// Duration since method start
        /// </summary>
        public string Duration
        {
            // Uses only the minutes, seconds and milliseconds parts, so an elapsed 1 h 2 min 3.004
            // s prints 02:03:004 and the hours are lost. For non-negative durations the result is
            // always nine characters wide.
            get
            {
                var duration = DateTime.Now - this.Start;
                return string.Format("{0}:{1}:{2}", duration.Minutes.ToString("00"), duration.Seconds.ToString("00"),
                                     duration.Milliseconds.ToString("000"));
            }
        }

        /// <summary>
        /// Full info about method record
        /// </summary>
        public string FullInfo
        {
            // With name Save and parameters id = 5 and name = x, this gives "[Save] (id = 5, name
            // = x) [start - finish]", plus a space and the additional message when one is set.
            // Counting entries against Count leaves out the comma after the last one.
            get
            {
                var retValue = "";
                DateTime finish = DateTime.Now;
                if (this.methodParams == null)
                {
                    retValue = string.Format("[{0}] [{1} - {2}]", this.MethodName, this.Start, finish);
                }
                else
                {
                    retValue = string.Format("[{0}] (", this.MethodName);
                    var i = 0;
                    foreach (var methodParam in this.methodParams)
                    {
                        retValue += string.Format("{0} = {1}", methodParam.Key, methodParam.Value);
                        if (i < this.methodParams.Count - 1) retValue += ", ";
                        
                        i++;
                    }
                    retValue = string.Format("{0}) [{1} - {2}]", retValue, this.Start, finish);
                }

                if (!string.IsNullOrEmpty(AdditionalMessage)) retValue = string.Format("{0} {1}", retValue, AdditionalMessage);

                return retValue;
            }
        }

        /// <summary>
        /// Additional message
        /// </summary>
        public string AdditionalMessage { get; set; }

        /// <summary>
        /// Short info about method record.
        /// </summary>
        public string ShortInfo
        {
            get
            {
                var retValue = "";
                var finish = DateTime.Now;
                // Same layout as FullInfo but without parameters or the additional message.
                retValue = string.Format("[{0}] [{1} - {2}]", this.MethodName, this.Start, finish);

                return retValue;
            }
        }

        /// <summary>
        /// Method name.
        /// </summary>
        public string MethodName
        {
            get { return this.methodName; }
            set { this.methodName = value; }
        }

        /// <summary>
        /// Start time.
        /// </summary>
        public DateTime Start
        {
            get { return this.start; }
            // Changing Start also shifts what Duration and both info strings report.
            set { this.start = value; }
        }
    }
}
