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
            // WorkDirectory is global and the expert's base file goes under it. Each test
            // therefore gets its own folder, and Dispose restores the previous one.
            oldWorkDirectory = SettingApp.WorkDirectory;
            // Ends in "/" because paths are built by concatenation, e.g. dir + "ExpertDat.ecs".
            dir = Path.Combine(Path.GetTempPath(), "ExpertTests" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            SettingApp.WorkDirectory = dir;

            // Beats are 160 samples apart (800 ms at 200 Hz) starting from sample 100. There are
            // 40 beats, so there are 39 intervals.
            patData.nPointInSecond = 200;
            int pos = 100;
            for (int k = 0; k < 40; k++)
            {
                patData.PositionRRcomlexes.Add(pos);
                patData.WidthRRcomlexes.Add(13);
                // Beat 0 has no interval before it, so IntervalRRcomlexes[k - 1] is the interval
                // that ends at beat k.
                if (k > 0)
                    patData.IntervalRRcomlexes.Add((patData.PositionRRcomlexes[k] - patData.PositionRRcomlexes[k - 1]) * 1000 / patData.nPointInSecond);
                // The gap after beat 19 is 104 samples (520 ms, 35 % short of 800) and the gap
                // after beat 20 is 216 (1080 ms). Since 104 + 216 = 2 × 160, beat 21 falls back on
                // the 800 ms grid.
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
            // Starts at 1 because beat 0 has no interval.
            for (int posRRcurr = 1; posRRcurr < patData.PositionRRcomlexes.Count; posRRcurr++)
            {
                // Converts milliseconds back to samples, then to hundredths of a second: 800 ms
                // gives 160 samples and then 80. A width of 13 samples gives 6.5.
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

        [Fact]
        public void PatternAddedToBaseIsMatchedOnSecondRun()
        {
            ExpertRR first = NewExpert();
            Run(first, r => first.AddNewRecordInBase("Желудочковая экстрасистола", "Иванов", "I49.3"));
            Assert.True(File.Exists(dir + "ExpertDat.ecs"));

            // A fresh expert reads the base that the first run wrote, hence nRecords is 1 and the
            // stored diagnosis text is found.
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

            // With the stop index at -1, record 0 stays as it was and the base ends up holding two
            // records.
            expert.RaplaceRecordInBase("Экстрасистола, исправлено", "Петров", "I49.3");

            sfw kept = new sfw();
            Assert.Equal(2, expert.nRecords);
            Assert.True(expert.GetDiagnosObject(0, ref kept));
            Assert.Equal("Экстрасистола", kept.sTxt);
        }
    }
}
