/*
 * Scans a folder tree of ECG patient databases and counts distinct patients and records per
 * database, year, sending point and pathology code. It shows these counts in four grids bound to
 * one DataSet, prints a paginated summary and writes HTML reports. FormStatist_Load, which the
 * refresh button also runs, walks the folders into listAll and the lookup lists, sets the date
 * pickers from the earliest and latest record time, and rebuilds every table. The pickers hold the
 * filter range shared by the sending-point and pathology grids, the filter labels, the print
 * routine and the report builders. Printing and both reports read the grids' current rows, so they
 * show the state after the last load or filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DiagnostMessage;
using WinApi32;

namespace ECG
{
    /// <summary>
    /// Форма-отчет по представленным ЭКГ
    /// </summary>
    public class FormStatist : System.Windows.Forms.Form
    {
        #region For Print

        /// <summary>
        /// Print state that must survive between PrintPage calls: the index of the page being drawn
        /// and how many sending-point rows are already printed. Both are reset before every print
        /// or preview.
        /// </summary>
        private int cntPagePrint;
        /// <summary>
        /// Advanced by one per printed sending-point row, across pages, so the next page knows
        /// where to resume.
        /// </summary>
        private int cntLineClinic;

        #endregion For Print

        #region My Val

        /// <summary>
        /// Used only to find the folder to scan: its parent, or the path itself when it has no
        /// parent.
        /// </summary>
        private readonly string _dbPath;

        /// <summary>
        /// Counts every file accepted as a record during the scan, duplicates included; the load
        /// subtracts _records from it for the files label.
        /// </summary>
        private int _files;
        /// <summary>
        /// Counts every folder accepted as a patient folder, duplicates included; the load
        /// subtracts _patients from it for the folders label.
        /// </summary>
        private int _folders;
        /// <summary>
        /// Distinct records over all time, set by CalculateRecordsAndPatients and printed on the
        /// first page and in both report headers.
        /// </summary>
        private int _records;
        /// <summary>
        /// Distinct patients over all time, set together with _records.
        /// </summary>
        private int _patients;
        /// <summary>
        /// Passed to both report headers and used in the title of the pathology report's summary
        /// block.
        /// </summary>
        private string _ddcName;
        /// <summary>
        /// Replaced by a new empty table on every load, so FillRecordsTable never appends to rows
        /// from an earlier scan.
        /// </summary>
        private DataTable records = new DataTable();
        /// <summary>
        /// listYear holds int years, listClinic and listPathologies hold strings, listDB holds
        /// string[] { folder name, full path }.
        /// </summary>
        private List<RecordDescription> listAll = new List<RecordDescription>();
        /// <summary>
        /// Each year is stored once; ArrayList.Contains compares boxed ints by value, so the same
        /// year found again is not added a second time.
        /// </summary>
        private ArrayList listYear = new ArrayList();
        /// <summary>
        /// Holds every patient location seen in the scan, compared with case. FillClinicsData later
        /// drops the locations that have nothing inside the filter.
        /// </summary>
        private ArrayList listClinic = new ArrayList();
        /// <summary>
        /// Filled during the scan with the first spelling seen of each pathology code;
        /// FillPathologiesData makes one grid row per entry.
        /// </summary>
        private ArrayList listPathologies = new ArrayList();
        /// <summary>
        /// Only entries whose database has at least one patient subfolder with *.ecg files are
        /// added; FillDBsData makes one grid row per entry.
        /// </summary>
        private ArrayList listDB = new ArrayList();
        /// <summary>
        /// Turns pathology codes into display names for the pathology grid and the pathology report
        /// rows.
        /// </summary>
        private ListOfPathology _pathologies;
        /// <summary>
        /// Inverted starting values, so the first record's time replaces both through the
        /// comparisons in FillListsFromDB.
        /// </summary>
        DateTime dtMin = new DateTime(2099, 12, 31);
        DateTime dtMax = new DateTime(1900, 1, 1);
        /// <summary>
        /// Kept so that the report options dialog can load the same pathology list the form uses.
        /// </summary>
        private string listOfPathologyXMLPath;

        #endregion My Val

        /// <summary>
        /// Recomputed at the start of every page. If that step throws before the assignment, the
        /// value from the previous page, or zero on the first, is used for the layout.
        /// </summary>
        private float vertPx_in_mmPrint;
        /// <summary>
        /// Horizontal counterpart of vertPx_in_mmPrint. Despite its name, it also sets several
        /// vertical offsets of the frame.
        /// </summary>
        private float horzPx_in_mmPrint;
        /// <summary>
        /// Disposed in Dispose together with the components it contains.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Holds the four tables; each grid picks its table through DataMember, so refilling a
        /// table refreshes its grid.
        /// </summary>
        private DataSet dataSet1;
        private DataGridView dgvYears;
        private DataTable dataTableYears;
        private DataColumn dataColumnYear;
        private DataColumn dataColumnPatient;
        private DataColumn dataColumnECG;
        /// <summary>
        /// Its rows, in the current sort order, are the rows the print routine pages through.
        /// </summary>
        private DataGridView dgvClinics;
        private DataTable dataTableClinics;
        private DataColumn dataColumnClinic;
        private DataColumn dataColumnPatientClinic;
        private DataColumn dataColumnECGClinic;
        /// <summary>
        /// Together with dtpTo, this is the filter range read by the counters, the print totals and
        /// the reports. Its bounds are rewritten by each call of SetDateTimeFilter.
        /// </summary>
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label lbPatients;
        private Label lbRecords;
        private PrintDialog printDialog1;
        private PrintDocument printDocument1;
        private PrintPreviewDialog printPreviewDialog1;
        private Button btSetFilter;
        private DataTable dataTableDBs;
        private DataColumn dataColumn1;
        private DataGridView dgvDBs;
        private DataColumn dataColumnPat;
        private DataColumn dataColumnRecord;
        private DataGridViewTextBoxColumn районDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn пациентDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn записиЭКГDataGridViewTextBoxColumn1;
        private Label lbCaption;
        private DataGridViewTextBoxColumn годDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn пациентыDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn записиЭКГDataGridViewTextBoxColumn;
        private Panel pnlFullStat;
        private Panel pnlFilter;
        private Label lbFolders;
        private Label lbFiles;
        private Label label1;
        private Button btResetFilter;
        private Label label9;
        /// <summary>
        /// Set only by btSetFilter_Click; both reports copy this text into their headers.
        /// </summary>
        private Label lbPatientsFilter;
        /// <summary>
        /// Set only by btSetFilter_Click, like lbPatientsFilter.
        /// </summary>
        private Label lbRecordsFilter;
        private DataTable dataTablePathologies;
        private DataGridView dgvPathologies;
        private DataColumn dataColumnPathology;
        private DataColumn dataColumnPathologiesFilter;
        private DataColumn dataColumnPathologiesTotal;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn пациентыDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn записиЭКГDataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private Button btRefresh;
        private Button btGetReport;
        private Button btPreview;
        private Button btPrint;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label7;
        private Label label8;
        private Label label10;
        private Label label11;
        private Label label13;
        private Label label14;

        /// <summary>
        /// The pathology list is loaded before the controls are built; its path is kept for the
        /// report options dialog.
        /// </summary>
        public FormStatist(System.Globalization.CultureInfo ci, string DataBasePath, string ddcName, string listOfPathologyFileName)
        {
            // Needed later by btGetReport_Click, which hands the path to FormSelectOptions.
            listOfPathologyXMLPath = listOfPathologyFileName;
            // The pathology list must exist before the form loads, because the pathology grid and
            // the reports turn codes into names through it.
            _pathologies = ListOfPathology.LoadListOfPathologies(listOfPathologyFileName);

            _dbPath = DataBasePath;
            // Stored for the report headers only.
            _ddcName = ddcName;
            // Culture is set before InitializeComponent so that ApplyResources picks resources for
            // ci. This changes the calling thread's culture, which also affects ToLower and date
            // formatting elsewhere on that thread.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            // Also wires Load to FormStatist_Load, so the scan runs the first time the form is
            // shown rather than here.
            InitializeComponent();
        }

        /// <summary>
        /// Also runs from the refresh button. The order matters: the scan sets dtMin and dtMax, the
        /// date filter is built from them, and the sending-point and pathology tables read the
        /// filter values.
        /// </summary>
        private void FormStatist_Load(object sender, EventArgs e)
        {
            // All steps share one handler, so a failure part-way leaves the later steps undone and
            // the labels showing their previous values.
            try
            {
                FillListsFromDB();
                // A fresh empty table is needed here because FillRecordsTable only appends rows.
                records = MakeNamesForRecordsTable();
                SetDateTimeFilter(dtMin, dtMax);
                // Must run after SetDateTimeFilter, because the sending-point and pathology tables
                // read the pickers' values.
                FillDataTables();
                // Totals come from duplicate-free copies of listAll produced by Statistics, so
                // they can be lower than the raw folder and file counts.
                CalculateRecordsAndPatients();
                // The filter labels are not set during a load; they change only when the filter is
                // applied.
                lbPatients.Text = _patients.ToString();
                lbRecords.Text = _records.ToString();
                // _folders counts every recognised patient folder and _patients counts distinct
                // patients, so this label shows the surplus. For example, 120 folders for 100
                // distinct patients shows 20; the files label works the same way with records.
                lbFolders.Text = (_folders - _patients).ToString();
                lbFiles.Text = (_files - _records).ToString();
            }
            catch (Exception x)
            {

                // The full message and stack trace are both logged and shown to the user.
                DiagnosticLog.WriteEntry(x.Message + "\n\r" + x.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(x.Message + "\n\r" + x.StackTrace, "Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the schema of the table passed to the report options dialog. "id" auto-increments
        /// and is the primary key, so added rows need no id of their own.
        /// </summary>
        public static DataTable MakeNamesForRecordsTable()
        {
            // The schema is built here by code; the rows come later from
            // RecordDescription.GetRecordRow, which receives this same table.
            DataTable records = new System.Data.DataTable("Records");
            DataColumn idColumn = new DataColumn();
            // Types are resolved by name; each call creates a column whose type is a plain
            // framework type, so the lookup finds it in the core library.
            idColumn.DataType = System.Type.GetType("System.Int32");
            idColumn.ColumnName = "id";
            // With AutoIncrement and no seed set, ids start at 0 and rise by 1 per added row.
            idColumn.AutoIncrement = true;
            records.Columns.Add(idColumn);
            // The same variable is reused for each new column. Each column is added right after it
            // is configured, so reassigning the variable does not affect columns already added.
            DataColumn dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "FilePath";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.DateTime");
            dataColumn.ColumnName = "Time";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "ShortDescription";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.Int32");
            dataColumn.ColumnName = "FileSize";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "UniqueRecordName";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Name";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.Char");
            dataColumn.ColumnName = "Gender";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.DateTime");
            dataColumn.ColumnName = "BirthDay";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "FolderPath";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Location";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "PatientDBFolderName";
            records.Columns.Add(dataColumn);
            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "UniquePatientName";
            records.Columns.Add(dataColumn);
            // The id column is the only key, so rows that are equal in every other column can
            // still exist together.
            DataColumn[] PrimaryKeyColumn = new DataColumn[1];
            PrimaryKeyColumn[0] = idColumn;
            records.PrimaryKey = PrimaryKeyColumn;
            return records;
        }

        /// <summary>
        /// Sets From to the start of dateMin's day and To to the last second of dateMax's day. For
        /// example, a dateMax of 14:20 on some day becomes 23:59:59 on that day. Assigning a Value
        /// outside MinDate..MaxDate throws, hence the range checks and the fallback to today.
        /// </summary>
        private void SetDateTimeFilter(DateTime dateMin, DateTime dateMax)
        {
            // The previous call left both pickers capped at the old range. Resetting Min and Max
            // to the widest values first lets the new range fall outside the old one without
            // throwing.
            dtpFrom.MinDate = DateTimePicker.MinimumDateTime;
            dtpTo.MinDate = DateTimePicker.MinimumDateTime;
            dtpFrom.MaxDate = DateTimePicker.MaximumDateTime;
            dtpTo.MaxDate = DateTimePicker.MaximumDateTime;
            try
            {
                // If the scan found no record, dateMin is still 31 Dec 2099, so From moves to that
                // day. The To value then fails its range check below, because 1 Jan 1900 23:59:59
                // is earlier than the new MinDate.
                var dd = dateMin.Date;
                if (dd >= dtpFrom.MinDate && dd <= dtpFrom.MaxDate)
                {
                    dtpFrom.Value = dd;
                }
            }
            catch
            {
                // Falls back to the start of today when the first assignment threw.
                try
                {
                    var dd = DateTime.Now;
                    dd = dd.Date;
                    if (dd >= dtpFrom.MinDate && dd <= dtpFrom.MaxDate)
                    {
                        dtpFrom.Value = dd;
                    }
                }
                catch { }
            }
            // From then on the pickers cannot go below this start, and To cannot be set earlier
            // than From.
            dtpFrom.MinDate = dtpFrom.Value;
            // Set before To is assigned, so the range check on To rejects an end earlier than the
            // start.
            dtpTo.MinDate = dtpFrom.Value;
            try
            {
                DateTime dd = dateMax.Date;
                // Adding one day and taking away one second gives the last second of dateMax's
                // day.
                dd = dd.AddDays(1);
                dd = dd.AddSeconds(-1);
                if (dd >= dtpTo.MinDate && dd <= dtpTo.MaxDate)
                {
                    dtpTo.Value = dd;
                }
            }
            catch
            {
                try
                {
                    // Fallback for To: the last second of today, subject to the same range check.
                    DateTime dd = DateTime.Now;
                    dd = dd.Date;
                    dd = dd.AddDays(1).AddSeconds(-1);
                    if (dd >= dtpTo.MinDate && dd <= dtpTo.MaxDate)
                    {
                        dtpTo.Value = dd;
                    }
                }
                catch { }
            }
            // Both pickers are capped at the chosen end, so the filter can only narrow the range
            // that was set here.
            dtpFrom.MaxDate = dtpTo.Value;
            dtpTo.MaxDate = dtpTo.Value;
        }

        /// <summary>
        /// Totals over all scanned records, ignoring the date filter.
        /// </summary>
        private void CalculateRecordsAndPatients()
        {
            // listAll is already free of records that Contains reports as equal; this call applies
            // Statistics' own duplicate rule on top of that.
            var cleanListAll = Statistics.RemoveRecordDuplicates(listAll);
            _records = cleanListAll.Count;

            // Patients are counted on the full list of records, not on the duplicate-free one
            // built just above.
            var lp = Statistics.RemovePatientDuplicates(listAll);
            _patients = lp.Count;
        }

        /// <summary>
        /// Rebuilds the hidden records table and the four grid tables from the lists filled by the
        /// scan. Only the sending-point and pathology tables depend on the pickers.
        /// </summary>
        private void FillDataTables()
        {
            FillRecordsTable();
            FillDBsData();
            FillYearsSata();
            FillClinicsData();
            FillPathologiesData();
        }


        /// <summary>
        /// Appends one row per record; the table must be empty beforehand, or the rows are
        /// duplicated.
        /// </summary>
        private void FillRecordsTable()
        {
            foreach (RecordDescription record in listAll)
            {
                // GetRecordRow gets the target table so that it can create a row with this table's
                // columns.
                records.Rows.Add(record.GetRecordRow(records));
            }
        }

        /// <summary>
        /// Column 1 counts distinct patients within the date filter, column 2 over all time, and
        /// the grid is sorted by the period count. The code match ignores case. With no pathologies
        /// the table is left as it was.
        /// </summary>
        private void FillPathologiesData()
        {
            if (listPathologies.Count > 0)
            {
                // BeginLoadData turns off notifications and constraint checks during the bulk
                // refill; EndLoadData turns them back on.
                dataTablePathologies.BeginLoadData();
                // Old rows are removed so that a refilter replaces the table instead of adding to
                // it.
                dataTablePathologies.Clear();
                foreach (string sp in listPathologies)
                {
                    DataRow dr = dataTablePathologies.NewRow();
                    // Cell 0 holds the display name, while the counts below are looked up by the
                    // raw code.
                    dr[0] = _pathologies.TransformCodeToName(sp);
                    dr[1] = GetPatientPathologyFilter(sp, listAll, dtpFrom.Value, dtpTo.Value);
                    dr[2] = GetPatientPathology(sp, listAll);
                    dataTablePathologies.Rows.Add(dr);
                }
                dataTablePathologies.EndLoadData();
                dataTablePathologies.AcceptChanges();
                // Column 1 of the grid is the period count, so the pathologies most frequent in
                // the range come first.
                dgvPathologies.Sort(dgvPathologies.Columns[1], System.ComponentModel.ListSortDirection.Descending);
            }
        }

        /// <summary>
        /// A sending point gets a row only when it has patients and records inside the date filter.
        /// Rows are sorted by record count, which is also the order in which they are printed.
        /// </summary>
        private void FillClinicsData()
        {
            // If no location was found at all, the previous rows stay in the table.
            if (listClinic.Count > 0)
            {
                dataTableClinics.BeginLoadData();
                dataTableClinics.Clear();
                foreach (string clinic in listClinic)
                {
                    DataRow dr = dataTableClinics.NewRow();
                    dr[0] = clinic;
                    // lp counts distinct patients and er counts distinct records, both inside the
                    // picker range with inclusive bounds.
                    var lp = GetPatientClinic(clinic, listAll, dtpFrom.Value, dtpTo.Value);
                    dr[1] = lp;
                    var er = GetECGClinic(clinic, listAll, dtpFrom.Value, dtpTo.Value);
                    dr[2] = er;
                    // Narrowing the range can make a sending point disappear from the grid and
                    // from the printout, not just show zeros.
                    if (lp != 0 && er != 0)
                    {
                        dataTableClinics.Rows.Add(dr);
                    }
                }
                dataTableClinics.EndLoadData();
                dataTableClinics.AcceptChanges();
                // Column 2 is the record count. For example, points with 40, 15 and 7 records are
                // shown and printed in that order.
                dgvClinics.Sort(dgvClinics.Columns[2], System.ComponentModel.ListSortDirection.Descending);
            }
        }

        /// <summary>
        /// Counts per year are all-time and ignore the date filter; the newest year comes first.
        /// </summary>
        private void FillYearsSata()
        {
            if (listYear.Count > 0)
            {
                dataTableYears.BeginLoadData();
                dataTableYears.Clear();
                // Unboxes each stored year; listYear only ever receives ints from the scan, so the
                // cast holds.
                foreach (int year in listYear)
                {
                    DataRow dr = dataTableYears.NewRow();
                    dr[0] = year;
                    dr[1] = GetPatientYear(year, listAll);
                    dr[2] = GetECGYear(year, listAll);
                    dataTableYears.Rows.Add(dr);
                }
                dataTableYears.EndLoadData();
                dataTableYears.AcceptChanges();
                // Column 0 is the year, which puts the most recent year first in the grid and on
                // the first printed page.
                dgvYears.Sort(dgvYears.Columns[0], System.ComponentModel.ListSortDirection.Descending);
            }
        }

        /// <summary>
        /// Only the folder name from each listDB entry is used. Rows keep scan order and are not
        /// sorted.
        /// </summary>
        private void FillDBsData()
        {
            if (listDB.Count > 0)
            {
                dataTableDBs.BeginLoadData();
                dataTableDBs.Clear();
                foreach (string[] aDB in listDB)
                {
                    // The folder name is matched exactly against each record's
                    // Patient.PatientDBFolderName in the counters.
                    var sdb = aDB[0];
                    DataRow dr = dataTableDBs.NewRow();
                    dr[0] = sdb;
                    dr[1] = GetPatientDB(sdb, listAll);
                    dr[2] = GetECGDB(sdb, listAll);
                    dataTableDBs.Rows.Add(dr);
                }
                dataTableDBs.EndLoadData();
                dataTableDBs.AcceptChanges();
            }
        }

        /// <summary>
        /// Scans the parent of _dbPath, so every sibling database folder is included, not only the
        /// configured one; a root path with no parent is scanned itself. Expected layout: base
        /// folder / database folder / patient folder / record files. _folders and _files count
        /// everything recognised, before duplicates are removed.
        /// </summary>
        private void FillListsFromDB()
        {
            // For example, a _dbPath of D:\ECG\Base1 scans every folder under D:\ECG.
            DirectoryInfo baseDir = new DirectoryInfo(_dbPath).Parent;
            if (baseDir == null)
            {
                baseDir = new DirectoryInfo(_dbPath);
            }
            // The lists are cleared so that a refresh rebuilds them from the disk as it is now.
            listDB.Clear();
            listAll.Clear();
            listYear.Clear();
            listClinic.Clear();
            _files = 0;
            _folders = 0;
            foreach (var dbFolder in baseDir.GetDirectories())
            {
                if (dbFolder.Exists)
                {
                    // Holds the folder name and the full path, the pair stored in listDB.
                    string[] baseDirDesc = new[] { dbFolder.Name, dbFolder.FullName };
                    // A database is listed only when at least one of its immediate subfolders
                    // holds a *.ecg file; patients in other databases are still scanned and
                    // counted.
                    if (DirectoryHasPatientsWithRecords(dbFolder.FullName, "*.ecg") && !listDB.Contains(baseDirDesc))
                        listDB.Add(baseDirDesc);
                    // Every subfolder of a database folder is offered as a patient folder; the
                    // next call decides whether it is one.
                    foreach (var patientFolder in dbFolder.GetDirectories())
                    {
                        if (patientFolder.Exists)
                        {
                            // A null result means the folder is not a patient folder; it is
                            // skipped and not counted.
                            PatientDescription patient = PatientDescription.GetPatientDescriptioin(patientFolder);
                            if (patient != null)
                            {
                                _folders++;
                                // Locations are compared with case, so spellings that differ only
                                // in case give separate sending points.
                                if (!listClinic.Contains(patient.Location))
                                {
                                    listClinic.Add(patient.Location);
                                }
                                // All files are offered, not only *.ecg; GetRecordDescription
                                // decides which ones are records.
                                foreach (var record in patient.FolderPath.GetFiles())
                                {
                                    RecordDescription recordDescription =
                                            RecordDescription.GetRecordDescription(patient, record);
                                    if (recordDescription != null)
                                    {
                                        _files++;
                                        // The time range is widened before the duplicate check, so
                                        // a record dropped below as a duplicate can still move
                                        // dtMin or dtMax.
                                        if (dtMax == DateTime.MinValue || dtMin == DateTime.MinValue)
                                            dtMax = dtMin = recordDescription.Time;
                                        if (recordDescription.Time > dtMax) dtMax = recordDescription.Time;
                                        if (recordDescription.Time < dtMin) dtMin = recordDescription.Time;
                                        // A failure on one record is logged and the scan goes on;
                                        // _files and the time range have already been updated for
                                        // that record.
                                        try
                                        {
                                            // Contains relies on RecordDescription's equality, so
                                            // a record counts once in listAll no matter how many
                                            // times it is found.
                                            if (!listAll.Contains(recordDescription))
                                            {
                                                listAll.Add(recordDescription);
                                            }
                                            // Years are taken from every record kept in the list,
                                            // including records already in listAll from another
                                            // folder.
                                            if (!listYear.Contains(recordDescription.Time.Year))
                                            {
                                                listYear.Add(recordDescription.Time.Year);
                                            }
                                            bool addP = false;
                                            // Pathology codes are compared without case, so codes
                                            // that differ only in case are listed once under the
                                            // spelling seen first.
                                            for (int i = listPathologies.Count - 1; i >= 0; i--)
                                            {
                                                if (((string) listPathologies[i]).ToLower() ==
                                                    recordDescription.ShortDescription.ToLower())
                                                {
                                                    addP = true;
                                                    break;
                                                }
                                            }
                                            if (addP == false)
                                            {
                                                // The code is stored as spelled in this record;
                                                // later spellings that differ only in case are
                                                // folded into it.
                                                listPathologies.Add(recordDescription.ShortDescription);
                                            }
                                        }
                                        catch(Exception x)
                                        {

                                            // Only the log receives the error; the user sees
                                            // nothing, and the scan moves on to the next file.
                                            DiagnosticLog.WriteEntry(x.Message + "\n\r" + x.StackTrace, EventLogEntryType.Error);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks only one level down and returns true on the first subfolder that holds a file
        /// matching pattern.
        /// </summary>
        private bool DirectoryHasPatientsWithRecords(string path, string pattern)
        {
            // Directory.GetFiles with a three-letter extension pattern also matches longer
            // extensions that start with those letters, such as .ecgx.
            foreach (var fld in Directory.GetDirectories(path))
            {
                if (Directory.GetFiles(fld, pattern).Length > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both bounds are inclusive. Only the sending-point and pathology tables are rebuilt here;
        /// the year and database tables stay all-time.
        /// </summary>
        private void btSetFilter_Click(object sender, EventArgs e)
        {
            // Records and patients are made distinct by UniqueRecordName and UniquePatientName,
            // the same keys the per-grid counters use.
            ArrayList listRecords = new ArrayList();
            ArrayList listPatients = new ArrayList();
            // The bounds are swapped when From is later than To, so the range is never empty for
            // that reason.
            if (dtpFrom.Value > dtpTo.Value)
            {
                // Both pickers share the bounds set by SetDateTimeFilter, so each value fits in
                // the other picker and the swap does not throw.
                DateTime dt = dtpFrom.Value;
                dtpFrom.Value = dtpTo.Value;
                dtpTo.Value = dt;
            }
            foreach (RecordDescription recordDescription in listAll)
            {
                // A record at exactly From or To counts, matching the inclusive bounds used by the
                // grid counters.
                if (recordDescription.Time >= dtpFrom.Value && recordDescription.Time <= dtpTo.Value)
                {
                    string str = recordDescription.UniqueRecordName;
                    if (!listRecords.Contains(str))
                    {
                        listRecords.Add(str);
                    }
                    str = recordDescription.UniquePatientName;
                    if (!listPatients.Contains(str))
                    {
                        listPatients.Add(str);
                    }
                }
            }
            lbRecordsFilter.Text = listRecords.Count.ToString();
            lbPatientsFilter.Text = listPatients.Count.ToString();
            // Runs after the labels are set, so a failure in a grid rebuild leaves the labels
            // already updated.
            FillClinicsData();
            FillPathologiesData();
        }

        /// <summary>
        /// The per-year, per-database and per-sending-point counters count distinct
        /// UniquePatientName or UniqueRecordName values. If an exception is thrown part-way, it is
        /// swallowed and the count so far is returned.
        /// </summary>
        private int GetPatientYear(int year, List<RecordDescription> list)
        {
            // ArrayList.Contains is a linear search, so each counter's cost grows with the square
            // of the number of distinct names it collects.
            ArrayList alP = new ArrayList();
            try
            {
                foreach (RecordDescription recordDescription in list)
                {
                    // The year comes from the record time, the same value used to build listYear.
                    if (recordDescription.Time.Year == year)
                    {
                        string str = recordDescription.UniquePatientName;
                        if (!alP.Contains(str)) alP.Add(str);
                    }
                }
            }
            catch
            {
            }
            return alP.Count;
        }

        private int GetPatientDB(string sdb, List<RecordDescription> list)
        {
            ArrayList alP = new ArrayList();
            try
            {
                foreach (RecordDescription recordDescription in list)
                {
                    // Only records of the given database folder are counted, over all time.
                    if (recordDescription.Patient.PatientDBFolderName == sdb)
                    {
                        string str = recordDescription.UniquePatientName;
                        if (!alP.Contains(str)) alP.Add(str);
                    }
                }
            }
            catch
            {
            }
            return alP.Count;
        }

        private int GetPatientClinic(string clinic, List<RecordDescription> list, DateTime dateMin, DateTime dateMax)
        {
            ArrayList alP = new ArrayList();
            try
            {
                foreach (RecordDescription rd in list)
                {
                    // Bounds are inclusive on both sides, as in btSetFilter_Click.
                    if (rd.Patient.Location == clinic && rd.Time >= dateMin && rd.Time <= dateMax)
                    {
                        string str = rd.UniquePatientName;
                        if (!alP.Contains(str)) alP.Add(str);
                    }
                }
            }
            catch
            {

            }
            return alP.Count;
        }

        /// <summary>
        /// No exception handler here, unlike the other counters, so a failure reaches the caller.
        /// </summary>
        private int GetPatientPathologyFilter(string sp, List<RecordDescription> list, DateTime dateMin, DateTime dateMax)
        {
            ArrayList alP = new ArrayList();
            foreach (RecordDescription rd in list)
            {
                // ToLower uses the current culture that the constructor set on this thread, so the
                // case folding follows ci.
                if (rd.ShortDescription.ToLower() == sp.ToLower() && rd.Time >= dateMin && rd.Time <= dateMax)
                {
                    string str = rd.UniquePatientName;
                    if (!alP.Contains(str)) alP.Add(str);
                }
            }
            return alP.Count;

        }

        private int GetPatientPathology(string sp, List<RecordDescription> list)
        {
            // MinValue..MaxValue admits every record time, which makes this the all-time count.
            return GetPatientPathologyFilter(sp, list, DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Counts distinct UniqueRecordName values per year, in the same way GetPatientYear counts
        /// patients.
        /// </summary>
        private int GetECGYear(int year, List<RecordDescription> list)
        {
            ArrayList alRD = new ArrayList();
            try
            {
                foreach (RecordDescription recordDescription in list)
                {
                    if (recordDescription.Time.Year == year)
                    {
                        string str = recordDescription.UniqueRecordName;
                        if (!alRD.Contains(str)) alRD.Add(str);
                    }
                }
            }
            catch
            {
            }
            return alRD.Count;
        }

        /// <summary>
        /// Counts distinct records per database folder over all time, in the same way GetPatientDB
        /// counts patients.
        /// </summary>
        private int GetECGDB(string sdb, List<RecordDescription> list)
        {
            ArrayList alRD = new ArrayList();
            try
            {
                foreach (RecordDescription recordDescription in list)
                {
                    if (recordDescription.Patient.PatientDBFolderName == sdb)
                    {
                        string str = recordDescription.UniqueRecordName;
                        if (!alRD.Contains(str)) alRD.Add(str);
                    }
                }
            }
            catch
            {
            }
            return alRD.Count;
        }

        /// <summary>
        /// Counts distinct records per sending point inside the range, with inclusive bounds like
        /// GetPatientClinic.
        /// </summary>
        private int GetECGClinic(string clinic, List<RecordDescription> list, DateTime dateMin, DateTime dateMax)
        {
            ArrayList alRD = new ArrayList();
            try
            {
                foreach (RecordDescription rrd in list)
                {
                    if (rrd.Patient.Location == clinic && rrd.Time >= dateMin && rrd.Time <= dateMax)
                    {
                        string str = rrd.UniqueRecordName;
                        if (!alRD.Contains(str)) alRD.Add(str);
                    }
                }
            }
            catch
            {
            }
            return alRD.Count;
        }

        /// <summary>
        /// The counters are reset before printing so that pagination restarts from the first
        /// sending-point row.
        /// </summary>
        private void btPrint_Click(object sender, EventArgs e)
        {
            // printDialog1.Document is printDocument1, so the printer chosen in the dialog is the
            // one the document prints to.
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    cntPagePrint = 0;
                    cntLineClinic = 0;
                    // Mono's preview leaves its own preview controller on the document, and
                    // printing through it gives no job, so print through the standard one.
                    printDocument1.PrintController = new StandardPrintController();
                    // Print raises PrintPage again for as long as a page handler sets
                    // HasMorePages.
                    printDocument1.Print();
                }
                catch (Exception error)
                {
                    DiagnosticLog.WriteEntry(error.Message + "\n\r" + error.StackTrace, EventLogEntryType.Error);
                    MessageBox.Show(error.Message + "\n\r" + error.StackTrace);
                }
            }
        }

        /// <summary>
        /// The preview window is sized to three quarters of this form's client area. The counters
        /// are reset because the preview renders the document from the start.
        /// </summary>
        private void btPreview_Click(object sender, EventArgs e)
        {
            // Integer arithmetic: for example, a client area 800 high gives a preview 600 high.
            printPreviewDialog1.Height = (this.ClientRectangle.Height * 3) / 4;
            printPreviewDialog1.Width = (this.ClientRectangle.Width * 3) / 4;
            try
            {
                cntPagePrint = 0;
                cntLineClinic = 0;
                // Showing the preview renders the whole document, raising PrintPage once per page.
                printPreviewDialog1.ShowDialog();
            }
            catch (Exception error)
            {
                DiagnosticLog.WriteEntry(error.Message + "\n\r" + error.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(error.Message + "\n\r" + error.StackTrace);
            }
        }

        /// <summary>
        /// Draws one printed page per call. Every page gets a frame, a page number and the title.
        /// Only the first page gets the totals, the years table and the header of the sending-point
        /// table. Sending-point rows resume from cntLineClinic, so rows printed on earlier pages
        /// are skipped.
        /// </summary>
        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            RectangleF recDataFrm;
            recDataFrm = new RectangleF();
            // Every string, line and frame on the page is drawn through this Graphics object.
            Graphics gPr = e.Graphics;
            try
            {
                // The device context is needed only to read the printer's device capabilities by
                // index for the scale factors below.
                IntPtr myPr = gPr.GetHdc();
                int PageWidthPixels = Gdi32.GetDeviceCaps(myPr, 112);
                int PageHeightPixels = Gdi32.GetDeviceCaps(myPr, 113);
                float LeftMarginPixels = Gdi32.GetDeviceCaps(myPr, 6);
                float UpperMarginPixels = Gdi32.GetDeviceCaps(myPr, 4);
                float RawDPI_X = Gdi32.GetDeviceCaps(myPr, 110);
                float RawDPI_Y = Gdi32.GetDeviceCaps(myPr, 111);
                // Both scale factors are derived from the page bounds and these capability values.
                // Every later position is a multiple of one of them, so the layout can be tuned by
                // changing only the multipliers.
                horzPx_in_mmPrint = (e.PageBounds.Width - (PageWidthPixels * 2 * e.PageBounds.Width) / RawDPI_Y) / UpperMarginPixels;
                vertPx_in_mmPrint = ((float)e.PageBounds.Height - (int)((PageHeightPixels * 2 * e.PageBounds.Height) / RawDPI_X)) / LeftMarginPixels;

                // The device context must be released before any drawing through gPr, because
                // Graphics methods throw while the HDC is held.
                gPr.ReleaseHdc(myPr);
                // libgdiplus places text on Mono's printed (PostScript) page in points but lines in
                // the page unit (1/100 inch), so that page is drawn in points scaled to 1/100 inch.
                if (Type.GetType("Mono.Runtime") != null && !printDocument1.PrintController.IsPreview)
                {
                    gPr.PageUnit = GraphicsUnit.Point;
                    gPr.Transform = new System.Drawing.Drawing2D.Matrix(0.72f, 0, 0, 0.72f, 0, 0);
                }
                // Every offset below is a multiple of horzPx_in_mmPrint or vertPx_in_mmPrint, so
                // the whole layout scales with these two factors.
                recDataFrm.X = e.PageBounds.X + (horzPx_in_mmPrint * 20);
                recDataFrm.Y = e.PageBounds.Y + (horzPx_in_mmPrint * 5);
                recDataFrm.Width = e.PageBounds.Width - recDataFrm.X - (horzPx_in_mmPrint * 10);
                recDataFrm.Height = e.PageBounds.Height - (horzPx_in_mmPrint * 22);
                // The frame's bottom edge also sets where the sending-point rows stop on each
                // page.
                gPr.DrawRectangle(new Pen(Color.Black, 2), recDataFrm.X, recDataFrm.Y, recDataFrm.Width, recDataFrm.Height);
            }
            catch (Exception error)
            {
                DiagnosticLog.WriteEntry(error.Message + "\n\r" + error.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(error.Message + "\n\r" + error.StackTrace, "Error",
                           MessageBoxButtons.OK, MessageBoxIcon.Error); 
            }

            // This block runs even when the frame block failed; recDataFrm is then an empty
            // rectangle and drawing starts at its origin.
            try
            {
                // rec is a copy, so moving rec.Y down the page leaves recDataFrm, and so the
                // bottom limit, unchanged.
                RectangleF rec = recDataFrm;
                rec.Y += 2;
                String s;
                // Shows the page number from one: "- 1 -" on the first page, "- 2 -" on the
                // second.
                s = String.Format("- {0} -", cntPagePrint + 1);
                gPr.DrawString(s, new Font("Arial", 10, FontStyle.Regular), new SolidBrush(Color.Black), (rec.Width / 2) + (horzPx_in_mmPrint * 15), rec.Y);
                rec.Y += 10;
                s = "Статистика принятых и записанных ЭКГ";
                gPr.DrawString(s, new Font("Arial", 18, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + 40, rec.Y);
                rec.Y += vertPx_in_mmPrint * 10;
                // Later pages skip straight to the sending-point rows below the title.
                if (cntPagePrint == 0)
                {
                    // The totals are the all-time values from the last load, not the filtered
                    // label values.
                    s = String.Format("Всего пациентов: {0}         Всего записей ЭКГ: {1}", _patients, _records);
                    gPr.DrawString(s, new Font("Arial", 12, FontStyle.Bold), new SolidBrush(Color.Black), rec.X + 20, rec.Y);
                    rec.Y += vertPx_in_mmPrint * 6;
                    s = "Пациенты и записи по годам:";
                    gPr.DrawString(s, new Font("Arial", 12, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + 20, rec.Y);
                    rec.Y += vertPx_in_mmPrint * 6;
                    s = "Год";
                    gPr.DrawString(s, new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + (horzPx_in_mmPrint * 20), rec.Y);
                    s = "Пациенты";
                    gPr.DrawString(s, new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + (horzPx_in_mmPrint * 56), rec.Y);
                    s = "Записи ЭКГ";
                    gPr.DrawString(s, new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + (horzPx_in_mmPrint * 96), rec.Y);
                    rec.Y += vertPx_in_mmPrint * 5;
                    // Rows come in the grid's current sort order, newest year first after a load.
                    // They are all drawn on the first page without a bottom check.
                    var rows = dgvYears.Rows;
                    if (rows.Count > 0)
                    {
                        foreach (DataGridViewRow dgvr in rows)
                        {
                            float f = horzPx_in_mmPrint * 20;
                            // Cell values are cast straight to int; a non-int value throws, the
                            // handler below logs it, and the rest of the page is not drawn.
                            s = ((int)dgvr.Cells[0].Value).ToString();
                            gPr.DrawString(s, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), rec.X + f, rec.Y);
                            f += horzPx_in_mmPrint * 40;
                            s = ((int)dgvr.Cells[1].Value).ToString();
                            gPr.DrawString(s, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), rec.X + f, rec.Y);
                            f += horzPx_in_mmPrint * 40;
                            s = ((int)dgvr.Cells[2].Value).ToString();
                            gPr.DrawString(s, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), rec.X + f, rec.Y);
                            rec.Y += vertPx_in_mmPrint * 5;
                        }
                    }
                    rec.Y += vertPx_in_mmPrint * 5;
                    s = "Пациенты и записи по пунктам передачи ЭКГ:";
                    gPr.DrawString(s, new Font("Arial", 12, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + 20, rec.Y);
                    rec.Y += vertPx_in_mmPrint * 6;
                    s = "Пункт передачи ЭКГ";
                    gPr.DrawString(s, new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + (horzPx_in_mmPrint * 5), rec.Y);
                    s = "Пациенты";
                    gPr.DrawString(s, new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + (horzPx_in_mmPrint * 106), rec.Y);
                    s = "Записи ЭКГ";
                    gPr.DrawString(s, new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline), new SolidBrush(Color.Black), rec.X + (horzPx_in_mmPrint * 146), rec.Y);
                    rec.Y += vertPx_in_mmPrint * 8;
                }
                // Rows come in the grid's current sort order, by record count after
                // FillClinicsData.
                var rws = dgvClinics.Rows;
                if (rws.Count > 0)
                {
                    // ii is the index of the row in the grid's current sort order; rows with index
                    // below cntLineClinic were printed on earlier pages.
                    int ii = 0;
                    foreach (DataGridViewRow dgvr in rws)
                    {
                        if (ii >= cntLineClinic)
                        {
                            float f = horzPx_in_mmPrint * 5;
                            // The location cell is cast to string; the count cells are cast to
                            // int, as in the years table.
                            s = (string)dgvr.Cells[0].Value;
                            gPr.DrawString(s, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), rec.X + f, rec.Y);
                            f += horzPx_in_mmPrint * 110;
                            s = ((int)dgvr.Cells[1].Value).ToString();
                            gPr.DrawString(s, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), rec.X + f, rec.Y);
                            f += horzPx_in_mmPrint * 40;
                            s = ((int)dgvr.Cells[2].Value).ToString();
                            gPr.DrawString(s, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), rec.X + f, rec.Y);
                            rec.Y += vertPx_in_mmPrint * 5;
                            cntLineClinic++;
                            // The bottom check comes after the row is drawn and counted, so the
                            // row that reaches the limit stays on this page and the next page
                            // starts with the row after it.
                            if (rec.Y >= (recDataFrm.Bottom - (vertPx_in_mmPrint * 6)))
                            {
                                // cntPagePrint only grows when another page is requested. When the
                                // loop ends without breaking, HasMorePages keeps its default false
                                // and printing stops. For example, with 50 rows and 30 fitting on
                                // page one, page two starts at row 30.
                                cntPagePrint++;
                                e.HasMorePages = true;
                                break;
                            }
                        }
                        ii++;
                    }
                }
            }
            catch (Exception error)
            {
                DiagnosticLog.WriteEntry(error.Message + "\n\r" + error.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(error.Message + "\n\r" + error.StackTrace, "Error",
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Restores the full scanned range, then applies it as if the filter button had been
        /// pressed.
        /// </summary>
        private void btResetFilter_Click(object sender, EventArgs e)
        {
            // dtMin and dtMax hold the range from the last scan.
            SetDateTimeFilter(dtMin, dtMax);
            btSetFilter_Click(sender, e);
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            // Runs the full rescan and rebuild, exactly as when the form first loaded.
            FormStatist_Load(sender, e);
        }

        /// <summary>
        /// The filter is applied first so that lbPatientsFilter and lbRecordsFilter hold current
        /// values, because both reports print their text. One choice in the dialog can open both
        /// reports.
        /// </summary>
        private void btGetReport_Click(object sender, EventArgs e)
        {
            // Applying the filter also rebuilds the sending-point and pathology grids for the
            // current range before the dialog opens.
            btSetFilter_Click(sender, e);
            FormSelectOptions formSelectOptions = new FormSelectOptions(listOfPathologyXMLPath);
            // The dialog receives the hidden records table filled during the last load.
            formSelectOptions.RecordsTable = records;
            formSelectOptions.StartTime = dtpFrom.Value;
            formSelectOptions.EndTime = dtpTo.Value;
            // If the dialog is cancelled, no report is built and nothing is written.
            if (formSelectOptions.ShowDialog() != DialogResult.OK)
                return;
            var ropts = formSelectOptions.ReportOptions;
            var rt = formSelectOptions.ResultTable;
            if (ropts.SelectedReportType.NeedFullReport)
                StartViewReport(GetFullReport(formSelectOptions.Locations, formSelectOptions.ReportOptions));
            if (ropts.SelectedReportType.NeedPathologiesReport)
                StartViewReport(GetPathologiesReport(formSelectOptions.Pathologies, formSelectOptions.Locations, formSelectOptions.ReportOptions));
        }

        /// <summary>
        /// Writes the report to a new file and opens it with the program associated with .html. The
        /// counter in the name changes until the name is unused, so earlier reports are never
        /// overwritten. Returns false after logging on failure; nothing is shown to the user.
        /// </summary>
        private bool StartViewReport(string report)
        {
            string tmpFileName;
            int i = 0;
            do
            {
                // The name holds the time to the second plus a counter that starts at 0 and rises
                // after each try, so a second report in the same second gets -1.
                tmpFileName = Path.Combine(Application.LocalUserAppDataPath, string.Format("report-{0}-{1}.html",
                      DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"), i++));
            } while (File.Exists(tmpFileName));
            try
            {
                // The report is written in code page 1251 (Windows Cyrillic).
                File.WriteAllText(tmpFileName, report, Encoding.GetEncoding(1251));
                // Opening the path starts whatever program the system associates with .html files.
                Process.Start(tmpFileName);
                return true;
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                // The file may already exist when a later step fails; it stays on disk.
                return false;
            }

        }

        /// <summary>
        /// The year and database blocks copy the grids, so they hold all-time counts. The location
        /// block uses the dialog's counters in key order and skips locations that are disabled,
        /// have no patients, or have fewer records than patients.
        /// </summary>
        private string GetFullReport(SortedDictionary<string, Counter> locations, ReportOptions roOptions)
        {
            ReportType rt = roOptions.SelectedReportType;
            var bds = "";
            // Lists the database names in the grid's row order for the report header.
            foreach (DataGridViewRow dgvr in dgvDBs.Rows)
            {
                bds += string.Format("\"{0}\", ", dgvr.Cells[0].Value);
            }
            // Drops the trailing ", ". For example, databases A and B give "A", "B" in quotes; the
            // length check keeps an empty list unchanged.
            if (bds.Length >= 5)
                bds = bds.Remove(bds.Length - 2, 2);
            // Dates only, day first: the time part of the pickers is dropped from the header.
            var timePeriod = dtpFrom.Value.ToString("dd.MM.yyyy") + " - " + dtpTo.Value.ToString("dd.MM.yyyy");
            // The header combines the all-time totals with the filtered counts shown in the
            // labels, which btGetReport_Click has just refreshed.
            StringBuilder sbReport = new StringBuilder(Statistics.GetHeaderForFullReport(_ddcName, timePeriod,
                                                 _patients, lbPatientsFilter.Text, _records, lbRecordsFilter.Text,
                                                 bds, roOptions.SelectedFontName));

            if (rt.NeedByYears)
            {
                sbReport.Append(Statistics.GetHeaderForFullBlockTableYears());
                foreach (DataGridViewRow dgvRow in dgvYears.Rows)
                {
                    // Each cell value is written as text exactly as the grid shows it.
                    sbReport.Append(Statistics.GetLineForFullBlockTable(dgvRow.Cells[0].Value.ToString(), dgvRow.Cells[1].Value.ToString(), dgvRow.Cells[2].Value.ToString()));
                }
                sbReport.Append(Statistics.GetFooterForFullBlockTable());
            }
            if (rt.NeedByBases)
            {
                sbReport.Append(Statistics.GetHeaderForFullBlockTableBases());
                foreach (DataGridViewRow dgvRow in dgvDBs.Rows)
                {
                    sbReport.Append(Statistics.GetLineForFullBlockTable(dgvRow.Cells[0].Value.ToString(), dgvRow.Cells[1].Value.ToString(), dgvRow.Cells[2].Value.ToString()));
                }
                sbReport.Append(Statistics.GetFooterForFullBlockTable());
            }
            if (rt.NeedByLocations)
            {
                sbReport.Append(Statistics.GetHeaderForFullBlockTableLocations());
                
                // SortedDictionary enumerates in key order, so locations appear sorted by key
                // rather than by count.
                foreach (var location in locations)
                {
                    Counter cnt = location.Value;
                    if (cnt.Enabled && cnt.Patients != 0 && cnt.Records >= cnt.Patients)
                        sbReport.Append(Statistics.GetLineForFullBlockTable(cnt.Name, cnt.Patients.ToString(), cnt.Records.ToString()));
                }
                sbReport.Append(Statistics.GetFooterForFullBlockTable());
            }
            sbReport.Append(Statistics.GetFooterForFullReport());
            return sbReport.ToString();
        }

        /// <summary>
        /// Builds one block for the whole centre and then one block per enabled sending point, all
        /// from the same filtered list of records.
        /// </summary>
        private string GetPathologiesReport(SortedDictionary<string, Counter> pathologies, SortedDictionary<string, Counter> locations, ReportOptions roOptions)
        {
            ReportType rt = roOptions.SelectedReportType;
            var bds = "";
            foreach (DataGridViewRow dgvr in dgvDBs.Rows)
            {
                bds += string.Format("\"{0}\", ", dgvr.Cells[0].Value);
            }
            if (bds.Length >= 5) 
                bds = bds.Remove(bds.Length - 2, 2);
            // Formatted the same way as in GetFullReport.
            var timePeriod = dtpFrom.Value.ToString("dd.MM.yyyy") + " - " + dtpTo.Value.ToString("dd.MM.yyyy");
            StringBuilder sbReport = new StringBuilder(Statistics.GetHeaderForReport(_ddcName, timePeriod,
                                                     _patients, lbPatientsFilter.Text, _records, lbRecordsFilter.Text,
                                                     bds, roOptions.SelectedFontName));
            // Сформируем список записей
            var listFiltered = new List<RecordDescription>();
            var listUnique = new List<string>();
            // A record is kept when its code matches, with exact case, the first pathology entry
            // of that name. A disabled entry drops it. When UsePathologiesInList is set, only
            // Special entries keep it. Records with a repeated UniqueRecordName keep only the
            // first one.
            foreach (RecordDescription record in listAll)
            {
                var add = false;
                // Pathologies are checked in key order, and the first entry whose Name equals the
                // code decides the record.
                foreach (KeyValuePair<string, Counter> kvp in pathologies)
                {
                    Counter pathology = kvp.Value;
                    if (record.ShortDescription == pathology.Name)
                    {
                        // A disabled entry ends the search, so the record is dropped even when a
                        // later entry has the same name.
                        if (pathology.Enabled == false) break;
                        if (rt.UsePathologiesInList && pathology.Special == true)
                        {
                            add = true;
                            break;
                        }
                        else if (rt.UsePathologiesInList && pathology.Special == false)
                        {
                            break;
                        }
                        else
                        {
                            add = true;
                            break;
                        }
                    }
                }
                if (add == true)
                {
                    // Keeps only the first record for each UniqueRecordName, so a record found in
                    // two folders is counted once.
                    var urn = record.UniqueRecordName;
                    if (!listUnique.Contains(urn))
                    {
                        listUnique.Add(urn);
                        listFiltered.Add(record);
                    }
                }
            }
            // отчет для общей статистики
            var name = "Общая статистика работы ДДЦ " + _ddcName;
            Counter ddcLocation = new Counter(name);
            ddcLocation.Enabled = true;
            ddcLocation.Special = true;
            // Add throws if this key already exists. The summary entry stays in the dictionary
            // passed in, so the caller's Locations then contains it too.
            locations.Add(name, ddcLocation);
            // The summary counter is Special, so CheckLocation lets it accept records from every
            // enabled location.
            AddLocationToReport(ref sbReport, ref listFiltered, locations[name], ref locations);
            // отчеты для пунктов
            foreach (KeyValuePair<string, Counter> kvp in locations)
            {
                Counter location = kvp.Value;
                // Equivalent to enabled and not Special, so the summary entry already written
                // above is not repeated.
                if (!location.Special && (location.Enabled || location.Special))
                {
                    AddLocationToReport(ref sbReport, ref listFiltered, location, ref locations);
                }
            }

            sbReport.Append(Statistics.GetFooterForReport());
            return sbReport.ToString();
        }



        /// <summary>
        /// Counts records, not patients, per pathology code, in order of first appearance. Total is
        /// all-time. Period uses strict bounds, so a record exactly at a filter bound counts in
        /// Total only. Codes with no records in the period are left out, and the block is skipped
        /// when none remain.
        /// </summary>
        private void AddLocationToReport(ref StringBuilder report, ref List<RecordDescription> listFiltered, Counter location, ref SortedDictionary<string, Counter> locations)
        {
            // A new list for each call keeps the counts of one location separate from the others.
            var patologyList = new List<Counter>();
            foreach (RecordDescription rd in listFiltered)
            {
                bool isExists = false;
                var i = 0;
                // A linear search by code; when it ends without a match, i equals the count and is
                // not used.
                for (; i < patologyList.Count; i++)
                {
                    if (patologyList[i].Name == rd.ShortDescription)
                    {
                        isExists = true;
                        break;
                    }
                }
                Counter cnt;
                if (isExists)
                {
                    cnt = patologyList[i];
                }
                else
                {
                    // A counter is created for every code met, even for records of other
                    // locations. Such counters stay at zero and are dropped by the Period test
                    // below.
                    cnt = new Counter(rd.ShortDescription);
                    patologyList.Add(cnt);
                }
                if (rd.ShortDescription == cnt.Name)
                {
                    // Records outside this location reach no counter, so Total counts only this
                    // location's records across all time.
                    if (CheckLocation(locations, location, rd))
                    {
                        cnt.Total++;
                        if (rd.Time > dtpFrom.Value && rd.Time < dtpTo.Value) cnt.Period++;
                    }
                }
            }
            // Acts as a flag: 1 as soon as any code has a record inside the period.
            int sum1 = 0;
            foreach (Counter cnt in patologyList)
            {
                if (cnt.Period != 0)
                {
                    sum1 = 1;
                    break;
                }
            }
            if (sum1 != 0)
            {
                report.Append(Statistics.GetHeaderForBlockTable("Пункт передачи: " + location.Name));
                int sum2 = 0;
                int sum3 = 0;
                // For example, code A with Period 3 and Total 5 and code B with Period 0 and Total
                // 2 give one row for A, followed by a Всего row of 3 and 5.
                foreach (Counter cnt in patologyList)
                {
                    if (cnt.Period != 0)
                    {
                        report.Append(Statistics.GetLineForBlockTable(_pathologies.TransformCodeToName(cnt.Name), cnt.Period, cnt.Total));
                        sum2 += cnt.Period;
                        sum3 += cnt.Total;
                    }
                }
                // The "Всего" row sums only the rows shown above it.
                report.Append(Statistics.GetLineForBlockTable("<b>Всего</b>", sum2, sum3));
                report.Append(Statistics.GetFooterForBlockTable());
            }
        }

        /// <summary>
        /// A Special location accepts a record whose patient location matches any enabled location
        /// in the dictionary; any other location requires an exact name match.
        /// </summary>
        private static bool CheckLocation(SortedDictionary<string, Counter> locations, Counter location, RecordDescription record)
        {
            // For example, with enabled locations North and South, a Special location accepts
            // records from both but not from a disabled East.
            if (location.Special)
            {
                bool check = false;
                foreach (KeyValuePair<string, Counter> kvp in locations)
                {
                    Counter cnt = kvp.Value;
                    // Each enabled entry is compared by Name with case against the record's
                    // patient location.
                    if (cnt.Enabled == true && cnt.Name == record.Patient.Location)
                    {
                        check = true;
                        break;
                    }
                }
                return check;
            }
            // A plain location accepts only records whose patient location equals its name
            // exactly, case included.
            return record.Patient.Location == location.Name;
        }


        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class disposes the form's
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStatist));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataSet1 = new System.Data.DataSet();
            this.dataTableYears = new System.Data.DataTable();
            this.dataColumnYear = new System.Data.DataColumn();
            this.dataColumnPatient = new System.Data.DataColumn();
            this.dataColumnECG = new System.Data.DataColumn();
            this.dataTableClinics = new System.Data.DataTable();
            this.dataColumnClinic = new System.Data.DataColumn();
            this.dataColumnPatientClinic = new System.Data.DataColumn();
            this.dataColumnECGClinic = new System.Data.DataColumn();
            this.dataTableDBs = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumnPat = new System.Data.DataColumn();
            this.dataColumnRecord = new System.Data.DataColumn();
            this.dataTablePathologies = new System.Data.DataTable();
            this.dataColumnPathology = new System.Data.DataColumn();
            this.dataColumnPathologiesFilter = new System.Data.DataColumn();
            this.dataColumnPathologiesTotal = new System.Data.DataColumn();
            this.dgvYears = new System.Windows.Forms.DataGridView();
            this.годDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.пациентыDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.записиЭКГDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvClinics = new System.Windows.Forms.DataGridView();
            this.районDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.пациентDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.записиЭКГDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lbPatients = new System.Windows.Forms.Label();
            this.lbRecords = new System.Windows.Forms.Label();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.btSetFilter = new System.Windows.Forms.Button();
            this.dgvDBs = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.пациентыDataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.записиЭКГDataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbCaption = new System.Windows.Forms.Label();
            this.pnlFullStat = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lbPatientsFilter = new System.Windows.Forms.Label();
            this.lbFolders = new System.Windows.Forms.Label();
            this.lbRecordsFilter = new System.Windows.Forms.Label();
            this.lbFiles = new System.Windows.Forms.Label();
            this.pnlFilter = new System.Windows.Forms.Panel();
            this.btResetFilter = new System.Windows.Forms.Button();
            this.dgvPathologies = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btRefresh = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btGetReport = new System.Windows.Forms.Button();
            this.btPreview = new System.Windows.Forms.Button();
            this.btPrint = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableYears)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableClinics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableDBs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTablePathologies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvYears)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvClinics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDBs)).BeginInit();
            this.pnlFullStat.SuspendLayout();
            this.pnlFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPathologies)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableYears,
            this.dataTableClinics,
            this.dataTableDBs,
            this.dataTablePathologies});
            // 
            // dataTableYears
            // 
            this.dataTableYears.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnYear,
            this.dataColumnPatient,
            this.dataColumnECG});
            this.dataTableYears.TableName = "TableStatistYear";
            // 
            // dataColumnYear
            // 
            this.dataColumnYear.ColumnName = "Год";
            this.dataColumnYear.DataType = typeof(int);
            this.dataColumnYear.ReadOnly = true;
            // 
            // dataColumnPatient
            // 
            this.dataColumnPatient.ColumnName = "Пациенты";
            this.dataColumnPatient.DataType = typeof(int);
            this.dataColumnPatient.ReadOnly = true;
            // 
            // dataColumnECG
            // 
            this.dataColumnECG.ColumnName = "Записи ЭКГ";
            this.dataColumnECG.DataType = typeof(int);
            this.dataColumnECG.ReadOnly = true;
            // 
            // dataTableClinics
            // 
            this.dataTableClinics.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnClinic,
            this.dataColumnPatientClinic,
            this.dataColumnECGClinic});
            this.dataTableClinics.TableName = "TableStatistClinic";
            // 
            // dataColumnClinic
            // 
            this.dataColumnClinic.ColumnName = "Район";
            this.dataColumnClinic.ReadOnly = true;
            // 
            // dataColumnPatientClinic
            // 
            this.dataColumnPatientClinic.ColumnName = "Пациент";
            this.dataColumnPatientClinic.DataType = typeof(int);
            this.dataColumnPatientClinic.ReadOnly = true;
            // 
            // dataColumnECGClinic
            // 
            this.dataColumnECGClinic.ColumnName = "Записи ЭКГ";
            this.dataColumnECGClinic.DataType = typeof(int);
            this.dataColumnECGClinic.ReadOnly = true;
            // 
            // dataTableDBs
            // 
            this.dataTableDBs.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumnPat,
            this.dataColumnRecord});
            this.dataTableDBs.TableName = "TableStatistDB";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "Базы пациентов";
            // 
            // dataColumnPat
            // 
            this.dataColumnPat.ColumnName = "Пациенты";
            this.dataColumnPat.DataType = typeof(int);
            // 
            // dataColumnRecord
            // 
            this.dataColumnRecord.ColumnName = "Записи ЭКГ";
            this.dataColumnRecord.DataType = typeof(int);
            // 
            // dataTablePathologies
            // 
            this.dataTablePathologies.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnPathology,
            this.dataColumnPathologiesFilter,
            this.dataColumnPathologiesTotal});
            this.dataTablePathologies.TableName = "TableStatistPathologies";
            // 
            // dataColumnPathology
            // 
            this.dataColumnPathology.ColumnName = "Наименование патологии";
            // 
            // dataColumnPathologiesFilter
            // 
            this.dataColumnPathologiesFilter.Caption = "Количество патологий за период";
            this.dataColumnPathologiesFilter.ColumnName = "Количество патологий за период";
            this.dataColumnPathologiesFilter.DataType = typeof(int);
            // 
            // dataColumnPathologiesTotal
            // 
            this.dataColumnPathologiesTotal.Caption = "Количество патологий всего";
            this.dataColumnPathologiesTotal.ColumnName = "Количество патологий всего";
            this.dataColumnPathologiesTotal.DataType = typeof(int);
            // 
            // dgvYears
            // 
            this.dgvYears.AllowUserToAddRows = false;
            this.dgvYears.AllowUserToDeleteRows = false;
            this.dgvYears.AllowUserToResizeColumns = false;
            this.dgvYears.AllowUserToResizeRows = false;
            this.dgvYears.AutoGenerateColumns = false;
            this.dgvYears.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvYears.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvYears.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvYears.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.годDataGridViewTextBoxColumn,
            this.пациентыDataGridViewTextBoxColumn,
            this.записиЭКГDataGridViewTextBoxColumn});
            this.dgvYears.DataMember = "TableStatistYear";
            this.dgvYears.DataSource = this.dataSet1;
            resources.ApplyResources(this.dgvYears, "dgvYears");
            this.dgvYears.MultiSelect = false;
            this.dgvYears.Name = "dgvYears";
            this.dgvYears.ReadOnly = true;
            this.dgvYears.RowHeadersVisible = false;
            // 
            // годDataGridViewTextBoxColumn
            // 
            this.годDataGridViewTextBoxColumn.DataPropertyName = "Год";
            resources.ApplyResources(this.годDataGridViewTextBoxColumn, "годDataGridViewTextBoxColumn");
            this.годDataGridViewTextBoxColumn.Name = "годDataGridViewTextBoxColumn";
            this.годDataGridViewTextBoxColumn.ReadOnly = true;
            this.годDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // пациентыDataGridViewTextBoxColumn
            // 
            this.пациентыDataGridViewTextBoxColumn.DataPropertyName = "Пациенты";
            resources.ApplyResources(this.пациентыDataGridViewTextBoxColumn, "пациентыDataGridViewTextBoxColumn");
            this.пациентыDataGridViewTextBoxColumn.Name = "пациентыDataGridViewTextBoxColumn";
            this.пациентыDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // записиЭКГDataGridViewTextBoxColumn
            // 
            this.записиЭКГDataGridViewTextBoxColumn.DataPropertyName = "Записи ЭКГ";
            resources.ApplyResources(this.записиЭКГDataGridViewTextBoxColumn, "записиЭКГDataGridViewTextBoxColumn");
            this.записиЭКГDataGridViewTextBoxColumn.Name = "записиЭКГDataGridViewTextBoxColumn";
            this.записиЭКГDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // dgvClinics
            // 
            this.dgvClinics.AllowUserToAddRows = false;
            this.dgvClinics.AllowUserToDeleteRows = false;
            this.dgvClinics.AllowUserToResizeRows = false;
            this.dgvClinics.AutoGenerateColumns = false;
            this.dgvClinics.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvClinics.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvClinics.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvClinics.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.районDataGridViewTextBoxColumn,
            this.пациентDataGridViewTextBoxColumn,
            this.записиЭКГDataGridViewTextBoxColumn1});
            this.dgvClinics.DataMember = "TableStatistClinic";
            this.dgvClinics.DataSource = this.dataSet1;
            resources.ApplyResources(this.dgvClinics, "dgvClinics");
            this.dgvClinics.MultiSelect = false;
            this.dgvClinics.Name = "dgvClinics";
            this.dgvClinics.ReadOnly = true;
            this.dgvClinics.RowHeadersVisible = false;
            // 
            // районDataGridViewTextBoxColumn
            // 
            this.районDataGridViewTextBoxColumn.DataPropertyName = "Район";
            resources.ApplyResources(this.районDataGridViewTextBoxColumn, "районDataGridViewTextBoxColumn");
            this.районDataGridViewTextBoxColumn.Name = "районDataGridViewTextBoxColumn";
            this.районDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // пациентDataGridViewTextBoxColumn
            // 
            this.пациентDataGridViewTextBoxColumn.DataPropertyName = "Пациент";
            resources.ApplyResources(this.пациентDataGridViewTextBoxColumn, "пациентDataGridViewTextBoxColumn");
            this.пациентDataGridViewTextBoxColumn.Name = "пациентDataGridViewTextBoxColumn";
            this.пациентDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // записиЭКГDataGridViewTextBoxColumn1
            // 
            this.записиЭКГDataGridViewTextBoxColumn1.DataPropertyName = "Записи ЭКГ";
            resources.ApplyResources(this.записиЭКГDataGridViewTextBoxColumn1, "записиЭКГDataGridViewTextBoxColumn1");
            this.записиЭКГDataGridViewTextBoxColumn1.Name = "записиЭКГDataGridViewTextBoxColumn1";
            this.записиЭКГDataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dtpFrom
            // 
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.dtpFrom, "dtpFrom");
            this.dtpFrom.Name = "dtpFrom";
            // 
            // dtpTo
            // 
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.dtpTo, "dtpTo");
            this.dtpTo.Name = "dtpTo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label6.Name = "label6";
            // 
            // lbPatients
            // 
            resources.ApplyResources(this.lbPatients, "lbPatients");
            this.lbPatients.Name = "lbPatients";
            // 
            // lbRecords
            // 
            resources.ApplyResources(this.lbRecords, "lbRecords");
            this.lbRecords.Name = "lbRecords";
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            this.printDialog1.UseEXDialog = true;
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // printPreviewDialog1
            // 
            resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
            this.printPreviewDialog1.Document = this.printDocument1;
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            // 
            // btSetFilter
            // 
            resources.ApplyResources(this.btSetFilter, "btSetFilter");
            this.btSetFilter.Name = "btSetFilter";
            this.btSetFilter.UseVisualStyleBackColor = true;
            this.btSetFilter.Click += new System.EventHandler(this.btSetFilter_Click);
            // 
            // dgvDBs
            // 
            this.dgvDBs.AllowUserToAddRows = false;
            this.dgvDBs.AllowUserToDeleteRows = false;
            this.dgvDBs.AllowUserToResizeColumns = false;
            this.dgvDBs.AllowUserToResizeRows = false;
            this.dgvDBs.AutoGenerateColumns = false;
            this.dgvDBs.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDBs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvDBs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDBs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.пациентыDataGridViewTextBoxColumn2,
            this.записиЭКГDataGridViewTextBoxColumn3});
            this.dgvDBs.DataMember = "TableStatistDB";
            this.dgvDBs.DataSource = this.dataSet1;
            resources.ApplyResources(this.dgvDBs, "dgvDBs");
            this.dgvDBs.MultiSelect = false;
            this.dgvDBs.Name = "dgvDBs";
            this.dgvDBs.ReadOnly = true;
            this.dgvDBs.RowHeadersVisible = false;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Базы пациентов";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // пациентыDataGridViewTextBoxColumn2
            // 
            this.пациентыDataGridViewTextBoxColumn2.DataPropertyName = "Пациенты";
            resources.ApplyResources(this.пациентыDataGridViewTextBoxColumn2, "пациентыDataGridViewTextBoxColumn2");
            this.пациентыDataGridViewTextBoxColumn2.Name = "пациентыDataGridViewTextBoxColumn2";
            this.пациентыDataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // записиЭКГDataGridViewTextBoxColumn3
            // 
            this.записиЭКГDataGridViewTextBoxColumn3.DataPropertyName = "Записи ЭКГ";
            resources.ApplyResources(this.записиЭКГDataGridViewTextBoxColumn3, "записиЭКГDataGridViewTextBoxColumn3");
            this.записиЭКГDataGridViewTextBoxColumn3.Name = "записиЭКГDataGridViewTextBoxColumn3";
            this.записиЭКГDataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // lbCaption
            // 
            resources.ApplyResources(this.lbCaption, "lbCaption");
            this.lbCaption.ForeColor = System.Drawing.Color.Navy;
            this.lbCaption.Name = "lbCaption";
            // 
            // pnlFullStat
            // 
            resources.ApplyResources(this.pnlFullStat, "pnlFullStat");
            this.pnlFullStat.Controls.Add(this.label9);
            this.pnlFullStat.Controls.Add(this.label1);
            this.pnlFullStat.Controls.Add(this.label4);
            this.pnlFullStat.Controls.Add(this.label5);
            this.pnlFullStat.Controls.Add(this.lbPatientsFilter);
            this.pnlFullStat.Controls.Add(this.label6);
            this.pnlFullStat.Controls.Add(this.lbFolders);
            this.pnlFullStat.Controls.Add(this.lbRecordsFilter);
            this.pnlFullStat.Controls.Add(this.lbPatients);
            this.pnlFullStat.Controls.Add(this.lbFiles);
            this.pnlFullStat.Controls.Add(this.lbRecords);
            this.pnlFullStat.Name = "pnlFullStat";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lbPatientsFilter
            // 
            resources.ApplyResources(this.lbPatientsFilter, "lbPatientsFilter");
            this.lbPatientsFilter.Name = "lbPatientsFilter";
            // 
            // lbFolders
            // 
            resources.ApplyResources(this.lbFolders, "lbFolders");
            this.lbFolders.Name = "lbFolders";
            // 
            // lbRecordsFilter
            // 
            resources.ApplyResources(this.lbRecordsFilter, "lbRecordsFilter");
            this.lbRecordsFilter.Name = "lbRecordsFilter";
            // 
            // lbFiles
            // 
            resources.ApplyResources(this.lbFiles, "lbFiles");
            this.lbFiles.Name = "lbFiles";
            // 
            // pnlFilter
            // 
            resources.ApplyResources(this.pnlFilter, "pnlFilter");
            this.pnlFilter.Controls.Add(this.btResetFilter);
            this.pnlFilter.Controls.Add(this.label2);
            this.pnlFilter.Controls.Add(this.dtpFrom);
            this.pnlFilter.Controls.Add(this.dtpTo);
            this.pnlFilter.Controls.Add(this.label3);
            this.pnlFilter.Controls.Add(this.btSetFilter);
            this.pnlFilter.Name = "pnlFilter";
            // 
            // btResetFilter
            // 
            resources.ApplyResources(this.btResetFilter, "btResetFilter");
            this.btResetFilter.Name = "btResetFilter";
            this.btResetFilter.UseVisualStyleBackColor = true;
            this.btResetFilter.Click += new System.EventHandler(this.btResetFilter_Click);
            // 
            // dgvPathologies
            // 
            this.dgvPathologies.AllowUserToAddRows = false;
            this.dgvPathologies.AllowUserToDeleteRows = false;
            this.dgvPathologies.AllowUserToResizeRows = false;
            this.dgvPathologies.AutoGenerateColumns = false;
            this.dgvPathologies.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPathologies.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvPathologies.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dgvPathologies.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPathologies.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4});
            this.dgvPathologies.DataMember = "TableStatistPathologies";
            this.dgvPathologies.DataSource = this.dataSet1;
            resources.ApplyResources(this.dgvPathologies, "dgvPathologies");
            this.dgvPathologies.MultiSelect = false;
            this.dgvPathologies.Name = "dgvPathologies";
            this.dgvPathologies.ReadOnly = true;
            this.dgvPathologies.RowHeadersVisible = false;
            this.dgvPathologies.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Наименование патологии";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Количество патологий за период";
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Количество патологий всего";
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // btRefresh
            // 
            resources.ApplyResources(this.btRefresh, "btRefresh");
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label11, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.dgvYears, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label10, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.dgvPathologies, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.label8, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.dgvClinics, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.dgvDBs, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Name = "label10";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // btGetReport
            // 
            resources.ApplyResources(this.btGetReport, "btGetReport");
            this.btGetReport.Image = global::ECG.Properties.Resources.chlabels;
            this.btGetReport.Name = "btGetReport";
            this.btGetReport.UseVisualStyleBackColor = true;
            this.btGetReport.Click += new System.EventHandler(this.btGetReport_Click);
            // 
            // btPreview
            // 
            this.btPreview.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btPreview.Location = new System.Drawing.Point(308, 618);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(150, 32);
            this.btPreview.TabIndex = 8;
            this.btPreview.Text = "Просмотр печати";
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // btPrint
            // 
            this.btPrint.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btPrint.Location = new System.Drawing.Point(466, 618);
            this.btPrint.Name = "btPrint";
            this.btPrint.Size = new System.Drawing.Size(150, 32);
            this.btPrint.TabIndex = 9;
            this.btPrint.Text = "Печать...";
            this.btPrint.UseVisualStyleBackColor = true;
            this.btPrint.Click += new System.EventHandler(this.btPrint_Click);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.White;
            this.label14.Name = "label14";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btGetReport);
            this.Controls.Add(this.btPreview);
            this.Controls.Add(this.btPrint);
            this.Controls.Add(this.btRefresh);
            this.Controls.Add(this.pnlFilter);
            this.Controls.Add(this.pnlFullStat);
            this.Controls.Add(this.lbCaption);
            this.Name = "FormStatist";
            this.Load += new System.EventHandler(this.FormStatist_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableYears)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableClinics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableDBs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTablePathologies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvYears)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvClinics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDBs)).EndInit();
            this.pnlFullStat.ResumeLayout(false);
            this.pnlFullStat.PerformLayout();
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPathologies)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
