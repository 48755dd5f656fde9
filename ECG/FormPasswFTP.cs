/*
 * Shows a masked password prompt: Load puts sPassw into the text box, and FormClosed copies the
 * box text back, so callers set sPassw before showing the form and read it after.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  public class FormPasswFTP:Form {
	public string sPassw = "ppppppppp";

	public FormPasswFTP() => InitializeComponent();

	void FormPasswFTP_Load(object sender, EventArgs e) => textBoxPassw.Text = sPassw;

	/// <summary>
	/// This runs on both OK and Cancel, so sPassw keeps whatever was typed even after a Cancel.
	/// </summary>
	void FormPasswFTP_FormClosed(object sender, FormClosedEventArgs e) => sPassw = textBoxPassw.Text;

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  var resources = new ComponentResourceManager(typeof(FormPasswFTP));
	  label1 = new Label();
	  textBoxPassw = new TextBox();
	  buttonCancel = new Button();
	  buttonOK = new Button();
	  SuspendLayout();
	  label1.AutoSize = true;
	  label1.BackColor = SystemColors.Control;
	  label1.Font = new Font("Arial",12f,FontStyle.Underline,GraphicsUnit.Point,(byte)(204));
	  label1.ForeColor = SystemColors.WindowText;
	  label1.Location = new Point(12,23);
	  label1.Name = "label1";
	  label1.Size = new Size(147,18);
	  label1.TabIndex = 0;
	  label1.Text = "Пароль(Password):";
	  textBoxPassw.Font = new Font("Times New Roman",12f,FontStyle.Bold);
	  textBoxPassw.Location = new Point(165,20);
	  textBoxPassw.Name = "textBoxPassw";
	  textBoxPassw.PasswordChar = '*';
	  textBoxPassw.Size = new Size(209,26);
	  textBoxPassw.TabIndex = 3;
	  textBoxPassw.Text = "password";
	  buttonCancel.BackColor = SystemColors.Control;
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Regular,GraphicsUnit.Point,(byte)(204));
	  buttonCancel.Location = new Point(257,92);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(92,40);
	  buttonCancel.TabIndex = 4;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  buttonOK.BackColor = SystemColors.Control;
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(71,92);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(99,40);
	  buttonOK.TabIndex = 5;
	  buttonOK.Text = "OK";
	  buttonOK.UseVisualStyleBackColor = true;
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  BackColor = SystemColors.Control;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(421,144);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonCancel);
	  Controls.Add(textBoxPassw);
	  Controls.Add(label1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  Icon = (Icon)resources.GetObject("$this.Icon");
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormPasswFTP";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Password FTP";
	  TopMost = true;
	  Load += new EventHandler(FormPasswFTP_Load);
	  FormClosed += new FormClosedEventHandler(FormPasswFTP_FormClosed);
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	Label label1;
	public TextBox textBoxPassw;
	Button buttonCancel;
	Button buttonOK;
  }
}
