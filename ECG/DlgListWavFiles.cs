/*
 * Lets the user pick one file, either from the sorted WavTemp list in the working directory or
 * through a file dialog, and returns its full path in sNameFile. OK and a double-click both store
 * the selected item; OK with nothing selected keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Тестовый режим порта: выбор файла принятого потока (архив WorkDirectory\WavTemp или любой
  /// другой файл), который будет передан в порт вместо приемника. OK - полное имя в sNameFile.
  /// </summary>
  public class DlgListWavFiles:Form {
	/// <summary>Тип устройства приема (2 - кардиограф), показывается в заголовке.</summary>
	public int nTypeDevice;
	string sFile;

	public DlgListWavFiles() => InitializeComponent();

	/// <summary>Полное имя выбранного файла.</summary>
	public string sNameFile => sFile;

	void DlgListWavFiles_Load(object sender, EventArgs e) {
	  Text = "Тестовый режим: файл для передачи в порт (устройство " + nTypeDevice + ")";
	  // Plain concatenation, so the WavTemp folder is found only when WorkDirectory ends with a
	  // path separator.
	  string dir = SettingApp.WorkDirectory + "WavTemp";
	  if(Directory.Exists(dir)) {
		string[] files = Directory.GetFiles(dir);
		Array.Sort(files);
		foreach(string f in files)
		  listBoxFiles.Items.Add(f);
	  }
	  // Preselects the last file in sorted order; an empty list leaves nothing selected.
	  if(listBoxFiles.Items.Count > 0) listBoxFiles.SelectedIndex = listBoxFiles.Items.Count - 1;
	}

	void buttonBrowse_Click(object sender, EventArgs e) {
	  using(OpenFileDialog dlg = new OpenFileDialog()) {
		dlg.Title = "Файл для передачи в порт";
		dlg.Filter = "Все файлы|*.*";
		if(dlg.ShowDialog(this) != DialogResult.OK) return;
		// Add returns the new item's index, so the browsed file is appended and selected at once.
		listBoxFiles.SelectedIndex = listBoxFiles.Items.Add(dlg.FileName);
	  }
	}

	void buttonOK_Click(object sender, EventArgs e) {
	  if(listBoxFiles.SelectedItem == null) {
		MessageBox.Show(this,"Файл не выбран.","Тестовый режим",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		// None overrides the button's OK result and keeps the dialog open.
		DialogResult = DialogResult.None;
		return;
	  }
	  sFile = (string)listBoxFiles.SelectedItem;
	}

	void listBoxFiles_DoubleClick(object sender, EventArgs e) {
	  if(listBoxFiles.SelectedItem == null) return;
	  sFile = (string)listBoxFiles.SelectedItem;
	  // A double-click bypasses buttonOK_Click, so the path is stored here before the dialog
	  // closes.
	  DialogResult = DialogResult.OK;
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  listBoxFiles = new ListBox();
	  buttonBrowse = new Button();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  SuspendLayout();
	  listBoxFiles.HorizontalScrollbar = true;
	  listBoxFiles.Location = new Point(12,12);
	  listBoxFiles.Name = "listBoxFiles";
	  listBoxFiles.Size = new Size(496,212);
	  listBoxFiles.TabIndex = 0;
	  listBoxFiles.DoubleClick += new EventHandler(listBoxFiles_DoubleClick);
	  buttonBrowse.Location = new Point(12,236);
	  buttonBrowse.Name = "buttonBrowse";
	  buttonBrowse.Size = new Size(110,32);
	  buttonBrowse.TabIndex = 1;
	  buttonBrowse.Text = "Обзор...";
	  buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(300,236);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(99,32);
	  buttonOK.TabIndex = 2;
	  buttonOK.Text = "OK";
	  buttonOK.Click += new EventHandler(buttonOK_Click);
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(409,236);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(99,32);
	  buttonCancel.TabIndex = 3;
	  buttonCancel.Text = "Отмена";
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(520,280);
	  Controls.Add(listBoxFiles);
	  Controls.Add(buttonBrowse);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonCancel);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "DlgListWavFiles";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Тестовый режим";
	  Load += new EventHandler(DlgListWavFiles_Load);
	  ResumeLayout(false);
	}
	IContainer components;
	ListBox listBoxFiles;
	Button buttonBrowse;
	Button buttonOK;
	Button buttonCancel;
  }
}
