/*
 * Lists the patient folders of an ECG database and the recording files inside the selected one,
 * and lets the user pick a recording, send recordings or whole patient folders to the recycle bin,
 * or edit a recording's header. The constructor sets the thread culture and loads the diagnosis
 * list. FormDB_Load then lists the sibling database folders, points sDirDBPath at the configured
 * database, and only after that enables table fills. Patient rows come from parsing folder names,
 * and Set_sPatientDir turns the selected row back into a folder name that ShowFilesPatient, the
 * delete handlers and the path fields depend on. Grid selection events drive most refills, so
 * setting CurrentCell in code runs ShowFilesPatient again. On close, result and FullPathFile
 * report what was chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;

using PatientData;
using Filter;
using DiagnostMessage;

namespace ECG
{
    /// <summary>
    /// Диалог выбора файла и работы с файлами
    /// </summary>
    public class FormDB : System.Windows.Forms.Form
    {
        /// <summary>
        /// This maps the diagnosis code found in file names to a display name for the patient
        /// table. The constructor loads it, and afterwards it is only read.
        /// </summary>
        private ListOfPathology _pathologies;
  
        /// <summary>
        /// Полный путь к файлу
        /// </summary>
        public string FullPathFile;
        /// <summary>
        /// Путь к папке БД
        /// </summary>
        public string sDirDBPath;

        string sDirDBPathRight;   // путь к рабочей папке, сожержающей БД,  архивные файлы...

        /// <summary>
        /// Режим работы диалога: 0 - выбор файла, 1 - работа с файлами
        /// </summary>
        public int regimDlg;
        /// <summary>
        /// Код диалог выхода 
        /// </summary>
        public bool result;

        /// <summary>
        /// This is a row position in the sorted patient grid that the next fill selects again.
        /// </summary>
        int CurrentRow;
        /// <summary>
        /// This is the row of dataTable4 that FillTableDBlist marks as current and selects. Rows
        /// are added in GetDirectories order, so the index is a position in that listing.
        /// </summary>
        int CurrentRowDB;
        /// <summary>
        /// This is the selected patient's folder name with no separator, as built by
        /// Set_sPatientDir. Paths are formed as sDirDBPath + sPatientDir, so the value is only
        /// right after Set_sPatientDir has run for the current row.
        /// </summary>
        string sPatientDir;

        /// <summary>
        /// This is the specific culture for the configured language, used only to look up strings
        /// in rm.
        /// </summary>
        System.Globalization.CultureInfo ci;
        /// <summary>
        /// This reads the window title prefix from the ECG.Resource resources. FormDB_Load creates
        /// it, so it is null before the form loads.
        /// </summary>
        System.Resources.ResourceManager rm;

        /// <summary>
        /// This is the folder-name prefix typed into textBoxFind; an empty string lists every
        /// folder.
        /// </summary>
        string filter;
        /// <summary>
        /// This is the parent folder of all patient databases, ending with a backslash;
        /// FillTableDBlist sets it.
        /// </summary>
        string sDirDBwork;
        int nCntPatient;

		/// <summary>
		/// This stays false until FormDB_Load has set sDirDBPath, and blocks both table fills
		/// before then.
		/// </summary>
		bool startFillTable;

        /// <summary>
        /// This container owns the four binding sources and the tooltip created in
        /// InitializeComponent, and Dispose releases them.
        /// </summary>
        System.ComponentModel.IContainer components;

        #region Данные и представления для db(кроме окна имен файла)

        /// <summary>
        /// This holds Table1 to Table4. Each grid reaches its table through a BindingSource whose
        /// DataMember names it.
        /// </summary>
        private System.Data.DataSet dataSet1;
        private System.Windows.Forms.DataGridView dataGridView1;
        /// <summary>
        /// Table1 has one row per patient folder: name, birth date, gender, clinic, diagnosis and,
        /// as a DateTime, the newest recording date.
        /// </summary>
        private System.Data.DataTable dataTable1;
        private System.Data.DataColumn ColumnNamePatient;
        private System.Data.DataColumn ColumnBorn;
        private System.Data.DataColumn ColumnGender;
        private System.Data.DataColumn ColumnClinic;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Table2 has one row per file in the selected patient folder, holding the date part and
        /// the code part of its name.
        /// </summary>
        private System.Data.DataTable dataTable2;
        private System.Data.DataColumn dataColumnWriteDate;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Data.DataColumn dataColumnShortDiagnoz;
        private System.DirectoryServices.DirectoryEntry directoryEntry1;
        private System.Data.DataColumn DataDiagn;
        private System.Windows.Forms.Label labelPanelLeft;
        private System.Windows.Forms.Label labelPanelRight;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.BindingSource bindingSource1;
        private System.Windows.Forms.BindingSource bindingSource2;
        private System.Data.DataTable dataTable3;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Data.DataColumn dataColumn3;
        private System.Data.DataColumn dataColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn датаЗаписиDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn короткдиагнDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource bindingSource3;
        private System.Data.DataColumn DataWrite;
        #endregion
        #region Форма
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnEditAtrib;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton btnOK;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.TextBox textBoxFind;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripButton ButtonDeletePatient;
        private System.Windows.Forms.Button buttonFind;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView dataGridView4;
        /// <summary>
        /// Table4 lists the folders beside the current database, with a bool column marking the
        /// configured one.
        /// </summary>
        private System.Data.DataTable dataTable4;
        private System.Data.DataColumn dataColumn5;
        private System.Windows.Forms.BindingSource bindingSource4;
        private System.Data.DataColumn dataColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn бДПациентовDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn текущаяDataGridViewCheckBoxColumn;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        #endregion
        private DataGridViewTextBoxColumn фИОDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn датаРождDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn полDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn клиникаDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn диагнозDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn записьDataGridViewTextBoxColumn;
        private CheckBox checkBoxSaveSortMode;


        /// <summary>
        /// The grids are not filled here; FormDB_Load does that once sDirDBPath is known.
        /// </summary>
        public FormDB()
        {

            // The thread cultures are set before InitializeComponent because ApplyResources picks
            // localized captions and layout by CurrentUICulture.
            System.Threading.Thread.CurrentThread.CurrentCulture = SettingApp.set.Lang;
            System.Threading.Thread.CurrentThread.CurrentUICulture = SettingApp.set.Lang;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Mono clears a BindingSource's DataMember when the DataSource is set after it, as
            // above, and the grids would then list the DataSet instead of its tables.
            bindingSource1.DataMember = "Table1";
            bindingSource2.DataMember = "Table2";
            bindingSource4.DataMember = "Table4";

            startFillTable = false;
            
            // FullPathFile stays empty until a patient folder is listed, so btnOK_Click can still
            // produce an empty or folder-only path.
            FullPathFile = "";
            sDirDBPath = "";
            sDirDBPathRight = "C:\\";
            result = false;
            regimDlg = 0;
            CurrentRow = 0;
            CurrentRowDB = 0;
            filter = "";
            sDirDBwork = "";
            nCntPatient = 0;
            // The list is read from pathologies.xml in the application work directory, and the
            // File.Exists check that follows tests the same path.
            _pathologies = ListOfPathology.LoadListOfPathologies(Path.Combine(SettingApp.WorkDirectory,
                                                                             "pathologies.xml"));
            // Without pathologies.xml the 11 default diagnoses apply, as in the diagnosis settings.
            if (!File.Exists(Path.Combine(SettingApp.WorkDirectory, "pathologies.xml")))
                _pathologies.LoadDefaultListOfPathologies();
  
        }
		/// <summary>
		/// загрузка параметров при открытии формы
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void FormDB_Load(object sender, System.EventArgs e)
        {
            // The resource base name "ECG.Resource" is looked up in the assembly that defines
            // FormDBwrite.
            rm = new System.Resources.ResourceManager("ECG.Resource", typeof(FormDBwrite).Assembly);
            
            // CreateSpecificCulture turns a neutral language name into a specific culture, for
            // example "ru" into "ru-RU", for the resource lookup below.
            ci = CultureInfo.CreateSpecificCulture(SettingApp.set.Lang.Name);

            // Colours are reloaded here so that FormDB_Shown, which runs after Load, paints with
            // the current scheme.
            SettingApp.setcolor.Reload();

            // This call has to come first. It sets sDirDBwork, which
            // dataGridView4_SelectionChanged needs to build database paths.
            FillTableDBlist();
            filter = "";
            // The title is the localized "currDB" text followed by the configured database path.
            this.Text = rm.GetString("currDB", ci) + SettingApp.set.DataBasePath;
            btnOK.Visible = true;
            // This runs after FillTableDBlist, whose CurrentCell change fires
            // dataGridView4_SelectionChanged while startFillTable is still false. That handler has
            // already set sDirDBPath, and this line replaces it with the configured path before
            // the first fill.
            sDirDBPath = SettingApp.set.DataBasePath;

            // Setting Checked raises checkBoxSaveSortMode_CheckedChanged only when the value
            // changes. That handler copies the same value back into the settings, so the saved
            // sort mode is not altered.
            checkBoxSaveSortMode.Checked = SettingApp.set.flSetSortDB;

            CurrentRow = 0;
            // Setting startFillTable just before the two calls is what lets them run at all. Every
            // refill that selection events started earlier returned at once.
            startFillTable = true;
            FillTableNamePatient();
            // FillTableNamePatient already raises dataGridView1_SelectionChanged when it sets
            // CurrentCell, so this call lists the files again. It also handles an empty patient
            // table, where no CurrentCell is set: the recordings table is then cleared.
            ShowFilesPatient();

        }

        private void FormDB_Shown(object sender, EventArgs e)
        {
            // Scheme 0 keeps the colours set in the designer. Any other scheme repaints the form
            // and toolbar from SettingApp.setcolor, which FormDB_Load reloads.
            if (SettingApp.set.ColorShema != 0)
            {
                BackColor = SettingApp.setcolor.MenuBack;
                toolStrip1.BackColor = SettingApp.setcolor.MenuBack;
                btnDelete.ForeColor = SettingApp.setcolor.MenuForeColor;

                btnOK.ForeColor = SettingApp.setcolor.MenuForeColor;

                btnEditAtrib.ForeColor = SettingApp.setcolor.MenuForeColor;

                btnRefresh.ForeColor = SettingApp.setcolor.MenuForeColor;

                ButtonDeletePatient.ForeColor = SettingApp.setcolor.MenuForeColor;
            }
        }
        #region Диалог необходим не модальный

        // доp обработка клавиш
        protected override bool ProcessCmdKey( ref Message msg, Keys keyData)
        {
            // Enter accepts from anywhere in the form, including the search box, and Escape closes
            // with result false.
            switch (keyData)
            {
                // Enter takes the same path as the OK button, so it closes the form even when no
                // recording is selected.
                case Keys.Enter:
                    btnOK_Click(this, EventArgs.Empty);
                    return true;
                case Keys.Escape:
                    result = false;
                    Close();
                    return true;
            }
            // Other keys keep their normal handling, such as the arrow keys moving through the
            // grids.
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        /// <summary>
        /// The chosen file name is rebuilt from the two cells as date + "_" + code + ".ecg" and
        /// appended to the folder path that ShowFilesPatient left in FullPathFile. Example: cells
        /// "2015-03-07 10-20" and "X" under "D:\\ECG\\DB1\\Name_1950_M\\" give
        /// "D:\\ECG\\DB1\\Name_1950_M\\2015-03-07 10-20_X.ecg".
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // dataGridView2 allows several selected rows, but only the first entry of SelectedRows
            // is used.
            DataGridViewSelectedRowCollection rowcoll = dataGridView2.SelectedRows;
            // With no recording selected, result is still true and FullPathFile is only the folder
            // path.
            if (rowcoll.Count > 0)
                FullPathFile +=
                    rowcoll[0].Cells[0].Value + "_"
                    + rowcoll[0].Cells[1].Value + ".ecg";
            // A true result marks a chosen file; Escape sets it to false before closing.
            result = true;

            Close();
        }

		/// <summary>
		/// Заполнение таблицы ФИО пациентов
		/// </summary>
        private void FillTableNamePatient()
        {
			// Rebuilds the patient table from the folders under sDirDBPath; each folder whose name
			// ParceNameDirPatient accepts becomes one row. It returns early until FormDB_Load sets
			// startFillTable, so selection events raised while the grids are first bound do not
			// list the wrong folder.
			if( !startFillTable )
				return;

            // DataBasePatient is used here only to split folder names into fields.
            DataBasePatient db = new DataBasePatient();
            // ParceNameDirPatient fills this array by reference, and only its first four entries
            // are copied into the row.
            string[] strWord = new string[5];
            DataRow dRow;
            string s;

            try
            {
                DirectoryInfo dir = new DirectoryInfo(sDirDBPath);
                int cntAllFile = 0;
                // If the database folder does not exist, the table is neither cleared nor
                // refilled, so it keeps the previous listing.
                if (dir.Exists)
                {
                    dataTable1.Clear();
                    DirectoryInfo[] dirP;
                    // The filter matches from the start of the folder name, that is, from the
                    // start of the patient name, without regard to case (as Windows does; a
                    // GetDirectories pattern is case-sensitive on Linux).
                    if (filter != "")
                        dirP = Array.FindAll(dir.GetDirectories(), x => x.Name.StartsWith(filter, StringComparison.CurrentCultureIgnoreCase));
                    else
                        dirP = dir.GetDirectories();
                    // This counts every matching folder, including those skipped because their
                    // names do not parse or their dates fail.
                    nCntPatient = dirP.Length;
                    int errDir = 0;
                    foreach (DirectoryInfo d in dirP)
                    {
                        // A row is created for every folder, but it is added only when the name
                        // parses and every date in the folder reads.
                        dRow = dataTable1.NewRow();

                        // Folders whose names ParceNameDirPatient rejects are skipped with no row
                        // and no log entry.
                        if (db.ParceNameDirPatient(ref strWord, d.Name))
                        {
                            dRow[0] = strWord[0];
                            dRow[1] = strWord[1];
                            dRow[2] = strWord[2];
                            dRow[3] = strWord[3];

                            // The diagnosis column is taken from the first file GetFiles returns,
                            // as the text between its first '_' and its last '.'.
                            FileInfo[] ff = d.GetFiles();
                            if (ff.Length > 0)
                            {
                                int index1;
                                int index2;
                                // For the name "2015-03-07 10-20_X.ecg", index1 is 16 and index2
                                // is 18, so the diagnosis cell gets "X". A name with no '_' past
                                // the first character, or no '.' after the '_', leaves the cell
                                // DBNull.
                                index1 = ff[0].Name.IndexOf('_');
                                if (index1 > 0)
                                {
                                    index2 = ff[0].Name.LastIndexOf('.');
                                    if (index2 > index1)
                                        dRow[4] = ff[0].Name.Substring(index1 + 1, index2 - index1 - 1);
                                }
                            }
                            // If any file date fails to parse, the exception lands here and the
                            // row is never added, so that patient is left out of the table. errDir
                            // only changes the unused row's name.
                            try
                            {
                                // GetFiles is called again here and in the lines below, and each
                                // call reads the folder anew.
                                if (d.GetFiles().Length > 0)
                                {
                                    // dtMax starts at 1900-01-01, so a folder whose files all lack
                                    // a date shows that value in the recording column.
                                    DateTime dtMax = new DateTime(1900,1,1);
                                    foreach (FileSystemInfo fileSys in d.GetFiles())
                                    {
                                        // A name with no '-' yields 1800-01-01, which is below the
                                        // 1900 start value, so such files never raise dtMax.
                                        DateTime dt = ConversNameFileToTime(fileSys.Name);
                                        if (dt > dtMax)
                                        {
                                            dtMax = dt;
                                        }
                                    }
                                    cntAllFile += d.GetFiles().Length;
                                    // The newest date across all files goes into the DateTime
                                    // column. Only the date part is parsed, so recordings from the
                                    // same day tie.
                                    dRow[5] = dtMax;
                                }

                                // An unset cell is DBNull, whose ToString is "". The code is
                                // replaced only when TransformCodeToName returns something
                                // different, so unknown codes stay visible as they are.
                                s = dRow[4].ToString();
                                string name = _pathologies.TransformCodeToName(s);
                                if (s != name)
                                {
                                    dRow[4] = name;
                                }


                                dataTable1.Rows.Add(dRow);
                            }
                            catch (Exception ex)
                            {
                                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                                errDir++;
                                dRow[0] = dRow[0] + "_" + errDir.ToString();
                            }
                        }
                    }
                    dataTable1.AcceptChanges();
                    dataGridView1.AutoResizeColumns();

                    DataGridViewColumnCollection columns = dataGridView1.Columns;

                    DataGridViewColumn DGColumn;
                    ListSortDirection direction;
                    // Without saved sorting, the grid always sorts by the name column in ascending
                    // order.
                    if (SettingApp.set.flSetSortDB)
                    {
                        // A saved column index past the end of the grid falls back to column 0.
                        // TypeSortDB 0 means ascending and any other value means descending.
                        if (SettingApp.set.ColumnSortDB < columns.Count)
                            DGColumn = columns[SettingApp.set.ColumnSortDB];
                        else
                            DGColumn = columns[0];

                        if (SettingApp.set.TypeSortDB == 0)
                            direction = ListSortDirection.Ascending;
                        else
                            direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        DGColumn = columns[0];
                        direction = ListSortDirection.Ascending;
                    }

                    // Sorting a bound grid sorts through its BindingSource, so row positions in
                    // dataGridView1 no longer follow dataTable1's order.
                    dataGridView1.Sort(DGColumn, direction);


                    // CurrentRow is a position in the sorted grid, not a row of dataTable1, so
                    // after a refill it selects whatever patient now sorts to that place.
                    if (CurrentRow >= dataGridView1.RowCount)
                        CurrentRow = dataGridView1.RowCount - 1;
                    if (CurrentRow < 0)
                        CurrentRow = 0;
                    // Setting CurrentCell raises dataGridView1_SelectionChanged, which lists the
                    // selected patient's files again when regimDlg is not 2.
                    if (dataGridView1.RowCount > 0)
                        dataGridView1.CurrentCell = dataGridView1.Rows[CurrentRow].Cells[0];

                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-folder catch, such as GetDirectories failing on the
                // database folder, is logged and shown. The table keeps whatever rows were added
                // before the failure.
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Конвертация имени файла в время записи
        /// </summary>
        /// <param name="name">Имя файла записи ЭКГ</param>
        /// <returns></returns>
        private DateTime ConversNameFileToTime(string name)
        {
            // Reads the date from the part of a file name before the first space, in the form
            // year-month-day. Example: "2015-03-07 10-20_X.ecg" gives index1 4, index2 7, index3
            // 10 and 7 March 2015.
            int nYear, nMonth, nDay;
            int index1, index2;
            // Only a name with no '-' at all counts as undated; a name with just one '-' also
            // returns the 1800 value.
            index1 = name.IndexOf('-');
            if (index1 == -1)
                return new DateTime(1800,1,1);
            // The first '-' anywhere in the name ends the year. A name that does not start with
            // digits makes int.Parse throw a FormatException, which drops the whole patient in
            // FillTableNamePatient.
            nYear = int.Parse(name.Substring(0, index1));
            index2 = name.IndexOf('-', index1 + 1);
            if (index2 == -1)
                return new DateTime(1800, 1, 1);
            nMonth = int.Parse(name.Substring(index1 + 1, index2 - index1 - 1));
            // The first space is searched from the start of the whole name, so it must come after
            // the second '-' for the day slice to be valid.
            int index3 = name.IndexOf(' ');
            // The length index3 - index2 includes the space ("07 " in the example); int.Parse
            // accepts the trailing white space. A name with no space makes index3 -1 and Substring
            // throws.
            nDay = int.Parse(name.Substring(index2 + 1, index3 - index2));
            // An out-of-range part, such as month 13, makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime dt = new DateTime(nYear, nMonth, nDay);
            return dt;
        }
        /// <summary>
        /// По выделенной в таблице строке получить имя Папки пациента
        /// </summary>
        /// <param name="row">Выделенная строка</param>
        private void Set_sPatientDir(DataGridViewRow row)
        {
            // Rebuilds the patient folder name as name_born_gender, plus _code when the clinic
            // cell is not empty. This join has to mirror the split done by ParceNameDirPatient, or
            // every later path points at a folder that does not exist.
            string sName, sBorn, sGender, sKod;
            string[] strWord = new String[4];
            try
            {
                // A DBNull name cell fails the cast, and the name becomes empty.
                sName = (string)row.Cells[0].Value;
            }
            catch
            {
                sName = "";
            }
            try
            {
                // A null cell becomes "_" alone, because concatenation treats null as empty. A
                // DBNull cell fails the cast, and the catch drops the segment together with its
                // underscore.
                sBorn = "_" + (string)row.Cells[1].Value;
            }
            catch
            {
                sBorn = "";
            }
            try
            {
                sGender = "_" +(string) row.Cells[2].Value;
            }
            catch
            {
                sGender = "";
            }
            sKod = "";
            strWord[0] = sName;
            strWord[1] = sBorn;
            strWord[2] = sGender;
            strWord[3] = sKod;
            try
            {
                // A DBNull clinic cell makes this cast throw. The outer catch below logs it and
                // shows a message box, and sKod stays empty.
                if ((string)row.Cells[3].Value != "")
                {
                    try
                    {
                        sKod = "_" + (string)row.Cells[3].Value;
                    }
                    catch
                    {
                        sKod = "";
                    }
                }
                else
                    sKod = "";
            }
            catch (Exception ex)
            {

                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Example: cells "Name", "1950", "M" and an empty clinic give "Name_1950_M"; a clinic
            // of "C1" gives "Name_1950_M_C1".
            sPatientDir = sName + sBorn + sGender + sKod;
        }

		/// <summary>
		/// Заполнение таблицы файлов пациента
		/// </summary>
        private void ShowFilesPatient()
        {
			// In mode 2 the recordings table is not cleared or refilled.
			if( !startFillTable )
				return;
            if (regimDlg == 2)
                return;
            // The table is cleared before the patient check, so with no current patient the
            // recordings list ends up empty.
            dataTable2.Clear();
            DataRow dRow;
            // This is the grid's CurrentRow property, not this form's CurrentRow field.
            DataGridViewRow dgRow = dataGridView1.CurrentRow;
            if (dgRow != null)
            {
                // This also stores sPatientDir, which btnDelete_Click later uses to build the file
                // path.
                Set_sPatientDir(dgRow);
                // sDirDBPath ends with a separator, so the two parts join without adding one; sDir
                // itself has no separator at the end.
                string sDir = sDirDBPath + sPatientDir;
                try
                {
                    DirectoryInfo d = new DirectoryInfo(@sDir);
                    // GetFiles returns files in no guaranteed order, and the rows are added in
                    // that order.
                    foreach (FileSystemInfo f in d.GetFiles())
                    {
                        dRow = dataTable2.NewRow();
                        // The name "<date>_<code>.ecg" is split at the first '_' and the last '.'.
                        // btnOK_Click, btnDelete_Click and btnEditAtrib_Click join the two cells
                        // back with "_" and ".ecg", so only names of this shape open the right
                        // file.
                        int index1 = f.Name.IndexOf('_');
                        if (index1 > 0)
                        {
                            // Example: "2015-03-07 10-20_X.ecg" gives "2015-03-07 10-20" and "X".
                            dRow[0] = f.Name.Substring(0, index1);
                            int index2 = f.Name.LastIndexOf('.');
                            if (index2 > index1)
                                dRow[1] = f.Name.Substring(index1 + 1, index2 - index1 - 1);
                        }
                        else
                        {
                            // A file with no '_' shows its name up to the first '.' in the date
                            // column and has no diagnosis.
                            int index2 = f.Name.IndexOf('.');
                            // Example: "notes.txt" shows "notes"; a name that starts with '.'
                            // shows nothing.
                            if (index2 > 0)
                                dRow[0] = f.Name.Substring(0, index2);
                        }

                        dataTable2.Rows.Add(dRow);
                    }
                    dataTable2.AcceptChanges();
                    dataGridView2.AutoResizeColumns();

                    // FullPathFile holds the patient folder with a trailing backslash. btnOK_Click
                    // and btnEditAtrib_Click append the file name to it, and it is updated only
                    // after a listing that succeeds.
                    FullPathFile = sDir + "\\";
                }
                catch (Exception ex)
                {
                    DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Clicking a row header lists the files again even when the selection did not change, so
        /// the list is read fresh from disk.
        /// </summary>
        private void dataGridView1_RowHeaderMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            if (regimDlg != 2)
                ShowFilesPatient();
        }

        /// <summary>
        /// A cell click usually changes the selection as well, so the files can be listed twice for
        /// one click.
        /// </summary>
        private void dataGridView1_CellMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            if (regimDlg != 2)
                ShowFilesPatient();
        }

        /// <summary>
        /// Only the patient table is refilled here; ShowFilesPatient is not called directly.
        /// </summary>
        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            FillTableNamePatient();
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// The path is built from sDirDBPath and sPatientDir, so it names a recording of the
        /// patient last passed to Set_sPatientDir.
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            string s = "";
            DataGridViewSelectedRowCollection rowCol = dataGridView2.SelectedRows;
            // With no recording selected, s stays empty, and DeleteFile fails into the catch
            // below, which shows the error.
            if (rowCol.Count > 0)
            {
                s = this.sDirDBPath + this.sPatientDir + "\\"
                    + rowCol[0].Cells[0].Value + "_"
                    + rowCol[0].Cells[1].Value + ".ecg";
            }

            try
            {
                // UIOption.AllDialogs asks for confirmation. With UICancelOption.DoNothing, a
                // cancelled prompt returns quietly and the refresh below still runs.
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(s,
                    Microsoft.VisualBasic.FileIO.UIOption.AllDialogs,
                    Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin,
                    Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
            CurrentRow = 0;
            FillTableNamePatient();
            ShowFilesPatient();
        }

        private void ButtonDeletePatient_Click(object sender, System.EventArgs e)
        {
            DataGridViewRow dgRow = dataGridView1.CurrentRow;
            if (dgRow == null)
                return;
            // The folder name is rebuilt from the current grid row, not taken from a stored path.
            Set_sPatientDir(dgRow);
            string s = "";
            s = this.sDirDBPath + this.sPatientDir;

            try
            {
                // This overload has no cancel option, so cancelling the confirmation raises
                // OperationCanceledException, which the catch below logs and shows.
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(s,
                    Microsoft.VisualBasic.FileIO.UIOption.AllDialogs,
                    Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
            // After either delete the selection returns to the first patient, because the deleted
            // row's position may no longer exist.
            CurrentRow = 0;
            FillTableNamePatient();
            ShowFilesPatient();
        }

        private void btnEditAtrib_Click(object sender, System.EventArgs e)
        {
            string s = "";
            DataGridViewSelectedRowCollection rowCol = dataGridView2.SelectedRows;
            if (rowCol.Count > 0)
            {
                // FullPathFile already holds the patient folder and a trailing backslash, so the
                // file name is appended directly. btnDelete_Click instead builds the folder from
                // sDirDBPath and sPatientDir.
                s = this.FullPathFile
                    + rowCol[0].Cells[0].Value + "_"
                    + rowCol[0].Cells[1].Value + ".ecg";
            }

            try
            {
                // With no recording selected, s is empty, File.Exists returns false, and the
                // button does nothing.
                if (File.Exists(s))
                {
                    PatientData.PatientData pd = new PatientData.PatientData();
                    // ParseHeaderFile fills pd from the file header, and those values seed the
                    // edit dialog below.
                    pd.ParseHeaderFile(s);

                    // TopMost is cleared so the edit dialog can appear above this form. Both the
                    // normal path and the catch set it back.
                    this.TopMost = false;
                    // FormDBwrite is shown with ShowDialog, so this handler waits until the dialog
                    // closes.
                    FormDBwrite fwd = new FormDBwrite();
                    fwd.sNamePatient = pd.sNamePatient;
                    fwd.nBornDay = pd.BornDay;
                    fwd.nBornMonth = pd.BornMonth;
                    fwd.nBornYear = pd.BornYear;

                    fwd.sShortDiagn = pd.sKodSearch;
                    fwd.sGender = pd.sGender;
                    fwd.sClinica = pd.sClinic;
                    fwd.sAssistent = pd.sAssistent;
                    fwd.sComment = pd.sComment;
                    // The recording date and time are passed to the dialog but are not copied
                    // back, so ReWriteFile keeps the values parsed from the header.
                    fwd.WriteYear = pd.WriteYear;
                    fwd.WriteMonth = pd.WriteMonth;
                    fwd.WriteDay = pd.WriteDay;
                    fwd.WriteHour = pd.WriteHour;
                    fwd.WriteMinute = pd.WriteMinute;

                    fwd.sHeight = pd.sHeight;
                    fwd.sWeight = pd.sWeight;
                    fwd.sArterPress = pd.sArterialPressure;

                    // Cancelling the dialog leaves the file untouched and skips the refill.
                    if (fwd.ShowDialog() == DialogResult.OK)
                    {
                        Cursor = Cursors.WaitCursor;
                        pd.sNamePatient = fwd.sNamePatient;
                        pd.sClinic = fwd.sClinica;

                        pd.BornDay = fwd.nBornDay;
                        pd.BornMonth = fwd.nBornMonth;
                        pd.BornYear = fwd.nBornYear;

                        pd.sGender = fwd.sGender;

                        pd.sKodSearch = fwd.sShortDiagn;
                        pd.sComment = fwd.sComment;
                        pd.sClinic = fwd.sClinica;
                        pd.sAssistent = fwd.sAssistent;

                        pd.sHeight = fwd.sHeight;
                        pd.sWeight = fwd.sWeight;
                        pd.sArterialPressure = fwd.sArterPress;

                        // ReWriteFile writes pd back to the same path s.
                        pd.ReWriteFile(s);
                        // The selected patient's position is saved so that the refill reselects
                        // the same place in the sorted grid.
                        CurrentRow = dataGridView1.Rows.IndexOf(dataGridView1.SelectedRows[0]);
                        // The refill reselects a row through CurrentCell, and the selection event
                        // that follows lists the recordings again.
                        FillTableNamePatient();

                    }
                    Cursor = Cursors.Hand;
                    this.TopMost = true;
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                Cursor = Cursors.Hand;
                this.TopMost = true;
            }

        }

        /// <summary>
        /// Most fills end up here, because each CurrentCell set in FillTableNamePatient raises this
        /// event.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, System.EventArgs e)
        {
            if (regimDlg != 2)
                ShowFilesPatient();
        }

        /// <summary>
        /// A double-click on a recording accepts it and closes the form, as Enter does.
        /// </summary>
        private void dataGridView2_CellMouseDoubleClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            btnOK_Click(this, EventArgs.Empty); 
        }

        private void buttonFind_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // Clearing textBoxFind.Text raises textBoxFind_TextChanged, which fills the table a
            // second time with the empty filter.
            filter = "";
            textBoxFind.Text = "";
            FillTableNamePatient();
            // The search handlers reset the cursor to Default, not to the Hand cursor the grids
            // use.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Each keystroke refills the table. Example: typing "Na" lists folders whose names start
        /// with "na", "NA" or "Na".
        /// </summary>
        private void textBoxFind_TextChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            filter = textBoxFind.Text;
            FillTableNamePatient();
            this.Cursor = Cursors.Default;
        }


        // заполнить таблицу текущих БД
        private void FillTableDBlist()
        {
            int index;

            // DataBasePath is expected to end with the path separator and to sit inside a parent folder
            // that holds all databases. Example: "D:\\ECG\\DB1\\" gives sPath "D:\\ECG\\DB1",
            // selDir "D:\\ECG", sDirDBwork "D:\\ECG\\" and curDir "DB1".
            string sPath = SettingApp.set.DataBasePath.Substring(0,SettingApp.set.DataBasePath.LastIndexOf(Path.DirectorySeparatorChar));

            try
            {
                index = sPath.LastIndexOf(Path.DirectorySeparatorChar);
                string selDir = sPath.Substring(0, index);
                sDirDBwork = selDir + "\\";
                string curDir = sPath.Substring(index + 1);
                curDir = curDir.ToUpper();
                // If the parent folder does not exist, the list is left as it was and no database
                // row is selected.
                DirectoryInfo dir = new DirectoryInfo(selDir);
                if (dir.Exists)
                {
                    dataTable4.Clear();
                    DirectoryInfo[] dirP;
                    // Every subfolder of the parent is listed as a database, whether or not it
                    // holds patient folders.
                    dirP = dir.GetDirectories();
                    DataRow dRow;
                    int i = 0;
                    string str;
                    foreach (DirectoryInfo d in dirP)
                    {
                        dRow = dataTable4.NewRow();
                        dRow[0] = d.Name;
                        str = d.Name.ToUpper();
                        // The match ignores case, so "db1" and "DB1" mark the same row as current.
                        // If nothing matches, CurrentRowDB keeps its previous value.
                        if (str == curDir)
                        {
                            dRow[1] = true;
                            CurrentRowDB = i;
                        }
                        dataTable4.Rows.Add(dRow);
                        i++;
                    }
                    dataTable4.AcceptChanges();
                    dataGridView4.AutoResizeColumns();
                    // CurrentRowDB indexes the grid rows directly, which matches the table order
                    // while dataGridView4 is not sorted.
                    if (dataGridView4.RowCount > 0)
                        dataGridView4.CurrentCell = dataGridView4.Rows[CurrentRowDB].Cells[0];
                }

            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }


        // изменить текущую БД
        private void dataGridView4_SelectionChanged(object sender, EventArgs e)
        {
            // Selecting a database points sDirDBPath at that sibling folder and relists its
            // patients. The window title and SettingApp.set.DataBasePath are left unchanged.
            DataGridViewSelectedRowCollection rowCol = dataGridView4.SelectedRows;
            if (rowCol.Count > 0)
            {
                // Example: sDirDBwork "D:\\ECG\\" and a selected row "DB2" give "D:\\ECG\\DB2\\".
                // With no selected row, sDirDBPath keeps its value, but the tables are still
                // refilled.
                sDirDBPath = sDirDBwork + rowCol[0].Cells[0].Value + "\\";
            }
            // The patient position is reset because the newly selected database holds different
            // patients.
            CurrentRow = 0;
            FillTableNamePatient();
            ShowFilesPatient();

        }

        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The column and direction are stored only while saving the sort order is switched on.
            // SortOrder is read as it stands when this event fires.
            if (SettingApp.set.flSetSortDB)
            {
                // e.ColumnIndex is the grid column index, which is the same index
                // FillTableNamePatient reads back from ColumnSortDB.
                SettingApp.set.ColumnSortDB= e.ColumnIndex;
                // Ascending is stored as 0; both Descending and None are stored as 1.
                if (dataGridView1.SortOrder == System.Windows.Forms.SortOrder.Ascending)
                    SettingApp.set.TypeSortDB = 0;
                else
                    SettingApp.set.TypeSortDB = 1;
                SettingApp.SettingAppSave();

            }
        }

        private void checkBoxSaveSortMode_CheckedChanged(object sender, EventArgs e)
        {
            // The setting is saved at once, so the sort mode survives even if the dialog is
            // cancelled.
            SettingApp.set.flSetSortDB = checkBoxSaveSortMode.Checked;
            SettingApp.SettingAppSave();

            
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container holds the binding sources and the tooltip. base.Dispose releases the
            // grids and other controls through the form's control collection.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDB));
            this.dataSet1 = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.ColumnNamePatient = new System.Data.DataColumn();
            this.ColumnBorn = new System.Data.DataColumn();
            this.ColumnGender = new System.Data.DataColumn();
            this.ColumnClinic = new System.Data.DataColumn();
            this.DataDiagn = new System.Data.DataColumn();
            this.DataWrite = new System.Data.DataColumn();
            this.dataTable2 = new System.Data.DataTable();
            this.dataColumnWriteDate = new System.Data.DataColumn();
            this.dataColumnShortDiagnoz = new System.Data.DataColumn();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.фИОDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.датаРождDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.полDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.клиникаDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.диагнозDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.записьDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.датаЗаписиDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.короткдиагнDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSource2 = new System.Windows.Forms.BindingSource(this.components);
            this.labelPanelLeft = new System.Windows.Forms.Label();
            this.labelPanelRight = new System.Windows.Forms.Label();
            this.dataTable3 = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.bindingSource3 = new System.Windows.Forms.BindingSource(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonDeletePatient = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnEditAtrib = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnOK = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.textBoxFind = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.directoryEntry1 = new System.DirectoryServices.DirectoryEntry();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.buttonFind = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.dataTable4 = new System.Data.DataTable();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataGridView4 = new System.Windows.Forms.DataGridView();
            this.бДПациентовDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.текущаяDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.bindingSource4 = new System.Windows.Forms.BindingSource(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxSaveSortMode = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource3)).BeginInit();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource4)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "DataSetDB";
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1,
            this.dataTable2,
            this.dataTable3,
            this.dataTable4});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.ColumnNamePatient,
            this.ColumnBorn,
            this.ColumnGender,
            this.ColumnClinic,
            this.DataDiagn,
            this.DataWrite});
            this.dataTable1.TableName = "Table1";
            // 
            // ColumnNamePatient
            // 
            this.ColumnNamePatient.Caption = "ФИО";
            this.ColumnNamePatient.ColumnName = "ФИО";
            this.ColumnNamePatient.ReadOnly = true;
            // 
            // ColumnBorn
            // 
            this.ColumnBorn.ColumnName = "Дата рожд.";
            this.ColumnBorn.ReadOnly = true;
            // 
            // ColumnGender
            // 
            this.ColumnGender.ColumnName = "Пол";
            this.ColumnGender.ReadOnly = true;
            // 
            // ColumnClinic
            // 
            this.ColumnClinic.ColumnName = "Клиника";
            this.ColumnClinic.ReadOnly = true;
            // 
            // DataDiagn
            // 
            this.DataDiagn.ColumnName = "Диагноз";
            this.DataDiagn.ReadOnly = true;
            // 
            // DataWrite
            // 
            this.DataWrite.ColumnName = "Запись";
            this.DataWrite.DataType = typeof(System.DateTime);
            // 
            // dataTable2
            // 
            this.dataTable2.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnWriteDate,
            this.dataColumnShortDiagnoz});
            this.dataTable2.TableName = "Table2";
            // 
            // dataColumnWriteDate
            // 
            this.dataColumnWriteDate.ColumnName = "Дата записи";
            this.dataColumnWriteDate.ReadOnly = true;
            // 
            // dataColumnShortDiagnoz
            // 
            this.dataColumnShortDiagnoz.ColumnName = "Коротк.диагн.";
            this.dataColumnShortDiagnoz.ReadOnly = true;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.фИОDataGridViewTextBoxColumn,
            this.датаРождDataGridViewTextBoxColumn,
            this.полDataGridViewTextBoxColumn,
            this.клиникаDataGridViewTextBoxColumn,
            this.диагнозDataGridViewTextBoxColumn,
            this.записьDataGridViewTextBoxColumn});
            this.dataGridView1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dataGridView1.DataSource = this.bindingSource1;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.dataGridView1.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseClick);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            this.dataGridView1.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_RowHeaderMouseClick);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // фИОDataGridViewTextBoxColumn
            // 
            this.фИОDataGridViewTextBoxColumn.DataPropertyName = "ФИО";
            this.фИОDataGridViewTextBoxColumn.FillWeight = 89.54314F;
            resources.ApplyResources(this.фИОDataGridViewTextBoxColumn, "фИОDataGridViewTextBoxColumn");
            this.фИОDataGridViewTextBoxColumn.Name = "фИОDataGridViewTextBoxColumn";
            this.фИОDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // датаРождDataGridViewTextBoxColumn
            // 
            this.датаРождDataGridViewTextBoxColumn.DataPropertyName = "Дата рожд.";
            this.датаРождDataGridViewTextBoxColumn.FillWeight = 89.54314F;
            resources.ApplyResources(this.датаРождDataGridViewTextBoxColumn, "датаРождDataGridViewTextBoxColumn");
            this.датаРождDataGridViewTextBoxColumn.Name = "датаРождDataGridViewTextBoxColumn";
            this.датаРождDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // полDataGridViewTextBoxColumn
            // 
            this.полDataGridViewTextBoxColumn.DataPropertyName = "Пол";
            this.полDataGridViewTextBoxColumn.FillWeight = 89.54314F;
            resources.ApplyResources(this.полDataGridViewTextBoxColumn, "полDataGridViewTextBoxColumn");
            this.полDataGridViewTextBoxColumn.Name = "полDataGridViewTextBoxColumn";
            this.полDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // клиникаDataGridViewTextBoxColumn
            // 
            this.клиникаDataGridViewTextBoxColumn.DataPropertyName = "Клиника";
            this.клиникаDataGridViewTextBoxColumn.FillWeight = 89.54314F;
            resources.ApplyResources(this.клиникаDataGridViewTextBoxColumn, "клиникаDataGridViewTextBoxColumn");
            this.клиникаDataGridViewTextBoxColumn.Name = "клиникаDataGridViewTextBoxColumn";
            this.клиникаDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // диагнозDataGridViewTextBoxColumn
            // 
            this.диагнозDataGridViewTextBoxColumn.DataPropertyName = "Диагноз";
            this.диагнозDataGridViewTextBoxColumn.FillWeight = 152.2843F;
            resources.ApplyResources(this.диагнозDataGridViewTextBoxColumn, "диагнозDataGridViewTextBoxColumn");
            this.диагнозDataGridViewTextBoxColumn.Name = "диагнозDataGridViewTextBoxColumn";
            this.диагнозDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // записьDataGridViewTextBoxColumn
            // 
            this.записьDataGridViewTextBoxColumn.DataPropertyName = "Запись";
            this.записьDataGridViewTextBoxColumn.FillWeight = 89.54314F;
            resources.ApplyResources(this.записьDataGridViewTextBoxColumn, "записьDataGridViewTextBoxColumn");
            this.записьDataGridViewTextBoxColumn.Name = "записьDataGridViewTextBoxColumn";
            this.записьDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // bindingSource1
            // 
            this.bindingSource1.DataMember = "Table1";
            this.bindingSource1.DataSource = this.dataSet1;
            // 
            // dataGridView2
            // 
            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.AllowUserToResizeRows = false;
            this.dataGridView2.AutoGenerateColumns = false;
            this.dataGridView2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.датаЗаписиDataGridViewTextBoxColumn,
            this.короткдиагнDataGridViewTextBoxColumn});
            this.dataGridView2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dataGridView2.DataSource = this.bindingSource2;
            resources.ApplyResources(this.dataGridView2, "dataGridView2");
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.RowTemplate.Height = 24;
            this.dataGridView2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView2.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView2_CellMouseDoubleClick);
            // 
            // датаЗаписиDataGridViewTextBoxColumn
            // 
            this.датаЗаписиDataGridViewTextBoxColumn.DataPropertyName = "Дата записи";
            resources.ApplyResources(this.датаЗаписиDataGridViewTextBoxColumn, "датаЗаписиDataGridViewTextBoxColumn");
            this.датаЗаписиDataGridViewTextBoxColumn.Name = "датаЗаписиDataGridViewTextBoxColumn";
            this.датаЗаписиDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // короткдиагнDataGridViewTextBoxColumn
            // 
            this.короткдиагнDataGridViewTextBoxColumn.DataPropertyName = "Коротк.диагн.";
            resources.ApplyResources(this.короткдиагнDataGridViewTextBoxColumn, "короткдиагнDataGridViewTextBoxColumn");
            this.короткдиагнDataGridViewTextBoxColumn.Name = "короткдиагнDataGridViewTextBoxColumn";
            this.короткдиагнDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // bindingSource2
            // 
            this.bindingSource2.DataMember = "Table2";
            this.bindingSource2.DataSource = this.dataSet1;
            // 
            // labelPanelLeft
            // 
            resources.ApplyResources(this.labelPanelLeft, "labelPanelLeft");
            this.labelPanelLeft.ForeColor = System.Drawing.Color.Navy;
            this.labelPanelLeft.Name = "labelPanelLeft";
            // 
            // labelPanelRight
            // 
            resources.ApplyResources(this.labelPanelRight, "labelPanelRight");
            this.labelPanelRight.ForeColor = System.Drawing.Color.Navy;
            this.labelPanelRight.Name = "labelPanelRight";
            // 
            // dataTable3
            // 
            this.dataTable3.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4});
            this.dataTable3.TableName = "Table3";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "ФИО";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "Дата рожд.";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "Пол";
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "Клиника";
            // 
            // bindingSource3
            // 
            this.bindingSource3.DataMember = "Table3";
            this.bindingSource3.DataSource = this.dataSet1;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnRefresh,
            this.toolStripSeparator1,
            this.btnDelete,
            this.toolStripSeparator2,
            this.ButtonDeletePatient,
            this.toolStripSeparator4,
            this.btnEditAtrib,
            this.toolStripSeparator3,
            this.btnOK,
            this.toolStripSeparator5});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // ButtonDeletePatient
            // 
            resources.ApplyResources(this.ButtonDeletePatient, "ButtonDeletePatient");
            this.ButtonDeletePatient.Name = "ButtonDeletePatient";
            this.ButtonDeletePatient.Click += new System.EventHandler(this.ButtonDeletePatient_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // btnEditAtrib
            // 
            resources.ApplyResources(this.btnEditAtrib, "btnEditAtrib");
            this.btnEditAtrib.Name = "btnEditAtrib";
            this.btnEditAtrib.Click += new System.EventHandler(this.btnEditAtrib_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // btnOK
            // 
            this.btnOK.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // textBoxFind
            // 
            resources.ApplyResources(this.textBoxFind, "textBoxFind");
            this.textBoxFind.Name = "textBoxFind";
            this.textBoxFind.TextChanged += new System.EventHandler(this.textBoxFind_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // buttonFind
            // 
            resources.ApplyResources(this.buttonFind, "buttonFind");
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.UseVisualStyleBackColor = true;
            this.buttonFind.Click += new System.EventHandler(this.buttonFind_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // dataTable4
            // 
            this.dataTable4.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn5,
            this.dataColumn6});
            this.dataTable4.TableName = "Table4";
            // 
            // dataColumn5
            // 
            this.dataColumn5.Caption = "БД пациентов";
            this.dataColumn5.ColumnName = "БД пациентов";
            // 
            // dataColumn6
            // 
            this.dataColumn6.Caption = "Текущая";
            this.dataColumn6.ColumnName = "Текущая";
            this.dataColumn6.DataType = typeof(bool);
            // 
            // dataGridView4
            // 
            this.dataGridView4.AllowUserToAddRows = false;
            this.dataGridView4.AllowUserToDeleteRows = false;
            this.dataGridView4.AllowUserToResizeColumns = false;
            this.dataGridView4.AllowUserToResizeRows = false;
            this.dataGridView4.AutoGenerateColumns = false;
            this.dataGridView4.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView4.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView4.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.бДПациентовDataGridViewTextBoxColumn,
            this.текущаяDataGridViewCheckBoxColumn});
            this.dataGridView4.DataSource = this.bindingSource4;
            this.dataGridView4.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            resources.ApplyResources(this.dataGridView4, "dataGridView4");
            this.dataGridView4.Name = "dataGridView4";
            this.dataGridView4.RowHeadersVisible = false;
            this.dataGridView4.RowTemplate.Height = 24;
            this.dataGridView4.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView4.SelectionChanged += new System.EventHandler(this.dataGridView4_SelectionChanged);
            // 
            // бДПациентовDataGridViewTextBoxColumn
            // 
            this.бДПациентовDataGridViewTextBoxColumn.DataPropertyName = "БД пациентов";
            this.бДПациентовDataGridViewTextBoxColumn.FillWeight = 159.3909F;
            resources.ApplyResources(this.бДПациентовDataGridViewTextBoxColumn, "бДПациентовDataGridViewTextBoxColumn");
            this.бДПациентовDataGridViewTextBoxColumn.Name = "бДПациентовDataGridViewTextBoxColumn";
            // 
            // текущаяDataGridViewCheckBoxColumn
            // 
            this.текущаяDataGridViewCheckBoxColumn.DataPropertyName = "Текущая";
            this.текущаяDataGridViewCheckBoxColumn.FillWeight = 40.60914F;
            resources.ApplyResources(this.текущаяDataGridViewCheckBoxColumn, "текущаяDataGridViewCheckBoxColumn");
            this.текущаяDataGridViewCheckBoxColumn.Name = "текущаяDataGridViewCheckBoxColumn";
            // 
            // bindingSource4
            // 
            this.bindingSource4.DataMember = "Table4";
            this.bindingSource4.DataSource = this.dataSet1;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.DarkBlue;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Navy;
            this.label6.Name = "label6";
            // 
            // checkBoxSaveSortMode
            // 
            resources.ApplyResources(this.checkBoxSaveSortMode, "checkBoxSaveSortMode");
            this.checkBoxSaveSortMode.ForeColor = System.Drawing.SystemColors.WindowText;
            this.checkBoxSaveSortMode.Name = "checkBoxSaveSortMode";
            this.checkBoxSaveSortMode.UseVisualStyleBackColor = true;
            this.checkBoxSaveSortMode.CheckedChanged += new System.EventHandler(this.checkBoxSaveSortMode_CheckedChanged);
            // 
            // FormDB
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.checkBoxSaveSortMode);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dataGridView4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonFind);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxFind);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.labelPanelRight);
            this.Controls.Add(this.labelPanelLeft);
            this.Controls.Add(this.dataGridView2);
            this.Controls.Add(this.dataGridView1);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "FormDB";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormDB_Load);
            this.Shown += new System.EventHandler(this.FormDB_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource3)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
     
    }

}
