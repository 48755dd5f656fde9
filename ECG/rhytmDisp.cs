/*
 * Draws a heart-rate rhythmogram and a bar chart of arrhythmia counts into two off-screen bitmaps,
 * then copies them onto the two panels of a fixed split container. Callers reset with
 * ClearPanelRhythmogram(true). They then call DrawRhythmogram as R-R intervals accumulate in the
 * patient data, which redraws the visible tail of the curve and feeds one interval to ExpertRR per
 * call, counting results equal to 5. DrawCountArrhythmies closes a period: it appends the running
 * count to the history, zeroes it and redraws the bars. All three methods share the bitmaps, the
 * scroll offsets, posRRcurr and cntArhithm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;

namespace ECG
{
    /// <summary>
    /// Panel1 shows the rhythmogram and Panel2 the arrhythmia bars; the splitter cannot be moved by
    /// the user.
    /// </summary>
    public class rhytmDisp : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainerRhythmogr_Expert;

        /// <summary>
        /// Only handed to the ExpertRR constructor; nothing else here reads or writes it.
        /// </summary>
        private List<int> lst = new List<int>();                                      // объект для шаблонов
        private PatientData.PatientData patData;                                      // данные пациента
        private int offsetBeginDispRhythm = 25;                                       // сдвиг начала координат влево по горизонтали
        private ExpertRR expert;                                                      // класс, выдающий аритмии
        /// <summary>
        /// Sized once in the constructor from the panel sizes at that moment; nothing here
        /// recreates them if the panels change size.
        /// </summary>
        private Bitmap offPanel1Bmp, offPanel2Bmp;                                    // ссылка на off-screen графику для ритмограммы и гистограммы аритмий
        private Graphics offPanel1DC, offPanel2DC;                                    // ссылка на off-screen ритмограммы и гистограммы аритмий 
        private Rectangle rectPanel1, rectPanel2;                                     // прямоугольники рисования для панелей ритмограммы и гистограммы аритмий
        private ArrayList ListArhythm = new ArrayList();                              // массив количеств аритмий за каждые 6 мин
        private Pen p = new Pen(SettingApp.setcolor.Line, 1f);                        // перо для рисования разделителей на графиках 
        private Pen pRhythm = new Pen(SettingApp.setcolor.Line, 1f);                  // перо для рисования линии ритмограммы 
        private Pen pRhythmFill = new Pen(SettingApp.setcolor.LineShadow, 1f);        // перо для заливки линии ритмограммы
        /// <summary>
        /// Pixels per unit of the 150-unit vertical scale, so 150 units fill the whole Panel1
        /// height.
        /// </summary>
        private float KoeffDispRhythm;                                                // коэффициент сжатия данных по вертикали в ритмограмме 
        /// <summary>
        /// Width in pixels of one bar, taken so that about 20 bars fit after the left margin; e.g.
        /// a 285 px panel gives (285 - 25) / 20 = 13.
        /// </summary>
        private int KoeffDispAbnormRhythm;                                            // коэффициент сжатия данных по горизонтали в гистограмме минут
        private int cntArhithm;                                                       // количество аритмий
        private int offScrollDispRhythm;                                              // сдвиг по горизонтали для ритмограммы
        private int offScrollDispARhythm;                                             // сдвиг по горизонтали для гистограммы
        /// <summary>
        /// Starts at 1 so the first DrawRhythmogram call reads interval 0 and width 1; it advances
        /// by one per call, whatever number of intervals has been added since.
        /// </summary>
        private int posRRcurr = 1;                                                    // текущая позиция по rr-комплексам

        //-------------------------------------------------------------------------------------------
        //  Конструктор 
        //  Вход: patd    - данные о пациенте 
        //-------------------------------------------------------------------------------------------
        public rhytmDisp(object patd)
        {
            InitializeComponent();

            // Throws InvalidCastException unless patd is a PatientData.PatientData.
            patData = (PatientData.PatientData)patd;
            // Must follow InitializeComponent, because the split container and its panel sizes
            // exist only after it runs.
            offPanel1Bmp = new Bitmap(splitContainerRhythmogr_Expert.Panel1.Width, splitContainerRhythmogr_Expert.Panel1.Height);
            offPanel1DC = Graphics.FromImage(offPanel1Bmp);

            offPanel2Bmp = new Bitmap(splitContainerRhythmogr_Expert.Panel2.Width, splitContainerRhythmogr_Expert.Panel2.Height);
            offPanel2DC = Graphics.FromImage(offPanel2Bmp);

            KoeffDispRhythm = (float)splitContainerRhythmogr_Expert.Panel1.Height / (float)150;

            KoeffDispAbnormRhythm = (splitContainerRhythmogr_Expert.Panel2.Width - offsetBeginDispRhythm) / 20;

            expert = new ExpertRR(patData, lst);
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainerRhythmogr_Expert = new SplitContainer();
            this.splitContainerRhythmogr_Expert.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerRhythmogr_Expert
            // 
            this.splitContainerRhythmogr_Expert.BorderStyle = BorderStyle.FixedSingle;
            this.splitContainerRhythmogr_Expert.Dock = DockStyle.Fill;
            this.splitContainerRhythmogr_Expert.IsSplitterFixed = true;
            this.splitContainerRhythmogr_Expert.Location = new Point(0, 0);
            this.splitContainerRhythmogr_Expert.Name = "splitContainerRhythmogr_Expert";
            this.splitContainerRhythmogr_Expert.Size = new Size(935, 30);
            this.splitContainerRhythmogr_Expert.SplitterDistance = 649;
            this.splitContainerRhythmogr_Expert.TabIndex = 0;
            // 
            // rhytmDisp
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerRhythmogr_Expert);
            this.Name = "rhytmDisp";
            this.Size = new Size(935, 30);
            this.splitContainerRhythmogr_Expert.ResumeLayout(false);
            this.ResumeLayout(false);
        }

       
        //-------------------------------------------------------------------------------------------
        //  Функция нанесения сетки на экран и очистка экрана 
        //  Вход: flAll - параметр полной очистки экрана 
        //  Выход: нет
        //-------------------------------------------------------------------------------------------
        public void ClearPanelRhythmogram(bool flAll)
        {
            try
            {
                //  панель ритмограммы !
                offPanel1DC.Clear(Color.LightSteelBlue);

                // коардинатная сетка панели ритмограммы
                offPanel1DC.DrawLine(p, offsetBeginDispRhythm, 0, offsetBeginDispRhythm, splitContainerRhythmogr_Expert.Panel1.Height);
                // With the mapping in DrawRhythmogram, y = (180 - rate) * K, so row 30*K
                // corresponds to 150 beats per minute and row 120*K to 60.
                offPanel1DC.DrawLine(p, 0, 30 * KoeffDispRhythm, 5, 30 * KoeffDispRhythm);
                offPanel1DC.DrawLine(p, 0, 120 * KoeffDispRhythm, 5, 120 * KoeffDispRhythm);
                offPanel1DC.DrawString("120", new Font("Arial", 8), new SolidBrush(SettingApp.setcolor.Line), 6, 5 * KoeffDispRhythm);
                offPanel1DC.DrawString("60", new Font("Arial", 8), new SolidBrush(SettingApp.setcolor.Line), 6, 80 * KoeffDispRhythm);
                offPanel1DC.DrawString("Ритмограмма ЧСС", new Font("Arial", 12), new SolidBrush(Color.FromArgb(150, Color.Red)), splitContainerRhythmogr_Expert.Panel1.Width / 3, 0);

                //  панель гистограммы аритмий !
                offPanel2DC.Clear(Color.WhiteSmoke);
                offPanel2DC.DrawString("График аритмии ЧСС", new Font("Arial", 10), new SolidBrush(Color.FromArgb(150, Color.Red)), splitContainerRhythmogr_Expert.Panel2.Width / 3, 0);

                // With false, only the bitmaps are repainted; the panels keep their old image
                // until a later draw call copies the bitmaps onto them.
                if (flAll)
                {
                    ListArhythm.Clear();                                                    // очистка списка аритмий
                    cntArhithm = 0;                                                         // обнуление счетчика аритмий
                    offScrollDispRhythm = 0;                                                // сдвиг для ритмограммы
                    offScrollDispARhythm = 0;                                               // сдвиг для графика аритмий
                    posRRcurr = 1;                                                          // первое rr-смещ
                    expert.InitStartExpert();                                               // начальная инициализация эксперта на новом файле

                    // Presents the cleared bitmaps at once so the reset is visible before any new
                    // data is drawn.
                    splitContainerRhythmogr_Expert.Panel1.CreateGraphics().DrawImage(offPanel1Bmp, 0, 0,
                                            splitContainerRhythmogr_Expert.Panel1.Width, splitContainerRhythmogr_Expert.Panel1.Height);
                    splitContainerRhythmogr_Expert.Panel2.CreateGraphics().DrawImage(offPanel2Bmp, 0, 0,
                                            splitContainerRhythmogr_Expert.Panel2.Width, splitContainerRhythmogr_Expert.Panel2.Height);
                }
            }
            catch (Exception ex)
            {
                // Unlike the two draw methods, which only log, this path also shows the error to
                // the user.
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" +
                                ex.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }


        //-------------------------------------------------------------------------------------------
        //  Функция подсчета количества аритмий за каждые 6 мин
        //  Вовход: нет 
        //  Выход: нет
        //-------------------------------------------------------------------------------------------
        public void DrawCountArrhythmies()
        {
            try
            {
                //  данные за минуту
                ListArhythm.Add(cntArhithm);
                // Zeroing here starts the next period's count, which DrawRhythmogram increments.
                cntArhithm = 0;

                //  выводим данные кол-ва аритмий на график для минут
                int i = 0;
                int j = 0;
                // Once the bars would overflow the panel, the offset is set so only the last Width
                // / K entries are drawn; e.g. width 285, K 13 gives 21 visible, so with 25 entries
                // the offset is 4 and entries 4..24 land in slots 0..20.
                if ((ListArhythm.Count * KoeffDispAbnormRhythm) > splitContainerRhythmogr_Expert.Panel2.Width)
                {
                    offScrollDispARhythm = ListArhythm.Count - (splitContainerRhythmogr_Expert.Panel2.Width / KoeffDispAbnormRhythm);
                }
                for (i = offScrollDispARhythm, j = 0; i < ListArhythm.Count; i++, j++)
                {
                    int bar = (int)ListArhythm[i];
                    Color firstColor = Color.WhiteSmoke;
                    Color secondColor = Color.DarkGray;

                    // The tests cascade, so the highest threshold passed sets the colour; counts
                    // of 6 or more get a solid red bar.
                    if (bar > 0) firstColor = Color.Aqua;                       // 0
                    if (bar > 1) firstColor = Color.Yellow;                     // 1
                    if (bar > 2) firstColor = Color.Pink;                       // 2
                    if (bar > 3) firstColor = Color.Orange;                     // 3
                    if (bar > 4) firstColor = Color.OrangeRed;                  // 4
                    if (bar > 5) { firstColor = Color.Red; secondColor = Color.Red;}       // >4
                    // Capping at 6 limits the bar to 18 px of rise, and the label shows 6 for any
                    // larger count.
                    if (bar > 6) bar = 6;

                    // The top is 20 - bar*3, so a zero count starts at y 20 and a capped count at
                    // y 2; the height equals the panel height, so the bottom runs past the panel
                    // edge and is clipped.
                    Rectangle rectGSAr = new Rectangle(j * KoeffDispAbnormRhythm, 20 - bar * 3, KoeffDispAbnormRhythm, splitContainerRhythmogr_Expert.Panel2.Height);
                    LinearGradientBrush path = new LinearGradientBrush(rectGSAr, firstColor, secondColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    
                    offPanel2DC.FillRectangle(path, rectGSAr);
                    offPanel2DC.DrawRectangle(p, rectGSAr);
                    // The count is printed near the bottom edge of the bar's slot.
                    offPanel2DC.DrawString(bar.ToString(), new Font("Arial", 6), new SolidBrush(Color.Black), j * KoeffDispAbnormRhythm + 1, splitContainerRhythmogr_Expert.Panel2.Height - 10);
                }

                splitContainerRhythmogr_Expert.Panel2.CreateGraphics().DrawImage(offPanel2Bmp, 0, 0, splitContainerRhythmogr_Expert.Panel2.Width, splitContainerRhythmogr_Expert.Panel2.Height);
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" +
                                 ex.StackTrace, EventLogEntryType.Error);
            }
        }


        //-------------------------------------------------------------------------------------------
        //  Функциия нанесения ритмограммы 
        //  Вход: cntPocketsWrite - размер пакета на skdv.dat 
        //  Выход: нет
        //-------------------------------------------------------------------------------------------
        public void DrawRhythmogram(int cntPocketsWrite)
        {
            try
            {
                if (patData.IntervalRRcomlexes.Count > splitContainerRhythmogr_Expert.Panel1.Width - offsetBeginDispRhythm)
                {
                    // The offset only grows until a full reset. It caps the point count at the
                    // Panel1 width beyond the left margin.
                    offScrollDispRhythm = patData.IntervalRRcomlexes.Count - (splitContainerRhythmogr_Expert.Panel1.Width - offsetBeginDispRhythm);
                }


                int i, j;
                // One point for each interval from the scroll offset to the end of the list, at
                // most the Panel1 width minus the left margin.
                PointF[] points = new PointF[patData.IntervalRRcomlexes.Count - offScrollDispRhythm];

                for (j = offScrollDispRhythm, i = 0; j < patData.IntervalRRcomlexes.Count; j++, i++)
                {
                    points[i].X = i + offsetBeginDispRhythm;
                    // The interval is in milliseconds, so 60000 / RR is the rate in beats per
                    // minute (integer division); e.g. RR 1000 gives 60, so y = H - 30*K = 120*K.
                    points[i].Y = splitContainerRhythmogr_Expert.Panel1.Height - ((60000 / patData.IntervalRRcomlexes[j]) - 30) * KoeffDispRhythm;

                    // A shadow line from each point to the bottom edge fills the area under the
                    // curve.
                    offPanel1DC.DrawLine(pRhythmFill, points[i].X, points[i].Y, points[i].X, splitContainerRhythmogr_Expert.Panel1.Height);
                }
                //  рисование кардиоинтервального графика (ритмограмма)              
                offPanel1DC.DrawCurve(pRhythm, points);

                // сдвиг для линии графика
                offPanel1DC.DrawLine(p, i + offsetBeginDispRhythm, 0,
                                 i + offsetBeginDispRhythm, splitContainerRhythmogr_Expert.Panel1.Height);       

                splitContainerRhythmogr_Expert.Panel1.CreateGraphics().DrawImage(offPanel1Bmp, 0, 0,
                                        splitContainerRhythmogr_Expert.Panel1.Width,splitContainerRhythmogr_Expert.Panel1.Height);

                //  обратится к эксперту и проанализировать данные, если мы в зоне начала mit                
                int RRCurr = patData.IntervalRRcomlexes[posRRcurr - 1];                 // текущее rr-смещение (предыдущее)
                int WidthRRCurr = patData.WidthRRcomlexes[posRRcurr]; ;                 // ширину текущего rr-смещения будем считать трехфазным
                // Milliseconds become samples, and the call below turns samples into hundredths of
                // a second; e.g. 800 ms at 250 samples per second gives 200 samples, then 80.
                double CurRR = (RRCurr * patData.nPointInSecond) / (double)1000;        // продолжительность rr-интервала в точках отчета
                double CurWidth = WidthRRCurr;                                          // ширину rr-смещения в точках отчета
                // Width is already in samples, so 25 samples at 250 per second becomes 10;
                // cntPocketsWrite is passed through unchanged, and a result of 5 is counted as an
                // arrhythmia.
                int result = expert.PushDataToExpert((CurRR * 100) / patData.nPointInSecond, (CurWidth * 100) / patData.nPointInSecond, cntPocketsWrite, 5);
                posRRcurr++;

                if (result == 5) cntArhithm++;
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" +
                                 ex.StackTrace, EventLogEntryType.Error);
            }
        }
    }
}
