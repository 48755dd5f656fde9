/*
 * Cuts an ECG recording at point nPocketMetka and writes one part as a new .ecg file. If
 * nDirectCut is 1 it keeps the part before the mark, otherwise the part from the mark to the end.
 * Window_Loaded parses the source header, picks an unused output name, opens both streams and
 * starts the worker. DoWork trims the RR lists, writes a new header and copies point bytes in
 * one-minute blocks. RunWorkerCompleted appends the RR table and closes the streams; progress is
 * reported as a count of copied points.
 */
using PatientData;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using System.Globalization;


namespace HolterExecute
{
    public partial class WinCutFragment : Window
    {
        /// <summary>
        /// A value of 1 keeps the points before the mark; any other value keeps the rest.
        /// </summary>
        int nDirectCut;
        string sNameFile;
        int nPocketMetka;
        private PatientData.PatientData patData;
        /// <summary>
        /// Both streams are opened in Window_Loaded and used on the worker thread.
        /// RunWorkerCompleted or Window_Closed closes them, and each sets the field to null
        /// afterwards.
        /// </summary>
        FileStream fsSrc = null;
        FileStream fsDst = null;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Start time written into the new file's header.
        /// </summary>
        DateTime dtbeg;
        CultureInfo ci;
        public WinCutFragment(int directcut, string snamefile, int npocketmetka)
        {
            InitializeComponent();
            nDirectCut = directcut;
            sNameFile = snamefile;
            nPocketMetka = npocketmetka;
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
            backgroundWorker1.ProgressChanged += backgroundWorker1_ProgressChanged;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = new CultureInfo("ru-RU");

            patData = new PatientData.PatientData();
            patData.ParseHeaderFile(sNameFile);
            fsSrc = File.OpenRead(sNameFile);
            string sNeedFile;
            // The path must contain an underscore; otherwise LastIndexOf returns -1 and Substring
            // throws.
            int ii = sNameFile.LastIndexOf("_");
            // The mark is shown as recording time in hh:mm; 900000 points at 250 per second is
            // 3600 s, shown as 01:00.
            labelTimeSizeFragm.Content = (nPocketMetka / patData.nPointInSecond / 3600).ToString("D2") + ":" + (nPocketMetka / patData.nPointInSecond % 3600 / 60).ToString("D2");
            int k1;
            if (nDirectCut == 1 )
            {
                k1 = 1;
                // The name is the text before the last underscore plus _fr1.ecg, _fr2.ecg and so
                // on.
                sNeedFile = sNameFile.Substring(0, ii) + "_fr" + k1.ToString() + ".ecg";
                // The suffix climbs until a name that does not exist yet is found.
                while (File.Exists(sNeedFile))
                {
                    k1++;
                    sNeedFile = sNameFile.Substring(0, ii) + "_fr" + k1.ToString() + ".ecg";
                }
                // The beginning part keeps the source start time.
                dtbeg = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay,
                    patData.WriteHour, patData.WriteMinute, 0);
                labelTimeBeg.Content = dtbeg.ToString("g", ci);
            }
            else
            {
                // The name is rebuilt from the text before the last space plus the shifted start
                // time as HH-MM. For example, a 10:00 start with the mark at 1800 s gives "
                // 10-30_fr1.ecg".
                ii = sNameFile.LastIndexOf(" ");
                sNeedFile = sNameFile.Substring(0, ii);
                k1 = 1;
                dtbeg = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay,
                    patData.WriteHour, patData.WriteMinute, 0);
                dtbeg = dtbeg.AddSeconds(nPocketMetka / patData.nPointInSecond);
                sNeedFile = sNeedFile + " " + dtbeg.Hour.ToString("D2") + "-" + dtbeg.Minute.ToString("D2") + "_fr" + k1.ToString() + ".ecg";
                while (File.Exists(sNeedFile))
                {
                    k1++;
                    sNeedFile = sNameFile.Substring(0, ii) + " " + dtbeg.Hour.ToString("D2") + "-" + dtbeg.Minute.ToString("D2") + "_fr" + k1.ToString() + ".ecg";
                }

                labelTimeBeg.Content = dtbeg.ToString("g", ci);

