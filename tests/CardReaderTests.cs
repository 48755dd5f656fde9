using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// SD-card import (FormFileCardReader): a card folder holding one raw recording of 13-byte frames
    /// is imported under a new patient into a temp database.
    /// </summary>
    public class CardReaderTests : IDisposable
    {
        readonly string temp = Path.Combine(Path.GetTempPath(), "ecg-card-" + Guid.NewGuid().ToString("N"));
        readonly string savedDb = SettingApp.set.DataBasePath;

        public void Dispose()
        {
            SettingApp.set.DataBasePath = savedDb;
            PatientData.WorkDirectories.DataBasePath = savedDb;
            Directory.Delete(temp, true);
        }

        /// <summary>One frame: FF FE, low bytes of codes 0-3, their high bits, the same for 4-7, count of 1-bits.</summary>
        static byte[] Frame(int[] codes)
        {
            byte[] b = new byte[13];
            b[0] = 0xFF; b[1] = 0xFE;
            for (int g = 0; g < 2; g++)
                for (int k = 0; k < 4; k++)
                {
                    b[2 + g * 5 + k] = (byte)codes[g * 4 + k];
                    b[6 + g * 5] |= (byte)(((codes[g * 4 + k] >> 8) & 3) << (2 * k));
                }
            for (int i = 2; i < 12; i++)
                for (int v = b[i]; v != 0; v >>= 1) b[12] += (byte)(v & 1);
            return b;
        }

        static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        [Fact]
        public void ImportFilesRecordUnderNewPatientAndClearsCard()
        {
            string card = Path.Combine(temp, "card");
            string db = Path.Combine(temp, "DB1") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(card);
            SettingApp.set.DataBasePath = db;
            PatientData.WorkDirectories.DataBasePath = db;

            // 3 s at 400 frames/s, one beat a second: an R wave of 150 units at sample 120 in lead I
            // (code 5, 0.6 of it) and lead II (code 7); V1..V6 (codes 0, 4, 2, 6, 1, 3) stay at zero.
            int n = 1200;
            using (FileStream fs = File.Create(Path.Combine(card, "rec001.ecg")))
                for (int i = 0; i < n; i++)
                {
                    double r = 150 * Math.Exp(-Math.Pow(((i % 400) - 120) / 5.0, 2));
                    int[] codes = { 512, 512, 512, 512, 512, 512 + (int)(0.6 * r), 512, 512 + (int)r };
                    byte[] f = Frame(codes);
                    // Frame 600 comes with a wrong checksum.
                    if (i == 600) f[12]++;
                    fs.Write(f, 0, f.Length);
                }
            DateTime when = new DateTime(2025, 5, 12, 9, 30, 0);
            File.SetLastWriteTime(Path.Combine(card, "rec001.ecg"), when);

            FormFileCardReader form = null;
            DataGridView grid = null;
            UiThread.Invoke(() =>
            {
                form = new FormFileCardReader(card, new PatientData.PatientData() { sArterialPressure = "" });
                form.Show();
                grid = (DataGridView)Field(form, "dataGridView1");
            });
            int rows = 0;
            for (int i = 0; i < 100 && rows == 0; i++)
            {
                Thread.Sleep(100);
                UiThread.Invoke(() => rows = grid.Rows.Count);
            }
            Assert.Equal(1, rows);
            UiThread.Invoke(() =>
            {
                Assert.Equal("0:0:3", grid.Rows[0].Cells[1].Value);
                ((TextBox)Field(form, "textBoxNamePatient")).Text = "Сидорова А.Б.";
                ((ComboBox)Field(form, "comboBoxGender")).SelectedIndex = (int)Gender.Female;
                ((DateTimePicker)Field(form, "dateTimePickerBornPatient")).Value = new DateTime(1975, 3, 8);
                ((Button)Field(form, "buttonCopy")).PerformClick();
                form.Close();
            });

            // Load leaves the database path as it was (it used to upper-case it).
            Assert.Equal(db, SettingApp.set.DataBasePath);
            Assert.Empty(Directory.GetFiles(card));
            string rec = Path.Combine(db, "Сидорова А.Б._1975-3-8_Ж_нет", "2025-5-12 9-30_нет.ecg");
            Assert.True(File.Exists(rec));

            PatientData.PatientData pd = new PatientData.PatientData();
            pd.ParseHeaderFile(rec);
            Assert.Equal("Сидорова А.Б.", pd.sNamePatient);
            Assert.Equal("Ж", pd.sGender);
            Assert.Equal(new[] { 1975, 3, 8 }, new[] { pd.BornYear, pd.BornMonth, pd.BornDay });
            Assert.Equal(new[] { 2025, 5, 12, 9, 30 }, new[] { pd.WriteYear, pd.WriteMonth, pd.WriteDay, pd.WriteHour, pd.WriteMinute });
            Assert.Equal("нет", pd.sClinic);
            Assert.Equal("нет", pd.sKodSearch);
            Assert.Equal(new[] { 13, 12, 400, 24 }, new[] { pd.nTypeDevice, pd.m_iNumChannels, pd.nPointInSecond, pd.nBytesInPocket });

            // One 25-byte sample per frame: marker 3 (4 after a wrong checksum), then I, II, III, aVR, aVL, aVF, V1..V6.
            byte[] data = File.ReadAllBytes(rec);
            Assert.Equal(516 + n * 25, data.Length);
            Func<int, int, short> lead = (s, l) => BitConverter.ToInt16(data, 516 + s * 25 + 1 + l * 2);
            for (int s = 0; s < n; s++)
            {
                Assert.Equal(s == 600 ? 4 : 3, data[516 + s * 25]);
                Assert.InRange(lead(s, 2) - (lead(s, 1) - lead(s, 0)), -1, 1);
            }
            // In the last second, after the filters settle, lead II peaks at the R wave.
            int peak = 800;
            for (int s = 800; s < n; s++)
                if (lead(s, 1) > lead(peak, 1)) peak = s;
            Assert.Equal(920, peak);
            Assert.InRange(lead(peak, 1) - lead(peak - 60, 1), 120, 160);
            Assert.InRange(lead(peak, 0) - lead(peak - 60, 0), 70, 100);
        }
    }
}
