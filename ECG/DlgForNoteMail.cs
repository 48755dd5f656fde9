/*
 * A dialog that emails a file as a base64 attachment by speaking SMTP directly over a TCP socket
 * with AUTH LOGIN. Load fills the fields from SettingApp.set. OK saves them, then calls
 * ConnectServer, which returns the last step reached, with 8 meaning authenticated. It then calls
 * SendMail, where 5 means the message was accepted, and finally Disconnect. The socket s,
 * flConnect, RecvBytes and messageError are shared across these calls. Encode/read_bits and
 * DecodeBase64/write_bits share the bit accumulator fields, and Encode relies on ConnectServer
 * having filled m_sBase64Alphabet first.
 */
namespace ECG
{
	using System;
	using System.IO;
	using System.Text;
	using System.ComponentModel;
	using System.Drawing;
	using System.Data;
	using System.Windows.Forms;
	using System.Globalization;
	using System.Resources;

	using System.Net;
	using System.Net.Sockets;


	public class DlgForNoteMail : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox textBoxMesseng;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.Label labelPatient;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.Label labelTimeECG;
		public System.Windows.Forms.TextBox textBoxFrom;
		private System.Windows.Forms.Label label8;
		CultureInfo ci;
		private System.Windows.Forms.ComboBox comboBoxAddressMail;
		private System.Windows.Forms.ProgressBar ProgressBarSend;
		private System.Windows.Forms.Button buttonOK;
		Button buttonCancel;

		ResourceManager rm;

		private string sBase64Alphabet =
							"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
		/// <summary>
		/// Replaced in ConnectServer by the ASCII bytes of sBase64Alphabet, so index n gives the
		/// character for the 6-bit value n; until then it is all zeros.
		/// </summary>
		byte[] m_sBase64Alphabet = new byte[256];
		/// <summary>
		/// Bit accumulator shared by the encoder and decoder; only its low m_nBitsRemaining bits
		/// are meaningful, and higher bits shift out of the ulong.
		/// </summary>
		ulong m_lBitStorage;
		int m_nBitsRemaining;
		int m_nInputSize;
		/// <summary>
		/// Index k gives a mask of the low k bits, for k from 0 to 8.
		/// </summary>
		int[] m_nMask = { 0, 1, 3, 7, 15, 31, 63, 127, 255 };

		/// <summary>
		/// Encode reads its input bytes from here; callers reassign this array before each
		/// encoding.
		/// </summary>
		byte[] sInpEncoding = new byte[256];
		/// <summary>
		/// Encode writes base64 characters here, and callers append CR LF after them; 512 bytes
		/// holds one encoded line plus that terminator.
		/// </summary>
		byte[] sOutEncoding = new byte[512];

		public string sFilePath;
		string messageError;
		public int nTypeDevice;
		public bool flExitOK;
		public string textBoxServer;
		public string textBoxUser;
		public string textBoxPassw;
		Button btnAutorization;

		Socket s;
		bool flConnect;

		int nByte;

		/// <summary>
		/// Holds each server reply; only its first three bytes are parsed as the status code.
		/// </summary>
		byte[] RecvBytes = new byte[1024];
		/// <summary>
		/// 54 raw bytes encode to exactly 72 base64 characters, so each attachment line needs no
		/// padding except the last.
		/// </summary>
		int BYTES_TO_READ = 54;


