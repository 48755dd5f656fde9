/*
 * Event handlers of the ECG viewer form for work done on the open record: saving a library
 * diagnosis, sending the file over FTP, opening the PQRST recognition window from a double-click,
 * trend removal and on-screen trend smoothing, deleting the record, building Holter reports and
 * keeping the list of fragments to print. Most handlers share the file path sNameFile1, the
 * patient object patData and the interleaved sample buffer BufRealDataFragm. After changing data
 * they reload the fragment with LoadFragmentFile or redraw, and several re-enable timerDisp.
 * Several handlers write caught exceptions to the diagnostic event log and show them in a message
 * box.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Drawing;
using DataConvert;
using System.Collections.Generic;

namespace ECG
{
    public partial class DrawECG1 : System.Windows.Forms.Form
    {

        #region Запись в библиотеку
        /// <summary>
        /// Opens the library diagnosis dialog; only on OK is its text stored in patData and
        /// appended to the file, with a wait cursor shown during the write.
        /// </summary>
        private void ButtonBiblioEdit_Click(object sender, EventArgs e)
        {

            FormLibraryDiagn frmLibD = new FormLibraryDiagn();
            if (frmLibD.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Set before AddLargComment so the chosen text is already in patData when that
                    // call runs.
                    patData.sCommentLarg = frmLibD.sResult;

                    Cursor = Cursors.WaitCursor;

                    patData.AddLargComment(this, sNameFile1, "");

                    Cursor = Cursors.Default;
                }
                catch (System.Exception ex)
                {
                    DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                }

            }
        }
        #endregion

        #region Передача ЭКГ на FTP сервер
        private void пераслатьНаFTPСерверToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The FTP window gets the saved server settings, the current file and the device
                // type; Show keeps it modeless, so the viewer stays usable while sending.
                WebDataBase.FormSendFtp fSendFtp = new WebDataBase.FormSendFtp(
                    SettingApp.set.FtpServer, SettingApp.set.FtpDir, 
                    SettingApp.set.FtpUser, SettingApp.set.FtpPassword, 
                    sNameFile1, patData.nTypeDevice);
                fSendFtp.Show();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }


        #endregion

        #region Обработка режима распознавания R-зубца и редактирования разметки R-зубца в окне просмотра
        /// <summary>
        /// Switches the recognition mode flag and gives visible feedback: a caption and hand cursor
        /// when on, default cursor and hidden caption when off.
        /// </summary>
        private void OnOffAbnormalR(bool on_off)
        {
            flAbnormalR = on_off;
            if (flAbnormalR)
            {
                labelMouseCapture.Text = "Режим распознавания PQRST - комплекса.";
                labelMouseCapture.Visible = true;

                Cursor = System.Windows.Forms.Cursors.Hand;
            }
            else
            {
                labelMouseCapture.Visible = false;
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }


        private void StartWindowAbnormalR(int Xpos, int Ypos)
        {
            int numTrend = 0;

            // Mouse pixel to absolute sample: strip the left panel, divide by pixels per sample,
            // add the screen and fragment offsets. Example: Xpos 300, panel 50, factor*scale 2.5
            // gives 100, plus pBegScreen 400 and nFistPointOfFragment 1000 gives 1500. Clicks
            // before the first or at or after the last on-screen R peak are ignored.
            int x = (int)((Xpos - DrawLinesOnScreen.LeftPanelWidht) / (DrawLinesOnScreen.factorHorzDisp * scaleX)) + pBegScreen + nFistPointOfFragment;
            if (x < patData.PositionRRcomlexes[nCurrComplexScreenBeg] || x >= patData.PositionRRcomlexes[nCurrComplexScreenEnd - 1])
                return;

            // Snaps x to the nearest R peak among the on-screen complexes and records its index.
            // Example: peaks at 1400 and 1700 with x 1500: 100 < 200, so 1400 is chosen and x
            // becomes 400 relative to the fragment. An exact tie picks the later peak.
            for (int i = nCurrComplexScreenBeg; i < nCurrComplexScreenEnd; i++)
            {
                // The last complex in the list has no following peak to compare against, so it is
                // taken directly.
                if (i + 1 >= patData.PositionRRcomlexes.Count)
                {
                    x = patData.PositionRRcomlexes[i];
                    numTrend = i;

                    break;
                }

                if (x <= patData.PositionRRcomlexes[i + 1])
                {
                    if (x - patData.PositionRRcomlexes[i] < (patData.PositionRRcomlexes[i + 1] - x))
                    {
                        x = patData.PositionRRcomlexes[i] - nFistPointOfFragment;

                        numTrend = i;
                        break;
                    }
                    else
                    {
                        x =patData.PositionRRcomlexes[i + 1] - nFistPointOfFragment;

                        numTrend = i + 1;
                        break;
                    }
                }
            }


            // Keeps x - 120 non-negative, because the window passed to FormAnomal_R starts 120
            // samples before the chosen peak.
            if (x < 120)
            {
                x = 120;
            }

            string sEx = "";

            // при экспертизе удаления спайков
            if (flTempStopExpert)
            {
                // Only while flTempStopExpert is set: the complexes 9, 8, 7 and 6 positions before
                // posRRcurr are labelled A to D, and any other complex gets an empty label.
                if (numTrend == posRRcurr - 9) sEx = "A";

                if (numTrend == posRRcurr - 8) sEx = "B";

                if (numTrend == posRRcurr - 7) sEx = "C";

                if (numTrend == posRRcurr - 6) sEx = "D";

            }

            FormAnomal_R frmAnomalR2 = new FormAnomal_R(BufRealDataFragm, x - 120, sEx, patData.nTypeDevice);
            frmAnomalR2.ShowDialog();

            // Recognition mode ends once the dialog closes, so every double-click needs the mode
            // switched on again.
            OnOffAbnormalR(false);
        }

        private void DrawECG_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Left double-click only: releases mouse capture, restarts the display timeout timer,
            // then opens the recognition window at the click point.
            if (e.Button == MouseButtons.Left)
            {
                labelMouseCapture.Visible = false;

                flCaptureMouse = false;
                timerTimeOutDisp.Enabled = true;

                StartWindowAbnormalR(e.X, e.Y);

            }
        }


        #endregion

        #region Удаление трендов (пересчет тренда в автоматическом режиме и последующее ручное редактирование тренда)

        private void устранениеТрендовToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // On OK, RR complexes are recalculated first, then the fragment is reloaded from its
            // start so the screen shows the detrended data. timerDisp is re-enabled whether or not
            // the dialog succeeded.
            FormWaitTrendFile frm = new FormWaitTrendFile(sNameFile1);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                пересчитатьRRкомплексыToolStripMenuItem_Click(this, EventArgs.Empty);

                nFistPointOfFragment = 0;
                LoadFragmentFile(sNameFile1);
            }

            timerDisp.Enabled = true;
        }
        #endregion

        #region Обработка нажатия кнопки режима сглаживания кривой ЭКГ
        private void toolStripButtonTrendScreen_Click(object sender, EventArgs e)
        {
            // для обеспечения множественного фильтра нельзя двигаться по экрану и нажимать кнопку
            if (!flMoveScreenMouse)
            {

                // The button toggles: when off it filters the buffer in place, and when on it
                // reloads the file, the only way to restore the unfiltered samples.
                if (!flFilterTrendInScreen)
                {
                    Cursor = Cursors.WaitCursor;
                    #region для обеспечения множественной фильтрации
                    try
                    {
                        Filter.Filterd workfil = new Filter.Filterd();
                        workfil.ClearFiltersAllChanels();

                        // Trend window length in samples is samples per second times the
                        // configured seconds, e.g. 250 * 2 = 500.
                        workfil.InitTrend(patData.nPointInSecond * SettingApp.set.nTimeFilterTrendInScreen);
                        workfil.SetFilterOnOff((int)Filter.Filterd.FilterMask.FILTER_TREND, (int)Filter.Filterd.FilterUsedData.USED_TREND, true);
                        workfil.ReInitFilters();

                        UInt32 numb = 1;

                        double inout, out_trend = 0;
                        int widthFilterMA = 46;

                        int z = 0;
                        int num = 0;

                        for (int j = 0; j < m_iNumChannels; j++)
                        {
                            num = 0;

                            // Samples are interleaved with m_iNumChannels + 1 values per time
                            // point, so channel j of point i sits at i*(m_iNumChannels+1)+j; with
                            // 3 channels, point 10 channel 1 is at 41.
                            for (int i = 0; i < nMaxPointFragment + 3600; i++)
                            {
                                z = i * (m_iNumChannels + 1) + j;

                                numb = 1;

                                inout = BufRealDataFragm[z];

                                // While the filter returns 0 nothing is written, so the output is
                                // packed from index 0 and runs behind i by the number of samples
                                // the filter held back.
                                numb = (uint)workfil.PushToTrendFilters(j, ref inout, ref out_trend, widthFilterMA);

                                if (numb > 0)
                                {
                                    BufRealDataFragm[num * (m_iNumChannels + 1) + j] = (float)inout;
                                    num++;
                                }
                            }
                        }
                        // Image 11 marks the filtered state and image 10 the unfiltered state.
                        flFilterTrendInScreen = true;

                        toolStripButtonTrendScreen.Image = imageListOn_Off.Images[11];

                        Cursor = Cursors.Default;
                    }
                    catch (System.Exception ex)
                    {
                        DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                        MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                    }

                    #endregion
                }
                else
                {
                    flFilterTrendInScreen = false;

                    toolStripButtonTrendScreen.Image = imageListOn_Off.Images[10];

                    LoadFragmentFile(sNameFile1);
                }

                timerDisp.Enabled = true;
            }

        }
        #endregion


        #region Удаление текущей ЭКГ
        private void удалениеТекущейЭКГToolStripMenuItem_Click(object sender, EventArgs e)
        {

            try
            {

                // Deletion asks for confirmation, then sends the file to the recycle bin with
                // system dialogs; cancelling in those dialogs does nothing.
                if (MessageBox.Show("Вы действительно хотите удалить данную ЭКГ ?", "Удаление файла ЭКГ.", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(sNameFile1,
                        Microsoft.VisualBasic.FileIO.UIOption.AllDialogs,
                        Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin,
                        Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);


                    // Polls up to about 100 times at 100 ms, roughly 10 seconds, for the file to
                    // vanish. The close timer is started even if the file is still there when
                    // polling ends.
                    int nTimeout = 0;
                    while (File.Exists(sNameFile1))
                    {
                        nTimeout++;
                        if (nTimeout > 100) break;
                        Thread.Sleep(100);
                    }

                    timerWaitCloseWin.Enabled = true;
                }


            }
            catch (System.Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }

        }

        private void timerWaitCloseWin_Tick(object sender, EventArgs e)
        {
            // The timer stops itself before Close so the close runs only once.
            timerWaitCloseWin.Enabled = false;
            Close();
        }
        #endregion

        #region  Логика работы с windows form

        private void holterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Looks for a free report bitmap slot in the work directory: a file that cannot be
            // deleted moves the search to the next number, e.g. a locked report0.bmp leads to
            // report1.bmp. The first slot that is absent or deleted is kept, and the number
            // persists in the field, up to 20.
            while (nNumberSendPicToReport < 20)
            {
                try
                {
                    if (File.Exists(SettingApp.WorkDirectory + "report" + nNumberSendPicToReport.ToString() + ".bmp"))
                        File.Delete(SettingApp.WorkDirectory + "report" + nNumberSendPicToReport.ToString() + ".bmp");
                    break;
                }
                catch
                {
                    nNumberSendPicToReport++;
                }
            }

            // Left null when there are no expert findings; otherwise the finding texts are sorted
            // alphabetically.
            List<string> listRes = null;
            if (listFindAnomalExpert.Count > 0)
                listRes = listFindAnomalExpert.Select(element => element.sTxt).OrderBy(elem => elem).ToList();

            HolterExecute.WinHolterExec winRep = new HolterExecute.WinHolterExec(patData, sNameFile1,
                filtrd, 0, listRes, patData.listFragmentECGinReport,
                scaleX);
            winRep.ShowDialog();

            Cursor = Cursors.Default;
        }


        private void MenuItemLoadReport_Click(object sender, EventArgs e)
        {
            // Opens a report from the file name alone, without the current filter, findings or
            // fragment list.
            HolterExecute.WinHolterExec winRep = new HolterExecute.WinHolterExec(sNameFile1);
            winRep.ShowDialog();
        }

        private void ButtonTypeTime_Click(object sender, EventArgs e)
        {
            // Flips between astronomical and relative time, saves the setting at once and redraws
            // so the time axis matches the menu text.
            SettingApp.set.flTypeTime = !SettingApp.set.flTypeTime;
            if(SettingApp.set.flTypeTime)
                MenuItemTypeTime.Text = "Время ЭКГ (Астрономическое)";
            else
                MenuItemTypeTime.Text = "Время ЭКГ (Относительное)";

            SettingApp.SettingAppSave();

            DrawLines();
        }

        private void MenuItemJournalPatient_Click(object sender, EventArgs e)
        {
            FormPatientJournal frmPatJournal = new FormPatientJournal(patData, sNameFile1);
            // Only on OK are the journal marks and rhythmogram redrawn to show the edited entries.
            if (frmPatJournal.ShowDialog() == DialogResult.OK)
            {
                DrawPointsJournal();

                DispRhythmogram(); // устанавливаем корректную границу

            }

        }

        #endregion

        #region Контекстное меню при нажатии на правую кнопку мыши для ручного добавления фрагмента в HolterLibrung.cs
        private void MenuItemAddFragmentInReport_Click(object sender, EventArgs e)
        {
            // добавление 4х секунд ЭКГ в список фрагментов для печати
            int nBaseBig = (int)(rect.Width / (DrawLinesOnScreen.factorHorzDisp * scaleX));
            
            // The stored point holds a start and end sample: the quarter and three-quarter marks
            // of the visible width. Example: width 1000, factor*scale 2.5 gives 400 visible
            // samples, so 100 to 300 past the screen start.
            System.Windows.Point pt = new System.Windows.Point(pBegScreen + nFistPointOfFragment + nBaseBig / 4, 
                pBegScreen + nFistPointOfFragment + nBaseBig * 3 / 4);
            patData.listFragmentECGinReport.Add(pt);
        }

        private void MenuItemClearListFragmentInreport_Click(object sender, EventArgs e)
        {
            // Removes every stored report fragment, including ones added in earlier sessions that
            // were kept in patData.
            patData.listFragmentECGinReport.Clear();
        }
        #endregion

        #region Режим устранения артефактов
        private void устранениеАртефактовToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles artifact exclusion; the redraw applies the new flag immediately.
            flExcludeArtefact = !flExcludeArtefact;
            DrawLines();

        }

        #endregion

        private void SendSCP_ECGmenuItem_Click(object sender, EventArgs e)
        {
            FormSendSCPfile frm = new FormSendSCPfile(patData);
            frm.ShowDialog();
        }


        /// <summary>
        /// True when an absolute sample index lies before the start of the loaded fragment.
        /// </summary>
        bool ad(int n)
        {
            return n < nFistPointOfFragment;
        }

        delegate void ShowProgressDelegate(int regim, int maxval);


    }
}
