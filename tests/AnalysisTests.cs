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

        /// <summary>The screen scale the viewer sets before it opens any analysis window (DrawECG1.3.cs:118-128).</summary>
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

        /// <summary>As DrawECG1.9.cs:160 opens it: the fragment and the start 120 samples before the R peak.</summary>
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
            }
            finally
            {
                SettingApp.WorkDirectory = saved;
            }
        }
    }
}
