using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ECG.Tests
{
    /// <summary>
    /// The rhythm expert (ExpertRR) fed beat by beat as the viewer's SendBlockDataToExpert feeds it,
    /// on a 200 Hz record: RR 800 ms, beat 20 comes 35 % early (520 ms, then 1080 ms).
    /// </summary>
    public class ExpertTests : IDisposable
    {
        const int RegimReport = 3;
        readonly string oldWorkDirectory;
        readonly string dir;
        readonly PatientData.PatientData patData = new PatientData.PatientData();

        public ExpertTests()
        {
            oldWorkDirectory = SettingApp.WorkDirectory;
            dir = Path.Combine(Path.GetTempPath(), "ExpertTests" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            SettingApp.WorkDirectory = dir;

            patData.nPointInSecond = 200;
            int pos = 100;
            for (int k = 0; k < 40; k++)
            {
                patData.PositionRRcomlexes.Add(pos);
                patData.WidthRRcomlexes.Add(13);
                if (k > 0)
                    patData.IntervalRRcomlexes.Add((patData.PositionRRcomlexes[k] - patData.PositionRRcomlexes[k - 1]) * 1000 / patData.nPointInSecond);
                pos += k == 19 ? 104 : k == 20 ? 216 : 160;
            }
        }

        public void Dispose()
        {
            SettingApp.WorkDirectory = oldWorkDirectory;
            Directory.Delete(dir, true);
        }

        ExpertRR NewExpert()
        {
            ExpertRR expert = new ExpertRR(patData, new List<int>());
            // A Linux path, as the viewer passes it.
            expert.InitExpertRR(800, 600, dir + "DataBase/DB1/pat/rec.ecg", new float[12], RegimReport);
            return expert;
        }

        /// <summary>Feeds every beat; returns (beat, result) of each non-zero result.</summary>
        List<int[]> Run(ExpertRR expert, Action<int> onFind)
        {
            List<int[]> res = new List<int[]>();
            for (int posRRcurr = 1; posRRcurr < patData.PositionRRcomlexes.Count; posRRcurr++)
            {
                double dInterval = patData.IntervalRRcomlexes[posRRcurr - 1] * patData.nPointInSecond / 1000.0;
                double dWidth = patData.WidthRRcomlexes[posRRcurr];
                int r = expert.PushDataToExpert((dInterval * 100) / patData.nPointInSecond, (dWidth * 100) / patData.nPointInSecond,
                    patData.PositionRRcomlexes[posRRcurr], RegimReport);
                if (r != 0)
                {
                    res.Add(new[] { posRRcurr, r });
                    onFind?.Invoke(r);
                }
            }
            return res;
        }

        [Fact]
        public void ReportRunListsPrematureBeatWithItsPosition()
        {
            ExpertRR expert = NewExpert();
            List<int[]> res = Run(expert, null);

            Assert.Single(res);
            Assert.Equal(3, res[0][1]);
            Assert.Single(expert.bsExpertForReport.MassiveData);
            sfw find = (sfw)expert.bsExpertForReport.MassiveData[0];
            Assert.Equal("Нет совпадения с базой.", find.sTxt);
            // the centre of the compared window: the beat after the premature one
            Assert.Equal(patData.PositionRRcomlexes[21], (int)find.dat[0]);
        }

        /// <summary>
        /// The widths the expert is fed come from the rhythmogram (Rhythmogram.InitRhythmogram, as
        /// the viewer's CalcRRcomplex runs it): a 400 Hz record, one R wave a second and a spike
        /// 150 ms after it, inside the refractory gap.
        /// </summary>
        [Fact]
        public void RhythmogramWidthIsTheBeatsOwn()
        {
            UiThread.Invoke(() =>
            {
                byte[] hdr = new byte[516];
                Action<int, int> i32 = (off, v) => BitConverter.GetBytes(v).CopyTo(hdr, off);
                i32(4, 13); i32(40, 24); i32(356, 20 * 400 * 25); i32(360, 12); i32(372, 400);
                BitConverter.GetBytes((short)2024).CopyTo(hdr, 378); hdr[380] = 3; hdr[384] = 10;
                string file = dir + "r.ecg";
                using (FileStream fs = new FileStream(file, FileMode.Create))
                {
                    fs.Write(hdr, 0, 516);
                    byte[] frame = new byte[25];
                    for (int i = 0; i < 20 * 400; i++)
                    {
                        double t = i % 400;
                        short v = (short)(300 * Math.Exp(-Math.Pow((t - 200) / 6.0, 2)) + 150 * Math.Exp(-Math.Pow((t - 260) / 6.0, 2)));
                        for (int c = 0; c < 12; c++) BitConverter.GetBytes(v).CopyTo(frame, 1 + c * 2);
                        fs.Write(frame, 0, 25);
                    }
                }
                PatientData.PatientData pd = new PatientData.PatientData();
                pd.ParseHeaderFile(file);
                Rhythmogram rg = new Rhythmogram(pd) { sNameFile = file };
                rg.InitRhythmogram(0);

                Assert.Equal(19, pd.PositionRRcomlexes.Count);
                // The R wave alone is about 30 samples above the threshold; the spike's samples stay out.
                Assert.All(pd.WidthRRcomlexes, w => Assert.InRange(w, 25, 35));
            });
        }

        [Fact]
        public void PatternAddedToBaseIsMatchedOnSecondRun()
        {
            ExpertRR first = NewExpert();
            Run(first, r => first.AddNewRecordInBase("Желудочковая экстрасистола", "Иванов", "I49.3"));
            Assert.True(File.Exists(dir + "ExpertDat.ecs"));

            ExpertRR second = NewExpert();
            List<int[]> res = Run(second, null);

            Assert.Equal(1, second.nRecords);
            Assert.Single(res);
            Assert.Equal(3, res[0][1]);
            Assert.True(second.dResCompare >= 80);
            sfw find = (sfw)second.bsExpertForReport.MassiveData[0];
            Assert.Equal("Желудочковая экстрасистола", find.sTxt);
            Assert.Equal(patData.PositionRRcomlexes[21], (int)find.dat[0]);
        }

        [Fact]
        public void ReplaceWithResetStopIndexRemovesNothing()
        {
            ExpertRR expert = NewExpert();
            Run(expert, r => expert.AddNewRecordInBase("Экстрасистола", "Иванов", "I49"));
            // every call resets the stop index to -1; a report run never sets it
            Assert.Equal(-1, expert.indexBaseStop);

            expert.RaplaceRecordInBase("Экстрасистола, исправлено", "Петров", "I49.3");

            sfw kept = new sfw();
            Assert.Equal(2, expert.nRecords);
            Assert.True(expert.GetDiagnosObject(0, ref kept));
            Assert.Equal("Экстрасистола", kept.sTxt);
        }
    }
}
