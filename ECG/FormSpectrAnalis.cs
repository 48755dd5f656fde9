/*
 * Computes and draws the amplitude spectrum of the samples in TempData. Before the form loads, the
 * caller sets MAX_NUMDATA_SPECTR, the number of samples used, and NUM_FREQ_SPECTR, the number of
 * bins. Load runs the transform once, writes the strongest non-zero bin into labelPeak and
 * repaints the panel. Paint then draws one bar per bin.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Амплитудный спектр односекундного окна одного отведения, переданного в TempData.
  /// </summary>
  public class FormSpectrAnalis:Form {
	/// <summary>
	/// Filled by the caller before the sizes are set, so it is allocated for the largest window (400 points).
	/// </summary>
	public float[] TempData = new float[400];
	public int nChannels;
	public int MAX_NUMDATA_SPECTR;
	public int NUM_FREQ_SPECTR;

	double[] spectr = new double[0];

	public FormSpectrAnalis() => InitializeComponent();

	/// <summary>
	/// Amplitude of each frequency k·fs/N (1 Hz steps for a one-second window) by a plain DFT.
	/// </summary>
	void FormSpectrAnalis_Load(object sender, EventArgs e) {
	  // Never reads past TempData; with no samples, spectr stays empty and the panel shows only
	  // its axes.
	  int n = Math.Min(MAX_NUMDATA_SPECTR,TempData.Length);
	  if(n <= 0) return;
	  spectr = new double[NUM_FREQ_SPECTR];
	  for(int k = 0; k < NUM_FREQ_SPECTR; k++) {
		double re = 0, im = 0;
		for(int i = 0; i < n; i++) {
		  double a = 2 * Math.PI * k * i / n;
		  re += TempData[i] * Math.Cos(a);
		  im -= TempData[i] * Math.Sin(a);
		}
		// Bins above zero are doubled to add their mirrored negative frequency: a sine of
		// amplitude 2 at bin 5 gives magnitude n, and n / n · 2 = 2.
		spectr[k] = Math.Sqrt(re * re + im * im) / n * (k == 0 ? 1 : 2);
	  }
	  // The search starts at bin 1, so the constant part never counts as the peak; with a single
	  // bin the label stays empty.
	  int max = 1;
	  for(int k = 1; k < spectr.Length; k++) if(spectr[k] > spectr[max]) max = k;
	  if(spectr.Length > 1)
		labelPeak.Text = "Максимум: " + max + " Гц, амплитуда " + spectr[max].ToString("0.000");
	  panelSpectr.Invalidate();
	}

	void panelSpectr_Paint(object sender, PaintEventArgs e) {
	  Graphics g = e.Graphics;
	  Rectangle r = panelSpectr.ClientRectangle;
	  int left = 40, bottom = r.Height - 24, top = 10, right = r.Width - 10;
	  g.DrawLine(Pens.Black,left,top,left,bottom);
	  g.DrawLine(Pens.Black,left,bottom,right,bottom);
	  if(spectr.Length == 0) return;
	  double max = 0;
	  // The scale is the largest non-zero bin; if all are zero, 1 is used so the division stays
	  // defined.
	  for(int k = 1; k < spectr.Length; k++) max = Math.Max(max,spectr[k]);
	  if(max <= 0) max = 1;
	  float step = (right - left) / (float)spectr.Length;
	  using(Font f = new Font("Arial",8f)) {
		for(int k = 0; k < spectr.Length; k++) {
		  // The constant part (0 Hz) is left out of the scale, so it is clipped at the top.
		  float h = (float)Math.Min(bottom - top,spectr[k] / max * (bottom - top));
		  g.FillRectangle(Brushes.SteelBlue,left + k * step + 1,bottom - h,Math.Max(1,step - 1),h);
		  if(k % 10 == 0) g.DrawString(k.ToString(),f,Brushes.Black,left + k * step - 4,bottom + 4);
		}
		g.DrawString("Гц",f,Brushes.Black,right - 16,bottom + 4);
		g.DrawString(max.ToString("0.00"),f,Brushes.Black,2,top);
	  }
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  panelSpectr = new Panel();
	  labelPeak = new Label();
	  SuspendLayout();
	  panelSpectr.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	  panelSpectr.BackColor = Color.White;
	  panelSpectr.BorderStyle = BorderStyle.FixedSingle;
	  panelSpectr.Location = new Point(8,8);
	  panelSpectr.Name = "panelSpectr";
	  panelSpectr.Size = new Size(584,300);
	  panelSpectr.TabIndex = 0;
	  panelSpectr.Paint += new PaintEventHandler(panelSpectr_Paint);
	  labelPeak.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	  labelPeak.Location = new Point(8,314);
	  labelPeak.Name = "labelPeak";
	  labelPeak.Size = new Size(584,20);
	  labelPeak.TabIndex = 1;
	  labelPeak.Text = "";
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  ClientSize = new Size(600,340);
	  Controls.Add(labelPeak);
	  Controls.Add(panelSpectr);
	  Name = "FormSpectrAnalis";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Спектроанализатор";
	  Load += new EventHandler(FormSpectrAnalis_Load);
	  ResumeLayout(false);
	}
	IContainer components;
	Panel panelSpectr;
	Label labelPeak;
  }
}
