using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The record viewer (DrawECG1) opened by the main window (FormMain.OpenECG) as an MDI child,
    /// on synthetic records in the .ecg layout: 400 Hz, 12 leads, type 13, a QRS every 0.8 s.
    /// </summary>
    public class ViewerTests : IDisposable
    {
        const int Fs = 400;
        readonly string dir;
        readonly System.Collections.Generic.List<double> beats = new System.Collections.Generic.List<double>();
        FormMain main;

        public ViewerTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "ViewerTests" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            SettingApp.set.Filters = 0;
            SettingApp.set.flExpertOnOff = false;
            SettingApp.set.nSizeFragment = 60;
            SettingApp.set.Amplification = 4;
            SettingApp.set.SpeedPaper = 25;
            SettingApp.set.flPanelToolDown = true;
        }

        public void Dispose()
        {
            if (main != null)
                UiThread.Invoke(() => main.Close());
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// A record: 516-byte header (type 13, 24 bytes per packet, 12 leads, 400 Hz, 10.03.2024 9:05),
        /// then 25-byte frames. noise50 adds a 50 Hz sine of that amplitude to lead I; premature &gt; 0
        /// makes the beat after beat number premature come at 0.55 RR, the next one at 1.45 RR.
        /// </summary>
        string MakeRecord(int secs, double noise50, int premature = 0)
        {
            byte[] hdr = new byte[516];
            Action<int, int> i32 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Action<int, short> i16 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Encoding cp = Encoding.GetEncoding(1251);
            i32(4, 13); i32(40, 24);
            cp.GetBytes("Тестов Т.Т.").CopyTo(hdr, 90);
            cp.GetBytes("нет").CopyTo(hdr, 52);
            i32(140, 1980); i32(144, 6); i32(148, 15);
            int n = secs * Fs;
            i32(356, n * 25); i32(360, 12); i32(372, Fs);
            i16(378, 2024); i16(380, 3); i16(384, 10); i16(386, 9); i16(388, 5);
            byte[] file = new byte[516 + n * 25];
            hdr.CopyTo(file, 0);
            beats.Clear();
            for (double b = 0.3; b < secs; )
            {
                beats.Add(b);
                b += beats.Count == premature ? 0.44 : beats.Count == premature + 1 && premature > 0 ? 1.16 : 0.8;
            }
            int next = 0;
            for (int i = 0; i < n; i++)
            {
                double t = i / (double)Fs;
                while (next + 1 < beats.Count && Math.Abs(beats[next + 1] - t) < Math.Abs(beats[next] - t)) next++;
                double qrs = 100 * Math.Exp(-Math.Pow((t - beats[next]) / 0.012, 2));
                file[516 + i * 25] = 3;
                for (int k = 0; k < 12; k++)
                {
                    double v = qrs * (0.5 + k / 12.0);
                    if (k == 0) v += noise50 * Math.Sin(2 * Math.PI * 50 * i / Fs);
                    BitConverter.GetBytes((short)Math.Round(v)).CopyTo(file, 516 + i * 25 + 1 + 2 * k);
                }
            }
            string path = dir + "2024-3-10 9-5_1.ecg";
            File.WriteAllBytes(path, file);
            return path;
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        static void Call(DrawECG1 v, string name)
        {
            typeof(DrawECG1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(v, new object[] { v, EventArgs.Empty });
        }

        DrawECG1 Open(string path)
        {
            DrawECG1 v = null;
            UiThread.Invoke(() =>
            {
                main = new FormMain();
                main.Show();
                v = main.OpenECG(path);
            });
            WaitLoaded(v, null);
            return v;
        }

        /// <summary>Waits until the viewer shows a fragment loaded into a buffer other than oldBuf.</summary>
        static void WaitLoaded(DrawECG1 v, float[] oldBuf)
        {
            for (int t = 0; t < 300; t++)
            {
                bool done = false;
                UiThread.Invoke(() => done = Field<bool>(v, "flLoadFileYes") && !Field<System.Windows.Forms.Timer>(v, "timerDisp").Enabled
                    && Field<float[]>(v, "BufRealDataFragm") != null && Field<float[]>(v, "BufRealDataFragm") != oldBuf);
                if (done)
                    return;
                Thread.Sleep(100);
            }
            throw new TimeoutException("the record was not shown");
        }

        /// <summary>A timer that clicks OK once in each print dialog (with «Print to file» when toFile)
        /// and shows every other open form to see, five times a second.</summary>
        static System.Windows.Forms.Timer WatchForms(Action<Form> see, bool toFile = false)
        {
            var answered = new System.Collections.Generic.HashSet<Form>();
            var t = new System.Windows.Forms.Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                Form[] forms = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
                foreach (Form form in forms)
                    if (form.Text == "Print" && form.AcceptButton != null)
                    {
                        if (!answered.Add(form)) continue;
                        foreach (Control box in form.Controls)
                            foreach (Control c in box.Controls)
                                if (toFile && c is CheckBox && c.Text.StartsWith("Print to")) ((CheckBox)c).Checked = true;
                        form.AcceptButton.PerformClick();
                    }
                    else see(form);
            };
            t.Start();
            return t;
        }

        /// <summary>RMS of lead I over samples [from, to) of the loaded fragment.</summary>
        static double Rms(float[] buf, int from, int to)
        {
            double s = 0;
            for (int i = from; i < to; i++) s += buf[i * 13] * buf[i * 13];
            return Math.Sqrt(s / (to - from));
        }

        [Fact]
        public void OpeningARecordDrawsItAndFillsTheLabels()
        {
            DrawECG1 v = Open(MakeRecord(10, 0));
            UiThread.Invoke(() =>
            {
                Assert.Equal("00:00:10", Field<ToolStripLabel>(v, "LabelRecordTime").Text);
                Assert.Equal("09:05 10-03-2024", Field<ToolStripLabel>(v, "LabelTimeWrite").Text);
                Assert.StartsWith("Тестов Т.Т.", v.Text);
                Assert.False(string.IsNullOrEmpty(Field<ToolStripLabel>(v, "labelDevice").Text));
                Assert.Same(main, v.MdiParent);

                // R peaks found over the whole record: one every 0.8 s.
                PatientData.PatientData pd = Field<PatientData.PatientData>(v, "patData");
                Assert.InRange(pd.PositionRRcomlexes.Count, 11, 13);

                // The traces are in the screen image, in the trace colour.
                Bitmap bmp = Field<Bitmap>(v, "offScreenBmp");
                int line = SettingApp.setcolor.Line.ToArgb(), n = 0;
                for (int x = 100; x < bmp.Width - 100; x += 2)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == line) n++;
                Assert.True(n > 500, "trace pixels: " + n);
            });
        }

        [Fact]
        public void The50HzFilterReloadsTheRecordAndStaysOn()
        {
            DrawECG1 v = Open(MakeRecord(10, 30));
            float[] before = null;
            UiThread.Invoke(() => before = Field<float[]>(v, "BufRealDataFragm"));
            // Between beats (0.5-0.7 s of each 0.8 s) lead I is the 50 Hz sine alone: RMS 30/sqrt(2).
            Assert.InRange(Rms(before, 2 * Fs + 200, 2 * Fs + 280), 18, 24);

            UiThread.Invoke(() => Call(v, "MenuItem50Hz_Click"));
            WaitLoaded(v, before);

            float[] after = null;
            UiThread.Invoke(() => after = Field<float[]>(v, "BufRealDataFragm"));
            Assert.True(Rms(after, 2 * Fs + 200, 2 * Fs + 280) < 5, "50 Hz left: " + Rms(after, 2 * Fs + 200, 2 * Fs + 280));
            Assert.NotEqual(0u, SettingApp.set.Filters & 0x400);

            // Off and on again in a row: the record is shown once both reloads are done, filtered as before.
            float[] on = after;
            UiThread.Invoke(() => { Call(v, "MenuItem50Hz_Click"); Call(v, "MenuItem50Hz_Click"); });
            WaitLoaded(v, on);
            UiThread.Invoke(() => after = Field<float[]>(v, "BufRealDataFragm"));
            Assert.Equal(on, after);
        }

        [Fact]
        public void DeletingTheCurrentEcgRemovesTheFileAndClosesTheWindow()
        {
            string path = MakeRecord(10, 0);
            DrawECG1 v = Open(path);
            UiThread.Invoke(() =>
            {
                // Answers «Да» in the confirmation box.
                System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 200 };
                t.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.GetType().Name.Contains("MessageBox"))
                        {
                            t.Stop();
                            form.DialogResult = DialogResult.Yes;
                            return;
                        }
                };
                t.Start();
                Call(v, "удалениеТекущейЭКГToolStripMenuItem_Click");
                t.Dispose();
            });
            Assert.False(File.Exists(path));
            bool closed = false;
            for (int i = 0; i < 50 && !closed; i++)
            {
                Thread.Sleep(100);
                UiThread.Invoke(() => closed = v.IsDisposed);
            }
            Assert.True(closed);
        }

        [Fact]
        public void ExpertReportListsThePrematureBeatInTheFindingsPanel()
        {
            string oldWork = SettingApp.WorkDirectory;
            bool oldJump = SettingApp.set.flJumpExpert;
            SettingApp.WorkDirectory = dir;
            try
            {
                // 90 s, beat 40 followed by a premature beat; the expert base (ExpertDat.ecs) is empty.
                DrawECG1 v = Open(MakeRecord(90, 0, 40));
                UiThread.Invoke(() => Call(v, "построениеОтчетаToolStripMenuItem_Click"));
                bool running = true;
                for (int i = 0; i < 600 && running; i++)
                {
                    Thread.Sleep(100);
                    UiThread.Invoke(() => running = Field<bool>(v, "flDrawOsciloscop") || Field<System.ComponentModel.BackgroundWorker>(v, "bwExpert").IsBusy);
                }
                Assert.False(running);

                UiThread.Invoke(() =>
                {
                    Call(v, "toolStripButtonBildReportExpert_Click");
                    Assert.True(Field<Panel>(v, "panelListExpert").Visible);
                    DataGridView grid = Field<DataGridView>(v, "dataGridViewListExpert");
                    Assert.Equal(1, grid.Rows.Count);
                    // The finding is the beat after the premature one (its RR differs from the rest).
                    int pos = (int)Convert.ToDouble(grid.Rows[0].Cells[1].Value);
                    Assert.InRange(pos, (int)(beats[41] * Fs) - 20, (int)(beats[41] * Fs) + 20);
                    Assert.False(string.IsNullOrEmpty(grid.Rows[0].Cells[0].Value as string));

                    // «Показать только эту аритмию» with no row selected leaves the list as it is.
                    grid.ClearSelection();
                    Call(v, "ToolStripMenuItemDispSelectAritm_Click");
                    Assert.Equal(1, grid.Rows.Count);
                });
            }
            finally
            {
                SettingApp.WorkDirectory = oldWork;
                SettingApp.set.flJumpExpert = oldJump;
                SettingApp.set.flExpertOnOff = false;
            }
        }

        [Fact]
        public void PrintAfterAPreviewReachesThePrinter()
        {
            DrawECG1 v = Open(MakeRecord(20, 0));
            // The CUPS printer PDF writes each job into ~/PDF.
            string pdf = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Func<int> pdfs = () => Directory.Exists(pdf) ? Directory.GetFiles(pdf, "*.pdf").Length : 0;
            int before = pdfs();
            UiThread.Invoke(() =>
            {
                PrintDocument pd = Field<PrintDocument>(v, "pd");
                // The preview is closed once it has drawn its page.
                System.Windows.Forms.Timer t = WatchForms(f => { if (f is PrintPreviewDialog && f.Visible && pd.PrintController.IsPreview) f.Close(); });
                Call(v, "btnPrint_Click");
                Call(v, "MenuItemPreview_Click");
                Call(v, "btnPrint_Click");
                Call(v, "btnPrint_Click");
                t.Dispose();
            });
            for (int i = 0; i < 100 && pdfs() == before; i++) Thread.Sleep(200);
            Assert.True(pdfs() > before, "no PDF came out");
        }

        [Fact]
        public void PqrstPagePrintsBeforeTheViewerPrintsItsStrip()
        {
            DrawECG1 v = Open(MakeRecord(20, 0));
            var order = new System.Collections.Generic.List<string>();
            UiThread.Invoke(() =>
            {
                SettingApp.set.nReport = 0;
                Field<PrintDocument>(v, "pd").BeginPrint += (s, e) => order.Add("strip");
                FormPQRST pq = null;
                // «Печать» in the PQRST window, once it is shown; the timer answers both print dialogs.
                System.Windows.Forms.Timer t = WatchForms(f =>
                {
                    if (pq != null || !(f is FormPQRST)) return;
                    pq = (FormPQRST)f;
                    Field<PrintDocument>(pq, "printDocument1").EndPrint += (s, e) => order.Add("pqrst");
                    pq.BeginInvoke((Action)(() => typeof(FormPQRST).GetMethod("PrintToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pq, new object[] { pq, EventArgs.Empty })));
                });
                Call(v, "OnBtnPQRST");
                Call(v, "OnBtnPQRST");
                t.Dispose();
            });
            Assert.Equal(new[] { "pqrst", "strip" }, order);
        }

        [Fact]
        public void LandscapePageHasTheLastLeadAndTheHeartRateOnTheSheet()
        {
            DrawECG1 v = Open(MakeRecord(20, 0));
            string ps = dir + "page.ps";
            UiThread.Invoke(() =>
            {
                SettingApp.set.flPrintLandscape = true;
                Field<PrintDocument>(v, "pd").PrinterSettings.PrintFileName = ps;
                System.Windows.Forms.Timer t = WatchForms(f => { }, true);
                Call(v, "btnPrint_Click");
                Call(v, "btnPrint_Click");
                t.Dispose();
            });
            // The texts cairo wrote on the sheet (it leaves out what falls off it), each from its
            // "size 0 0 -size x y Tm", with their Latin letters and digits ("V6" is [( )-24(V)-23(6)]TJ).
            string page = File.ReadAllText(ps);
            Assert.Contains("%%DocumentMedia: 297x210mm 841 595", page);
            var texts = new System.Collections.Generic.List<string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(page, @" Tm\n|\((.)\)"))
                if (m.Value == " Tm\n") texts.Add(""); else if (texts.Count > 0) texts[texts.Count - 1] += m.Groups[1].Value;
            // The last lead and «ЧСС 75» at the right end of the grid.
            Assert.Contains(" V6", texts);
            Assert.Contains(" 75", texts);
        }

        [Fact]
        public void PrintingATenSecondRecordGivesAPage()
        {
            // High-pass 2,3 s and low-pass 15 Гц, named in the page's header.
            SettingApp.set.Filters = 2048 | 32;
            DrawECG1 v = Open(MakeRecord(10, 0));
            string ps = dir + "page.ps";
            var errors = new System.Collections.Generic.List<string>();
            UiThread.Invoke(() =>
            {
                Field<PrintDocument>(v, "pd").PrinterSettings.PrintFileName = ps;
                // A failed page shows its error in a message box, which is noted and closed.
                System.Windows.Forms.Timer t = WatchForms(f => { if (f.Text.StartsWith("Error") && errors.Count < 10) { errors.Add(f.Text); f.Close(); } }, true);
                Call(v, "btnPrint_Click");
                Call(v, "btnPrint_Click");
                t.Dispose();
            });
            Assert.Empty(errors);
            Assert.Contains("showpage", File.ReadAllText(ps));
            Assert.Contains("ФВЧ=2,3 с,ФНЧ=15 Гц", Field<PatientData.PatientData>(v, "patData").sHeaderPrintPage);
        }
    }
}
