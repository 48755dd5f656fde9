/*
 * Uploads one ECG record file to an FTP server from a non-modal window. When the window is shown,
 * the record header is parsed to build the name on the server, and the file is sent asynchronously
 * under that name plus ".tmp". On completion an FTP RENAME gives it its final name, so an upload
 * that breaks off does not leave a file under that name. Progress events update the bar and the
 * byte count; Stop or closing the window cancels the upload, and every error goes through
 * DispTextError.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace WebDataBase {
  /// <summary>
  /// Передача открытой записи ЭКГ на FTP-сервер (немодальное окно). Имя на сервере строится из
  /// заголовка записи так, как его разбирает FormWebData: «ФИО_рожд_пол_клиника_дата время_код.ecg».
  /// Файл передается под временным именем и после приема переименовывается.
  /// </summary>
  public class FormSendFtp:Form {
	string sNameServer;
	string sFtpDir;
	string sUser;
	string sPassword;
	string sNameFile;
	int nTypeDevice;
	Uri target;
	Uri temptarget;

	public FormSendFtp(string nameserv, string dirftp, string user, string pasww, string sFile, int typeDevice) {
	  InitializeComponent();
	  sNameServer = nameserv;
	  sFtpDir = dirftp;
	  sUser = user;
	  sPassword = pasww;
	  sNameFile = sFile;
	  nTypeDevice = typeDevice;
	}

	/// <summary>
	/// Разбирает заголовок записи, строит имя на сервере и начинает передачу.
	/// </summary>
	void FormSendFtp_Shown(object sender, EventArgs e) {
	  try {
		PatientData.PatientData pd = new PatientData.PatientData();
		pd.ParseHeaderFile(sNameFile);
		// The name is the last folder of the patient directory, an underscore, then the record
		// file name; folder …\P01 with file rec.ecg gives P01_rec.ecg.
		string sName = Path.GetFileName(pd.NameDirPatient) + "_" + pd.NameFilePatient;
		labelNameFtp.Text = sName;
		Uri uriBase = new Uri(sNameServer);
		if(uriBase.Scheme != Uri.UriSchemeFtp) {
		  DispTextError("Это должен быть FTP-сервер!");
		  return;
		}
		// This is resolved as a relative URI: a path in the server address is kept only if it ends
		// with '/', and an sFtpDir that starts with '/' counts from the server root.
		target = new Uri(uriBase,sFtpDir + "/" + sName);
		temptarget = new Uri(uriBase,sFtpDir + "/" + sName + ".tmp");
		webClient1.Credentials = new NetworkCredential(sUser,sPassword);
		webClient1.UploadFileAsync(temptarget,WebRequestMethods.Ftp.UploadFile,sNameFile);
		StatusLabel1.ForeColor = Color.Black;
		StatusLabel1.Text = "Идет передача файла ЭКГ на сервер...";
		buttonStop.Enabled = true;
	  } catch(Exception ex) {
		DispTextError(ex.Message);
	  }
	}

	void webClient1_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e) {
	  if(e.TotalBytesToSend > 0)
		toolStripProgressBar1.Value = (int)Math.Min(100,e.BytesSent * 100 / e.TotalBytesToSend);
	  labelSendBytes.Text = e.BytesSent.ToString();
	}

	/// <summary>
	/// По окончании передачи временный файл переименовывается в имя записи.
	/// </summary>
	void webClient1_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e) {
	  buttonStop.Enabled = false;
	  // No rename is attempted after a cancel, so the final name is never created.
	  if(e.Cancelled) {
		StatusLabel1.ForeColor = Color.Red;
		StatusLabel1.Text = "Передача остановлена пользователем.";
		return;
	  }
	  if(e.Error != null) {
		DispTextError(e.Error.Message);
		return;
	  }
	  FtpWebResponse response = null;
	  try {
		FtpWebRequest request = (FtpWebRequest)WebRequest.Create(temptarget);
		request.Credentials = new NetworkCredential(sUser,sPassword);
		request.Method = WebRequestMethods.Ftp.Rename;
		// RenameTo takes only the last segment, unescaped, so Uri's percent-escaping of spaces or
		// Cyrillic letters does not reach the server; the file stays in the same directory.
		request.RenameTo = Uri.UnescapeDataString(target.Segments[target.Segments.Length - 1]);
		response = (FtpWebResponse)request.GetResponse();
		toolStripProgressBar1.Value = 100;
		StatusLabel1.ForeColor = Color.Green;
		StatusLabel1.Text = "Файл ЭКГ передан на сервер.";
	  } catch(Exception ex) {
		DispTextError(ex.Message);
	  } finally {
		if(response != null) response.Close();
	  }
	}

	void DispTextError(string sMessage) {
	  StatusLabel1.ForeColor = Color.Red;
	  StatusLabel1.Text = "Ошибка работы с FTP!";
	  textBoxError.Visible = true;
	  textBoxError.Text = sMessage;
	  buttonStop.Enabled = false;
	}

	void buttonStop_Click(object sender, EventArgs e) => webClient1.CancelAsync();

	void buttonClose_Click(object sender, EventArgs e) => Close();

	/// <summary>
	/// Closing the window stops an upload that is still running.
	/// </summary>
	void FormSendFtp_FormClosing(object sender, FormClosingEventArgs e) => webClient1.CancelAsync();

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  // webClient1 is not added to components, so it is disposed separately.
	  if(disposing) webClient1.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  components = new Container();
	  label1 = new Label();
	  labelNameFtp = new Label();
	  label2 = new Label();
	  labelSendBytes = new Label();
	  textBoxError = new TextBox();
	  buttonStop = new Button();
	  buttonClose = new Button();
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
	  label1.Text = "Имя файла на сервере:";
	  labelNameFtp.AutoSize = true;
	  labelNameFtp.Font = new Font("Times New Roman",12f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  labelNameFtp.Location = new Point(12,36);
	  labelNameFtp.Name = "labelNameFtp";
	  labelNameFtp.Text = "-";
	  label2.AutoSize = true;
	  label2.Font = new Font("Arial",9.75f,FontStyle.Bold | FontStyle.Underline,GraphicsUnit.Point,(byte)(204));
	  label2.ForeColor = Color.Navy;
	  label2.Location = new Point(12,68);
	  label2.Name = "label2";
	  label2.Text = "Передано байт:";
	  labelSendBytes.AutoSize = true;
	  labelSendBytes.Font = new Font("Times New Roman",12f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  labelSendBytes.Location = new Point(140,66);
	  labelSendBytes.Name = "labelSendBytes";
	  labelSendBytes.Text = "0";
	  textBoxError.Location = new Point(12,96);
	  textBoxError.Multiline = true;
	  textBoxError.Name = "textBoxError";
	  textBoxError.Size = new Size(476,48);
	  textBoxError.TabIndex = 2;
	  textBoxError.Visible = false;
	  buttonStop.Enabled = false;
	  buttonStop.Location = new Point(270,152);
	  buttonStop.Name = "buttonStop";
	  buttonStop.Size = new Size(105,30);
	  buttonStop.TabIndex = 0;
	  buttonStop.Text = "Стоп передачи";
	  buttonStop.UseVisualStyleBackColor = true;
	  buttonStop.Click += new EventHandler(buttonStop_Click);
	  buttonClose.Location = new Point(383,152);
	  buttonClose.Name = "buttonClose";
	  buttonClose.Size = new Size(105,30);
	  buttonClose.TabIndex = 1;
	  buttonClose.Text = "Закрыть";
	  buttonClose.UseVisualStyleBackColor = true;
	  buttonClose.Click += new EventHandler(buttonClose_Click);
	  statusStrip1.Items.AddRange(new ToolStripItem[] { StatusLabel1, toolStripProgressBar1 });
	  statusStrip1.Name = "statusStrip1";
	  StatusLabel1.AutoSize = false;
	  StatusLabel1.Font = new Font("Arial",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  StatusLabel1.Name = "StatusLabel1";
	  StatusLabel1.Size = new Size(370,20);
	  StatusLabel1.Text = "Готов";
	  StatusLabel1.TextAlign = ContentAlignment.MiddleLeft;
	  toolStripProgressBar1.Name = "toolStripProgressBar1";
	  toolStripProgressBar1.Size = new Size(100,18);
	  webClient1.UploadProgressChanged += new UploadProgressChangedEventHandler(webClient1_UploadProgressChanged);
	  webClient1.UploadFileCompleted += new UploadFileCompletedEventHandler(webClient1_UploadFileCompleted);
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonClose;
	  ClientSize = new Size(500,214);
	  Controls.Add(label1);
	  Controls.Add(labelNameFtp);
	  Controls.Add(label2);
	  Controls.Add(labelSendBytes);
	  Controls.Add(textBoxError);
	  Controls.Add(buttonStop);
	  Controls.Add(buttonClose);
	  Controls.Add(statusStrip1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormSendFtp";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Передача ЭКГ на FTP-сервер";
	  Shown += new EventHandler(FormSendFtp_Shown);
	  FormClosing += new FormClosingEventHandler(FormSendFtp_FormClosing);
	  statusStrip1.ResumeLayout(false);
	  statusStrip1.PerformLayout();
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	Label label1;
	Label labelNameFtp;
	Label label2;
	Label labelSendBytes;
	TextBox textBoxError;
	Button buttonStop;
	Button buttonClose;
	StatusStrip statusStrip1;
	ToolStripStatusLabel StatusLabel1;
	ToolStripProgressBar toolStripProgressBar1;
	WebClient webClient1;
  }
}
