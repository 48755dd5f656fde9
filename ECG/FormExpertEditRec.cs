/*
 * Loads the expert base from the binary file in the work directory, lists its records in a grid,
 * and lets the user edit the text, code and doctor of a record or delete it. Every change rewrites
 * the whole file and rebuilds the grid. Selecting a row lists the findings in the passed list
 * whose text equals that record's text, each with its sample position and percentage. Picking one
 * stores the position and closes the form, and closing raises SendPosJumpToECG with that position,
 * or with -1 if none was picked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DiagnostMessage;

namespace ECG {
  /// <summary>
  /// Editor of the expert base (WorkDirectory + "ExpertDat.ecs"): text, code and doctor of each
  /// record, deletion; lists where the selected record was found in the current record and asks
  /// the viewer to jump there.
  /// </summary>
  public class FormExpertEditRec:Form {
	public class SendPosJumpFormEventArgs:EventArgs {
	  /// <summary>Sample position in the record; -1 = no jump.</summary>
	  public int offsetFileECG { get; private set; }
	  /// <summary>1 = stop exactly on that beat, otherwise show the fragment around it.</summary>
	  public int intervalFragment { get; private set; }
	  public SendPosJumpFormEventArgs(int offset, int interval) {
		offsetFileECG = offset;
		intervalFragment = interval;
	  }
	}
	/// <summary>
	/// Raised from FormClosed on every close, including the close button and the Cancel key, so
	/// handlers must treat an offset of -1 as no jump.
	/// </summary>
	public event EventHandler<SendPosJumpFormEventArgs> SendPosJumpToECG;

	/// <summary>
	/// This default instance stays in use when the file is missing or cannot be read, so the grid
	/// still fills.
	/// </summary>
	basaExpert basaexp = new basaExpert();
	/// <summary>
	/// Holds the caller's list by reference, not a copy.
	/// </summary>
	List<sfw> listFind;
	/// <summary>
	/// Runs parallel to the listBoxFind items: item k jumps to listPosFind[k]. SelectionChanged
	/// clears and fills both together.
	/// </summary>
	List<int> listPosFind = new List<int>();
	/// <summary>
	/// Stays -1 unless Jump runs before the close.
	/// </summary>
	int offsetJump = -1;
	int intervalJump = 0;

	/// <summary>
	/// listFindExpert: findings of the expert report over the current record (dat[0] = position).
	/// </summary>
	public FormExpertEditRec(List<sfw> listFindExpert) {
	  InitializeComponent();
	  listFind = listFindExpert;
	  // A missing file is not an error. A failed read is logged and shown, and the default base is
	  // used.
	  if(File.Exists(SettingApp.WorkDirectory + "ExpertDat.ecs")) {
		try {
		  using(Stream str = File.OpenRead(SettingApp.WorkDirectory + "ExpertDat.ecs"))
			basaexp = (basaExpert)new BinaryFormatter().Deserialize(str);
		}
		catch(Exception exc) {
		  DiagnosticLog.WriteEntry(exc.Message + "\n\r" + exc.StackTrace, System.Diagnostics.EventLogEntryType.Error);
		  MessageBox.Show("Ошибка чтения базы эксперта: " + exc.Message);
		}
	  }
	  FillTableBase();
	}

	void FillTableBase() {
	  dataGridViewBase.Rows.Clear();
	  for(int i = 0;i < basaexp.AllRecords;i++) {
		sfw sf = basaexp.GetObjectExpertBase(i);
		// Counts exact text matches, e.g. three findings whose sTxt equals the record's text show
		// "3" in the last column.
		int nFind = listFind.FindAll(f => f.sTxt == sf.sTxt).Count;
		// The shown number is 1-based, but the other handlers use the 0-based grid row Index
		// directly as the base index.
		dataGridViewBase.Rows.Add((i + 1).ToString(), sf.sTxt, sf.sKod, sf.sDoctor, nFind.ToString());
	  }
	}

	void dataGridViewBase_SelectionChanged(object sender, EventArgs e) {
	  listBoxFind.Items.Clear();
	  // Both are cleared before the empty-selection return, so no stale positions remain.
	  listPosFind.Clear();
	  if(dataGridViewBase.SelectedRows.Count == 0) return;
	  sfw sf = basaexp.GetObjectExpertBase(dataGridViewBase.SelectedRows[0].Index);
	  textBoxTxt.Text = sf.sTxt;
	  textBoxKod.Text = sf.sKod;
	  textBoxDoctor.Text = sf.sDoctor;
	  foreach(sfw f in listFind) {
		if(f.sTxt != sf.sTxt) continue;
		listPosFind.Add((int)f.dat[0]);
		// Position is dat[0] truncated to int. Percent is dat[1] with at most two decimals, e.g.
		// 87.456 shows as 87.46.
		listBoxFind.Items.Add("Точка " + (int)f.dat[0] + "  (" + f.dat[1].ToString("#.##") + "%)");
	  }
	}

	/// <summary>
	/// On a write failure the error is logged and shown, but the grid is still refilled from
	/// memory. It then shows edits that are not on disk.
	/// </summary>
	void SaveBase() {
	  try {
		using(Stream str = File.Create(SettingApp.WorkDirectory + "ExpertDat.ecs"))
		  new BinaryFormatter().Serialize(str, basaexp);
	  }
	  catch(Exception exc) {
		DiagnosticLog.WriteEntry(exc.Message + "\n\r" + exc.StackTrace, System.Diagnostics.EventLogEntryType.Error);
		MessageBox.Show(exc.Message);
	  }
	  FillTableBase();
	}

	void buttonSave_Click(object sender, EventArgs e) {
	  if(dataGridViewBase.SelectedRows.Count == 0) return;
	  // Only the doctor is required; text and code may be left empty.
	  if(textBoxDoctor.Text == "") {
		MessageBox.Show("Необходимо указать фамилию врача!", "Отмена", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		return;
	  }
	  int i = dataGridViewBase.SelectedRows[0].Index;
	  sfw sf = basaexp.GetObjectExpertBase(i);
	  sf.sTxt = textBoxTxt.Text;
	  sf.sKod = textBoxKod.Text;
	  sf.sDoctor = textBoxDoctor.Text;
	  // The edited record is stored back at the same index before the whole base is written.
	  basaexp.MassiveData[i] = sf;
	  SaveBase();
	}

	void buttonDelete_Click(object sender, EventArgs e) {
	  if(dataGridViewBase.SelectedRows.Count == 0) return;
	  if(MessageBox.Show("Удалить запись из базы эксперта?", "Expert", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
	  basaexp.deleteCurrentRecord(dataGridViewBase.SelectedRows[0].Index);
	  SaveBase();
	}

	/// <summary>
	/// Does nothing if no finding is selected, and the form stays open. Otherwise Close fires
	/// FormClosed, which sends the stored values.
	/// </summary>
	void Jump(int interval) {
	  if(listBoxFind.SelectedIndex < 0) return;
	  offsetJump = listPosFind[listBoxFind.SelectedIndex];
	  intervalJump = interval;
	  Close();
	}
	/// <summary>
	/// Interval 1 stops on the exact beat; 0 shows the fragment around it.
	/// </summary>
	void buttonJumpRR_Click(object sender, EventArgs e) => Jump(1);
	void buttonJumpFragment_Click(object sender, EventArgs e) => Jump(0);
	void listBoxFind_DoubleClick(object sender, EventArgs e) => Jump(0);

	void FormExpertEditRec_FormClosed(object sender, FormClosedEventArgs e) =>
	  SendPosJumpToECG?.Invoke(this, new SendPosJumpFormEventArgs(offsetJump, intervalJump));

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	/// <summary>
	/// The grid is read-only with single full-row selection, so SelectedRows[0] is the only
	/// selected record.
	/// </summary>
	void InitializeComponent() {
	  dataGridViewBase = new DataGridView();
	  ColumnNum = new DataGridViewTextBoxColumn();
	  ColumnTxt = new DataGridViewTextBoxColumn();
	  ColumnKod = new DataGridViewTextBoxColumn();
	  ColumnDoctor = new DataGridViewTextBoxColumn();
	  ColumnFind = new DataGridViewTextBoxColumn();
	  label1 = new Label();
	  textBoxTxt = new TextBox();
	  label2 = new Label();
	  textBoxKod = new TextBox();
	  label3 = new Label();
	  textBoxDoctor = new TextBox();
	  buttonSave = new Button();
	  buttonDelete = new Button();
	  label4 = new Label();
	  listBoxFind = new ListBox();
	  buttonJumpRR = new Button();
	  buttonJumpFragment = new Button();
	  buttonClose = new Button();
	  ((ISupportInitialize)(dataGridViewBase)).BeginInit();
	  SuspendLayout();
	  dataGridViewBase.AllowUserToAddRows = false;
	  dataGridViewBase.AllowUserToDeleteRows = false;
	  dataGridViewBase.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
	  dataGridViewBase.Columns.AddRange(new DataGridViewColumn[] { ColumnNum, ColumnTxt, ColumnKod, ColumnDoctor, ColumnFind });
	  dataGridViewBase.Location = new Point(12,12);
	  dataGridViewBase.MultiSelect = false;
	  dataGridViewBase.Name = "dataGridViewBase";
	  dataGridViewBase.ReadOnly = true;
	  dataGridViewBase.RowHeadersVisible = false;
	  dataGridViewBase.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
	  dataGridViewBase.Size = new Size(600,220);
	  dataGridViewBase.TabIndex = 0;
	  dataGridViewBase.SelectionChanged += new EventHandler(dataGridViewBase_SelectionChanged);
	  ColumnNum.HeaderText = "№";
	  ColumnNum.Name = "ColumnNum";
	  ColumnNum.Width = 40;
	  ColumnTxt.HeaderText = "Заключение";
	  ColumnTxt.Name = "ColumnTxt";
	  ColumnTxt.Width = 260;
	  ColumnKod.HeaderText = "Код";
	  ColumnKod.Name = "ColumnKod";
	  ColumnKod.Width = 70;
	  ColumnDoctor.HeaderText = "Врач";
	  ColumnDoctor.Name = "ColumnDoctor";
	  ColumnDoctor.Width = 140;
	  ColumnFind.HeaderText = "В записи";
	  ColumnFind.Name = "ColumnFind";
	  ColumnFind.Width = 70;
	  label1.AutoSize = true;
	  label1.Location = new Point(12,242);
	  label1.Name = "label1";
	  label1.Size = new Size(75,13);
	  label1.TabIndex = 1;
	  label1.Text = "Заключение:";
	  textBoxTxt.Location = new Point(12,260);
	  textBoxTxt.Multiline = true;
	  textBoxTxt.Name = "textBoxTxt";
	  textBoxTxt.Size = new Size(360,70);
	  textBoxTxt.TabIndex = 2;
	  label2.AutoSize = true;
	  label2.Location = new Point(384,242);
	  label2.Name = "label2";
	  label2.Size = new Size(29,13);
	  label2.TabIndex = 3;
	  label2.Text = "Код:";
	  textBoxKod.Location = new Point(384,260);
	  textBoxKod.Name = "textBoxKod";
	  textBoxKod.Size = new Size(228,20);
	  textBoxKod.TabIndex = 4;
	  label3.AutoSize = true;
	  label3.Location = new Point(384,288);
	  label3.Name = "label3";
	  label3.Size = new Size(33,13);
	  label3.TabIndex = 5;
	  label3.Text = "Врач:";
	  textBoxDoctor.Location = new Point(384,306);
	  textBoxDoctor.Name = "textBoxDoctor";
	  textBoxDoctor.Size = new Size(228,20);
	  textBoxDoctor.TabIndex = 6;
	  buttonSave.Location = new Point(12,340);
	  buttonSave.Name = "buttonSave";
	  buttonSave.Size = new Size(170,30);
	  buttonSave.TabIndex = 7;
	  buttonSave.Text = "Сохранить запись";
	  buttonSave.UseVisualStyleBackColor = true;
	  buttonSave.Click += new EventHandler(buttonSave_Click);
	  buttonDelete.Location = new Point(202,340);
	  buttonDelete.Name = "buttonDelete";
	  buttonDelete.Size = new Size(170,30);
	  buttonDelete.TabIndex = 8;
	  buttonDelete.Text = "Удалить запись";
	  buttonDelete.UseVisualStyleBackColor = true;
	  buttonDelete.Click += new EventHandler(buttonDelete_Click);
	  label4.AutoSize = true;
	  label4.Location = new Point(12,382);
	  label4.Name = "label4";
	  label4.Size = new Size(200,13);
	  label4.TabIndex = 9;
	  label4.Text = "Найдено в текущей записи:";
	  listBoxFind.Location = new Point(12,400);
	  listBoxFind.Name = "listBoxFind";
	  listBoxFind.Size = new Size(360,95);
	  listBoxFind.TabIndex = 10;
	  listBoxFind.DoubleClick += new EventHandler(listBoxFind_DoubleClick);
	  buttonJumpRR.Location = new Point(384,400);
	  buttonJumpRR.Name = "buttonJumpRR";
	  buttonJumpRR.Size = new Size(228,30);
	  buttonJumpRR.TabIndex = 11;
	  buttonJumpRR.Text = "Перейти к комплексу";
	  buttonJumpRR.UseVisualStyleBackColor = true;
	  buttonJumpRR.Click += new EventHandler(buttonJumpRR_Click);
	  buttonJumpFragment.Location = new Point(384,436);
	  buttonJumpFragment.Name = "buttonJumpFragment";
	  buttonJumpFragment.Size = new Size(228,30);
	  buttonJumpFragment.TabIndex = 12;
	  buttonJumpFragment.Text = "Показать фрагмент";
	  buttonJumpFragment.UseVisualStyleBackColor = true;
	  buttonJumpFragment.Click += new EventHandler(buttonJumpFragment_Click);
	  buttonClose.DialogResult = DialogResult.Cancel;
	  buttonClose.Location = new Point(384,472);
	  buttonClose.Name = "buttonClose";
	  buttonClose.Size = new Size(228,30);
	  buttonClose.TabIndex = 13;
	  buttonClose.Text = "Закрыть";
	  buttonClose.UseVisualStyleBackColor = true;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  BackColor = SystemColors.Control;
	  CancelButton = buttonClose;
	  ClientSize = new Size(624,514);
	  Controls.Add(buttonClose);
	  Controls.Add(buttonJumpFragment);
	  Controls.Add(buttonJumpRR);
	  Controls.Add(listBoxFind);
	  Controls.Add(label4);
	  Controls.Add(buttonDelete);
	  Controls.Add(buttonSave);
	  Controls.Add(textBoxDoctor);
	  Controls.Add(label3);
	  Controls.Add(textBoxKod);
	  Controls.Add(label2);
	  Controls.Add(textBoxTxt);
	  Controls.Add(label1);
	  Controls.Add(dataGridViewBase);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormExpertEditRec";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "База экспертной системы";
	  FormClosed += new FormClosedEventHandler(FormExpertEditRec_FormClosed);
	  ((ISupportInitialize)(dataGridViewBase)).EndInit();
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	DataGridView dataGridViewBase;
	DataGridViewTextBoxColumn ColumnNum;
	DataGridViewTextBoxColumn ColumnTxt;
	DataGridViewTextBoxColumn ColumnKod;
	DataGridViewTextBoxColumn ColumnDoctor;
	DataGridViewTextBoxColumn ColumnFind;
	Label label1;
	TextBox textBoxTxt;
	Label label2;
	TextBox textBoxKod;
	Label label3;
	TextBox textBoxDoctor;
	Button buttonSave;
	Button buttonDelete;
	Label label4;
	ListBox listBoxFind;
	Button buttonJumpRR;
	Button buttonJumpFragment;
	Button buttonClose;
  }
}
