/*
 * Replays a synthetic two-second, 12-lead record through a Python recorder script and checks what
 * the program captures. One path goes over a pseudo-terminal serial link, driving the new-record
 * window with Space presses and filling the patient-details dialog. The other reads a recorded USB
 * byte stream through DataInputECG directly. The constructor finds stubs/recorder by walking up
 * from the test output folder, builds frames with Synth and writes them with WriteRecord. Dispose
 * stops any recorder process, clears ECG_USB_RECORDER_FILE and deletes the temp folder.
 * AssertSamplesFollowSource matches captured frames against the source, allowing a per-lead offset
 * and any start point in the looped record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataConvert;
using Filter;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// Live recording from the recorder stand-in (stubs/recorder/ecg_recorder.py) playing a record made
    /// here: through the serial port (a pseudo-terminal; the runner is started with libptymodem.so
    /// preloaded, as .ci/test does) and through the USB recorder (telecard_tm).
    /// </summary>
    public class RecordingTests : IDisposable
    {
        /// <summary>
        /// Samples per second, used both for the header rate field and for the one-second period in
        /// Synth.
        /// </summary>
        const int Rate = 400;
        readonly string temp;
        readonly string stubs;
        readonly short[][] source;
        readonly string record;
        Process recorder;

        public RecordingTests()
        {
            temp = Path.Combine(Path.GetTempPath(), "ecg-rec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "recorder")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            stubs = Path.Combine(dir, "stubs", "recorder");
            // 2 * 400 = 800 frames, two seconds of signal.
            source = Synth(2 * Rate);
            record = Path.Combine(temp, "source.ecg");
            WriteRecord(record, source);
        }

        public void Dispose()
        {
            if (recorder != null && !recorder.HasExited) recorder.Kill();
            if (recorder != null) recorder.WaitForExit();
            Environment.SetEnvironmentVariable("ECG_USB_RECORDER_FILE", null);
            Directory.Delete(temp, true);
        }

        /// <summary>Two distinct beats a second, each lead its own shape (values in 10 uV units).</summary>
        static short[][] Synth(int n)
        {
            short[][] f = new short[n][];
            for (int i = 0; i < n; i++)
            {
                // ph runs from 0 to just under 1 across each second.
                double ph = (i % Rate) / (double)Rate;
                // Two Gaussian spikes per second, 120 high at 0.3 and 60 high at 0.8, make the
                // beats tell apart.
                double qrs = 120 * Math.Exp(-Math.Pow((ph - 0.3) / 0.012, 2)) + 60 * Math.Exp(-Math.Pow((ph - 0.8) / 0.02, 2));
                double tw = 25 * Math.Exp(-Math.Pow((ph - 0.55) / 0.04, 2));
                // III = II − I, and the next three values follow the usual aVR, aVL and aVF
                // formulas from I, II and III.
                double I = 0.6 * (qrs + tw), II = qrs + tw, III = II - I;
                double[] v = { I, II, III, -(I + II) / 2, (I - III) / 2, (II + III) / 2,
                               -0.3 * qrs, 0.6 * qrs, 0.9 * qrs + i % 7, 1.1 * qrs + tw, qrs + tw - 40, 0.8 * qrs + tw + 30 };
                // Values are rounded to short, matching the 16-bit samples in the file.
                f[i] = Array.ConvertAll(v, x => (short)Math.Round(x));
            }
            return f;
        }

        /// <summary>A record in the program's format (516-byte header, 25-byte frames).</summary>
        static void WriteRecord(string path, short[][] frames)
        {
            byte[] hdr = new byte[516];
            Action<int, int> i32 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Action<int, short> i16 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            // The data-size field at 356 is frames.Length * 25 (20000 here), and 12 and Rate
            // follow at 360 and 372.
            i32(4, 13); i32(40, 24); i32(356, frames.Length * 25); i32(360, 12); i32(372, Rate);
            i32(140, 1970); i32(144, 1); i32(148, 1);
            i16(378, 2024); i16(380, 3); i16(384, 10); i16(386, 9); i16(388, 5);
            using (FileStream fs = File.Create(path))
            {
                fs.Write(hdr, 0, hdr.Length);
                foreach (short[] f in frames)
                {
                    fs.WriteByte(3);
                    // Each sample is written as two bytes in machine byte order, right after the
                    // frame's marker 3.
                    foreach (short s in f) fs.Write(BitConverter.GetBytes(s), 0, 2);
                }
            }
        }

        Process Recorder(string args)
        {
            // The recorder's output is drained so the script never blocks on a full pipe.
            Process p = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "\"" + Path.Combine(stubs, "ecg_recorder.py") + "\" " + args)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            p.OutputDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            return p;
        }

        /// <summary>
        /// The recorded leads the recorder carries (I, II, V1..V6) are the source's moved by zero[k] (the code's
        /// zero line 512 when no filter is on), within tol, frame after frame from some point of the looped record.
        /// </summary>
        void AssertSamplesFollowSource(List<short[]> got, double[] zero, double tol)
        {
            // Indices 2 to 5 are not compared.
            int[] leads = { 0, 1, 6, 7, 8, 9, 10, 11 };
            Func<short[], short[], bool> same = (g, s) => Array.TrueForAll(leads, k => Math.Abs(g[k] - s[k] - zero[k]) <= tol);
            int start = -1;
            // Tries every start offset k and wraps with the modulus. For k = 790, got[10] is
            // compared with source[0], since (790 + 10) % 800 = 0.
            for (int k = 0; k < source.Length && start < 0; k++)
            {
                int i = 0;
                while (i < got.Count && same(got[i], source[(k + i) % source.Length])) i++;
                // A start is accepted only if every captured frame matches, and an empty list
                // matches at k = 0.
                if (i == got.Count) start = k;
            }
            Assert.True(start >= 0, "the recorded frames do not follow the record");
        }

        static void Key(Form f, Keys k)
        {
            // Calls the form's protected ProcessCmdKey with an empty Message, as if key k had
            // reached the form.
            MethodInfo m = typeof(FormNewRecordECG).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance);
            m.Invoke(f, new object[] { new Message(), k });
        }

        [Fact]
        public void SpaceStartRecordStop_FilesTheRecordersSamplesUnderThePatient()
        {
            // The serial path needs the runner started with libptymodem.so in LD_PRELOAD.
            Assert.Contains("libptymodem.so", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");
            string port = Path.Combine(temp, "COM7");
            recorder = Recorder("--record \"" + record + "\" --link \"" + port + "\"");
            // Waits up to 100 × 50 ms = 5 s for the recorder to create its port link.
            for (int i = 0; !File.Exists(port); i++) { Assert.True(i < 100, "no recorder port"); Thread.Sleep(50); }

            string db = Path.Combine(temp, "DataBase", "DB1") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(db);
            SettingApp.set = new SettingsECG(Path.Combine(temp, "settings.txt"));   // the default settings
            SettingApp.set.DataBasePath = db;
            // Both the settings and PatientData's working directory must name the same database
            // folder.
            PatientData.WorkDirectories.DataBasePath = db;

            Form parent = null;
            FormNewRecordECG form = null;
            string filed = null;
            UiThread.Invoke(() =>
            {
                parent = new Form { IsMdiContainer = true, ClientSize = new System.Drawing.Size(900, 600) };
                parent.Show();
                form = new FormNewRecordECG { sNameCurrentPort = port, MdiParent = parent };
                // EndInput reports the path the record was filed to, which ends the polling below.
                form.EndInput += (s, e) => filed = ((FormNewRecordECG)s).PathWriteFile;
                form.Show();
                Key(form, Keys.Space);       // input on: the leads are shown, nothing recorded
            });
            Thread.Sleep(5500);   // the trend filter gives its first samples after 3 s, its settled ones after 4.5 s
            UiThread.Invoke(() => Key(form, Keys.Space));   // recording
            Thread.Sleep(3000);
            // BeginInvoke posts the key without waiting. The stop press opens a modal dialog, and
            // a waiting call would not return until that dialog closed.
            form.BeginInvoke((MethodInvoker)(() => Key(form, Keys.Space)));   // stop: the details dialog opens
            FormDBwrite dlg = null;
            // Searches the open forms on the UI thread every 100 ms for up to about 10 s.
            for (int i = 0; dlg == null; i++)
            {
                Assert.True(i < 100, "the patient-details dialog did not open");
                Thread.Sleep(100);
                UiThread.Invoke(() => { foreach (Form f in Application.OpenForms) if (f is FormDBwrite) dlg = (FormDBwrite)f; });
            }
            UiThread.Invoke(() =>
            {
                dlg.sNamePatient = "Тестов Т.Т.";
                dlg.nBornYear = 1970; dlg.nBornMonth = 5; dlg.nBornDay = 20;
                dlg.sGender = "М";
                dlg.sClinica = "нет";
                // OK closes the dialog and lets the form file the record under these details.
                dlg.DialogResult = DialogResult.OK;
            });
            // Waits up to about 10 s for EndInput.
            for (int i = 0; filed == null; i++) { Assert.True(i < 100, "the record was not filed"); Thread.Sleep(100); }
            UiThread.Invoke(() => { form.Close(); parent.Close(); });

            // The folder name is built from the details entered: name, birth date, gender and
            // clinic.
            Assert.Equal(Path.Combine(db, "Тестов Т.Т._1970-5-20_М_нет"), Path.GetDirectoryName(filed));
            byte[] bytes = File.ReadAllBytes(filed);
            int nData = BitConverter.ToInt32(bytes, 356);
            // The header's data-size field must match the bytes actually written after the header.
            Assert.Equal(bytes.Length - 516, nData);
            List<short[]> got = new List<short[]>();
            // Splits the data into 25-byte frames, skipping each marker byte.
            for (int off = 516; off + 25 <= bytes.Length; off += 25)
            {
                short[] f = new short[12];
                for (int k = 0; k < 12; k++) f[k] = BitConverter.ToInt16(bytes, off + 1 + 2 * k);
                got.Add(f);
            }
            Assert.InRange(got.Count, 2 * Rate, 5 * Rate);   // about 3 s recorded
            // With the default settings the trend filter takes the code's zero line out: each lead is the
            // source's less its mean over the record.
            double[] zero = new double[12];
            for (int k = 0; k < 12; k++)
            {
                // zero[k] is minus the source mean of lead k, the offset left once the trend
                // filter removes the zero line.
                foreach (short[] f in source) zero[k] -= f[k] / (double)source.Length;
                double avg = 0;
                foreach (short[] f in got) avg += f[k] / (double)got.Count;
                // Each captured lead's mean must lie within ±20 of zero.
                Assert.InRange(avg, -20, 20);
            }
            // A tolerance of 1 allows for rounding in the filter.
            AssertSamplesFollowSource(got, zero, 1);
        }

        [Fact]
        public void UsbRecorder_BlocksReachTheFraming()
        {
            string stream = Path.Combine(temp, "usb.bin");
            // The recorder writes 10 s of USB stream to a file and exits before reading starts.
            Recorder("--record \"" + record + "\" --stream-out \"" + stream + "\" --seconds 10").WaitForExit();
            // The stream's path is set in ECG_USB_RECORDER_FILE before input starts, and Dispose
            // clears it.
            Environment.SetEnvironmentVariable("ECG_USB_RECORDER_FILE", stream);

            // Filters are cleared and reset, so samples arrive unfiltered on the 512 zero line.
            Filterd filters = new Filterd();
            filters.ClearFiltersAllChanels();
            filters.ReInitFilters();
            DataInputECG input = new DataInputECG(filters, temp + Path.DirectorySeparatorChar);
            Assert.Equal(0, input.StartInputFromCom("telecard_tm", 115200, 2, null));
            List<short[]> got = new List<short[]>();
            byte[] bf = new byte[40000];
            double[] par = new double[40000];
            int n = 0;
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < 2500)
            {
                // RxDataPort returns n frames in par, 40 doubles apart: [0] is the marker 3 and
                // [1..12] are the leads.
                input.RxDataPort(ref bf, ref par, ref n);
                for (int j = 0; j < n; j++)
                {
                    Assert.Equal(3.0, par[j * 40]);
                    short[] f = new short[12];
                    for (int k = 0; k < 12; k++) f[k] = (short)par[j * 40 + 1 + k];
                    got.Add(f);
                }
                // Reads for 2.5 s, polling every 20 ms.
                Thread.Sleep(20);
            }
            input.StopInputFromComPort();
            // More than 400 frames means more than one second of signal came through.
            Assert.True(got.Count > Rate, "only " + got.Count + " frames came from the USB recorder");
            double[] zero = new double[12];
            for (int k = 0; k < 12; k++) zero[k] = 512;
            // Zero tolerance: without filtering, each value must be the source plus 512 exactly.
            AssertSamplesFollowSource(got, zero, 0);
        }
    }
}
