/*
 * Turns ECG patient folder names and record file names into PatientDescription and
 * RecordDescription objects, filters out repeated records or patients, builds the HTML text of two
 * statistical reports, and saves or loads the user's report settings as XML. A PatientDescription
 * is parsed from a directory first, and each RecordDescription is then parsed from a file and
 * linked to that patient. Deduplication compares the UniqueRecordName or UniquePatientName strings
 * these classes build. A report is produced by joining, in order, one header, any number of block
 * tables, each made of a table header, rows and a table footer, and then the report footer.
 * ReportOptions carries the selections between runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Data;

namespace ECG
{
    /// <summary>
    /// Stateless helpers: every member is static, so the HTML pieces and list filters can be called
    /// without an instance.
    /// </summary>
    public class Statistics
    {
        #region HTML generators

        /// <summary>
        /// Produces the style block that every report header embeds, with the chosen font placed
        /// inside the quotes of the body font-family rule; the CSS classes defined here are the
        /// ones the table and paragraph markup below refers to.
        /// </summary>
        public static string GetStyle(string fontName)
        {
            // A null font becomes an empty name, so the concatenation below yields an empty
            // font-family value instead of failing.
            if (fontName == null)
                fontName = "";
            string s1 = "<style type=\"text/css\">\r\n" +
                        "body {font-family: \"";
            string s2 = "\"; }\r\n" +
                        ".normal{font-size: 12.0pt; margin-left: 0cm; margin-right: 0cm; margin-top: 0cm;}\r\n" +
                        ".style1{text-decoration: bold; font-weight: bold; text-align: right;}\r\n" +
                        ".style2{font-weight: bold; text-align: right;}\r\n" +
                        ".style3{text-align: right;}\r\n" +
                        ".maindiv{max-width: 650px; text-align: justify; min-width: 500px; azimuth: center;}\r\n" +
                        ".breaker{width: 15%;}\r\n" +
                        ".style2b{font-weight: bold;}\r\n" +
                        ".tablestyle{width: 650px; border-collapse: collapse; border-style: solid; border-width: 2px; border-color: Black}\r\n" +
                        "</style>";
            string s3 = s1 + fontName + s2;
            return s3;
        }
        /// <summary>
        /// Opens the pathology report: doctype, title, style, body and the outer maindiv div, then
        /// a settings table and a counts table. Both body and div stay open, so GetFooterForReport
        /// must be appended last. Totals arrive as ints and the period counts as preformatted
        /// strings.
        /// </summary>
        public static string GetHeaderForReport(string ddcName, string period,
            int numPatients, string numPatientsPeriod,
            int numEcg, string numEcgPeriod,
            string bases,
            string fontName)
        {

            StringBuilder sb = new StringBuilder(String.Format(
                        "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\"><html><head>\r\n" +
                        "<title>TELECARD - {0} - Дистанционная ЭКГ диагностика - Отчет по типам патологий. Период: {1}</title>",
                        ddcName, period));
            sb.Append(GetStyle(fontName));
            sb.Append("</head>\r\n" +
                        "<body>\r\n" +
                        "    <div class=\"maindiv\">\r\n" +
                        "        <p style=\"text-align: center; font-weight: bold\">\r\n" +
                        "            <font style=\"font-size: x-large\">Дистанционная ЭКГ диагностика</font><br />\r\n" +
                        "            <font style=\"font-size: large\">Отчет по типам патологий</font></p>");
            sb.AppendFormat(
                        "<table class=\"tablestyle\" border=\"1\" style=\"width: 650px\">\r\n" +
                        "<tr><td style=\"width: 250px\"><b>Наименование ДДЦ:</b></td><td>{0}<!--Городская больница №1--></td></tr>\r\n" +
                        "<tr><td><b>Период анализа:</b></td><td>{1}<!--01.01.2008 - 01.06.2008--></td></tr>\r\n" +
                        "    <td><b>Базы выбранные для анализа:</b></td><td>{2}<!-- base1, base2 --></td></table>\r\n" +
                        "<br />", ddcName, period, bases);
            // Placeholders are not in parameter order on screen: {0} and {1} fill the "total" row
            // for patients and ECGs, and {2} and {3} fill the "for the period" row, matching the
            // argument list numPatients, numEcg, numPatientsPeriod, numEcgPeriod.
            sb.AppendFormat("<table style=\"width: 650px\" border=\"1\" class=\"tablestyle\">\r\n" +
                        "<tr><td class=\"style1\" colspan=\"2\" style=\"width: 325px;\">Количество пациентов в выбранных базах</td>\r\n" +
                        "    <td class=\"style1\" colspan=\"2\" style=\"width: 325px;\">Количество ЭКГ</td></tr>\r\n" +
                        "<tr><td class=\"style2\">всего:</td>\r\n" +
                        "    <td class=\"style3\">{0}<!--1100--></td>\r\n" +
                        "    <td class=\"style2\">всего:</td>\r\n" +
                        "    <td class=\"style3\">{1}<!--3200--></td></tr>\r\n" +
                        "<tr><td class=\"style2\">за указанный период:</td>\r\n" +
                        "    <td class=\"style3\">{2}<!--520--></td>\r\n" +
                        "    <td class=\"style2\">за указанный период:</td>\r\n" +
                        "    <td class=\"style3\">{3}<!--830--></td></tr></table><br />",
                        numPatients, numEcg, numPatientsPeriod, numEcgPeriod);
            return sb.ToString();
        }
        /// <summary>
        /// Closes what GetHeaderForReport opened (div, body, html) after a fixed note telling the
        /// user where the list of pathologies is set up, so it must be the last piece of a
        /// pathology report.
        /// </summary>
        public static string GetFooterForReport()
        {
            return "<br /><b><span class=\"normal\" style=\"color: blue\">Комментарии:</span></b>\r\n" +
                    "        <p class=\"normal\"><span style=\"color: blue\">Выбор патологии для каждого пациента осуществляется во время\r\n" +
                    "                регистрации ЭКГ либо в ходе заполнения данных после отложенной диагностики - в ниспадающем\r\n" +
                    "                окне «Атрибуты записи ЭКГ». Для того,\r\n" +
                    "                чтобы в ниспадающем окошке появился перечень патологий, его необходимо предварительно\r\n" +
                    "                сформировать, используя меню «Настройки» - «Атрибуты ЭКГ».</span></p></div></body></html>";
        }
        /// <summary>
        /// Starts one pathology table: a bold caption with the given location text, then two header
        /// rows where the name column spans both rows and the count heading splits into "for the
        /// period" and "total". Rows from GetLineForBlockTable follow, and GetFooterForBlockTable
        /// closes the table.
        /// </summary>
        public static string GetHeaderForBlockTable(string _location)
        {
            return String.Format("<span class=\"style2b\">{0}</span>\r\n" +
                        "        <table cellpadding=\"1\" cellspacing=\"2\" class=\"tablestyle\" border=\"1\">\r\n" +
                        "            <tr><td rowspan=\"2\"><p align=\"center\" class=\"normal\" style=\"text-align: center\">\r\n" +
                        "                <b>Наименование патологии</b></p></td>\r\n" +
                        "                <td colspan=\"2\" valign=\"top\" width=\"339\"><p align=\"center\" class=\"normal\" style=\"text-align: center\">\r\n" +
                        "                <b>Количество патологий</b></p></td></tr>\r\n" +
                        "            <tr><td valign=\"top\" width=\"169\"><p align=\"center\" class=\"normal\" style=\"text-align: center\"><b>за указанный период</b></p></td>\r\n" +
                        "                <td valign=\"top\" width=\"169\"><p align=\"center\" class=\"normal\" style=\"text-align: center\"><b>всего</b></p></td></tr>",
                        _location);
        }
        /// <summary>
        /// One row of a pathology table; the three cells line up with the three columns opened by
        /// GetHeaderForBlockTable, period count before total count.
        /// </summary>
        public static string GetLineForBlockTable(string name, int _inPeriod, int total)
        {
            return String.Format("<tr><td valign=\"top\" width=\"350\"><p class=\"normal\">{0}</p></td>\r\n" +
                        "<td valign=\"top\" width=\"169\"><p class=\"normal\">{1}</p></td>\r\n" +
                        "<td valign=\"top\" width=\"169\"><p class=\"normal\">{2}</p></td></tr>",
            name, _inPeriod.ToString(), total.ToString());
        }
        /// <summary>
        /// Closes a pathology table and adds a line break so the next caption starts below it.
        /// </summary>
        public static string GetFooterForBlockTable()
        {
            return "</table><br />";
        }


        /// <summary>
        /// Same layout as GetHeaderForReport but titled as the general statistical report; it also
        /// leaves body and the maindiv div open, which GetFooterForFullReport closes.
        /// </summary>
        public static string GetHeaderForFullReport(string ddcName, string period,
            int numPatients, string numPatientsPeriod,
            int numEcg, string numEcgPeriod, string bases,
            string fontName)
        {
            StringBuilder sb = new StringBuilder(String.Format(
                        "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">\r\n" +
                        "<html><head><title>TELECARD - {0} - Дистанционная ЭКГ диагностика - Статистический отчет. Период: {1}</title>",
                        ddcName, period));
            sb.Append(GetStyle(fontName));
            sb.Append("</head>\r\n" +
                        "<body>\r\n" +
                        "    <div class=\"maindiv\">\r\n" +
                        "        <p class=\"normal\" style=\"text-align: center; font-weight: bold\">\r\n" +
                        "            <font style=\"font-size: x-large\">Дистанционная ЭКГ диагностика</font><br />\r\n" +
                        "            <font style=\"font-size: large\">Статистический отчет</font></p>");
            sb.AppendFormat(
                        "<table class=\"tablestyle\" style=\"width: 650px\" border=\"1\">\r\n" +
                        "<tr><td style=\"width: 250px\"><b>Наименование ДДЦ:</b></td><td>{0}<!--Городская больница №1--></td></tr>\r\n" +
                        "<tr><td><b>Период анализа:</b></td><td>{1}<!--01.01.2008 - 01.06.2008--></td></tr>\r\n" +
                        "<tr><td><b>Базы выбранные для анализа:</b></td><td>{2}<!-- base1, base2 --></td></tr>\r\n" +
                        "</table>", ddcName, period, bases);
            sb.AppendFormat(
                        "<br /><table border=\"1\" style=\"width: 650px\" class=\"tablestyle\">\r\n" +
                        "<tr><td class=\"style1\" colspan=\"2\" style=\"width: 325px;\"><center>Количество пациентов в выбранных базах</center></td>\r\n" +
                        "    <td class=\"style1\" colspan=\"2\" style=\"width: 325px;\"><center>Количество ЭКГ</center></td></tr>\r\n" +
                        "<tr><td class=\"style2\">всего:</td><td class=\"style3\">{0}<!--1100--></td>\r\n" +
                        "    <td class=\"style2\">всего:</td>\r\n" +
                        "    <td class=\"style3\">{1}<!--3200--></td></tr>\r\n" +
                        "<tr><td class=\"style2\">за указанный период:</td>\r\n" +
                        "    <td class=\"style3\">{2}<!--520--></td>\r\n" +
                        "    <td class=\"style2\">за указанный период:</td>\r\n" +
                        "    <td class=\"style3\">{3}<!--830--></td></tr></table><br />",
                        numPatients, numEcg, numPatientsPeriod, numEcgPeriod);
            return sb.ToString();
        }
        /// <summary>
        /// Only closes the tags left open by GetHeaderForFullReport; unlike the pathology footer it
        /// adds no note text.
        /// </summary>
        public static string GetFooterForFullReport()
        {
            return "</div></body></html>";
        }

        /// <summary>
        /// Opens the per-year table: a caption row spanning all three columns and a header row for
        /// year, patients and ECG files. Rows come from GetLineForFullBlockTable and the table is
        /// closed by GetFooterForFullBlockTable.
        /// </summary>
        public static string GetHeaderForFullBlockTableYears()
        {
            return "<table cellpadding=\"1\" cellspacing=\"1\" border=\"1\" class=\"tablestyle\">\r\n" +
                    "            <tr><td colspan=\"3\"><center><b>Количество пациентов и файлов ЭКГ по годам:</b><center></td></tr>\r\n" +
                    "            <tr><td valign=\"top\" width=\"350\"><p class=\"style4\"><b>Год</b></p></td>\r\n" +
                    "                <td valign=\"top\" width=\"169\"><b>Пациенты</b></td>\r\n" +
                    "                <td valign=\"top\" width=\"169\"><p class=\"style4\"><b>Файлы ЭКГ</b></p></td></tr>";
        }
        /// <summary>
        /// Shared row builder for the year, base and location tables; all three columns are passed
        /// as ready strings, so any number formatting is done by the caller.
        /// </summary>
        public static string GetLineForFullBlockTable(string column1, string column2, string column3)
        {
            return String.Format("<tr><td valign=\"top\" width=\"350\"><p class=\"normal\">{0}</p></td>\r\n" +
                        "<td valign=\"top\" width=\"170\"><p class=\"normal\">{1}</p></td>\r\n" +
                        "<td valign=\"top\" width=\"170\"><p class=\"normal\">{2}</p></td></tr>",
            column1, column2, column3);
        }
        /// <summary>
        /// Closes any of the three full-report tables; it returns the same markup as
        /// GetFooterForBlockTable.
        /// </summary>
        public static string GetFooterForFullBlockTable()
        {
            return "</table><br />";
        }
        /// <summary>
        /// Opens the per-base table with the same three-column shape as the year table, so
        /// GetLineForFullBlockTable and GetFooterForFullBlockTable complete it too.
        /// </summary>
        public static string GetHeaderForFullBlockTableBases()
        {
            return  "<table cellpadding=\"1\" cellspacing=\"1\" border=\"1\" class=\"tablestyle\" >\r\n" +
                    "            <tr><td colspan=\"3\"><p align=\"center\" style=\"text-align: center\" class=\"style6\">\r\n" +
                    "                        <b>Количество пациентов и файлов ЭКГ по базам:</b></p></td></tr>\r\n" +
                    "            <tr><td valign=\"top\" width=\"350\"><p class=\"style4\"><b>База пациентов</b></p></td>\r\n" +
                    "                <td valign=\"top\" width=\"169\"><b>Пациенты</b></td>\r\n" +
                    "                <td valign=\"top\" width=\"169\"><p class=\"style4\"><b>Файлы ЭКГ</b></p></td></tr>";
        }

        /// <summary>
        /// Opens the per-location table; its third heading names ECG records rather than files,
        /// otherwise it matches the other two full-report table headers.
        /// </summary>
        public static string GetHeaderForFullBlockTableLocations()
        {
            return  "<table cellpadding=\"1\" cellspacing=\"1\" border=\"1\" class=\"tablestyle\">\r\n" +
                    "            <tr><td colspan=\"3\"><p align=\"center\" style=\"text-align: center\" class=\"style6\">\r\n" +
                    "                        <b>Количество пациентов и файлов ЭКГ по пунктам передачи ЭКГ:</b></p></td></tr>\r\n" +
                    "            <tr><td valign=\"top\" width=\"350\"><p class=\"style4\"><b>Пункт передачи ЭКГ</b></p></td>\r\n" +
                    "                <td valign=\"top\" width=\"169\"><b>Пациенты</b></td><td valign=\"top\" width=\"169\">\r\n" +
                    "                    <p class=\"style4\"><b>Записи ЭКГ</b></p></td></tr>";
        }

        #endregion HTML generators

        /// <summary>
        /// Keeps one record per UniqueRecordName, which is the file name up to the first '_' plus
        /// the file size, so the same recording found in several bases is counted once.
        /// </summary>
        public static List<RecordDescription> RemoveRecordDuplicates(List<RecordDescription> list)
        {
            return RemoveDuplicates(list, true);
        }

        /// <summary>
        /// Keeps one record per UniquePatientName, so several records of one patient collapse to
        /// the first of them; useful for counting patients rather than ECGs.
        /// </summary>
        public static List<RecordDescription> RemovePatientDuplicates(List<RecordDescription> list)
        {
            return RemoveDuplicates(list, false);
        }

        /// <summary>
        /// mode true compares records by UniqueRecordName, false by UniquePatientName. The first
        /// item with each key wins and input order is kept: keys A, B, A, C give the items at
        /// positions 0, 1 and 3. Lookup uses List.Contains, so time grows with the square of the
        /// list length.
        /// </summary>
        private static List<RecordDescription> RemoveDuplicates(List<RecordDescription> list, bool mode)
        {
            List<RecordDescription> newlist = new List<RecordDescription>();
            List<String> s = new List<string>();
            string x;
            foreach (RecordDescription rd in list)
            {
                x = mode ? rd.UniqueRecordName : rd.UniquePatientName;
                // Keys are compared as ordinal-equal strings, so names that differ only in letter
                // case count as different.
                if (!s.Contains(x))
                {
                    s.Add(x);
                    newlist.Add(rd);
                }
            }
            return newlist;
        }

        /// <summary>
        /// Reads a string of '0' and '1' characters with the most significant digit first and
        /// returns the value in numeric. Example "101": n becomes 1, is shifted to 2, stays 2 on
        /// '0' and is shifted to 4, then '1' gives 5, and the last digit is not shifted. An empty
        /// string gives 0 and true. With more than 32 digits the earliest ones are shifted out of
        /// the int.
        /// </summary>
        public static bool BinaryStringToNumericRepresentation(string binary, out int numeric)
        {
            int n = 0;
            for (int i = 0; i < binary.Length; ++i)
            {
                if (binary[i] == '1')
                    ++n;
                else if (binary[i] != '0')
                {
                    // On the first character that is neither '0' nor '1', numeric holds the digits
                    // read so far, already shifted once: "1x" returns false with numeric 2.
                    numeric = n;
                    return false; // строка содержит не только 0 и 1. 
                }

                // дальше конечно же сдвиг, но не если последний символ - незачем это делать
                if (i != binary.Length - 1)
                    n <<= 1;
            }
            numeric = n;
            return true; // строка корректна
        }

    }

    /// <summary>
    /// Holds the user's report choices: font, report type flags and the selected locations,
    /// pathologies and bases. SaveToFile and LoadFromFile move these between memory and an XML
    /// file.
    /// </summary>
    public class ReportOptions
    {
        private string _selectedFontName;
        public string SelectedFontName
        {
            get { return _selectedFontName; }
            set { _selectedFontName = value; }
        }

        private ReportType _selectedReportType;
        public ReportType SelectedReportType
        {
            get { return _selectedReportType; }
            set { _selectedReportType = value; }
        }

        private List<string> _selectedLocations;
        public List<string> SelectedLocations
        {
            get { return _selectedLocations; }
            set { _selectedLocations = value; }
        }

        private List<string> _selectedPathologies;
        public List<string> SelectedPathologies
        {
            get { return _selectedPathologies; }
            set { _selectedPathologies = value; }
        }

        private List<string> _selectedBases;
        public List<string> SelectedBases
        {
            get { return _selectedBases; }
            set { _selectedBases = value; }
        }

        /// <summary>
        /// Writes the settings as XML with root SelectedOptions holding SelectedLocations (Loc
        /// items), SelectedPathologies (Pat items), SelectedBases (Base items) and a ReportType
        /// element whose attributes carry the flags and the font. Any exception, including a null
        /// list, makes it return false.
        /// </summary>
        public bool SaveToFile(string filename)
        {
            // Declared outside the try so the finally block can flush and close the file whether
            // or not writing succeeded.
            XmlWriter writer = null;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmldoc.CreateXmlDeclaration("1.0", null, null);
                xmldoc.AppendChild(xmldecl);

                // The whole document is built in memory before the file is opened, so an error
                // here returns false without touching an existing file.
                XmlElement selOpts = xmldoc.CreateElement("SelectedOptions");
                XmlElement selLocs = xmldoc.CreateElement("SelectedLocations");
                xmldoc.AppendChild(selOpts);
                selOpts.AppendChild(selLocs);
                foreach (string selLoc in _selectedLocations)
                {
                    XmlElement locNode = xmldoc.CreateElement("Loc");
                    locNode.InnerText = selLoc;
                    selLocs.AppendChild(locNode);
                }
                XmlElement selPats = xmldoc.CreateElement("SelectedPathologies");
                selOpts.AppendChild(selPats);
                foreach (string selPat in _selectedPathologies)
                {
                    XmlElement patNode = xmldoc.CreateElement("Pat");
                    patNode.InnerText = selPat;
                    selPats.AppendChild(patNode);
                }
                XmlElement selBases = xmldoc.CreateElement("SelectedBases");
                selOpts.AppendChild(selBases);
                foreach (string selBase in _selectedBases)
                {
                    XmlElement baseNode = xmldoc.CreateElement("Base");
                    baseNode.InnerText = selBase;
                    selBases.AppendChild(baseNode);
                }

                XmlElement rt = xmldoc.CreateElement("ReportType");
                selOpts.AppendChild(rt);
                // Flags are stored as bool text ("True"/"False") so LoadFromFile can read them
                // back with Boolean.TryParse.
                rt.SetAttribute("NeedByBases", _selectedReportType.NeedByBases.ToString());
                rt.SetAttribute("NeedByLocations", _selectedReportType.NeedByLocations.ToString());
                rt.SetAttribute("NeedByYears", _selectedReportType.NeedByYears.ToString());
                rt.SetAttribute("NeedFullReport", _selectedReportType.NeedFullReport.ToString());
                rt.SetAttribute("NeedPathologiesReport", _selectedReportType.NeedPathologiesReport.ToString());
                rt.SetAttribute("NeedPathologiesSummary", _selectedReportType.NeedPathologiesSummary.ToString());
                rt.SetAttribute("UsePathologiesInList", _selectedReportType.UsePathologiesInList.ToString());
                rt.SetAttribute("UseLocationsInList", _selectedReportType.UseLocationsInList.ToString());
                rt.SetAttribute("SelectedFont", _selectedFontName);

                XmlWriterSettings xwgs = new XmlWriterSettings();
                xwgs.Indent = true;
                // Opening the file overwrites it; from here on a failure can leave a partly
                // written file.
                writer = XmlWriter.Create(filename, xwgs);
                xmldoc.WriteTo(writer);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }
        /// <summary>
        /// Reads a file written by SaveToFile. Returns true when the XML loads and, if a ReportType
        /// element exists, its SelectedFont attribute is present; otherwise false, with whatever
        /// was read before the error kept.
        /// </summary>
        public bool LoadFromFile(string filename)
        {
            // Lists are replaced before reading, so after any failure the previous selections are
            // gone and the lists hold only the items read so far.
            _selectedLocations = new List<string>();
            _selectedPathologies = new List<string>();
            _selectedBases = new List<string>();
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                xmldoc.XmlResolver = null;
                xmldoc.Load(filename);
                XmlNodeList xnl;

                // GetElementsByTagName searches the whole document, so Loc, Pat and Base elements
                // are collected wherever they sit, in document order, not only under their own
                // parent.
                xnl = xmldoc.GetElementsByTagName("Loc");
                foreach (XmlNode xn in xnl)
                {
                    _selectedLocations.Add(xn.InnerText);
                }
                xnl = xmldoc.GetElementsByTagName("Pat");
                foreach (XmlNode xn in xnl)
                {
                    _selectedPathologies.Add(xn.InnerText);
                }
                xnl = xmldoc.GetElementsByTagName("Base");
                foreach (XmlNode xn in xnl)
                {
                    _selectedBases.Add(xn.InnerText);
                }
                // Only the first ReportType element is used; if the file has none, the report type
                // and font keep their previous values while the lists are still reloaded.
                xnl = xmldoc.GetElementsByTagName("ReportType");
                if (xnl != null && xnl.Count > 0)
                {
                    XmlNode xn = xnl[0];
                    _selectedReportType = new ReportType();
                    _selectedReportType.NeedByBases = GetState(xn, "NeedByBases");
                    _selectedReportType.NeedByLocations = GetState(xn, "NeedByLocations");
                    _selectedReportType.NeedByYears = GetState(xn, "NeedByYears");
                    _selectedReportType.NeedFullReport = GetState(xn, "NeedFullReport");
                    _selectedReportType.NeedPathologiesReport = GetState(xn, "NeedPathologiesReport");
                    _selectedReportType.NeedPathologiesSummary = GetState(xn, "NeedPathologiesSummary");
                    _selectedReportType.UsePathologiesInList = GetState(xn, "UsePathologiesInList");
                    _selectedReportType.UseLocationsInList = GetState(xn, "UseLocationsInList");
                    // A missing SelectedFont attribute makes the indexer return null, and the
                    // exception that follows is caught below, turning the whole load into false
                    // after the flags were already set.
                    _selectedFontName = xn.Attributes["SelectedFont"].Value;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads one flag attribute as a bool, accepting any letter case; a missing attribute or
        /// text that is not a boolean yields false instead of an error.
        /// </summary>
        private bool GetState(XmlNode xn, string value)
        {
            // вынес в отдельную функцию чтобы не повторятся двадцать раз
            try
            {
                bool b;
                if (Boolean.TryParse(xn.Attributes[value].Value, out b))
                    return b;
                else return false;
            }
            catch
            {
                return false;
            }
        }
    }
    /// <summary>
    /// One patient, parsed from the name of the patient's folder; the folder itself is kept so the
    /// patient database name can be taken from its parent directory.
    /// </summary>
    public class PatientDescription
    {
        private string _fio;        
        private string _location;
        private DateTime _birthDay;
        private char _gender;
        private DirectoryInfo _folderPath;
        public string Name { get { return _fio; } }
        public DateTime BirthDay { get { return _birthDay; } }
        public char Gender { get { return _gender; } }
        public string Location { get { return _location; } }
        public DirectoryInfo FolderPath { get { return _folderPath; } }
        /// <summary>
        /// The patient database is the folder that contains the patient folder, so this returns the
        /// parent directory's name.
        /// </summary>
        public string PatientDBFolderName { get { return _folderPath.Parent.Name ?? _folderPath.Name; } }

        public PatientDescription(string fio, DateTime birthDay, char gender, string location, DirectoryInfo folderPath)
        {
            _fio = fio;
            _birthDay = birthDay;
            _gender = gender;
            _location = location;
            _folderPath = folderPath;
        }

        /// <summary>
        /// Parses a folder name of the form name_YYYY?M-D_G?location. Example
        /// "Patient_1960-3-15_M_Ward2" gives name "Patient", birthday 15 March 1960, gender 'M' and
        /// location "Ward2". Returns null when any field is missing or not a number.
        /// </summary>
        public static PatientDescription GetPatientDescriptioin(DirectoryInfo di)
        {
            int sy, sm, sd;
            string fio, l;
            char gd;
            DateTime bday;

            string s = di.Name;
            int i = 0;
            // Names shorter than 12 characters cannot hold all the fields, so they are rejected
            // early; the year is checked against the length separately.
            if (s.Length < 12)
                return null;
            // если чего-то нету - нечего и копировать, т.е. выходим сразу.
            int x = s.IndexOf('_', i) - i;
            // IndexOf returned -1, so x is -1 minus i; with i still 0 here, this means the name
            // has no '_'.
            if (x < 0) // нету
                return null;
            // The name part is everything before the first '_' and may be empty if the folder name
            // starts with '_'.
            fio = s.Substring(i, x);
            i += x + 1;
            // Four year digits plus one separator must still fit after the name.
            if (s.Length < i + 5)
                return null;
            // Exactly four characters are read as the year; the fifth, skipped below, is not
            // checked to be any particular separator.
            if (!Int32.TryParse(s.Substring(i, 4), out sy))
                return null;
            // Skips the year and the character after it: in the example i goes from 8 to 13, where
            // the month begins.
            i += 5;
            x = s.IndexOf('-', i) - i;
            if (x < 0)
                return null;
            string z;
            // Month must be one or two characters ending at '-'; "03" and "3" both pass, "003" is
            // rejected.
            if (x == 1 || x == 2)
                z = s.Substring(i, x);
            else                
                return null;
            if (!Int32.TryParse(z, out sm))
                return null;
            i += x + 1;
            // The day runs up to the next '_', again one or two characters.
            x = s.IndexOf('_', i) - i;
            if (x < 0)
                return null;
            if (x == 1 || x == 2)
                z = s.Substring(i, x);
            else
                return null;
            if (!Int32.TryParse(z, out sd))
                return null;
            i += x+1;
            // The gender is the single character after the '_' that ends the day and is stored as
            // is, without checking its value.
            if (s.Length > i)
                gd = s[i];
            else
                return null;
            // Skips the gender and the separator after it; if nothing follows, the location is an
            // empty string.
            i += 2;
            l = i < s.Length ? s.Substring(i) : "";
            // выше проверки тупо на пробелы между полями. Ни за что не отвечают и это НЕ важно.
            // отсюда проверки на корректность даты.
            if (sy < 1900)
                sy = 1900;
            // Out-of-range parts are forced into range rather than rejected: year into 1900 to
            // 2100, a bad month or day to 1.
            if (sy > 2100)
                sy = 2100;
            if (sm < 1 || sm > 12)
                sm = 1;
            if (sd < 1 || sd > 31)
                sd = 1;
            // A day that exceeds its month, such as 30 February, passes the range checks but makes
            // the DateTime constructor throw.
            try
            {
                bday = new DateTime(sy, sm, sd);
            }
            catch
            {
                // In that case the birthday falls back to 1 January of the year, dropping month
                // and day.
                bday = new DateTime(sy, 1, 1);
            }
            return new PatientDescription(fio, bday, gd, l, di);
        }

        /// <summary>
        /// Example: for "Patient_1960-3-15_M_Ward2" the third '_' is at position 19, giving
        /// "Patient_1960-3-15_M", so the same patient stored under different locations gets one
        /// key.
        /// </summary>
        public string UniquePatientName
        {
            // предназначено для более удобной идентификации пациентов, выбрав только конкретную
            // базу. Отбрасывает часть имени папки начиная с третьего символа '_'.
            get
            {
                string s;
                s = FolderPath.Name;
                // Each search only runs while an underscore was found and characters remain after
                // it; if a search fails, i becomes -1.
                int i = s.IndexOf('_', 0);
                if (i >= 0 && s.Length > i + 1)
                    i = s.IndexOf('_', i + 1);
                if (i >= 0 && s.Length > i + 1)
                    i = s.IndexOf('_', i + 1);
                // With fewer than three underscores i ends at -1 and the full folder name is used.
                // If an underscore is the last character, searching stops there and the name is
                // cut at that underscore.
                if (i >= 0)
                    s = FolderPath.Name.Substring(0, i);
                else
                    s = FolderPath.Name;
                return s;
            }
        }
        public override string ToString()
        {
            return UniquePatientName;
        }
    }

    /// <summary>
    /// One ECG record file, linked to its patient and carrying the time, description and size
    /// parsed from or read for that file.
    /// </summary>
    public class RecordDescription
    {
        private PatientDescription _patient;
        private DateTime _time;
        private string _shortDescription;
        private long _filesize;
        private FileInfo _fi;
        public FileInfo FilePath { get { return _fi; } set { _fi = value; } }
        public long FileSize { get { return _filesize; } set { _filesize = value; } }
        public PatientDescription Patient { get { return _patient; } set { _patient = value; } }
        public DateTime Time { get { return _time; } set { _time = value; } }
        public string ShortDescription { get { return _shortDescription; } set { _shortDescription = value; } }

        public RecordDescription(FileInfo fi, PatientDescription patient, DateTime time, string shortDescription, long fileSize)
        {
            _fi = fi;
            _patient = patient;
            _time = time;
            _shortDescription = shortDescription;
            _filesize = fileSize;
        }

        /// <summary>
        /// Parses a file name of the form YYYY?M-D H-N_description, ignoring the extension. Example
        /// "2008-5-14 9-30_Rest" gives 14 May 2008 09:30 and description "Rest". Returns null when
        /// a field is missing or not a number; the patient is stored as passed.
        /// </summary>
        public static RecordDescription GetRecordDescription(PatientDescription patient, FileInfo fi)
        {
            int sy, sm, sd, h, n;
            string des;
            DateTime dt;
            // The extension is dropped before parsing, so any file type with this naming is
            // accepted.
            string s = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
            int i = 0;
            // 13 characters is the shortest name with one-digit month, day, hour and minute, its
            // separators and an empty description.
            if (s.Length < 13)
                return null;
            if (!Int32.TryParse(s.Substring(i, 4),out sy))
                return null;
            // As with the folder birthday, the character after the four year digits is skipped
            // without being checked.
            i += 5;
            string z;
            int x = s.IndexOf('-', i) - i;
            if (x < 0)
                return null;
            if (x == 1 || x == 2)
                z = s.Substring(i, x);
            else
                return null;
            if (!Int32.TryParse(z, out sm))
                return null;
            i += x + 1;
            // A space, not '_', separates the date from the time of day.
            x = s.IndexOf(' ', i) - i;
            if (x < 0)
                return null;
            if (x == 1 || x == 2)
                z = s.Substring(i, x);
            else
                return null;
            if (!Int32.TryParse(z, out sd))
                return null;
            i += x + 1;
            // Hour ends at '-' and minute at '_', each one or two characters.
            x = s.IndexOf('-', i) - i;
            if (x < 0)
                return null;
            if (x == 1 || x == 2)
                z = s.Substring(i, x);
            else
                return null;
            if (!Int32.TryParse(z, out h))
                return null;
            i += x + 1;
            x = s.IndexOf('_', i) - i;
            if (x < 0)
                return null;
            if (x == 1 || x == 2)
                z = s.Substring(i, x);
            else
                return null;
            if (!Int32.TryParse(z, out n))
                return null;
            i += x + 1;
            // The description is everything after the '_' that ends the minutes and may be empty.
            des = s.Substring(i);
            if (sy < 1900)
                sy = 1900;
            if (sy > 2100)
                sy = 2100;
            if (sm < 1 || sm > 12)
                sm = 1;
            if (sd < 1 || sd > 31)
                sd = 1;
            // Hour and minute are not range-checked, so a value such as hour 25 reaches the
            // constructor and throws.
            try
            {
                dt = new DateTime(sy, sm, sd, h, n, 0);
            }
            catch
            {
                // On that failure the time becomes midnight on 1 January of the year, losing
                // month, day, hour and minute.
                dt = new DateTime(sy, 1, 1);
            }
            // If the length cannot be read, for example because the file no longer exists, the
            // size stays 0 and the record is still built.
            long l = 0;
            try
            {
                l = fi.Length;
            }
            catch { }
            return new RecordDescription(fi, patient, dt, des, l); 
        }
        public PatientDescription GetPatientDescription()
        {
            return _patient;
        }
        /// <summary>
        /// Combines the part of the file name before the first '_' with the file size, so equal
        /// recordings in different bases match. Example: "2008-5-14 9-30_Rest.ecg" of 1024 bytes
        /// gives "2008-5-14 9-30:1024".
        /// </summary>
        public string UniqueRecordName
        {
            // предназначено для более удобной идентификации записей, выбрав только конкретную
            // базу.
            get
            {
                string x, n;
                n = FilePath.Name;
                int i = n.IndexOf('_', 0);
                if (i >= 0)
                {
                    // The name used here still includes the extension; only when there is no '_'
                    // does the extension end up in the key.
                    x = String.Format("{0}:{1}", FilePath.Name.Substring(0, i), FileSize);
                }
                else
                {
                    x = String.Format("{0}:{1}", FilePath.Name, FileSize);
                }
                return x;
            }
        }        
        /// <summary>
        /// Delegates to the linked patient, which RemovePatientDuplicates uses as the key for
        /// records.
        /// </summary>
        public string UniquePatientName
        {
            get { return Patient.UniquePatientName; }
        }
        /// <summary>
        /// Fills a new row of the given table from this record and its patient. The table must have
        /// all twelve named columns, or the indexer throws. The row is only created, not added; the
        /// caller must add it to the table.
        /// </summary>
        public DataRow GetRecordRow(DataTable table)
        {
            DataRow dr = table.NewRow();
            dr["FilePath"] = FilePath;
            dr["Time"] = Time;
            dr["ShortDescription"] = ShortDescription;
            dr["FileSize"] = FileSize;
            dr["UniqueRecordName"] = UniqueRecordName;
            dr["Name"] = Patient.Name;
            dr["Gender"] = Patient.Gender;
            dr["BirthDay"] = Patient.BirthDay;
            dr["FolderPath"] = Patient.FolderPath;
            dr["Location"] = Patient.Location;
            dr["PatientDBFolderName"] = Patient.PatientDBFolderName;
            dr["UniquePatientName"] = Patient.UniquePatientName;
            return dr;
        }
        /// <summary>
        /// Returns the deduplication key so a record shows the same text wherever it is listed.
        /// </summary>
        public override string ToString()
        {
            return UniqueRecordName;
        }
    }
}
