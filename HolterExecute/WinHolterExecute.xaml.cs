/*
 * Builds a printable Holter ECG report as a WPF FlowDocument from a patient's RR-interval series
 * and the raw recording file. Loading the window starts a BackgroundWorker that scans the RR
 * series for rate extremes, tachycardia and bradycardia runs, scatter-plot points and day/night
 * averages, and sends stage codes that ProgressChanged turns into progress-window text. When the
 * worker completes, the UI thread appends a titled panel to the document for each report section
 * whose WorkDirectories flag is set. Chart canvases draw themselves from SizeChanged handlers,
 * while ECG fragments are read from the file, filtered and drawn at once. Preview and print swap
 * the document's page geometry and ECG sizes for the printer's, then restore them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Collections.Generic;
using PatientData;
using Filter;
using System.Windows.Markup;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace HolterExecute
{
    /// <summary>
    /// Логика взаимодействия для WinHolterExec.xaml
    /// </summary>
    public partial class WinHolterExec : Window
    {
        /// <summary>
        /// Path of the recording file; LoadFragmentECG opens it for every fragment it cuts, and the
        /// analysing constructor is the only one that uses it for reading samples.
        /// </summary>
        private string sNameFile;
        private PatientData.PatientData patData;
        private double szWidthDoc;
        private double szHeightDoc;
        /// <summary>
        /// Dash pattern for the dashed middle line of the rhythm charts: a dash of 5 and a gap of
        /// 2, which WPF measures in multiples of the stroke thickness.
        /// </summary>
        private double[] dmm = new double[] { 5, 2 };
        private Filter.Filterd filtr;
        /// <summary>
        /// True from a preview click that accepted a printer until the next print or preview click;
        /// buttonPrewiev_Click uses it to choose between entering and leaving preview.
        /// </summary>
        private bool flPrewiev;
        /// <summary>
        /// Page geometry of the on-screen document, saved when preview starts and written back
        /// after printing or when preview is left.
        /// </summary>
        private double pageHeight;
        private double pageWidth;
        private Thickness pagePadding;
        private double columnGap;
        private double columnWidth;
        /// <summary>
        /// Pixel heights of a panel's title strip and of the comment box under ECG panels;
        /// CreateImageAll and the preview code both subtract them when sizing canvases, so they
        /// must stay in step.
        /// </summary>
        private double heightTitle = 28;
        private double heightComment = 60;
        /// <summary>
        /// dECGwinHeight is the min-rate ECG panel height before preview and is restored to both
        /// min and max panels; dECGfragmWinHeight is the first selected fragment's canvas height,
        /// restored to every fragment.
        /// </summary>
        private double dECGwinHeight;
        private double dECGfragmWinHeight;
        private int nNumberPicture;
        /// <summary>
        /// Width of the sliding window, counted in RR intervals; the same value is also the
        /// progress-report stride, the histogram bin width and the count of histogram x ticks.
        /// </summary>
        const int nStepFindMinMaxRR = 10;
        /// <summary>
        /// Rates in beats per minute, set in RunWorkerCompleted as 60000 divided by the shortest
        /// and the longest window-average interval.
        /// </summary>
        private int MaxHRecg;
        private int MinHRecg;
        private int maxInterv;
        private int minInterv;
        /// <summary>
        /// RR index in the middle of the window with the longest average (indexMinHR, lowest rate)
        /// or shortest average (indexMaxHR, highest rate).
        /// </summary>
        private int indexMinHR;
        private int indexMaxHR;
        /// <summary>
        /// Each Point is one merged episode: X is the index of its first RR interval and Y is the
        /// index just past the last window that extended it.
        /// </summary>
        private List<Point> indexTachicard = new List<Point>();
        private List<Point> indexBradicard = new List<Point>();
        private BackgroundWorker backgroundWorker1;
        private WinProgressLoadData winprogr;
        /// <summary>
        /// Scale from interval value to scatter-plot pixels; SearchMaxMinHR sets them before the
        /// worker starts, because the worker reads them.
        /// </summary>
        private double koeffV;
        private double koeffH;
        /// <summary>
        /// Distinct pixel positions for the scatter plot, filled by the worker and drawn by
        /// DrawImageSkater.
        /// </summary>
        private List<Point> listPointsSkater = new List<Point>();
        /// <summary>
        /// Average intervals set by HRnightAndDay; they stay zero when no beat fell into the
        /// period, and the report then prints "-" instead of a rate.
        /// </summary>
        private int AverageIntervDay;
        private int AverageIntervNight;
        private CultureInfo ci;
        private List<string> listResultExpert;
        private List<Point> listSegmentECG;
        private double scaleX;
        /// <summary>
        /// True for the analysing constructor, false for the one that loads a saved report;
        /// Window_Loaded starts the analysis only when it is true.
        /// </summary>
        private bool flLoadOrBildReport;
        private RichTextBox rtext;
        /// <summary>
        /// RR-index ranges drawn in the two neighbourhood rhythm charts, set by the worker and read
        /// by the SizeChanged handlers.
        /// </summary>
        private int indexBegSectionMin;
        private int indexBegSectionMax;
        private int indexEndSectionMin;
        private int indexEndSectionMax;
        private StackPanel stpanRhythm;
        private StackPanel stpanThachi;
        private StackPanel stpanBradi;
        private StackPanel stpanSkater;
        private StackPanel stpanRhythmMin;
        private StackPanel stpanRhythmMax;
        private StackPanel stpanGist;
        private Canvas canvasRhythm;
        private Canvas canvasThachi;
        private Canvas canvasBradi;
        private Canvas canvasSkater;
        private Canvas canvasRhythmMin;
        private Canvas canvasRhythmMax;
        private Canvas canvasGist;
        /// <summary>
        /// Shared between LoadFragmentECG and DrawECG: the RR index the latest fragment was cut
        /// around. DrawECG places its RR markers from it, so each DrawECG call has to follow the
        /// LoadFragmentECG call for the same data.
        /// </summary>
        private int indexPointMaxMinHR;
        private dataForDrawECG dataEcgMin;
        private dataForDrawECG dataEcgMax;
        /// <summary>
        /// Lead names printed beside the channel traces, indexed by channel number.
        /// </summary>
        private string[] s = { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6" };
        /// <summary>
        /// Trace amplitude factor used by DrawECG: 0.5 on screen and 1 while print preview is
        /// active.
        /// </summary>
        private double dAmplif = 0.5;
        /// <summary>
        /// Created by a preview click; buttonPrint_Click prints only while it is non-null and sets
        /// it back to null afterwards.
        /// </summary>
        private PrintDialog printDialog1;
        /// <summary>
        /// Selected-segment fragments, kept so preview and print can resize their canvases.
        /// </summary>
        private List<dataForDrawECG> listComponentFragmECG = new List<dataForDrawECG>();
        //
        // Конструктор.
        public WinHolterExec(object patdata, string snamefile, object filtrd, int numberpicture, List<string> listexpert,List<Point> listsegmecg, double scalex)
        {
            // InitializeComponent runs first so the XAML elements exist; WorkerReportsProgress
            // must be true or ReportProgress in DoWork throws InvalidOperationException.
            InitializeComponent();
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker1_ProgressChanged);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
            // файл для считывания данных.
            sNameFile = snamefile;
            // данные о пациенте.
            patData = (PatientData.PatientData)patdata;
            // объект для фильтрации кардиосигнала.
            filtr = (Filter.Filterd)filtrd;
            
            // Everything below only stores arguments; the analysis waits for Window_Loaded, so the
            // window's layout sizes are known before any panel is built.
            flPrewiev = false;
            nNumberPicture = numberpicture;
            ci = new CultureInfo("ru-RU");
            // ToList makes a separate list, so later changes to the caller's list do not reach the
            // expert table.
            if (listexpert!= null)
            {
                listResultExpert = listexpert.ToList();
            }

            // listSegmentECG is set only for a non-empty list and otherwise stays null, which
            // RunWorkerCompleted tests before drawing selected fragments.
            if (listsegmecg.Count > 0)
            {
                listSegmentECG = listsegmecg.ToList();

            }
            scaleX = scalex;
            flLoadOrBildReport = true;

        }
        /// <summary>
        /// Opens a previously saved report for viewing; no patient data or worker is set up, and
        /// Window_Loaded skips the analysis because flLoadOrBildReport is false.
        /// </summary>
        public WinHolterExec(string snamefile)
        {
            InitializeComponent();
            sNameFile = snamefile;
            flLoadOrBildReport = false;
            LoadReport();
        }
        /// <summary>
        /// Runs on a worker thread, so it touches no UI element: it fills fields that
        /// RunWorkerCompleted reads later on the UI thread and signals stages through
        /// ReportProgress codes. Any exception it throws ends up in e.Error of RunWorkerCompleted.
        /// </summary>
        void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Slot i holds the integer average of the 10 intervals starting at i. With 10
            // intervals or fewer there are no windows, and the exception that follows ends the
            // worker and is shown by RunWorkerCompleted.
            int[] nArrRR = new int[patData.IntervalRRcomlexes.Count - nStepFindMinMaxRR];
            for (int i = 0; i < patData.IntervalRRcomlexes.Count - nStepFindMinMaxRR; i++)
            {
                var enumxArr = patData.IntervalRRcomlexes.Skip(i).Take(nStepFindMinMaxRR);
                int avSteph = (int)enumxArr.Average();
                nArrRR[i] = avSteph;
                // By the 60000/interval rule used for the rates, an average below 666 is faster
                // than about 90 per minute and one above 1000 is slower than 60. A window touching
                // the last episode extends it: fast windows at i=3 and i=4 first add (3,13), then,
                // since 4 <= 13, replace it with (3,14).
                if (avSteph < 666)
                {
                    if (indexTachicard.Count > 0)
                    {
                        if (i <= indexTachicard[indexTachicard.Count - 1].Y)
                        {
                            double dd = indexTachicard[indexTachicard.Count - 1].X;
                            indexTachicard.RemoveAt(indexTachicard.Count - 1);
                            indexTachicard.Add(new System.Windows.Point(dd, i + nStepFindMinMaxRR));
                        }
                        else
                        {
                            indexTachicard.Add(new System.Windows.Point(i, i + nStepFindMinMaxRR));
                        }
                    }
                    else
                    {
                        indexTachicard.Add(new System.Windows.Point(i, i + nStepFindMinMaxRR));
                    }
                }
                else if (avSteph > 1000)
                {
                    if (indexBradicard.Count > 0)
                    {
                        if (i <= indexBradicard[indexBradicard.Count - 1].Y)
                        {
                            double dd = indexBradicard[indexBradicard.Count - 1].X;
                            indexBradicard.RemoveAt(indexBradicard.Count - 1);
                            indexBradicard.Add(new System.Windows.Point(dd, i + nStepFindMinMaxRR));
                        }
                        else
                        {
                            indexBradicard.Add(new System.Windows.Point(i, i + nStepFindMinMaxRR));
                        }
                    }
                    else
                    {
                        indexBradicard.Add(new System.Windows.Point(i, i + nStepFindMinMaxRR));
                    }
                }
                // One progress step for every 10 windows, matching the step count SearchMaxMinHR
                // gives the progress window.
                if (i % nStepFindMinMaxRR == 0)
                {
                    backgroundWorker1.ReportProgress(1);
                }
            }

            maxInterv = nArrRR.Max();
            minInterv = nArrRR.Min();

            backgroundWorker1.ReportProgress(2);

            // Later matches overwrite earlier ones, so the last window holding the extreme average
            // wins; adding 5 moves from the window's start to its middle.
            for (int i = 0; i < patData.IntervalRRcomlexes.Count - nStepFindMinMaxRR; i++)
            {
                if (nArrRR[i] == maxInterv)
                {
                    indexMinHR = i + 5;
                }
                if (nArrRR[i] == minInterv)
                {
                    indexMaxHR = i + 5;
                }
                if (i % nStepFindMinMaxRR == 0)
                {
                    backgroundWorker1.ReportProgress(1);
                }
            }

            // Keeps 150 intervals on each side, clamped to the series: indexMinHR 100 in a series
            // of 30000 gives the range 0 to 250.
            indexBegSectionMin = indexMinHR - 150;
            if (indexBegSectionMin < 0)
                indexBegSectionMin = 0;
            indexEndSectionMin = indexMinHR + 150;
            if (indexEndSectionMin > patData.IntervalRRcomlexes.Count)
                indexEndSectionMin = patData.IntervalRRcomlexes.Count;

            indexBegSectionMax = indexMaxHR - 150;
            if (indexBegSectionMax < 0)
                indexBegSectionMax = 0;
            indexEndSectionMax = indexMaxHR + 150;
            if (indexEndSectionMax > patData.IntervalRRcomlexes.Count)
                indexEndSectionMax = patData.IntervalRRcomlexes.Count;

            // Each scatter point takes x from interval i and y from interval i-1, scaled and
            // shifted by 20 pixels; Contains drops repeated pixels so each position is drawn once.
            if (PatientData.WorkDirectories.flInsReportSkaterogr)
            {

                backgroundWorker1.ReportProgress(4);

                listPointsSkater.Clear();
                for (int i = 1; i < patData.IntervalRRcomlexes.Count; i++)
                {
                    int xx = (int)(patData.IntervalRRcomlexes[i] * koeffH + 20);
                    int yy = (int)(patData.IntervalRRcomlexes[i - 1] * koeffV + 20);

                    Point pp = new Point(xx, yy);
                    if (!listPointsSkater.Contains(pp))
                    {
                        listPointsSkater.Add(pp);
                    }
                    if (i % nStepFindMinMaxRR == 0)
                    {
                        backgroundWorker1.ReportProgress(1);
                    }
                }

            }
            // HRnightAndDay also reports steps while it runs; code 3 is sent last, before the
            // worker completes.
            backgroundWorker1.ReportProgress(7);
            HRnightAndDay();
            backgroundWorker1.ReportProgress(3);
        }
        /// <summary>
        /// Runs on the UI thread. Code 1 advances the progress bar by one step, codes 2, 3, 4, 5
        /// and 7 restart it with a stage caption, and 6 does nothing.
        /// </summary>
        void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch (e.ProgressPercentage)
            {
                case 1:
                    winprogr.AddStepProgress(1);
                    break;
                case 2:
                    winprogr.ReInitProgress("Определяем интервал макс и мин RR.");
                    break;
                case 3:
                    winprogr.ReInitProgress("Cтроим графики интерваллограм гистограмм RR.");
                    break;
                case 4:
                    winprogr.ReInitProgress("Cтроим таблицу значений RR для скатерограммы.");
                    break;
                case 5:
                    winprogr.ReInitProgress("Cтроим графики.");
                    break;
                case 6:
                    break;
                case 7:
                    winprogr.ReInitProgress("Определяем дневную и ночную ЧСС.");
                    break;
            }

               
        }
        /// <summary>
        /// Runs on the UI thread after DoWork. On error it shows the message, closes the progress
        /// window and builds nothing. Otherwise it converts the extreme averages to rates, for
        /// example a shortest average of 500 gives 60000/500 = 120 per minute, and appends sections
        /// in the order of the tests below, which is their order in the document.
        /// </summary>
        void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                winprogr.Close();
                return;
            }
            MaxHRecg = 60000 / minInterv;
            MinHRecg = 60000 / maxInterv;

            // интервалограмма
            try
            {
                // The SizeChanged handler is attached before CreateImageAll sizes the canvas, so
                // the first layout pass after the size is set triggers the drawing.
                if (PatientData.WorkDirectories.flInsReportIntervAllecg)
                {
                    canvasRhythm = new Canvas();
                    canvasRhythm.SizeChanged += new SizeChangedEventHandler(canvasRhythm_SizeChanged);
                    CreateImageAll(ref stpanRhythm, ref canvasRhythm, "Интервалограмма RR", true);
                }
                if (PatientData.WorkDirectories.flInsReportSkaterogr)
                {
                    canvasSkater = new Canvas();
                    canvasSkater.SizeChanged += new SizeChangedEventHandler(canvasSkater_SizeChanged);
                    CreateImageAll(ref stpanSkater, ref canvasSkater, "Скатерограмма интервалов RR", false);
                    canvasGist = new Canvas();
                    canvasGist.SizeChanged += new SizeChangedEventHandler(canvasGist_SizeChanged);
                    CreateImageAll(ref stpanGist, ref canvasGist, "Гистограмма интервалов RR", false);
                }
                if (PatientData.WorkDirectories.flInsReportTableTachiBradi)
                {
                    canvasThachi = new Canvas();
                    canvasThachi.SizeChanged += new SizeChangedEventHandler(canvasThachi_SizeChanged);
                    CreateImageAll(ref stpanThachi, ref canvasThachi, "Участки тахикардии", false);
                    canvasBradi = new Canvas();
                    canvasBradi.SizeChanged += new SizeChangedEventHandler(canvasBradi_SizeChanged);
                    CreateImageAll(ref stpanBradi, ref canvasBradi, "Участки брадикардии", false);
                }

                // ECG fragments are drawn directly instead of through SizeChanged. The order
                // matters: LoadFragmentECG fills the data and sets the shared index,
                // CreateImageAll gives the canvas its size, and DrawECG uses both.
                if (PatientData.WorkDirectories.flInsReportECGmimaxRR)
                {
                    canvasRhythmMin = new Canvas();
                    canvasRhythmMin.SizeChanged += new SizeChangedEventHandler(canvasRhythmMin_SizeChanged);
                    CreateImageAll(ref stpanRhythmMin, ref canvasRhythmMin, "Интервалограмма RR окрестности мин.ЧСС", false);
                    canvasRhythmMax = new Canvas();
                    canvasRhythmMax.SizeChanged += new SizeChangedEventHandler(canvasRhythmMax_SizeChanged);
                    CreateImageAll(ref stpanRhythmMax, ref canvasRhythmMax, "Интервалограмма RR окрестности макс.ЧСС", false);
                    dataEcgMin = new dataForDrawECG(patData.m_iNumChannels, 0, 0);
                    LoadFragmentECG(indexMinHR, ref dataEcgMin);
                    CreateImageAll(ref dataEcgMin.stpan, ref dataEcgMin.canvas1, "Участок ЭКГ окрестности мин.ЧСС", true);
                    DrawECG(ref dataEcgMin);
                    dataEcgMax = new dataForDrawECG(patData.m_iNumChannels, 0, 0);
                    LoadFragmentECG(indexMaxHR, ref dataEcgMax);
                    CreateImageAll(ref dataEcgMax.stpan, ref dataEcgMax.canvas1, "Участок ЭКГ окрестности макс.ЧСС", true);
                    DrawECG(ref dataEcgMax);

                }
                if (PatientData.WorkDirectories.flInsReportECGselect)
                {
                    if ((listSegmentECG != null) && (listSegmentECG.Count > 0))
                    {
                        listComponentFragmECG.Clear();
                        foreach (Point p in listSegmentECG)
                        {
                            // The fragment is centred on the first R complex at or after the
                            // segment's midpoint: for segment (1000, 3000) the midpoint is 2000,
                            // and with positions 500, 1200, 1900, 2600 three lie before it, so ii
                            // is 3 and points at 2600.
                            int ii = patData.PositionRRcomlexes.Where(element => element < (int)(p.X + (p.Y - p.X) / 2)).Count();

                            dataForDrawECG ddEcg = new dataForDrawECG(patData.m_iNumChannels, 0, 0);
                            LoadFragmentECG(ii, ref ddEcg);
                            listComponentFragmECG.Add(ddEcg);
                            CreateImageAll(ref ddEcg.stpan, ref ddEcg.canvas1, "Участок ЭКГ", true);
                            DrawECG(ref ddEcg);
                        }
                    }

                }
                if (PatientData.WorkDirectories.flInsReportJournal)
                {
                    createTableJournalPatient();
                }
                if (PatientData.WorkDirectories.flInsreportExpert)
                {
                    createTableExpert();
                }
                // The picture the PQRST window saved for this report (its number comes with the window).
                string sNamePicture = PatientData.WorkDirectories.WorkDirectory + "report" + nNumberPicture.ToString() + ".bmp";
                // OnLoad caching reads the whole bitmap during EndInit, so the file is not kept
                // open afterwards; the width matches the other panels at szWidthDoc - 80.
                if (File.Exists(sNamePicture))
                {
                    BitmapImage picture = new BitmapImage();
                    picture.BeginInit();
                    picture.CacheOption = BitmapCacheOption.OnLoad;
                    picture.UriSource = new Uri(sNamePicture);
                    picture.EndInit();
                    FlowDocument1.Blocks.Add(new BlockUIContainer(new Image { Source = picture, Width = szWidthDoc - 80 }));
                }
                // The conclusion is an editable RichTextBox placed inside the document, so text
                // typed there is part of what gets printed and saved.
                Paragraph p1 = new Paragraph(new Run("Заключение"));
                FlowDocument1.Blocks.Add(p1);
                rtext = new RichTextBox();
                BlockUIContainer bcontainer = new BlockUIContainer();
                bcontainer.Child = rtext;
                FlowDocument1.Blocks.Add(bcontainer);
                rtext.Width = szWidthDoc - 80;
                rtext.Height = 200;
                // These Runs belong to the document header defined in XAML; the patient fields are
                // copied as stored, and the hourly rate fields repeat the extreme rates.
                runNamePatient.Text = patData.sNamePatient + ", Возраст: " + patData.sAge + " (лет)";
                runCentralClinic.Text = patData.sCentralClinic;
                runNamePalata.Text = "---";
                runGender.Text = patData.sGender;
                runPatientWeight.Text = patData.sWeight;
                runPatientHeight.Text = patData.sHeight;
                runBegWrite.Text = patData.sRecordTime;
                runEndWrite.Text = patData.sRecordEnd;
                runAllTimeWrite.Text = patData.sRecordRange;
                runMaxHR.Text = MaxHRecg.ToString();
                runMinHR.Text = MinHRecg.ToString();
                runMaxHRhouer.Text = MaxHRecg.ToString();
                runMinHRhouer.Text = MinHRecg.ToString();
                runCountRR.Text = patData.PositionRRcomlexes.Count.ToString();
                runRRintervalRange.Text = patData.periodRange.ToString();
                runRRintervalMean.Text = patData.periodMean.ToString();
                runModaRRinterv.Text = patData.periodMode.ToString();
                runAmlitudeMode.Text = patData.AmlitudeMode.ToString() + "%";
                // Average interval converted to a rate, for example 800 gives 60000/800 = 75 per
                // minute.
                if (AverageIntervDay > 0)
                    runHRday.Text = (60000 / AverageIntervDay).ToString();
                else
                    runHRday.Text = "-";

                if (AverageIntervNight > 0)
                    runHRnight.Text = (60000 / AverageIntervNight).ToString();
                else
                    runHRnight.Text = "-";

                // Episode counts are the merged runs found by the worker, not single windows.
                runEpisodeTachi.Text = (indexTachicard.Count).ToString() + " эпиз.";
                runEpisodBradi.Text = (indexBradicard.Count).ToString() + " эпиз.";
                
            }
            catch (Exception all)
            {
                MessageBox.Show(all.Message);
            }

            
            winprogr.Close();
        }
        /// <summary>
        /// Builds one report panel (title strip, canvas and, for ECG panels, a comment box) and
        /// appends it to the document. The arguments are ref so that the caller's field receives
        /// the new StackPanel. Sizes come from szWidthDoc and szHeightDoc, which the reader's
        /// SizeChanged handler must have set beforehand.
        /// </summary>
        private void CreateImageAll(ref StackPanel stpan, ref Canvas canvasDraw, string title, bool typeecg)
        {
            stpan = new StackPanel();
            Border border1 = new Border();
            border1.BorderThickness = new Thickness(1, 1, 1, 1);
            border1.BorderBrush = Brushes.Black;
            border1.CornerRadius = new CornerRadius(10, 10, 10, 10);
            border1.Child = canvasDraw;
            border1.Margin = new Thickness(0, 0, 0, 0);
            Label label1 = new Label();
            label1.FontSize = 20;
            label1.Padding = new Thickness(0, 0, 0, 0);
            label1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            label1.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            label1.Content = title;
            // Setting the label as the border's child replaces the canvas there, so the canvas has
            // no parent left and can be added to the panel below.
            border1.Child = label1;
            stpan.Children.Add(border1);
            // The title strip is 80 pixels narrower than the panel.
            border1.Width = szWidthDoc - 160;
            border1.Height = heightTitle;

            stpan.Children.Add(canvasDraw);
            if (typeecg)
                canvasDraw.Margin = new Thickness(5, 5, 5, 5);
            else
                canvasDraw.Margin = new Thickness(0, 0, 0, 0);

            canvasDraw.ClipToBounds = true;
            RichTextBox textBox1 = new RichTextBox();
            if (typeecg)
            {
                textBox1.Margin = new Thickness(5, 2, 5, 2);
                textBox1.FontSize = 12;
                textBox1.AcceptsReturn = false;
                textBox1.BorderBrush = Brushes.Black;
                textBox1.BorderThickness = new Thickness(1, 1, 1, 1);
                stpan.Children.Add(textBox1);
            }
            BlockUIContainer bcontainer = new BlockUIContainer();
            bcontainer.Child = stpan;
            FlowDocument1.Blocks.Add(bcontainer);
            
            stpan.Width = szWidthDoc - 80;
            canvasDraw.Width = stpan.Width - canvasDraw.Margin.Left - canvasDraw.Margin.Right;
            // ECG panels take nearly a full reader page, charts half of one. With szHeightDoc 880,
            // an ECG panel is 800 high and its canvas 800 - 28 - 60 - 10 - 5 = 697; a chart panel
            // is 397.5 and its canvas 364.5.
            if (typeecg)
            {
                stpan.Height = szHeightDoc - 80;
                textBox1.Width = stpan.Width - 10;
                textBox1.Height = heightComment;
                canvasDraw.Height = stpan.Height - heightTitle - heightComment - canvasDraw.Margin.Top - canvasDraw.Margin.Bottom - 5;
            }
            else
            {
                stpan.Height = (szHeightDoc - 85) / 2;
                canvasDraw.Height = stpan.Height - heightTitle - canvasDraw.Margin.Top - canvasDraw.Margin.Bottom - 5;
            }
        }
        /// <summary>
        /// Each handler copies the new size into Width and Height and redraws its own RR range: the
        /// whole series for the full, tachycardia and bradycardia charts, and the ±150
        /// neighbourhoods for the min and max charts.
        /// </summary>
        private void canvasRhythm_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasRhythm.Width = e.NewSize.Width;
            canvasRhythm.Height = e.NewSize.Height;
            DrawImageRhythmAll(ref canvasRhythm, 0, patData.IntervalRRcomlexes.Count, 0);

        }
        private void canvasRhythmMin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasRhythmMin.Width = e.NewSize.Width;
            canvasRhythmMin.Height = e.NewSize.Height;
            DrawImageRhythmAll(ref canvasRhythmMin, indexBegSectionMin, indexEndSectionMin, 0);

        }
        private void canvasRhythmMax_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasRhythmMax.Width = e.NewSize.Width;
            canvasRhythmMax.Height = e.NewSize.Height;
            DrawImageRhythmAll(ref canvasRhythmMax, indexBegSectionMax, indexEndSectionMax, 0);

        }
        private void canvasThachi_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasThachi.Width = e.NewSize.Width;
            canvasThachi.Height = e.NewSize.Height;
            DrawImageRhythmAll(ref canvasThachi, 0, patData.IntervalRRcomlexes.Count, 1);

        }
        private void canvasBradi_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasBradi.Width = e.NewSize.Width;
            canvasBradi.Height = e.NewSize.Height;
            DrawImageRhythmAll(ref canvasBradi, 0, patData.IntervalRRcomlexes.Count, 2);

        }
        /// <summary>
        /// Draws an RR rhythm chart for intervals in [nBegSectionRRDisp, nEndSectionRRDisp). The
        /// axes cross at x=30 and y=szH-30, one canvas column stands for one group of intervals,
        /// and time labels along the bottom convert sample positions to clock time from the record
        /// start.
        /// </summary>
        private void DrawImageRhythmAll(ref Canvas canvasRhythmAll, int nBegSectionRRDisp, int nEndSectionRRDisp, int type)
        {
            double szH = canvasRhythmAll.Height;
            Line lineX = new Line();
            lineX.Stroke = Brushes.Gray;
            lineX.StrokeThickness = 2;
            lineX.X1 = 4;
            lineX.X2 = canvasRhythmAll.Width - 4;
            lineX.Y1 = szH - 30;
            lineX.Y2 = szH - 30;
            canvasRhythmAll.Children.Add(lineX);
            Line lineY = new Line();
            lineY.Stroke = Brushes.Gray;
            lineY.StrokeThickness = 2;
            lineY.X1 = 30;
            lineY.X2 = 30;
            lineY.Y1 = 4;
            lineY.Y2 = szH - 25;
            canvasRhythmAll.Children.Add(lineY);
            Line linemm600 = new Line();
            linemm600.Stroke = Brushes.Gray;
            linemm600.StrokeThickness = 2;
            linemm600.StrokeDashArray = new DoubleCollection(dmm);
            linemm600.X1 = 4;
            linemm600.X2 = canvasRhythmAll.Width - 4;
            linemm600.Y1 = (szH - 34) / 2 + 4;
            linemm600.Y2 = (szH - 34) / 2 + 4;
            canvasRhythmAll.Children.Add(linemm600);

            Polyline plInt = new Polyline();
            plInt.Stroke = Brushes.Black;
            plInt.StrokeThickness = 1;
            List<int> arrDisp = new List<int>();
            // Scale chosen so an interval of 1000 lands on the dashed middle line: with szH 234
            // the line is at 104, dkofY = (234-104-30)/1000 = 0.1, and 1000 maps to 204 - 100 =
            // 104.
            double dkofY = (szH - linemm600.Y2 - 30) / (1000);
            int ncount = 0;
            int ncol = (int)(canvasRhythmAll.Width - 34);

            Point[] points1 = new Point[ncol];
            Point[] points2 = new Point[ncol];
            arrDisp = patData.IntervalRRcomlexes.Skip(nBegSectionRRDisp).Take(nEndSectionRRDisp - nBegSectionRRDisp).ToList();
            // With many intervals per pixel column each column shows its group's range: 30000
            // intervals on a 534-wide canvas give 500 columns of 60. A gray bar rises from the
            // axis to the group minimum, a light gray bar spans minimum to maximum, and two
            // polylines join the minima and the maxima.
            int nstep = arrDisp.Count / ncol;
            if (nstep >= 2)
            {
                for (int i = 0; i < points1.Length; i++)
                {
                    if ((i * nstep) < arrDisp.Count)
                    {
                        var enumxArr = arrDisp.Skip(i * nstep).Take(nstep);
                        points1[i].X = i + 30;
                        points1[i].Y = szH - 30 - enumxArr.Min() * dkofY;
                        points2[i].X = i + 30;
                        points2[i].Y = szH - 30 - enumxArr.Max() * dkofY;

                        Line line3 = new System.Windows.Shapes.Line();
                        line3.X1 = points1[i].X;
                        line3.Y1 = points1[i].Y;
                        line3.X2 = points1[i].X;
                        line3.Y2 = szH - 30;
                        line3.Stroke = Brushes.Gray;
                        canvasRhythmAll.Children.Add(line3);

                        Line line4 = new System.Windows.Shapes.Line();
                        line4.X1 = points2[i].X;
                        line4.Y1 = points1[i].Y;
                        line4.X2 = points2[i].X;
                        line4.Y2 = points2[i].Y;
                        line4.Stroke = Brushes.LightGray;
                        canvasRhythmAll.Children.Add(line4);
                        ncount++;
                    }

                }
                Point[] ppp = points1.Take(ncount).ToArray();
                Polyline polyLines1 = new Polyline();
                polyLines1.Stroke = Brushes.Black;
                polyLines1.StrokeThickness = 1;
                polyLines1.Points = new PointCollection(ppp);
                canvasRhythmAll.Children.Add(polyLines1);
                Polyline polyLines2 = new Polyline();
                polyLines2.Stroke = Brushes.Black;
                polyLines2.StrokeThickness = 1;
                Point[] ppp2 = points2.Take(ncount).ToArray();
                polyLines2.Points = new PointCollection(ppp2);
                canvasRhythmAll.Children.Add(polyLines2);

            }
            else
            {
                // With fewer than two intervals per column, each interval gets its own one-pixel
                // column; bars past the canvas width are cut off by the ClipToBounds set in
                // CreateImageAll.
                int ii = 0;
                foreach (int i in arrDisp)
                {
                    Line line11 = new Line();
                    line11.X1 = ii + 30;
                    line11.Y1 = szH - 30 - i * dkofY;
                    line11.X2 = ii + 30;
                    line11.Y2 = szH - 30;
                    line11.Stroke = Brushes.Gray;
                    canvasRhythmAll.Children.Add(line11);
                    ii++;
                    ncount++;
                }

            }
            // TimeSpan counts 10,000,000 ticks per second, so a position of 5000 samples at 250
            // samples per second becomes 20 seconds after the record start.
            DateTime dateTimeBegDisp = patData.dtStartRecord;
            DateTime dateTimeEndDisp = patData.dtEndRecord;
            if ((nBegSectionRRDisp > 0) || (nEndSectionRRDisp < patData.IntervalRRcomlexes.Count))
            {
                TimeSpan timespan1 = new TimeSpan((patData.PositionRRcomlexes[nBegSectionRRDisp] * 10000000L) / patData.nPointInSecond);
                dateTimeBegDisp = patData.dtStartRecord.Add(timespan1);
                timespan1 = new TimeSpan((patData.PositionRRcomlexes[nEndSectionRRDisp] * 10000000L) / patData.nPointInSecond);
                dateTimeEndDisp = patData.dtStartRecord.Add(timespan1);
            }
            // The y labels match the scale above: the middle line is 1000, marked 1 second, and
            // the top edge 2000, marked 2 seconds.
            Label lb11 = new Label();
            lb11.Content = "1сек";
            canvasRhythmAll.Children.Add(lb11);
            Canvas.SetLeft(lb11, -2);
            Canvas.SetTop(lb11, linemm600.Y2 - 22);
            Label lb21 = new Label();
            lb21.Content = "2сек";
            canvasRhythmAll.Children.Add(lb21);
            Canvas.SetLeft(lb21, -2);
            Canvas.SetTop(lb21, 0);
            Label lb1 = new Label();
            lb1.FontSize = 12;
            lb1.Content = dateTimeBegDisp.ToString("T", CultureInfo.CreateSpecificCulture("ru-RU"));
            canvasRhythmAll.Children.Add(lb1);
            Canvas.SetLeft(lb1, 7);
            Canvas.SetTop(lb1, szH - 30);
            Label lb2 = new Label();
            lb2.FontSize = 12;
            lb2.Content = dateTimeEndDisp.ToString("T", CultureInfo.CreateSpecificCulture("ru-RU"));
            canvasRhythmAll.Children.Add(lb2);
            Canvas.SetLeft(lb2, canvasRhythmAll.Width - 40);
            Canvas.SetTop(lb2, szH - 30);

            Label lb3 = new Label();
            lb3.Content = "Время";
            canvasRhythmAll.Children.Add(lb3);
            Canvas.SetLeft(lb3, canvasRhythmAll.Width - 60);
            Canvas.SetTop(lb3, szH - 60);

            // Nine interior ticks divide the time span into tenths; tick i sits at
            // (width-34)/10*(i+1)+30 and its label shows the start time plus (i+1) tenths of the
            // span.
            Line[] liness = new Line[9];
            long nTickSec = (dateTimeEndDisp.Ticks - dateTimeBegDisp.Ticks) / (liness.Length + 1);

            for (int i = 0; i < liness.Length; i++)
            {
                Label lb00 = new Label();
                lb00.FontSize = 12;
                lb00.Content = dateTimeBegDisp.Add(new TimeSpan(nTickSec * (i + 1))).ToString("T", CultureInfo.CreateSpecificCulture("ru-RU"));
                canvasRhythmAll.Children.Add(lb00);
                Canvas.SetLeft(lb00, ((canvasRhythmAll.Width - 34) / 10) * (i + 1));
                Canvas.SetTop(lb00, szH - 30);
                liness[i] = new System.Windows.Shapes.Line();
                liness[i].Stroke = Brushes.Gray;
                liness[i].StrokeThickness = 1;
                liness[i].X1 = ((canvasRhythmAll.Width - 34) / 10) * (i + 1) + 30;
                liness[i].X2 = ((canvasRhythmAll.Width - 34) / 10) * (i + 1) + 30;
                liness[i].Y1 = szH - 30 - 4;
                liness[i].Y2 = szH - 30 + 4;
                canvasRhythmAll.Children.Add(liness[i]);
            }


        }
        private void canvasGist_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasGist.Width = e.NewSize.Width;
            canvasGist.Height = e.NewSize.Height;
            DrawGistoGramRRinterval();
        }
        /// <summary>
        /// Draws a histogram of RR intervals with one bin of 10 units for each pixel of the plot
        /// width (width - 64). The x axis maps 2250 units onto that width and is labelled 0 to 2.25
        /// seconds in steps of 0.25 over 9 gaps; the y axis is scaled to the fullest bin.
        /// </summary>
        private void DrawGistoGramRRinterval()
        {
            canvasGist.Children.Clear();
            Line lineX = new Line();
            lineX.Stroke = Brushes.Gray;
            lineX.StrokeThickness = 2;
            lineX.X1 = 55;
            lineX.X2 = canvasGist.Width - 4;
            lineX.Y1 = canvasGist.Height - 30;
            lineX.Y2 = canvasGist.Height - 30;
            canvasGist.Children.Add(lineX);
            Line lineY = new Line();
            lineY.Stroke = Brushes.Gray;
            lineY.StrokeThickness = 2;
            lineY.X1 = 60;
            lineY.X2 = 60;
            lineY.Y1 = 4;
            lineY.Y2 = canvasGist.Height - 25;
            canvasGist.Children.Add(lineY);

            Line[] liness = new Line[nStepFindMinMaxRR];

            for (int i = 0; i < liness.Length; i++)
            {
                Label lbx1 = new Label();
                lbx1.Padding = new Thickness(0);
                lbx1.Content = (i * 0.25).ToString("F02");
                canvasGist.Children.Add(lbx1);
                Canvas.SetLeft(lbx1, ((canvasGist.Width - 64) / 9) * i + 30);
                Canvas.SetTop(lbx1, canvasGist.Height - 30);
                liness[i] = new System.Windows.Shapes.Line();
                liness[i].Stroke = Brushes.Gray;
                liness[i].StrokeThickness = 1;
                liness[i].X1 = ((canvasGist.Width - 64) / 9) * i + 60;
                liness[i].X2 = ((canvasGist.Width - 64) / 9) * i + 60;
                liness[i].Y1 = canvasGist.Height - 30 - 4;
                liness[i].Y2 = canvasGist.Height - 30 + 4;
                canvasGist.Children.Add(liness[i]);
            }

            Label lb3 = new Label();
            lb3.Content = "интерв.RR(сек)";
            canvasGist.Children.Add(lb3);
            Canvas.SetLeft(lb3, canvasGist.Width - 140);
            Canvas.SetTop(lb3, canvasGist.Height - 60);

            Line[] lines = new Line[7];
        
            var nStepInterval = nStepFindMinMaxRR;
            int[] ticksDisp = new int[(int)(canvasGist.Width - 64)];
            for (int i = 0; i < ticksDisp.Length; i++)
            {
                // A bin counts intervals strictly between i*10 and (i+1)*10; every bin scans the
                // whole series, so the cost grows with plot width times series length.
                ticksDisp[i] = patData.IntervalRRcomlexes.Where(element => (element) > i * nStepInterval && (element) < (i + 1) * nStepInterval).Count();
            }
            int maxCountInterv = ticksDisp.Max();
            // Six y labels at multiples of a sixth of the tallest bin, for example 1200 gives
            // labels 200 to 1200; the scale leaves the tallest bin 4 pixels below the top edge.
            int step1 = maxCountInterv / (lines.Length - 1);
            double dkofY1 = (canvasGist.Height - 34) / maxCountInterv;

            for (int i = 1; i < lines.Length; i++)
            {
                Label lbx1 = new Label();
                lbx1.Content = (i * step1).ToString();
                lbx1.Padding = new Thickness(5, 0, 0, 0);
                canvasGist.Children.Add(lbx1);
                Canvas.SetLeft(lbx1, 0);
                Canvas.SetTop(lbx1, canvasGist.Height - 30 - dkofY1 * (i * step1));
                lines[i] = new System.Windows.Shapes.Line();
                lines[i].Stroke = Brushes.Gray;
                lines[i].StrokeThickness = 1;
                lines[i].X1 = 56;
                lines[i].X2 = 64;
                lines[i].Y1 = canvasGist.Height - 30 - dkofY1 * (i * step1);
                lines[i].Y2 = canvasGist.Height - 30 - dkofY1 * (i * step1);
                canvasGist.Children.Add(lines[i]);
            }
            Label lb4 = new Label();
            lb4.Content = "Кол-во RR";
            canvasGist.Children.Add(lb4);
            Canvas.SetLeft(lb4, 60);
            Canvas.SetTop(lb4, 4);
            Polyline polyLines = new Polyline();
            Point[] ppp = new System.Windows.Point[ticksDisp.Length];
            polyLines.Stroke = Brushes.Black;
            polyLines.StrokeThickness = 1;
            polyLines.Fill = Brushes.Gray;
        

            for (int i = 0; i < ticksDisp.Length; i++)
            {
                // For a 564-wide canvas the plot is 500 pixels, so each bin advances 10/(2250/500)
                // = 2.22 pixels and a value of 2250 reaches x = 560, the last tick at 2.25
                // seconds.
                ppp[i].X = 60 + i * nStepInterval / (2250 / (canvasGist.Width - 64));
                ppp[i].Y = canvasGist.Height - 30 - dkofY1 * ticksDisp[i];
            }
            polyLines.Points = new PointCollection(ppp);
            canvasGist.Children.Add(polyLines);
        }
        private void canvasSkater_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvasSkater.Width = e.NewSize.Width;
            canvasSkater.Height = e.NewSize.Height;
            DrawImageSkater();
        }
        /// <summary>
        /// Renders the scatter plot into a DrawingVisual, wraps it in a DrawingImage and shows it
        /// in a fixed 242x242 Image; its position and the axis captions use fixed pixel offsets
        /// that do not depend on the canvas size.
        /// </summary>
        private void DrawImageSkater()
        {
            canvasSkater.Children.Clear();
            Image image = new Image();
            image.Width = 242;
            image.Height = 242;
            canvasSkater.Children.Add(image);
            Canvas.SetLeft(image, 171);
            Canvas.SetTop(image, 2);
            Label lb1 = new Label();
            lb1.Content = "Интервал RR (n - 1)";
            canvasSkater.Children.Add(lb1);
            Canvas.SetTop(lb1, 0);
            Canvas.SetLeft(lb1, 15);
            Label lb2 = new Label();
            lb2.Content = "Интервал RR (n)";
            canvasSkater.Children.Add(lb2);
            Canvas.SetTop(lb2, 210);
            Canvas.SetLeft(lb2, 450);
            Point[] points = listPointsSkater.ToArray();
            Rect[] rect = new Rect[points.Length];

            DrawingVisual drawingVisual = new DrawingVisual();
            Pen pen = new Pen(Brushes.Black, 1);
            Pen pen2 = new Pen(Brushes.Gray, 1);
            CultureInfo culture = new CultureInfo("ru-RU");
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawRectangle(Brushes.Transparent, pen, new Rect(0, 0, image.Width - 1, image.Height - 1));
                drawingContext.DrawLine(pen2, new Point(2, image.Height - 20), new Point(image.Width - 2, image.Height - 20));
                drawingContext.DrawLine(pen2, new Point(20, image.Height - 2), new Point(20, 2));
                drawingContext.DrawText(new FormattedText("0", culture, FlowDirection.LeftToRight, new Typeface("Verdana"), 8, Brushes.Black), new Point(10, image.Height - 14));
                // Four ticks per axis at fifths of the plot, labelled 0.4, 0.8, 1.2 and 1.6
                // seconds.
                double count = 0.4;
                for (int i = 0; i < 4; i++)
                {
                    drawingContext.DrawLine(pen2, new Point(16, image.Height - (image.Height - 20) / 5 * (i + 1) - 20), new Point(24, image.Height - (image.Height - 20) / 5 * (i + 1) - 20));
                    drawingContext.DrawText(new FormattedText(count.ToString(), culture, FlowDirection.LeftToRight, new Typeface("Verdana"), 8, Brushes.Black), new Point(2, image.Height - (image.Height - 20) / 5 * (i + 1) - 23));
                    count += 0.4;
                }
                drawingContext.DrawText(new FormattedText("сек", culture, FlowDirection.LeftToRight, new Typeface("Verdana"), 8, Brushes.Black), new Point(1, 2));
                count = 0.4;
                for (int i = 0; i < 4; i++)
                {
                    drawingContext.DrawLine(pen2, new Point((image.Width - 6) / 5 * (i + 1) + 20, image.Height - 16), new Point((image.Width - 6) / 5 * (i + 1) + 20, image.Height - 24));
                    drawingContext.DrawText(new FormattedText(count.ToString(), culture, FlowDirection.LeftToRight, new Typeface("Verdana"), 8, Brushes.Black), new Point((image.Width - 6) / 5 * (i + 1) + 17, image.Height - 14));
                    count += 0.4;
                }
                drawingContext.DrawText(new FormattedText("сек", culture, FlowDirection.LeftToRight, new Typeface("Verdana"), 8, Brushes.Black), new Point(image.Width - 20, image.Height - 14));

                // Points are clamped to the image; y is flipped because drawing coordinates grow
                // downward, and x is moved 20 pixels right of the y axis.
                for (int i = 0; i < points.Length; i++)
                {
                    if (points[i].X + 20 > image.Width)
                        points[i].X = image.Width - 20;
                    if (points[i].Y > image.Height)
                        points[i].Y = image.Height;
                    rect[i] = new Rect(points[i].X + 20, image.Height - points[i].Y, 1, 1);
                    drawingContext.DrawRectangle(Brushes.Black, pen, rect[i]);
                }
            }
            DrawingImage drawingImage = new DrawingImage(drawingVisual.Drawing);
            image.Source = drawingImage;
        }
        /// <summary>
        /// Reads the channel samples around an R complex, filters them into data.dRealData and
        /// returns true on success. The window runs from 4 seconds before to 8 seconds after the R
        /// position: at 250 samples per second and position 100000 it covers samples 99000 to
        /// 102000, so 3000 records and a 75000-byte read.
        /// </summary>
        private bool LoadFragmentECG(int nBegSectionRRDisp, ref dataForDrawECG data)
        {
            bool flload = false;

            FileStream fss = null;
            try
            {
                fss = File.OpenRead(sNameFile);
                //индекс точки на максимуме или минимуме ЧСС
                
                indexPointMaxMinHR = nBegSectionRRDisp;

                // расчет отрезка для вырезки
                data.startPocket = patData.PositionRRcomlexes[indexPointMaxMinHR] - patData.nPointInSecond * 4;
                if (data.startPocket < 0) data.startPocket = 0;
                data.endPocket = patData.PositionRRcomlexes[indexPointMaxMinHR] + patData.nPointInSecond * 8;

                data.initbuf();
                // Each sample record is 25 bytes long and the records start at byte 516; channel j
                // is an Int16 taken from byte 1 + 2*j of its record.
                fss.Seek(516 + data.startPocket * 25, SeekOrigin.Begin);
                byte[] bbuf = new byte[(data.endPocket - data.startPocket) * 25];
                fss.Read(bbuf, 0, (data.endPocket - data.startPocket) * 25);
                // InitTrend, SetFilterOnOff and ReInitFilters run before every fragment; the
                // finally block switches the same setting off on every exit, including failures.
                filtr.InitTrend(patData.nPointInSecond * 3);
                filtr.SetFilterOnOff(255, 0x100, true);
                filtr.ReInitFilters();
                Int16 val;
                for (int j = 0; j < patData.m_iNumChannels; j++)
                {
                    int k = 0;
                    for (int i = 0; i < data.endPocket - data.startPocket; i++)
                    {
                        val = BitConverter.ToInt16(bbuf, i * 25 + 1 + j * 2);
                        Double dd = (double)val;

                        filtr.PushToConteinerFilters(j, ref dd);
                        Double dd1 = 0;
                        // Only samples for which PushToTrendFilters returns nonzero are stored,
                        // and storing stops once the channel's buffer from initbuf is full.
                        if (filtr.PushToTrendFilters(j, ref dd, ref dd1, 46) != 0)
                        {
                            if (k >= data.dRealData[j].Length)
                                break;
                            data.dRealData[j][k] = dd;
                            k++;
                        }
                    }
                }
                flload = true;
            }
            catch (Exception all)
            {
                // On failure the message is shown and false returned; callers ignore the result
                // and draw whatever data holds.
                MessageBox.Show(all.Message);
                return flload;
            }
            finally
            {
                if (fss != null)
                    fss.Close();
                filtr.SetFilterOnOff(255, 0x100, false);
            }

                return flload;
        }
        /// <summary>
        /// Draws one ECG fragment on data.canvas1 with a 5 mm grid, 12-lead-style traces, a
        /// calibration pulse per channel, the start time, and RR markers with interval values. koef
        /// is 96/25.4, WPF units per millimetre, so koef*5 is one 5 mm cell.
        /// </summary>
        private void DrawECG(ref dataForDrawECG data)
        {
            data.canvas1.Children.Clear();
            double koef = 3.7795275590551185;
            Rectangle rct = new Rectangle();
            rct.StrokeThickness = 1;
            rct.Stroke = Brushes.Black;
            // Only whole cells fit: a 697-high canvas holds 697/18.9 = 36 cells, and the frame,
            // offset by one cell, is 35 cells or about 661 units high.
            int nColR = (int)(data.canvas1.Height / (koef * 5));
            rct.Height = (nColR - 1) * (koef * 5);
            nColR = (int)(data.canvas1.Width / (koef * 5));
            rct.Width = (nColR - 1) * (koef * 5);
            data.canvas1.Children.Add(rct);
            Canvas.SetLeft(rct, koef * 5);
            Canvas.SetTop(rct, koef * 5);
            // Pixels per sample at 25 mm per second: at 250 samples per second, 25*3.78/250 =
            // 0.378.
            double dstep = 25.0 * koef / patData.nPointInSecond;
            for (int i = 1; i < nColR; i++)
            {
                Line line3 = new System.Windows.Shapes.Line();
                line3.Stroke = Brushes.LightGray;
                line3.StrokeThickness = 1;
                line3.X1 = i * (koef * 5);
                line3.X2 = i * (koef * 5);
                line3.Y1 = koef * 5;
                line3.Y2 = koef * 5 + rct.Height;
                data.canvas1.Children.Add(line3);
            }
            nColR = (int)(data.canvas1.Height / (koef * 5));
            for (int i = 1; i < nColR; i++)
            {
                Line line4 = new System.Windows.Shapes.Line();
                line4.Stroke = Brushes.LightGray;
                line4.StrokeThickness = 1;
                line4.Y1 = i * (koef * 5);
                line4.Y2 = i * (koef * 5);
                line4.X1 = koef * 5; ;
                line4.X2 = koef * 5 + rct.Width;
                data.canvas1.Children.Add(line4);
            }
            Label lb1 = new Label();
            lb1.FontSize = 16;
            lb1.Content = "25 мм/сек";
            data.canvas1.Children.Add(lb1);
            Canvas.SetLeft(lb1, koef * 5 + rct.Width - 100);
            Canvas.SetTop(lb1, koef * 5 + rct.Height - 30);
            Label lb2 = new Label();
            lb2.FontSize = 16;
            // The start label adds whole seconds (integer division of the sample offset) to the
            // record's start minute.
            DateTime datetime1 = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay, patData.WriteHour, patData.WriteMinute, 0);
            DateTime datetime2 = datetime1.AddSeconds(data.startPocket/patData.nPointInSecond);
            lb2.Content = datetime2.ToString("T", CultureInfo.CreateSpecificCulture("ru-RU"));
            data.canvas1.Children.Add(lb2);
            Canvas.SetLeft(lb2, koef * 11);
            Canvas.SetTop(lb2, koef * 5);

            // Each channel gets an equal horizontal band with its baseline in the middle; a sample
            // value v is drawn v*kofA above that baseline.
            double kofA = 1;
            double dsigment = rct.Height / patData.m_iNumChannels;
            IEnumerable<double> q = data.dRealData.Select(element => element.Max() - element.Min());
            double dmax = q.Max();

            kofA = 0.1 * koef * dAmplif;
            for (int i = 0; i < patData.m_iNumChannels; i++)
            {
                Polyline polyLines = new Polyline();
                polyLines.Stroke = Brushes.Black;
                polyLines.StrokeThickness = 1;
                // Sample count that fits the frame after the 22-pixel calibration margin;
                // dRealData must hold at least this many filtered samples per channel.
                Point[] points = new Point[(int)((rct.Width - 22) / dstep)];

                for (int j = 0; j < points.Length; j++)
                {
                    if (j >= points.Length)
                        break;
                    points[j].X = koef * 5 + 22 + j * dstep;
                    points[j].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2 - (data.dRealData[i][j]) * kofA;
                }
                polyLines.Points = new PointCollection(points);
                data.canvas1.Children.Add(polyLines);
                Label lb3 = new Label();
                lb3.Padding = new Thickness(0);
                lb3.FontSize = 12;
                lb3.Content = s[i];
                data.canvas1.Children.Add(lb3);
                Canvas.SetLeft(lb3, 0);
                Canvas.SetTop(lb3, koef * 5 + dsigment * (i + 1) - dsigment / 2);
                polyLines = new Polyline();
                polyLines.Stroke = Brushes.Black;
                polyLines.StrokeThickness = 1;
                // Calibration pulse: baseline for 5 pixels, a 10-pixel step up by 100*kofA, then
                // back down. With dAmplif 0.5 it is 100*0.1*3.78*0.5 = 18.9 units, which is 5 mm;
                // in preview, at dAmplif 1, it is 10 mm.
                points = new Point[6];
                points[0].X = koef * 5;
                points[0].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2;
                points[1].X = koef * 5 + 5;
                points[1].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2;
                points[2].X = koef * 5 + 5;
                points[2].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2 - 100 * kofA;
                points[3].X = koef * 5 + 15;
                points[3].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2 - 100 * kofA;
                points[4].X = koef * 5 + 15;
                points[4].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2;
                points[5].X = koef * 5 + 20;
                points[5].Y = koef * 5 + dsigment * (i + 1) - dsigment / 2;
                polyLines.Points = new PointCollection(points);
                data.canvas1.Children.Add(polyLines);
            }
            
            // RR markers walk backward from the fragment's centre beat while it lies at or after
            // the window start, then forward while at or before the window end; each shows that
            // beat's interval value at its sample offset times dstep.
            int index = indexPointMaxMinHR;
            while (patData.PositionRRcomlexes[index] >= data.startPocket)
            {

                Label lb = new Label();
                lb.Padding = new Thickness(2);
                lb.FontSize = 12;
                lb.Content = patData.IntervalRRcomlexes[index].ToString();
                data.canvas1.Children.Add(lb);
                Canvas.SetLeft(lb, koef * 5 + 20 + (patData.PositionRRcomlexes[index] - data.startPocket) * dstep);
                Canvas.SetTop(lb, 1);
                Line line3 = new System.Windows.Shapes.Line();
                line3.Stroke = Brushes.Gray;
                line3.StrokeThickness = 1;
                line3.Y1 = 2;
                line3.Y2 = 15;
                line3.X1 = koef * 5 + 20 + (patData.PositionRRcomlexes[index] - data.startPocket) * dstep;
                line3.X2 = koef * 5 + 20 + (patData.PositionRRcomlexes[index] - data.startPocket) * dstep;
                data.canvas1.Children.Add(line3);
                index--;
                if (index < 0)
                    break;
            }
            index = indexPointMaxMinHR + 1;
            while (index < patData.IntervalRRcomlexes.Count && patData.PositionRRcomlexes[index] <= data.endPocket)
            {
                Label lb = new Label();
                lb.Padding = new Thickness(2);
                lb.FontSize = 12;
                lb.Content = patData.IntervalRRcomlexes[index].ToString();
                data.canvas1.Children.Add(lb);
                Canvas.SetLeft(lb, koef * 5 + 20 + (patData.PositionRRcomlexes[index] - data.startPocket) * dstep);
                Canvas.SetTop(lb, 1);
                Line line3 = new System.Windows.Shapes.Line();
                line3.Stroke = Brushes.Gray;
                line3.StrokeThickness = 1;
                line3.Y1 = 2;
                line3.Y2 = 15;
                line3.X1 = koef * 5 + 20 + (patData.PositionRRcomlexes[index] - data.startPocket) * dstep;
                line3.X2 = koef * 5 + 20 + (patData.PositionRRcomlexes[index] - data.startPocket) * dstep;
                data.canvas1.Children.Add(line3);
                index++;
            }
        }
        /// <summary>
        /// Builds the tachycardia and bradycardia table: a title row, a column-header row, then one
        /// row per episode with start and end times, or a single "нет" row when a list is empty. n1
        /// keeps the bradycardia rows after the tachycardia ones: two tachycardia episodes fill
        /// rows 2 and 3, n1 becomes 2, and bradycardia starts at row 4.
        /// </summary>
        private void createTableTachiBradiCard()
        {
            Table table1 = new Table();
            table1.BorderBrush = Brushes.Black;
            table1.BorderThickness = new Thickness(1);
            int nColCount = 3;
            for (int j = 0; j < nColCount; j++)
            {
                table1.Columns.Add(new TableColumn());
            }
            table1.RowGroups.Add(new TableRowGroup());
            table1.RowGroups[0].Rows.Add(new TableRow());
            //row1
            TableRow row1 = table1.RowGroups[0].Rows[0];
            row1.Background = Brushes.Silver;
            row1.FontSize = 20;
            row1.FontWeight = FontWeights.Bold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Найдены участки тахикардии и брадикардии"))));
            row1.Cells[0].ColumnSpan = 3;
            table1.RowGroups[0].Rows.Add(new TableRow());
            //row2
            row1 = table1.RowGroups[0].Rows[1];
            row1.FontSize = 18;
            row1.FontWeight = FontWeights.Bold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Вид"))));
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Время начала"))));
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Время окончания"))));
            int n1 = 0;
            int i = 0;
            if (indexTachicard.Count > 0)
            {
                for (i = 0; i < indexTachicard.Count; i++)
                {
                    table1.RowGroups[0].Rows.Add(new TableRow());
                    row1 = table1.RowGroups[0].Rows[i + 2];
                    row1.FontSize = 12;
                    row1.FontWeight = FontWeights.Normal;
                    row1.Cells.Add(new TableCell(new Paragraph(new Run("Тахикардия"))));
                    int n1_0 = (int)indexTachicard[i].X;
                    // Clock time of an RR index is the record start plus position/nPointInSecond
                    // seconds, printed with the general "G" format of the ru-RU culture.
                    DateTime dt1 = patData.dtStartRecord.AddSeconds((double)patData.PositionRRcomlexes[n1_0] / (double)patData.nPointInSecond);
                    row1.Cells.Add(new TableCell(new Paragraph(new Run(dt1.ToString("G", ci)))));
                    n1_0 = (int)indexTachicard[i].Y;
                    dt1 = patData.dtStartRecord.AddSeconds((double)patData.PositionRRcomlexes[n1_0] / (double)patData.nPointInSecond);
                    row1.Cells.Add(new TableCell(new Paragraph(new Run(dt1.ToString("G", ci)))));
                }
            }
            else
            {
                table1.RowGroups[0].Rows.Add(new TableRow());
                //row2
                row1 = table1.RowGroups[0].Rows[i + 2];
                row1.FontSize = 12;
                row1.FontWeight = FontWeights.Normal;
                row1.Cells.Add(new TableCell(new Paragraph(new Run("Тахикардия"))));
                row1.Cells.Add(new TableCell(new Paragraph(new Run("нет"))));
                row1.Cells.Add(new TableCell(new Paragraph(new Run("нет"))));
                // Counting the "нет" row keeps n1 at 1, so the first bradycardia row lands at
                // index 3.
                i++;
            }
            n1 = i;
            i = 0;
            if (indexBradicard.Count > 0)
            {
                for (i = 0; i < indexBradicard.Count; i++)
                {
                    table1.RowGroups[0].Rows.Add(new TableRow());
                    row1 = table1.RowGroups[0].Rows[n1 + i + 2];
                    row1.FontSize = 12;
                    row1.FontWeight = FontWeights.Normal;
                    row1.Cells.Add(new TableCell(new Paragraph(new Run("Брадикардия"))));
                    int n1_0 = (int)indexBradicard[i].X;
                    DateTime dt1 = patData.dtStartRecord.AddSeconds((double)patData.PositionRRcomlexes[n1_0] / (double)patData.nPointInSecond);
                    row1.Cells.Add(new TableCell(new Paragraph(new Run(dt1.ToString("G", ci)))));
                    n1_0 = (int)indexBradicard[i].Y;
                    dt1 = patData.dtStartRecord.AddSeconds((double)patData.PositionRRcomlexes[n1_0] / (double)patData.nPointInSecond);
                    row1.Cells.Add(new TableCell(new Paragraph(new Run(dt1.ToString("G", ci)))));
                }
            }
            else
            {
                table1.RowGroups[0].Rows.Add(new TableRow());
                //row2
                row1 = table1.RowGroups[0].Rows[n1 + i + 2];
                row1.FontSize = 12;
                row1.Cells.Add(new TableCell(new Paragraph(new Run("Брадикардия"))));
                row1.Cells.Add(new TableCell(new Paragraph(new Run("нет"))));
                row1.Cells.Add(new TableCell(new Paragraph(new Run("нет"))));
            }
            FlowDocument1.Blocks.Add(table1);
        }

        /// <summary>
        /// Builds the patient diary table with a 60-unit time column; each entry's text is cut at
        /// its first NUL character, and an empty diary gives one "-"/"нет" row.
        /// </summary>
        private void createTableJournalPatient()
        {
            Table table1 = new Table();
            table1.BorderBrush = Brushes.Black;
            table1.BorderThickness = new Thickness(1);
            int nColCount = 2;
            for (int j = 0; j < nColCount; j++)
            {
                table1.Columns.Add(new TableColumn());
            }
            table1.Columns[0].Width = new GridLength(60);
            
            table1.RowGroups.Add(new TableRowGroup());
            table1.RowGroups[0].Rows.Add(new TableRow());
            //row1
            TableRow row1 = table1.RowGroups[0].Rows[0];
            row1.Background = Brushes.Silver;
            row1.FontSize = 14;
            row1.FontWeight = FontWeights.Bold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Дневник пациента"))));
            row1.Cells[0].ColumnSpan = 2;
            table1.RowGroups[0].Rows.Add(new TableRow());
            //row2
            row1 = table1.RowGroups[0].Rows[1];
            row1.FontSize = 12;
            row1.FontWeight = FontWeights.Bold;
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Время"))));
            row1.Cells.Add(new TableCell(new Paragraph(new Run("Событие"))));
            int i = 0;
            if (patData.listJournal.Count > 0)
            {
                for (i = 0; i < patData.listJournal.Count; i++)
                {
                    table1.RowGroups[0].Rows.Add(new TableRow());
                    row1 = table1.RowGroups[0].Rows[i + 2];
                    row1.FontSize = 12;
                    row1.FontWeight = FontWeights.Normal;
                    row1.Cells.Add(new TableCell(new Paragraph(new Run(patData.listJournal[i].dt.ToString("t", ci)))));
                    string sTxt;
                    int nn1 = patData.listJournal[i].sTxt.IndexOf("\0");
                    if (nn1 != -1)
                        sTxt = (patData.listJournal[i].sTxt.Substring(0, nn1));
                    else
                        sTxt = (patData.listJournal[i].sTxt);
                    row1.Cells.Add(new TableCell(new Paragraph(new Run(sTxt))));
                }
            }
            else
            {
                table1.RowGroups[0].Rows.Add(new TableRow());
                //row2
                row1 = table1.RowGroups[0].Rows[i + 2];
                row1.FontSize = 12;
                row1.FontWeight = FontWeights.Normal;
                row1.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
                row1.Cells.Add(new TableCell(new Paragraph(new Run("нет"))));
            }
            FlowDocument1.Blocks.Add(table1);
        }
        /// <summary>
        /// Builds the table of expert findings only when the list has entries. The loop counts
        /// duplicates in order of first occurrence: ["A","B","A"] gives A 2 then B 1, because each
        /// pass counts the first remaining value and removes all its copies.
        /// </summary>
        private void createTableExpert()
        {
            if (listResultExpert != null)
            {
                if (listResultExpert.Count > 0)
                {
                    Table table1 = new Table();
                    table1.BorderBrush = Brushes.Black;
                    table1.BorderThickness = new Thickness(1);
                    int nColCount = 2;
                    for (int j = 0; j < nColCount; j++)
                    {
                        table1.Columns.Add(new TableColumn());
                    }

                    table1.RowGroups.Add(new TableRowGroup());
                    table1.RowGroups[0].Rows.Add(new TableRow());
                    //row1
                    TableRow row1 = table1.RowGroups[0].Rows[0];
                    row1.Background = Brushes.Silver;
                    row1.FontSize = 14;
                    row1.FontWeight = FontWeights.Bold;
                    row1.Cells.Add(new TableCell(new Paragraph(new Run("Результат поиска аритмий системой Expert"))));
                    row1.Cells[0].ColumnSpan = 2;
                    table1.RowGroups[0].Rows.Add(new TableRow());
                    //row2
                    row1 = table1.RowGroups[0].Rows[1];
                    row1.FontSize = 12;
                    row1.FontWeight = FontWeights.Bold;
                    row1.Cells.Add(new TableCell(new Paragraph(new Run("Тип аномалии"))));
                    row1.Cells.Add(new TableCell(new Paragraph(new Run("Количество эпизодов"))));
                    int i = 0;
                    List<expertEpisode> listExpEpisode = new List<expertEpisode>();
                    var aa = listResultExpert.ToArray();
                    while (aa.Length > 0)
                    {
                        string curr = aa[0];
                        var q1 = aa;
                        int n1 = q1.Where(element => element == curr).Count();
                        listExpEpisode.Add(new expertEpisode(curr, n1));
                        var q2 = aa;
                        aa = q2.Where(element => element != curr).ToArray();
                    }
                    for(i = 0; i < listExpEpisode.Count; i++)
                    {
                        table1.RowGroups[0].Rows.Add(new TableRow());
                        row1 = table1.RowGroups[0].Rows[i + 2];
                        row1.FontSize = 12;
                        row1.FontWeight = FontWeights.Normal;
                        row1.Cells.Add(new TableCell(new Paragraph(new Run(listExpEpisode[i].stext))));
                        // The count is indented with leading spaces inside its cell.
                        row1.Cells.Add(new TableCell(new Paragraph(new Run("          " + listExpEpisode[i].nepisode.ToString()))));

                    }
                    FlowDocument1.Blocks.Add(table1);

                }
            }
        }
        /// <summary>
        /// Splits the RR intervals at the configured day-start and night-start minutes and stores
        /// the average interval of each period. Only the hour and minute of each boundary matter;
        /// the 1900-01-01 date lets them be compared as times of day.
        /// </summary>
        private void HRnightAndDay()
        {
            DateTime dtBegDay = new DateTime(1900, 1, 1, PatientData.WorkDirectories.dtBegDay.Hour, PatientData.WorkDirectories.dtBegDay.Minute, 0);
            DateTime dtBegNight = new DateTime(1900, 1, 1, PatientData.WorkDirectories.dtBegNight.Hour, PatientData.WorkDirectories.dtBegNight.Minute, 0);
            DateTime dateTime = new DateTime();
            dateTime = DateTime.Now;
            int nRRx1Night = 0;
            int nRRx1Day = 0;
            int nRRx2Day = 0;
            int RRsum1 = 0;
            int RRsum2 = 0;
            int RRsum3 = 0;
            
            // A running sum collects intervals since the last boundary; a beat that falls in a
            // boundary minute hands the sum to the period that just ended. With day at 07:00 and
            // night at 23:00, beats from 07:00 up to the 23:00 minute flush into RRsum3, the
            // daytime total, and those ending at the 07:00 minute into RRsum2, the night total.
            for (int i = 1; i < patData.PositionRRcomlexes.Count; i++)
            {
                // Получаем время записи в формате DateTime.
                dateTime = patData.dtStartRecord.AddSeconds((double)patData.PositionRRcomlexes[i] / (double)patData.nPointInSecond);
                
                RRsum1 += patData.IntervalRRcomlexes[i - 1];
                nRRx1Day++;
                if (dateTime.Hour == PatientData.WorkDirectories.dtBegDay.Hour
                    && dateTime.Minute == PatientData.WorkDirectories.dtBegDay.Minute)
                {
                    RRsum2 += RRsum1;
                    nRRx2Day += nRRx1Day;
                    RRsum1 = 0;
                    nRRx1Day = 0;
                }
                else if (dateTime.Hour == PatientData.WorkDirectories.dtBegNight.Hour
                    && dateTime.Minute == PatientData.WorkDirectories.dtBegNight.Minute)
                {
                    RRsum3 += RRsum1;
                    nRRx1Night += nRRx1Day;
                    RRsum1 = 0;
                    nRRx1Day = 0;
                }

                if (i % nStepFindMinMaxRR == 0)
                {
                    backgroundWorker1.ReportProgress(1);
                }
            }

            // Intervals after the last boundary go to the period containing the last beat's time;
            // with day at 07:00 and night at 23:00 (else branch), a last beat at 15:00 lies
            // between them and is added to RRsum3, the daytime total.
            if (nRRx1Day > 0)
            {

                DateTime dtPacientTime = new DateTime(1900, 1, 1, dateTime.Hour, dateTime.Minute, 0);
                if (dtBegDay > dtBegNight)
                {
                    if ((dtPacientTime > dtBegNight) && (dtPacientTime < dtBegDay))
                    {
                        RRsum2 = RRsum2 + RRsum1;
                        nRRx2Day = nRRx2Day + nRRx1Day;
                    }
                    else
                    {
                        RRsum3 = RRsum3 + RRsum1;
                        nRRx1Night = nRRx1Night + nRRx1Day;
                    }
                }
                else
                {
                    if ((dtPacientTime > dtBegDay) && (dtPacientTime < dtBegNight))
                    {
                        RRsum3 = RRsum3 + RRsum1;
                        nRRx1Night = nRRx1Night + nRRx1Day;
                    }
                    else
                    {
                        RRsum2 = RRsum2 + RRsum1;
                        nRRx2Day = nRRx2Day + nRRx1Day;
                    }

                }
            }
            // RRsum3 and its count hold the daytime intervals, as traced above, so they give
            // AverageIntervDay; the division is integer.
            if (nRRx1Night > 0)
            {
                AverageIntervDay = RRsum3 / nRRx1Night;
            }
            if (nRRx2Day > 0)
            {
                AverageIntervNight = RRsum2 / nRRx2Day;
            }
        }
        /// <summary>
        /// Shows the progress window with (Count-10)/10 steps, matching the first worker loop, sets
        /// the scatter scale before the worker reads it, and starts the worker.
        /// </summary>
        private void SearchMaxMinHR()
        {
            winprogr = new WinProgressLoadData("Сканирование всей ЭКГ и обработка RR-комплексов...  ожидаем!", (patData.IntervalRRcomlexes.Count - nStepFindMinMaxRR) / nStepFindMinMaxRR);
            winprogr.Show();
            if (PatientData.WorkDirectories.flInsReportSkaterogr)
            {
                koeffV = 0.09119999999999999;
                koeffH = 0.09119999999999999;
            }
            backgroundWorker1.RunWorkerAsync();
        }
        //
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the analysing constructor leads here to the analysis; a loaded report is shown
            // as it is.
            if(flLoadOrBildReport)
                SearchMaxMinHR();
        }

        private void flowDocumentReader1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reader size captured for CreateImageAll, which computes every panel size from it.
            szWidthDoc = e.NewSize.Width;
            szHeightDoc = e.NewSize.Height;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Clears the document's blocks when the window closes, releasing the panels and images
            // it held.
            FlowDocument1.Blocks.Clear();
        }
        /// <summary>
        /// выводит на печать.
        /// </summary>
        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            // Prints with the printer chosen in preview, using the document's paginator, then
            // restores the saved page geometry and the fragment canvas heights and leaves preview
            // mode.
            FlowDocument fdoc = flowDocumentReader1.Document;
            if (printDialog1 != null)
            {
                printDialog1.PrintDocument(((IDocumentPaginatorSource)fdoc).DocumentPaginator, "A Flow Document");
                fdoc.PageHeight = pageHeight;
                fdoc.PageWidth = pageWidth;
                fdoc.PagePadding = pagePadding;
                fdoc.ColumnGap = columnGap;
                fdoc.ColumnWidth = columnWidth;
                if ((listComponentFragmECG != null) && ((listComponentFragmECG.Count > 0)))
                {
                    foreach (dataForDrawECG data in listComponentFragmECG)
                    {
                        data.canvas1.Height = dECGfragmWinHeight;
                    }
                }
                printDialog1 = null;
                buttonPrint.Visibility = Visibility.Hidden;
                flPrewiev = false;
            }
        }

        private void buttonPrewiev_Click(object sender, RoutedEventArgs e)
        {
            FlowDocument fdoc = flowDocumentReader1.Document;
            // First click asks for a printer and lays the document out for the printable area; the
            // next click restores the screen layout. Cancelling the dialog leaves preview off.
            if (flPrewiev == false)
            {
                printDialog1 = new PrintDialog();
                if (printDialog1.ShowDialog() == true)
                {

                    pageHeight = fdoc.PageHeight;
                    pageWidth = fdoc.PageWidth;
                    pagePadding = fdoc.PagePadding;
                    columnGap = fdoc.ColumnGap;
                    columnWidth = fdoc.ColumnWidth;
                    
                    if (PatientData.WorkDirectories.flInsReportECGmimaxRR)
                    {
                        // Only the min-rate panel's height is saved; leaving preview restores it
                        // to both the min and max panels.
                        dECGwinHeight = dataEcgMin.stpan.Height;
                    }

                    fdoc.PageHeight = printDialog1.PrintableAreaHeight;
                    fdoc.PageWidth = printDialog1.PrintableAreaWidth;
                    fdoc.PagePadding = new Thickness(50);
                    // Doubles trace amplitude for paper, so the calibration pulse becomes 10 mm;
                    // ECG panels are resized to page height minus 100 and redrawn.
                    dAmplif = 1;
                    if (PatientData.WorkDirectories.flInsReportECGmimaxRR)
                    {
                        dataEcgMin.stpan.Height = fdoc.PageHeight - 100;
                        dataEcgMin.canvas1.Height = dataEcgMin.stpan.Height - heightTitle - heightComment - dataEcgMin.canvas1.Margin.Top - dataEcgMin.canvas1.Margin.Bottom - 5;
                        DrawECG(ref dataEcgMin);
                        dataEcgMax.stpan.Height = fdoc.PageHeight - 100;
                        dataEcgMax.canvas1.Height = dataEcgMax.stpan.Height - heightTitle - heightComment - dataEcgMax.canvas1.Margin.Top - dataEcgMax.canvas1.Margin.Bottom - 5;
                        DrawECG(ref dataEcgMax);
                    }
                    if ((listComponentFragmECG != null) && (listComponentFragmECG.Count > 0))
                    {
                        dECGfragmWinHeight = listComponentFragmECG[0].canvas1.Height;
                        foreach (dataForDrawECG data in listComponentFragmECG)
                        {
                            data.canvas1.Height = fdoc.PageHeight - 100;
                        }
                    }
                    // Column width set to the full printable width, so the document lays out in a
                    // single column.
                    fdoc.ColumnWidth = fdoc.PageWidth - fdoc.PagePadding.Left -
                               fdoc.PagePadding.Right;
                    buttonPrint.Visibility = Visibility.Visible;
                    flPrewiev = true;
                }
            }
            else
            {
                fdoc.PageHeight = pageHeight;
                fdoc.PageWidth = pageWidth;
                fdoc.PagePadding = pagePadding;
                fdoc.ColumnGap = columnGap;
                fdoc.ColumnWidth = columnWidth;

                // Restores screen amplitude and panel heights and redraws the min and max ECG
                // panels.
                dAmplif = 0.5;
                if (PatientData.WorkDirectories.flInsReportECGmimaxRR)
                {
                    dataEcgMin.stpan.Height = dECGwinHeight;
                    dataEcgMin.canvas1.Height = dataEcgMin.stpan.Height - heightTitle - heightComment - dataEcgMin.canvas1.Margin.Top - dataEcgMin.canvas1.Margin.Bottom - 5;
                    DrawECG(ref dataEcgMin);
                    dataEcgMax.stpan.Height = dECGwinHeight;
                    dataEcgMax.canvas1.Height = dataEcgMax.stpan.Height - heightTitle - heightComment - dataEcgMax.canvas1.Margin.Top - dataEcgMax.canvas1.Margin.Bottom - 5;
                    DrawECG(ref dataEcgMax);
                }
                if ((listComponentFragmECG != null) && (listComponentFragmECG.Count > 0))
                {
                    foreach (dataForDrawECG data in listComponentFragmECG)
                    {
                        data.canvas1.Height = dECGfragmWinHeight;
                    }
                }
                printDialog1 = null;
                buttonPrint.Visibility = Visibility.Hidden;
                flPrewiev = false;
            }
        }

        private void buttonExecPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // Writes the current document as XAML to the relative path "aaaaaaa" in the working
            // directory, replacing any existing file; LoadReport reads the same path.
            using (FileStream fs = File.Open("aaaaaaa", FileMode.Create))
            {
                XamlWriter.Save(flowDocumentReader1.Document, fs);
            }
        }
        private void LoadReport()
        {
            // Loads a document saved by buttonSave_Click; content that is not a FlowDocument
            // leaves the reader unchanged and shows a message.
            if (File.Exists("aaaaaaa"))
            {
                using (FileStream fs = File.Open("aaaaaaa", FileMode.Open))
                {
                    FlowDocument doc = XamlReader.Load(fs) as FlowDocument;
                    if (doc == null)
                    {
                        MessageBox.Show("Problem loading document.");
                    }
                    else
                    {
                        flowDocumentReader1.Document = doc;
                    }
                }
            }
            else
            {
                MessageBox.Show("Файла отчета нет.");
            }
        }
    }
}
