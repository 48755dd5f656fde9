/*
 * Draws a sweeping, oscilloscope-style ECG trace on the form and, at each R-peak it passes, raises
 * heart-rate alarms and hands the beat to the expert object. DrawLinesOsciloscope takes the
 * samples waiting in a 100-slot ring buffer (bfDataOsc, between pDataOscRead and pDataOscLoad) and
 * draws them at column Xpoz over a freshly cleared strip with time and 5 mm grid lines. It then
 * advances Xpoz, the read index and the sample counter pReadData, and wraps to the left edge once
 * the sweep passes the screen width. R-peaks are matched by sample index against
 * patData.PositionRRcomlexes through the shared cursor posRRcurr, which SendBlockDataToExpert also
 * reads, so posRRcurr must be at least 1 when that method is called. The menu handlers switch
 * between expert, HR-control and off states, and DispHR draws R marks, RR labels and the heart
 * rate for a static screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Timers;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Diagnostics;

using System.Media;
using System.Resources;

using WebDataBase;
using Microsoft.Win32;
using DataConvert;
using PatientData;

namespace ECG
{
    public partial class DrawECG1 : Form
    {
        /// <summary>
        /// Draws the batch of samples queued in the ring buffer and advances the sweep. nPoint is
        /// how far pReadData moves and how many grid positions are tested, while the number of
        /// drawn samples comes from the ring indices. With flJumpExpert set it draws nothing and
        /// instead runs the expert over the remaining R-peaks. flEndDrawOsc is cleared after the
        /// try/catch, so it is cleared even when drawing throws.
        /// </summary>
        private void DrawLinesOsciloscope(int nPoint, int nRealChannelDisp)
        {
            Graphics g = CreateGraphics();
            int i, j, idx;
            // Top margin in pixels added to every channel's baseline.
            float H0 = 10;
            PointF p;
            p = new PointF();
            Pen LinePenSet = new Pen(SettingApp.setcolor.Grid, 1);
            try
            {

                if (!SettingApp.set.flJumpExpert)
                //если задержка проигрывания экспертной системы не включена (выключен компрессор)
                {
                    // Each channel band gets 90% of the drawing height split evenly, or 70% with
                    // fewer than four channels; e.g. rect.Height 600 and 3 channels gives
                    // 600*0.7/3 = 140 px per band.
                    for (i = 0; i < nRealChannelDisp; i++)
                    {
                        fHeightChannels[i] = rect.Height * 0.9f / nRealChannelDisp;
                        if (nRealChannelDisp < 4)
                        {
                            fHeightChannels[i] = rect.Height * 0.7f / nRealChannelDisp;
                        }
                    }

                    // At the left edge the strip is cleared from the panel border. Further along,
                    // the clear starts 4 px later and a 4 px light gray band is painted nPoint px
                    // past the strip start.
                    if (Xpoz == 0) //в начале экрана (в соответствии с записью в массив)
                    {
                        g.FillRectangle(new SolidBrush(SettingApp.setcolor.BackGround),
                                        DrawLinesOnScreen.LeftPanelWidht + Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX, 0, nPoint, rect.Height);
                    }
                    else //Если вывод на экран идет не с начала, будем отправленной порцией данных,
                    {    //а писать построчно в соответсвии с записью
                        g.FillRectangle(new SolidBrush(SettingApp.setcolor.BackGround),
                                        DrawLinesOnScreen.LeftPanelWidht + 4 + Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX, 0, nPoint, rect.Height);
                        g.FillRectangle(new SolidBrush(Color.LightGray),
                                        DrawLinesOnScreen.LeftPanelWidht + nPoint + Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX, 0, 4, rect.Height);
                    }
                    // Grid tests use the absolute sample index pReadData + i, so lines stay tied
                    // to record time rather than screen position. With nPointInSecond 500 and
                    // scaleX 1, full-height lines and 8 px ticks fall every 50 samples and the
                    // labelled black tick every 500; with scaleX 2, (int)(20) gives full-height
                    // lines every 25 samples.
                    for (i = 1; i < nPoint + 1; i++) //Линии масштаба времени
                    {
                        if ((pReadData + i) % (patData.nPointInSecond / (int)(10 * scaleX) ) == 0)
                        {
                            p.X = DrawLinesOnScreen.LeftPanelWidht + (Xpoz + i) * DrawLinesOnScreen.factorHorzDisp * scaleX;
                            g.DrawLine(LinePenSet, p.X, 0, p.X, rect.Bottom);
                        }
                        if ((pReadData + i) % (patData.nPointInSecond / 10) == 0)
                        {
                            p.X = DrawLinesOnScreen.LeftPanelWidht + (Xpoz + i) * DrawLinesOnScreen.factorHorzDisp * scaleX;
                            g.DrawLine(LinePenSet, p.X, 0, p.X, 8);
                        }

                        if ((pReadData + i) % patData.nPointInSecond == 0)
                        {
                            p.X = DrawLinesOnScreen.LeftPanelWidht + (Xpoz + i) * DrawLinesOnScreen.factorHorzDisp * scaleX;
                            g.DrawLine(new Pen(Color.Black, 2), p.X, 0, p.X, 10);

                            // s is the whole seconds of sample pReadData + i; e.g. 3725 gives the
                            // label "01:02:05".
                            int s = (pReadData + i) / patData.nPointInSecond;
                            int m, sec;
                            // At one hour or more, the minutes and seconds come from what is left
                            // of s after the whole hours.
                            if (s > 3599)
                            {
                                m = (s % 3600) / 60;
                                sec = (s % 3600) % 60;
                            }
                            else
                            {
                                m = s / 60;
                                sec = s % 60;
                            }
                            // The label is placed 45 px left of the black tick, just below it.
                            p.X = p.X - 45;
                            p.Y = 10;
                            String stime = string.Format("{0:00}", s / 3600) + ":" +
                                       string.Format("{0:00}", m) + ":" +
                                       string.Format("{0:00}", sec) + " ";
                            g.DrawString(stime, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(SettingApp.setcolor.TextScreen), p);
                        }

                    }

                    // Horizontal grid lines every 5 mm (vertPx_in_mmDisp pixels per millimetre),
                    // drawn only across the columns of the new batch, from the top until
                    // rect.Height.
                    float H = 0;
                    PointF pStart, pEnd;
                    pStart = new PointF();
                    pEnd = new PointF();
                    while (H < rect.Height)
                    {
                        pStart.X = DrawLinesOnScreen.LeftPanelWidht + Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX;
                        pStart.Y = H;
                        pEnd.X = DrawLinesOnScreen.LeftPanelWidht + Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX + nPoint * DrawLinesOnScreen.factorHorzDisp * scaleX;
                        pEnd.Y = H;
                        H = H + DrawLinesOnScreen.vertPx_in_mmDisp * 5;

                        g.DrawLine(LinePenSet, pStart, pEnd);
                    }

                    // Samples waiting in the 100-slot ring: when the load index has wrapped past
                    // the end, the count goes through the wrap, e.g. read 95 and load 5 gives 100
                    // - 95 + 5 = 10.
                    int nPointDraw = pDataOscLoad >= pDataOscRead ? pDataOscLoad - pDataOscRead : 100 - pDataOscRead + pDataOscLoad;
                    PointF[] dataPoint;

                    //Стабильная часть
                    for (i = 0; i < nRealChannelDisp; i++)
                    {
                        // One point array per channel, filled from the read index up to the load
                        // index; j is both the array index and the column offset from Xpoz.
                        dataPoint = new PointF[nPointDraw];
                        j = 0;

                        idx = pDataOscRead;
                        while (pDataOscLoad != idx)
                        {
                            dataPoint[j].X = DrawLinesOnScreen.LeftPanelWidht + (Xpoz + j) * DrawLinesOnScreen.factorHorzDisp * scaleX;
                            // The baseline of channel i is the bottom of its band, H0 +
                            // height*(i+1); subtracting the sample moves larger values up, since
                            // screen Y grows downward. E.g. band 140, i = 1, sample 30 gives 10 +
                            // 280 - 30 = 260.
                            dataPoint[j].Y = H0 + fHeightChannels[i] * (i + 1) - bfDataOsc[idx, i];
                            if (j == 0)
                            {
                                // The first point's Y of each channel is kept in
                                // fPointNumChannels, which FillNameChannel receives when the sweep
                                // is at the left edge.
                                fPointNumChannels[i] = dataPoint[j].Y;
                            }
                            idx = (idx + 1) % 100;
                            ++j;
                            
                        }
                        // flLineWidht picks the style: 2 draws a smoothed curve, 3 straight
                        // segments, any other value a curve with LinePenShadow under one with
                        // LinePen.
                        switch (SettingApp.set.flLineWidht)
                        {
                            case 2:
                                g.SmoothingMode = SmoothingMode.HighQuality;
                                g.DrawCurve(LinePenSimple, dataPoint);
                                break;
                            case 3:
                                g.SmoothingMode = SmoothingMode.Default;
                                g.DrawLines(LinePenSimple, dataPoint);
                                break;
                            default:
                                g.SmoothingMode = SmoothingMode.HighQuality;
                                g.DrawCurve(LinePenShadow, dataPoint);
                                g.DrawCurve(LinePen, dataPoint);
                                break;
                        }
                    }


                    //Нестабильная часть
                    j = 0;
                    // Second pass over the same ring slots; here j maps to absolute sample
                    // pReadData + j, which is compared with the next expected R-peak position.
                    idx = pDataOscRead;
                    while (pDataOscLoad != idx)
                    {
                        //Обработка комплексов
                        if (posRRcurr < patData.PositionRRcomlexes.Count && (pReadData + j) == patData.PositionRRcomlexes[posRRcurr])
                        {
                            // Records the peak's sample position for this sweep; posRRscreen
                            // counts peaks met since the last wrap and massPosRRforScreen is
                            // cleared for 40 slots at the wrap.
                            massPosRRforScreen[posRRscreen] = patData.PositionRRcomlexes[posRRcurr];
                            // The first peak of the record has no preceding interval, so it is
                            // only recorded and counted.
                            if (posRRcurr > 0)
                            {
                                // Alarm marks need the expert jump off, HR control enabled in
                                // settings and checked in the menu, and an expert mode other than
                                // 3.
                                if (!SettingApp.set.flJumpExpert && SettingApp.set.flControlRRdisp &&
                                    nRegimShowExpert != 3 && контрольЧССToolStripMenuItem.Checked)
                                {
                                    p.X = DrawLinesOnScreen.LeftPanelWidht + (Xpoz + j) * DrawLinesOnScreen.factorHorzDisp * scaleX;
                                    // 60000 divided by the preceding RR interval in milliseconds
                                    // gives beats per minute in integer maths, e.g. 1500 ms gives
                                    // 40. At or below BorderRRdown the beat is low, at or above
                                    // BorderRRup high, otherwise normal.
                                    if (SettingApp.set.BorderRRdown >= (60000 / patData.IntervalRRcomlexes[posRRcurr - 1])) //вызов тревоги
                                    {
                                        // When the alarm kind is enabled for the oscilloscope, the
                                        // triangle marker is drawn, a 40-step stop countdown
                                        // starts if idle and flOscFind is set, and the sound plays
                                        // if enabled; otherwise only a 4 px coloured tick is
                                        // drawn.
                                        if (SettingApp.set.flOscDown || SettingApp.set.flOscAnyAritm)
                                        {
                                            DrawMetkaAritm(g, SettingApp.set.colorMetkaRRdown, p);
                                            if (cntTaktStopAfterFind == 0 &&
                                                SettingApp.set.flOscFind)
                                            {
                                                cntTaktStopAfterFind = 40;
                                            }
                                            if (SettingApp.set.flSoundRRdown)
                                                SoundRRdown.Play();
                                        }
                                        else
                                        {
                                            g.DrawLine(new Pen(SettingApp.set.colorMetkaRRdown, 4), p.X, 0, p.X, 15);
                                        }
                                    }
                                    else if (SettingApp.set.BorderRRup <= (60000 / patData.IntervalRRcomlexes[posRRcurr - 1]))
                                    {
                                        if (SettingApp.set.flOscUp || SettingApp.set.flOscAnyAritm)
                                        {
                                            DrawMetkaAritm(g, SettingApp.set.colorMetkaRRup, p);
                                            if (cntTaktStopAfterFind == 0 &&
                                                SettingApp.set.flOscFind)
                                            {
                                                cntTaktStopAfterFind = 40;
                                            }
                                            if (SettingApp.set.flSoundRRup)
                                                SoundRRup.Play();
                                        }
                                        else
                                        {
                                            g.DrawLine(new Pen(SettingApp.set.colorMetkaRRup, 4), p.X, 0, p.X, 15);
                                        }
                                    }
                                    else
                                    {
                                        g.DrawLine(new Pen(SettingApp.set.colorMetkaRRnormal, 4), p.X, 0, p.X, 15);
                                    }
                                }
                                // Every interval after the first peak is summed whatever the alarm
                                // settings, for the average heart rate shown at the wrap.
                                nSummRRscreen += patData.IntervalRRcomlexes[posRRcurr - 1];
                                if (SettingApp.set.flExpertOnOff)
                                {
                                    // Passing j makes the expert receive the peak's absolute
                                    // sample index pReadData + j.
                                    nResultExpert = SendBlockDataToExpert(j);
                                }
                            } //if (posRRcurr > 0)
                            ++posRRscreen;
                            ++posRRcurr;
                        }
                        idx = (idx + 1) % 100;
                        ++j;

                    }

                    if (Xpoz == 0)
                    {
                        DrawLinesOnScreen.FillNameChannel(g, rect, scaleY, vScrollBar1.Value, fHeightChannels, 12, fPointNumChannels, nAmplif, s);
                        flDispTime = false;
                    }
                    // Advancing by two less than the drawn count (and the read index likewise at
                    // the end) makes the next batch redraw the last two samples at the same
                    // columns, so consecutive segments join.
                    Xpoz = Xpoz + j-2;
                    // Once the sweep passes the drawing width it restarts at column 0;
                    // pReadDataXpos0 gets the sample index the new sweep starts from, since
                    // pReadData itself moves by nPoint only afterwards.
                    if (Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX > rect.Width)
                    {
                        Xpoz = 0;
                        pReadDataXpos0 = pReadData + nPoint;
                        // Average heart rate of the finished sweep: e.g. a sum of 2400 ms over 3
                        // gives 800 ms and 60000/800 = 75, drawn 120 px from the right edge in the
                        // trace colour.
                        if (posRRscreen > 1)
                        {
                            nSummRRscreen /= posRRscreen;
                            string sHeadRate1 = string.Format("{0:00}", 60000 / (nSummRRscreen));

                            patData.sHeadRate = rm.GetString("HR") + sHeadRate1;
                            g.DrawString(patData.sHeadRate, new Font("Arial", 14, FontStyle.Bold),
                             new SolidBrush(LinePenSimple.Color), new PointF(this.ClientRectangle.Width - 120, 20));
                             

                            posRRscreen = 0;
                            nSummRRscreen = 0;
                            for (i = 0; i < 40; i++)
                                massPosRRforScreen[i] = 0;
                        }
                    }
                    // flDispTime is cleared at the left edge and set again once the sweep passes a
                    // twelfth of the width.
                    if (Xpoz * DrawLinesOnScreen.factorHorzDisp * scaleX > rect.Width / 12 && !flDispTime)
                    {
                        flDispTime = true;
                    }
                    // The sample counter moves by nPoint, independent of how many ring samples
                    // were drawn.
                    pReadData += nPoint;
                    pDataOscRead = (pDataOscRead + j-2) % 100;
                }
                else
                {
                    // Jump mode: no drawing; the expert is fed peak by peak with a progress form
                    // counting processed RR intervals.
                    if (prWorkExpert != null) prWorkExpert.Visible = true;
                    // For a positive nPoint the condition always holds, so the loop ends only
                    // through a break: when the peaks run out or the expert reports a finding
                    // outside mode 3.
                    while (posRRcurr < posRRcurr + nPoint)
                    {
                        if (posRRcurr > 0)
                        {
                            if (posRRcurr < patData.PositionRRcomlexes.Count)
                            {
                                // pReadData is set to the peak's position so that
                                // SendBlockDataToExpert(0) sends this peak's absolute sample
                                // index.
                                pReadData = patData.PositionRRcomlexes[posRRcurr];
                                if (prWorkExpert != null)
                                {
                                    ++prWorkExpert.progressBar1.Value;
                                    prWorkExpert.TextLabel = "Пройдено RR: " + prWorkExpert.progressBar1.Value.ToString();
                                }
                                nResultExpert = SendBlockDataToExpert(0);
                            }
                            else
                            {
                                break;
                            }                            
                        }

                        ++posRRcurr;
                        if (nRegimShowExpert != 3 && nResultExpert > 0)
                            break;
                    }
                    // When every peak has been consumed, pReadData is set from the record's byte
                    // counts.
                    if (posRRcurr >= patData.PositionRRcomlexes.Count)
                    {
                        pReadData = patData.nBytesInData / (patData.nBytesInPocket + 1);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any drawing or expert error cancels the background expert worker, is written to
                // the diagnostic log and is shown with its stack trace.
                bwExpert.CancelAsync();
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
            flEndDrawOsc = false;
        }
        /// <summary>
        /// Feeds the beat at posRRcurr to the expert and returns its result, or 0 when the beat is
        /// in the exception list, the finding lies before nPointStopForRegim5, or the call throws.
        /// Needs posRRcurr at least 1, as it reads the preceding interval.
        /// </summary>
        private int SendBlockDataToExpert(int positionPocket)
        {
            int nExpert = 0;
            // Beats listed in listExeptionPointExpert are skipped; the menu handler can clear the
            // list.
            if (listExeptionPointExpert.Count > 0)
            {
                foreach (int i in listExeptionPointExpert)
                {
                    if (i == posRRcurr) return 0;
                }
            }
            // i1 is the preceding RR interval in milliseconds, converted to samples in dInterval;
            // i2 is the current complex's width.
            int i1 = patData.IntervalRRcomlexes[posRRcurr - 1];
            int i2 = patData.WidthRRcomlexes[posRRcurr];
            double dInterval = i1 * patData.nPointInSecond / 1000.0;
            double dWidth = i2;
            try
            {
                // Both values are scaled by 100/nPointInSecond; e.g. i1 800 ms at 500 samples/s
                // gives 400 samples and 40000/500 = 80, and a width of 50 gives 10.
                nExpert = expert.PushDataToExpert((dInterval * 100) / patData.nPointInSecond, (dWidth * 100) / patData.nPointInSecond,
                 pReadData + positionPocket, nRegimShowExpert);
               
                // In mode 3 a positive result is returned without stopping; otherwise the found
                // range is copied from the expert before anything else.
                if (nExpert > 0 && nRegimShowExpert != 3)
                {
                    posRRstopOscBeg = expert.posBeg;
                    posRRstopOscEnd = expert.posEnd;
                    posRRstopOscEvkl7 = expert.posEvkl7;
                    // A finding whose posEvkl7 lies before nPointStopForRegim5 is ignored, though
                    // the range fields have already been overwritten.
                    if (posRRstopOscEvkl7 < nPointStopForRegim5)
                        return 0;
                    // Shows the finding, sets StateSystemExpert to 1 and the temporary stop flags,
                    // and restarts drawing from posEvkl7.
                    FillPanelEditExpert();
                    expert.ShowFormTextExpert();
                    StateSystemExpert = 1;
                    flOsciliscopStopTemp = true;
                    flTempStopExpert = true;
                    InitBeginDrawLinesAfterOsciloscop(posRRstopOscEvkl7);
                    if (prWorkExpert != null) prWorkExpert.Visible = false;
                }
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                nExpert = 0;
            }
            return nExpert;
        }
        /// <summary>
        /// Copies the expert's current finding into the edit panel: text, code, doctor and the
        /// match percentage from dat[1].
        /// </summary>
        private void FillPanelEditExpert()
        {
            richTextBoxEditRecordExpert.Text = expert.sfwCurrentFind.sTxt;
            textBoxKodRecordExpert.Text = expert.sfwCurrentFind.sKod;
            textBoxDoctorAltebexExpert.Text = expert.sfwCurrentFind.sDoctor;
            // "#.##" drops insignificant zeros, e.g. 87.456 shows "87.46%", 0.5 shows ".5%" and 0
            // shows only "%".
            LabelComparePercentExpert.Text = expert.sfwCurrentFind.dat[1].ToString("#.##")+"%";
        }
        /// <summary>
        /// Toggles the jump setting and keeps the menu check mark in step with it.
        /// </summary>
        private void ToolStripMenuItemJumpExpert_Click(object sender, EventArgs e)
        {
            if (SettingApp.set.flJumpExpert)
            {
                SettingApp.set.flJumpExpert = false;
                ToolStripMenuItemJumpExpert.Checked = false;
            }
            else
            {
                SettingApp.set.flJumpExpert = true;
                ToolStripMenuItemJumpExpert.Checked = true;
            }

        }
        /// <summary>
        /// Draws an alarm mark at p.X: a 4 px vertical line from the top to y 15 plus a downward
        /// triangle between y 10 and 20.
        /// </summary>
        private void DrawMetkaAritm(Graphics g, Color clr, PointF p)
        {
            try
            {
                g.DrawLine(new Pen(clr, 4), p.X, 0, p.X, 15);
                // The fourth point repeats the first, closing the triangle.
                PointF[] pnAritm = new PointF[4];
                pnAritm[0].X = p.X - 4; pnAritm[0].Y = 10;
                pnAritm[1].X = p.X + 4; pnAritm[1].Y = 10;
                pnAritm[2].X = p.X; pnAritm[2].Y = 20;
                pnAritm[3].X = p.X - 4; pnAritm[3].Y = 10;
                g.DrawPolygon(new Pen(clr, 4), pnAritm);
            //метки тревоги
            }
            catch (Exception e)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
            }
        }
        /// <summary>
        /// Toggles the expert on or off and saves the setting; ignored while the oscilloscope runs.
        /// </summary>
        private void отключитьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!flDrawOsciloscop)
            {
                if (SettingApp.set.flExpertOnOff == true)
                {
                    SettingApp.set.flExpertOnOff = false;
                    RegimExpertOff();
                }
                else
                {
                    SettingApp.set.flExpertOnOff = true;
                    RegimExpertOn();
                }
                SettingApp.set.Save();
            }
        }
        /// <summary>
        /// Switches the UI and settings to expert off: mode 0, jump off and HR control unchecked;
        /// the menu text offers to enable it again.
        /// </summary>
        private void RegimExpertOff()
        {
            отключитьToolStripMenuItem.Image = imageListOn_Off.Images[0];
            контрольЧССToolStripMenuItem.Checked = false;
            nRegimShowExpert = 0;
            SettingApp.set.flJumpExpert = false;
            ToolStripMenuItemJumpExpert.Checked = false;
            отключитьToolStripMenuItem.Text = "Включить систему <Expert>";
            DropDownButtonRegimExpert.Image = imageListOn_Off.Images[1];
            DropDownButtonRegimExpert.Text = "Expert";
        }
        /// <summary>
        /// Switches to expert on, mode 1, unchecking report building and HR control; the menu and
        /// dropdown icons are swapped relative to RegimExpertOff.
        /// </summary>
        private void RegimExpertOn()
        {
            отключитьToolStripMenuItem.Image = imageListOn_Off.Images[1];
            построениеОтчетаToolStripMenuItem.Checked = false;
            контрольЧССToolStripMenuItem.Checked = false;
            nRegimShowExpert = 1;
            SettingApp.set.flExpertOnOff = true;
            отключитьToolStripMenuItem.Text = "Отключить систему <Expert>";
            DropDownButtonRegimExpert.Image = imageListOn_Off.Images[0];
            DropDownButtonRegimExpert.Text = "Expert";
        }
        /// <summary>
        /// Selects HR control, which requires flControlRRdisp to be set already; ignored while the
        /// oscilloscope runs.
        /// </summary>
        private void контрольЧССToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!flDrawOsciloscop)
            {
                if (SettingApp.set.flControlRRdisp)
                {
                    SettingApp.set.flExpertOnOff = false;
                    RegimExpertOff();
                    // Must follow RegimExpertOff, which unchecks this item.
                    контрольЧССToolStripMenuItem.Checked = true;
                    DropDownButtonRegimExpert.Image = imageListOn_Off.Images[0];
                    DropDownButtonRegimExpert.Text = "Контроль ЧСС";
                    SettingApp.set.Save();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Не установлены параметры контроля ЧСС.", "Предупреждение"
                     , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Without HR parameters a warning is shown and the display timer is
                    // re-enabled.
                    timerDisp.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Cancels the background expert worker, only while the oscilloscope runs.
        /// </summary>
        private void EscapeDrawLinesOsciloscope()
        {
            if (flDrawOsciloscop)
            {
                bwExpert.CancelAsync();
            }
        }        
        /// <summary>
        /// After clearing, SendBlockDataToExpert no longer skips any beat.
        /// </summary>
        private void ToolStripMenuItemClearExeptionPointExpert_Click(object sender, EventArgs e)
        {
            listExeptionPointExpert.Clear();
        }

        /// <summary>
        /// Draws R-peak marks, RR labels, expert range marks and the heart-rate summary for the
        /// screen starting at sample pBegScreen + nFistPointOfFragment; needs at least two peaks.
        /// </summary>
        private void DispHR(Graphics g, int nLines)
        {
            PointF p;
            if (patData.PositionRRcomlexes.Count > 1)
            {
                int RREcgInt, RRval = 0, RRavg = 0, RRmax = 0, RRmin = 2000;
                int dI;
                // Y just above the progress panel; RR labels are drawn 14 px above it.
                float x = this.ClientRectangle.Height - panelProgress.Height;
                PointF pText = new PointF();
                Color clr = SettingApp.setcolor.TextScreen;
                int dT = 0;
                // Marks start below the toolbar when it is visible.
                if (toolStrip2.Visible)
                {
                    dT = toolStrip2.Height;
                }
                p = foffText;
                if (toolStrip2.Visible)
                {
                    p.Y = toolStrip2.Height + 20;
                }
                else
                {
                    p.Y = 20;
                }
                // The number of peaks before the first visible sample, used as the index of the
                // first on-screen peak.
                nCurrComplexScreenBeg = patData.PositionRRcomlexes.Where(n => n < pBegScreen + nFistPointOfFragment).Count();
                // Visible samples are the drawing width divided by pixels per sample; e.g. 1060 -
                // 60 px at factor 2 and scaleX 1 gives 500 samples past the start.
                int lastpointscreen = (int)((this.ClientRectangle.Width - DrawLinesOnScreen.LeftPanelWidht) / (DrawLinesOnScreen.factorHorzDisp * scaleX)) + pBegScreen + nFistPointOfFragment;
                nCurrComplexScreenEnd = patData.PositionRRcomlexes.Where(n => n < lastpointscreen).Count() - 1;
                if (nCurrComplexScreenEnd < 0) nCurrComplexScreenEnd = 0;
                int nComplex = nCurrComplexScreenBeg;
                // Scans sample indices from the screen start and advances nComplex on each peak
                // hit; the scan stops early once the peaks run out.
                for (int i = pBegScreen + nFistPointOfFragment; i < rect.Width * 4 / scaleX + (pBegScreen + nFistPointOfFragment); i++)
                {
                    if (nComplex >= patData.PositionRRcomlexes.Count)
                    {
                        break;
                    }
                    if (i == patData.PositionRRcomlexes[nComplex])
                    {
                        dI = (i - pBegScreen - nFistPointOfFragment);
                        float X = dI * DrawLinesOnScreen.factorHorzDisp * scaleX + DrawLinesOnScreen.LeftPanelWidht;
                        float Ytop = rect.Y - 10 + dT;
                        float Ybottom = rect.Bottom;
                        // Only peaks from nFirstComplexInFragment onward count; each contributes
                        // its preceding interval to the average, max and min, with RRmin starting
                        // at 2000 ms.
                        if (nComplex >= nFirstComplexInFragment && nComplex <= patData.IntervalRRcomlexes.Count)
                        {
                            RREcgInt = 0;
                            if (nComplex > 0)
                            {
                                RREcgInt = patData.IntervalRRcomlexes[nComplex - 1];
                                if (RREcgInt > RRmax) { RRmax = RREcgInt; }
                                if (RREcgInt < RRmin) { RRmin = RREcgInt; }
                                RRavg += RREcgInt;
                                RRval++;
                            }
                            // For device types 13 and 17 the mark colour follows the beat's rate,
                            // strictly between the borders being normal. clr is not reset per
                            // peak, so later labels keep the last colour.
                            if (patData.nTypeDevice == 13 || patData.nTypeDevice == 17)
                            {
                                if (SettingApp.set.flControlRRdisp && flDispRcomplex && RREcgInt > 0)
                                {
                                    int heartRate = 60000 / RREcgInt; //(удары/мин)
                                    if (heartRate < SettingApp.set.BorderRRup && heartRate > SettingApp.set.BorderRRdown)
                                    {
                                        clr = SettingApp.set.colorMetkaRRnormal;
                                    }
                                    else if (heartRate >= SettingApp.set.BorderRRup)
                                    {
                                        clr = SettingApp.set.colorMetkaRRup;
                                    }
                                    else
                                    {
                                        clr = SettingApp.set.colorMetkaRRdown;
                                    }
                                    g.DrawLine(new Pen(clr, 1), X, Ytop, X, Ybottom);
                                }
                                else if (flDispRcomplex)
                                {
                                    g.DrawLine(new Pen(System.Drawing.Color.Blue, 1), X, Ytop, X, Ybottom);
                                }
                                // Expert marks: the found range as a thick aqua bar, letters A to
                                // D on the four peaks from posRRcurr-9 to posRRcurr-6, and a red
                                // line at posEvkl7. Needs posRRcurr at least 9 here.
                                if (nResultAnalis == 4 || nResultAnalis == 5 || flTempStopExpert)
                                {
                                    // fl records that the bar was drawn at the range start, so the
                                    // end mark draws it only when the start is off screen.
                                    bool fl = false;
                                    if (i == posRRstopOscBeg)
                                    {
                                        g.DrawLine(new Pen(new SolidBrush(SettingApp.setcolor.TextScreen), 1), X, Ytop, X, Ytop + 40);
                                        g.DrawLine(new Pen(new SolidBrush(Color.Aqua), 10), (posRRstopOscBeg - pBegScreen - nFistPointOfFragment) * DrawLinesOnScreen.factorHorzDisp * scaleX + DrawLinesOnScreen.LeftPanelWidht,
                                        Ytop + 10, (posRRstopOscEnd - pBegScreen - nFistPointOfFragment) * DrawLinesOnScreen.factorHorzDisp * scaleX + DrawLinesOnScreen.LeftPanelWidht, Ytop + 10);
                                        fl = true;
                                    }
                                    if (i == patData.PositionRRcomlexes[posRRcurr - 9])
                                    {
                                        g.DrawString("A", new Font("Arial", 16, FontStyle.Bold), new SolidBrush(clr), X + 5, Ytop + 20);
                                    }
                                    if (i == patData.PositionRRcomlexes[posRRcurr - 8])
                                    {
                                        g.DrawString("B", new Font("Arial", 16, FontStyle.Bold), new SolidBrush(clr), X + 5, Ytop + 20);
                                    }
                                    if (i == patData.PositionRRcomlexes[posRRcurr - 7])
                                    {
                                        g.DrawString("C", new Font("Arial", 16, FontStyle.Bold), new SolidBrush(clr), X + 5, Ytop + 20);
                                    }
                                    if (i == patData.PositionRRcomlexes[posRRcurr - 6])
                                    {
                                        g.DrawString("D", new Font("Arial", 16, FontStyle.Bold), new SolidBrush(clr), X + 5, Ytop + 20);
                                    }
                                    if (i == posRRstopOscEvkl7)
                                    {
                                        g.DrawLine(new Pen(new SolidBrush(Color.Red), 4), X, Ytop, X, Ytop + 60);
                                    }
                                    if (i == posRRstopOscEnd)
                                    {
                                        g.DrawLine(new Pen(new SolidBrush(SettingApp.setcolor.TextScreen), 1), X, Ytop, X, Ytop + 40);
                                        if (!fl)
                                        {
                                            g.DrawLine(new Pen(new SolidBrush(Color.Aqua), 10), (posRRstopOscBeg - pBegScreen - nFistPointOfFragment) * DrawLinesOnScreen.factorHorzDisp * scaleX + DrawLinesOnScreen.LeftPanelWidht,
                                            Ytop + 10, (posRRstopOscEnd - pBegScreen - nFistPointOfFragment) * DrawLinesOnScreen.factorHorzDisp * scaleX + DrawLinesOnScreen.LeftPanelWidht, Ytop + 10);
                                        }
                                    }
                                }
                            }
                            else if (patData.nTypeDevice == 14 && flDispRcomplex)
                            {
                                g.DrawLine(new Pen(System.Drawing.Color.Blue, 1), X, Ytop, X, Ybottom);
                            }
                            // RR labels show the interval in milliseconds, only for intervals
                            // above 3.
                            if (flDispRcomplex)
                            {
                                if (RREcgInt > 3)
                                {
                                    String R = string.Format("{0}ms", RREcgInt);
                                    pText.X = X - 45;
                                    pText.Y = x - 14;
                                    g.DrawString(R, new Font("Arial", 10, FontStyle.Bold), new SolidBrush(clr), pText);
                                }
                            }
                        }
                        ++nComplex;
                    }
                }
                // nRRms keeps the mean RR of the counted on-screen intervals.
                if (RRval > 0)
                {
                    patData.nRRms = RRavg / RRval;
                }
                // The large heart rate needs at least two intervals; it is right-aligned to
                // rectWorkRegion by measuring the string.
                if (RRval > 1)
                {
                    RREcgInt = patData.nRRms;
                    String heartRate = string.Format("{0:00}", 60000 / RREcgInt);
                    patData.sHeadRate = rm.GetString("HR") + heartRate;
                    Font fontHR = new Font("Arial", 34, FontStyle.Bold);
                    SizeF fs = g.MeasureString(patData.sHeadRate, fontHR);
                    p.X = rectWorkRegion.Right - fs.Width;
                    g.DrawString(patData.sHeadRate, fontHR, new SolidBrush(SettingApp.setcolor.TextHR), p);
                    if (flDispRcomplex)
                    {
                        heartRate = string.Format("RR        ={0}ms", RREcgInt);
                        p.Y += 50;
                        g.DrawString(heartRate, new Font("Arial", 12, FontStyle.Bold), new SolidBrush(Color.Red), p);
                        heartRate = string.Format("RRmax={0}ms", RRmax);
                        p.Y += 20;
                        g.DrawString(heartRate, new Font("Arial", 12, FontStyle.Bold), new SolidBrush(Color.Red), p);
                        heartRate = string.Format("RRmin ={0}ms", RRmin);
                        p.Y += 20;
                        g.DrawString(heartRate, new Font("Arial", 12, FontStyle.Bold), new SolidBrush(Color.Red), p);

                    }
                    else
                    {
                        // Type 14 without R labels shows an arrhythmia range instead of RR
                        // statistics.
                        if (patData.nTypeDevice == 14)
                        {
                            // Take gets End minus Beg intervals. If that is zero, the sequence holds
                            // a single 0 and no arrhythmia is shown.
                            IEnumerable<int> subList = patData.IntervalRRcomlexes.Skip(nCurrComplexScreenBeg).Take(nCurrComplexScreenEnd - nCurrComplexScreenBeg).DefaultIfEmpty(0);
                            int maxRR = subList.Max();
                            int minRR = subList.Min();
                            // Spread above a tenth of the longest interval counts; e.g. max 1000
                            // ms and min 800 ms gives 200 > 100 and the text "(Аритмия)60 - 75".
                            if (maxRR - minRR > maxRR / 10)
                            {
                                heartRate = string.Format("(Аритмия){0:00} - {1:00}", 60000 / maxRR, 60000 / minRR);
                                p.Y += 50;
                                g.DrawString(heartRate, new Font("Arial", 14, FontStyle.Bold), new SolidBrush(Color.FromArgb(255, 250, 0, 0)), p);
                            }
                        }
                    }
                }
            }
        }
    }
}