                labelTimeBeg.Content = dtbeg.ToString("g", ci);
            }
            // The chosen fragment number is stored in the header data as fr followed by k1.
            patData.sKodSearch = "fr" + k1.ToString();
            fsDst = new FileStream(sNeedFile, FileMode.Create, FileAccess.Write);
            // The bar counts whole minutes up to the mark.
            progressBar1.Maximum = nPocketMetka / (patData.nPointInSecond * 60);
            progressBar1.Value = 0;
            labelStatusBar.Content = "Идет создание фрагмента...";
            backgroundWorker1.RunWorkerAsync();
        }
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cleared before the header is built; RunWorkerCompleted sets the real size and writes
            // it into the output.
            patData.nBytesInMassRR = 0;
            int nSize = 25;
            byte[] frzs = new byte[516];
            for (int k = 0; k < 516; k++) frzs[k] = 0;
            // The buffer holds one minute of 25-byte points: with 250 points per second, that is
            // 375000 bytes.
            byte[] inBuffer = new byte[nSize * patData.nPointInSecond * 60];
            if (nDirectCut == 1)
            {
                // Keeps beats before the mark and the same number of widths from the front.
                // Positions need no shift because the part still starts at point 0.
                System.Collections.Generic.IEnumerable<int> query = patData.PositionRRcomlexes.Where(element => element < nPocketMetka);
                patData.PositionRRcomlexes = query.ToList();
                query = patData.WidthRRcomlexes.Take(patData.PositionRRcomlexes.Count); 
                patData.WidthRRcomlexes = query.ToList();
                patData.nBytesInData = nPocketMetka * nSize;
                patData.WriteYear = dtbeg.Year;
                patData.WriteMonth = dtbeg.Month;
                patData.WriteDay = dtbeg.Day;
                patData.WriteHour = dtbeg.Hour;
                patData.WriteMinute = dtbeg.Minute;
                patData.SetDataInHeader(frzs);
                fsDst.Write(frzs, 0, 516);
                fsSrc.Seek(516, SeekOrigin.Begin);
                int j = fsSrc.Read(inBuffer, 0, inBuffer.Length);
                // kol counts the points copied so far and is reported as progress. Copying stops
                // when the source runs out or kol passes the mark.
                int kol = 0;
                do
                {
                    fsDst.Write(inBuffer, 0, j);
                    kol = kol + (j / nSize);
                    backgroundWorker1.ReportProgress(kol);
                    j = fsSrc.Read(inBuffer, 0, inBuffer.Length);
                    if (j <= 0) break;
                } while (kol <= nPocketMetka);
                return;
            }
            // Beats before the mark are dropped from both lists, and the remaining positions are
            // shifted by the mark. Positions 100, 800 and 1300 with the mark at 1000 leave one
            // beat at 300.
            System.Collections.Generic.List<int> queryBeg = patData.PositionRRcomlexes.Where(element => element < nPocketMetka).ToList();
            System.Collections.Generic.IEnumerable<int> queryCount = patData.WidthRRcomlexes.Skip (queryBeg.Count);
            patData.WidthRRcomlexes = queryCount.ToList();
            System.Collections.Generic.IEnumerable<int> query1 = patData.PositionRRcomlexes.Skip(queryBeg.Count);
            queryCount = query1.Select(element => element - nPocketMetka); 
            patData.PositionRRcomlexes = queryCount.ToList();
            // The data size shrinks by the skipped points.
            patData.nBytesInData = patData.nBytesInData - nPocketMetka * nSize;
            patData.WriteYear = dtbeg.Year;
            patData.WriteMonth = dtbeg.Month;
            patData.WriteDay = dtbeg.Day;
            patData.WriteHour = dtbeg.Hour;
            patData.WriteMinute = dtbeg.Minute;
            patData.SetDataInHeader(frzs);
            fsDst.Write(frzs, 0, 516);
            // Reading starts at the mark's byte offset.
            fsSrc.Seek(516 + nPocketMetka * nSize, SeekOrigin.Begin);
            int kol1 = 0;
            // k1 counts blocks. A full block is read only while k1 blocks stay below nBytesInData,
            // then just the remainder. With 375000-byte blocks and 800000 bytes the reads are
            // 375000, 375000, then 50000, and then n = 0 ends the loop.
            int k1 = 1;
            int n = 0;
            int mi = 0;
            // When all data fits in one block, it is read in one call of nBytesInData bytes.
            if ((k1 * inBuffer.Length) < patData.nBytesInData)
                n = fsSrc.Read(inBuffer, 0, inBuffer.Length);
            else
            {
                n = 0;
                n = fsSrc.Read(inBuffer, 0, patData.nBytesInData);
            }
            if (n > 0)
            {
                do
                {
                    fsDst.Write(inBuffer, 0, n);
                    kol1 = kol1 + (n / nSize);
                    backgroundWorker1.ReportProgress(kol1);
                    k1++;
                    if ((k1 * inBuffer.Length) < patData.nBytesInData)
                        n = fsSrc.Read(inBuffer, 0, inBuffer.Length);
                    else
                    {
                        n = 0;
                        mi = (k1 - 1) * inBuffer.Length;
                        if (mi < patData.nBytesInData)
                        {
                            n = fsSrc.Read(inBuffer, 0, patData.nBytesInData - mi);
                        }
                    }
                } while (n > 0);
            }
        }
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries copied points, not a percent. It becomes seconds past
            // dtbeg for the end label and whole minutes for the bar, which moves only while it
            // stays below its maximum.
            DateTime dt = dtbeg.AddSeconds(e.ProgressPercentage / patData.nPointInSecond);
            labelTimeEnd.Content = dt.ToString("g", ci);
            int janvar = (e.ProgressPercentage / (patData.nPointInSecond * 60));
            if (progressBar1.Maximum > janvar) progressBar1.Value = janvar;
            progressBar1.UpdateLayout();
        }
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The source is closed whether or not the worker failed.
            if (fsSrc != null)
                fsSrc.Close();
            fsSrc = null;
            if (e.Error != null)
            {
                if (fsDst != null)
                    fsDst.Close();
                fsDst = null;
                progressBar1.Visibility = Visibility.Hidden;
                labelMessage.Foreground = Brushes.DarkRed;
                labelMessage.Content = e.Error.Message;
                labelStatusBar.Content = "Ошибка!";
                ButtonExit.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            if (fsDst != null)
            {
                // The RR table is written only for more than one beat, using 8 bytes per beat:
                // position in the first 4 bytes, width in the next 4. Three beats give 24 bytes,
                // with positions at 0, 8 and 16 and widths at 4, 12 and 20.
                if (patData.PositionRRcomlexes.Count > 1)
                {
                    patData.nBytesInMassRR = patData.PositionRRcomlexes.Count * 8;
                    byte[] zn = System.BitConverter.GetBytes(patData.nBytesInMassRR);
                    // The table size is written into the header at byte 364.
                    fsDst.Seek(364, SeekOrigin.Begin);
                    fsDst.Write(zn, 0, zn.Length);
                    byte[] frzs = new byte[patData.nBytesInMassRR];
                    System.Collections.Generic.IEnumerable<int> query = patData.PositionRRcomlexes;
                    int k = 0;
                    foreach (int elem in query)
                    {
                        byte[] v = System.BitConverter.GetBytes(elem);
                        for (int j = 0; j < 4; j++)
                            frzs[k + j] = v[j];
                        k += 8;
                    }
                    k = 4;
                    foreach (int elem in patData.WidthRRcomlexes)
                    {
                        byte[] v = System.BitConverter.GetBytes(elem);
                        for (int j = 0; j < 4; j++)
                            frzs[k + j] = v[j];
                        k += 8;
                    }
                    // The table follows the point data, at 516 + nBytesInData.
                    fsDst.Seek(516 + patData.nBytesInData, SeekOrigin.Begin);
                    fsDst.Write(frzs, 0, patData.nBytesInMassRR);
                }
                fsDst.Close();
            };
            fsDst = null;
            progressBar1.Visibility = Visibility.Hidden;
            labelMessage.Foreground = Brushes.DarkGreen;
            labelMessage.Content = "Фрагмент ЭКГ создан - длительность:";
            labelStatusBar.Content = "Готово!";
            ButtonExit.Visibility = System.Windows.Visibility.Visible;
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closes whichever streams are still open; after a finished cut the completion handler
            // has already set both to null.
            if (fsSrc != null)
                fsSrc.Close();
            fsSrc = null;
            if (fsDst != null)
                fsDst.Close();
            fsDst = null;
        }

        private void ButtonExit_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog.
            DialogResult = true;
            Close();
        }

    }
}
