using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DataConvert;
using Filter;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// Telephone-ECG reception (DataInputTTG) from a synthesized tone file, replayed and through the
    /// microphone, and the recorder frame decoder (LdRealECG).
    /// </summary>
    public class DataConvertTests : IDisposable
    {
        // Levels put on the eight transmitted channels p0..p7 (II, V4, I, V2, V6, V3, V5, V1).
        static readonly int[] Level = { 80, -60, 40, -20, 20, -40, 60, -80 };
        // Expected row: I, II, III, aVR, aVL, aVF, V1..V6.
        static readonly double[] ExpectedRow = { 40, 80, 40, -60, 0, 60, -80, -20, -40, -60, 60, 20 };

        readonly string dir;
        readonly string oldCurrentDir;

        public DataConvertTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "ecg-dataconvert-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // The new decoder reads its word dictionary .\ecg0.dat from the current directory; a
            // zero-filled one is an empty dictionary.
            File.WriteAllBytes(Path.Combine(dir, "ecg0.dat"), new byte[704000]);
            oldCurrentDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldCurrentDir;
            Environment.SetEnvironmentVariable("ECG_SOUND_CAPTURE_FILE", null);
            // The record writer and the sound-file archiver finish on their own threads after a
            // stop; the folder goes only once they are done with it.
            Thread.Sleep(500);
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void ReplayedToneFileGivesRowsWithEncodedLevels()
        {
            string file = WriteToneFile();
            DataInputTTG ttg = new DataInputTTG(new Filterd(), dir);

            Assert.Equal(0, ttg.StartRestoreWav(file));
            List<double[]> rows = CollectRows(ttg, 5000);
            ttg.StopRestoreWav();

            AssertRowsCarryLevels(rows);
        }

        [Fact]
        public void MicrophoneOnSameSamplesGivesSameRows()
        {
            string file = WriteToneFile();
            Environment.SetEnvironmentVariable("ECG_SOUND_CAPTURE_FILE", file);
            DataInputTTG ttg = new DataInputTTG(new Filterd(), dir);

            // 16000 samples/s: the capture device delivers the file in about 4 s.
            Assert.Equal(0, ttg.StartInputFromCom("Mic", 0, 0, null, 16000));
            List<double[]> rows = CollectRows(ttg, (int)(new FileInfo(file).Length * 1000 / 16000) + 2000);
            ttg.StopInputFromComPort();

            AssertRowsCarryLevels(rows);
        }

        [Fact]
        public void RecorderFrameDecodesToItsLeads()
        {
            // Codes 0..7 as the recorder sends them (10 bits, 512 = zero line).
            int[] code = { 600, 450, 700, 300, 530, 612, 400, 1000 };
            byte[,] frame = new byte[1, 13];
            frame[0, 0] = 0xFF;
            frame[0, 1] = 0xFE;
            for (int k = 0; k < 8; k++)
            {
                int low = k < 4 ? 2 + k : 3 + k;
                int high = k < 4 ? 6 : 11;
                frame[0, low] = (byte)(code[k] & 0xFF);
                frame[0, high] |= (byte)((code[k] >> 8) << ((k % 4) * 2));
            }
            int ones = 0;
            for (int i = 2; i < 12; i++)
                for (int b = 0; b < 8; b++)
                    ones += (frame[0, i] >> b) & 1;
            frame[0, 12] = (byte)ones;

            LdRealECG ld = new LdRealECG(new Filterd(), dir);
            Assert.True(ld.CheckSum(frame, 0));

            byte[] bTmp = new byte[20];
            double[] dTmp = new double[40];
            bTmp[0] = 3;
            for (int i = 0; i < 10; i++)
                bTmp[i + 1] = frame[0, i + 2];
            Assert.Equal(1, ld.DecodeDataForFile(bTmp, ref dTmp, 2));

            double I = code[5], II = code[7], III = II - I;
            double[] expected = { I, II, III, -(I + II) / 2, (I - III) / 2, (II + III) / 2,
                                  code[0], code[4], code[2], code[6], code[1], code[3] };
            for (int j = 0; j < 12; j++)
                Assert.Equal(expected[j], dTmp[j + 1], 6);

            // One flipped data bit no longer matches the count of ones.
            frame[0, 4] ^= 0x10;
            Assert.False(ld.CheckSum(frame, 0));
        }

        static void AssertRowsCarryLevels(List<double[]> rows)
        {
            Assert.True(rows.Count >= 60, "rows: " + rows.Count);
            foreach (double[] row in rows)
                Assert.Equal(3, row[0]);
            double[] last = rows[rows.Count - 1];
            for (int j = 0; j < 12; j++)
                Assert.True(Math.Abs(last[j + 1] - ExpectedRow[j]) <= 4,
                    "lead " + j + ": " + last[j + 1] + ", expected " + ExpectedRow[j]);
        }

        static List<double[]> CollectRows(DataInputTTG ttg, int timeoutMs)
        {
            List<double[]> rows = new List<double[]>();
            byte[] bf = new byte[1];
            double[] par = new double[8000 * 40];
            int statistic = 0;
            Stopwatch sw = Stopwatch.StartNew();
            long lastRowMs = 0;
            while (sw.ElapsedMilliseconds < timeoutMs && rows.Count < 100
                && (rows.Count == 0 || sw.ElapsedMilliseconds - lastRowMs < 1000))
            {
                ttg.RxDataPort(ref bf, ref par, ref statistic);
                for (int r = 0; r < statistic; r++)
                {
                    double[] row = new double[13];
                    Array.Copy(par, r * 40, row, 0, 13);
                    rows.Add(row);
                    lastRowMs = sw.ElapsedMilliseconds;
                }
                Thread.Sleep(2);
            }
            return rows;
        }

        /// <summary>
        /// Tones of the new telecardiophone at 8000 samples/s: 80-sample symbols, words
        /// [700 Hz] p7..p0 p8 p9 [700 Hz] with per-channel steps and two check digits. The file
        /// starts with 201 bytes of silence, which replay skips. 32 words of ±1 steps (the decoder
        /// locks on and zeroes its first output), 8 words that raise each channel to its level
        /// with ±10 steps, then 24 words of ±1 steps that hold it.
        /// </summary>
        string WriteToneFile()
        {
            List<int[]> words = new List<int[]>();
            for (int w = 0; w < 64; w++)
            {
                int[] steps = new int[8];
                for (int c = 0; c < 8; c++)
                {
                    int ramp = w - 32;
                    if (ramp >= 0 && ramp < Math.Abs(Level[c]) / 10)
                        steps[c] = Math.Sign(Level[c]) * 10;
                    else
                        steps[c] = w % 2 == 0 ? 1 : -1;
                }
                words.Add(steps);
            }

            // Digit of each step (mode "speed 3"), check value of each digit, tone of each digit.
            Dictionary<int, int> digitOfStep = new Dictionary<int, int> {
                { 1, 1 }, { 3, 2 }, { -1, 4 }, { -3, 5 }, { 5, 8 }, { 10, 6 }, { -5, 9 }, { -10, 7 } };
            int[] ks = { 0, 0, 1, 0, 4, 5, 3, 7, 2, 6 };
            int[] digitOfKs = { 1, 2, 8, 6, 4, 5, 9, 7 };
            double[] hz = { 0, 600, 1200, 0, 900, 1000, 1100, 500, 1400, 1300 };
            const double marker = 700;

            List<byte> samples = new List<byte>();
            for (int i = 0; i < 201; i++)
                samples.Add(128);
            double phase = 0;
            Action<double> symbol = f =>
            {
                for (int n = 0; n < 80; n++)
                {
                    samples.Add((byte)(128 + Math.Round(60 * Math.Sin(phase))));
                    phase += 2 * Math.PI * f / 8000;
                }
            };
            foreach (int[] steps in words)
            {
                int[] p = new int[10];
                int sum = 0;
                for (int c = 0; c < 8; c++)
                {
                    p[c] = digitOfStep[steps[c]];
                    sum += ks[p[c]];
                }
                p[8] = digitOfKs[sum & 7];
                p[9] = digitOfKs[(sum >> 3) & 7];
                symbol(marker);
                for (int c = 7; c >= 0; c--)
                    symbol(hz[p[c]]);
                symbol(hz[p[8]]);
                symbol(hz[p[9]]);
                symbol(marker);
            }
            string file = dir + "tones.wav";
            File.WriteAllBytes(file, samples.ToArray());
            return file;
        }
    }
}
