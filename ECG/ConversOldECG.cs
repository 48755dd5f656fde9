/*
 * Converts a legacy ECG or trend recording into a 12-channel, 400-points-per-second file while a
 * small progress dialog is shown. The Shown handler starts a timer, and its single tick runs the
 * whole job on the UI thread. The source is copied to a temp file and the original is sent to the
 * recycle bin. Each packet is then decoded, passed through the trend filters and packed into a
 * 25-byte record. The records are spline-resampled by DataBasePatient and written after a 516-byte
 * header built by patData, and the outcome is reported through DialogResult.
 */
using System;
using System.Threading;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using DiagnostMessage;
using PatientData;
using Filter;
using DataConvert;

namespace ECG
{
	public class ConversOldECG : System.Windows.Forms.Form
	{
		PatientData.PatientData patData;
		Filter.Filterd filtrd;
		/// <summary>
		/// The caller sets this to the source path before showing the form; the conversion
		/// overwrites it with patData.FullNameFilePatient, the output path.
		/// </summary>
		public string sFile;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Both arguments are cast directly, so objects of other types throw at construction.
		/// </summary>
		public ConversOldECG(object patd, object filtrf)
		{
			patData = (PatientData.PatientData)patd;
			filtrd = (Filter.Filterd)filtrf;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void ConversOldECG_Shown(object sender, System.EventArgs e)
		{
			// The conversion runs only after the dialog has been displayed.
			timer1.Enabled = true;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// The timer is disabled first so the conversion runs once per tick cycle rather than
			// repeating.
			timer1.Enabled = false;
			int n;
			int nPos = 0;
			int nByPocInData = patData.nBytesInPocket;
			int nByInData = patData.nBytesInData;
			int nFactor;
			FileStream fs = null;
			FileStream fsw = null;

			DataBasePatient dbp = new DataBasePatient();

			LdRealECG decRealECG = null;
			LdRealTTG decRealTTG = null;
			
			// Device type 13 uses the ECG decoder; any other type uses the TTG decoder and is
			// later relabelled 14.
			if(patData.nTypeDevice == 13)
			{
				decRealECG = new DataConvert.LdRealECG((object)filtrd, SettingApp.WorkDirectory);
			}
			else
			{
				decRealTTG = new DataConvert.LdRealTTG((object)filtrd, SettingApp.WorkDirectory);
			}

			int alloctr;
			// alloctr is passed to the TTG decoder and also picks the input record size used in
			// the size formulas: 17 bytes when it is 4, and 11 bytes otherwise.
			if(patData.nBytesInPocket == 16)
			{
				alloctr = 4;
			}
			else
			{
				alloctr = 6;
			}
			double[] mass = new double[20];
			byte[] mByDecodData = new byte[25];
			string sSaveTempFile = SettingApp.WorkDirectory + "tempcopy.dat";
			try
			{
				if(File.Exists(sSaveTempFile))
				{
					File.Delete(sSaveTempFile);
				}
				// The copy happens before the delete, so a failed copy throws into the catch block
				// with the original untouched.
				File.Copy(sFile,sSaveTempFile);
				if(File.Exists(sSaveTempFile))
				{
					Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(sFile, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs
						, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
					int npos = sFile.LastIndexOfAny(new char[] { '\\', '/' });
					string sDir = sFile.Substring(0,npos);
					DirectoryInfo di = new DirectoryInfo(sDir);
					FileInfo[] fil = di.GetFiles();
					// The folder is removed only if it is now empty, with up to 11 attempts 200 ms
					// apart; deletion errors are swallowed.
					if(fil.Length == 0)
					{
						int ncount = 0;
						while(di.Exists)
						{
							try
							{
								Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(sDir,
									Microsoft.VisualBasic.FileIO.DeleteDirectoryOption.DeleteAllContents);
							}
							catch {}

							Thread.Sleep(200);
							ncount++; 
							if(ncount > 10)
							{
								break;
							}
						}
					}

					fs = File.OpenRead(sSaveTempFile);
					n = (int)fs.Length;
					byte[] buf = new byte[600];
					if(patData.nTypeDevice != 13)
					{
						patData.nTypeDevice = 14;
						// For example, at 100 points per second nFactor is 4, so a 17516-byte file
						// with no stored length gives (17000/17)*25*4 = 100000 output bytes.
						nFactor = 400 / patData.nPointInSecond;
						if(alloctr == 4)
						{
							if(nByInData != 0 && nByInData <= n - 516)
							{
								patData.nBytesInData = (nByInData/17)*25*nFactor;
							}
							else
							{
								patData.nBytesInData = ((n - 516)/17)*25*nFactor;
							}
						}
						else
						{
							patData.nBytesInData = ((n - 516)/11)*25*nFactor;
						}
					}
					else
					{
						nFactor = 24/nByPocInData;
						patData.nBytesInData = ((n - 516)/11)*25*nFactor;
					}
					patData.nPointInSecond = 400;
					patData.nBytesInPocket = 24;
					patData.m_iNumChannels = 12;
					patData.PositionRRcomlexes.Clear();
					patData.WidthRRcomlexes.Clear();
					patData.IntervalRRcomlexes.Clear();
					patData.nBytesInMassRR = 0;

					// buf receives the rewritten header and later supplies the first 516 bytes of
					// the output file.
					patData.SetDataInHeader(buf);
					string dir = patData.NameDirPatient;
					if(!Directory.Exists(dir))
					{
						Directory.CreateDirectory(dir);
					}
					sFile = patData.FullNameFilePatient;
					// Skips the 516-byte header of the source.
					fs.Seek(516, SeekOrigin.Begin);
					progressBar1.Maximum = n;
					progressBar1.Value = 0;

					filtrd.ClearFiltersAllChanels();
					filtrd.InitTrend(patData.nPointInSecond*3);
					if(SettingApp.set.FilterTrendMetrolog)
					{
						filtrd.SetFilterOnOff(255,256,true);
					}
					else
					{
						filtrd.SetFilterOnOff(255,256,false);
					}

					filtrd.ReInitFilters();
					label1.ForeColor = System.Drawing.Color.DarkGreen;
					label1.Text = "Конвертируем файл ЭКГ";
					label1.Update();
					// The buffer is larger than the file and is prefilled with 17-byte records
					// that start with 3 and are zero elsewhere, so packets read past the real data
					// decode as these filler records.
					byte[] mByteRealData = new byte[n+ patData.nPointInSecond*4*(nByPocInData+1)];
					for(int i=0;i<mByteRealData.Length/17;i++)
					{
						for(int j=0;j<17;j++)
						{
							if(j==0) mByteRealData[i*17] = 3;
							else
								mByteRealData[i*17 +j] = 0;
						}
					}
										
					// Reads the body minus its last 850 bytes.
					fs.Read(mByteRealData,0,(n-516)-(850));

					byte[] mByDecodDataSave = new byte[30];
					int nByDecSave;

					// Allows the record count plus 1600 spare records, at 25 bytes each.
					if(alloctr == 4)
					{
						if(nByInData != 0 && nByInData < n - 516)
						{
							nByDecSave = (nByInData/17 + 1600)*25;
						}
						else
						{
							nByDecSave = ((n - 516)/17 + 1600)*25;
						}
					}
					else
					{
						nByDecSave = ((n - 516)/11 + 1600)*25;
					}
					byte[] mByteInSpline = new byte[nByDecSave];
					byte[] mByteSplineData = new byte[nByDecSave*nFactor]; 
					int	nBytePocket = 0;
					int nReds = 0;
					bool bReDs = false;
					int nLastBytes = (nByInData != 0) ? nByInData : n - 516;
					byte bQrs = 0;
					int  nCountBytes = 26;
					
					// Extends the loop by 3 seconds of packets into the prefilled tail; for
					// example, with 16-byte packets that is 1200*17 = 20400 bytes.
					nLastBytes += (patData.nPointInSecond*3)*(nByPocInData+1);
					while(nPos < nLastBytes)
					{
						for(int i = 0; i < nByPocInData + 1; i++)
						{
							mByDecodDataSave[i] = mByteRealData[nPos + i];
						}
						int retnod = 0;
						uint stQRS = 1;
						mByDecodData[0] = mByDecodDataSave[0];
						bQrs = mByDecodDataSave[0];
						if(patData.nTypeDevice == 13)
						{
							retnod = decRealECG.DecodeDataForFile(mByDecodDataSave,ref mass,2);
							nCountBytes = 46;
						}
						else
						{
							retnod = decRealTTG.DecodeDataForFile(mByDecodDataSave, ref mass, alloctr);
							nCountBytes = 26;
						}
						double gt = 0;
						if(retnod != 0)
						{
							stQRS = 1;
							// Inputs of 39000 bytes or less skip filtering; stQRS stays 1, so
							// every decoded packet is stored unfiltered. Channels 0–11 take
							// mass[1..12] and channel 12 takes mass[0], and the last call's result
							// decides whether the record is kept.
							if(nLastBytes > 39000)
							{
								for(int i=0;i<12;i++)
								{
									stQRS = (uint)filtrd.PushToTrendFilters(i,ref mass[i+1],ref gt,nCountBytes);
								}
								stQRS = (uint)filtrd.PushToTrendFilters(12, ref mass[0], ref gt,nCountBytes);
							}
							if(stQRS > 0)
							{
								// A gt value above 30 marks the record with 4; otherwise it is
								// marked with 3.
								if(gt > 30)
								{
									bQrs = 4;
								}
								else
								{
									bQrs = 3;
								}
								if(!bReDs) bReDs = true;
								// Each record holds the marker byte followed by 12 channel values
								// truncated to short and stored in BitConverter byte order.
								mByteInSpline[nBytePocket*25] = bQrs;
								for(int i=0;i<12;i++)
								{
									short hg = (short)mass[i + 1];
									byte[] rhb = BitConverter.GetBytes(hg);
									{
										mByteInSpline[nBytePocket*25 +i*2 +1] = rhb[0];
										mByteInSpline[nBytePocket*25 +i*2 +2] = rhb[1];
									}
								}
								nBytePocket++;
							}
						}
						if(!bReDs) nReds++;
						nPos += nByPocInData + 1;
						if(nPos < progressBar1.Maximum) progressBar1.Value = nPos;
						progressBar1.Update();
					}

					// Only the nBytePocket records actually filled are resampled.
					dbp.ConversECGtoSpline(mByteInSpline,nBytePocket,nBytePocket*2,12, ref mByteSplineData,progressBar1,mByDecodDataSave[0]);
					fsw = File.Open(sFile,FileMode.Create);
					fsw.SetLength(0);
					fsw.Write(buf,0,516);
					fsw.Write(mByteSplineData,0,mByteSplineData.Length);
				}
				this.DialogResult = DialogResult.OK;

			}
			catch(Exception ex)
			{
				// Any failure is logged and reported as Cancel; the finally block still closes
				// both streams and the form.
				this.DialogResult = DialogResult.Cancel;
				DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace,
					 System.Diagnostics.EventLogEntryType.Error);
			}
			finally
			{
				if (fs != null) fs.Close();
				if (fsw != null) fsw.Close();
				this.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(23, 45);
			this.progressBar1.MarqueeAnimationSpeed = 10;
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(611, 28);
			this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar1.TabIndex = 0;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label1.Font = new System.Drawing.Font("Times New Roman", 15.75F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic) 
				| System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(36, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(231, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Конверсия файла ЭКГ !";
			// 
			// ConversOldECG
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(661, 85);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "ConversOldECG";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Shown += new System.EventHandler(this.ConversOldECG_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
