/*
 * Shows twelve lead check boxes bound to the bits of SettingApp.set.BitDispInputChannels. Load
 * copies bit i into box i, and OK writes the boxes back as a new mask and saves it; Cancel stores
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Выбор отведений, отображаемых при приеме ЭКГ: бит n SettingApp.set.BitDispInputChannels -
  /// отведение n (I, II, III, aVR, aVL, aVF, V1-V6). OK сохраняет настройки.
  /// </summary>
  public class FormSetDispInputChann:Form {
	public FormSetDispInputChann() => InitializeComponent();

	void FormSetDispInputChann_Load(object sender, EventArgs e) {
	  for(int i = 0; i < checkBoxes.Length; i++)
		checkBoxes[i].Checked = (SettingApp.set.BitDispInputChannels & (1 << i)) != 0;
	}

	void buttonOK_Click(object sender, EventArgs e) {
	  int bits = 0;
	  for(int i = 0; i < checkBoxes.Length; i++)
		if(checkBoxes[i].Checked) bits |= 1 << i;
	  SettingApp.set.BitDispInputChannels = bits;
	  SettingApp.set.Save();
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  string[] names = { "I", "II", "III", "aVR", "aVL", "aVF", "V1", "V2", "V3", "V4", "V5", "V6" };
	  groupBox1 = new GroupBox();
	  checkBoxes = new CheckBox[names.Length];
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  groupBox1.SuspendLayout();
	  SuspendLayout();
	  for(int i = 0; i < names.Length; i++) {
		checkBoxes[i] = new CheckBox();
		checkBoxes[i].AutoSize = true;
		checkBoxes[i].Location = new Point(20 + (i / 6) * 110,24 + (i % 6) * 26);
		checkBoxes[i].Name = "checkBox" + names[i];
		checkBoxes[i].TabIndex = i;
		checkBoxes[i].Text = names[i];
		groupBox1.Controls.Add(checkBoxes[i]);
	  }
	  groupBox1.Location = new Point(12,12);
	  groupBox1.Name = "groupBox1";
	  groupBox1.Size = new Size(236,190);
	  groupBox1.TabIndex = 0;
	  groupBox1.TabStop = false;
	  groupBox1.Text = "Отображаемые отведения";
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(22,214);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(92,32);
	  buttonOK.TabIndex = 1;
	  buttonOK.Text = "OK";
	  buttonOK.Click += new EventHandler(buttonOK_Click);
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(140,214);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(92,32);
	  buttonCancel.TabIndex = 2;
	  buttonCancel.Text = "Отмена";
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(260,258);
	  Controls.Add(groupBox1);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonCancel);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormSetDispInputChann";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Отображение каналов";
	  Load += new EventHandler(FormSetDispInputChann_Load);
	  groupBox1.ResumeLayout(false);
	  groupBox1.PerformLayout();
	  ResumeLayout(false);
	}
	IContainer components;
	GroupBox groupBox1;
	CheckBox[] checkBoxes;
	Button buttonOK;
	Button buttonCancel;
  }
}
