/*
 * Builds throwaway patient databases under a GUID-named temp folder and drives the database window
 * through reflection. Private grids and text boxes are read by field name, private click handlers
 * are called directly, and Application.DoEvents lets the window process what each step queued. The
 * constructor points both SettingApp.set.DataBasePath and WorkDirectories.DataBasePath at DB1, so
 * a test sees only the records it writes. The asserted paths show the filing scheme: a folder per
 * patient named name_birth_gender_clinic, and a file per record named by write time and search
 * code. Each test runs its body through UiThread.Invoke.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PatientData;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The patient database window (FormDB) on a database of records made with PatientData, and
    /// the import of legacy .std/.tlc records (DataBasePatient.ScanDirectoryDB).
    /// </summary>
    public class PatientDatabaseTests : IDisposable
    {
        readonly string root;
        readonly string db;

        public PatientDatabaseTests()
        {
            // The root ends in a separator because the paths below are built by plain string
            // concatenation.
            root = Path.Combine(Path.GetTempPath(), "ecgdb-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            db = root + "DB1" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(db);
            SettingApp.set.DataBasePath = db;
            SettingApp.set.flSetSortDB = false;
            WorkDirectories.DataBasePath = db;
        }

        public void Dispose()
        {
            // A delete that fails with IOException is ignored, so cleanup never fails a test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        /// <summary>A record: header by PatientData.SetDataInHeader, 25-byte frames.</summary>
        static string MakeRecord(string name, int by, int bm, int bd, string gender, string clinic, string code,
            int y, int mo, int d, int h, int mi)
        {
            // SetDataInHeader lays these fields into the first 516 bytes, and FullNameFilePatient
            // gives the path the record is written to.
            PatientData.PatientData pd = new PatientData.PatientData();
            pd.sNamePatient = name; pd.BornYear = by; pd.BornMonth = bm; pd.BornDay = bd; pd.sGender = gender;
            pd.sClinic = clinic; pd.sKodSearch = code; pd.sComment = "Комментарий"; pd.sAssistent = "Смирнова";
            pd.sArterialPressure = "120/80";
            pd.WriteYear = y; pd.WriteMonth = mo; pd.WriteDay = d; pd.WriteHour = h; pd.WriteMinute = mi;
            pd.nTypeDevice = 13; pd.nBytesInPocket = 24; pd.m_iNumChannels = 12; pd.nPointInSecond = 400;
            int n = 800;
            pd.nBytesInData = n * 25;
            byte[] file = new byte[516 + n * 25];
            pd.SetDataInHeader(file);
            for (int i = 0; i < n; i++)
            {
                // A frame is the marker byte 3 followed by 12 two-byte samples at offsets 1 + 2k.
                file[516 + i * 25] = 3;
                for (int k = 0; k < 12; k++)
                    BitConverter.GetBytes((short)(100 * Math.Sin(i / 20.0 + k))).CopyTo(file, 516 + i * 25 + 1 + 2 * k);
            }
            string path = pd.FullNameFilePatient;
            // The patient's folder does not exist yet on the first record.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, file);
            return path;
        }

        /// <summary>
        /// Two records for one patient (codes 1 and 3) and one for another, giving two patient
        /// folders.
        /// </summary>
        void MakeDatabase()
        {
            MakeRecord("Иванов И.И.", 1980, 6, 15, "М", "Поликлиника 1", "1", 2024, 3, 10, 9, 5);
            MakeRecord("Иванов И.И.", 1980, 6, 15, "М", "Поликлиника 1", "3", 2024, 4, 2, 14, 30);
            MakeRecord("Петрова А.С.", 1975, 11, 2, "Ж", "ФАП Заречье", "5", 2024, 5, 20, 11, 45);
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Call(object o, string name)
        {
            // Calls a private event handler with the form as sender and empty args, then pumps
            // messages so the handler's effects are processed before the test reads the window.
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });
            Application.DoEvents();
        }

        static FormDB OpenDB()
        {
            FormDB f = new FormDB();
            f.Show();
            // Lets the shown window finish filling its grids before the test reads them.
            Application.DoEvents();
            return f;
        }

        /// <summary>Selects the patient row whose name cell is <paramref name="name"/>, then its record row <paramref name="record"/>.</summary>
        static void Select(FormDB f, string name, string record)
        {
            DataGridView patients = Field<DataGridView>(f, "dataGridView1");
            // With duplicate names the last matching row becomes current.
            foreach (DataGridViewRow r in patients.Rows)
                if ((string)r.Cells[0].Value == name)
                    patients.CurrentCell = r.Cells[0];
            // Lets the record grid refill for the chosen patient before it is searched.
            Application.DoEvents();
            DataGridView records = Field<DataGridView>(f, "dataGridView2");
            foreach (DataGridViewRow r in records.Rows)
                if ((string)r.Cells[0].Value == record)
                {
                    // Mono's grid does not select the row of a CurrentCell set from code.
                    records.CurrentCell = r.Cells[0];
                    r.Selected = true;
                }
            Application.DoEvents();
        }

        static string[] Column0(DataGridView g)
        {
            // Collects first-column values in display order, which the tests compare as name
            // lists.
            string[] s = new string[g.Rows.Count];
            for (int i = 0; i < s.Length; i++)
                s[i] = (string)g.Rows[i].Cells[0].Value;
            return s;
        }

        [Fact]
        public void ListsDatabasesPatientsAndRecords()
        {
            UiThread.Invoke(() => {
            MakeDatabase();
            // A second, empty database folder should also be listed.
            Directory.CreateDirectory(root + "DB2");
            FormDB f = OpenDB();
            try
            {
                DataGridView dbs = Field<DataGridView>(f, "dataGridView4");
                // Only the row for DB1, the folder the settings point at, may carry true in its
                // second column.
                Assert.Equal(2, dbs.Rows.Count);
                foreach (DataGridViewRow r in dbs.Rows)
                    Assert.Equal((string)r.Cells[0].Value == "DB1", r.Cells[1].Value is bool && (bool)r.Cells[1].Value);
                DataGridView patients = Field<DataGridView>(f, "dataGridView1");
                Assert.Equal(new[] { "Иванов И.И.", "Петрова А.С." }, Column0(patients));
                // The clinic appears in the fourth column.
                Assert.Equal("Поликлиника 1", patients.Rows[0].Cells[3].Value);
                // Record rows are labelled by write time without zero padding, so April 2, 14:30
                // reads "2024-4-2 14-30".
                Select(f, "Иванов И.И.", "2024-4-2 14-30");
                DataGridView records = Field<DataGridView>(f, "dataGridView2");
                Assert.Equal(2, records.Rows.Count);
                // Read when the window closes, as the main window does (Mono's grids re-list the
                // records while the closed window is disposed).
                string chosen = null;
                f.FormClosed += (s, e) => chosen = f.result ? f.FullPathFile : null;
                Call(f, "btnOK_Click");
                Assert.NotNull(chosen);
                Assert.True(File.Exists(chosen), chosen);
                // The chosen path ends in the write time plus code 3, the second record of that
                // patient.
                Assert.EndsWith("2024-4-2 14-30_3.ecg", chosen);
            }
            finally { f.Dispose(); }
            });
        }

        [Fact]
        public void SearchMatchesTheStartOfTheNameWhateverItsCase()
        {
            UiThread.Invoke(() => {
            MakeDatabase();
            FormDB f = OpenDB();
            try
            {
                // Lowercase "пет" must match "Петрова А.С." and not "Иванов И.И.".
                Field<TextBox>(f, "textBoxFind").Text = "пет";
                Application.DoEvents();
                Assert.Equal(new[] { "Петрова А.С." }, Column0(Field<DataGridView>(f, "dataGridView1")));
                // With no patient listed, «Удалить пациента» deletes no one.
                Field<TextBox>(f, "textBoxFind").Text = "пуст";
                Application.DoEvents();
                Assert.Empty(Column0(Field<DataGridView>(f, "dataGridView1")));
                Call(f, "ButtonDeletePatient_Click");
                // Both patient folders remain, so the delete with an empty list removed nothing.
                Assert.Equal(2, Directory.GetDirectories(db).Length);
            }
            finally { f.Dispose(); }
            });
        }

        [Fact]
        public void EditingTheClinicMovesTheRecordAndRewritesItsHeader()
        {
            UiThread.Invoke(() => {
            MakeDatabase();
            FormDB f = OpenDB();
            try
            {
                Select(f, "Петрова А.С.", "2024-5-20 11-45");
                // The edit dialog is opened inside btnEditAtrib_Click, so this timer, running
                // while Call waits, finds it among the open forms every 200 ms.
                Timer t = new Timer { Interval = 200 };
                t.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        FormDBwrite w = form as FormDBwrite;
                        if (w == null)
                            continue;
                        // Stopping first keeps a later tick from touching the dialog again.
                        t.Stop();
                        w.sClinica = "ФАП Луговое";
                        // Setting DialogResult closes the dialog, which lets the click handler go
                        // on with the new clinic.
                        w.DialogResult = DialogResult.OK;
                        break;
                    }
                };
                t.Start();
                Call(f, "btnEditAtrib_Click");
                t.Dispose();
            }
            finally { f.Dispose(); }

            // The folder named with the old clinic must be gone.
            Assert.False(Directory.Exists(db + "Петрова А.С._1975-11-2_Ж_ФАП Заречье"));
            string moved = db + "Петрова А.С._1975-11-2_Ж_ФАП Луговое" + Path.DirectorySeparatorChar + "2024-5-20 11-45_5.ecg";
            Assert.True(File.Exists(moved));
            PatientData.PatientData pd = new PatientData.PatientData();
            // The header is re-read from the moved file, and only the clinic may have changed.
            pd.ParseHeaderFile(moved);
            Assert.Equal("ФАП Луговое", pd.sClinic);
            Assert.Equal("Петрова А.С.", pd.sNamePatient);
            Assert.Equal("Ж", pd.sGender);
            Assert.Equal("5", pd.sKodSearch);
            Assert.Equal(1975, pd.BornYear);
            Assert.Equal("120/80", pd.sArterialPressure);
            // 516 + 800 * 25 = 20516 bytes, so no sample was lost in the move.
            Assert.Equal(516 + 800 * 25, new FileInfo(moved).Length);
            });
        }

        [Fact]
        public void DeletingARecordRemovesOnlyItsFile()
        {
            UiThread.Invoke(() => {
            MakeDatabase();
            // Both of this patient's records live in this folder.
            string dir = db + "Иванов И.И._1980-6-15_М_Поликлиника 1" + Path.DirectorySeparatorChar;
            FormDB f = OpenDB();
            try
            {
                Select(f, "Иванов И.И.", "2024-3-10 9-5");
                Call(f, "btnDelete_Click");
            }
            finally { f.Dispose(); }
            Assert.False(File.Exists(dir + "2024-3-10 9-5_1.ecg"));
            // The other record in the same folder must survive.
            Assert.True(File.Exists(dir + "2024-4-2 14-30_3.ecg"));
            });
        }

        [Fact]
        public void ImportsLegacyStdAndTlcRecords()
        {
            UiThread.Invoke(() => {
            string legacy = root + "legacy" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(legacy + "sub");
            // .std: 12 x i16 per sample at 100 Hz, no header; the import resamples it x4 by spline.
            int n = 200;
            // 200 samples × 12 leads × 2 bytes = 4800 bytes.
            byte[] std = new byte[n * 24];
            for (int i = 0; i < n; i++)
                for (int k = 0; k < 12; k++)
                    BitConverter.GetBytes((short)Math.Round(1000 * Math.Sin(i / 8.0 + k))).CopyTo(std, i * 24 + 2 * k);
            File.WriteAllBytes(legacy + "Сидоров.std", std);
            // .tlc: 512-byte header, then 3000 x 8 i16.
            byte[] tlc = new byte[512 + 3000 * 16];
            Encoding cp = Encoding.GetEncoding(1251);
            // The text and birth fields use the same offsets as FtpTests.MakeRecord writes: clinic
            // 52, code 82, name 90, and birth year, month and day at 140, 144 and 148.
            cp.GetBytes("ФАП Луговое").CopyTo(tlc, 52);
            cp.GetBytes("7").CopyTo(tlc, 82);
            cp.GetBytes("Кузнецов К.К.").CopyTo(tlc, 90);
            BitConverter.GetBytes(1965).CopyTo(tlc, 140);
            BitConverter.GetBytes(4).CopyTo(tlc, 144);
            BitConverter.GetBytes(12).CopyTo(tlc, 148);
            // Here a 1 at byte 152 is expected to file the patient as М, the reverse of
            // FtpTests.MakeRecord's 0 for male.
            tlc[152] = 1;
            // Seconds counted from 1970-01-01 03:00 rather than midnight, so that the expected
            // file name carries 2024-2-3 10-20.
            uint secs = (uint)(new DateTime(2024, 2, 3, 10, 20, 0) - new DateTime(1970, 1, 1, 3, 0, 0)).TotalSeconds;
            BitConverter.GetBytes(secs).CopyTo(tlc, 48);
            File.WriteAllBytes(legacy + "sub" + Path.DirectorySeparatorChar + "k.tlc", tlc);

            // DataBasePatient is reached by its type name in FormDB's assembly.
            object dbp = Activator.CreateInstance(typeof(FormDB).Assembly.GetType("ECG.DataBasePatient"));
            int count = (int)dbp.GetType().GetMethod("ScanDirectoryDB").Invoke(dbp, new object[] { legacy, db });

            // Two imports, one of them from the sub folder, show the scan descends into
            // subfolders.
            Assert.Equal(2, count);
            string tlcFile = db + "Кузнецов К.К._1965-4-12_М_ФАП Луговое" + Path.DirectorySeparatorChar + "2024-2-3 10-20_7.ecg";
            Assert.True(File.Exists(tlcFile));
            PatientData.PatientData pt = new PatientData.PatientData();
            pt.ParseHeaderFile(tlcFile);
            Assert.Equal(14, pt.nTypeDevice);
            // 16 bytes per frame, the 8 i16 values of each .tlc sample.
            Assert.Equal(16, pt.nBytesInPocket);
            // The data size is what was written: 3000 samples at 100 Hz make 30 s at 200 Hz.
            Assert.Equal(new FileInfo(tlcFile).Length - 516, pt.nBytesInData);
            Assert.Equal(29, pt.RecordDuration);

            // With no header in the .std file, the patient is filed under the file name with birth
            // 1980-1-1, Ж and clinic нет.
            string[] stdFiles = Directory.GetFiles(db + "Сидоров_1980-1-1_Ж_нет");
            Assert.Single(stdFiles);
            Assert.EndsWith("_нет.ecg", stdFiles[0]);
            PatientData.PatientData ps = new PatientData.PatientData();
            ps.ParseHeaderFile(stdFiles[0]);
            Assert.Equal("Сидоров", ps.sNamePatient);
            Assert.Equal(12, ps.m_iNumChannels);
            Assert.Equal(400, ps.nPointInSecond);
            byte[] b = File.ReadAllBytes(stdFiles[0]);
            // Resampled ×4 gives 800 frames, so 516 + 800 * 25 = 20516 bytes.
            Assert.Equal(516 + n * 4 * 25, b.Length);
            // Output frame j holds the spline at input sample (j + 2) / 4: frame 4m - 2 is sample m,
            // and the frames between follow the sine.
            for (int m = 1; m < n - 1; m++)
                for (int k = 0; k < 12; k++)
                {
                    // For m = 1, j = 2: frame 2 must equal input sample 1 exactly, and frame 4
                    // lies halfway to sample 2. The top m = 198 reaches frame 792, still below the
                    // 800 written.
                    int j = 4 * m - 2;
                    Assert.Equal(3, b[516 + j * 25]);
                    Assert.Equal(BitConverter.ToInt16(std, m * 24 + 2 * k), BitConverter.ToInt16(b, 516 + j * 25 + 1 + 2 * k));
                    double half = 1000 * Math.Sin((m + 0.5) / 8.0 + k);
                    // The spline at the half step may differ from the true sine by up to 3 units.
                    Assert.InRange(BitConverter.ToInt16(b, 516 + (j + 2) * 25 + 1 + 2 * k), half - 3, half + 3);
                }
            });
        }
    }
}
