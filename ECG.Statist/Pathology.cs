/*
 * Describes one pathology by name, numeric code and optional description. A code of -1 marks an
 * uncoded entry, which displays as its bare name; otherwise the code is shown as two-digit text
 * before the name.
 */
namespace ECG
{
    public class Pathology
    {
        private string _name;
        private int _code;
        private string _description;

        public bool HasDescription
        {
            get { return (_description != null); }
        }

        public string Name
        {
            get { return _name; }
        }

        public int Code
        {
            get { return _code; }
        }

        public string Description
        {
            get
            {
                // Callers always get a string; HasDescription is the only way to tell that no
                // description was set.
                if (_description == null)
                    return "";

                return _description;
            }
        }

        private Pathology()
        {
        }

        public Pathology(string name)
        {
            _name = name;
            // A negative code makes StringCode empty and ToString return the name alone.
            _code = -1;
        }

        public Pathology(string name, int code)
        {
            _name = name;
            _code = code;
        }

        public Pathology(string name, int code, string description)
            : this(name, code)
        {
            _description = description;
        }

        public override string ToString()
        {
            if (_code < 0)
                return _name;

            return string.Format("{0} - {1}", StringCode, _name);
        }

        public string StringCode
        {
            get 
            {
                if (_code < 0)
                    return "";

                // Pads to at least two digits: 5 becomes "05", 12 stays "12".
                return _code.ToString().PadLeft(2, '0');
            }
        }

        /// <summary>
        /// Replaces all three fields with no duplicate check against other entries, and a null
        /// description clears it.
        /// </summary>
        public void Edit(string name, int code, string description)
        {
            _name = name;
            _code = code;
            _description = description;
        }

    }
}
