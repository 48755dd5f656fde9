/*
 * Downloads one file from an FTP directory to a local path in a modal window. On Shown it checks
 * the ftp scheme and starts an asynchronous download, and progress events move the bar and the
 * byte count. A successful finish sets DialogResult to OK, which closes the dialog; an error stays
 * on screen until Cancel. Cancel, or any close without OK, cancels the transfer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace WebDataBase {
  /// <summary>
  /// Загрузка файла библиотеки с FTP-сервера (модальное окно). DialogResult.OK только когда файл
  /// принят в локальный файл; Отмена останавливает прием.
  /// </summary>
  public class FormUpdateExpert:Form {
	string sNameServer;
	string sFtpDir;
	string sUser;
	string sPassword;
	string sLocalFile;
	string sRemoteFile;

	public FormUpdateExpert(string nameserv, string dirftp, string user, string pasww, string localFile, string remoteFile) {
	  InitializeComponent();
	  sNameServer = nameserv;
	  sFtpDir = dirftp;
	  sUser = user;
	  sPassword = pasww;
	  sLocalFile = localFile;
	  sRemoteFile = remoteFile;
	}

	void FormUpdateExpert_Shown(object sender, EventArgs e) {
	  try {
		Uri uriBase = new Uri(sNameServer);
		if(uriBase.Scheme != Uri.UriSchemeFtp) {
		  DispTextError("Это должен быть FTP-сервер!");
		  return;
		}
		labelFile.Text = sRemoteFile;
		webClient1.Credentials = new NetworkCredential(sUser,sPassword);
		webClient1.DownloadFileAsync(new Uri(uriBase,sFtpDir + "/" + sRemoteFile),sLocalFile);
		StatusLabel1.ForeColor = Color.Black;
		StatusLabel1.Text = "Идет прием файла с сервера...";
	  } catch(Exception ex) {
		DispTextError(ex.Message);
	  }
	}

	void webClient1_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
	  // The value is clamped because ToolStripProgressBar.Value throws outside Minimum..Maximum,
	  // which keep their defaults of 0 and 100 here.
	  toolStripProgressBar1.Value = Math.Max(0,Math.Min(100,e.ProgressPercentage));
	  labelReciveBytes.Text = e.BytesReceived.ToString();
	}

	void webClient1_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
	  // A cancel only comes from FormClosing, so the form is already closing and nothing is shown.
	  if(e.Cancelled) return;
	  if(e.Error != null) {
		DispTextError(e.Error.Message);
		return;
	  }
	  toolStripProgressBar1.Value = 100;
	  // Setting DialogResult on a modal form closes it; FormClosing then sees OK and does not
	  // cancel.
	  DialogResult = DialogResult.OK;
	}

	void DispTextError(string sMessage) {
	  StatusLabel1.ForeColor = Color.Red;
	  StatusLabel1.Text = "Ошибка работы с FTP!";
	  textBoxError.Visible = true;
	  textBoxError.Text = sMessage;
	}

	void FormUpdateExpert_FormClosing(object sender, FormClosingEventArgs e) {
	  if(DialogResult != DialogResult.OK) webClient1.CancelAsync();
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  if(disposing) webClient1.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  components = new Container();
	  label1 = new Label();
	  labelFile = new Label();
	  label2 = new Label();
	  labelReciveBytes = new Label();
	  textBoxError = new TextBox();
	  buttonCancel = new Button();
	  statusStrip1 = new StatusStrip();
	  StatusLabel1 = new ToolStripStatusLabel();
	  toolStripProgressBar1 = new ToolStripProgressBar();
	  webClient1 = new WebClient();
	  statusStrip1.SuspendLayout();
	  SuspendLayout();
	  label1.AutoSize = true;
	  label1.Font = new Font("Arial",9.75f,FontStyle.Bold | FontStyle.Underline,GraphicsUnit.Point,(byte)(204));
	  label1.ForeColor = Color.Navy;
	  label1.Location = new Point(12,12);
	  label1.Name = "label1";
	  label1.Text = "Библиотека терминов с сервера:";
	  labelFile.AutoSize = true;
	  labelFile.Font = new Font("Times New Roman",12f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  labelFile.Location = new Point(12,36);
	  labelFile.Name = "labelFile";
	  labelFile.Text = "-";
	  label2.AutoSize = true;
	  label2.Font = new Font("Arial",9.75f,FontStyle.Bold | FontStyle.Underline,GraphicsUnit.Point,(byte)(204));
	  label2.ForeColor = Color.Navy;
	  label2.Location = new Point(12,68);
	  label2.Name = "label2";
	  label2.Text = "Получено байт:";
	  labelReciveBytes.AutoSize = true;
	  labelReciveBytes.Font = new Font("Times New Roman",12f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  labelReciveBytes.Location = new Point(140,66);
	  labelReciveBytes.Name = "labelReciveBytes";
	  labelReciveBytes.Text = "0";
	  textBoxError.Location = new Point(12,96);
	  textBoxError.Multiline = true;
	  textBoxError.Name = "textBoxError";
	  textBoxError.Size = new Size(376,48);
	  textBoxError.TabIndex = 1;
	  textBoxError.Visible = false;
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(296,152);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(92,30);
	  buttonCancel.TabIndex = 0;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  statusStrip1.Items.AddRange(new ToolStripItem[] { StatusLabel1, toolStripProgressBar1 });
	  statusStrip1.Name = "statusStrip1";
	  StatusLabel1.AutoSize = false;
	  StatusLabel1.Font = new Font("Arial",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  StatusLabel1.Name = "StatusLabel1";
	  StatusLabel1.Size = new Size(270,20);
	  StatusLabel1.Text = "Готов";
	  StatusLabel1.TextAlign = ContentAlignment.MiddleLeft;
	  toolStripProgressBar1.Name = "toolStripProgressBar1";
	  toolStripProgressBar1.Size = new Size(100,18);
	  webClient1.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient1_DownloadProgressChanged);
	  webClient1.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient1_DownloadFileCompleted);
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(400,214);
	  Controls.Add(label1);
	  Controls.Add(labelFile);
	  Controls.Add(label2);
	  Controls.Add(labelReciveBytes);
	  Controls.Add(textBoxError);
	  Controls.Add(buttonCancel);
	  Controls.Add(statusStrip1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormUpdateExpert";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Обновление библиотеки с FTP-сервера";
	  Shown += new EventHandler(FormUpdateExpert_Shown);
	  FormClosing += new FormClosingEventHandler(FormUpdateExpert_FormClosing);
	  statusStrip1.ResumeLayout(false);
	  statusStrip1.PerformLayout();
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	Label label1;
	Label labelFile;
	Label label2;
	Label labelReciveBytes;
	TextBox textBoxError;
	Button buttonCancel;
	StatusStrip statusStrip1;
	ToolStripStatusLabel StatusLabel1;
	ToolStripProgressBar toolStripProgressBar1;
	WebClient webClient1;
  }
}
