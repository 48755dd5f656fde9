/*
 * Takes a fixed 320-sample, 12-lead fragment out of an interleaved caller buffer, draws it into an
 * off-screen bitmap, and matches it against a stored base of records through cmpData, showing the
 * best record's text and coefficient. Toolbar and menu handlers change shared drawing settings or
 * local fields, then call DrawLine to rebuild the bitmap, which Paint only copies to the panel. An
 * edit mode swaps the drawn curve for base records, steps through them, and writes edited text
 * back before moving, deleting or leaving. DrawLine depends on offScreenDC, which Shown creates,
 * so drawing starts only after Shown. Closing restores the snapshotted settings and raises
 * EndShowAbnormalR.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Diagnostics;




namespace ECG
{
    public partial class FormAnomal_R : Form
    {

        /// <summary>
        /// Lead labels handed to FillNameChannel, one per channel in buffer order, so their order
        /// must match the channel index k used in the sample buffers.
        /// </summary>
        string[] s = new string[12] { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6" };



        /// <summary>
        /// Backing delegate for EndShowAbnormalR; FormClosed invokes it when it is not null.
        /// </summary>
        EventHandler ar;

        /// <summary>
        /// Owns the record base and is used for matching, reading records into BufBaseDataFragm,
        /// rewriting, deleting and saving.
        /// </summary>
        private CompareRpirson cmpData;

        /// <summary>
        /// DrawLine changes Height and X of this rectangle while drawing and then resets them, so
        /// other code must not rely on those values in the middle of a draw.
        /// </summary>
        private System.Drawing.Rectangle rectDraw;      //  Размер всей прямоугольной области просмотра (используется для Invalidate)

        ////////// создание буфера для рисования ////////////////////
        private Bitmap offScreenBmp;
        /// <summary>
        /// Created in Shown from offScreenBmp; all drawing goes here first and is then copied to
        /// Panel1 in one DrawImage call.
        /// </summary>
        private Graphics offScreenDC;

        /// <summary>
        /// While set, DrawLine and Paint both return early, so the measuring rectangle drawn
        /// straight onto the panel is not overwritten until the button is released.
        /// </summary>
        private bool flCaptureMouse;     // Флаг начала обработки захвата перемещения мыши при нажатой клавише
        /// <summary>
        /// Also sets the per-sample stride of both buffers to 13: twelve channels plus one extra
        /// slot.
        /// </summary>
        private int m_iNumChannels12;		// Количество каналов для расспознавания  R-зубца (всегда 12)
        /// <summary>
        /// Samples per channel in the fragment; fixed at 320 in the constructor and also used to
        /// size the left splitter panel.
        /// </summary>
        private int nPointsFragm;
        /// <summary>
        /// Interleaved by sample: channel k of sample j sits at j*13+k, so sample 2 of channel 3 is
        /// at index 29.
        /// </summary>
        private float[] BufRealDataFragm;                // Буфер сдвинутых данных  для обработки

        /// <summary>
        /// Stays all zeros until CompareData finds a match or edit mode loads a record into it by
        /// ref.
        /// </summary>
        private float[] BufBaseDataFragm;                // Буфер Базовых данных  для обработки

        /// <summary>
        /// Per-channel heights that SetHeightChannels writes by ref; DrawLine sums them to size the
        /// vertical scrollbar.
        /// </summary>
        float[] fHeightChannels;
        /// <summary>
        /// Ranges over 0.25, 0.5, 1, 2 and 4, matching the five combo entries; passed by ref to
        /// SetHeightChannels, so that call may change it.
        /// </summary>
        private float nAmplif;		//  множитель усиления сигнала
        private float scaleX;		//  множитель масштаба по оси Х
        private float scaleY;		//  множитель масштаба по оси Y

        /// <summary>
        /// Written by FormPointLine through ref and then read by FillNameChannel to place the lead
        /// labels.
        /// </summary>
        float[] fPointNumChannels;

        /// <summary>
        /// x1,y1 is the press point, xPrev,yPrev the previous move point, and x2,y2 the current
        /// move point during a left-button drag.
        /// </summary>
        float xPrev, x1, x2, yPrev, y1, y2;
        /// <summary>
        /// Snapshots of the global grid and line-width settings taken at construction and written
        /// back on close.
        /// </summary>
        bool flPrecisionScaleTemp;
        int flLineWidhtTemp;

        /// <summary>
        /// Layout mode passed to SetHeightChannels: 0 uniform heights, 1 conflict-free pen
        /// (default), 2 fit to screen changing amplitude.
        /// </summary>
        int nRegim;

        /// <summary>
        /// Toggled only outside edit mode, by ButtonDispBaseECG_Click.
        /// </summary>
        bool flDispBaseLine;   //  Флаг отображения кривой базового ЭКГ

        /// <summary>
        /// 0 means matching mode and draws the live fragment; 1 means edit mode and draws the
        /// current base record.
        /// </summary>
        int nRegimEdit;     // Режим редактирования Базы
        int nRecCurrentEdit;// Номер текущей записи при просмотре-редактировании Базы
        /// <summary>
        /// Assigning richTextBox1.Text from code also raises TextChanged, so such assignments set
        /// this flag as well.
        /// </summary>
        bool flTextChanged; // Флаг фиксирующий лет текущей записи в редакторе

        /// <summary>
        /// Drawn in bold blue at the top right of the graph on every DrawLine.
        /// </summary>
        string sMetka;
        /// <summary>
        /// Stays -1 when CompareData finds no match; toolStripButtonReplace_Click writes only when
        /// it is not -1.
        /// </summary>
        int nNamberRecInBase;  // Индекс в Базе, который признан являющимся  образцом

        /// <summary>
        /// Value 17 makes the base overlay draw with a channel argument of 3 instead of 12 when
        /// flDispEnergyRR is off.
        /// </summary>
        int nTypeDevice;

        /// <summary>
        /// data must hold 13 floats per sample and at least (nStartPoint+320)*13 elements, since
        /// 320 consecutive samples from nStartPoint are read.
        /// </summary>
        public FormAnomal_R(float[] data, int nStartPoint, string smetka, int ntypedevice)
        {
            InitializeComponent();

            sMetka = smetka;
            flCaptureMouse = false;
            flDispBaseLine = false;
            nTypeDevice = ntypedevice;

            nAmplif = 1;
            scaleX = 1;
            scaleY = 1;
            nRegim = 1;  // Бесконфликтное перо
            nRegimEdit = 0;

            nNamberRecInBase = -1;

            m_iNumChannels12 = 12;
            nPointsFragm = 320;

            fHeightChannels = new float[m_iNumChannels12];
            fPointNumChannels = new float[m_iNumChannels12];

            // Each buffer holds (320+100)*13 = 5460 floats, which leaves 100 samples of room past
            // the 320 that are filled.
            BufRealDataFragm = new float[(nPointsFragm + 100) * (m_iNumChannels12 + 1)];  //  Буфер данных для обработки
            BufBaseDataFragm = new float[(nPointsFragm + 100) * (m_iNumChannels12 + 1)];


            // These copies let menu changes made here alter the global settings while the window
            // is open and be reverted in FormClosed.
            flPrecisionScaleTemp = SettingApp.set.flPrecisionScale;
            flLineWidhtTemp = SettingApp.set.flLineWidht;

            ////////////  Получить массив данных по канальности от предыдущего окна  /////////////

            for (int k = 0; k < m_iNumChannels12; k++)
            {
                for (int j = 0; j < nPointsFragm; j++)
                {
                    // The same index formula is used on both sides, shifted by nStartPoint samples
                    // in the source; slot 12 of each sample is not copied.
                    BufRealDataFragm[j * (m_iNumChannels12 + 1) + k] = data[(nStartPoint + j) * (m_iNumChannels12 + 1) + k];	// смещение в исходном массиве
                }
            }

            // Matching is not run here; Shown calls CompareData once the drawing surface exists.
            cmpData = new CompareRpirson();

        }

        // Свойство события окончания режима !!!!!!!!!!!!!!!
        public event System.EventHandler EndShowAbnormalR
        {
            // Lock-free add: builds the combined delegate and swaps it in with CompareExchange,
            // retrying if ar changed between the read and the swap.
            add
            {
                System.EventHandler handler = ar;
                System.EventHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(compareHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref ar, newHandler, compareHandler);
                }
                while ((object)handler != (object)compareHandler);
            }
            // Same retry loop as add, but uses Delegate.Remove to build the new delegate.
            remove
            {
                System.EventHandler handler = ar;
                System.EventHandler compareHandler;
                do
                {
                    compareHandler = handler;
                    System.EventHandler newHandler = (System.EventHandler)Delegate.Remove(compareHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref ar, newHandler, compareHandler);
                }
                while ((object)handler != (object)compareHandler);
            }
        }




        ///////////////////////////  Вывод окна Rисунка анализируемой ЭКГ  ///////////////////////////////
        private void FormAnomal_R_Load(object sender, EventArgs e)
        {
            // Window height is screen height minus 40 pixels, and the window is centred
            // horizontally at the top edge of the screen.
            Height = DrawLinesOnScreen.VertSizeScreenInPix - 40;
            Location = new Point(DrawLinesOnScreen.HorizSizeScreenInPix / 2 - Width / 2, 0);

            DrawLinesOnScreen.DrawLinesOnScreenInit();
        }

        /// <summary>
        /// Runs once the form is visible; it creates the off-screen bitmap and performs the first
        /// draw and match, so it must precede any DrawLine call.
        /// </summary>
        private void FormAnomal_R_Shown(object sender, EventArgs e)
        {
            // Paints the background colour through a temporary Graphics before the bitmap exists.
            this.CreateGraphics().Clear(SettingApp.setcolor.BackGround);


            // Scheme 0 keeps the designer colours; any other scheme recolours the toolbar, labels
            // and all view menu items.
            if (SettingApp.set.ColorShema != 0)
            {
                toolStrip1.BackColor = SettingApp.setcolor.MenuBack;
                ButtonAdd.ForeColor = SettingApp.setcolor.MenuForeColor;
                SplitButtonView.ForeColor = SettingApp.setcolor.MenuForeColor;
                Label1.ForeColor = SettingApp.setcolor.MenuForeColor;
                LabelResultComp.ForeColor = SettingApp.setcolor.MenuForeColor;

                сеткаМмToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                сеткаМмToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                линияToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                линияToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                сглаженнаяToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                обычнаяToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                исходнаяToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                сглаженнаяToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                обычнаяToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                исходнаяToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;

                данныеНаЭкранеToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                данныеНаЭкранеToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                бесконфликтноеПероToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                равномерноToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                вЭкранИзменяяАмплToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                бесконфликтноеПероToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                равномерноToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                вЭкранИзменяяАмплToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
            }


            // Size comes from Panel1 before SplitterDistance is changed below, so the bitmap
            // matches the panel as it is at this moment.
            rectDraw = new Rectangle(splitContainer1.Location.X, splitContainer1.Location.Y, splitContainer1.Panel1.Width, splitContainer1.Panel1.Height);
            ////////////  Инициализация рисовальщика////////////////////////
            offScreenBmp = new Bitmap(rectDraw.Width, rectDraw.Height); // Рисует в BackupTexture
            offScreenDC = Graphics.FromImage(offScreenBmp); // Рисует в BackupTexture


            // Left panel width plus 320 samples at the horizontal factor plus the scrollbar; for
            // example, with LeftPanelWidht 40, factor 2 and scale 1, 40+640+17 gives 697.
            splitContainer1.SplitterDistance = (int)(DrawLinesOnScreen.LeftPanelWidht + nPointsFragm * (DrawLinesOnScreen.factorHorzDisp * scaleX) + vScrollBar1.Width);
            splitContainer1.IsSplitterFixed = true;

            // SetLabelAmplif selects combo index 2 for nAmplif 1, which raises
            // SelectedIndexChanged and draws once; DrawLine then draws again, and CompareData runs
            // last, so the base buffer it fills appears on the next redraw.
            SetCheckMenu();
            flTextChanged = false;
            SetLabelAmplif();
            DrawLine();
            CompareData();

        }



        //////////////////////////////////////  Закрытие формы по кресту  ///////////////////////////
        private void FormAnomal_R_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Restores the settings snapshot, so only changes copied into the temp fields survive
            // the window.
            SettingApp.set.flPrecisionScale = flPrecisionScaleTemp;
            SettingApp.set.flLineWidht = flLineWidhtTemp;

            // Resets the shared drawer to the normal red colours so later windows do not keep the
            // base-curve colours.
            DrawLinesOnScreen.SetAlternativeColorLine(Color.Red, Color.LightPink, false);

            if (ar != null) ar(this, EventArgs.Empty); // Окончание режима
        }

        /// <summary>
        /// Syncs menu check marks with the current settings; the default branch covers width 1 and
        /// any value other than 2 or 3, and an nRegim outside 0 to 2 leaves the pen items
        /// unchanged.
        /// </summary>
        private void SetCheckMenu()
        {
            if (SettingApp.set.flPrecisionScale)
                сеткаМмToolStripMenuItem.Checked = true;
            else
                сеткаМмToolStripMenuItem.Checked = false;

            switch (SettingApp.set.flLineWidht)
            {
                default:
                    сглаженнаяToolStripMenuItem.Checked = true;
                    обычнаяToolStripMenuItem.Checked = false;
                    исходнаяToolStripMenuItem.Checked = false;

                    break;
                case 2:
                    сглаженнаяToolStripMenuItem.Checked = false;
                    обычнаяToolStripMenuItem.Checked = true;
                    исходнаяToolStripMenuItem.Checked = false;

                    break;

                case 3:
                    сглаженнаяToolStripMenuItem.Checked = false;
                    обычнаяToolStripMenuItem.Checked = false;
                    исходнаяToolStripMenuItem.Checked = true;

                    break;

            }

            switch (nRegim)
            {
                case 0:  // Равномерная линейка высот
                    бесконфликтноеПероToolStripMenuItem.Checked = false;
                    равномерноToolStripMenuItem.Checked = true;
                    вЭкранИзменяяАмплToolStripMenuItem.Checked = false;
                    break;

                case 1: // Бесконфликтное перо
                    бесконфликтноеПероToolStripMenuItem.Checked = true;
                    равномерноToolStripMenuItem.Checked = false;
                    вЭкранИзменяяАмплToolStripMenuItem.Checked = false;
                    break;

                case 2: // В экран, изменяя ампл.
                    бесконфликтноеПероToolStripMenuItem.Checked = false;
                    равномерноToolStripMenuItem.Checked = false;
                    вЭкранИзменяяАмплToolStripMenuItem.Checked = true;
                    break;
            }


        }

        private void DrawLine()
        {
            // Skipped during a mouse drag so the measuring rectangle stays visible.
            if (flCaptureMouse) return;
            offScreenDC.Clear(SettingApp.setcolor.BackGround);

            // Heights are computed for a rectangle 50 pixels shorter; the full height is restored
            // right after.
            rectDraw.Height -= 50;
            DrawLinesOnScreen.SetHeightChannels(0, nPointsFragm, m_iNumChannels12, BufRealDataFragm, ref fHeightChannels, scaleY, ref nAmplif, DrawLinesOnScreen.factorVertDisp, rectDraw.Height, 2.6, nRegim);
            float fAmpl = 0;
            for (int i = 0; i < m_iNumChannels12; i++) fAmpl += fHeightChannels[i];

            // The scrollbar maximum only ever grows; for example, a height sum of 1234 gives
            // Maximum 1234 and LargeChange 123.
            if (vScrollBar1.Maximum < (int)fAmpl)
            {
                vScrollBar1.Maximum = (int)fAmpl;
                vScrollBar1.LargeChange = vScrollBar1.Maximum / 10;
            }

            rectDraw.Height = splitContainer1.Panel1.Height;

            // Number of samples that fit across the drawing width at the current horizontal
            // factor, passed to DrawGrid.
            int nCountPoints = (int)(rectDraw.Width / DrawLinesOnScreen.factorHorzDisp);
            System.DateTime dtTime1 = System.DateTime.Now;
            DrawLinesOnScreen.DrawGrid(offScreenDC, rectDraw, 400, 0,
                                          0,
                                          nCountPoints, scaleX, SettingApp.set.flPrecisionScale, false, dtTime1);

            // Curves are drawn to the right of the label column; X is set back before the channel
            // names are drawn.
            rectDraw.X += DrawLinesOnScreen.LeftPanelWidht;



            // The base curve is drawn first in lighter reds so the live curve lands on top of it.
            if (flDispBaseLine)
            {
                DrawLinesOnScreen.SetAlternativeColorLine(Color.FromArgb(255, 255, 100, 100), Color.FromArgb(255, 255, 150, 150), true);

                // With device 17 and RR energy display off, the overlay passes 3 as its final
                // channel argument.
                if ((nTypeDevice == 17) && (SettingApp.set.flDispEnergyRR == false))   // Если это Холтер ХР-104 
                {
                    DrawLinesOnScreen.FormPointLine(offScreenDC, rectDraw, BufBaseDataFragm, 400,
                        scaleX, fHeightChannels, m_iNumChannels12, ref fPointNumChannels, nAmplif,
                        vScrollBar1.Value, 0, DrawLinesOnScreen.PointMin, false, nPointsFragm, 3);
                }
                else
                {
                    DrawLinesOnScreen.FormPointLine(offScreenDC, rectDraw, BufBaseDataFragm, 400,
                        scaleX, fHeightChannels, m_iNumChannels12, ref fPointNumChannels, nAmplif,
                                     vScrollBar1.Value, 0, DrawLinesOnScreen.PointMin, false, nPointsFragm, m_iNumChannels12);
                }
                DrawLinesOnScreen.SetAlternativeColorLine(Color.Red, Color.LightPink, false);

            }


            // In edit mode the base record replaces the live fragment as the main curve.
            if (nRegimEdit == 0)
            {
                DrawLinesOnScreen.FormPointLine(offScreenDC, rectDraw, BufRealDataFragm, 400,
                    scaleX, fHeightChannels, m_iNumChannels12, ref fPointNumChannels, nAmplif,
                                 vScrollBar1.Value, 0, DrawLinesOnScreen.PointMin, false, nPointsFragm, m_iNumChannels12);
            }
            else
            {
                DrawLinesOnScreen.FormPointLine(offScreenDC, rectDraw, BufBaseDataFragm, 400,
                    scaleX, fHeightChannels, m_iNumChannels12, ref fPointNumChannels, nAmplif,
                                 vScrollBar1.Value, 0, DrawLinesOnScreen.PointMin, false, nPointsFragm, m_iNumChannels12);
            }

            rectDraw.X = splitContainer1.Location.X;
            // Draws the lead names beside each channel, using the positions FormPointLine just
            // produced.
            DrawLinesOnScreen.FillNameChannel(offScreenDC, rectDraw, scaleY, vScrollBar1.Value,
                                                       fHeightChannels, m_iNumChannels12, fPointNumChannels, nAmplif, s);
            /////////////////  Вывод имени модификации и метки тестированного объекта ////////////

            offScreenDC.DrawString(sMetka, new Font("Arial", 18, FontStyle.Bold),
                 new SolidBrush(System.Drawing.Color.Blue), rectDraw.Right - 110, rectDraw.Top + 4);



            // Copies the finished bitmap to the panel in one call.
            splitContainer1.Panel1.CreateGraphics().DrawImage(offScreenBmp, 0, 0, rectDraw.Width, rectDraw.Height);
        }

        /// <summary>
        /// Wired to both the form and Panel1 Paint; it only re-copies the bitmap and does no
        /// recomputation.
        /// </summary>
        private void FormAnomal_R_Paint(object sender, PaintEventArgs e)
        {
            if (flCaptureMouse == false)
                splitContainer1.Panel1.CreateGraphics().DrawImage(offScreenBmp, 0, 0, rectDraw.Width, rectDraw.Height);
        }

        /// <summary>
        /// Only the left button starts a measurement; the press point becomes the fixed corner.
        /// </summary>
        private void splitContainer1_Panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            xPrev = x1 = e.X;
            yPrev = y1 = e.Y;

            flCaptureMouse = true;      // Флаг начала обработки захвата перемещения мыши при нажатой клавише
            labelCaptureMouse.Visible = true;
        }

        /// <summary>
        /// Invalidating the form raises Paint, which copies the bitmap back over the measuring
        /// rectangle.
        /// </summary>
        private void splitContainer1_Panel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            flCaptureMouse = false;      // Флаг начала обработки захвата перемещения мыши при нажатой клавише
            labelCaptureMouse.Visible = false;
            this.Invalidate();
        }

        private void splitContainer1_Panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (flCaptureMouse == false) return;

            x2 = e.X;
            y2 = e.Y;
            // DrawRectangle_mVmS fills element 0, shown as U in mV, and element 1, shown as T in
            // ms.
            float[] fTSfferens = new float[2];    //  Вывод в процентах
            ////////////////////// Вычисление разности координат с минуса переменных в плюс, чтобы была одна процедура, как изменения амлитуды, так и по Т//
            DrawLinesOnScreen.DrawRectangle_mVmS(splitContainer1.Panel1.CreateGraphics(), x1, y1, x2, y2,
                nAmplif, scaleX, xPrev, yPrev, 400, ref fTSfferens);


            // Stored so the next move event has the previous corner.
            xPrev = x2;
            yPrev = y2;
            labelCaptureMouse.Text = "              U=" + fTSfferens[0].ToString("0.00") + "mV       T=" + fTSfferens[1].ToString("0.00") + " ms";
            // Forces the label to repaint now instead of waiting for the drag to end.
            labelCaptureMouse.Update();

        }

        //////////////////////////////  Запрос на вид масштабной сетки -  мм по осям  /////////////////////////////
        private void сеткаМмToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SettingApp.set.flPrecisionScale = !SettingApp.set.flPrecisionScale;
            // Keeping the snapshot in step lets the grid choice survive the restore in FormClosed.
            flPrecisionScaleTemp = SettingApp.set.flPrecisionScale;
            SetCheckMenu();
            DrawLine();
        }

        private void сглаженнаяToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The snapshot is not updated here or in the next two handlers, so a line style chosen
            // in this window is reverted on close.
            SettingApp.set.flLineWidht = 1;
            SetCheckMenu();
            DrawLine();
        }

        private void обычнаяToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SettingApp.set.flLineWidht = 2;
            SetCheckMenu();
            DrawLine();
        }

        private void исходнаяToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SettingApp.set.flLineWidht = 3;
            SetCheckMenu();
            DrawLine();
        }

        // Режимы пера
        private void бесконфликтноеПероToolStripMenuItem_Click(object sender, EventArgs e)
        {
            nRegim = 1;  // Бесконфликтное перо
            SetCheckMenu();
            DrawLine();
        }

        private void равномерноToolStripMenuItem_Click(object sender, EventArgs e)
        {
            nRegim = 0;  //   Равномерная линейка высот
            SetCheckMenu();
            DrawLine();
        }

        private void вЭкранИзменяяАмплToolStripMenuItem_Click(object sender, EventArgs e)
        {
            nRegim = 2;   // В экран, изменяя ампл.
            SetCheckMenu();
            DrawLine();
        }


        /// <summary>
        /// The scroll value is passed to the drawing calls as the vertical offset, so every change
        /// rebuilds the bitmap.
        /// </summary>
        private void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            DrawLine();
        }


        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            // Only the text box contents are passed; this handler makes no SaveBaseOnDisk call.
            cmpData.AddCurrentRecord(richTextBox1.Text);
        }

        private void ButtonChangeRecord_Click(object sender, EventArgs e)
        {

        }

        private void buttonExit_Click(object sender, EventArgs e)
        {

            // Closing raises FormClosed, which restores settings and raises EndShowAbnormalR.
            this.Close();
        }


        /////////////////////////////////////  редактирование базовой картотеки ЭКГ  /////////////////////////
        private void ButtonEditRecords_Click(object sender, EventArgs e)
        {
            // Entering edit mode starts at record 0 and disables add, replace and the overlay
            // toggle, which would act on the matching state.
            if (nRegimEdit == 0)// Режим редактирования - Выключен
            {
                nRegimEdit = 1;
                nRecCurrentEdit = 0;
                flTextChanged = false;
                SetStatusButtNumberRecEdit();
                ButtonEditRecords.Checked = true;
                ButtonDispBaseECG.Enabled = false;
                ButtonAdd.Enabled = false;
                toolStripButtonReplace.Enabled = false;
                panelEditRecords.Visible = true;
                LabelRegimEditView.Text = "редактирование записей в базе.";
                labelAllRecInBase.Text = cmpData.NumberRecordsInBase.ToString();



                // Loads record 0's text and fills BufBaseDataFragm with its curve, which DrawLine
                // then draws as the main line.
                richTextBox1.Text = cmpData.GetDataRecordFromBase(nRecCurrentEdit, ref BufBaseDataFragm);
                DrawLinesOnScreen.SetAlternativeColorLine(Color.FromArgb(255, 255, 100, 100), Color.FromArgb(255, 255, 150, 150), true);
                DrawLine();
            }
            else   // Режим редактирования - Включен - принудительный выход
            {
                // Leaving edit mode commits any pending text, saves, and re-runs matching because
                // the base may have changed.
                TestChangesInBase();
                cmpData.SaveBaseOnDisk();

                nRegimEdit = 0;

                ButtonEditRecords.Checked = false;
                panelEditRecords.Visible = false;
                ButtonAdd.Enabled = true;
                toolStripButtonReplace.Enabled = true;
                ButtonDispBaseECG.Enabled = true;
                LabelRegimEditView.Text = "поиск соответствия.";

                DrawLinesOnScreen.SetAlternativeColorLine(Color.Red, Color.LightPink, false);
                CompareData();
                DrawLine();
            }
        }

        //////////////////////////////////// Просмотр-редактирование Базы ////////////////////////
        private void buttonNumberRecPrev_Click(object sender, EventArgs e)
        {
            // Pending text is written to the record being left, before the index moves; the index
            // stops at 0.
            TestChangesInBase();
            if (nRecCurrentEdit > 0) nRecCurrentEdit--;
            SetStatusButtNumberRecEdit();
            richTextBox1.Text = cmpData.GetDataRecordFromBase(nRecCurrentEdit, ref BufBaseDataFragm);
            DrawLine();
        }

        private void buttonNumberRecNext_Click(object sender, EventArgs e)
        {
            TestChangesInBase();
            // The index stops at the last record, NumberRecordsInBase - 1.
            if (nRecCurrentEdit < cmpData.NumberRecordsInBase - 1) nRecCurrentEdit++;
            SetStatusButtNumberRecEdit();
            richTextBox1.Text = cmpData.GetDataRecordFromBase(nRecCurrentEdit, ref BufBaseDataFragm);
            DrawLine();
        }

        /// <summary>
        /// Index 0 shows as "1" with Previous disabled; with a single record both buttons are
        /// disabled.
        /// </summary>
        private void SetStatusButtNumberRecEdit()
        {
            if (nRecCurrentEdit == 0) buttonNumberRecPrev.Enabled = false;
            else buttonNumberRecPrev.Enabled = true;

            if (nRecCurrentEdit == cmpData.NumberRecordsInBase - 1) buttonNumberRecNext.Enabled = false;
            else buttonNumberRecNext.Enabled = true;

            labelCurrentEditRec.Text = (nRecCurrentEdit + 1).ToString();
        }

        private void buttonDeleteRecord_Click(object sender, EventArgs e)
        {
            // DeleteRecordFromBase returns the index to show next, which then drives the buttons,
            // text and curve.
            nRecCurrentEdit = cmpData.DeleteRecordFromBase(nRecCurrentEdit);
            SetStatusButtNumberRecEdit();
            richTextBox1.Text = cmpData.GetDataRecordFromBase(nRecCurrentEdit, ref BufBaseDataFragm);
            DrawLine();
        }

        /// <summary>
        /// Writes the text box back to the current edit record only when the flag is set, clearing
        /// the flag first.
        /// </summary>
        private void TestChangesInBase()
        {
            if (flTextChanged)
            {
                flTextChanged = false;
                cmpData.ReWriteRecord(nRecCurrentEdit, richTextBox1.Text);
            }
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            flTextChanged = true;
        }


        private void toolStripButtonReplace_Click(object sender, EventArgs e)
        {
            // Writes only when a match exists and the text has changed, then saves at once.
            if (flTextChanged && nNamberRecInBase != -1)
            {
                flTextChanged = false;
                cmpData.ReWriteRecord(nNamberRecInBase, richTextBox1.Text);
                cmpData.SaveBaseOnDisk();
            }
        }

        private void CompareData()
        {
            double dAver = 0;
            try
            {
                // Returns the matched record index or -1 and writes the match coefficient into
                // dAver; for example 0.9234 is shown as "0.923".
                nNamberRecInBase = cmpData.CompareData(BufRealDataFragm, 0, ref dAver);
                if (nNamberRecInBase != -1)
                {
                    LabelResultComp.Text = dAver.ToString("F3");
                    richTextBox1.Text = cmpData.GetDataRecordFromBase(nNamberRecInBase, ref BufBaseDataFragm);
                }
                else
                {
                    richTextBox1.Text = "Совпадение не найдено.";
                }

            }
            catch (Exception e1)
            {
                // Any failure is logged and shown, and the window closes.
                DiagnostMessage.DiagnosticLog.WriteEntry(e1.Message + "\n\r" + e1.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(e1.Message + "\n\r" + e1.StackTrace);
                this.Close();
            }
        }


        private void ButtonDispBaseECG_Click(object sender, EventArgs e)
        {
            // Ignored in edit mode, where the base record is already the main curve.
            if (nRegimEdit == 0)
            {
                flDispBaseLine = !flDispBaseLine;
                DrawLine();
            }
        }
        ////////////////////////////////  Задать амплитуду в миллиметрах /мВ  //////////////////////////////

        private void SetLabelAmplif()
        {
            // Maps nAmplif to combo index via nAmplif*4, so 0.5 gives 2 and index 1; any other
            // value leaves the selection unchanged.
            switch ((int)(nAmplif * 4))
            {
                case 1: ComboBoxAmplif.SelectedIndex = 0; break;
                case 2: ComboBoxAmplif.SelectedIndex = 1; break;
                case 4: ComboBoxAmplif.SelectedIndex = 2; break;
                case 8: ComboBoxAmplif.SelectedIndex = 3; break;
                case 16: ComboBoxAmplif.SelectedIndex = 4; break;
            }
        }

        private void ComboBoxAmplif_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Inverse of SetLabelAmplif; after redrawing, focus moves to Label1 away from the
            // combo.
            switch (ComboBoxAmplif.SelectedIndex)
            {
                case 0: nAmplif = 0.25f; ; break;      //  "2.5mm/mV", 
                case 1: nAmplif = 0.5f; break;       //  "5mm/mV", 
                case 2: nAmplif = 1f; break;           //  "10mm/mV", 
                case 3: nAmplif = 2f; break;           //  "20mm/mV", 
                case 4: nAmplif = 4f; break;           //  "40mm/mV"
            }
            DrawLine();
            Label1.Focus();
        }

        private void ComboBoxAmplif_MouseLeave(object sender, EventArgs e)
        {
            // Takes focus off the combo so its selection is not changed while the mouse is
            // elsewhere.
            Label1.Focus();
        }

        private void buttonFindRemoveDoubleObjects_Click(object sender, EventArgs e)
        {
            // Rebuilds the base without duplicates: pending text is written and saved, a second
            // CompareRpirson supplies the records, and each one is re-added to the emptied list of
            // cmpData only if FindEqvRecord finds no equal record already added.
            Cursor = Cursors.WaitCursor;
            TestChangesInBase();
            cmpData.SaveBaseOnDisk();
            CompareRpirson newData = new CompareRpirson();
            cmpData.GetbasaRecords.listR.Clear();
            // Records are taken in newData order, so the first of each group of equal records is
            // the one kept.
            foreach (CompareRpirson.sfw sfw1 in newData.GetbasaRecords.listR)
            {
                if(cmpData.GetbasaRecords.FindEqvRecord(sfw1))
                {
                    continue;
                }
                else
                {
                    cmpData.GetbasaRecords.listR.Add(sfw1);
                }
            }
            // The result is saved, the count label refreshed and the editor reset to record 0.
            cmpData.SaveBaseOnDisk();
            labelAllRecInBase.Text = (cmpData.NumberRecordsInBase).ToString();
            nRecCurrentEdit = 0;
            richTextBox1.Text = cmpData.GetDataRecordFromBase(nRecCurrentEdit, ref BufBaseDataFragm);
            Cursor = Cursors.Default;

        }

        private void buttonFindRemoveDoubleObjects_MouseHover(object sender, EventArgs e)
        {
            // Red while the pointer hovers; the MouseLeave handler restores the designer colour.
            buttonFindRemoveDoubleObjects.ForeColor = System.Drawing.Color.Red;
        }

        private void buttonFindRemoveDoubleObjects_MouseLeave(object sender, EventArgs e)
        {
            buttonFindRemoveDoubleObjects.ForeColor = System.Drawing.Color.MidnightBlue;
        }


    }
}