		public DlgForNoteMail()
		{
			// The cultures are set before InitializeComponent so that ApplyResources loads the
			// texts and layout for the configured language.
			System.Threading.Thread.CurrentThread.CurrentCulture = SettingApp.set.Lang;
			System.Threading.Thread.CurrentThread.CurrentUICulture = SettingApp.set.Lang;
			InitializeComponent();
			flExitOK = false;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgForNoteMail));
			this.textBoxMesseng = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.labelPatient = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelTimeECG = new System.Windows.Forms.Label();
			this.textBoxFrom = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.comboBoxAddressMail = new System.Windows.Forms.ComboBox();
			this.ProgressBarSend = new System.Windows.Forms.ProgressBar();
			this.btnAutorization = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxMesseng
			// 
			this.textBoxMesseng.BackColor = System.Drawing.SystemColors.Info;
			resources.ApplyResources(this.textBoxMesseng, "textBoxMesseng");
			this.textBoxMesseng.Name = "textBoxMesseng";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.SystemColors.MenuText;
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.ForeColor = System.Drawing.SystemColors.MenuText;
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.ForeColor = System.Drawing.SystemColors.MenuText;
			this.label4.Name = "label4";
			// 
			// labelPatient
			// 
			this.labelPatient.BackColor = System.Drawing.SystemColors.Info;
			resources.ApplyResources(this.labelPatient, "labelPatient");
			this.labelPatient.Name = "labelPatient";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.ForeColor = System.Drawing.SystemColors.MenuText;
			this.label5.Name = "label5";
			// 
			// labelTimeECG
			// 
			this.labelTimeECG.BackColor = System.Drawing.SystemColors.Info;
			resources.ApplyResources(this.labelTimeECG, "labelTimeECG");
			this.labelTimeECG.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelTimeECG.Name = "labelTimeECG";
			// 
			// textBoxFrom
			// 
			resources.ApplyResources(this.textBoxFrom, "textBoxFrom");
			this.textBoxFrom.Name = "textBoxFrom";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.ForeColor = System.Drawing.SystemColors.MenuText;
			this.label8.Name = "label8";
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.btnEsc_Click);
			// 
			// comboBoxAddressMail
			// 
			this.comboBoxAddressMail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxAddressMail, "comboBoxAddressMail");
			this.comboBoxAddressMail.FormattingEnabled = true;
			this.comboBoxAddressMail.Name = "comboBoxAddressMail";
			// 
			// ProgressBarSend
			// 
			resources.ApplyResources(this.ProgressBarSend, "ProgressBarSend");
			this.ProgressBarSend.Name = "ProgressBarSend";
			// 
			// btnAutorization
			// 
			resources.ApplyResources(this.btnAutorization, "btnAutorization");
			this.btnAutorization.ForeColor = System.Drawing.Color.Green;
			this.btnAutorization.Name = "btnAutorization";
			this.btnAutorization.UseVisualStyleBackColor = true;
			this.btnAutorization.Click += new System.EventHandler(this.btnAutorization_Click);
			// 
			// DlgForNoteMail
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.btnAutorization);
			this.Controls.Add(this.ProgressBarSend);
			this.Controls.Add(this.comboBoxAddressMail);
			this.Controls.Add(this.textBoxFrom);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.labelTimeECG);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.labelPatient);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxMesseng);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgForNoteMail";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DlgForNoteMail_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void DlgForNoteMail_Load(object sender, System.EventArgs e)
		{
			// The same resource set supplies the subject and the result messages shown by
			// buttonOK_Click.
			rm = new ResourceManager("ECG.Resource", typeof(FormDBwrite).Assembly);
			ci = CultureInfo.CreateSpecificCulture(SettingApp.set.Lang.Name);

			try
			{
				// The whole block sits inside an empty catch, so a stored MailTo index outside the
				// list leaves the combo filled but with nothing selected.
				if(SettingApp.set.ListAddressMail.Count > 0)
				{
					foreach(string sS in SettingApp.set.ListAddressMail)
					{
						comboBoxAddressMail.Items.Add(sS);
					}
					int i = SettingApp.set.MailTo;
					comboBoxAddressMail.SelectedItem = SettingApp.set.ListAddressMail[i];
				}
			}catch{};

			textBoxFrom.Text = SettingApp.set.sMailFrom;
			// These string fields carry the server, user and password between the settings, the
			// authorization dialog and ConnectServer.
			textBoxServer = SettingApp.set.sMailServer;
			textBoxUser = SettingApp.set.sMailUser;
			textBoxPassw = SettingApp.set.sMailPassw;

			ProgressBarSend.Visible = false;
			flExitOK = false;
		}
		private void btnEsc_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// This flag is set as soon as OK is pressed, whether or not the send later succeeds.
			flExitOK = true;

			if(textBoxFrom.Text != "")
			{				
				SettingApp.set.sMailFrom = textBoxFrom.Text;
				SettingApp.set.sMailUser = textBoxUser;
				SettingApp.set.sMailPassw = textBoxPassw;
				SettingApp.set.sMailServer = textBoxServer;
				SettingApp.set.MailTo = comboBoxAddressMail.SelectedIndex;
				// Settings are saved before any network activity, so they persist even when the
				// connection fails.
				SettingApp.set.Save();

				this.Cursor = Cursors.WaitCursor;
				int n = ConnectServer(textBoxServer, textBoxUser, textBoxPassw);
				// A value below 8 is the last step ConnectServer completed, and messageError names
				// the failed step.
				if(n != 8) MessageBox.Show(messageError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
				{
					string s;
					if(nTypeDevice == 14) s = rm.GetString("SendTelef", ci);
					else s = rm.GetString("Raditele", ci);
					
					string sAdd = (string)comboBoxAddressMail.SelectedItem ?? "";
					int nS = sAdd.IndexOf('<');
					int nE = sAdd.IndexOf('>');
					if(nS != -1 && nE != -1)
					{
						string strS = sAdd.Substring(nS+1, nE-nS-1);
						n = SendMail(strS, textBoxFrom.Text, s, textBoxMesseng.Text, sFilePath);
						if(n != 5) MessageBox.Show(messageError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						else MessageBox.Show(rm.GetString("sendmailSucces", ci), "OK", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else MessageBox.Show(rm.GetString("incorrectAddress"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				// Runs after both success and failure; QUIT is sent only while flConnect is still
				// true.
				Disconnect();
				this.Cursor = Cursors.Default;
			}
			else
			{
				MessageBox.Show("Authorization", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Esc closes the dialog and F9 acts like OK; both keys are consumed here rather than
		/// passed on.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Escape:
					btnEsc_Click(this, EventArgs.Empty);
					return true;
				case Keys.F9:
					buttonOK_Click(this, EventArgs.Empty);
					return true;
				default:
					break;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public int ConnectServer(string server, string user, string passw)
		{
			// The alphabet table is built here, so ConnectServer must run before any call to
			// Encode or DecodeBase64.
			m_sBase64Alphabet = Encoding.ASCII.GetBytes(sBase64Alphabet);

			IPEndPoint ep;						
			IPAddress hostadd = null;
			int port = 25;
			int errorN = 0;
			flConnect = false;
			messageError = "Socket error.";

			try 
			{
				IPHostEntry host = Dns.GetHostEntry(server);
				// Tries each resolved address on port 25. Addresses that refuse the connection are
				// skipped. The first one that connects runs the whole dialogue, and every exit
				// after that leaves the loop with break.
				foreach (IPAddress address in host.AddressList)
				{
					hostadd = address;

					ep = new IPEndPoint(hostadd, port);
					s = null;
					s = new Socket(hostadd.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
					// Each Receive waits at most 25 seconds; a timeout throws, and the outer catch
					// handles it.
					s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 25000);

					try { s.Connect(ep); }
					catch(SocketException) { s.Close(); s = null; continue; }
					if(!s.Connected) 
					{
						s = null;
						continue;
					}
					flConnect = true;
					ProgressBarSend.Value = 1;
					ProgressBarSend.Visible = true;
					ProgressBarSend.Update();
					// errorN and the progress bar advance together, from 1 for connected to 8 for
					// authenticated; SendMail continues the bar from 9 to 13.
					errorN = 1;

					//Set Server
					s.Receive(RecvBytes, RecvBytes.Length, 0);
					string retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
					// A reply that does not start with three digits makes int.Parse throw. The
					// outer catch then logs and shows the exception, and errorN stays at the last
					// completed step.
					int ret = int.Parse(retcode);
					if(ret != 220) 
					{
						s.Close();
						flConnect = false;
						messageError = "Server not connect.";
						break;
					}
					ProgressBarSend.Value = 2;
					ProgressBarSend.Update();
					errorN = 2;

					//Set User
					string buffer = "EHLO " + user + "\r\n";
					Byte[] strt = System.Text.Encoding.ASCII.GetBytes(buffer.ToCharArray());
					s.Send(strt, strt.Length, 0);

					RecvBytes[0] = 0;
					// The two-second pause gives the server time to send its whole reply before
					// the single Receive reads it.
					System.Threading.Thread.Sleep(2000);

					s.Receive(RecvBytes, RecvBytes.Length, 0);
					retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
					ret = int.Parse(retcode);
					if(ret != 250) 
					{
						s.Close();
						flConnect = false;
						messageError = "Error - <EHLO>";
						break;
					}

					errorN = 3;
					ProgressBarSend.Value = 3;
					ProgressBarSend.Update();
					buffer = "AUTH LOGIN \r\n"; // Identification
					strt = System.Text.Encoding.ASCII.GetBytes(buffer.ToCharArray());
					s.Send(strt, strt.Length, 0);

					RecvBytes[0] = 0;
					System.Threading.Thread.Sleep(2000);
	
					s.Receive(RecvBytes, RecvBytes.Length, 0);
					retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
					ret = int.Parse(retcode);
					if(ret != 334) 
					{
						s.Close();
						flConnect = false;
						messageError = "Error - <AUTH LOGIN>";
						break;
					}
					errorN = 4;
					ProgressBarSend.Value = 4;
					ProgressBarSend.Update();
					

					// After "334 " the server's prompt is base64. The prompt is taken from offset
					// 4 up to the next space and decoded, and its first nine characters are
					// compared with the expected prompt text.
					retcode = System.Text.Encoding.ASCII.GetString(RecvBytes, 4, RecvBytes.Length-4);
					int nn=0;
					while(RecvBytes[nn + 4] != 0x20) nn++;
					byte[] szEncodeString = new byte[nn];
					for(int j=0; j<nn; j++)  szEncodeString[j] =  RecvBytes[j+4];

					// Must decode
					byte[] szDecodeString = new byte[256];
					DecodeBase64(szEncodeString, szDecodeString);
					retcode = System.Text.Encoding.ASCII.GetString(szDecodeString,0,9);
					if(retcode != "Username:") 
					{
						s.Close();
						flConnect = false;
						messageError = "? - <USERNAME>";
						break;
					}

					errorN = 5;
					ProgressBarSend.Value = 5;
					ProgressBarSend.Update();

					// username
					sInpEncoding = Encoding.ASCII.GetBytes(user);

					// The user name is sent base64-encoded, followed by CR LF. nByte counts the
					// bytes to send, so the trailing zero written after them is not transmitted.
					nByte = Encode(user.Length);

					sOutEncoding[nByte] = 0x0D;
					nByte++;
					sOutEncoding[nByte] = 0x0A;
					nByte++;
					sOutEncoding[nByte] = 0;
					retcode = System.Text.Encoding.ASCII.GetString(sOutEncoding, 0, 128);
					s.Send(sOutEncoding, nByte, 0);

					RecvBytes[0] = 0;
					s.Receive(RecvBytes, RecvBytes.Length, 0);
					retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
					ret = int.Parse(retcode);
					if(ret != 334) 
					{
						s.Close();
						flConnect = false;
						messageError = "Error - <USERNAME>";
						break;
					}
					errorN = 6;
					ProgressBarSend.Value = 6;
					ProgressBarSend.Update();

					retcode = System.Text.Encoding.ASCII.GetString(RecvBytes, 4, RecvBytes.Length-4);
					nn=0;
					while(RecvBytes[nn + 4] != 0x20) nn++;
					byte[] h2 = new byte[nn];
					for(int j=0; j<nn; j++)  h2[j] =  RecvBytes[j+4];

					// Must decode
					byte[] dcs = new byte[256];
					DecodeBase64(h2, dcs);
					retcode = System.Text.Encoding.ASCII.GetString(dcs, 0, 9);
					if(retcode != "Password:") 
					{
						s.Close();
						flConnect = false;
						messageError = "? - <PASSWORD>";
						break;
					}

					errorN = 7;
					ProgressBarSend.Value = 7;
					ProgressBarSend.Update();

					//Enter Password
					sInpEncoding = Encoding.ASCII.GetBytes(passw);

					nByte = Encode(passw.Length);

					sOutEncoding[nByte] = 0x0D;
					nByte++;
					sOutEncoding[nByte] = 0x0A;
					nByte++;
					sOutEncoding[nByte] = 0;
					retcode = System.Text.Encoding.ASCII.GetString(sOutEncoding, 0, 128);
					s.Send(sOutEncoding, nByte, 0);

					RecvBytes[0] = 0;
					s.Receive(RecvBytes, RecvBytes.Length, 0);
					retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
					ret = int.Parse(retcode);
					// 235 is the only reply that counts as successful authentication; any other
					// code ends the attempt at step 7.
					if(ret != 235) 
					{
						s.Close();
						flConnect = false;
						messageError = "Error - <USERNAME> & <PASSWORD>";
						break;
					}
					errorN = 8;
					ProgressBarSend.Value = 8;
					ProgressBarSend.Update();
					break;
				}
			}
			catch(Exception e) 
			{
				DiagnostMessage.DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
				MessageBox.Show(e.Message + "\n\r" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				if(s != null) s.Close();
				flConnect = false;
			}
			if(!flConnect) ProgressBarSend.Visible = false;
			return errorN;
		}

		/// <summary>
		/// Sends one message over the socket that ConnectServer has already authenticated. It
		/// returns the number of completed steps: 1 after MAIL FROM, 2 after RCPT TO, 3 after DATA,
		/// 4 once the file is encoded, and 5 once the server accepts the message. Every failure
		/// closes the socket and sets messageError.
		/// </summary>
		public int SendMail(string sendTo, string sendFrom, string subj, string body, string filepath)
		{
			int iOpenCode = 0;

			try {
				string buffer = "MAIL FROM: <" + sendFrom + ">\r\n";
				Byte[] strt = System.Text.Encoding.ASCII.GetBytes(buffer.ToCharArray());
				s.Send(strt, strt.Length, 0);

				RecvBytes[0] = 0;
				s.Receive(RecvBytes, RecvBytes.Length, 0);
				string retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
				int ret = int.Parse(retcode);
				if(ret != 250) 
				{
					s.Close();
					flConnect = false;
					messageError = "Error - <MAIL FROM>";
					return iOpenCode;
				}

				iOpenCode = 1;
				ProgressBarSend.Value = 9;
				ProgressBarSend.Update();

				buffer = "RCPT TO: <" + sendTo + ">\r\n";
				strt = System.Text.Encoding.ASCII.GetBytes(buffer.ToCharArray());
				s.Send(strt, strt.Length, 0);

				RecvBytes[0] = 0;
				s.Receive(RecvBytes, RecvBytes.Length, 0);
				retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
				ret = int.Parse(retcode);
				if(ret != 250) 
				{
					s.Close();
					flConnect = false;
					messageError = "Error - <RCPT TO>";
					return iOpenCode;
				}
				iOpenCode = 2;
				ProgressBarSend.Value = 10;
				ProgressBarSend.Update();

				buffer = "DATA\r\n";
				strt = System.Text.Encoding.ASCII.GetBytes(buffer.ToCharArray());
				s.Send(strt, strt.Length, 0);

				RecvBytes[0] = 0;
				s.Receive(RecvBytes, RecvBytes.Length, 0);
				retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
				ret = int.Parse(retcode);
				if(ret != 354) 
				{
					s.Close();
					flConnect = false;
					messageError = "Error - <DATA>";
					return iOpenCode;
				}
				iOpenCode = 3;
				ProgressBarSend.Value = 11;
				ProgressBarSend.Update();

				DateTime dt=DateTime.Now;	//new datetime struct
				// The message is a multipart/mixed body with a fixed boundary. The plain-text part
				// carries the typed body, and a base64 part carries the file.
				buffer = "From: " + sendFrom + "\r\nTo: <" + sendTo + ">\r\nDate: " + 
										dt.ToString("r") + "\r\nSubject: " +  subj + 
										"\r\nX-Mailer: ECG\r\nContent-Type: multipart/mixed;" + 
										" boundary=WC_MAIL_PaRt_BoUnDaRy_05151998\r\n\r\n" +
										"This is a multi-part message in MIME format.\r\n" +
										"\r\n--WC_MAIL_PaRt_BoUnDaRy_05151998\r\n" +
										"Content-Type: text/plain\r\n" +
										"Content-Transfer-Encoding: 7Bit\r\n\r\n" +
										body +
										"\r\n--WC_MAIL_PaRt_BoUnDaRy_05151998\r\n" +
										"Content-Type: application/octet-stream; file=";
				
				// Only the part after the last slash or backslash is used as the file name, so
				// "C:\ecg\rec.dat" gives "rec.dat", and a path without a separator is used whole.
				int sl = filepath.LastIndexOfAny(new char[] { '\\', '/' });
				string str = filepath.Substring(sl+1);

				buffer += str + "\r\nContent-Transfer-Encoding: base64\r\n" +
										 "Content-Disposition: attachment; filename=" + 
										 str + "\r\n\r\n";
				
				int nBytesRead; 
				FileStream fs;
				if(File.Exists(filepath)) 
				{
					fs = File.OpenRead(filepath);
					// These header bytes only give sInpEncoding a length of at least
					// BYTES_TO_READ; each fs.Read overwrites the start of the array.
					sInpEncoding = Encoding.GetEncoding(1251).GetBytes(buffer);

					do 
					{
						// Each 54-byte chunk becomes one 72-character line. A short chunk ends the
						// loop after it is encoded with '=' padding. If the file length is an
						// exact multiple of 54, a final empty read adds an empty line.
						nBytesRead = fs.Read(sInpEncoding, 0, BYTES_TO_READ);
						nByte = Encode(nBytesRead);
						sOutEncoding[nByte] = 0;
						buffer += (System.Text.Encoding.ASCII.GetString(sOutEncoding, 0, nByte) + "\r\n");
					} 
					while(nBytesRead == BYTES_TO_READ);

					fs.Close();
				}
				else
				{
					s.Close();
					flConnect = false;
					messageError = "File read error.";
					return iOpenCode;
				}
				iOpenCode = 4;
				ProgressBarSend.Value = 12;
				ProgressBarSend.Update();

				buffer += "\r\n--WC_MAIL_PaRt_BoUnDaRy_05151998--\r\n\r\n";
				// A line holding only a dot ends the DATA phase. Code page 1251 turns the whole
				// message, including a Cyrillic subject or body, into single bytes for one Send.
				buffer += "\r\n.\r\n";

				strt = Encoding.GetEncoding(1251).GetBytes(buffer);
				s.Send(strt, strt.Length, 0);

				RecvBytes[0] = 0;
				s.Receive(RecvBytes, RecvBytes.Length, 0);
				retcode = Encoding.ASCII.GetString(RecvBytes,0,3);
				ret = int.Parse(retcode);
				if(ret != 250) 
				{
					s.Close();
					flConnect = false;
					messageError = "Send mail error.";
					return iOpenCode;
				}
				iOpenCode = 5;
				ProgressBarSend.Value = 13;
				ProgressBarSend.Update();
			}
			catch(Exception e) 
			{
				DiagnostMessage.DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
				MessageBox.Show(e.Message + "\n\r" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				if(s != null) s.Close();
				flConnect = false;
				messageError = e.Message;
			}
			return iOpenCode;
		}

		public void Disconnect()
		{
			// After a failure in ConnectServer or SendMail, flConnect is already false, so no QUIT
			// is sent and the socket is only closed.
			if(s != null) 
			{
				if(flConnect)
				{
					string buffer = "QUIT\r\n";
					Byte[] strt = System.Text.Encoding.ASCII.GetBytes(buffer.ToCharArray());
					s.Send(strt, buffer.Length, 0);

					Byte[] Buffer = new Byte[256];
					s.Receive(Buffer);
				}
				s.Close();
			}
			ProgressBarSend.Visible = false;
		}

		/// <summary>
		/// Base64-encodes the first nSize bytes of sInpEncoding into sOutEncoding and returns the
		/// length including '=' padding. For input "ab", read_bits yields 6, 6 and then 4 bits, so
		/// three characters "YWI" are written. Padding then raises the count to 4, giving "YWI="
		/// and a return value of 4. A zero in sOutEncoding follows the output.
		/// </summary>
		int Encode(int nSize)
		{
			int nBitsRead = 6;
			uint nBits;
			int lp = 0; 
			int i;

			m_nInputSize = nSize;
			m_nBitsRemaining = 0;
			// read_bits reports in nBitsRead how many real bits it found; the loop stops when that
			// count reaches zero.
			nBits = read_bits(nBitsRead, out nBitsRead, ref lp);
			for(i=0; nBitsRead > 0; i++)
			{
				sOutEncoding[i] = m_sBase64Alphabet[nBits];
				nBits = read_bits(nBitsRead, out nBitsRead, ref lp);
			}

			while (i%4 != 0)
			{
				sOutEncoding[i] = 0x3d;
				i++;
			}
			sOutEncoding[i] = 0;

			return(i);
		}

		/// <summary>
		/// Pulls nNumBits bits from sInpEncoding, loading whole bytes at lp into the accumulator as
		/// needed. When the input runs out with fewer bits left, the remaining bits are shifted
		/// left so the missing low bits are zero, and pBitsRead gives the real count.
		/// </summary>
		uint read_bits(int nNumBits, out int pBitsRead, ref int lp)
		{	
			ulong nRet;
			while(m_nBitsRemaining < nNumBits && lp < m_nInputSize)
			{
				int c = sInpEncoding[lp++];
				m_lBitStorage <<= 8;
				m_lBitStorage |= (uint)(c & 0xff);              
				m_nBitsRemaining += 8;
			}

			if(m_nBitsRemaining < nNumBits)
			{
				nRet = m_lBitStorage << (nNumBits - m_nBitsRemaining);
				pBitsRead = m_nBitsRemaining;
				m_nBitsRemaining = 0;
			}
			else
			{
				nRet = m_lBitStorage >> (m_nBitsRemaining - nNumBits);
				pBitsRead = nNumBits;
				m_nBitsRemaining -= nNumBits;
			}

			return((uint)((long)nRet & m_nMask[nNumBits]));
		}

		/// <summary>
		/// Decodes base64 bytes into szOutput and returns the number of bytes written. '=' is
		/// skipped. Any character outside the alphabet returns 0 at once, although bytes already
		/// written stay in szOutput. For example, "YWI=" gives Y=24, W=22 and I=8, which write_bits
		/// turns into 'a' and 'b', returning 2.
		/// </summary>
		int DecodeBase64(byte[] szDecoding, byte[] szOutput)
		{
			int ch;
			int li;
			int j = 0;
			int bits;
			int	nLength = szDecoding.Length;
			// The table marks invalid characters with -2 and '=' with -1; alphabet characters map
			// to their 6-bit value.
			int[] pnBase64Decode = new int[256];

			if(nLength == 0) return(0);

			for(ch=0; ch<256; ch++)
			{
				pnBase64Decode[ch]	= -2;
			}

			for(ch=0; ch < 0x40; ch++)
			{
				pnBase64Decode[m_sBase64Alphabet[ch]]	  = ch;
				pnBase64Decode[m_sBase64Alphabet[ch]+128] = ch;
				pnBase64Decode[0x3d]					  = -1;
				pnBase64Decode[0x3d + 128]				  = -1;
			}

			m_nBitsRemaining = 0;

			for(j=li=0; j<nLength; j++)
			{
				ch = szDecoding[j];
				// Only the low seven bits of each input byte are used for the lookup.
				if((bits = pnBase64Decode[ch & 0x7f])<-1) return(0);
				if(bits >= 0) write_bits(bits&0x3f, 6, szOutput, ref li);
			}
			return(li);

		}

		/// <summary>
		/// Appends nNumBits bits to the accumulator and writes out each complete byte from the top.
		/// Fewer than 8 leftover bits stay pending, so a trailing partial byte is never written.
		/// </summary>
		void write_bits(int nBits, int nNumBits, byte[] szOutput, ref int i)
		{
			uint c;
			m_lBitStorage <<= nNumBits;
			m_lBitStorage |= (uint)nBits;
			m_nBitsRemaining += nNumBits;

			while(m_nBitsRemaining > 7)
			{
				c = (uint)(m_lBitStorage >> (m_nBitsRemaining - 8));
				szOutput[i++] = (byte)(c &  0xff);
				m_nBitsRemaining -= 8;
			}
		}

		private void btnAutorization_Click(object sender, EventArgs e)
		{
			Authorization dlg = new Authorization();
			dlg.textBoxServer.Text = textBoxServer;
			dlg.textBoxUser.Text = textBoxUser;
			dlg.textBoxPassw.Text = textBoxPassw;
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				textBoxServer = dlg.textBoxServer.Text;
				textBoxUser = dlg.textBoxUser.Text;
				textBoxPassw = dlg.textBoxPassw.Text;
				if(textBoxUser != "")
				{
					int j = dlg.textBoxServer.Text.Length;
					int i = dlg.textBoxServer.Text.IndexOf('.');
					if(i > 0)
					{
						int m = dlg.textBoxServer.Text.IndexOf('.', i+1); 
						if(m > 0) 
						{
							string d = dlg.textBoxServer.Text.Substring(i+1);
							textBoxFrom.Text = dlg.textBoxUser.Text + "@" + d;
						}
						else
						{
							string d = dlg.textBoxServer.Text;
							textBoxFrom.Text = dlg.textBoxUser.Text + "@" + d;
						}
					}
					else
					{
						string d = String.Empty;
						textBoxFrom.Text = "";
					}
				}
				else
				{
					textBoxFrom.Text = "";
				}
			}
		}

	}
}
