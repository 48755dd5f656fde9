/*
 * Shows a fixed, always-on-top message with no close box and no logic of its own, so whoever shows
 * it must also close it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Немодальное сообщение на время установки фильтра тренда в начале приема ЭКГ; окно приема
  /// закрывает его, когда приходят первые отфильтрованные отсчеты.
  /// </summary>
  public class FormWaitTrend:Form {
	public FormWaitTrend() => InitializeComponent();

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  label1 = new Label();
	  SuspendLayout();
	  label1.Dock = DockStyle.Fill;
	  label1.Font = new Font("Arial",12f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  label1.ForeColor = SystemColors.WindowText;
	  label1.Name = "label1";
	  label1.TabIndex = 0;
	  label1.Text = "Подождите, идет установка фильтра тренда...";
	  label1.TextAlign = ContentAlignment.MiddleCenter;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  BackColor = SystemColors.Control;
	  ClientSize = new Size(420,90);
	  ControlBox = false;
	  Controls.Add(label1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormWaitTrend";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Прием ЭКГ";
	  TopMost = true;
	  ResumeLayout(false);
	}
	IContainer components;
	Label label1;
  }
}
