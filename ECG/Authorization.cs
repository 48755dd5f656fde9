/*
 * Modal dialog asking for an SMTP server, a user name and a masked password; OK and Cancel close
 * it with the matching DialogResult, and the three public text boxes can be read after it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Учётная запись почты: сервер SMTP, пользователь и пароль (окно «Авторизация» из DlgForNoteMail).
  /// </summary>
  public class Authorization:Form {
	public Authorization() => InitializeComponent();

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  labelServer = new Label();
	  labelUser = new Label();
	  labelPassw = new Label();
	  textBoxServer = new TextBox();
	  textBoxUser = new TextBox();
	  textBoxPassw = new TextBox();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  SuspendLayout();
	  labelServer.AutoSize = true;
	  labelServer.Location = new Point(12,15);
	  labelServer.Name = "labelServer";
	  labelServer.Size = new Size(100,13);
	  labelServer.TabIndex = 0;
	  labelServer.Text = "Сервер SMTP:";
	  textBoxServer.Location = new Point(120,12);
	  textBoxServer.Name = "textBoxServer";
	  textBoxServer.Size = new Size(220,20);
	  textBoxServer.TabIndex = 1;
	  labelUser.AutoSize = true;
	  labelUser.Location = new Point(12,47);
	  labelUser.Name = "labelUser";
	  labelUser.Size = new Size(100,13);
	  labelUser.TabIndex = 2;
	  labelUser.Text = "Пользователь:";
	  textBoxUser.Location = new Point(120,44);
	  textBoxUser.Name = "textBoxUser";
	  textBoxUser.Size = new Size(220,20);
	  textBoxUser.TabIndex = 3;
	  labelPassw.AutoSize = true;
	  labelPassw.Location = new Point(12,79);
	  labelPassw.Name = "labelPassw";
	  labelPassw.Size = new Size(100,13);
	  labelPassw.TabIndex = 4;
	  labelPassw.Text = "Пароль:";
	  textBoxPassw.Location = new Point(120,76);
	  textBoxPassw.Name = "textBoxPassw";
	  textBoxPassw.PasswordChar = '*';
	  textBoxPassw.Size = new Size(220,20);
	  textBoxPassw.TabIndex = 5;
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Location = new Point(120,114);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(100,30);
	  buttonOK.TabIndex = 6;
	  buttonOK.Text = "OK";
	  buttonOK.UseVisualStyleBackColor = true;
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(240,114);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(100,30);
	  buttonCancel.TabIndex = 7;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(356,158);
	  Controls.Add(labelServer);
	  Controls.Add(textBoxServer);
	  Controls.Add(labelUser);
	  Controls.Add(textBoxUser);
	  Controls.Add(labelPassw);
	  Controls.Add(textBoxPassw);
	  Controls.Add(buttonOK);
	  Controls.Add(buttonCancel);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "Authorization";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterParent;
	  Text = "Авторизация";
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	Label labelServer;
	Label labelUser;
	Label labelPassw;
	public TextBox textBoxServer;
	public TextBox textBoxUser;
	public TextBox textBoxPassw;
	Button buttonOK;
	Button buttonCancel;
  }
}
