/*
 * A topmost progress window whose title, label text and label colour are set through write-only
 * properties, while the caller moves progressBar1 itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Немодальное окно хода долгой работы: заголовок, надпись и полоса прогресса, которую двигает вызывающий.
  /// </summary>
  public class Progress:Form {
	public ProgressBar progressBar1;

	public Progress() => InitializeComponent();

	public string TextLabel {
	  // Update() repaints the label at once, so new text shows even while the caller's long work
	  // blocks the message loop.
	  set { label1.Text = value; label1.Update(); }
	}

	public string SetTitle {
	  set => Text = value;
	}

	public Color colorText {
	  set => label1.ForeColor = value;
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  label1 = new Label();
	  progressBar1 = new ProgressBar();
	  SuspendLayout();
	  label1.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  label1.Location = new Point(12,12);
	  label1.Name = "label1";
	  label1.Size = new Size(380,22);
	  label1.TabIndex = 0;
	  label1.Text = "Подождите...";
	  progressBar1.Location = new Point(12,42);
	  progressBar1.Name = "progressBar1";
	  progressBar1.Size = new Size(380,23);
	  progressBar1.TabIndex = 1;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  ClientSize = new Size(404,80);
	  ControlBox = false;
	  Controls.Add(progressBar1);
	  Controls.Add(label1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "Progress";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Выполнение";
	  TopMost = true;
	  ResumeLayout(false);
	}

	IContainer components = null;
	Label label1;
  }
}
