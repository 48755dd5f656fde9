/*
 * Builds a throwaway database tree of six small record files in a fresh temp folder, opens the
 * statistics form on it on the shared UI thread, and checks its labels and grids before and after
 * a date filter, the HTML pathology report it writes, and the page it prints to a PostScript file.
 * The constructor lays out the files and a three-entry pathology list, and Dispose removes the
 * whole folder. Modal dialogs are answered by WinForms timers started before the click that opens
 * them, because that click returns only after the dialog closes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The statistics window on a database tree made here: databases DB1 and DB2, three patients,
    /// records in 2023 and 2024, one record copied into DB2 (same name and size), pathology codes
    /// 1, 3 and 5 in the record names.
    /// </summary>
    public class StatisticsTests : IDisposable
    {
        readonly string temp;
        readonly string dbPath;
        readonly string pathologies;

        public StatisticsTests()
        {
            // xUnit makes a new instance for each test, so each test gets its own tree, and
            // Dispose deletes it.
            temp = Path.Combine(Path.GetTempPath(), "ecg-stat-" + Guid.NewGuid().ToString("N"));
            string db1 = Path.Combine(temp, "DataBase", "DB1");
            string db2 = Path.Combine(temp, "DataBase", "DB2");
            Record(db1, "Иванов_1960-3-7_М_ФАП Березовка", "2023-5-10 9-30_1.ecg", 100);
            Record(db1, "Иванов_1960-3-7_М_ФАП Березовка", "2024-2-14 14-05_3.ecg", 200);
            Record(db1, "Петрова_1975-11-2_Ж_ФАП Липовка", "2023-8-1 10-15_5.ecg", 150);
            Record(db1, "Петрова_1975-11-2_Ж_ФАП Липовка", "2024-6-20 11-00_1.ecg", 120);
            Record(db2, "Сидоров_1948-1-25_М_ФАП Березовка", "2024-3-3 8-45_3.ecg", 300);
            // Same name and size as the DB1 file, so the expected counts treat it as one record:
            // six files, but five records and three patients.
            Record(db2, "Петрова_1975-11-2_Ж_ФАП Липовка", "2024-6-20 11-00_1.ecg", 120);
            // The form gets DB1 with a trailing separator, yet the expected grids list DB2 as
            // well.
            dbPath = db1 + Path.DirectorySeparatorChar;
            pathologies = Path.Combine(temp, "pathologies.xml");
            File.WriteAllText(pathologies, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Pathologies>\n" +
                "  <Pathology Code=\"1\" Name=\"Норма\" Description=\"\" />\n" +
                "  <Pathology Code=\"3\" Name=\"Фибрилляция\" Description=\"\" />\n" +
                "  <Pathology Code=\"5\" Name=\"Мерцание предсердий\" Description=\"\" />\n</Pathologies>\n");
        }

        /// <summary>
        /// Record names start with date and time and end with the pathology code after the
        /// underscore; the contents are zero bytes of the given size.
        /// </summary>
        static void Record(string db, string patient, string file, int size)
        {
            string dir = Path.Combine(db, patient);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, file), new byte[size]);
        }

        public void Dispose()
        {
            Directory.Delete(temp, true);
        }

        static T Find<T>(Form f, string name) where T : Control
        {
            // Searches nested controls too; Single throws unless exactly one control has that
            // name.
            return (T)f.Controls.Find(name, true).Single();
        }

        /// <summary>Grid rows as "col0=col1/col2", sorted, so the scan order of folders does not matter.</summary>
        static string Rows(Form f, string grid)
        {
            return string.Join("; ", Find<DataGridView>(f, grid).Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value + "/" + r.Cells[2].Value).OrderBy(s => s, StringComparer.Ordinal));
        }

        /// <summary>
        /// Sets both pickers and applies them with the filter button; the "to" values end at
        /// 23:59:59 so records on the last day count.
        /// </summary>
        static void SetPeriod(Form f, DateTime from, DateTime to)
        {
            Find<DateTimePicker>(f, "dtpFrom").Value = from;
            Find<DateTimePicker>(f, "dtpTo").Value = to;
            Find<Button>(f, "btSetFilter").PerformClick();
        }

        [Fact]
        public void ScanCountsPatientsAndRecordsOnceAndTheFilterNarrowsThem()
        {
            UiThread.Invoke(() =>
            {
                using (FormStatist f = new FormStatist(new CultureInfo("ru-RU"), dbPath, "ГБ №1", pathologies))
                {
                    f.Show();
                    Assert.Equal("3", Find<Label>(f, "lbPatients").Text);
                    Assert.Equal("5", Find<Label>(f, "lbRecords").Text);
                    // the copy in DB2: one more patient folder and one more file than distinct ones
                    Assert.Equal("1", Find<Label>(f, "lbFolders").Text);
                    Assert.Equal("1", Find<Label>(f, "lbFiles").Text);
                    // Each row is name=patients/records: DB1 has two patients and four files, and
                    // DB2 has Сидоров and the copy of Петрова.
                    Assert.Equal("DB1=2/4; DB2=2/2", Rows(f, "dgvDBs"));
                    // 2024 has three patients and three records, because the copied Петрова record
                    // is counted once.
                    Assert.Equal("2023=2/2; 2024=3/3", Rows(f, "dgvYears"));
                    Assert.Equal("ФАП Березовка=2/3; ФАП Липовка=1/2", Rows(f, "dgvClinics"));
                    // Code 1 matches two records (Иванов 2023 and Петрова 2024) and code 3 matches
                    // two (Иванов 2024 and Сидоров).
                    Assert.Equal("Мерцание предсердий=1/1; Норма=2/2; Фибрилляция=2/2", Rows(f, "dgvPathologies"));

                    // Only Иванов 2024-2-14 and Сидоров 2024-3-3 fall in this window, both from
                    // ФАП Березовка and both code 3.
                    SetPeriod(f, new DateTime(2024, 1, 1), new DateTime(2024, 3, 31, 23, 59, 59));
                    Assert.Equal("2", Find<Label>(f, "lbPatientsFilter").Text);
                    Assert.Equal("2", Find<Label>(f, "lbRecordsFilter").Text);
                    Assert.Equal("ФАП Березовка=2/2", Rows(f, "dgvClinics"));
                    // Here the first number counts records in the period and the second counts all
                    // records, so codes 1 and 5 show zero in the period.
                    Assert.Equal("Мерцание предсердий=0/1; Норма=0/2; Фибрилляция=2/2", Rows(f, "dgvPathologies"));
                    // years and databases stay all-time
                    Assert.Equal("2023=2/2; 2024=3/3", Rows(f, "dgvYears"));
                    f.Close();
                }
            });
        }

        /// <summary>
        /// The report button, the options dialog answered with both reports, and the pathology report
        /// read back from its cp1251 file: per block, records in the period and in all, a copy once.
        /// </summary>
        [Fact]
        public void PathologyReportCountsRecordsPerSendingPointInThePeriod()
        {
            string reports = null;
            // Set one second back so that a report written within this second still passes the
            // write-time filter below.
            DateTime started = DateTime.Now.AddSeconds(-1);
            UiThread.Invoke(() =>
            {
                // Read on the UI thread, the thread that uses the form.
                reports = Application.LocalUserAppDataPath;
                using (FormStatist f = new FormStatist(new CultureInfo("ru-RU"), dbPath, "ГБ №1", pathologies))
                using (Timer t = new Timer { Interval = 200 })
                {
                    t.Tick += (s, e) =>
                    {
                        // Polls until the options dialog is open and visible, then ticks the
                        // second report and accepts it.
                        FormSelectOptions o = Application.OpenForms.OfType<FormSelectOptions>().FirstOrDefault();
                        if (o == null || !o.Visible) return;
                        t.Stop();
                        Find<CheckBox>(o, "checkBoxPathologiesReport").Checked = true;
                        ((Button)o.AcceptButton).PerformClick();
                    };
                    f.Show();
                    SetPeriod(f, new DateTime(2024, 1, 1), new DateTime(2024, 6, 20, 23, 59, 59));
                    // Started after SetPeriod and before the report click, which blocks while the
                    // dialog is modal.
                    t.Start();
                    Find<Button>(f, "btGetReport").PerformClick();
                    f.Close();
                }
            });
            string[] written = Directory.GetFiles(reports, "report-*.html").Where(p => File.GetLastWriteTime(p) >= started).ToArray();
            // Both reports were chosen, so two new files are expected.
            Assert.Equal(2, written.Length);
            string report = written.Select(p => File.ReadAllText(p, Encoding.GetEncoding(1251)))
                .Single(s => s.Contains("Отчет по типам патологий. Период"));
            // Tags become spaces and runs of whitespace collapse into one space, so the checks can
            // match plain word sequences.
            string text = Regex.Replace(Regex.Replace(report, "<[^>]*>", " "), @"\s+", " ");
            Assert.Contains("Период анализа: 01.01.2024 - 20.06.2024", text);
            // In the period of 2024-01-01 to 2024-06-20, Иванов 2024, Сидоров and Петрова
            // 2024-6-20 give three patients and three records.
            Assert.Contains("всего: 3 всего: 5 за указанный период: 3 за указанный период: 3", text);
            string[] blocks = text.Split(new[] { "Пункт передачи: " }, StringSplitOptions.None);
            // Three separators make four parts: the text before the first one, the whole centre,
            // and the two sending points.
            Assert.Equal(4, blocks.Length);
            string ddc = blocks.Single(b => b.StartsWith("Общая статистика работы ДДЦ ГБ №1"));
            Assert.Contains("Норма 1 2", ddc);
            Assert.Contains("Фибрилляция 2 2", ddc);
            Assert.DoesNotContain("Мерцание", ddc);
            // Code 5 has no record in the period, so its row is left out, and the all-time total 4
            // is 2 + 2 of the rows shown rather than 5.
            Assert.Contains("Всего 3 4", ddc);
            string b1 = blocks.Single(b => b.StartsWith("ФАП Березовка"));
            Assert.Contains("Фибрилляция 2 2", b1);
            Assert.DoesNotContain("Норма", b1);
            Assert.Contains("Всего 2 2", b1);
            string b2 = blocks.Single(b => b.StartsWith("ФАП Липовка"));
            Assert.Contains("Норма 1 1", b2);
            Assert.Contains("Всего 1 1", b2);
        }

        /// <summary>
        /// «Печать...» to a PostScript file (the print dialog answered with «Print to file», OK):
        /// every text of the page starts on the A4 sheet, the last column «Записи ЭКГ» too.
        /// </summary>
        [Fact]
        public void PrintedPageHasEveryColumnOnTheSheet()
        {
            string ps = Path.Combine(temp, "page.ps");
            UiThread.Invoke(() =>
            {
                using (FormStatist f = new FormStatist(new CultureInfo("ru-RU"), dbPath, "ГБ №1", pathologies))
                {
                    f.Show();
                    ((PrintDialog)typeof(FormStatist).GetField("printDialog1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f)).PrinterSettings.PrintFileName = ps;
                    // The print dialog: «Print to file», OK.
                    Timer t = new Timer { Interval = 200 };
                    t.Tick += (s, e) =>
                    {
                        foreach (Form d in Application.OpenForms)
                            if (d.Text == "Print")
                            {
                                t.Stop();
                                foreach (Control c in d.Controls.Cast<Control>().SelectMany(g => g.Controls.Cast<Control>()))
                                    if (c is CheckBox && c.Text.StartsWith("Print to")) ((CheckBox)c).Checked = true;
                                d.AcceptButton.PerformClick();
                                return;
                            }
                    };
                    t.Start();
                    Find<Button>(f, "btPrint").PerformClick();
                    // Reached once the print click returns, after the dialog has been answered.
                    t.Dispose();
                    f.Close();
                }
            });
            // cairo starts each text with "size 0 0 -size x y Tm", x in points from the left edge of
            // the sheet, and leaves out what falls off it. «Записи ЭКГ» starts 20 + 146 mm from the edge.
            var starts = Regex.Matches(File.ReadAllText(ps), @"[\d.]+ 0 0 -[\d.]+ ([-\d.]+) [-\d.]+ Tm").Cast<Match>()
                .Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) * 25.4 / 72).ToList();
            // Points become millimetres with ×25.4/72: the column start of 166 mm is about 470.6
            // pt.
            Assert.Contains(starts, x => Math.Abs(x - 166) < 1);
            // Every text start must lie on the A4 width of 0 to 210 mm.
            Assert.All(starts, x => Assert.InRange(x, 0, 210));
        }
    }
}
