using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The analysis windows the viewer opens, on a synthetic 12-lead ECG at 200 Hz (RR 800 ms).
    /// Each beat is built from raised-cosine waves with known borders (ms from R): P -240..-140,
    /// QRS -40..+40, T +200..+400. Lead I is qRs (net QRS +0.90 mV), lead III rS (net -0.66 mV),
    /// so the electrical axis is atan((2*III/I + 1)/sqrt(3)) = -15.1 degrees; II = I + III.
    /// </summary>
    public class AnalysisTests
    {
        const int Fs = 200, RR = 160;

        static double Hump(double t, double a, double b, double amp)
        {
            if (t <= a || t >= b) return 0;
            return amp * 0.5 * (1 - Math.Cos(2 * Math.PI * (t - a) / (b - a)));
        }

        static double Lead(int c, double t)
        {
            double I = Hump(t, -240, -140, 15) + Hump(t, -40, -10, -20) + Hump(t, -20, 20, 150) + Hump(t, 10, 40, -40) + Hump(t, 200, 400, 40);
            double III = Hump(t, -240, -140, 8) + Hump(t, -40, 10, 20) + Hump(t, 0, 40, -86) + Hump(t, 200, 400, 20);
            double II = I + III;
            switch (c)
            {
                case 0: return I;
                case 1: return II;
                case 2: return III;
                case 3: return -(I + II) / 2;
                case 4: return (I - III) / 2;
                case 5: return (II + III) / 2;
                case 6: return -0.4 * I;
                default: return (0.3 + 0.15 * (c - 7)) * I;
            }
        }

        /// <summary>The viewer's fragment buffer: stride 13 (12 leads and a spare slot), whole ADC units
        /// with a little noise, R peaks at 80 + k*RR.</summary>
        static float[] Fragment(int beats)
        {
            Random rnd = new Random(3);
            float[] buf = new float[beats * RR * 13];
            for (int i = 0; i < beats * RR; i++)
                for (int c = 0; c < 12; c++)
                    buf[i * 13 + c] = (float)Math.Round(Lead(c, (i % RR - 80) * 1000.0 / Fs) + 0.7 * (rnd.NextDouble() * 2 - 1));
            return buf;
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ecg-i12-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>The screen scale the viewer sets before it opens any analysis window (DrawECG1.Loading.cs, OnLoad).</summary>
        static void ViewerScreenScale()
        {
            Type dl = typeof(FormAnomal_R).Assembly.GetType("ECG.DrawLinesOnScreen");
            Action<string, object> set = (n, v) =>
            {
                PropertyInfo p = dl.GetProperty(n, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (p != null) p.SetValue(null, v);
                else dl.GetField(n, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, v);
            };
            set("VertSizeScreenInPix", SettingApp.versize_px);
            set("HorizSizeScreenInPix", SettingApp.horsize_px);
            set("vertPx_in_mmDisp", SettingApp.vertPx_in_mmDisp);
            set("factorVertDisp", 100f / (SettingApp.vertPx_in_mmDisp * 10f));
            set("factorHorzDisp", SettingApp.horzPx_in_mmDisp * 50f / 400f);
        }

        /// <summary>As DrawECG1.Reports.cs (StartWindowAbnormalR) opens it: the fragment and the start 120 samples before the R peak.</summary>
        static FormAnomal_R OpenLibrary(float[] buf, int r)
        {
            ViewerScreenScale();
            FormAnomal_R f = new FormAnomal_R(buf, r - 120, "", 13);
            f.Show();
            Application.DoEvents();
            return f;
        }

        [Fact]
        public void StoredComplexIsFoundAgainInTheLibrary()
        {
            UiThread.Invoke(StoredComplexIsFoundAgainInTheLibraryOnUi);
        }

        static void StoredComplexIsFoundAgainInTheLibraryOnUi()
        {
            string saved = SettingApp.WorkDirectory;
            SettingApp.WorkDirectory = TempDir();
            try
            {
                float[] buf = Fragment(5);
                FormAnomal_R f = OpenLibrary(buf, 2 * RR + 80);
                Assert.Equal("Совпадение не найдено.", Field<RichTextBox>(f, "richTextBox1").Text);
                Field<RichTextBox>(f, "richTextBox1").Text = "Синусовый ритм, норма";
                Field<ToolStripButton>(f, "ButtonAdd").PerformClick();
                f.Close();
                Assert.True(File.Exists(SettingApp.WorkDirectory + "PQRSTrecords.ecs"));

                // The same complex of another beat is matched from the file.
                f = OpenLibrary(buf, 3 * RR + 80);
                double score = double.Parse(Field<Label>(f, "LabelResultComp").Text.Replace(',', '.'), CultureInfo.InvariantCulture);
                string text = Field<RichTextBox>(f, "richTextBox1").Text;
                f.Close();
                Assert.InRange(score, 0.9, 1.0);
                Assert.Equal("Синусовый ритм, норма", text);

                // A library file that cannot be read is not overwritten by the next record added.
                byte[] damaged = { 1, 2, 3, 4 };
                File.WriteAllBytes(SettingApp.WorkDirectory + "PQRSTrecords.ecs", damaged);
                f = OpenLibrary(buf, 3 * RR + 80);
                Field<ToolStripButton>(f, "ButtonAdd").PerformClick();
                f.Close();
                Assert.Equal(damaged, File.ReadAllBytes(SettingApp.WorkDirectory + "PQRSTrecords.ecs"));
            }
            finally
            {
                SettingApp.WorkDirectory = saved;
            }
        }

        /// <summary>Renders what draw(g) puts into the band of rows [y0, y1) and returns it as ARGB values.</summary>
        static int[] Band(int w, int h, int y0, int y1, Action<System.Drawing.Graphics> draw)
        {
            using (var bmp = new System.Drawing.Bitmap(w, h))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(System.Drawing.Color.White);
                draw(g);
                int[] px = new int[w * (y1 - y0)];
                for (int y = y0; y < y1; y++)
                    for (int x = 0; x < w; x++)
                        px[(y - y0) * w + x] = bmp.GetPixel(x, y).ToArgb();
                return px;
            }
        }

        [Fact]
        public void PqrstWindowShowsIntervalsQtcAndAxisOfTheBuiltComplex()
        {
            UiThread.Invoke(PqrstWindowOnUi);
        }

        static void PqrstWindowOnUi()
        {
            // DrawECG1.PrintAndPQRST.cs AnalysPQRST/DrawPQRSTwindow on complex 2: region R-RR/2 .. R+3RR/4, sum trace = II + V5.
            float[] buf = Fragment(5);
            int r = 2 * RR + 80, cx = r - RR / 2, cy = r + RR * 3 / 4, size = cy - cx;
            double[] dAllch = new double[13 * size];
            for (int c = 0; c < 12; c++)
                for (int j = cx; j < cy; j++) dAllch[c * size + j - cx] = buf[j * 13 + c];
            for (int j = cx; j < cy; j++) dAllch[12 * size + j - cx] = buf[j * 13 + 1] + buf[j * 13 + 10];
            Type at = typeof(FormPQRST).Assembly.GetType("ECG.AnalisPQRST");
            object an = Activator.CreateInstance(at, size);
            at.GetMethod("SetDataValueC").Invoke(an, new object[] { dAllch, r - cx });
            at.GetMethod("Analysis_curr").Invoke(an, new object[] { size });
            PatientData.PatientData pd = new PatientData.PatientData();
            pd.nPointInSecond = Fs; pd.nRRms = 800; pd.sHeadRate = "75"; pd.sCommentLarg = "";
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            FormPQRST f = new FormPQRST(an, buf, r, 0) { Data_Freq = Fs };
            try
            {
                f.SetCurrChannel(1, cx, cy);
                f.SetDataValue(dAllch);
                f.SetPatData(pd);
                for (int i = 0; i < 12; i++)
                    for (int j = cx; j < cy; j++) f.p_dDataValue[i * size + j - cx] = buf[j * 13 + i];
                f.Show();
                Application.DoEvents();

                // Markers of lead II where the waves were put (samples in the window, R at 80): P begins
                // at 32, QRS at 72 and ends at 88, T peaks at 140 and ends at 160 (the end is found a little late).
                int[,] m = (int[,])at.GetField("Metka").GetValue(an);
                Assert.Equal(80, m[3, 1]);
                Assert.InRange(m[8, 1], 30, 34);
                Assert.InRange(m[9, 1], 70, 73);
                Assert.InRange(m[13, 1], 87, 92);
                Assert.InRange(m[7, 1], 139, 141);
                Assert.InRange(m[14, 1], 158, 170);

                // The interval line the window draws, with QTc over the RR of 0.8 s.
                double qt = (m[14, 1] - m[9, 1]) / (double)Fs;
                string line = "P-Q=" + ((m[9, 1] - m[8, 1]) / (double)Fs).ToString("0.000") + "s      QRS=" + ((m[13, 1] - m[9, 1]) / (double)Fs).ToString("0.000")
                    + "s      QT=" + qt.ToString("0.000") + "s      QTc(Bazett)=" + (qt / Math.Sqrt(0.8)).ToString("0.000")
                    + "s      QTc(Fridericia)=" + (qt / Math.Pow(0.8, 1.0 / 3.0)).ToString("0.000") + "s";
                var font = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Bold);
                MethodInfo interv = typeof(FormPQRST).GetMethod("DrawIntervMarker", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal(Band(1000, 80, 30, 50, g => g.DrawString(line, font, System.Drawing.Brushes.Black, 10, 30)),
                             Band(1000, 80, 30, 50, g => interv.Invoke(f, new object[] { g, 10, 8, System.Drawing.Color.Black })));

                // The axis: the standard formula on the QRS sums of leads I and III the window measures
                // lands on the built -15 degrees (left deviation).
                Func<int, double> qrs = c =>
                {
                    double b = (f.p_dDataValue[c * size + m[10, c]] + f.p_dDataValue[c * size + m[9, c]]) / 2;
                    return (f.p_dDataValue[c * size + m[2, c]] + f.p_dDataValue[c * size + m[3, c]] + f.p_dDataValue[c * size + m[6, c]] - 3 * b) / 100;
                };
                double alfa = Math.Atan((qrs(2) * 2 / qrs(0) + 1) / Math.Sqrt(3)) * 180 / Math.PI;
                Assert.InRange(alfa, -20, -10);
                var rm = new System.Resources.ResourceManager("ECG.Resource", typeof(FormPQRST).Assembly);
                string shown = " = " + alfa.ToString("0.0") + " " + rm.GetString("degree");
                string band = rm.GetString("leftEOS");
                MethodInfo axis = typeof(FormPQRST).GetMethod("DrawAlpha", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal(Band(1000, 40, 0, 40, g => { g.DrawString(shown, font, System.Drawing.Brushes.Black, 110f, 12f); g.DrawString(band, font, System.Drawing.Brushes.Black, 490f, 12f); }),
                             Band(1000, 40, 0, 40, g => { axis.Invoke(f, new object[] { g, 10, 10, System.Drawing.Color.Black }); g.FillRectangle(System.Drawing.Brushes.White, 0, 0, 110, 40); g.FillRectangle(System.Drawing.Brushes.White, 300, 0, 190, 40); }));

                // A multi-line conclusion without the doctor's line opens whole in the editor.
                pd.sCommentLarg = "Синусовый ритм\nЧСС 75";
                Field<ToolStripButton>(f, "ButtonEdit").PerformClick();
                string edited = Field<RichTextBox>(f, "textBox1").Text;
                Field<RichTextBox>(f, "textBox1").Visible = false; // closed unsaved: the window has no record file
                Assert.Equal("Синусовый ритм\nЧСС 75", edited);

                // A mark missing in the sum trace takes the mean of the leads that have it, and the
                // leads without it take the same: 100, 0, 104 give 102.
                object an2 = Activator.CreateInstance(at, size);
                int[,] m2 = (int[,])at.GetField("Metka").GetValue(an2);
                m2[9, 0] = 100; m2[9, 2] = 104;
                at.GetMethod("TestMetka_12", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(an2, new object[] { 9 });
                Assert.Equal(102, m2[9, 12]);
                Assert.Equal(102, m2[9, 1]);
            }
            finally
            {
                f.Close();
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
