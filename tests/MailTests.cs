/*
 * Drives the mail dialog on the UI thread against a local SMTP server script. The test writes a
 * random 1000-byte record to a temp folder and starts the server on port 25, storing mail in a
 * subfolder. It then connects, sends and disconnects through the dialog, reads the single stored
 * .eml back as Windows-1251 text, and checks the headers, body and decoded attachment. The finally
 * block disposes the dialog, kills the server and deletes the folder whether the asserts pass or
 * not.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace ECG.Tests
{
    public class MailTests
    {
        /// <summary>
        /// The dialog opened as the viewer opens it sends the record to the SMTP stand-in
        /// (stubs/smtp_server.py on 127.0.0.1:25, the port the code uses) through
        /// ConnectServer/SendMail/Disconnect; the stored message carries recipient, subject, text
        /// and the record as a base64 attachment named by its file name.
        /// </summary>
        [Fact]
        public void SendsOpenRecordAsAttachment()
        {
            UiThread.Invoke(() => {
            string dir = Path.Combine(Path.GetTempPath(), "ecg-mail-" + Guid.NewGuid().ToString("N"));
            string mailDir = Path.Combine(dir, "mail");
            Directory.CreateDirectory(dir);
            string record = Path.Combine(dir, "Иванов_120301.ecg");
            byte[] bytes = new byte[1000];
            // A fixed seed gives the same bytes on every run, so a mismatch can be reproduced.
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(record, bytes);

            // The project folder holding stubs is taken as three levels up from the test output
            // folder.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
            Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "\"" + Path.Combine(root, "stubs", "smtp_server.py") + "\" --host 127.0.0.1 --port 25 --dir \"" + mailDir + "\" --user ecg --password secret")
            { UseShellExecute = false });
            DlgForNoteMail dlg = null;
            try
            {
                // The dialog must not connect before the server is listening.
                WaitForPort(25);
                SettingApp.set.sMailServer = "127.0.0.1";
                SettingApp.set.ListAddressMail = new System.Collections.Generic.List<string> { "Кардиоцентр<cardio@clinic.local>" };
                SettingApp.set.MailTo = 0;

                dlg = new DlgForNoteMail();
                dlg.sFilePath = record;
                dlg.labelPatient.Text = "Иванов И. И. 1950";
                dlg.labelTimeECG.Text = "12.03.2024 10:15";
                dlg.nTypeDevice = 13;
                dlg.Show();

                Assert.Equal(8, dlg.ConnectServer("127.0.0.1", "ecg", "secret"));
                Assert.Equal(5, dlg.SendMail("cardio@clinic.local", "ecg@clinic.local", "ЭКГ пациента", "Прошу описать запись.", record));
                dlg.Disconnect();

                string[] files = Directory.GetFiles(mailDir, "*.eml");
                Assert.Single(files);
                // Decoding with the same code page lets the Cyrillic subject and body compare as
                // written.
                string msg = Encoding.GetEncoding(1251).GetString(File.ReadAllBytes(files[0]));
                Assert.Contains("Delivered-To: <cardio@clinic.local>\r\n", msg);
                Assert.Contains("\r\nSubject: ЭКГ пациента\r\n", msg);
                Assert.Contains("\r\n\r\nПрошу описать запись.\r\n", msg);
                string head = "Content-Disposition: attachment; filename=Иванов_120301.ecg\r\n\r\n";
                // The base64 text runs from just after the blank line that ends this header up to
                // the closing boundary.
                int start = msg.IndexOf(head);
                Assert.True(start > 0, "attachment header with the file name");
                start += head.Length;
                int end = msg.IndexOf("\r\n--WC_MAIL_PaRt_BoUnDaRy_05151998--", start);
                // Line breaks inside the base64 are removed before decoding, and the result must
                // equal the 1000 random bytes exactly.
                Assert.Equal(bytes, Convert.FromBase64String(msg.Substring(start, end - start).Replace("\r\n", "")));
            }
            finally
            {
                if (dlg != null) dlg.Dispose();
                if (!server.HasExited) server.Kill();
                server.WaitForExit();
                Directory.Delete(dir, true);
            }
            });
        }

        /// <summary>
        /// Tries up to 100 connects, 100 ms apart (about 10 s), and returns on the first success.
        /// </summary>
        static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient c = new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("SMTP stand-in did not start");
        }
    }
}
