/*
 * Runs the send form end to end on the shared UI thread. A 12-lead record with a known header is
 * filed where its parsed header points. FormSendSCPfile converts it to SCP when shown, then
 * uploads it with an HL7 message when sent. A SOAP stub, started as a child process, drops what it
 * receives into an inbox folder for the checks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PatientData;
using Xunit;

namespace ECG.Tests
{
    public class SendSCPTests
    {
        /// <summary>
        /// A 12-lead record as the recorder writes it: 516-byte header, then 25-byte frames.
        /// </summary>
        static void WriteRecord(string path, string name, int samples)
        {
            Encoding cp = Encoding.GetEncoding(1251);
            byte[] hdr = new byte[516];
            BitConverter.GetBytes(13).CopyTo(hdr, 4);
            BitConverter.GetBytes(24).CopyTo(hdr, 40);
            cp.GetBytes("1").CopyTo(hdr, 82);
            cp.GetBytes(name).CopyTo(hdr, 90);
            // The three ints from offset 140 are the birth year, month and day that reappear as
            // 19750421 in the PID segment.
            BitConverter.GetBytes(1975).CopyTo(hdr, 140);
            BitConverter.GetBytes(4).CopyTo(hdr, 144);
            BitConverter.GetBytes(21).CopyTo(hdr, 148);
            hdr[152] = 1;
            BitConverter.GetBytes(samples * 25).CopyTo(hdr, 356);
            BitConverter.GetBytes(12).CopyTo(hdr, 360);
            BitConverter.GetBytes(400).CopyTo(hdr, 372);
            short[] date = { 2024, 3, 0, 10, 9, 5 };
            for (int i = 0; i < date.Length; i++)
                BitConverter.GetBytes(date[i]).CopyTo(hdr, 378 + 2 * i);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(hdr);
                for (int i = 0; i < samples; i++)
                {
                    w.Write((byte)3);
                    for (int lead = 0; lead < 12; lead++)
                        w.Write((short)(i % 400 == 120 ? 100 + lead : lead));
                }
            }
        }

        [Fact]
        public void FormConvertsRecordAndUploadsHl7AndScp()
        {
            UiThread.Invoke(() => {
            string root = Path.Combine(Path.GetTempPath(), "ecg-sendscp-" + Guid.NewGuid().ToString("N"));
            string inbox = Path.Combine(root, "inbox");
            Directory.CreateDirectory(root);
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holding stubs is found.
            while (!Directory.Exists(Path.Combine(repo, "stubs")))
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            // The stub gets port 0, and the first line it prints is read below as the service URL.
            ProcessStartInfo psi = new ProcessStartInfo("/usr/bin/python3",
                "\"" + Path.Combine(repo, "stubs", "soap_service.py") + "\" --port 0 --user doc --password secret --folder \"" + inbox + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process service = Process.Start(psi);
            try
            {
                string url = service.StandardOutput.ReadLine();
                Assembly ecg = typeof(FormSendSCPfile).Assembly;
                Type settings = ecg.GetType("ECG.Properties.Settings");
                // The service address is an application setting reached by reflection through its
                // Item indexer, which points the form's web client at the stub; the credentials
                // set below match the stub's.
                settings.GetProperty("Item", new[] { typeof(string) }).SetValue(settings.GetProperty("Default").GetValue(null), url, new object[] { "ECG_WebReference_CommunicationService" });
                SettingApp.set.SOAPuserID = "doc";
                SettingApp.set.SOAPpassw = "secret";
                SettingApp.set.CurrentnameDoctor = "Петров П.П.";
                WorkDirectories.DataBasePath = root + Path.DirectorySeparatorChar;

                string tmp = Path.Combine(root, "rec.ecg");
                WriteRecord(tmp, "Сидорова А.Б.", 4000);
                PatientData.PatientData patData = new PatientData.PatientData();
                // ParseHeaderFile fills NameDirPatient and FullNameFilePatient from the header,
                // and the record is moved there before the form opens.
                patData.ParseHeaderFile(tmp);
                Directory.CreateDirectory(patData.NameDirPatient);
                File.Move(tmp, patData.FullNameFilePatient);

                using (FormSendSCPfile form = new FormSendSCPfile(patData))
                {
                    BindingFlags bf = BindingFlags.Instance | BindingFlags.NonPublic;
                    ToolStripStatusLabel status = (ToolStripStatusLabel)typeof(FormSendSCPfile).GetField("LabelStatus", bf).GetValue(form);
                    form.Show();
                    // Conversion happens while the form is shown, before any button is pressed.
                    Assert.Equal("Файл SCP получен", status.Text);
                    // The private click handler is called directly, with a null sender, as the
                    // send button would call it.
                    typeof(FormSendSCPfile).GetMethod("buttonSendCurrentFiles_Click", bf).Invoke(form, new object[] { null, EventArgs.Empty });
                    Assert.Equal("Передача файлов прошла успешно", status.Text);
                }

                string[] hl7 = Directory.GetFiles(inbox, "*.hl7");
                string[] scp = Directory.GetFiles(inbox, "*.scp");
                Assert.Single(hl7);
                Assert.Single(scp);
                string message = File.ReadAllText(hl7[0], Encoding.GetEncoding(1251));
                Assert.Contains("PID|1||||Сидорова А.Б.||19750421|F\r", message);
                Assert.Contains("OBX|0|FT|source||Петров П.П.|", message);
                Assert.Contains("OBX|3|NM|QRS|||^ms|", message);
                Assert.Contains("^SCP^" + Path.GetFileName(scp[0]) + "|", message);
                byte[] sent = File.ReadAllBytes(scp[0]);
                // The uploaded SCP must equal the copy the form leaves in WorkDirectory; the local
                // SCP and HL7 copies are deleted afterwards.
                Assert.Equal(File.ReadAllBytes(Path.Combine(SettingApp.WorkDirectory, Path.GetFileName(scp[0]))), sent);
                File.Delete(Path.Combine(SettingApp.WorkDirectory, Path.GetFileName(scp[0])));
                File.Delete(Path.Combine(SettingApp.WorkDirectory, Path.GetFileName(hl7[0])));
                // section 6 holds lead I's 4000 samples first; sample 120 is its R peak (100)
                Assert.Equal(100, BitConverter.ToInt16(sent, sent.Length - 12 * 8000 + 2 * 120));
            }
            finally
            {
                // The stub is stopped and waited for before its inbox folder is deleted.
                service.Kill();
                service.WaitForExit();
                Directory.Delete(root, true);
            }
            });
        }
    }
}
