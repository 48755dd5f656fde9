/*
 * Edits the journal entries of a patient's record in a local copy. On load, the record's start and
 * length are computed from the header fields and the time picker is limited to that span. The list
 * is re-sorted by time after each add or change, and the list view is rebuilt in the same order,
 * so a selected row index is also a list index. Only OK copies the list back into patData and
 * writes it with ChangeFile; Cancel leaves patData unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PatientData;

namespace ECG {
  /// <summary>
  /// Дневник пациента записи: время события и текст (до 40 символов). По OK список сохраняется в файл
  /// записи через patData.ChangeFile.
  /// </summary>
  public class FormPatientJournal:Form {
	/// <summary>The record keeps at most 5000 bytes of 88-byte entries.</summary>
	const int MaxEntries = 5000 / 88;
	readonly PatientData.PatientData patData;
	readonly string sNameFile;
	/// <summary>
	/// Working copy: patData.listJournal is untouched until OK.
	/// </summary>
	readonly List<JournalString> list = new List<JournalString>();

	public FormPatientJournal(PatientData.PatientData patData, string sNameFile) {
	  this.patData = patData;
	  this.sNameFile = sNameFile;
	  InitializeComponent();
	}

	/// <summary>
	/// Entries are shown on the rhythmogram only when they fall inside the recording, so the time
	/// is picked between its start and end. Texts read from the file are padded with '\0'.
	/// </summary>
	void FormPatientJournal_Load(object sender, EventArgs e) {
	  DateTime beg = new DateTime(patData.WriteYear,patData.WriteMonth,patData.WriteDay,patData.WriteHour,patData.WriteMinute,0);
	  int frame = patData.nBytesInPocket + 1;
	  // Length = nBytesInData / (nBytesInPocket+1) / nPointInSecond, e.g. 1,200,000 bytes,
	  // nBytesInPocket 11 and 250 points/s give 100,000 frames and 400 s. A zero rate gives 0.
	  int seconds = patData.nPointInSecond > 0 && frame > 0 ? patData.nBytesInData / frame / patData.nPointInSecond : 0;
	  // At least 1 s, so MaxDate is always later than MinDate.
	  DateTime end = beg.AddSeconds(Math.Max(seconds,1));
	  dateTimePicker1.MinDate = beg;
	  dateTimePicker1.MaxDate = end;
	  // The picker starts mid-record, e.g. 200 s in for a 400 s record.
	  dateTimePicker1.Value = beg.AddSeconds(Math.Max(seconds,1) / 2);
	  labelRange.Text = "Запись: " + beg.ToString("dd.MM.yyyy HH:mm:ss") + " - " + end.ToString("HH:mm:ss");
	  foreach(JournalString js in patData.listJournal)
		list.Add(new JournalString(js.dt,(js.sTxt ?? "").TrimEnd('\0')));
	  FillList();
	}

	void FillList() {
	  listViewJournal.BeginUpdate();
	  listViewJournal.Items.Clear();
	  foreach(JournalString js in list)
		listViewJournal.Items.Add(new ListViewItem(new[] { js.dt.ToString("dd.MM.yyyy HH:mm:ss"),js.sTxt }));
	  listViewJournal.EndUpdate();
	  // Adding is disabled once the list reaches MaxEntries (5000/88 = 56).
	  buttonAdd.Enabled = list.Count < MaxEntries;
	}

	void buttonAdd_Click(object sender, EventArgs e) {
	  string txt = textBoxText.Text.Trim();
	  // Blank or whitespace-only text is ignored.
	  if(txt.Length == 0 || list.Count >= MaxEntries) return;
	  list.Add(new JournalString(dateTimePicker1.Value,txt));
	  list.Sort((a, b) => a.dt.CompareTo(b.dt));
	  textBoxText.Text = "";
	  FillList();
	}

	void buttonChange_Click(object sender, EventArgs e) {
	  if(listViewJournal.SelectedIndices.Count == 0) return;
	  string txt = textBoxText.Text.Trim();
	  if(txt.Length == 0) return;
	  // The edited entry takes the picker time and may move after the re-sort.
	  list[listViewJournal.SelectedIndices[0]] = new JournalString(dateTimePicker1.Value,txt);
	  list.Sort((a, b) => a.dt.CompareTo(b.dt));
	  FillList();
	}

	void buttonDelete_Click(object sender, EventArgs e) {
	  if(listViewJournal.SelectedIndices.Count == 0) return;
	  list.RemoveAt(listViewJournal.SelectedIndices[0]);
	  FillList();
	}

	void listViewJournal_SelectedIndexChanged(object sender, EventArgs e) {
	  if(listViewJournal.SelectedIndices.Count == 0) return;
	  JournalString js = list[listViewJournal.SelectedIndices[0]];
	  // Only an in-range time is copied, because the picker rejects values outside
	  // MinDate..MaxDate. The text is always copied.
	  if(js.dt >= dateTimePicker1.MinDate && js.dt <= dateTimePicker1.MaxDate) dateTimePicker1.Value = js.dt;
	  textBoxText.Text = js.sTxt;
	}

	void buttonOK_Click(object sender, EventArgs e) {
	  patData.listJournal.Clear();
	  patData.listJournal.AddRange(list);
	  // If the write fails, DialogResult.None cancels the close from buttonOK's OK result so the
	  // user can retry. patData.listJournal has already been replaced by then.
	  if(!patData.ChangeFile(sNameFile)) DialogResult = DialogResult.None;
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  listViewJournal = new ListView();
	  columnTime = new ColumnHeader();
	  columnText = new ColumnHeader();
	  labelRange = new Label();
	  label1 = new Label();
	  dateTimePicker1 = new DateTimePicker();
	  label2 = new Label();
	  textBoxText = new TextBox();
	  buttonAdd = new Button();
	  buttonChange = new Button();
	  buttonDelete = new Button();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  SuspendLayout();
	  columnTime.Text = "Время";
	  columnTime.Width = 140;
	  columnText.Text = "Событие";
	  columnText.Width = 300;
	  listViewJournal.Columns.AddRange(new[] { columnTime,columnText });
	  listViewJournal.FullRowSelect = true;
	  listViewJournal.HideSelection = false;
	  listViewJournal.Location = new Point(12,12);
	  listViewJournal.MultiSelect = false;
	  listViewJournal.Name = "listViewJournal";
	  listViewJournal.Size = new Size(460,200);
	  listViewJournal.TabIndex = 0;
	  listViewJournal.View = View.Details;
	  listViewJournal.SelectedIndexChanged += new EventHandler(listViewJournal_SelectedIndexChanged);
	  labelRange.Location = new Point(12,218);
	  labelRange.Name = "labelRange";
	  labelRange.Size = new Size(460,18);
	  labelRange.TabIndex = 1;
	  label1.Location = new Point(12,244);
	  label1.Name = "label1";
	  label1.Size = new Size(60,20);
	  label1.TabIndex = 2;
	  label1.Text = "Время:";
	  dateTimePicker1.CustomFormat = "dd.MM.yyyy HH:mm:ss";
	  dateTimePicker1.Format = DateTimePickerFormat.Custom;
	  dateTimePicker1.Location = new Point(80,240);
	  dateTimePicker1.Name = "dateTimePicker1";
	  dateTimePicker1.ShowUpDown = true;
	  dateTimePicker1.Size = new Size(180,20);
	  dateTimePicker1.TabIndex = 3;
	  label2.Location = new Point(12,274);
	  label2.Name = "label2";
	  label2.Size = new Size(60,20);
	  label2.TabIndex = 4;
	  label2.Text = "Событие:";
	  textBoxText.Location = new Point(80,270);
	  textBoxText.MaxLength = 40;
	  textBoxText.Name = "textBoxText";
	  textBoxText.Size = new Size(392,20);
	  textBoxText.TabIndex = 5;
	  buttonAdd.Location = new Point(80,300);
	  buttonAdd.Name = "buttonAdd";
	  buttonAdd.Size = new Size(120,28);
	  buttonAdd.TabIndex = 6;
	  buttonAdd.Text = "Добавить";
	  buttonAdd.UseVisualStyleBackColor = true;
	  buttonAdd.Click += new EventHandler(buttonAdd_Click);
	  buttonChange.Location = new Point(216,300);
	  buttonChange.Name = "buttonChange";
	  buttonChange.Size = new Size(120,28);
	  buttonChange.TabIndex = 7;
	  buttonChange.Text = "Изменить";
	  buttonChange.UseVisualStyleBackColor = true;
	  buttonChange.Click += new EventHandler(buttonChange_Click);
	  buttonDelete.Location = new Point(352,300);
	  buttonDelete.Name = "buttonDelete";
	  buttonDelete.Size = new Size(120,28);
	  buttonDelete.TabIndex = 8;
	  buttonDelete.Text = "Удалить";
	  buttonDelete.UseVisualStyleBackColor = true;
	  buttonDelete.Click += new EventHandler(buttonDelete_Click);
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(140,344);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(92,32);
	  buttonOK.TabIndex = 9;
	  buttonOK.Text = "OK";
	  buttonOK.UseVisualStyleBackColor = true;
	  buttonOK.Click += new EventHandler(buttonOK_Click);
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(252,344);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(92,32);
	  buttonCancel.TabIndex = 10;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(484,390);
	  Controls.Add(buttonCancel);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonDelete);
	  Controls.Add(buttonChange);
	  Controls.Add(buttonAdd);
	  Controls.Add(textBoxText);
	  Controls.Add(label2);
	  Controls.Add(dateTimePicker1);
	  Controls.Add(label1);
	  Controls.Add(labelRange);
	  Controls.Add(listViewJournal);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormPatientJournal";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterParent;
	  Text = "Дневник пациента";
	  Load += new EventHandler(FormPatientJournal_Load);
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	ListView listViewJournal;
	ColumnHeader columnTime;
	ColumnHeader columnText;
	Label labelRange;
	Label label1;
	DateTimePicker dateTimePicker1;
	Label label2;
	TextBox textBoxText;
	Button buttonAdd;
	Button buttonChange;
	Button buttonDelete;
	Button buttonOK;
	Button buttonCancel;
  }
}
