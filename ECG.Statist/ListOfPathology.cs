/*
 * Keeps an in-memory list of pathologies, each with a numeric code and a name, and loads and saves
 * that list as an XML file. The root element is Pathologies, and each Pathology child element
 * carries Code, Name and Description attributes. If loading fails, the error is written to the
 * diagnostic log and a built-in default list is used instead. The lookup methods scan the list by
 * code or by name. The conversion helpers use those lookups to turn a code given as text into a
 * name or a validated number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Diagnostics;
using System.IO;

namespace ECG
{
    public class ListOfPathology
    {
        /// <summary>
        /// This is the working collection for every other member, and the Pathologies setter can
        /// replace it wholesale.
        /// </summary>
        private List<Pathology> list = new List<Pathology>(15);

        public List<Pathology> Pathologies
        {
            get { return list; }
            set { list = value; }
        }

        public ListOfPathology()
        {
        }

        /// <summary>
        /// Builds the built-in entries with codes 1 to 11 in array order and appends them to the
        /// current list. It does not replace the list, so calling it on a non-empty list can add a
        /// second entry with the same code.
        /// </summary>
        public Pathology[] LoadDefaultListOfPathologies()
        {
            string[] pathologylist =
     {"Норма", "ВПВ", "Фибрилляция", "Гипертрофии желудочков", "Мерцание предсердий",
     "ОКН", "Желудочковая экстрасистола","AV блокада","Полные блокады п.Гиса", 
     "Рубцовые изменения","Нарушения проводимости"};
            Pathology[] plist = new Pathology[pathologylist.Length];
            for (int i = 0; i < pathologylist.Length; i++)
            {
                plist[i] = new Pathology(pathologylist[i], i + 1);
            }

            list.AddRange(plist);

            return plist;
        }

        public static ListOfPathology LoadListOfPathologies(string filename)
        {
            try
            {

            ListOfPathology l = new ListOfPathology();
            // A missing file is not an error: the result is an empty list, not the default one.
            if (File.Exists(filename))
            {
                using (Stream s = File.OpenRead(filename))
                {
                    XmlReader reader = XmlReader.Create(s);
                    // Throws if the first element is not Pathologies. The catch below then falls
                    // back to the defaults.
                    reader.ReadStartElement("Pathologies");
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element &&
                            reader.Name == "Pathology")
                        {
                            int Code;

                            // Elements whose Code attribute is missing or is not an integer are
                            // skipped silently.
                            if (Int32.TryParse(reader.GetAttribute("Code"), out Code))
                            {
                                string Name = reader.GetAttribute("Name");
                                string Description = reader.GetAttribute("Description");
                                // AddPathology rejects only the same instance, so two elements
                                // with equal codes both load.
                                l.AddPathology(new Pathology(Name, Code, Description));
                            }
                        }
                    }
                    reader.Close();
                }
                }
                return l;
            }
            catch (Exception e)
            {
                // Whatever the cause, the caller still gets a usable list containing the defaults.
                DiagnostMessage.DiagnosticLog.WriteEntry(e.Message+"\n\r"+e.StackTrace,EventLogEntryType.Error);
                ListOfPathology pathology = new ListOfPathology();
                pathology.LoadDefaultListOfPathologies();
                return pathology;
            }
        }

        /// <summary>
        /// Writes every entry in the current list order. An entry without a description is written
        /// with an empty Description attribute, because the property returns "" for null. Errors
        /// are logged and not rethrown, so a failed save can leave a partial file.
        /// </summary>
        public void SaveToFile(string filename)
        {
            XmlWriter writer = null;
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            try
            {
                writer = XmlWriter.Create(filename, settings);
                writer.WriteStartDocument();
                writer.WriteStartElement("Pathologies");
                foreach (var p in list)
                {
                    writer.WriteStartElement("Pathology");
                    writer.WriteAttributeString("Code", p.Code.ToString());
                    writer.WriteAttributeString("Name", p.Name);
                    writer.WriteAttributeString("Description", p.Description);
                    writer.WriteEndElement();
                }

                writer.WriteEndDocument();
            }
            catch (Exception e)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);                
            }
            finally
            {
                // Flushing and closing in finally releases the file even when writing failed
                // partway.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Returns the number only if the text parses and a pathology with that code exists. For
        /// example, "05" gives 5 when code 5 is registered; "x" or an unknown code gives null.
        /// </summary>
        public int? GetCodeByStringCode(string stringCode)
        {
            int code;
            if (Int32.TryParse(stringCode,out code))
            {
                if (GetPathologyByCode(code) != null)
                    return code;
                else
                   return null;
            }

            return null;
        }

        public Pathology GetPathologyByCode(int code)
        {
            return GetPathologyByCode(code, null);
        }

        /// <summary>
        /// Returns the first match in list order. Passing exceptThis skips that one instance, so a
        /// lookup can ignore the entry it is comparing against.
        /// </summary>
        public Pathology GetPathologyByCode(int code, Pathology exceptThis)
        {
            Pathology result=null;
            foreach (var v in list)
            {
                if ((v.Code == code)&&(v!=exceptThis))
                {
                    result = v;
                    break;
                }
            }
            return result;
        }

        public Pathology GetPathologyByName(string name)
        {
            return GetPathologyByName(name, null);
        }

        public Pathology GetPathologyByName(string name, Pathology exceptThis)
        {
            Pathology result=null;
            foreach (var v in list)
            {
                if ((v.Name == name) && (v != exceptThis))
                {
                    result = v;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Sorts the stored list itself by ascending code, then returns each entry's display text,
        /// such as "01 - name".
        /// </summary>
        public string[] GetPathologies()
        {
            string[] array=new string[list.Count];
            list.Sort(ComparePathologiesByCode);

            for(int i=0;i<list.Count;i++)
            {
                array[i] = list[i].ToString();
            }

            return array;        
        }

        private static int ComparePathologiesByCode(Pathology x, Pathology y)
        {
            return x.Code - y.Code;
        }

        /// <summary>
        /// Contains uses reference equality here, because Pathology does not override Equals; a
        /// different object with the same code or name is still added.
        /// </summary>
        public bool AddPathology(Pathology p)
        {
            if (list.Contains(p))
                return false;

            list.Add(p);
            return true;
        }

        public bool RemovePathology(Pathology p)
        {
            if (list.Contains(p))
            {
                list.Remove(p);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the name for a known numeric code. Otherwise it returns the input unchanged, for
        /// example a non-numeric string or an unregistered code.
        /// </summary>
        public string TransformCodeToName(string code)
        {
            int codeAsInt=0;
            Pathology p;
            if (Int32.TryParse(code, out codeAsInt))
            {
                p=GetPathologyByCode(codeAsInt);
                if ( p!= null)
                    return p.Name;
            }

            return code;
        }

        /// <summary>
        /// Returns the lowest unused code starting from 1; with codes 1, 2 and 4 it returns 3.
        /// </summary>
        public int GetTheFirstAvailableCode()
        {
            int code = 1;
            while (GetPathologyByCode(code) != null)
                code++;
            return code;
        }
    }

}
