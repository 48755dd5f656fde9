/*
 * Holds named statistics for one counter: a record count, a patient count, a total, a period and
 * enabled and special flags. It also provides comparers that order counters by name, by record
 * count or by period. Each counter displays as its name.
 */
using System;
using System.Collections.Generic;

namespace ECG
{
    public class Counter
    {
        private string _name;
        private int _period;
        private int _total;
        private int _records;
        private int _patients;
        private bool _special;

        public bool Special
        {
            get { return _special; }
            set { _special = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int Patients
        {
            get { return _patients; }
            set { _patients = value; }
        }

        public int Records
        {
            get { return _records; }
            set { _records = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Total
        {
            get { return _total; }
            set { _total = value; }
        }

        public int Period
        {
            get { return _period; }
            set { _period = value; }
        }


        /// <summary>
        /// Counters start enabled unless the four-argument constructor passes another state.
        /// </summary>
        private bool _enabled=true;      
        private bool _visibility= true;

        /// <summary>
        /// Only the name is set here, so the counts start at zero, Special at false and Enabled at
        /// true.
        /// </summary>
        public Counter(string name)
        {
            _name=name;
        }

        /// <summary>
        /// Total, Period and Special keep their defaults here and are set only through their
        /// properties.
        /// </summary>
        public Counter(string name, bool state, int records, int patients)
        {
            _name = name;
            _enabled = state;
            _records = records;
            _patients = patients;
        }


        public override string ToString()
        {
            return _name;
        }

    }

    /// <summary>
    /// Uses string CompareTo, so a sort with this comparer puts counters in culture-aware
    /// alphabetical order of Name.
    /// </summary>
    public class CounterComparerByName : IComparer<Counter>
    {
        public int Compare(Counter x, Counter y)
        {
            return x.Name.CompareTo(y.Name);
        }

    }

    public class CounterComparerByRecords : IComparer<Counter>
    {
        public int Compare(Counter x, Counter y)
        {
            // A negative result puts x first, so counters sort by ascending record count; for
            // example, 3 and 7 records give -4.
            return x.Records - y.Records;
        }

    }

    public class CounterComparerByPeriod : IComparer<Counter>
    {
        public int Compare(Counter x, Counter y)
        {
            return x.Period - y.Period;
        }

    }


}
