/*
 * Drives four viewer dialogs the way the viewer's menu handlers would, each on the shared UI
 * thread: the spectrum form, trend removal on a record file, the patient journal and the
 * print-settings form. Records come from MakeRecord in fresh temporary folders. Each test checks
 * what the dialog changed by reading it back: a label, the rewritten samples, a reparsed header or
 * a reloaded settings file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The viewer's dialogs, driven as DrawECG1 drives them, on records made here (layout of the .ecg file:
    /// 516-byte header, then 25-byte frames of a marker byte and 12 int16 samples).
    /// </summary>
    public class ViewerDialogsTests
    {
        /// <summary>
        /// Sampling rate in samples per second, also written into each record's header at offset
        /// 372.
        /// </summary>
        const int Fs = 400;

        /// <summary>
        /// Writes seconds × 400 frames, where sample(i, c) gives sample i of lead c, rounded to
        /// int16; 12 seconds make 4800 frames and 120000 data bytes, stored at offset 356. An
        /// optional tail follows the frames, its length stored at offset 448. The file name follows
        /// the start date and time written from offset 378.
        /// </summary>
        static string MakeRecord(string dir, int seconds, Func<int, int, double> sample, byte[] tail = null)
        {
            byte[] hdr = new byte[516];
            Action<int, int> i32 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Action<int, short> i16 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Encoding cp = Encoding.GetEncoding(1251);
            i32(4, 13);
            i32(40, 24);
            cp.GetBytes("Иванов И.И.").CopyTo(hdr, 90);
            i32(140, 1980); i32(144, 6); i32(148, 15);
            int n = seconds * Fs;
            i32(356, n * 25); i32(360, 12); i32(372, Fs);
            i16(378, 2024); i16(380, 3); i16(384, 10); i16(386, 9); i16(388, 5);
            if (tail != null) i32(448, tail.Length);
            string file = Path.Combine(dir, "2024-3-10 9-5_1.ecg");
            using (var fs = new FileStream(file, FileMode.Create))
            {
                fs.Write(hdr, 0, 516);
                byte[] frame = new byte[25];
                for (int i = 0; i < n; i++)
                {
                    // Every seventh frame gets marker 4 and the rest 3, so the trend test can see
                    // that markers survive the rewrite.
                    frame[0] = (byte)(i % 7 == 0 ? 4 : 3);
                    for (int c = 0; c < 12; c++)
                        BitConverter.GetBytes((short)Math.Round(sample(i, c))).CopyTo(frame, 1 + c * 2);
                    fs.Write(frame, 0, 25);
                }
                if (tail != null) fs.Write(tail, 0, tail.Length);
            }
            return file;
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ecg-i6-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Searches nested controls by name and takes the first match; a missing name throws.
        /// </summary>
        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        [Fact]
        public void SpectrumOfSineInTempDataPeaksAtItsFrequency()
        {
            UiThread.Invoke(() => {
            // As DispSpectrAnalis: one second of one lead, raw units divided by 300.
            FormSpectrAnalis fs = new FormSpectrAnalis();
            // Divided by 300, the terms give an offset of about 0.067, 0.5 at 17 Hz and 0.1 at 50
            // Hz, so 17 Hz is the largest and reads as amplitude 0.500. One second holds whole
            // cycles of both tones.
            for (int j = 0; j < Fs; j++)
                fs.TempData[j] = (float)(20 + 150 * Math.Sin(2 * Math.PI * 17 * j / Fs) + 30 * Math.Sin(2 * Math.PI * 50 * j / Fs)) / 300f;
            fs.nChannels = 12;
            fs.MAX_NUMDATA_SPECTR = Fs;
            fs.NUM_FREQ_SPECTR = 80;
            fs.Show();
            // Lets the shown form process its pending messages so the peak label is filled before
            // it is read.
            Application.DoEvents();
            string peak = Find<Label>(fs, "labelPeak").Text;
            fs.Close();
            Assert.StartsWith("Максимум: 17 Гц, амплитуда 0.500", peak);
            });
        }

        [Fact]
        public void TrendRemovalFlattensSlowRampInRecordFile()
        {
            UiThread.Invoke(() => {
            string dir = TempDir();
            // The tail is a tick count and a short UTF-16 text after the frames; trend removal
            // must leave it byte for byte.
            byte[] tail = new byte[88];
            BitConverter.GetBytes(new DateTime(2024, 3, 10, 9, 5, 3).Ticks).CopyTo(tail, 0);
            Encoding.Unicode.GetBytes("хвост").CopyTo(tail, 8);
            // A 10 Hz wave of 60 units riding on a ramp of 30 units per second, the same in every lead.
            string file = MakeRecord(dir, 12, (i, c) => 30.0 * i / Fs + 60 * Math.Sin(2 * Math.PI * 10 * i / Fs), tail);
            byte[] before = File.ReadAllBytes(file);

            FormWaitTrendFile frm = new FormWaitTrendFile(file);
            Assert.Equal(DialogResult.OK, frm.ShowDialog());

            byte[] after = File.ReadAllBytes(file);
            Assert.Equal(before.Length, after.Length);
            Func<int, int, short> at = (i, c) => BitConverter.ToInt16(after, 516 + i * 25 + 1 + c * 2);
            Func<int, int, double> mean = (sec, c) => Enumerable.Range(sec * Fs, Fs).Average(i => at(i, c));
            // Leads 0, 5 and 10 are checked. Untouched, second 1 would average 30 × 599.5 / 400 ≈
            // 45 and second 10 about 315. The 10 Hz wave averages to zero over a second, so means
            // within ±3 show the ramp is gone along the whole file.
            for (int c = 0; c < 12; c += 5)
            {
                Assert.InRange(mean(1, c), -3, 3);
                Assert.InRange(mean(10, c), -3, 3);
            }
            // The wave itself stays.
            Assert.InRange(Enumerable.Range(5 * Fs, Fs).Max(i => at(i, 3)), 50, 70);
            // Every 997th frame's marker byte is compared; only the samples may change.
            for (int i = 0; i < 12 * Fs; i += 997)
                Assert.Equal(before[516 + i * 25], after[516 + i * 25]);
            Assert.Equal(before.Skip(516 + 12 * Fs * 25), after.Skip(516 + 12 * Fs * 25));
            Directory.Delete(dir, true);
            });
        }

        [Fact]
        public void DiaryEntryAddedInJournalIsReadBackFromRecord()
        {
            UiThread.Invoke(() => {
            string dir = TempDir();
            string file = MakeRecord(dir, 20, (i, c) => 0);
            var patData = new PatientData.PatientData();
            patData.ParseHeaderFile(file);
            // An artefact of length 200 goes in so that its saving alongside the journal can be
            // checked.
            patData.listPointsArtefact.Add(new PatientData.PointArtefact(1000, 200));

            FormPatientJournal frm = new FormPatientJournal(patData, file);
            DateTime when = DateTime.MinValue;
            // Once the modal dialog is visible, the handler keeps the picker's time, types an
            // entry, adds it and confirms with OK.
            frm.Shown += (s, e) =>
            {
                when = Find<DateTimePicker>(frm, "dateTimePicker1").Value;
                Find<TextBox>(frm, "textBoxText").Text = "Боль за грудиной после подъёма";
                Find<Button>(frm, "buttonAdd").PerformClick();
                Find<Button>(frm, "buttonOK").PerformClick();
            };
            Assert.Equal(DialogResult.OK, frm.ShowDialog());

            var read = new PatientData.PatientData();
            read.ParseHeaderFile(file);
            Assert.Single(read.listJournal);
            Assert.Equal("Боль за грудиной после подъёма", read.listJournal[0].sTxt.TrimEnd('\0'));
            Assert.Equal(when, read.listJournal[0].dt);
            // The picker's default time falls within the record's 20 seconds counted from the
            // start time in its header.
            Assert.InRange(when, new DateTime(2024, 3, 10, 9, 5, 0), new DateTime(2024, 3, 10, 9, 5, 20));
            // The artefact saved with it keeps its length.
            Assert.Equal(200, read.listPointsArtefact[0].length);
            Directory.Delete(dir, true);
            });
        }

        [Fact]
        public void PrintSettingsChosenInFormSetPrintReachSettingsFile()
        {
            UiThread.Invoke(() => {
            string dir = TempDir();
            // The global settings are swapped for ones bound to a temporary file and restored in
            // finally, so later tests see the originals.
            SettingsECG saved = SettingApp.set;
            try
            {
                string path = Path.Combine(dir, "settings.txt");
                SettingApp.set = new SettingsECG(path);
                // Set with alpha 0; after saving and reloading, the same RGB comes back with alpha
                // 255, as the last assertion checks.
                SettingApp.set.ColorGridPrint = Color.FromArgb(0, 10, 20, 30);

                // As настройкиПечатиToolStripMenuItem_Click.
                FormSetPrint print = new FormSetPrint {
                    nLinewidth = SettingApp.set.printpixel,
                    nGridwidth = SettingApp.set.GridPrintWidth,
                    colorGrid = SettingApp.set.ColorGridPrint
                };
                print.Shown += (s, e) =>
                {
                    // The third radio button gives line width 3 and the grid spinner gives 2, both
                    // checked after the file is reloaded.
                    Find<RadioButton>(print, "radioButton3").Checked = true;
                    Find<NumericUpDown>(print, "numericUpDownGrid").Value = 2;
                    Find<Button>(print, "buttonOK").PerformClick();
                };
                // Copies the dialog's values back and saves them, as the menu handler does on OK.
                if (print.ShowDialog() == DialogResult.OK)
                {
                    SettingApp.set.printpixel = print.nLinewidth;
                    SettingApp.set.GridPrintWidth = print.nGridwidth;
                    SettingApp.set.ColorGridPrint = print.colorGrid;
                    SettingApp.set.Save();
                }

                SettingsECG fromFile = new SettingsECG(path);
                Assert.Equal(3, fromFile.printpixel);
                Assert.Equal(2, fromFile.GridPrintWidth);
                Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), fromFile.ColorGridPrint.ToArgb());
            }
            finally
            {
                SettingApp.set = saved;
                Directory.Delete(dir, true);
            }
            });
        }
    }
}
