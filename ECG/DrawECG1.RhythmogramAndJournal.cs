/*
 * Handles the ECG viewer form's mouse, toolbar and menu events, and draws a navigation panel made
 * of two parts: a rhythmogram of RR intervals with journal clock icons, and a compressed view of
 * one channel with its own scroll bar. Both parts are drawn into off-screen bitmaps through
 * offPanelRhythmDC and offPanelCompressDC, then copied to the split container's panels. Clicks on
 * the rhythmogram, a journal icon or the jump button all go through SetNewPosECG. That method
 * either scrolls within the loaded fragment or loads a new fragment centred on the target sample.
 * The sum pBegScreen + nFistPointOfFragment is the absolute sample index that keeps the main view,
 * the rhythmogram marker and the compressed view in step. DrawRhythmogram fills pRhythmOnScr and
 * szHrhythm, which DispRhythmogram, DrawPointsJournal and the rhythmogram click handler read.
 */
using System;
using System.Drawing.Drawing2D;

using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Linq;

using Spline3;
using DiagnostMessage;

using Filter;

using DataConvert;
using HolterExecute;

namespace ECG {
    public partial class DrawECG1 : System.Windows.Forms.Form {
        #region Mouse

        /// <summary>
        /// Input is taken only while the oscilloscope is not running, or while it is paused with
        /// expert mode on and a nonzero expert result. A left press within 10 px either side of the
        /// print region's right edge starts dragging that border. Otherwise a pending
        /// spectrum-analysis click or abnormal-R click is handled first, and only then does a
        /// measuring-rectangle capture start. A right press starts panning and sets a temporary
        /// line width of 2.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e) {
            if (!flDrawOsciloscop || (flOsciliscopStopTemp && SettingApp.set.flExpertOnOff && nResultExpert > 0)) {   //дисплей свободен
                if (e.Button == MouseButtons.Left) {                     // нажата левая клавиша
                    // In print-region mode, a left press away from the border does nothing.
                    if (flDispPrintRegion) {
                        if (e.X > rectPrintRegion.X + rectPrintRegion.Width - 10 && e.X < rectPrintRegion.X + rectPrintRegion.Width + 10) {
                            this.Cursor = Cursors.SizeWE;
                            flMoveBorderPrintRegion = true;
                            return;
                        }
                    } else {
                        // A nonzero flSpectrAnalis, armed by ButtonSpectrAnalis_Click, makes this
                        // press choose the point to analyse. The mode is disarmed at once, so the
                        // next press behaves normally again.
                        if (this.flSpectrAnalis > 0) {
                            this.flSpectrAnalis = 0;
                            this.Cursor = Cursors.Default;
                            this.DispSpectrAnalis(e.X, e.Y);
                            return;
                        }

                        if (flAbnormalR) {
                            this.StartWindowAbnormalR(e.X, e.Y);
                            return;
                        }

                        // xPrev and yPrev keep the last drawn corner, so the rectangle routine
                        // gets both the previous corner and the new one.
                        xPrev = x1 = e.X;
                        yPrev = y1 = e.Y;
                        flCaptureMouse = true;    // флаг захвата области мышкой
                        this.labelMouseCapture.Visible = true; // индикация захвата
                    }
                } else if (e.Button == MouseButtons.Right) {             // нажата правая клавиша мыши - перемещаем график    
                    x1 = e.X;
                    y1 = e.Y;
                    flMoveScreenMouse = true;
                    // The old width is saved here and written back in OnMouseUp. SettingApp.set is
                    // shared, so without that restore the temporary width 2 would stay in effect.
                    nTempWidthLine = SettingApp.set.flLineWidht;
                    SettingApp.set.flLineWidht = 2;
                    this.Cursor = Cursors.SizeWE;
                }
            }
        }
        /// <summary>
        /// Ends what OnMouseDown started. A left release hides the capture label, clears the
        /// capture and border-drag flags, and arms the display timeout timer. A right release
        /// restores the saved line width, syncs the horizontal scroll bar to the position reached
        /// while panning, and redraws.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e) {
            if (!flDrawOsciloscop || (flOsciliscopStopTemp && SettingApp.set.flExpertOnOff && nResultExpert > 0)) {
                if (e.Button == MouseButtons.Left) {                     	// отжата левая клавиша
                    this.labelMouseCapture.Visible = false;
                    flCaptureMouse = false;			// флаг захвата области мышкой
                    timerTimeOutDisp.Enabled = true;				// установка таймаута

                    this.flMoveBorderPrintRegion = false;
                    this.Cursor = Cursors.Default;
                } else if (e.Button == MouseButtons.Right) {    // отжата правая клавиша мыши
                    flMoveScreenMouse = false;
                    SettingApp.set.flLineWidht = this.nTempWidthLine;
                    // Panning in OnMouseMove can go up to 100 points past the last full screen, so
                    // pBegScreen can exceed the bar's Maximum. A ScrollBar throws when Value is
                    // set above Maximum, so in that case Maximum is raised to pBegScreen + 10 and
                    // Value is set to it.
                    if (pBegScreen <= this.hScrollBar1.Maximum) {
                        this.hScrollBar1.Value = pBegScreen;
                    } else {
                        this.hScrollBar1.Maximum = pBegScreen + 10;
                        this.hScrollBar1.Value = this.hScrollBar1.Maximum;
                    }
                    this.hScrollBar1.Update();
                    this.Cursor = Cursors.Default;
                    this.DrawLines();
                }
            }
        }
        /// <summary>
        /// Uses the same availability gate as OnMouseDown. Dragging the print border sets the print
        /// width to the cursor X minus the region's left edge. During capture, the rubber-band
        /// rectangle is drawn straight onto the form, and DrawRectangle_mVmS returns its height in
        /// mV in rVm[0] and its width in ms in rVm[1]. During right-button panning, the pixel
        /// movement is turned into samples.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e) {
            System.Drawing.Graphics oGraph;
            float[] rVm;

            if (!flDrawOsciloscop || (flOsciliscopStopTemp && SettingApp.set.flExpertOnOff && nResultExpert > 0)) {
                if (flMoveBorderPrintRegion) {
                    this.widthRegionPrint = e.X - this.rectPrintRegion.X;
                    this.DispPrintRegion();
                } else if (flCaptureMouse) {
                    x2 = e.X;
                    y2 = e.Y;
                    rVm = new float[2];
                    oGraph = this.CreateGraphics();
                    DrawLinesOnScreen.DrawRectangle_mVmS(oGraph, x1, y1, x2, y2, nAmplif, scaleX,
                                                xPrev, yPrev, patData.nPointInSecond, ref rVm);
                    xPrev = x2;
                    yPrev = y2;
                    labelMouseCapture.Text = "              U=" + rVm[0].ToString("0.00") + "mV\t\t T=" + rVm[1].ToString("0.00") + " ms";
                    labelMouseCapture.Update();
                } else if (flMoveScreenMouse) {
                    if (x1 > e.X) {
                        // Dragging left moves the view forward: pixels divided by factorHorzDisp
                        // give samples. For example, a 40 px drag with factorHorzDisp 2 advances
                        // 20 samples. The start is capped at the fragment's last full screen
                        // (nMaxPointFragment minus rect.Width / scaleX) plus 100 points.
                        pBegScreen = pBegScreen + (int)((x1 - e.X) / DrawLinesOnScreen.factorHorzDisp);
                        if (pBegScreen > (nMaxPointFragment - rect.Width / scaleX) + 100) pBegScreen = (int)((nMaxPointFragment - rect.Width / scaleX) + 100);
                    } else {
                        // Dragging right moves the view back, stopping at the fragment's first
                        // sample.
                        pBegScreen = pBegScreen - (int)((e.X - x1) / DrawLinesOnScreen.factorHorzDisp);
                        if (pBegScreen < 0) pBegScreen = 0;
                    }

                    DrawLines();
                    // The anchor moves to the cursor after each step, so each event applies only
                    // the movement since the previous event.
                    x1 = e.X;
                    y1 = e.Y;
                }
            }
        }

        /// <summary>
        /// Opens the mail dialog modally for the temporary file, filled in with the patient name,
        /// record time and device type.
        /// </summary>
        private void btnMailSend_Click(object sender, System.EventArgs e) {
            DlgForNoteMail dlgmail = new DlgForNoteMail();
            dlgmail.sFilePath = this.sNameFileTemp;
            dlgmail.labelPatient.Text = patData.sPatientName_Born;
            dlgmail.labelTimeECG.Text = patData.sRecordTime;
            dlgmail.nTypeDevice = patData.nTypeDevice;
            dlgmail.Closed += new System.EventHandler(dlgmail_Closed);
            dlgmail.ShowDialog();
        }

        private void dlgmail_Closed(object sender, System.EventArgs e) {
            DlgForNoteMail df = (DlgForNoteMail)sender;
        }


        private void ComboBoxSpeedPaper_MouseLeave(System.Object sender, System.EventArgs e) {
            label1.Focus();
        }

        private void ComboBoxAmplif_MouseLeave(System.Object sender, System.EventArgs e) {
            label1.Focus();
        }

        private void ComboBoxAmplif_MouseHover(System.Object sender, System.EventArgs e) {
        }

        private void MenuItemWidhtLine_Click(System.Object sender, System.EventArgs e) {
            this.btnWidhtLine1_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cycles the line width 1, 2, 3 and back to 1, then saves the setting and redraws.
        /// MenuItemWidhtLine_Click also comes here.
        /// </summary>
        private void btnWidhtLine1_Click(object sender, System.EventArgs e) {
            SettingApp.set.flLineWidht = SettingApp.set.flLineWidht + 1;
            if (SettingApp.set.flLineWidht > 3) SettingApp.set.flLineWidht = 1;
            SettingApp.set.Save();
            DrawLines();
        }

        /// <summary>
        /// Toggles whether the lower toolbar stays shown. The flag, the menu check mark and the
        /// toolbar's visibility change together, the setting is saved, and the view is redrawn
        /// because the drawing area changes.
        /// </summary>
        private void OnMenuPanelToolDown(object sender, System.EventArgs e) {
            if (SettingApp.set.flPanelToolDown) {
                SettingApp.set.flPanelToolDown = false;
                menuPanelToolDown.Checked = false;
                toolStrip2.Visible = false;
            } else {
                SettingApp.set.flPanelToolDown = true;
                menuPanelToolDown.Checked = true;
                toolStrip2.Visible = true;
            }
            SettingApp.set.Save();
            DrawLines();
            timerTimeOutDisp.Enabled = true;
        }

        /// <summary>
        /// When the toolbar is not pinned, it appears while hovering over label1 and hides again
        /// when the mouse leaves it.
        /// </summary>
        private void toolStrip2_MouseLeave(object sender, System.EventArgs e) {
            if (!SettingApp.set.flPanelToolDown) {
                toolStrip2.Visible = false;
                DrawLines();
                timerTimeOutDisp.Enabled = true;
            }
        }

        private void label1_MouseHover(object sender, System.EventArgs e) {
            toolStrip2.Visible = true;
        }

        private void btnHelp_Click(object sender, System.EventArgs e) {
            // The help file path is relative to the current working directory.
            System.Windows.Forms.Help.ShowHelp(this, ".\\telecard_tt.chm");
        }
        /// <summary>
        /// First reloads the header from sNameFile1, so the patient-record dialog shows the stored
        /// values. On OK, the edited fields are copied back into patData and the file is rewritten.
        /// The write date and time are passed to the dialog but not read back. Any exception is
        /// logged and shown instead of being passed on.
        /// </summary>
        private void btnComment_Click(object sender, System.EventArgs e) {
            FormDBwrite dlg = new FormDBwrite();

            try {
                this.patData.ParseHeaderFile(this.sNameFile1);
                dlg.sNamePatient = this.patData.sNamePatient;
                dlg.nBornDay = this.patData.BornDay;
                dlg.nBornMonth = patData.BornMonth;
                dlg.nBornYear = patData.BornYear;
                dlg.sShortDiagn = patData.sKodSearch;
                dlg.sGender = patData.sGender;
                dlg.sClinica = patData.sClinic;
                dlg.sAssistent = patData.sAssistent;
                dlg.sComment = patData.sComment;

                dlg.WriteYear = patData.WriteYear;
                dlg.WriteMonth = patData.WriteMonth;
                dlg.WriteDay = patData.WriteDay;
                dlg.WriteHour = patData.WriteHour;
                dlg.WriteMinute = patData.WriteMinute;
                dlg.sHeight = patData.sHeight;
                dlg.sWeight = patData.sWeight;
                dlg.sArterPress = patData.sArterialPressure;

                if (dlg.ShowDialog() == DialogResult.OK) {

                    patData.sNamePatient = dlg.sNamePatient;
                    patData.sClinic = dlg.sClinica;
                    patData.BornDay = dlg.nBornDay;
                    patData.BornMonth = dlg.nBornMonth;
                    patData.BornYear = dlg.nBornYear;
                    patData.sGender = dlg.sGender;
                    patData.sKodSearch = dlg.sShortDiagn;
                    patData.sComment = dlg.sComment;
                    patData.sClinic = dlg.sClinica;
                    patData.sAssistent = dlg.sAssistent;

                    patData.sHeight = dlg.sHeight;
                    patData.sWeight = dlg.sWeight;
                    patData.sArterialPressure = dlg.sArterPress;

                    sf = SettingApp.set.DataBasePath + dlg.sNamePatient + "_" + dlg.sDateBorn + "_" + dlg.sGender + "_" + dlg.sClinica;
                    // sNameFile1 takes the file name that ReWriteFile returns.
                    sNameFile1 = patData.ReWriteFile(this.sNameFile1);
                    this.Text = patData.sPatientName_Born + "   " + patData.sClinic;
                }
            } catch (Exception ex) {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        #endregion

        /// <summary>
        /// Recomputes the RR complexes with CalcRRcomplex(1), then writes the patient data back to
        /// the file. The wait cursor covers only the write; errors are logged and shown.
        /// </summary>
        private void пересчитатьRRкомплексыToolStripMenuItem_Click(object sender, System.EventArgs e) {
            try {
                this.CalcRRcomplex(1);
                this.Cursor = Cursors.WaitCursor;
                this.patData.ReWriteFile(sNameFile1);
                this.Cursor = Cursors.Default;
            } catch (Exception ex) {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Toggles the navigation panel. When showing it, the record duration in seconds is
        /// computed: data bytes divided by bytes per sample set (nBytesInPocket + 1) gives samples,
        /// and samples divided by points per second gives seconds. For example, 25 000 000 bytes in
        /// 25-byte sets at 250 points per second is 1 000 000 samples, or 4000 s. The main view is
        /// redrawn either way, since the panel's visibility changes the drawing area.
        /// </summary>
        private void btnRhytmoGram_Click(object sender, System.EventArgs e) {
            if (this.splitContainerRhytmogram.Visible) {
                this.splitContainerRhytmogram.Visible = false;
            } else {
                patData.RecordDuration = patData.nBytesInData / (patData.nBytesInPocket + 1); //__ секунд
                patData.RecordDuration = patData.RecordDuration / patData.nPointInSecond;

                this.splitContainerRhytmogram.Visible = true;
                this.DispRhythmogram();

                splitContainerRhytmogram.Panel1.CreateGraphics();
                Rectangle rect = new Rectangle();
                rect.Width = this.splitContainerRhytmogram.Panel2.Width;
                rect.Height = this.splitContainerRhytmogram.Panel2.Bottom;

                this.Cursor = Cursors.Default;
            }
            this.DrawLines();
            this.timerTimeOutDisp.Enabled = true;
        }
        /// <summary>
        /// Draws the RR intervals as a bar chart into the rhythmogram bitmap, with one pixel column
        /// per interval or per group of intervals. An interval value of 2000 fills the whole panel
        /// height. The method also fills pRhythmOnScr, which maps each column to the sample
        /// position of its first RR complex, and szHrhythm, the number of filled columns. It ends
        /// by placing journal icons and redrawing the compressed channel.
        /// </summary>
        private void DrawRhythmogram() {
            RectangleF rectF = new RectangleF();
            rectF.X = 0;
            rectF.Y = 0;
            rectF.Width = splitContainerRhytmogram.Panel2.Width;
            rectF.Height = splitContainerRhytmogram.Panel2.Height;

            // wLine is the width in pixels given to each RR complex.
            wLine = rectF.Width / (float)(patData.PositionRRcomlexes.Count);
            int i = 0;
            this.offPanelRhythmDC.FillRectangle(new SolidBrush(Color.White), rect);
            // koefPred is how many intervals share one column: the integer count divided by the
            // width, plus one. For example, 3000 intervals on a 1000 px panel give 3 + 1 = 4 per
            // column. 600 intervals give 0 + 1 = 1, which takes the one-per-column branch below.
            int koefPred=(int)(patData.PositionRRcomlexes.Count/rectF.Width);
            koefPred++;
            if (koefPred >= 2) {
                PointF[] pMin = new PointF[(int)(rectF.Width)];
                PointF[] pMax = new PointF[(int)(rectF.Width)];
                pRhythmOnScr = new int[(int)(rectF.Width)];
                szHrhythm = 0; i = 0;
                // Each column takes the next koefPred intervals. A gray bar runs from the group's
                // minimum down to the bottom, and a light gray line joins the minimum and maximum.
                // Columns past the end of the data stay unset and are not counted in szHrhythm.
                for (; i < pMin.Length; i++) {
                    if (i * koefPred < patData.IntervalRRcomlexes.Count) {
                        IEnumerable<int> arrRR = patData.IntervalRRcomlexes.Skip(i * koefPred).Take(koefPred);
                        pMin[i].X = i;
                        pMin[i].Y = rectF.Height - arrRR.Min() * rectF.Height / 2000f;
                        pMax[i].X = i;
                        pMax[i].Y = rectF.Height - arrRR.Max() * rectF.Height / 2000f;
                        this.offPanelRhythmDC.DrawLine(new Pen(Color.Gray, 1), pMin[i].X, pMin[i].Y, pMin[i].X, rectF.Height);
                        this.offPanelRhythmDC.DrawLine(new Pen(Color.LightGray, 1), pMin[i].X, pMin[i].Y, pMax[i].X, pMax[i].Y);
                        pRhythmOnScr[i] = patData.PositionRRcomlexes[i * koefPred];
                        szHrhythm++;
                    }
                }
                // Only the first szHrhythm points go to DrawCurve, so unset columns, which hold
                // the default point (0,0), do not pull the envelope curves toward the corner.
                PointF[] pMinInRange = pMin.Take(szHrhythm).ToArray();
                this.offPanelRhythmDC.DrawCurve(new Pen(Color.Black, 1), pMinInRange);
                PointF[] pMaxInRange = pMax.Take(szHrhythm).ToArray();
                this.offPanelRhythmDC.DrawCurve(new Pen(Color.Black, 1), pMaxInRange);
            } else {
                // koefPred is 1 only when there are fewer intervals than pixel columns. Each
                // interval then gets its own column, so the chart fills only the left part of the
                // panel.
                pRhythmOnScr = new int[(int)(rectF.Width)];
                szHrhythm = 0;
                foreach (int rr in patData.IntervalRRcomlexes) {
                    this.offPanelRhythmDC.DrawLine(new Pen(Color.Gray, 1), rectF.X + i, rectF.Bottom, rectF.X + i, rectF.Bottom - rr * rectF.Height / 2000f);
                    pRhythmOnScr[i] = patData.PositionRRcomlexes[i];
                    i++;
                    szHrhythm++;
                }
            }

            // A 20 px blue scale mark at mid-height, labelled 1sec.
            this.offPanelRhythmDC.DrawLine(new Pen(Color.Blue, 2), rectF.Right - 20, rectF.Y + rectF.Height / 2, rectF.Right, rectF.Y + rectF.Height / 2);
            this.offPanelRhythmDC.DrawString("1sec",
                new Font("Arial", 10, FontStyle.Regular), new SolidBrush(Color.Blue),
                rectF.Right - 40, rectF.Y + rectF.Height / 2 - 18);

            // Journal icons are placed only when the journal has entries.
            if (this.patData.listJournal.Count > 0) {
                this.DrawPointsJournal();
            }
            this.DrawCompressChannel();
        }

        /// <summary>
        /// Stores one icon rectangle per journal entry in listRectClockJournal, at the same index
        /// as the entry, so a click on icon i maps back to listJournal[i]. Entries outside the
        /// recording get Rectangle.Empty to keep the indices aligned. The recording runs from the
        /// write date and time (seconds set to zero) for the duration derived from the byte count.
        /// If pRhythmOnScr is null, the list is only cleared.
        /// </summary>
        private void DrawPointsJournal() {

            listRectClockJournal.Clear();

            DateTime dt_in_mk = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay, patData.WriteHour, patData.WriteMinute, 0);
            // Duration in seconds is bytes / (bytes per set × points per second), the same as in
            // btnRhytmoGram_Click but done in one division.
            long longEndECG = dt_in_mk.AddSeconds(patData.nBytesInData / ((patData.nBytesInPocket + 1) * patData.nPointInSecond)).Ticks;

            // Ticks are converted to sample units using the recording's points per second, so
            // journal positions line up with sample indices.
            long diferen_ticks = (longEndECG - dt_in_mk.Ticks) * patData.nPointInSecond / 10000000L;
            // koefPosPointJournal is columns per sample over the whole recording. For example,
            // 1000 columns over 1 000 000 samples gives 0.001.
            this.koefPosPointJournal = this.szHrhythm / (double)diferen_ticks;

            if (this.pRhythmOnScr != null) {
                foreach (PatientData.JournalString jn in this.patData.listJournal) {
                    // The comparisons are strict, so an entry exactly at the start or end counts
                    // as outside and gets an empty rectangle.
                    if (jn.dt.Ticks > dt_in_mk.Ticks && jn.dt.Ticks < longEndECG) {
                        int poscurrentjournal = (int)((jn.dt.Ticks - dt_in_mk.Ticks) * patData.nPointInSecond / 10000000L);
                        int j = 0;
                        // The icon's X is the first column whose starting sample is at or after
                        // the entry's sample. The search stops at column szHrhythm - 1, so an
                        // entry beyond the last column still lands on the chart.
                        foreach (int posriy in this.pRhythmOnScr) {
                            if (j > this.szHrhythm - 2 || poscurrentjournal <= posriy) break;
                            j++;
                        }
                        // Icons are 16×16 at the top of the panel, with the left edge on the found
                        // column.
                        Rectangle rect = new Rectangle(j, 0, 16, 16);
                        listRectClockJournal.Add(rect);
                    } else {
                        listRectClockJournal.Add(Rectangle.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the rhythmogram bitmap to its panel. It then draws a red marker at the column for
        /// the main view's absolute position, found with the same column search as
        /// DrawPointsJournal. Non-empty journal icons are drawn on top, and the compressed view is
        /// then moved to the same sample and redrawn.
        /// </summary>
        private void DispRhythmogram() {

            // Skipped while the panel is hidden: Mono's SplitterPanel then reports a size of 0.
            if (this.offPanelRhythmBmp != null && this.pRhythmOnScr != null && this.splitContainerRhytmogram.Visible) {
                int i = 0;
                foreach (int rr in this.pRhythmOnScr) {
                    if (i > this.szHrhythm - 2 || this.pBegScreen + this.nFistPointOfFragment <= rr) break;
                    i++;
                }
                float x = i;
                Graphics gr = this.splitContainerRhytmogram.Panel2.CreateGraphics();
                gr.DrawImage(this.offPanelRhythmBmp, 0, 0);
                gr.DrawLine(new Pen(Color.Red, 1), x, 0, x, this.splitContainerRhytmogram.Panel2.Height);
                if (this.iconClock != null && listRectClockJournal.Count > 0) {
                    foreach (Rectangle jm in this.listRectClockJournal) {
                        if (!jm.IsEmpty) gr.DrawIcon(this.iconClock, jm);
                    }
                }

                // The navigator follows the main view. Setting Value raises ValueChanged, which
                // also redraws the compressed channel. Held within Maximum: a repaint in the middle
                // of a fragment load (Mono paints at once) sees the new start with the old offset.
                this.hScrollBar3comressChannel.Value = Math.Min(this.pBegScreen + this.nFistPointOfFragment, this.hScrollBar3comressChannel.Maximum);
                this.DrawCompressChannel();
            }

        }

        /// <summary>
        /// Any change of the navigator value, by the user or by code, redraws the compressed
        /// channel.
        /// </summary>
        private void hScrollBar3comressChannel_ValueChanged(object sender, EventArgs e) {
            this.DrawCompressChannel();
        }

        /// <summary>
        /// Moves the main view to the sample at the navigator's position.
        /// </summary>
        private void buttonJumpFromCmprss_Click(object sender, EventArgs e) {
            this.SetNewPosECG(this.hScrollBar3comressChannel.Value);
        }

        /// <summary>
        /// Raises the compressed channel's gain in steps of 0.01 below 0.05 and 0.05 from there.
        /// Once the gain is 2 or more, a further press disables the up button instead of changing
        /// the gain. Every press re-enables the down button.
        /// </summary>
        private void ButtonAmlifUpCmprss_Click(object sender, EventArgs e) {
            if (this.kfAmplfCmprssChan < 2) {
                if (this.kfAmplfCmprssChan < 0.05f) this.kfAmplfCmprssChan += 0.01f;
                else this.kfAmplfCmprssChan += 0.05f;
            } else {
                this.ButtonAmlifUpCmprss.Enabled = false;
            }
            this.ButtonAmplifDownCmprss.Enabled = true;
            this.DrawCompressChannel();
        }

        /// <summary>
        /// Lowers the gain in steps of 0.05 above 0.05 and 0.01 at or below it. Once the gain is
        /// zero or less, a further press disables the down button. Every press re-enables the up
        /// button.
        /// </summary>
        private void ButtonAmplifDownCmprss_Click(object sender, EventArgs e) {
            if (this.kfAmplfCmprssChan > 0) {
                if (this.kfAmplfCmprssChan > 0.05f) this.kfAmplfCmprssChan -= 0.05f;
                else this.kfAmplfCmprssChan -= 0.01f;
            } else {
                this.ButtonAmplifDownCmprss.Enabled = false;
            }
            this.ButtonAmlifUpCmprss.Enabled = true;
            this.DrawCompressChannel();
        }

        /// <summary>
        /// Raises the horizontal compression factor, up to 60. The navigator's SmallChange becomes
        /// total samples divided by (110 - factor). For example, 1 000 000 samples at factor 10
        /// gives a step of 10 000 samples.
        /// </summary>
        private void ButtonKfcompressChanUp_Click(object sender, EventArgs e) {
            if (this.factorhorizCompress < 60) {
                factorhorizCompress++;
            }
            this.hScrollBar3comressChannel.SmallChange = patData.nBytesInData / (patData.nBytesInPocket + 1) / (110 - factorhorizCompress);
            this.DrawCompressChannel();
        }

        /// <summary>
        /// Lowers the compression factor, not below 5.
        /// </summary>
        private void ButtonKfcompressChannDown_Click(object sender, EventArgs e) {
            if (factorhorizCompress > 5) {
                factorhorizCompress--;
            }
            this.DrawCompressChannel();
        }

        private void ButtonCutFromBeg_Click(object sender, EventArgs e) {
            CutFragmentECG(1);
        }

        private void ButtonCutToEnd_Click(object sender, EventArgs e) {
            CutFragmentECG(2);
        }

        /// <summary>
        /// Asks for yes/no confirmation, then opens the cut window modally. It passes the direction
        /// (1 cuts from the start up to the position, 2 cuts from the position to the end), the
        /// file name, and the navigator position as the cut point.
        /// </summary>
        private void CutFragmentECG(int nDirectionCut) {
            string message;
            if (nDirectionCut == 1) {
                message = "Вырезаем участок ЭКГ от начала до указанного времени ?";
            } else {
                message = "Вырезаем участок ЭКГ от указанного времени, до конца ?";
            }

            if (MessageBox.Show(message, "Потверждение",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes) {
                WinCutFragment win = new WinCutFragment(nDirectionCut, this.sNameFile1, hScrollBar3comressChannel.Value);
                win.ShowDialog();
            }

        }

        private void splitContainerRhytmogram_Panel2_MouseMove(object sender, MouseEventArgs e) {
        }
        /// <summary>
        /// A left click on a journal icon shows that entry's time and text in a label near the
        /// cursor and jumps the ECG to that moment. Clicking the same icon again hides the label. A
        /// click anywhere else hides the label and jumps to the sample stored in pRhythmOnScr for
        /// the clicked pixel column.
        /// </summary>
        private void splitContainerRhytmogram_Panel2_MouseClick(object sender, MouseEventArgs e) {

            bool flFoundActiveClock = false;
            int i = 0;
            if (e.Button == MouseButtons.Left) {
                // i ends as the index of the hit rectangle. This equals the journal entry's index
                // because DrawPointsJournal adds exactly one rectangle per entry.
                foreach (Rectangle rect in this.listRectClockJournal) {
                    if (rect.Contains(e.X, e.Y)) {
                        flFoundActiveClock = true;
                        break;
                    }
                    i++;
                }

                if (flFoundActiveClock) {   //клацнули по часам журнала на карточке RR
                    if (this.nPosMessageJournalActive != i) {
                        this.labelCurrentMessageJournal.Visible = true;
                        labelCurrentMessageJournal.Text = "в " + patData.listJournal[i].dt.Hour.ToString("D2") +
                            ":" + patData.listJournal[i].dt.Minute.ToString("D2") + "  " + patData.listJournal[i].sTxt;

                        // If the label would run past the form's right edge, it is moved left so
                        // that it ends 5 px before the vertical scroll bar.
                        if (this.ClientRectangle.Width < e.X + this.labelCurrentMessageJournal.Width) {
                            labelCurrentMessageJournal.Location = new Point(this.ClientRectangle.Width - labelCurrentMessageJournal.Width - this.vScrollBar1.Width - 5, e.Y);
                        } else {
                            labelCurrentMessageJournal.Location = new Point(e.X, e.Y);
                        }
                        this.nPosMessageJournalActive = i;
                        // Uses the same start time as DrawPointsJournal. For example, an entry 10
                        // minutes in at 250 points per second gives 600 × 250 = 150 000 samples.
                        DateTime dt_in_mk = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay, patData.WriteHour, patData.WriteMinute, 0);
                        // The journal time is converted to a sample position in the same sample
                        // units used when placing the icons.
                        long pCurrentTik = (patData.listJournal[i].dt.Ticks - dt_in_mk.Ticks) * patData.nPointInSecond / 10000000L;
                        this.SetNewPosECG((int)pCurrentTik);
                        this.hScrollBar3comressChannel.Value = (int)pCurrentTik;
                        this.DrawCompressChannel();
                    } else {
                        this.labelCurrentMessageJournal.Visible = false;
                        this.nPosMessageJournalActive = -1;
                    }
                    // Redraws the rhythmogram so the marker and icons reflect the new state.
                    this.DispRhythmogram();
                } else {
                    this.labelCurrentMessageJournal.Visible = false;
                    this.nPosMessageJournalActive = -1;

                    int mouseX = (int)(e.X / wLine);
                    if (mouseX < 0) mouseX = 0;
                    int clickPosition = this.pRhythmOnScr[e.X];
                    this.SetNewPosECG(clickPosition);
                    this.hScrollBar3comressChannel.Value = clickPosition;
                    this.DrawCompressChannel();
                }
            }
        }

        /// <summary>
        /// Moves the main view to absolute sample pnew. If pnew falls in the first half of the
        /// loaded fragment, only the screen start and the scroll bar change. Otherwise a new
        /// fragment is loaded with pnew at its middle. For example, with 100 000-point fragments
        /// and pnew 500 000, the fragment starts at 450 000 and the screen start is 50 000. Near
        /// the beginning, the fragment start is clamped to 0 and the screen start equals pnew.
        /// Targets past nMaxPoint are clamped to nMaxPoint.
        /// </summary>
        private void SetNewPosECG(int pnew) {

            if (pnew > this.nFistPointOfFragment &&
                pnew < this.nFistPointOfFragment + this.nMaxPointFragment / 2) {
                //достаточно переустановить Scroll на дисплее
                this.hScrollBar1.Value = this.pBegScreen = pnew - this.nFistPointOfFragment;
                this.DrawLines();
                this.timerTimeOutDisp.Enabled = true;
            } else {
                if (pnew > this.nMaxPoint)
                    pnew = this.nMaxPoint;
                this.nFistPointOfFragment = pnew - this.nMaxPointFragment / 2;
                if (this.nFistPointOfFragment < 0) this.nFistPointOfFragment = 0;
                this.LoadFragmentFile(this.sNameFile1);
                this.hScrollBar1.Value = this.pBegScreen = pnew - this.nFistPointOfFragment;
                // After a reload, redrawing is left to timerDisp instead of being done here.
                this.timerDisp.Enabled = true;
            }
        }
        /// <summary>
        /// Marks in red, on the compressed bitmap, the span the main window shows, from x=1 to
        /// wLineInPoint, with ticks and lines at the top and bottom. It then copies the bitmap to
        /// Panel1 and prints the navigator position as a time, both in the corner and on the jump
        /// button.
        /// </summary>
        private void DispCompressChannel() {

            if (this.offPanelCompressBmp != null) {
                Graphics og = this.splitContainerRhytmogram.Panel1.CreateGraphics();
                Rectangle rect = new Rectangle(0, 0, splitContainerRhytmogram.Panel1.Width, splitContainerRhytmogram.Panel1.Height - this.hScrollBar3comressChannel.Height);

                // Window width divided by (compression × horizontal factor × scaleX) gives the
                // main view's width in compressed pixels. For example, 1200 / (10 × 2 × 1) = 60.
                float wLineInPoint = this.ClientRectangle.Width / (this.factorhorizCompress * DrawLinesOnScreen.factorHorzDisp * scaleX);

                this.offPanelCompressDC.DrawLine(new Pen(Color.Red, 2), 1, rect.Height - 16, 1, rect.Height);
                this.offPanelCompressDC.DrawLine(new Pen(Color.Red, 2), wLineInPoint, rect.Height - 16, wLineInPoint, rect.Height);
                this.offPanelCompressDC.DrawLine(new Pen(Color.Red, 2), 1, toolStripCompressChann.Height, 1, toolStripCompressChann.Height + 16);
                this.offPanelCompressDC.DrawLine(new Pen(Color.Red, 2), wLineInPoint, toolStripCompressChann.Height, wLineInPoint, toolStripCompressChann.Height + 16);
                this.offPanelCompressDC.DrawLine(new Pen(Color.Red, 2), 0, (float)(toolStripCompressChann.Height + 1), wLineInPoint, toolStripCompressChann.Height + 1);
                this.offPanelCompressDC.DrawLine(new Pen(Color.Red, 2), 0, rect.Height - 5, wLineInPoint, rect.Height - 5);
                og.DrawImage(this.offPanelCompressBmp, 0, 0);

                // The navigator value is in samples, so dividing by points per second gives whole
                // seconds.
                int currentPosSecond = this.hScrollBar3comressChannel.Value / patData.nPointInSecond;
                string st_time;

                DateTime dtprint = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay, patData.WriteHour, patData.WriteMinute, 0);
                // flTypeTime chooses clock time (start time plus offset) or elapsed time; both are
                // printed as hh:mm:ss.
                if (SettingApp.set.flTypeTime) {
                    DateTime dtTotal = dtprint.AddSeconds(currentPosSecond);
                    st_time = String.Format("{0:00}:{1:00}:{2:00}", dtTotal.Hour, dtTotal.Minute, dtTotal.Second);
                } else {
                    // TimeSpan.Hours wraps at 24, so elapsed time of more than a day shows only
                    // the remainder.
                    TimeSpan tsTotal = new TimeSpan(currentPosSecond * 10000000L);
                    st_time = String.Format("{0:00}:{1:00}:{2:00}", tsTotal.Hours, tsTotal.Minutes, tsTotal.Seconds);
                }
                buttonJumpFromCmprs.Text = st_time;

                og.DrawString(st_time,
                        new Font("Arial", 12, FontStyle.Regular), new SolidBrush(Color.Black),
                        new PointF(4, 2));
            }
        }

        /// <summary>
        /// Plots only the selected channel (NumberCompressChannel) from bfCompressChan into the
        /// compressed bitmap, starting at the navigator's sample. Each pixel column holds
        /// factorhorizCompress consecutive samples. For example, 800 px at factor 10 covers 8000
        /// samples. Values are centred on the channel average and scaled by kfAmplfCmprssChan. The
        /// baseline is one sixth of the panel height plus a third of the height above the scroll
        /// bar. Samples past the buffer's end are drawn as if their value were zero. The method
        /// ends by calling DispCompressChannel.
        /// </summary>
        private void DrawCompressChannel() {
 
            int ncompressChan = SettingApp.set.NumberCompressChannel;
            if (this.bfCompressChan[ncompressChan] != null) {
                this.offPanelCompressDC.Clear(Color.White);
                PointF[] pCmpress = new PointF[splitContainerRhytmogram.Panel1.Width * factorhorizCompress];
                float yy = splitContainerRhytmogram.Panel1.Height / 3 / 2f;
                for (int compL = ncompressChan; compL <  ncompressChan + 1; compL++) {
                    for (int k = 0; k < (splitContainerRhytmogram.Panel1.Width * factorhorizCompress); k++) {
                        // Integer division places factorhorizCompress consecutive samples on the
                        // same X.
                        pCmpress[k].X = k / factorhorizCompress;
                        if (k + this.hScrollBar3comressChannel.Value < this.bfCompressChan[compL].Length) {
                            pCmpress[k].Y = yy + (this.splitContainerRhytmogram.Panel1.Height -
                                this.hScrollBar3comressChannel.Height) / 3 - (this.bfCompressChan[compL][k + this.hScrollBar3comressChannel.Value] - this.bfcmprsAverage[compL]) * kfAmplfCmprssChan;
                        } else {
                            pCmpress[k].Y = yy + (this.splitContainerRhytmogram.Panel1.Height -
                                this.hScrollBar3comressChannel.Height) / 3 - (this.bfcmprsAverage[compL]) * kfAmplfCmprssChan;
                        }
                    }
                    this.offPanelCompressDC.SmoothingMode = SmoothingMode.Default;
                    this.offPanelCompressDC.DrawCurve(new Pen(Color.Black, 1), pCmpress);
                }

                this.DispCompressChannel();
            }
        }

        /// <summary>
        /// Reads the selected channel for the compressed view from sNameFile1, starting at byte
        /// offset 516, in 25-byte records. Each value is the 16-bit number at offset 1 + 2 ×
        /// channel within a record. It fills up to the buffer length, or fewer when nBytesInData /
        /// 25 minus nFistPointOfFragment is smaller. Min, max and average are then recomputed over
        /// the buffer. Errors are shown in a message box, and the file is closed in finally.
        /// </summary>
        private void loadBfCompressChan() {
            FileStream fs = null;
            this.LabelNumberCompressChann.Text = s[SettingApp.set.NumberCompressChannel];
            try {
                fs = File.OpenRead(sNameFile1);
                fs.Seek(516, SeekOrigin.Begin);
                int ncompr = SettingApp.set.NumberCompressChannel;
                byte[] bfRead = new byte[25];
                int pn = this.bfCompressChan[ncompr].Length;
                int nMaxPoints = patData.nBytesInData / 25;
                if (this.nFistPointOfFragment + pn > nMaxPoints) {
                    pn = nMaxPoints - this.nFistPointOfFragment;
                }
                for (int i = ncompr; i < ncompr + 1; i++) {
                    for (int j = 0; j < pn; j++) {
                        this.bfCompressChan[i][j] = 0;
                        fs.Read(bfRead, 0, (int)(25));
                        short ncompr_bf = BitConverter.ToInt16(bfRead, 1 + i * 2);
                        this.bfCompressChan[i][j] = ncompr_bf;
                    }
                    this.bfcmprssMin[i] = this.bfCompressChan[i].Min();
                    this.bfcmprssMax[i] = this.bfCompressChan[i].Max();
                    this.bfcmprsAverage[i] = this.bfCompressChan[i].Average();
                }

            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            } finally {
                if (fs != null) fs.Close();
            }
        }

        private void ButtonHidePanelNavigation_Click(object sender, System.EventArgs e) {

            if (this.splitContainerRhytmogram.Visible) this.splitContainerRhytmogram.Visible = false;
            this.DrawLines();
        }

        /// <summary>
        /// Arms or disarms spectrum mode. While armed, the cursor is a hand and the next left press
        /// in OnMouseDown opens the spectrum window.
        /// </summary>
        private void ButtonSpectrAnalis_Click(object sender, EventArgs e) {
            if (this.flSpectrAnalis == 0) {
                this.flSpectrAnalis++;
                this.Cursor = Cursors.Hand;
            } else {
                this.flSpectrAnalis = 0;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns a click into a sample and a channel, then opens a spectrum window on one second of
        /// that channel. For X, subtract the left panel, divide by pixels per sample, and step back
        /// half a second so the click is centred. For example, x=600, left panel 100, 2 px per
        /// sample and 250 points per second give 250 - 125 = 125. The channel is found by adding
        /// channel heights, from a 10 px top margin plus the toolbar if shown, until the total
        /// passes the click's Y corrected by the vertical scroll.
        /// </summary>
        private void DispSpectrAnalis(float x, float y) {
            FormSpectrAnalis fs = new FormSpectrAnalis();
            float xPosin = ((x - DrawLinesOnScreen.LeftPanelWidht) / (DrawLinesOnScreen.factorHorzDisp * scaleX)) - (patData.nPointInSecond / 2f);
            if (xPosin < 0) xPosin = 0;

            float yPosin = 10;
            if (this.toolStrip2.Visible) yPosin += this.toolStrip2.Height;
            int i;
            for (i = 0; i < this.m_iNumChannels; i++) {
                yPosin += this.fHeightChannels[i];
                if (y + this.vScrollBar1.Value < yPosin) break;
            }
            for (int j = 0; j < patData.nPointInSecond; j++) {
                // BufRealDataFragm holds m_iNumChannels + 1 values per sample, so sample n of
                // channel i is at n × (channels + 1) + i. Values are divided by 300 before
                // analysis.
                fs.TempData[j] = BufRealDataFragm[(int)(this.pBegScreen + j + xPosin) * (this.m_iNumChannels + 1) + i] / 300f;
            }
            fs.nChannels = this.m_iNumChannels;
            fs.MAX_NUMDATA_SPECTR = this.patData.nPointInSecond;
            fs.NUM_FREQ_SPECTR = 80;
            fs.Show();
        }

        /// <summary>
        /// Any change to the form's size or size limits resets the amplification to 1.
        /// </summary>
        private void DrawECG_MaximumSizeChanged(object sender, EventArgs e) {
            this.nAmplif = 1;
        }

        private void DrawECG_MinimumSizeChanged(object sender, EventArgs e) {
            this.nAmplif = 1;
        }

        private void DrawECG_SizeChanged(object sender, EventArgs e) {
            this.nAmplif = 1;
        }
    }
}
