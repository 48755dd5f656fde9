/*
 * Edits the shadow colour of the ECG line, held in panelShadow's background. Load copies the
 * stored colour in and the colour button replaces it. Every change repaints a preview sine drawn
 * with that shadow under the stored line colour. OK stores and saves the colours, then
 * reinitialises the screen drawing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Цвет тени линии ЭКГ (SettingApp.setcolor.LineShadow): по OK сохраняет цвета и обновляет перья экрана.
  /// </summary>
  public class FormSettingShadow:Form {
	public FormSettingShadow() => InitializeComponent();

	void FormSettingShadow_Load(object sender, EventArgs e) {
	  panelShadow.BackColor = SettingApp.setcolor.LineShadow;
	}

	void buttonColor_Click(object sender, EventArgs e) {
	  using(ColorDialog dlg = new ColorDialog()) {
		dlg.Color = panelShadow.BackColor;
		if(dlg.ShowDialog(this) == DialogResult.OK) panelShadow.BackColor = dlg.Color;
	  }
	}

	/// <summary>
	/// The screen pens are cached in DrawLinesOnScreen, which reloads the colours from the file.
	/// </summary>
	void buttonOK_Click(object sender, EventArgs e) {
	  SettingApp.setcolor.LineShadow = panelShadow.BackColor;
	  SettingApp.setcolor.Save();
	  DrawLinesOnScreen.DrawLinesOnScreenInit();
	}

	void panelPreview_Paint(object sender, PaintEventArgs e) {
	  Rectangle r = panelPreview.ClientRectangle;
	  // One point per 4 pixels of width; a panel under 8 pixels wide gives fewer than two points,
	  // and nothing is drawn.
	  PointF[] pts = new PointF[r.Width / 4];
	  for(int i = 0; i < pts.Length; i++) pts[i] = new PointF(i * 4,r.Height / 2f - (float)(Math.Sin(i / 4.0) * r.Height / 4));
	  if(pts.Length < 2) return;
	  using(Pen shadow = new Pen(panelShadow.BackColor,2))
	  using(Pen line = new Pen(SettingApp.setcolor.Line,1)) {
		// The shadow is drawn first and shifted 1 pixel right and down, so the line drawn after it
		// lies on top.
		e.Graphics.DrawLines(shadow,Array.ConvertAll(pts,p => new PointF(p.X + 1,p.Y + 1)));
		e.Graphics.DrawLines(line,pts);
	  }
	}

	void panelShadow_BackColorChanged(object sender, EventArgs e) => panelPreview.Invalidate();

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  label1 = new Label();
	  panelShadow = new Panel();
	  buttonColor = new Button();
	  panelPreview = new Panel();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  SuspendLayout();
	  label1.Location = new Point(12,16);
	  label1.Name = "label1";
	  label1.Size = new Size(120,20);
	  label1.TabIndex = 0;
	  label1.Text = "Цвет тени линии:";
	  panelShadow.BorderStyle = BorderStyle.FixedSingle;
	  panelShadow.Location = new Point(140,12);
	  panelShadow.Name = "panelShadow";
	  panelShadow.Size = new Size(60,26);
	  panelShadow.TabIndex = 1;
	  panelShadow.BackColorChanged += new EventHandler(panelShadow_BackColorChanged);
	  buttonColor.Location = new Point(212,12);
	  buttonColor.Name = "buttonColor";
	  buttonColor.Size = new Size(100,26);
	  buttonColor.TabIndex = 2;
	  buttonColor.Text = "Выбрать...";
	  buttonColor.UseVisualStyleBackColor = true;
	  buttonColor.Click += new EventHandler(buttonColor_Click);
	  panelPreview.BackColor = Color.White;
	  panelPreview.BorderStyle = BorderStyle.FixedSingle;
	  panelPreview.Location = new Point(12,50);
	  panelPreview.Name = "panelPreview";
	  panelPreview.Size = new Size(300,80);
	  panelPreview.TabIndex = 3;
	  panelPreview.Paint += new PaintEventHandler(panelPreview_Paint);
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(60,144);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(92,32);
	  buttonOK.TabIndex = 4;
	  buttonOK.Text = "OK";
	  buttonOK.UseVisualStyleBackColor = true;
	  buttonOK.Click += new EventHandler(buttonOK_Click);
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(172,144);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(92,32);
	  buttonCancel.TabIndex = 5;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(324,190);
	  Controls.Add(buttonCancel);
	  Controls.Add(buttonOK);
	  Controls.Add(panelPreview);
	  Controls.Add(buttonColor);
	  Controls.Add(panelShadow);
	  Controls.Add(label1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormSettingShadow";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterParent;
	  Text = "Тень линии ЭКГ";
	  Load += new EventHandler(FormSettingShadow_Load);
	  ResumeLayout(false);
	}
	IContainer components;
	Label label1;
	Panel panelShadow;
	Button buttonColor;
	Panel panelPreview;
	Button buttonOK;
	Button buttonCancel;
  }
}
