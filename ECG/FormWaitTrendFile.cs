using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DiagnostMessage;
using Filter;

namespace ECG {
  /// <summary>
  /// Устранение тренда (дрейфа изолинии) во всём файле записи на месте тем же фильтром тренда,
  /// что и на экране просмотра. OK - файл переписан.
  /// </summary>
  public class FormWaitTrendFile:Form {
	readonly string sNameFile;

	public FormWaitTrendFile(string sNameFile) {
	  this.sNameFile = sNameFile;
	  InitializeComponent();
	}

	void FormWaitTrendFile_Shown(object sender, EventArgs e) {
	  Update();
	  DialogResult = RemoveTrend() ? DialogResult.OK : DialogResult.Cancel;
	}

	/// <summary>
	/// One pass over the frames: each channel goes through Filterd's trend filter, whose output lags
	/// its input by one window, and the filtered frame is written back over the frame it came from,
	/// keeping the marker byte; the sections after the data are not touched. Past the end the
	/// record is continued by its mirror image about the last sample, as the filter itself does
	/// before the first one.
	/// </summary>
	bool RemoveTrend() {
	  try {
		PatientData.PatientData pd = new PatientData.PatientData();
		pd.ParseHeaderFile(sNameFile);
		int nCh = pd.m_iNumChannels;
		int frame = pd.nBytesInPocket + 1;
		int nFrames = pd.nBytesInData / frame;
		int window = pd.nPointInSecond * SettingApp.set.nTimeFilterTrendInScreen;
		if(nFrames <= 0 || nCh <= 0) return false;

		Filterd workfil = new Filterd();
		workfil.ClearFiltersAllChanels();
		workfil.InitTrend(window);
		workfil.SetFilterOnOff((int)Filterd.FilterMask.FILTER_TREND,(int)Filterd.FilterUsedData.USED_TREND,true);
		workfil.ReInitFilters();

		progressBar1.Maximum = nFrames;
		int hist = window + 2;
		double[,] last = new double[nCh,hist];
		double[] outv = new double[nCh];
		Queue<byte> markers = new Queue<byte>();
		byte[] bf = new byte[frame];
		int written = 0;
		double dummy = 0;
		using(FileStream rd = new FileStream(sNameFile,FileMode.Open,FileAccess.Read,FileShare.ReadWrite))
		using(FileStream wr = new FileStream(sNameFile,FileMode.Open,FileAccess.Write,FileShare.ReadWrite)) {
		  rd.Seek(516,SeekOrigin.Begin);
		  wr.Seek(516,SeekOrigin.Begin);
		  for(int i = 0; written < nFrames; i++) {
			if(i < nFrames) {
			  if(rd.Read(bf,0,frame) < frame) return false;
			  markers.Enqueue(bf[0]);
			}
			int ready = 0;
			for(int c = 0; c < nCh; c++) {
			  double v;
			  if(i < nFrames) {
				v = BitConverter.ToInt16(bf,1 + c * 2);
				last[c,i % hist] = v;
			  } else {
				int m = i - (nFrames - 1);
				double end = last[c,(nFrames - 1) % hist];
				v = m < nFrames && m < hist ? 2 * end - last[c,(nFrames - 1 - m) % hist] : end;
			  }
			  if(workfil.PushToTrendFilters(c,ref v,ref dummy,0) > 0) {
				outv[c] = v;
				ready++;
			  }
			}
			if(ready == nCh) {
			  bf[0] = markers.Dequeue();
			  for(int c = 0; c < nCh; c++) {
				short s = (short)Math.Max(short.MinValue,Math.Min(short.MaxValue,Math.Round(outv[c])));
				bf[1 + c * 2] = (byte)s;
				bf[2 + c * 2] = (byte)(s >> 8);
			  }
			  wr.Write(bf,0,frame);
			  written++;
			  if(written % 2000 == 0 || written == nFrames) {
				progressBar1.Value = written;
				Application.DoEvents();
			  }
			}
		  }
		}
		return true;
	  } catch(Exception ex) {
		DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace,System.Diagnostics.EventLogEntryType.Error);
		MessageBox.Show(ex.Message);
		return false;
	  }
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
	  label1.Text = "Устранение тренда в записи ЭКГ...";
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
	  Name = "FormWaitTrendFile";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterParent;
	  Text = "Подождите";
	  Shown += new EventHandler(FormWaitTrendFile_Shown);
	  ResumeLayout(false);
	}
	IContainer components;
	Label label1;
	ProgressBar progressBar1;
  }
}
