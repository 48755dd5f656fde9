/*
 * Runs the app's FTP dialogs against a local Python FTP server process, one per test instance,
 * since xUnit builds a new instance for each test. The constructor picks a free loopback port,
 * creates a temp root holding an "ecg" folder, starts the server script, waits until it accepts
 * connections, and points the shared SettingApp FTP settings at it. Each of the three tests writes
 * a record with MakeRecord, then opens a form on the UI thread and compares file bytes on both
 * sides: uploading with FormSendFtp, listing and downloading with FormWebData, and fetching a term
 * library with FormUpdateExpert. Dispose kills the server and deletes the temp tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// FTP jobs against the stand-in server stubs/ftp_server.py (Debian's python3-pyftpdlib),
    /// started here on a free 127.0.0.1 port with a temp root and stopped after each test.
    /// </summary>
    public class FtpTests : IDisposable
    {
        readonly string temp;
        readonly string root;
        readonly Process server;
        readonly int port;

        public FtpTests()
        {
            // A GUID-named folder keeps each instance's files apart, and Dispose removes all of
            // it.
            temp = Path.Combine(Path.GetTempPath(), "ecg-ftp-" + Guid.NewGuid().ToString("N"));
            root = Path.Combine(temp, "root");
            Directory.CreateDirectory(Path.Combine(root, "ecg"));
            // Binding to port 0 lets the system choose a free port, and the listener is stopped at
            // once so the server can bind the same number.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one parent at a time from the test output folder. TrimEnd matters because
            // BaseDirectory ends in a separator, and GetDirectoryName of "/a/b/" returns "/a/b"
            // rather than its parent.
            while (!File.Exists(Path.Combine(dir, "stubs", "ftp_server.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "\"" + Path.Combine(dir, "stubs", "ftp_server.py") + "\" --port " + port + " --root \"" + root + "\" --user ecg --password ecg")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Both output streams are redirected and drained into empty handlers, so the server
            // never stalls on a full pipe.
            server.ErrorDataReceived += (s, e) => { };
            server.BeginErrorReadLine();
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            // Retries every 100 ms, and the last SocketException is rethrown once more than 100
            // tries have failed, after roughly 10 s.
            for (int i = 0; ; i++)
            {
                // A successful connect shows the server is listening, and the probe client is
                // closed right away.
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { if (i > 100) throw; Thread.Sleep(100); }
            }
            // The tests pass these shared settings to the forms' constructors, so they must name
            // this instance's port before any form opens.
            SettingApp.set.FtpServer = "ftp://127.0.0.1:" + port + "/";
            SettingApp.set.FtpDir = "ecg";
            SettingApp.set.FtpUser = "ecg";
            SettingApp.set.FtpPassword = "ecg";
        }

        public void Dispose()
        {
            // WaitForExit makes sure the server has stopped before its root folder is deleted.
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            Directory.Delete(temp, true);
        }

        /// <summary>A record: 516-byte header and 2 s of blank 12-lead frames.</summary>
        static void MakeRecord(string path, string name, int by, int bm, int bd, bool male, string clinic, string kod,
                               int y, int mo, int d, int h, int mi)
        {
            // Text fields are encoded in Windows-1251 and copied to fixed header offsets.
            Encoding cp = Encoding.GetEncoding(1251);
            byte[] hdr = new byte[516];
            Action<int, int> i32 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Action<int, short> i16 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
            Action<int, string> str = (off, s) => cp.GetBytes(s).CopyTo(hdr, off);
            // n = 800 frames of 25 bytes each, so the field at 356 holds 800 * 25 = 20000, the
            // exact length of the data written after the header.
            int n = 800;
            i32(4, 13); i32(40, 24);
            str(44, "120/80"); str(52, clinic); str(82, kod); str(90, name); str(153, "Комментарий");
            // Byte 152 is 0 for male and 1 otherwise, and the expected remote names show М for
            // male and Ж for female.
            i32(140, by); i32(144, bm); i32(148, bd); hdr[152] = (byte)(male ? 0 : 1);
            i32(356, n * 25); i32(360, 12); i32(372, 400);
            i16(378, (short)y); i16(380, (short)mo); i16(384, (short)d); i16(386, (short)h); i16(388, (short)mi);
            byte[] data = new byte[n * 25];
            // Each frame starts with the marker byte 3, and its 24 sample bytes stay zero, which
            // makes all leads flat.
            for (int i = 0; i < n; i++) data[i * 25] = 3;
            using (FileStream fs = File.Create(path)) { fs.Write(hdr, 0, hdr.Length); fs.Write(data, 0, data.Length); }
        }

        /// <summary>
        /// Reads a private instance field by name through reflection to reach a form's controls. A
        /// wrong name makes GetField return null, so the call fails with NullReferenceException.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);

        /// <summary>Runs a modal form on the UI thread; a 30 s timer closes it if it hangs.</summary>
        static DialogResult ShowDialogUi(Func<Form> make, Action<Form> shown)
        {
            DialogResult res = DialogResult.None;
            Exception err = null;
            UiThread.Invoke(() =>
            {
                using (Form f = make())
                using (System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 30000 })
                {
                    // The timer is started only from Shown, so the 30 s count begins once the form
                    // is on screen. On a tick it stops itself and closes the form, which makes
                    // ShowDialog return.
                    guard.Tick += (s, e) => { guard.Stop(); f.Close(); };
                    // An exception from the test's callback is stored and the form is closed, so
                    // the failure reaches the test thread instead of staying on the UI thread.
                    f.Shown += (s, e) => { guard.Start(); try { shown(f); } catch (Exception ex) { err = ex; f.Close(); } };
                    res = f.ShowDialog();
                }
            });
            // The original exception is kept as InnerException.
            if (err != null) throw new Exception(err.Message, err);
            return res;
        }

        [Fact]
        public void SendPutsRecordOnServerUnderParsedName()
        {
            // The upload is expected under the header's name, birth date, gender and clinic, then
            // this local name: "Иванов И.И._1980-6-15_М_нет_" + "2024-3-10 9-5_1.ecg".
            string local = Path.Combine(temp, "2024-3-10 9-5_1.ecg");
            MakeRecord(local, "Иванов И.И.", 1980, 6, 15, true, "нет", "1", 2024, 3, 10, 9, 5);
            string expected = Path.Combine(root, "ecg", "Иванов И.И._1980-6-15_М_нет_2024-3-10 9-5_1.ecg");
            Form fSend = null;
            // The form is shown modelessly and left to upload on its own, while the test polls the
            // server folder from its own thread.
            UiThread.Invoke(() =>
            {
                // As DrawECG1.Reports.cs (ButtonBiblioEdit_Click) opens it.
                WebDataBase.FormSendFtp fSendFtp = new WebDataBase.FormSendFtp(
                    SettingApp.set.FtpServer, SettingApp.set.FtpDir,
                    SettingApp.set.FtpUser, SettingApp.set.FtpPassword,
                    local, 13);
                fSendFtp.Show();
                fSend = fSendFtp;
            });
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 50 ms for up to 20 s.
            while (!File.Exists(expected) && sw.ElapsedMilliseconds < 20000)
                Thread.Sleep(50);
            // The form is closed before the asserts, so it is closed whether or not the file
            // arrived.
            UiThread.Invoke(() => fSend.Close());
            // The failure message lists what did arrive, which shows a misnamed upload.
            Assert.True(File.Exists(expected), "not on the server: " + string.Join(", ", Directory.GetFiles(Path.Combine(root, "ecg"))));
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(expected));
        }

        [Fact]
        public void DownloadWindowListsPatientFieldsAndDownloads()
        {
            // The record sits directly in the served folder, with a female patient so the gender
            // cell reads Ж.
            string remote = Path.Combine(root, "ecg", "Петров П.П._1975-2-3_Ж_ФАП1_2023-11-5 14-30_3.ecg");
            MakeRecord(remote, "Петров П.П.", 1975, 2, 3, false, "ФАП1", "3", 2023, 11, 5, 14, 30);
            // The download is expected at receive + "tempftp.dat", so this folder path must end in
            // a separator.
            string receive = temp + Path.DirectorySeparatorChar;
            string[] cells = null;
            DialogResult res = ShowDialogUi(
                () => new WebDataBase.FormWebData(SettingApp.set.FtpServer, SettingApp.set.FtpDir, SettingApp.set.FtpUser,
                        SettingApp.set.FtpPassword, receive, 30, false, false, "", "", "", "8080"),
                f =>
                {
                    // The grid must list exactly the one remote file. Its first six cells are
                    // copied before the download button is pressed.
                    DataGridView grid = Field<DataGridView>(f, "dataGridView1");
                    Assert.Equal(1, grid.RowCount);
                    cells = new string[6];
                    for (int i = 0; i < 6; i++) cells[i] = Convert.ToString(grid.Rows[0].Cells[i].Value);
                    Field<Button>(f, "buttonGetFromFtp").PerformClick();
                });
            // The expected cells are name, gender, birth date, clinic, write time with a two-digit
            // year (2023 shows as 23), and size, which is 516 + 800 * 25 = 20516 bytes.
            Assert.Equal(new[] { "Петров П.П.", "Ж", "1975-2-3", "ФАП1", "23-11-5 14-30", new FileInfo(remote).Length.ToString() }, cells);
            // OK means the form closed itself after the download. A close by the 30 s guard would
            // leave a different result.
            Assert.Equal(DialogResult.OK, res);
            Assert.Equal(File.ReadAllBytes(remote), File.ReadAllBytes(receive + "tempftp.dat"));
        }

        [Fact]
        public void UpdateDownloadsTermLibrary()
        {
            // The list is serialized with BinaryFormatter as the remote library file.
            List<string> terms = new List<string> { "Ритм синусовый", "Блокада правой ножки п.Гиса" };
            using (FileStream fs = File.Create(Path.Combine(root, "ecg", "medical_term.dat")))
                new BinaryFormatter().Serialize(fs, terms);
            string local = Path.Combine(temp, "medical_term.tmp");
            // As FormLibraryDiagn.cs:380-381 opens it (the local file in the test's own folder).
            DialogResult res = ShowDialogUi(
                () => new WebDataBase.FormUpdateExpert(SettingApp.set.FtpServer, SettingApp.set.FtpDir, SettingApp.set.FtpUser,
                        SettingApp.set.FtpPassword, local, "medical_term.dat"),
                f => { });
            Assert.Equal(DialogResult.OK, res);
            // The local copy must deserialize to the same list, in the same order.
            using (FileStream fs = File.OpenRead(local))
                Assert.Equal(terms, (List<string>)new BinaryFormatter().Deserialize(fs));
        }
    }

    /// <summary>
    /// One long-lived UI thread for tests that open forms. Mono's WindowsFormsSynchronizationContext
    /// posts every async completion (WebClient events) to a single control made on the first thread
    /// that used it, so forms on short-lived threads never get their completions.
    /// </summary>
}
