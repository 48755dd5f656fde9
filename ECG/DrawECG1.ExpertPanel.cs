/*
 * Plays a recorded ECG file as a scrolling oscilloscope trace while the expert system scans it,
 * then puts the normal static view back. The start handler opens the file, resets the playback
 * state and launches the bwExpert background worker. The worker reads blocks of samples, filters
 * and scales them into a 100-slot ring buffer, and hands each block to the UI thread through
 * ReportProgress. After each block it sleeps in 1 ms steps until flEndDrawOsc goes false, so it
 * never reads ahead of the drawing. The worker and the UI share flOsciliscopStopTemp (pause) and
 * StateSystemExpert, through which the panel buttons tell a paused worker to continue (2) or
 * finish (4, 5); completion then runs StopOsciloscope.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

using DataConvert;
using PatientData;
using Filter;
using DiagnostMessage;

namespace ECG
{
    public partial class DrawECG1 : Form
    {
        #region ==========  Логика осциллографа  ======================================

        //--------------------------------------------------------
        private void btnScreen_Click(object sender, EventArgs e)
        {
            // Both branches reset scaleY and nAmplif to 1, so every toggle returns the amplitude
            // to unity. Full screen disables the amplification choice and hides the progress and
            // scroll panels to free drawing area. Leaving it restores them and refreshes the
            // amplification label.
            flScreen = !flScreen;
            if (flScreen)
            {// воключение режима отбражения на весь экрат 
                scaleY = 1;
                nAmplif = 1;
                btnScreen.Checked = true;
                ComboBoxAmplif.Enabled = false;
                panelProgress.Visible = false;
                panelVscroll.Visible = false;
                DrawLines();
            }
            else
            {
                scaleY = 1;
                nAmplif = 1;
                btnScreen.Checked = false;
                ComboBoxAmplif.Enabled = true;
                SetLabelAmplif();
                panelProgress.Visible = true;
                panelVscroll.Visible = true;
                DrawLines();
            }
        }

        //--------------------------------------------------------
        private void MenuItemScreen_Click(object sender, EventArgs e)
        {
            // The menu item reuses the button handler, so both paths toggle the same flScreen
            // state.
            btnScreen_Click(this, EventArgs.Empty);
        }

        //------------отображения на экране записанного ранее файла-------------
        private void InitVariablesDispOsciloscope()
        {
            Xpoz = 0;
            nSpeedMove = 20;  //для корректной установки позиции скроллбара, должно делиться м/у 400 и 200 и быть кратным 2 
            // Ring buffer of 100 samples by 12 channels. The worker advances pDataOscLoad modulo
            // 100, so older samples are overwritten once the pointer wraps.
            bfDataOsc = new float[100, 12];
            pDataOscLoad = 0;
            pDataOscRead = 0;
            pReadData = 0;
            pReadDataXpos0 = 0;
            flDrawOsciloscop = false;
            flAlarmCloseExpert = false;
            flDispTime = false;
            flOsciliscopStopTemp = false;
            flEndFile = false;
            posRRcurr = 0;
            posRRscreen = 0;
            massPosRRforScreen = new int[40];
            nSummRRscreen = 0;
            cntTaktStopAfterFind = 0;
            nResultExpert = 0;
            fTempScaleX = 1;
            nResultAnalis = 0;
            nRegimShowExpert = 0;
            nPointStopForRegim5 = 0;
            flSetFocusFormExpert = false;
            sDoctorTemp = "";
            flRegimEdit = false;
            // The saved setting chooses the expert regime before any playback starts.
            if (SettingApp.set.flExpertOnOff)
            {
                RegimExpertOn();
            }
            else
            {
                RegimExpertOff();
            }
            // State 0 means the worker runs normally. Only the pause branch of bwExpert_DoWork
            // acts on the values 1, 2, 4 and 5.
            StateSystemExpert = 0;
            // The expert record panel always starts in read-only mode.
            UnSetRegimEdit();
        }

        //---------------------------------------------------------
        private void просмотрЭКГВРеальномВремениToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ButtonStartOsciloscop_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Начало просмотра экг-сигнала в режиме осциллографа
        /// </summary>
        private void ButtonStartOsciloscop_Click(object sender, EventArgs e)
        {
            // For device type 14 the button does nothing and playback is not started.
            if (patData.nTypeDevice == 14)
            {
                return;
            }

            // The form surface is cleared to the background colour before the worker delivers its
            // first block.
            Graphics g = CreateGraphics();
            g.Clear(SettingApp.setcolor.BackGround);
            ButtonStartOsciloscop.Enabled = false;
            pDataOscLoad = 0; // Указатель на записанные в массив точки 
            pDataOscRead = 0;	 // Указатель на запись из массива
            pReadData = 0; // Номер прочитанной 1000 точки
            Xpoz = 0;	   // всегда начало экрана
            fTempScaleX = scaleX; // Банкуем масштаб по Х
            flSetFocusFormExpert = false; // Этот флаг обязательно FALSE иначе не станет на форму эксперт
            try
            {            
                hScrollBar1.Focus();
                SettingApp.set.flDispEnergyRR = false; //Выключаем
                // The stream stays open for the whole run; StopOsciloscope closes it. The worker
                // reads from the current position, so the seek below must happen before
                // RunWorkerAsync.
                fsAnalis = File.OpenRead(sNameFile1); // Открытие файла
                int nStart = 516;
                nFistPointOfFragment = 0;	// открытие файла с самого начала
                fsAnalis.Seek(nStart, SeekOrigin.Begin);

                // Remember whether the rhythmogram panel was shown, so StopOsciloscope can restore
                // it after playback hides it.
                if (splitContainerRhytmogram.Visible)
                {
                    flsplitContainerRhytmogramVisible = true;
                }
                else
                {
                    flsplitContainerRhytmogramVisible = false;
                }

                splitContainerRhytmogram.Visible = false;		// Выключим данные в нижней панеле
                toolStripPanelEditExpert.Enabled = true;		// Включить тул экспертной системы

                flDrawOsciloscop = true;	// Включить отображения в режиме Осциографа
                flDispTime = false;		// Сброс
                panelProgress.Visible = false;
                panelVscroll.Visible = false;
                toolStrip2.Visible = false;
                flOsciliscopStopTemp = false;	// Неостанавливаем временно осциолграф   

                flEndFile = false;		// Сброс End_File;	
                posRRcurr = 0;		// Указатель на текущую точку записи
                posRRscreen = 0;		// Указатель на номер в массиве комплексов РР на экране
                // Clear the 40 RR positions kept for the visible screen so marks from a previous
                // run are not redrawn.
                for (int i = 0; i < 40; i++)
                    massPosRRforScreen[i] = 0;
                cntTaktStopAfterFind = 0; // Счетчик задержки оста
                nResultExpert = 0;	// Результат работы экспертной системы 0 не готов , 1 срабатывание A, 2 B, 3 N
                nResultAnalis = 0;
                flTempStopExpert = false;	// Сброс временной остановки эксперта
                sTextResultAnalis = null;
                LoadFragmentFile(sNameFile1);	// План загружаем нужный фрагмент файла 

                // The expert is sized to the drawing area plus the scroll bar height, because the
                // scroll bar is hidden during playback.
                expert.InitExpertRR(rect.Width - SystemInformation.FrameBorderSize.Width, rect.Height + hScrollBar1.Height,
                                    sNameFile1, fHeightChannels, nRegimShowExpert);
                // Report mode 3 forces jump mode. In jump mode the worker skips file reading and
                // only advances the ring pointer, and a progress window tracks the run against the
                // number of RR intervals.
                if (nRegimShowExpert == 3)
                {
                    SettingApp.set.flJumpExpert = true;
                }
                if (SettingApp.set.flJumpExpert)
                {
                    prWorkExpert = new Progress();
                    prWorkExpert.Show();
                    prWorkExpert.TextLabel = "Работа экспертной системы.";
                    prWorkExpert.SetTitle = "Работа экспертной системы.";
                    prWorkExpert.progressBar1.Maximum = patData.IntervalRRcomlexes.Count;
                    prWorkExpert.progressBar1.Value = 0;
                }
                // BackgroundWorker.RunWorkerAsync throws InvalidOperationException if the worker
                // is still busy; that lands in the catch below.
                bwExpert.RunWorkerAsync(); 				// Запуск обработчик bwExpert.
            }
            catch (Exception ex)
            {
                // Any failure here, including a failed file open, is written to the diagnostic log
                // and shown with its stack trace.
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }

        //--- Остановка осциллографа ------------------------------------
        private void StopOsciloscope()
        {
            DialogResult dr;
            // Окончанание просмотра ЭКГ и восстановление стартового режима.
            try
            {
                // Show the rhythmogram again only if it was visible when playback started, then
                // clear the remembered flag for the next run.
                if (flsplitContainerRhytmogramVisible)
                {
                    splitContainerRhytmogram.Visible = true;
                }
                flsplitContainerRhytmogramVisible = false;
                toolStripPanelEditExpert.Enabled = false;		// Выключим тул экспертной системы
                flDrawOsciloscop = false;	// Выключить отображения в режиме Осциографа
                flEndFile = false;		// Сброс End_File;	
                // Closes the stream opened by ButtonStartOsciloscop_Click; the worker has already
                // returned when this runs from RunWorkerCompleted.
                fsAnalis.Close();			// Закрытие файла
                rhtmdsp.Visible = false;	// индикаторы ритмограммы выключим 
                panelProgress.Visible = true;	// вкл. прогрессбар
                panelVscroll.Visible = true;	// вкл Вскрол и кнопку закрытия
                if (SettingApp.set.flPanelToolDown)
                {
                    toolStrip2.Visible = true;	// // включим  ToolStrip
                }
                ButtonStartOsciloscop.Enabled = true; // разрешим перезапуск осцилографа
                flTempStopExpert = false;
                flSetFocusFormExpert = false; //Чтобы не вернуться на предыдущую форму эксперт
                // The progress window exists only when playback ran in jump mode, so it is closed
                // only in that case.
                if (SettingApp.set.flJumpExpert)
                {
                    if (prWorkExpert != null)
                    {
                        prWorkExpert.Close();
                    }
                }
                pr.Visible = false;

                // Result 4 and the expert text are stored by bwExpert_RunWorkerCompleted. Result 5
                // stores an empty text, so finishing with 5 never offers to print.
                if (nResultAnalis == 4 && sTextResultAnalis != null)
                {
                    dr = MessageBox.Show("Добавить  в печать результат работы экспертной системы ?", "Expert", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes)
                    {
                        // The expert text becomes both the short and the long comment before
                        // AddLargComment writes it for the file; the wait cursor covers that call.
                        patData.sComment = expert.textAnalises;
                        patData.sCommentLarg = expert.textAnalises;
                        this.Cursor = Cursors.WaitCursor;
                        patData.AddLargComment(this, sNameFile1, "");
                        this.Cursor = Cursors.Default;
                    }
                }
                nResultAnalis = 0;
                nPointStopForRegim5 = 0;
                // After a report run (mode 3), every finding the expert collected is copied into
                // the list and shown unfiltered, and the mode returns to 0. Otherwise the static
                // view is repositioned around where playback stopped.
                if (nRegimShowExpert == 3)
                {
                    listFindAnomalExpert.Clear();
                    //fill
                    foreach (sfw sf in expert.bsExpertForReport.MassiveData)
                    {
                        listFindAnomalExpert.Add(sf);
                    }
                    FillTableExpert(null);
                    nRegimShowExpert = 0;
                }
                else
                {
                    // With the expert on, the stop point is posRRstopOscEvkl7; otherwise it is the
                    // sample that was at the left edge of the oscilloscope screen.
                    if (SettingApp.set.flExpertOnOff)
                    {
                        InitBeginDrawLinesAfterOsciloscop(posRRstopOscEvkl7);
                    }
                    else
                    {
                        InitBeginDrawLinesAfterOsciloscop(pReadDataXpos0);
                    }
                    flAlarmCloseExpert = false;
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }

        #endregion

        //событие если пользователь перешел на другое место просмотра в режиме эксперта
        private void formEdirExpert_SendPosJumpToECG(object sender, FormExpertEditRec.SendPosJumpFormEventArgs e)
        {
            // A jump request clears the alarm flag so the next worker completion is handled
            // normally by bwExpert_RunWorkerCompleted.
            flAlarmCloseExpert = false;

            // An offset of -1 means no jump was chosen; only the display timer is re-enabled.
            if (e.offsetFileECG != -1)
            {
                //в этом режиме нужно точно переходить на сердечный сокращ.
                if (e.intervalFragment == 1)
                {
                    // The offset becomes the stop point of a fresh expert run in jump mode, and
                    // playback restarts from the file start.
                    nPointStopForRegim5 = e.offsetFileECG;
                    RegimExpertOn();
                    SettingApp.set.flJumpExpert = true;
                    ButtonStartOsciloscop_Click(this, EventArgs.Empty);
                }
                //в этом режиме нужно переходить в определенный фрагмент
                else
                {
                    RegimExpertOn();
                    //расчитываем координату для остановки так чтоб середина фрагмента была в центре
                    posRRstopOscEvkl7 = e.offsetFileECG + (int)(this.ClientRectangle.Width / (2f * DrawLinesOnScreen.factorHorzDisp));
                    timerTimeOutDisp.Enabled = true;
                    InitBeginDrawLinesAfterOsciloscop(posRRstopOscEvkl7);
                }
            }
            else
            {
                timerTimeOutDisp.Enabled = true;
            }
        }

        #region ==========  Обработчик патогенных состояний сердечной периодики  ==========

        /// <summary>
        /// Rebuilds the findings grid from listFindAnomalExpert. A null filter shows every finding;
        /// otherwise only findings whose text equals the filter exactly are shown. Column 0 holds
        /// the text, and column 1 holds the first dat value as a string, which the jump handlers
        /// parse back with Int32.Parse as a file position. The counter i is kept apart from the
        /// loop because filtered findings add no row.
        /// </summary>
        private void FillTableExpert(string sFiltr)
        {
            dataGridViewListExpert.Rows.Clear();
            if (listFindAnomalExpert.Count > 0)
            {
                int i = 0;
                foreach (sfw sf in listFindAnomalExpert)
                {
                    //если фильтр равен нужному срабатыванию или его нет -> показываем страку
                    if (sFiltr == null)
                    {
                        dataGridViewListExpert.Rows.Add();
                        dataGridViewListExpert.Rows[i].Cells[0].Value = sf.sTxt;
                        dataGridViewListExpert.Rows[i].Cells[1].Value = sf.dat[0].ToString();
                        i++;
                    }
                    else if (sFiltr == sf.sTxt)
                    {
                        dataGridViewListExpert.Rows.Add();
                        dataGridViewListExpert.Rows[i].Cells[0].Value = sf.sTxt;
                        dataGridViewListExpert.Rows[i].Cells[1].Value = sf.dat[0].ToString();
                        i++;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a report by running the expert over the whole record in mode 3. The settings are
        /// saved first so jump mode persists. When the run ends, StopOsciloscope fills the findings
        /// table from expert.bsExpertForReport.
        /// </summary>
        private void построениеОтчетаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!flDrawOsciloscop)
            {//флаг стопудова должен быть опущен.
                SettingApp.set.flExpertOnOff = true;
                RegimExpertOn();
                nRegimShowExpert = 3;
                SettingApp.set.flJumpExpert = true;
                ToolStripMenuItemJumpExpert.Checked = true;
                SettingApp.set.Save();
                ButtonStartOsciloscop_Click(this, EventArgs.Empty);
            }
        }

        private void ToolStripMenuItemEditBaseExpert_Click(object sender, EventArgs e)
        {
            // Only while the trace is stopped, because a jump restarts it.
            if (!flDrawOsciloscop)
            {
                // The edit form works on the same findings list. Its jump event is routed to
                // formEdirExpert_SendPosJumpToECG, which may restart playback.
                FormExpertEditRec formEdirExpert = new FormExpertEditRec(listFindAnomalExpert);
                formEdirExpert.SendPosJumpToECG += formEdirExpert_SendPosJumpToECG;
                formEdirExpert.ShowDialog(this);
            }
        }

        private void toolStripButtonBildReportExpert_Click(object sender, EventArgs e)
        {
            // Toggling the findings panel changes the drawing width, so the trace is redrawn at
            // once.
            panelListExpert.Visible = !panelListExpert.Visible;
            DrawLines();
        }

        private void MenuItemJumpToPointExpert_Click(object sender, EventArgs e)
        {
            if (dataGridViewListExpert.SelectedRows.Count > 0 &&
                dataGridViewListExpert.SelectedRows[0].Index != dataGridViewListExpert.Rows.Count)
            {
                // While the worker is running, state 5 asks it to finish and timerRestartExpert
                // performs the jump later. Otherwise the jump starts immediately.
                if (bwExpert.IsBusy)
                {
                    StateSystemExpert = 5;
                    timerRestartExpert.Enabled = true;
                }
                else
                {
                    // The stored position becomes the stop point of a new expert run in jump mode.
                    int nPos = Int32.Parse((string)dataGridViewListExpert.SelectedRows[0].Cells[1].Value);
                    nPointStopForRegim5 = nPos;
                    RegimExpertOn();
                    SettingApp.set.flJumpExpert = true;
                    ButtonStartOsciloscop_Click(this, EventArgs.Empty);
                }
            }
        }

        private void ToolStripMenuItemDispSelectAritm_Click(object sender, EventArgs e)
        {
            // With no row selected (or an empty list) the menu item does nothing.
            if (dataGridViewListExpert.SelectedRows.Count > 0)
                FillTableExpert((string)dataGridViewListExpert.SelectedRows[0].Cells[0].Value);
        }

        private void ToolStripMenuItemAllAritm_Click(object sender, EventArgs e)
        {
            // Passing null removes the filter and lists every finding again.
            FillTableExpert(null);
        }

        private void dataGridViewListExpert_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
                // A negative row index is the header row, which has no finding.
                if (e.RowIndex < 0)
                {
                    return;
                }
                richTextBoxEditRecordExpert.Text = (string)dataGridViewListExpert.Rows[e.RowIndex].Cells[0].Value;
                int nPos = Int32.Parse((string)dataGridViewListExpert.Rows[e.RowIndex].Cells[1].Value);

                // Start the static view three seconds before the finding so the lead-in is
                // visible. Example: at 500 samples per second the position moves back 1500
                // samples. Positions under three seconds clamp to 0.
                nPos -= patData.nPointInSecond * 3;
                if (nPos < 0)
                {
                    nPos = 0;
                }
                SetNewPosECG(nPos);
        }

        private void dataGridViewListExpert_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the record text box showing the finding of the selected row; with no selection the
        /// text stays as it was.
        /// </summary>
        private void dataGridViewListExpert_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridViewListExpert.SelectedRows.Count == 0)
            {
                return;
            }
            richTextBoxEditRecordExpert.Text = (string)dataGridViewListExpert.SelectedRows[0].Cells[0].Value;
        }

        private void timerRestartExpert_Tick(object sender, EventArgs e)
        {
            // The timer is disabled first so the deferred jump fires only once. It then repeats
            // the immediate jump path of MenuItemJumpToPointExpert_Click.
            timerRestartExpert.Enabled = false;
            int nPos = Int32.Parse((string)dataGridViewListExpert.SelectedRows[0].Cells[1].Value);
            nPointStopForRegim5 = nPos;
            RegimExpertOn();
            SettingApp.set.flJumpExpert = true;
            ButtonStartOsciloscop_Click(this, EventArgs.Empty);
        }

        #region ------------------------  панельф форматирования заключений ------
        /// <summary>
        /// After the toggle, the button image and both the main and compressed channel views are
        /// refreshed for the new width.
        /// </summary>
        private void buttonHidePanelListExpert_Click(object sender, EventArgs e)
        {
            if (panelListExpert.Visible)
            {
                panelListExpert.Visible = false;
            }
            else
            {
                panelListExpert.Visible = true;
            }
            IsPanelListExpertVisible();
            DrawLines();
            DrawCompressChannel();
        }
        //---------------------------------------------------
        private void IsPanelListExpertVisible()
        {
            // Image 9 is shown while the panel is visible and image 8 while it is hidden.
            if (panelListExpert.Visible)
            {
                buttonShowHideListExpert.Image = imageListOn_Off.Images[9];
            }
            else
            {
                buttonShowHideListExpert.Image = imageListOn_Off.Images[8];
            }
        }

        private void ButtonAddRecordExpert_Click(object sender, EventArgs e)
        {
            // A record is added only with a doctor name. The name is kept in sDoctorTemp so
            // SetRegimEdit can prefill it next time, and the panel returns to read-only
            // afterwards.
            if (textBoxDoctorAltebexExpert.Text != "") 
            {
                sDoctorTemp = textBoxDoctorAltebexExpert.Text;
                expert.AddNewRecordInBase(richTextBoxEditRecordExpert.Text, textBoxDoctorAltebexExpert.Text,
                                          textBoxKodRecordExpert.Text);
                UnSetRegimEdit();
            }
            else
            {
                MessageBox.Show("Необходимо указать фамилию врача!", "Отмена", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
        }

        private void ButtonRaplaceRecordExpert_Click(object sender, EventArgs e)
        {
            // Replacing a record passes the current text, doctor and code fields to the expert as
            // they are, without the doctor check used by Add.
            expert.RaplaceRecordInBase(richTextBoxEditRecordExpert.Text, textBoxDoctorAltebexExpert.Text,
                                       textBoxKodRecordExpert.Text);
        }

        private void ButtonEditRecordExpert_Click(object sender, EventArgs e)
        {
            SetRegimEdit();
        }

        private void ButtonExceptPointExpert_Click(object sender, EventArgs e)
        {
        }

        private void ButtonNextStepExpert_Click(object sender, EventArgs e)
        {
            // State 2 makes a paused worker report progress 0 and resume reading, so the search
            // continues past the current finding.
            UnSetRegimEdit();
            StateSystemExpert = 2; //контионуем дальше поиск всего аритмически опасного
        }

        private void ButtonCloseExpert_Click(object sender, EventArgs e)
        {
            // State 5 makes a paused worker return with result 5, which ends playback without
            // offering to print the expert text.
            StateSystemExpert = 5;
        }

        //--------------------------------------------------------------------------------
        private void SetRegimEdit()
        {
            // Edit mode unlocks the text, doctor and code fields and swaps Edit for Add and
            // Replace.
            richTextBoxEditRecordExpert.ReadOnly = false;
            textBoxDoctorAltebexExpert.Visible = true;
            label3.Visible = true;
            textBoxKodRecordExpert.Visible = true;
            label2.Visible = true;
            textBoxDoctorAltebexExpert.ReadOnly = false;
            textBoxKodRecordExpert.ReadOnly = false;
            ButtonExceptPointExpert.Enabled = false;
            // The doctor field is prefilled from the last successful Add only when it is empty;
            // the code field is cleared on every entry.
            if (textBoxDoctorAltebexExpert.Text == "" && sDoctorTemp != null)
            {
                textBoxDoctorAltebexExpert.Text = sDoctorTemp;
            }
            textBoxKodRecordExpert.Text = "";
            ButtonEditRecordExpert.Enabled = false;
            ButtonAddRecordExpert.Enabled = true;
            ButtonRaplaceRecordExpert.Enabled = true;
            flRegimEdit = true;
        }

        private void UnSetRegimEdit()
        {
            // Exactly reverses SetRegimEdit: the fields become read-only and hidden, and only Edit
            // stays enabled.
            richTextBoxEditRecordExpert.ReadOnly = true;
            textBoxDoctorAltebexExpert.ReadOnly = true;
            textBoxDoctorAltebexExpert.Visible = false;
            textBoxKodRecordExpert.Visible = false;
            label2.Visible = false;
            label3.Visible = false;
            ButtonExceptPointExpert.Enabled = false;
            textBoxKodRecordExpert.ReadOnly = true;
            ButtonEditRecordExpert.Enabled = true;
            ButtonAddRecordExpert.Enabled = false;
            ButtonRaplaceRecordExpert.Enabled = false;
            flRegimEdit = false;
        }
        #endregion

        //позиционирование при остановке осциллографа .
        private void InitBeginDrawLinesAfterOsciloscop(int pStop)
        {
            // nBegOrig is the first visible sample: the stop point less the left panel width and
            // half the client width, both converted to samples. The fragment is loaded from one
            // screen width earlier, and the scroll bar holds the offset inside it. Example: pStop
            // 10000, LeftPanelWidht 100, width 1000, factor 2 give nBegOrig 9700, fragment start
            // 9200 and scroll value 500. A pStop of 200 clamps everything to 0.
            int nBegOrig = pStop - (int)(DrawLinesOnScreen.LeftPanelWidht / DrawLinesOnScreen.factorHorzDisp) - (int)(this.ClientRectangle.Width / (2f * DrawLinesOnScreen.factorHorzDisp));
            if (nBegOrig < 0)
            {
                nBegOrig = 0;
            }
            nFistPointOfFragment = nBegOrig - (int)(this.ClientRectangle.Width / DrawLinesOnScreen.factorHorzDisp);
            if (nFistPointOfFragment < 0)
            {
                nFistPointOfFragment = 0;
            }

            // The fragment must be loaded before the scroll bar value is set, since that value is
            // an offset inside the new fragment.
            LoadFragmentFile(sNameFile1);
            panelVscroll.Visible = true;
            if (SettingApp.set.flPanelToolDown)
            {
                toolStrip2.Visible = true;
            }
            hScrollBar1.Value = pBegScreen = nBegOrig - nFistPointOfFragment;
            timerDisp.Enabled = true;
        }

        #region Поток Чтения данных и обработка сигналов
        /// <summary>
        /// Ведет чтения данных и обработку сигналов
        /// </summary>
        private void bwExpert_DoWork(object sender, DoWorkEventArgs e)
        {
            // a is the number of samples handled per step. It is re-read on every pass, so a
            // change to nSpeedMove takes effect on the next block.
            int a = nSpeedMove;    // - скорость смещения
            short Sreadwrite2;
            // Each sample record takes nBytesInPocket + 1 bytes, so one block is a records long.
            byte[] DataBufResults = new byte[(patData.nBytesInPocket + 1) * a];
            double d0;
            double[] d = new double[m_iNumChannels + 1];

            //Устанавливаем результат в закладку обработчика по умолчанию - 1
            e.Result = 1;
            while (!bwExpert.CancellationPending)
            {
                a = nSpeedMove;
                // While paused, nothing is read. Only the expert with a pending result acts on
                // StateSystemExpert; in every other case the loop just checks the flags again.
                if (flOsciliscopStopTemp)
                {
                    if (SettingApp.set.flExpertOnOff && nResultExpert > 0)
                    {
                        switch (StateSystemExpert)
                        {
                            case 1: //Продолжение показывания заключения
                                // окно заключения закрыто кнопкой: 2 продолжить, 4 или 5 завершить
                                if (expert.resultClosing > 1) StateSystemExpert = expert.resultClosing;
                                Thread.Sleep(20);
                                continue;
                            case 2://установка флага продолжения после просмотра заключения.
                                // Progress 0 tells the UI thread to reset its screen state before
                                // reading resumes.
                                bwExpert.ReportProgress(0);
                                flOsciliscopStopTemp = false;
                                continue;
                            case 4:
                                e.Result = 4;
                                StateSystemExpert = 0;
                                //проиходит завершение и выход из потока завершается бэкграунд поток
                                return;
                            case 5:
                                e.Result = 5;
                                StateSystemExpert = 0;
                                //проиходит завершение и выход из потока завершается бэкграунд поток
                                return;
                        }
                    }
                    continue;
                }
                StateSystemExpert = 0;
                // After the expert detects an event, cntTaktStopAfterFind lets that many more
                // blocks play before the trace pauses.
                if (cntTaktStopAfterFind > 0)
                {//обработка задержки останова после обнаружения срабатывания
                    cntTaktStopAfterFind--;
                    if (cntTaktStopAfterFind == 0)
                    {
                        flOsciliscopStopTemp = true;
                    }
                }
                //если считали файл -> то завершаем показывание
                if ((pReadData + a) * (patData.nBytesInPocket + 1) >= patData.nBytesInData)
                {
                    flEndFile = true;       // Установили признак End_File
                    flOsciliscopStopTemp = true;
                    e.Result = -1;//в этой отработке мы знаем что это конец файла.
                    return;
                }
                if (!SettingApp.set.flJumpExpert)
                {
                    // In normal mode a block is read and decoded. In jump mode only the ring
                    // pointer moves, so the expert scans without loading samples into the buffer.
                    fsAnalis.Read(DataBufResults, 0, (patData.nBytesInPocket + 1) * a);
                    for (int j = 1; j < (a + 1); j++)
                    {
                        pDataOscLoad = (pDataOscLoad + 1) % 100;	// Указатель на следующую точку
                        for (int i = 0; i < m_iNumChannels; i++)
                        {//переносимм Data в short
                            // Channel i of sample j is a 16-bit value at record offset i*2+1; the
                            // first byte of each record is skipped. Example: with nBytesInPocket
                            // 23, sample j=2, channel 3 is at 24+6+1 = 31.
                            Sreadwrite2 = BitConverter.ToInt16(DataBufResults, ((j - 1) * (patData.nBytesInPocket + 1) + i * 2 + 1));
                            d0 = Sreadwrite2;
                            d[i] = d0;
                            //вызов функции для пропуска каналов через фильтры.
                            filtrd.PushToConteinerFilters(i, ref d0);
                            // The filtered value is multiplied by the amplification and divided by
                            // the vertical display factor to give screen units.
                            bfDataOsc[pDataOscLoad, i] = (float)((d0 * nAmplif) / DrawLinesOnScreen.factorVertDisp);
                        }
                    }
                }
                else
                {
                    // The pointer still advances by a modulo 100, so 95 plus 20 gives 15, exactly
                    // as in reading mode.
                    pDataOscLoad = (pDataOscLoad + a) % 100;	// Указатель на следующую точку
                }

                // Setting the flag before ReportProgress lets the wait loop below block until the
                // block has been drawn.
                flEndDrawOsc = true;
                bwExpert.ReportProgress(a);

                while (flEndDrawOsc)
                {//Ждем окончание отрисовки
                    System.Threading.Thread.Sleep(1);
                }
            }
            // Reached only when the worker is cancelled; RunWorkerCompleted then skips the Result
            // switch.
            e.Cancel = true;
        }

        /// <summary>
        /// Отрисовка осциллографа.
        /// </summary>
        private void bwExpert_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress 0 is the resume signal from state 2. Outside report mode it clears the
            // screen position and RR marks and hides the scroll and tool panels; in report mode it
            // does nothing.
            if (e.ProgressPercentage == 0)
            {
                if (nRegimShowExpert != 3)
                {//в этом режиме производится обработка всех данных во время осциллографа
                    Xpoz = 0;
                    nResultExpert = 0;
                    posRRscreen = 0;
                    nSummRRscreen = 0;
                    panelVscroll.Visible = false;
                    toolStrip2.Visible = false;
                    flTempStopExpert = false;// Сброс фана временной остановки эксперта
                    for (int i = 0; i < 40; i++)
                        massPosRRforScreen[i] = 0;
                    return;
                }
            }
            else
            {
                // Any other value is the number of samples just loaded. Device type 17 draws three
                // channels; other devices draw all m_iNumChannels.
                if (patData.nTypeDevice == 17)
                {
                    DrawLinesOsciloscope(e.ProgressPercentage, 3);
                }
                else
                {
                    DrawLinesOsciloscope(e.ProgressPercentage, m_iNumChannels);
                }
            }
        }

        /// <summary>
        /// Завершение работы осциллографа.
        /// </summary>
        private void bwExpert_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // While flAlarmCloseExpert is set, completion is ignored entirely, including
            // StopOsciloscope.
            if (flAlarmCloseExpert)
            {
                return;
            }
            // e.Result is read only for a normal finish, because reading Result after cancellation
            // or an error throws.
            if (!e.Cancelled && e.Error == null)
            {
                switch ((int)e.Result)
                {
                    case 4:
                        nResultAnalis = 4;
                        // The expert text is kept so StopOsciloscope can offer to add it to the
                        // printout.
                        sTextResultAnalis = expert.textAnalises;
                        break;
                    case 5:
                        nResultAnalis = 5;
                        sTextResultAnalis = "";
                        break;
                    case -1:
                        // The end-of-record message is shown only outside report mode, where the
                        // run always stops at the end of the file.
                        if (nRegimShowExpert != 3)
                        {// наступил конец записи.
                            MessageBox.Show("Конец записи ЭКГ");
                        }
                        break;
                }
            }
            // Every completion that passes the alarm check, whatever its result, restores the
            // static view.
            StopOsciloscope();
        }
        #endregion
    }
}
