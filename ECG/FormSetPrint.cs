/*
 * Keeps the print settings only in its own controls: the caller sets nLinewidth, nGridwidth and
 * colorGrid before showing the dialog and reads them back after OK, because nothing here saves
 * them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Настройки печати: толщина линии ЭКГ (1-3), толщина сетки и её цвет; вызывающий сохраняет их по OK.
  /// </summary>
  public class FormSetPrint:Form {
	public FormSetPrint() => InitializeComponent();

	public int nLinewidth {
	  get => radioButton3.Checked ? 3 : radioButton2.Checked ? 2 : 1;
	  set {
		// Every value selects exactly one button: 0 or less checks the thin one and 7 the thick
		// one, so the getter returns 1 to 3.
		radioButton1.Checked = value <= 1;
		radioButton2.Checked = value == 2;
		radioButton3.Checked = value >= 3;
	  }
	}

	public int nGridwidth {
	  get => (int)numericUpDownGrid.Value;
	  // Clamped to the control's 1 to 5 range because NumericUpDown rejects values outside Minimum
	  // and Maximum; 9 becomes 5.
	  set => numericUpDownGrid.Value = Math.Max(numericUpDownGrid.Minimum,Math.Min(numericUpDownGrid.Maximum,value));
	}

	/// <summary>
	/// Always opaque: the printed grid pen takes the colour as it is.
	/// </summary>
	public Color colorGrid {
	  get => panelColor.BackColor;
	  set => panelColor.BackColor = Color.FromArgb(255,value);
	}

	void buttonColor_Click(object sender, EventArgs e) {
	  using(ColorDialog dlg = new ColorDialog()) {
		dlg.Color = colorGrid;
		// Cancelling the colour dialog keeps the previous colour.
		if(dlg.ShowDialog(this) == DialogResult.OK) colorGrid = dlg.Color;
	  }
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  groupBoxLine = new GroupBox();
	  radioButton1 = new RadioButton();
	  radioButton2 = new RadioButton();
	  radioButton3 = new RadioButton();
	  label1 = new Label();
	  numericUpDownGrid = new NumericUpDown();
	  label2 = new Label();
	  panelColor = new Panel();
	  buttonColor = new Button();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  groupBoxLine.SuspendLayout();
	  ((ISupportInitialize)numericUpDownGrid).BeginInit();
	  SuspendLayout();
	  groupBoxLine.Controls.Add(radioButton3);
	  groupBoxLine.Controls.Add(radioButton2);
	  groupBoxLine.Controls.Add(radioButton1);
	  groupBoxLine.Location = new Point(12,12);
	  groupBoxLine.Name = "groupBoxLine";
	  groupBoxLine.Size = new Size(300,100);
	  groupBoxLine.TabIndex = 0;
	  groupBoxLine.TabStop = false;
	  groupBoxLine.Text = "Толщина линии ЭКГ";
	  radioButton1.Location = new Point(12,20);
	  radioButton1.Name = "radioButton1";
	  radioButton1.Size = new Size(270,24);
	  radioButton1.TabIndex = 0;
	  radioButton1.Text = "Тонкая (1 линия)";
	  radioButton2.Location = new Point(12,44);
	  radioButton2.Name = "radioButton2";
	  radioButton2.Size = new Size(270,24);
	  radioButton2.TabIndex = 1;
	  radioButton2.Text = "Средняя (2 линии)";
	  radioButton3.Location = new Point(12,68);
	  radioButton3.Name = "radioButton3";
	  radioButton3.Size = new Size(270,24);
	  radioButton3.TabIndex = 2;
	  radioButton3.Text = "Толстая (3 линии)";
	  label1.Location = new Point(12,126);
	  label1.Name = "label1";
	  label1.Size = new Size(190,20);
	  label1.TabIndex = 1;
	  label1.Text = "Толщина сетки (1/100 дюйма):";
	  numericUpDownGrid.Location = new Point(212,124);
	  numericUpDownGrid.Minimum = 1;
	  numericUpDownGrid.Maximum = 5;
	  numericUpDownGrid.Name = "numericUpDownGrid";
	  numericUpDownGrid.Size = new Size(100,20);
	  numericUpDownGrid.TabIndex = 2;
	  numericUpDownGrid.Value = 1;
	  label2.Location = new Point(12,160);
	  label2.Name = "label2";
	  label2.Size = new Size(100,20);
	  label2.TabIndex = 3;
	  label2.Text = "Цвет сетки:";
	  panelColor.BorderStyle = BorderStyle.FixedSingle;
	  panelColor.Location = new Point(120,156);
	  panelColor.Name = "panelColor";
	  panelColor.Size = new Size(60,26);
	  panelColor.TabIndex = 4;
	  buttonColor.Location = new Point(212,156);
	  buttonColor.Name = "buttonColor";
	  buttonColor.Size = new Size(100,26);
	  buttonColor.TabIndex = 5;
	  buttonColor.Text = "Выбрать...";
	  buttonColor.UseVisualStyleBackColor = true;
	  buttonColor.Click += new EventHandler(buttonColor_Click);
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(60,200);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(92,32);
	  buttonOK.TabIndex = 6;
	  buttonOK.Text = "OK";
	  buttonOK.UseVisualStyleBackColor = true;
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(172,200);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(92,32);
	  buttonCancel.TabIndex = 7;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(324,246);
	  Controls.Add(buttonCancel);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonColor);
	  Controls.Add(panelColor);
	  Controls.Add(label2);
	  Controls.Add(numericUpDownGrid);
	  Controls.Add(label1);
	  Controls.Add(groupBoxLine);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormSetPrint";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterParent;
	  Text = "Настройки печати";
	  groupBoxLine.ResumeLayout(false);
	  ((ISupportInitialize)numericUpDownGrid).EndInit();
	  ResumeLayout(false);
	}
	IContainer components;
	GroupBox groupBoxLine;
	RadioButton radioButton1;
	RadioButton radioButton2;
	RadioButton radioButton3;
	Label label1;
	NumericUpDown numericUpDownGrid;
	Label label2;
	Panel panelColor;
	Button buttonColor;
	Button buttonOK;
	Button buttonCancel;
  }
}
