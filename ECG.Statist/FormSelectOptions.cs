/*
 * Turns a table of ECG records and a period into report settings. On Load it counts distinct
 * patients and records per sending point and per pathology code, restores the previous choice from
 * the options file and fills the check lists. On OK it writes each item's checked state back into
 * the shared Counter objects, builds ReportOptions and a filtered copy of the table, and saves the
 * options. RecordsTable, StartTime and EndTime must be set before the form is shown, because Load
 * reads them; ResultTable and the Enabled flags reflect the user's choice only after OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Выбор отчетов статистики: вид отчета и его разделы, шрифт, пункты передачи и патологии.
  /// Счетчики пунктов и патологий считаются по таблице записей за период StartTime..EndTime
  /// (границы включительно, как у фильтра окна статистики). Выбор хранится в reportoptions.xml
  /// рядом со справочником патологий.
  /// </summary>
  public class FormSelectOptions:Form {
	/// <summary>
	/// Reference list loaded once in the constructor; it supplies display names for pathology codes
	/// and decides Counter.Special.
	/// </summary>
	readonly ListOfPathology pathologyList;
	readonly string optionsFileName;
	DataTable recordsTable;
	/// <summary>
	/// MinValue and MaxValue make the period unbounded when the caller sets neither end, so every
	/// row counts.
	/// </summary>
	DateTime startTime = DateTime.MinValue;
	DateTime endTime = DateTime.MaxValue;
	ReportOptions reportOptions = new ReportOptions();
	DataTable resultTable;
	/// <summary>
	/// Sorted with the default string comparer; Load walks Values in this order, so the check lists
	/// appear sorted by key.
	/// </summary>
	SortedDictionary<string,Counter> locations = new SortedDictionary<string,Counter>();
	SortedDictionary<string,Counter> pathologies = new SortedDictionary<string,Counter>();

	public FormSelectOptions(string listOfPathologyXMLPath) {
	  pathologyList = ListOfPathology.LoadListOfPathologies(listOfPathologyXMLPath);
	  // GetFullPath resolves a relative path against the current directory first, so the options
	  // file always lands beside the pathology file actually loaded.
	  optionsFileName = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(listOfPathologyXMLPath)),"reportoptions.xml");
	  InitializeComponent();
	}

	public DataTable RecordsTable { set { recordsTable = value; } }
	public DateTime StartTime { set { startTime = value; } }
	public DateTime EndTime { set { endTime = value; } }
	public ReportOptions ReportOptions { get { return reportOptions; } }
	/// <summary>Записи периода с отмеченными пунктом и патологией (после OK).</summary>
	public DataTable ResultTable { get { return resultTable; } }
	/// <summary>Ключ и Name - пункт передачи; Enabled - отмечен; Patients/Records - за период.</summary>
	public SortedDictionary<string,Counter> Locations { get { return locations; } }
	/// <summary>Ключ и Name - код патологии из имени записи; Special - код есть в справочнике.</summary>
	public SortedDictionary<string,Counter> Pathologies { get { return pathologies; } }

	/// <summary>
	/// Счетчики за период, затем прежний выбор из файла (без файла отмечено все, нужен полный отчет).
	/// </summary>
	void FormSelectOptions_Load(object sender, EventArgs e) {
	  // Counters must exist before the lists are filled below, since every list item wraps one of
	  // these Counter objects.
	  FillCounters();
	  labelPeriod.Text = "Период: " + startTime.ToString("dd.MM.yyyy") + " - " + endTime.ToString("dd.MM.yyyy");
	  ReportOptions saved = new ReportOptions();
	  // Short-circuit order matters: the file is read only if it exists, and a file that loads but
	  // has no report type counts as not loaded.
	  bool loaded = File.Exists(optionsFileName) && saved.LoadFromFile(optionsFileName) && saved.SelectedReportType != null;
	  // Without saved options the full report and its three sections start checked and the
	  // pathology report starts unchecked.
	  ReportType rt = loaded ? saved.SelectedReportType : new ReportType { NeedFullReport = true,NeedByYears = true,NeedByBases = true,NeedByLocations = true };
	  checkBoxFullReport.Checked = rt.NeedFullReport;
	  checkBoxByYears.Checked = rt.NeedByYears;
	  checkBoxByBases.Checked = rt.NeedByBases;
	  checkBoxByLocations.Checked = rt.NeedByLocations;
	  checkBoxPathologiesReport.Checked = rt.NeedPathologiesReport;
	  checkBoxPathologiesInList.Checked = rt.UsePathologiesInList;
	  foreach(FontFamily ff in FontFamily.Families) comboBoxFont.Items.Add(ff.Name);
	  string font = loaded && !string.IsNullOrEmpty(saved.SelectedFontName) ? saved.SelectedFontName : "Arial";
	  // The font box is a DropDownList and only accepts listed items, so a saved or default font
	  // that is not installed is inserted at the top to remain selectable.
	  if(!comboBoxFont.Items.Contains(font)) comboBoxFont.Items.Insert(0,font);
	  comboBoxFont.SelectedItem = font;
	  // When nothing was loaded every item starts checked; otherwise only names found in the saved
	  // list are checked.
	  foreach(Counter c in locations.Values)
		checkedListBoxLocations.Items.Add(new CounterItem(c,c.Name),!loaded || saved.SelectedLocations.Contains(c.Name));
	  foreach(Counter c in pathologies.Values)
		checkedListBoxPathologies.Items.Add(new CounterItem(c,pathologyList.TransformCodeToName(c.Name)),!loaded || saved.SelectedPathologies.Contains(c.Name));
	  // Setting Checked raises CheckedChanged only when the value changes; a box that stays
	  // unchecked fires nothing, so this call sets the Enabled states for the initial values.
	  checkBoxFullReport_CheckedChanged(sender,e);
	}

	/// <summary>
	/// Один счетчик на каждый пункт и каждый код патологии из таблицы, пациенты и записи
	/// различаются по UniquePatientName и UniqueRecordName.
	/// </summary>
	void FillCounters() {
	  // Sets of names rather than plain counts, so a patient or record that appears in several
	  // rows is counted once per key.
	  var locPatients = new Dictionary<string,HashSet<string>>();
	  var locRecords = new Dictionary<string,HashSet<string>>();
	  var patPatients = new Dictionary<string,HashSet<string>>();
	  var patRecords = new Dictionary<string,HashSet<string>>();
	  if(recordsTable != null) {
		foreach(DataRow row in recordsTable.Rows) {
		  // A missing or non-string value becomes "", which is an ordinary key and list item like
		  // any other.
		  string loc = row["Location"] as string ?? "";
		  string code = row["ShortDescription"] as string ?? "";
		  // Keys are created for every row before the period check, so a point or code seen only
		  // outside the period still gets a counter, with zero counts.
		  Count(locPatients,loc,null);
		  Count(locRecords,loc,null);
		  Count(patPatients,code,null);
		  Count(patRecords,code,null);
		  // The cast requires every row's Time column to hold a DateTime; both ends of the period
		  // are inclusive.
		  DateTime t = (DateTime)row["Time"];
		  if(t < startTime || t > endTime) continue;
		  Count(locPatients,loc,row["UniquePatientName"] as string);
		  Count(locRecords,loc,row["UniqueRecordName"] as string);
		  Count(patPatients,code,row["UniquePatientName"] as string);
		  Count(patRecords,code,row["UniqueRecordName"] as string);
		}
	  }
	  // Example: point A has one in-period row with patient P1 and record R1, point B has rows
	  // only outside the period; A gets 1 record and 1 patient, B gets 0 and 0.
	  locations.Clear();
	  foreach(string loc in locRecords.Keys)
		locations.Add(loc,new Counter(loc,true,locRecords[loc].Count,locPatients[loc].Count));
	  pathologies.Clear();
	  foreach(string code in patRecords.Keys) {
		Counter c = new Counter(code,true,patRecords[code].Count,patPatients[code].Count);
		int n;
		// A code such as "12" is Special only if it parses as an integer and the reference list
		// has that code; for a non-numeric code the lookup is skipped.
		c.Special = Int32.TryParse(code,out n) && pathologyList.GetPathologyByCode(n) != null;
		pathologies.Add(code,c);
	  }
	}

	/// <summary>
	/// Ensures the key exists even when item is null, which is how keys are registered without
	/// counting anything.
	/// </summary>
	static void Count(Dictionary<string,HashSet<string>> d, string key, string item) {
	  HashSet<string> set;
	  if(!d.TryGetValue(key,out set)) d[key] = set = new HashSet<string>();
	  if(item != null) set.Add(item);
	}

	void checkBoxFullReport_CheckedChanged(object sender, EventArgs e) {
	  // Shared handler for both report boxes: each section box follows its parent, so both groups
	  // are updated whichever box changed.
	  checkBoxByYears.Enabled = checkBoxByBases.Enabled = checkBoxByLocations.Enabled = checkBoxFullReport.Checked;
	  checkBoxPathologiesInList.Enabled = checkBoxPathologiesReport.Checked;
	}

	void buttonLocationsAll_Click(object sender, EventArgs e) => CheckAll(checkedListBoxLocations,true);
	void buttonLocationsNone_Click(object sender, EventArgs e) => CheckAll(checkedListBoxLocations,false);
	void buttonPathologiesAll_Click(object sender, EventArgs e) => CheckAll(checkedListBoxPathologies,true);
	void buttonPathologiesNone_Click(object sender, EventArgs e) => CheckAll(checkedListBoxPathologies,false);

	static void CheckAll(CheckedListBox box, bool state) {
	  for(int i = 0;i < box.Items.Count;i++) box.SetItemChecked(i,state);
	}

	/// <summary>
	/// Переносит выбор в ReportOptions, счетчики и ResultTable и сохраняет его для следующего раза.
	/// </summary>
	void buttonOK_Click(object sender, EventArgs e) {
	  // buttonOK carries DialogResult.OK; resetting it to None keeps the dialog open when neither
	  // report is chosen.
	  if(!checkBoxFullReport.Checked && !checkBoxPathologiesReport.Checked) {
		MessageBox.Show(this,"Не выбран ни один отчет.","Отчет",MessageBoxButtons.OK,MessageBoxIcon.Information);
		DialogResult = DialogResult.None;
		return;
	  }
	  var rt = new ReportType();
	  rt.NeedFullReport = checkBoxFullReport.Checked;
	  rt.NeedByYears = checkBoxByYears.Checked;
	  rt.NeedByBases = checkBoxByBases.Checked;
	  rt.NeedByLocations = checkBoxByLocations.Checked;
	  rt.NeedPathologiesReport = checkBoxPathologiesReport.Checked;
	  rt.UsePathologiesInList = checkBoxPathologiesInList.Checked;
	  reportOptions.SelectedReportType = rt;
	  reportOptions.SelectedFontName = comboBoxFont.SelectedItem as string;
	  reportOptions.SelectedLocations = new List<string>();
	  reportOptions.SelectedPathologies = new List<string>();
	  reportOptions.SelectedBases = new List<string>();
	  for(int i = 0;i < checkedListBoxLocations.Items.Count;i++) {
		// Each CounterItem holds the same Counter stored in Locations and Pathologies, so setting
		// Enabled here updates those dictionaries as well.
		Counter c = ((CounterItem)checkedListBoxLocations.Items[i]).Counter;
		c.Enabled = checkedListBoxLocations.GetItemChecked(i);
		if(c.Enabled) reportOptions.SelectedLocations.Add(c.Name);
	  }
	  for(int i = 0;i < checkedListBoxPathologies.Items.Count;i++) {
		Counter c = ((CounterItem)checkedListBoxPathologies.Items[i]).Counter;
		c.Enabled = checkedListBoxPathologies.GetItemChecked(i);
		if(c.Enabled) reportOptions.SelectedPathologies.Add(c.Name);
	  }
	  // Clone copies only the schema; ImportRow below adds the matching rows.
	  resultTable = recordsTable == null ? null : recordsTable.Clone();
	  if(recordsTable != null) {
		foreach(DataRow row in recordsTable.Rows) {
		  // Bases are collected from every row, regardless of period or selection, each name once.
		  string b = row["PatientDBFolderName"] as string;
		  if(b != null && !reportOptions.SelectedBases.Contains(b)) reportOptions.SelectedBases.Add(b);
		  DateTime t = (DateTime)row["Time"];
		  // A row is kept when it lies in the period and both its point and its code (with null
		  // read as "") are checked.
		  if(t >= startTime && t <= endTime && reportOptions.SelectedLocations.Contains(row["Location"] as string ?? "")
			&& reportOptions.SelectedPathologies.Contains(row["ShortDescription"] as string ?? ""))
			resultTable.ImportRow(row);
		}
	  }
	  // Saved on every successful OK, so the next Load restores this choice.
	  reportOptions.SaveToFile(optionsFileName);
	}

	/// <summary>Строка списка: пункт или патология (название из справочника и код) и число записей за период.</summary>
	class CounterItem {
	  public readonly Counter Counter;
	  readonly string text;
	  public CounterItem(Counter c, string name) {
		Counter = c;
		// Example: a pathology whose reference name differs from its code "12" shows as "name
		// (12)"; a sending point passes its own name and shows just that.
		text = name == c.Name ? c.Name : name + " (" + c.Name + ")";
	  }
	  /// <summary>
	  /// The count shown is the in-period record count, not the patient count.
	  /// </summary>
	  public override string ToString() => text + "  -  " + Counter.Records;
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  components = new Container();
	  groupBoxType = new GroupBox();
	  checkBoxFullReport = new CheckBox();
	  checkBoxByYears = new CheckBox();
	  checkBoxByBases = new CheckBox();
	  checkBoxByLocations = new CheckBox();
	  checkBoxPathologiesReport = new CheckBox();
	  checkBoxPathologiesInList = new CheckBox();
	  labelFont = new Label();
	  comboBoxFont = new ComboBox();
	  labelPeriod = new Label();
	  groupBoxLocations = new GroupBox();
	  checkedListBoxLocations = new CheckedListBox();
	  buttonLocationsAll = new Button();
	  buttonLocationsNone = new Button();
	  groupBoxPathologies = new GroupBox();
	  checkedListBoxPathologies = new CheckedListBox();
	  buttonPathologiesAll = new Button();
	  buttonPathologiesNone = new Button();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  toolTip1 = new ToolTip(components);
	  groupBoxType.SuspendLayout();
	  groupBoxLocations.SuspendLayout();
	  groupBoxPathologies.SuspendLayout();
	  SuspendLayout();
	  groupBoxType.Controls.Add(checkBoxFullReport);
	  groupBoxType.Controls.Add(checkBoxByYears);
	  groupBoxType.Controls.Add(checkBoxByBases);
	  groupBoxType.Controls.Add(checkBoxByLocations);
	  groupBoxType.Controls.Add(checkBoxPathologiesReport);
	  groupBoxType.Controls.Add(checkBoxPathologiesInList);
	  groupBoxType.Location = new Point(12,12);
	  groupBoxType.Name = "groupBoxType";
	  groupBoxType.Size = new Size(290,180);
	  groupBoxType.TabIndex = 0;
	  groupBoxType.TabStop = false;
	  groupBoxType.Text = "Вид отчета";
	  checkBoxFullReport.AutoSize = true;
	  checkBoxFullReport.Font = new Font("Microsoft Sans Serif",8.25f,FontStyle.Bold);
	  checkBoxFullReport.Location = new Point(12,22);
	  checkBoxFullReport.Name = "checkBoxFullReport";
	  checkBoxFullReport.TabIndex = 0;
	  checkBoxFullReport.Text = "Статистический отчет";
	  checkBoxFullReport.CheckedChanged += new EventHandler(checkBoxFullReport_CheckedChanged);
	  checkBoxByYears.AutoSize = true;
	  checkBoxByYears.Location = new Point(32,46);
	  checkBoxByYears.Name = "checkBoxByYears";
	  checkBoxByYears.TabIndex = 1;
	  checkBoxByYears.Text = "по годам";
	  checkBoxByBases.AutoSize = true;
	  checkBoxByBases.Location = new Point(32,70);
	  checkBoxByBases.Name = "checkBoxByBases";
	  checkBoxByBases.TabIndex = 2;
	  checkBoxByBases.Text = "по базам пациентов";
	  checkBoxByLocations.AutoSize = true;
	  checkBoxByLocations.Location = new Point(32,94);
	  checkBoxByLocations.Name = "checkBoxByLocations";
	  checkBoxByLocations.TabIndex = 3;
	  checkBoxByLocations.Text = "по пунктам передачи ЭКГ";
	  checkBoxPathologiesReport.AutoSize = true;
	  checkBoxPathologiesReport.Font = new Font("Microsoft Sans Serif",8.25f,FontStyle.Bold);
	  checkBoxPathologiesReport.Location = new Point(12,124);
	  checkBoxPathologiesReport.Name = "checkBoxPathologiesReport";
	  checkBoxPathologiesReport.TabIndex = 4;
	  checkBoxPathologiesReport.Text = "Отчет по типам патологий";
	  checkBoxPathologiesReport.CheckedChanged += new EventHandler(checkBoxFullReport_CheckedChanged);
	  checkBoxPathologiesInList.AutoSize = true;
	  checkBoxPathologiesInList.Location = new Point(32,148);
	  checkBoxPathologiesInList.Name = "checkBoxPathologiesInList";
	  checkBoxPathologiesInList.TabIndex = 5;
	  checkBoxPathologiesInList.Text = "только патологии из справочника";
	  labelFont.AutoSize = true;
	  labelFont.Location = new Point(12,208);
	  labelFont.Name = "labelFont";
	  labelFont.TabIndex = 1;
	  labelFont.Text = "Шрифт отчета:";
	  comboBoxFont.DropDownStyle = ComboBoxStyle.DropDownList;
	  comboBoxFont.Location = new Point(110,205);
	  comboBoxFont.Name = "comboBoxFont";
	  comboBoxFont.Size = new Size(192,21);
	  comboBoxFont.TabIndex = 2;
	  labelPeriod.AutoSize = true;
	  labelPeriod.Location = new Point(12,240);
	  labelPeriod.Name = "labelPeriod";
	  labelPeriod.TabIndex = 3;
	  labelPeriod.Text = "Период:";
	  groupBoxLocations.Controls.Add(checkedListBoxLocations);
	  groupBoxLocations.Controls.Add(buttonLocationsAll);
	  groupBoxLocations.Controls.Add(buttonLocationsNone);
	  groupBoxLocations.Location = new Point(314,12);
	  groupBoxLocations.Name = "groupBoxLocations";
	  groupBoxLocations.Size = new Size(290,180);
	  groupBoxLocations.TabIndex = 4;
	  groupBoxLocations.TabStop = false;
	  groupBoxLocations.Text = "Пункты передачи ЭКГ (записей за период)";
	  checkedListBoxLocations.CheckOnClick = true;
	  checkedListBoxLocations.IntegralHeight = false;
	  checkedListBoxLocations.Location = new Point(8,20);
	  checkedListBoxLocations.Name = "checkedListBoxLocations";
	  checkedListBoxLocations.Size = new Size(274,122);
	  checkedListBoxLocations.TabIndex = 0;
	  buttonLocationsAll.Image = global::ECG.Properties.Resources.markall_16;
	  buttonLocationsAll.Location = new Point(8,148);
	  buttonLocationsAll.Name = "buttonLocationsAll";
	  buttonLocationsAll.Size = new Size(26,26);
	  buttonLocationsAll.TabIndex = 1;
	  toolTip1.SetToolTip(buttonLocationsAll,"Отметить все");
	  buttonLocationsAll.Click += new EventHandler(buttonLocationsAll_Click);
	  buttonLocationsNone.Image = global::ECG.Properties.Resources.removemark_16;
	  buttonLocationsNone.Location = new Point(40,148);
	  buttonLocationsNone.Name = "buttonLocationsNone";
	  buttonLocationsNone.Size = new Size(26,26);
	  buttonLocationsNone.TabIndex = 2;
	  toolTip1.SetToolTip(buttonLocationsNone,"Снять все отметки");
	  buttonLocationsNone.Click += new EventHandler(buttonLocationsNone_Click);
	  groupBoxPathologies.Controls.Add(checkedListBoxPathologies);
	  groupBoxPathologies.Controls.Add(buttonPathologiesAll);
	  groupBoxPathologies.Controls.Add(buttonPathologiesNone);
	  groupBoxPathologies.Location = new Point(314,198);
	  groupBoxPathologies.Name = "groupBoxPathologies";
	  groupBoxPathologies.Size = new Size(290,180);
	  groupBoxPathologies.TabIndex = 5;
	  groupBoxPathologies.TabStop = false;
	  groupBoxPathologies.Text = "Патологии (записей за период)";
	  checkedListBoxPathologies.CheckOnClick = true;
	  checkedListBoxPathologies.IntegralHeight = false;
	  checkedListBoxPathologies.Location = new Point(8,20);
	  checkedListBoxPathologies.Name = "checkedListBoxPathologies";
	  checkedListBoxPathologies.Size = new Size(274,122);
	  checkedListBoxPathologies.TabIndex = 0;
	  buttonPathologiesAll.Image = global::ECG.Properties.Resources.markall_16;
	  buttonPathologiesAll.Location = new Point(8,148);
	  buttonPathologiesAll.Name = "buttonPathologiesAll";
	  buttonPathologiesAll.Size = new Size(26,26);
	  buttonPathologiesAll.TabIndex = 1;
	  toolTip1.SetToolTip(buttonPathologiesAll,"Отметить все");
	  buttonPathologiesAll.Click += new EventHandler(buttonPathologiesAll_Click);
	  buttonPathologiesNone.Image = global::ECG.Properties.Resources.removemark_16;
	  buttonPathologiesNone.Location = new Point(40,148);
	  buttonPathologiesNone.Name = "buttonPathologiesNone";
	  buttonPathologiesNone.Size = new Size(26,26);
	  buttonPathologiesNone.TabIndex = 2;
	  toolTip1.SetToolTip(buttonPathologiesNone,"Снять все отметки");
	  buttonPathologiesNone.Click += new EventHandler(buttonPathologiesNone_Click);
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(12,338);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(140,40);
	  buttonOK.TabIndex = 6;
	  buttonOK.Text = "Сформировать";
	  buttonOK.UseVisualStyleBackColor = true;
	  buttonOK.Click += new EventHandler(buttonOK_Click);
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Regular,GraphicsUnit.Point,(byte)(204));
	  buttonCancel.Location = new Point(162,338);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(140,40);
	  buttonCancel.TabIndex = 7;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(616,390);
	  Controls.Add(groupBoxType);
	  Controls.Add(labelFont);
	  Controls.Add(comboBoxFont);
	  Controls.Add(labelPeriod);
	  Controls.Add(groupBoxLocations);
	  Controls.Add(groupBoxPathologies);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonCancel);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormSelectOptions";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterParent;
	  Text = "Параметры отчета";
	  Load += new EventHandler(FormSelectOptions_Load);
	  groupBoxType.ResumeLayout(false);
	  groupBoxType.PerformLayout();
	  groupBoxLocations.ResumeLayout(false);
	  groupBoxPathologies.ResumeLayout(false);
	  ResumeLayout(false);
	  PerformLayout();
	}
	/// <summary>
	/// Owns toolTip1 and is disposed with the form in Dispose.
	/// </summary>
	IContainer components;
	GroupBox groupBoxType;
	CheckBox checkBoxFullReport;
	CheckBox checkBoxByYears;
	CheckBox checkBoxByBases;
	CheckBox checkBoxByLocations;
	CheckBox checkBoxPathologiesReport;
	CheckBox checkBoxPathologiesInList;
	Label labelFont;
	ComboBox comboBoxFont;
	Label labelPeriod;
	GroupBox groupBoxLocations;
	CheckedListBox checkedListBoxLocations;
	Button buttonLocationsAll;
	Button buttonLocationsNone;
	GroupBox groupBoxPathologies;
	CheckedListBox checkedListBoxPathologies;
	Button buttonPathologiesAll;
	Button buttonPathologiesNone;
	Button buttonOK;
	Button buttonCancel;
	ToolTip toolTip1;
  }
}
