/*
 * Loads one ECG record into this viewer form and keeps its filters, channel layout and menus in
 * step with the saved settings. OnLoad applies the settings to scaling, menus and buttons, then
 * hands the file name to LoadFragmentFile on a thread-pool thread. That worker reads one fragment
 * of samples, runs each sample through the channel filters into BufRealDataFragm, and reports back
 * through flLoadFileSuccess and flCloseAlarm. timerDisp_Tick runs on the UI thread and polls those
 * flags, then finishes the layout and draws once loading is done. Each filter control edits bits
 * in patData.filtr, saves them to SettingApp.set.Filters, refreshes the controls through
 * SetButtonFromFilter and reloads the file through ReLoadFile.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Resources;

using DataConvert;
using WebDataBase;
using HolterExecute;

namespace ECG
{
    public partial class DrawECG1 : Form
    {
        /// <summary>
        /// Смещение по амплитуде
        /// </summary>
        private void SetHeightChannelsDisp(int nBegPoint , int nEndPoint)
        {
            // Picks a layout mode for DrawLinesOnScreen.SetHeightChannels. It is 0 when channels
            // are spread evenly and the flScreen view is off. It is 2 when flScreen is on and more
            // than 50 px remain above the time line. Every other case gives 1, including flScreen
            // with 50 px or less.
            int flHeightChan = 1;
            if ((SettingApp.set.flHeightChanToScrn == false) && (flScreen == false)) flHeightChan = 0;
            else if ((flScreen == true) && (rectWorkRegion.Height - DrawLinesOnScreen.heightLineTimeECG) > 50) flHeightChan = 2; 
            // Device type 17 without the RR energy display lays out 3 channels; every other case
            // lays out 12. Either way the heights go into fHeightChannels, and nAmplif may be
            // adjusted by reference.
            if ((patData.nTypeDevice == 17) && (SettingApp.set.flDispEnergyRR == false))
                DrawLinesOnScreen.SetHeightChannels(nBegPoint , nEndPoint, 3, BufRealDataFragm, ref fHeightChannels, scaleY, ref nAmplif, DrawLinesOnScreen.factorVertDisp, rectWorkRegion.Height - DrawLinesOnScreen.heightLineTimeECG, 2.6F, flHeightChan);
            else
                DrawLinesOnScreen.SetHeightChannels(nBegPoint , nEndPoint, 12, BufRealDataFragm, ref fHeightChannels, scaleY, ref nAmplif, DrawLinesOnScreen.factorVertDisp, rectWorkRegion.Height - DrawLinesOnScreen.heightLineTimeECG, 2.6F, flHeightChan);
            // With the RR energy display on, the twelfth channel gets the same height as the
            // eleventh.
            if (SettingApp.set.flDispEnergyRR == true) fHeightChannels[11] = fHeightChannels[10];
            // The 12 channel heights are summed and truncated, for example 1234.7 gives 1234. The
            // vertical scroll range is widened to that total so every channel can be reached.
            float summa = 0;
            for (int n = 0; n < 12; n++) summa += fHeightChannels[n];
            // The maximum only grows here and is never reduced.
            if (vScrollBar1.Maximum < (int)summa) vScrollBar1.Maximum = (int)summa;
        }

        /// <summary>
        /// Расположение каналов равномерно по высоте экрана
        /// </summary>
        private void равномерноПоВысотеЭкранаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Keeps the two menu items and the toolbar button mutually exclusive. This is the
            // evenly spaced state.
            равномерноПоВысотеЭкранаToolStripMenuItem.Checked = true;
            плавающееРасположениеToolStripMenuItem.Checked = false;
            ButtonConflictFreePen.Checked = false;
            ButtonConflictFreePen.ToolTipText = "Равномерно по высоте экрана.";
            // A false flHeightChanToScrn makes SetHeightChannelsDisp choose layout mode 0 whenever
            // flScreen is off. Saving it persists the choice for the next session.
            SettingApp.set.flHeightChanToScrn = false;
            SettingApp.set.Save();
            // Scrolls back to the top because an evenly spaced layout fits the screen height. The
            // floating mode below keeps the current scroll position.
            vScrollBar1.Value = 0;
            DrawLines();
        }

        /// <summary>
        /// Плавающее расположение каналов (бесконфликтное перо)
        /// </summary>
        private void плавающееРасположениеToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mirror of the evenly spaced handler: it sets the floating state on the menus and the
            // toolbar button.
            равномерноПоВысотеЭкранаToolStripMenuItem.Checked = false;
            плавающееРасположениеToolStripMenuItem.Checked = true;
            ButtonConflictFreePen.Checked = true;
            ButtonConflictFreePen.ToolTipText = "Бесконфликтное перо.";
            // A true flHeightChanToScrn makes SetHeightChannelsDisp use layout mode 1 or 2 instead
            // of 0.
            SettingApp.set.flHeightChanToScrn = true;
            SettingApp.set.Save();
            DrawLines();
        }

        /// <summary>
        /// Переключение режима бесконфликтного пера
        /// </summary>
        private void ButtonConflictFreePen_Click(object sender, EventArgs e)
        {
            // The button toggles by calling whichever menu handler selects the opposite of the
            // saved mode. All state changes and the redraw therefore happen in one place.
            if (SettingApp.set.flHeightChanToScrn)
            {
                равномерноПоВысотеЭкранаToolStripMenuItem_Click(this, EventArgs.Empty);
                return;
            }
            плавающееРасположениеToolStripMenuItem_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Загрузка формы
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // Localized strings, such as the device labels in DispTypeDevice1, come from the
            // ECG.Resource resources in the assembly that contains FormDBwrite. The culture is
            // built from the language saved in the settings.
            rm = new ResourceManager("ECG.Resource", typeof(ECG.FormDBwrite).Assembly);
            ci = System.Globalization.CultureInfo.CreateSpecificCulture(SettingApp.set.Lang.Name);


            // Any exception during setup is logged and turns into flCloseAlarm. timerDisp_Tick
            // then reports it and closes the form.
            try
            {

                // Colors are reloaded before anything is built, so DrawECG_Shown applies the
                // current color scheme.
                SettingApp.setcolor.Reload();

                // Both analysis objects are bound to the same patData. The expert also gets
                // listExeptionPointExpert, which is cleared further down.
                rhtGram = new Rhythmogram(patData);
                expert = new ExpertRR(patData, listExeptionPointExpert);

                // flLoadFileYes stays false until timerDisp_Tick sees the first successful load.
                // Until then ReLoadFile does nothing, and LoadFragmentFile still builds the
                // rhythmogram.
                flLoadFileYes = false;
                flDispPrintRegion = false;
                OffsetPrintRegion = 0;
                SoundRRup = new System.Media.SoundPlayer(SettingApp.set.FileSoundRRup);
                SoundRRdown = new System.Media.SoundPlayer(SettingApp.set.FileSoundRRdown);

                // Screen metrics are copied into the static DrawLinesOnScreen before
                // DrawLinesOnScreenInit runs.
                DrawLinesOnScreen.VertSizeScreenInPix = SettingApp.versize_px;
                DrawLinesOnScreen.HorizSizeScreenInPix = SettingApp.horsize_px;
                // The drawing rectangle takes the parent form's client size, so the form is
                // expected to have a parent form here.
                rect.Width = this.ParentForm.ClientRectangle.Width;
                rect.Height = this.ParentForm.ClientRectangle.Height;
                DrawLinesOnScreen.vertPx_in_mmDisp = SettingApp.vertPx_in_mmDisp;
                // Simplifies to 10 / vertPx_in_mmDisp. For example, 4 px per mm gives 2.5.
                DrawLinesOnScreen.factorVertDisp = 100f / (DrawLinesOnScreen.vertPx_in_mmDisp * 10f);
                // Simplifies to horzPx_in_mmDisp / 8. For example, 4 px per mm gives 0.5.
                DrawLinesOnScreen.factorHorzDisp = SettingApp.horzPx_in_mmDisp * 50f / 400f;
                DrawLinesOnScreen.DrawLinesOnScreenInit();

                splitContainerRhytmogram.Visible = false;
                btnRhytmoGram.Visible = false;

                panelListExpert.Visible = false;
                buttonShowHideListExpert.Visible = false;

                ButtonHolterExecute.Visible = false;

                // The holter-only flag is cleared and saved every time this form loads.
                if (SettingApp.set.flOnlyHolter)
                {
                    SettingApp.set.flOnlyHolter = false;
                    SettingApp.SettingAppSave();
                }

                rectWorkRegion = this.ClientRectangle;

                // The off-screen bitmap and its Graphics use the parent-sized rect. The work
                // region uses this form's own client area.
                offScreenBmp = new Bitmap(rect.Width, rect.Height);
                offScreenDC = Graphics.FromImage(offScreenBmp);

                vScrollBar1.Maximum = (int)(scaleY * rect.Height - rect.Height / 2);

                // The saved amplification is divided by 4. For example, 8 becomes 2. Any result
                // under 0.25, meaning a saved value below 1, falls back to 1.
                nAmplif = SettingApp.set.Amplification / 4f;
                if (nAmplif < 0.25) nAmplif = 1f;


                // Paper speed is relative to 50. For example, 25 gives 0.5 and 50 gives 1.
                scaleX = (float)(SettingApp.set.SpeedPaper / 50f);
                SetLabelSpeed();


                scaleY = 1f;
                SetLabelAmplif();

                MenuItemPreview.Enabled = false;
                MenuItemPrintPrewiev.Enabled = false;
                toolStripPanelEditExpert.Enabled = false;

                // Image 7 of imageListOn_Off marks landscape print and image 6 marks portrait.
                // Both print menu entries show the same image.
                if (SettingApp.set.flPrintLandscape)
                {
                    MenuItemPrintPortLand.Image = imageListOn_Off.Images[7];
                    формаПечатиToolStripMenuItem.Image = imageListOn_Off.Images[7];
                }
                else
                {
                    MenuItemPrintPortLand.Image = imageListOn_Off.Images[6];
                    формаПечатиToolStripMenuItem.Image = imageListOn_Off.Images[6];
                }

                // Restores the channel layout controls from the saved flag without calling the
                // click handlers. That way nothing is saved or redrawn before data exists.
                if (SettingApp.set.flHeightChanToScrn)
                {
                    равномерноПоВысотеЭкранаToolStripMenuItem.Checked = false;
                    плавающееРасположениеToolStripMenuItem.Checked = true;
                    ButtonConflictFreePen.Checked = true;
                    ButtonConflictFreePen.ToolTipText = "Бесконфликтное перо.";
                }
                else
                {
                    равномерноПоВысотеЭкранаToolStripMenuItem.Checked = true;
                    плавающееРасположениеToolStripMenuItem.Checked = false;
                    ButtonConflictFreePen.Checked = false;
                    ButtonConflictFreePen.ToolTipText = "Равномерно по высоте экрана.";
                }

                #region Сетка

                if (SettingApp.set.WidthGrid == 1)
                {
                    menuGrid1px.Checked = true;
                    menuGrid2px.Checked = false;
                }
                else
                {
                    menuGrid1px.Checked = false;
                    menuGrid2px.Checked = true;
                }
                // The grid width and visibility menus only show the saved state here.
                if (SettingApp.set.flDispGrid) menuGridYes.Checked = true;   // если true - линии сетки имеются.
                else menuGridYes.Checked = false;

                if (SettingApp.set.flPanelToolDown)
                {
                    menuPanelToolDown.Checked = true;
                    toolStrip2.Visible = true;
                }
                else
                {
                    menuPanelToolDown.Checked = false;
                    toolStrip2.Visible = false;
                }
                #endregion

                patData.filtr |= 128;
                // SetButtonFromFilter reloads patData.filtr from the saved settings and positions
                // the filter combo boxes. In WinForms, changing SelectedIndex raises
                // SelectedIndexChanged, so the filter handlers can fire at this point. Their
                // ReLoadFile calls are no-ops while flLoadFileYes is false.
                SetButtonFromFilter();

                // Expert mode is switched on or off to match the saved setting.
                if (SettingApp.set.flExpertOnOff)
                {
                    RegimExpertOn();
                }
                else
                {
                    RegimExpertOff();
                }

                MenuItemTrend.Visible = false;

                if (SettingApp.set.flJumpExpert == true)
                {
                    ToolStripMenuItemJumpExpert.Checked = true;
                }
                else
                {
                    ToolStripMenuItemJumpExpert.Checked = false;
                }
                // Clears the exception list that was passed to ExpertRR in its constructor above.
                listExeptionPointExpert.Clear();
                // The menu text names the kind of ECG time selected by the saved flTypeTime flag.
                if (SettingApp.set.flTypeTime)
                {
                    MenuItemTypeTime.Text = "Время ЭКГ (Астрономическое)";
                }
                else
                {
                    MenuItemTypeTime.Text = "Время ЭКГ (Относительное)";
                }
                // Both flags must be false before the load is queued. timerDisp_Tick waits until
                // one of them changes.
                flLoadFileSuccess = false;

                flFilterTrendInScreen = false;

                // With no pending file name, no load is queued and timerDisp is not started.
                if (sNameFileTemp != "")
                {
                    sNameFile1 = sNameFileTemp;
                    timerDisp.Enabled = true;
                    this.Cursor = Cursors.WaitCursor;
                    // The file is read off the UI thread. timerDisp polls for the result, and the
                    // wait cursor stays until the first tick.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(this.LoadFragmentFile), sNameFile1);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from setup end up here.
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                flCloseAlarm = true;
            }
        }


        /// <summary>
        /// Color scheme 0 keeps the designer colors. Any other scheme repaints the lower toolbar
        /// and each menu item listed below with the scheme's menu back and fore colors, then clears
        /// the client area to the scheme background once.
        /// </summary>
        private void DrawECG_Shown(object sender, EventArgs e)
        {

            if (SettingApp.set.ColorShema != 0)
            {
                toolStrip2.BackColor = SettingApp.setcolor.MenuBack;

                MenuItem50Hz.BackColor = SettingApp.setcolor.MenuBack;
                MenuItem50Hz.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemAnalis.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemAnalis.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemFilterHigh.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemFilterHigh.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemFilterLow.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemFilterLow.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemMail.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemMail.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemPQRST.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemPQRST.ForeColor = SettingApp.setcolor.MenuForeColor;

                пераслатьНаFTPСерверToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                пераслатьНаFTPСерверToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;


                библиотекаТерминовИФразToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                библиотекаТерминовИФразToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemPreview.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemPreview.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemPrint.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemPrint.ForeColor = SettingApp.setcolor.MenuForeColor;

                настройкиToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                настройкиToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemRR.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemRR.ForeColor = SettingApp.setcolor.MenuForeColor;

                пересчитатьRRкомплексыToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                пересчитатьRRкомплексыToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                контрольЧССToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                контрольЧССToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                настройкиПечатиToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                настройкиПечатиToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                навигацияПоЗаписиЭКГToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                навигацияПоЗаписиЭКГToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemFormView.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemFormView.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemScreen.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemScreen.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemWidhtLine.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemWidhtLine.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemStepChannMinus.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemStepChannMinus.ForeColor = SettingApp.setcolor.MenuForeColor;

                MenuItemStepChannPlus.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemStepChannPlus.ForeColor = SettingApp.setcolor.MenuForeColor;

                просмотрЭКГВРеальномВремениToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                просмотрЭКГВРеальномВремениToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                устранениеТрендовToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                устранениеТрендовToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                удалениеТекущейЭКГToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                удалениеТекущейЭКГToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;


                плавающееРасположениеToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                плавающееРасположениеToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                равномерноПоВысотеЭкранаToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                равномерноПоВысотеЭкранаToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                сеткаToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                сеткаToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                // This item was already colored above; assigning it again has no extra effect.
                пераслатьНаFTPСерверToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                пераслатьНаFTPСерверToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;

                menuPanelToolDown.BackColor = SettingApp.setcolor.MenuBack;
                menuPanelToolDown.ForeColor = SettingApp.setcolor.MenuForeColor;

                // Clears the form to the background color once, before DrawLines paints over it.
                this.CreateGraphics().Clear(SettingApp.setcolor.BackGround);
            }
        }

        private void DrawECG_FormClosed(object sender, FormClosedEventArgs e)
        {
            // While the oscilloscope view is drawing, flAlarmCloseExpert is raised so that view
            // sees the form closing.
            if (flDrawOsciloscop)
            {
                flAlarmCloseExpert = true;
            }

            // Drops the sample buffer before subscribers of EndShowECG are told the form is gone.
            // The null-conditional call also covers the case of no subscribers.
            BufRealDataFragm = null;
            EndShowECG?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Установка кнопок фильтров из свойств
        /// </summary>
        private void SetButtonFromFilter()
        {
            // patData.filtr is overwritten from the saved settings first, so any unsaved change to
            // it is discarded here.
            patData.filtr = SettingApp.set.Filters;

            // The mask 6174 keeps bits 2, 4, 8, 16, 2048 and 4096. Only 0, 2048 alone and 4096
            // alone match a case. Any other combination leaves ComboBoxHigh on its current index.
            uint v = patData.filtr & 6174;

            switch (v)
            {
                case 2048:
                    ComboBoxHigh.SelectedIndex = 1;
                    break;
                case 4096:
                    ComboBoxHigh.SelectedIndex = 2;
                    break;
                case 0:
                    ComboBoxHigh.SelectedIndex = 0;
                    break;
            }
            // The selected item's text is stored on patData as the high-limit description.
            patData.sFilterHigh = ComboBoxHigh.SelectedItem.ToString();


            // The mask 224 keeps bits 32, 64 and 128. Each single bit selects index 1, 2 or 3. No
            // bit, or more than one bit, selects index 0.
            v = patData.filtr & 224;
            switch (v)
            {
                case 32:
                    ComboBoxLow.SelectedIndex = 1;
                    break;
                case 64:
                    ComboBoxLow.SelectedIndex = 2;
                    break;
                case 128:
                    ComboBoxLow.SelectedIndex = 3;
                    break;
                default:
                    ComboBoxLow.SelectedIndex = 0;
                    break;
            }
            // The selected item's text is stored on patData as the low-limit description.
            patData.sFilterLow = ComboBoxLow.SelectedItem.ToString();

            // Image 0 means on and image 1 means off. The trend menu reflects bit 256 and the 50
            // Hz menu reflects bit 1024.
            if ((patData.filtr & 256) != 0)
            {
                MenuItemTrend.Image = imageListOn_Off.Images[0];
            }
            else
            {
                MenuItemTrend.Image = imageListOn_Off.Images[1];
            }

            if ((patData.filtr & 1024) != 0)
            {
                MenuItem50Hz.Image = imageListOn_Off.Images[0];
            }
            else
            {
                MenuItem50Hz.Image = imageListOn_Off.Images[1];
            }
        }

        /// <summary>
        /// Включение - выключение режим устранения трендов
        /// </summary>

        private void btnTrend_Click(object sender, EventArgs e)
        {
            // Toggles bit 256 (0x100). The AND mask 0xfffffeff clears only that bit.
            if ((patData.filtr & 0x00000100) != 0) patData.filtr &= 0xfffffeff;
            else patData.filtr |= 0x00000100;

            // Each filter handler follows the same order. It saves the mask first, because
            // SetButtonFromFilter reads it back from the settings. Then it refreshes the controls
            // and reloads the data through the new filters.
            SettingApp.set.Filters = patData.filtr;
            SettingApp.set.Save();
            SetButtonFromFilter();
            ReLoadFile();
        }

        /// <summary>
        /// Изменения фильтров верхней границы
        /// </summary>

        private void ComboBoxHigh_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 1505 keeps bits 1, 32, 64, 128, 256 and 1024, which covers the low-limit, trend and
            // 50 Hz bits. It clears bits 2 to 16, 512, 2048 and 4096 before the new high-limit bit
            // is set.
            uint v=1505;

            patData.filtr &= v;
            // Index 1 sets 2048, index 2 sets 4096, and index 0 leaves no high-limit bit. These
            // are the same bits SettingFilterForLoadFile passes to the two initHigh calls.
            switch (ComboBoxHigh.SelectedIndex)
            {
                case 1:
                    patData.filtr |= 0x000000800;
                    break;
                case 2:
                    patData.filtr |= 0x000001000;
                    break;
            }

            SettingApp.set.Filters = patData.filtr;
            SettingApp.set.Save();
            SetButtonFromFilter();
            ReLoadFile();
        }

        /// <summary>
        /// Изменения фильтров нижней границы
        /// </summary>
        private void ComboBoxLow_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 7455 keeps bits 1 to 16, 256, 1024, 2048 and 4096. It clears 32, 64, 128 and 512, so
            // only one low-limit bit can end up set.
            uint v = 7455;

            patData.filtr &= v;
            // Index 1, 2 and 3 map to bits 32, 64 and 128. Index 0 leaves all three cleared, which
            // SetButtonFromFilter shows again as index 0.
            switch (ComboBoxLow.SelectedIndex)
            {
                case 1:
                    patData.filtr |= 0x00000020;
                    break;
                case 2:
                    patData.filtr |= 0x00000040;
                    break;
                case 3:
                    patData.filtr |= 0x00000080;
                    break;
            }

            SettingApp.set.Filters = patData.filtr;
            SettingApp.set.Save();
            SetButtonFromFilter();
            ReLoadFile();
        }

        /// <summary>
        /// Изменения фильтра 50 Hz
        /// </summary>
        private void MenuItem50Hz_Click(object sender, EventArgs e)
        {
            // Device type 14 ignores the 50 Hz toggle. SettingFilterForLoadFile clears bit 1024
            // when a record is opened.
            if (patData.nTypeDevice == 14) return;
            // Toggles bit 1024 (0x400). The AND mask 0xfffffbff clears only that bit.
            if ((patData.filtr & 0x00000400) != 0) patData.filtr &= 0xfffffbff;
            else patData.filtr |= 0x00000400;

            SettingApp.set.Filters = patData.filtr;
            SettingApp.set.Save();
            SetButtonFromFilter();
            ReLoadFile();
        }

        /// <summary>
        /// Отображение хода загрузки
        /// </summary>
        /// <param name="regim">0 - начало, 1 - максимум, 2 - шаг, 3 - конец</param>
        /// <param name="maxval">максимальное значение</param>
        private void ShowProgress(int regim, int maxval)
        {
            // Calls from the loading thread are re-posted to the UI thread with BeginInvoke and
            // return at once. Posted calls run in the order they were posted, so start, maximum,
            // steps and end keep their sequence.
            if (pr.InvokeRequired)
            {
                ShowProgressDelegate d = new ShowProgressDelegate(ShowProgress);
                this.BeginInvoke(d, new object[] { regim, maxval });
                return;
            }
            switch (regim)
            {
                case 0:
                    pr.Value = 0;
                    pr.Visible = true;
                    break;
                case 1:
                    pr.Maximum = maxval;
                    break;
                case 2:
                    // Each step adds 10, but the value is capped one below Maximum. For example,
                    // with Maximum 1000 the value goes 980, 990, then stays at 999. The load loop
                    // runs 4000 points past the maximum it reports, so the cap keeps the value
                    // inside the bar's range.
                    if (pr.Value + 10 >= pr.Maximum) pr.Value = pr.Maximum - 1;
                    else pr.Value += 10;
                    // Forces the toolbar holding the bar to repaint straight away.
                    toolStrip2.Update();
                    break;
                case 3:
                    pr.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// точная загрузка файла для просмотра КТЭ
        /// </summary>
        private void LoadFragmentFile(object oNameFl)
        {
            // Runs on a thread-pool thread. It touches no controls directly: progress goes through
            // ShowProgress and the conversion dialog through Invoke. Success or failure reaches
            // timerDisp_Tick only through flLoadFileSuccess and flCloseAlarm.
            string sNameFl = (string)oNameFl;
            flLoadFileSuccess = false;
            // fs is declared outside the try so the finally block can close it after any failure.
            FileStream fs = null;
            // Resets the view state before new data arrives.
            flDispPrintRegion = false;
            OffsetPrintRegion = 0;
            flScreen = false;
            flDrawPQRSTregion = false;
            flBildCompressChann = false;
            try
            {
                // A missing file raises flCloseAlarm and throws, so the catch below logs the
                // message.
                if (!File.Exists(sNameFl))
                {
                    flCloseAlarm = true;
                    throw new System.SystemException("Файла нет.");
                }
                //защита от блокирования и нарушения целостности файла
                fs = File.OpenRead(sNameFl);
                // The file starts with a 516-byte header. A file of 1516 bytes or less is
                // rejected; otherwise nSizeAllData holds the bytes after the header.
                nSizeAllData = (int)fs.Length;
                if (nSizeAllData <= 516 + 1000)
                {
                    flCloseAlarm = true;
                    throw new System.SystemException("Файл поврежден.");
                }
                nSizeAllData = nSizeAllData - 516;
                patData.ParseHeaderFile(sNameFl);

                // Only records with a packet size of 24 are read directly. Others are closed
                // first, then passed to ConversOldECG, and the file it returns is reopened with
                // the same size checks.
                if (patData.nBytesInPocket != 24)
                {
                    fs.Close();
                    fs=null;
                    ConversOldECG fConvHolt = new ConversOldECG(patData, filtrd);// с признаком 24
                    fConvHolt.sFile = sNameFl;

                    // The dialog runs on the UI thread: under Mono a dialog shown from this pool
                    // thread leaves the form's controls bound to it and the load hangs.
                    if ((DialogResult)this.Invoke(new Func<DialogResult>(fConvHolt.ShowDialog)) == DialogResult.OK)
                    {
                        // Both the local name and sNameFile1 take the converted file. Later
                        // reloads and the RR write-back therefore use it.
                        sNameFl = fConvHolt.sFile;
                        sNameFile1 = fConvHolt.sFile;

                        fs = File.OpenRead(sNameFl);
                        nSizeAllData = (int)fs.Length;
                        if (nSizeAllData <= 516 + 1000)
                        {
                            flCloseAlarm = true;
                            throw new System.SystemException("Файл поврежден.");
                        }
                        nSizeAllData = nSizeAllData - 516;
                        patData.ParseHeaderFile(sNameFl);
                    }
                    else
                    {
                        // A cancelled or failed conversion is treated as a damaged record.
                        flCloseAlarm = true;
                        throw new System.SystemException("Ошибка конверсии файла ЭКГ");
                    }
                }

                // The rhythmogram uses the same possibly converted file name.
                rhtGram.sNameFile = sNameFl;
                // Filters are configured and their internal state cleared before any sample passes
                // through them.
                SettingFilterForLoadFile();
                // The RR size is captured before the data is read. A record without an RR array
                // gets its RR complexes calculated and written below; a reload keeps them.
                int nBytesInMassRRold = patData.nBytesInMassRR;
                // Each stored point is nBytesInPocket + 1 bytes. For example, nBytesInPocket 24
                // gives 25-byte packets, and 250,000 data bytes give 10,000 points.
                int nBytesInPocket = patData.nBytesInPocket + 1;
                nMaxPoint = patData.nBytesInData / nBytesInPocket;


                // A record no longer than nSizeFragment seconds is loaded whole from point 0.
                // Otherwise the fragment starts at nFistPointOfFragment and is nSizeFragment
                // seconds long, or shorter if the record ends first. For example, 10 s at 250
                // points per second gives 2500 points.
                if (nMaxPoint <= SettingApp.set.nSizeFragment * patData.nPointInSecond)
                {
                    nFistPointOfFragment = 0;
                    nMaxPointFragment = nMaxPoint;
                }
                else
                {
                    if ((nMaxPoint - nFistPointOfFragment) > (SettingApp.set.nSizeFragment * patData.nPointInSecond))
                    {
                        nMaxPointFragment = SettingApp.set.nSizeFragment * patData.nPointInSecond;
                    }
                    else
                    {
                        nMaxPointFragment = nMaxPoint - nFistPointOfFragment;
                    }
                }

                // 4000 extra points are read past the fragment end, so the buffer has margin
                // beyond the visible fragment.
                int nAdd = 4000;

                // With the example above, (2500 + 4000) * 25 = 162,500 bytes are read from offset
                // 516 + start * 25.
                byte[] m = new byte[(nMaxPointFragment + nAdd) * nBytesInPocket];
                int filePos = 516 + nFistPointOfFragment * nBytesInPocket;
                fs.Seek(filePos, SeekOrigin.Begin);
                fs.Read(m, 0, (nMaxPointFragment + nAdd) * nBytesInPocket);
                fs.Close();
                fs = null;

                // When the fragment reaches the end of the record, every byte after the fragment
                // is zeroed. The extra margin then reads as zero samples.
                if ((nFistPointOfFragment + SettingApp.set.nSizeFragment * patData.nPointInSecond) >= nMaxPoint)
                {
                    for (int n = nMaxPointFragment * nBytesInPocket; n < m.Length; n++) m[n] = 0;
                }

                m_iNumChannels = patData.m_iNumChannels;

                // Interleaved buffer: each point has m_iNumChannels filtered values followed by
                // one slot holding the packet's first byte.
                BufRealDataFragm = new float[(nMaxPointFragment + nAdd) * (m_iNumChannels + 1)];

                // Record length is the total number of points divided by the sample rate, shown as
                // hh:mm:ss. For example, 3725 s shows as 01:02:05.
                long lSizeSekVms = patData.nBytesInData / (patData.nBytesInPocket + 1);
                long lSizeSek = (long)(lSizeSekVms / patData.nPointInSecond);
                long lhh = lSizeSek / 3600;
                long lmm = ((lSizeSek - lhh * 3600) / 60);
                long lss = (lSizeSek % 60);

                LabelRecordTime.Text = lhh.ToString("00") + ":" + lmm.ToString("00") + ":" + lss.ToString("00");

                // Shows the bar at 0, then sets its maximum to the fragment's point count.
                ShowProgress(0, 0);
                ShowProgress(1, nMaxPointFragment);

                double fTemp;
                double[] fChanOld = new double[m_iNumChannels + 1];
                Array.Clear(fChanOld, 0, m_iNumChannels);

                // Points are processed in file order because each channel's filter keeps state
                // from one sample to the next.
                for (int n = 0; n < nMaxPointFragment + nAdd; n++)
                {
                    BufRealDataFragm[n * (m_iNumChannels + 1) + m_iNumChannels] = m[n * nBytesInPocket];
                    for (int k = 0; k < m_iNumChannels; k++)
                    {
                        // Each channel is a 16-bit integer after the packet's first byte, at
                        // offset 1 + 2k. BitConverter reads it in the machine's byte order.
                        short i = BitConverter.ToInt16(m, n * nBytesInPocket + 1 + k * 2);

                        fTemp = i;
                        fChanOld[k] = fTemp;
                        // The sample is filtered in place through that channel's filter chain
                        // before it is stored as a float.
                        filtrd.PushToConteinerFilters(k, ref fTemp);
                        BufRealDataFragm[n * (m_iNumChannels + 1) + k] = (float)fTemp;
                    }
                    // Every 10th point advances the bar by one step of 10, so the bar follows the
                    // point count.
                    if (n % 10 == 0) ShowProgress(2, 0);
                }

                // The R-peak positions are computed with CalcRRcomplex(1) and then written back
                // into the record file.
                if (nBytesInMassRRold == 0) { CalcRRcomplex(1); patData.ChangeFile(sNameFile1); } //если запись не закрывалась новый способ хранения

                nFirstComplexInFragment = 0;

                // Counts the R-peak positions before the fragment start to get the index of the
                // fragment's first complex. For example, positions 100, 600 and 1200 with a start
                // of 1000 give 2.
                if (nFistPointOfFragment > 0) nFirstComplexInFragment = patData.PositionRRcomlexes.Count(n => n < nFistPointOfFragment);

                // The rhythmogram is computed only on the first load. Reloads after filter changes
                // keep it.
                if (flLoadFileYes == false) patData.CalculationRhythmogram();

                // These flags are set last. timerDisp_Tick treats flLoadFileSuccess as the sign
                // that the buffer and RR data are complete.
                flRedyDispLine = true;
                flLoadFileSuccess = true;
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Any failure, including the deliberate throws above, is logged and raises
                // flCloseAlarm for timerDisp_Tick.
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                flCloseAlarm = true;
            }
            finally
            {
                // On every exit path the stream is closed and the progress bar hidden.
                if (fs != null) fs.Close();
                ShowProgress(3, 0);
                GC.Collect();
            }
        }

        /// <summary>
        /// Установка фильтров для анализируемого файла
        /// </summary>
        private void SettingFilterForLoadFile()
        {
            // Both branches clear the 50 Hz and trend bits in the same way and save the result.
            // They differ only in what a pending SetFilter70 does to bit 128.
            if (patData.nTypeDevice == 14)
            {

                // When a record is opened the 50 Hz (1024) and trend (256) bits are cleared and the
                // result is saved; a reload after a filter toggle keeps them. For device 14, a
                // pending SetFilter70 also turns bit 128 on.
                if (!flLoadFileYes) patData.filtr &= 0xfffffbff;
                if (SetFilter70 == true)
                {
                    SetFilter70 = false;
                    patData.filtr |= 0x00000080;
                }
                if (!flLoadFileYes) patData.filtr &= 0xfffffeff;
                SettingApp.set.Filters = patData.filtr;
                SettingApp.set.Save();
            }
            else
            {
                if (!flLoadFileYes) patData.filtr &= 0xfffffbff;
                if (SetFilter70 == true)
                {
                    SetFilter70 = false;
                    // For device types other than 14, a pending SetFilter70 clears bit 128 instead
                    // of setting it. In both branches the request is consumed and reset to false.
                    patData.filtr &= 0xffffff7f;
                }
                if (!flLoadFileYes) patData.filtr &= 0xfffffeff;
                SettingApp.set.Filters = patData.filtr;
                SettingApp.set.Save();
            }

            // Filter state from the previous load is discarded so the new data does not start from
            // old samples.
            filtrd.ClearFiltersAllChanels();
            filtrd.initNoise(5, 10);
            // The trend filter is sized to 3 seconds of points. For example, 500 points per second
            // gives 1500.
            filtrd.InitTrend(patData.nPointInSecond * 3);
            // Two high filters are registered under the bit values 2048 and 4096, the same bits
            // ComboBoxHigh sets.
            filtrd.initHigh(0.0, 2297.5, 2048);
            filtrd.initHigh(0.0, 6395, 4096);
            // The saved mask, with bit 128 and the other bits just adjusted, is passed to
            // SetFilterOnOff, so the filters enabled follow the settings bits.
            filtrd.SetFilterOnOff(255, (int)SettingApp.set.Filters, true);
            filtrd.ReInitFilters();
        }


        /// <summary>
        /// перезагрузка файла - прерывание подгрузки фрагментов
        /// </summary>
        public void ReLoadFile()
        {
            // Does nothing until the first load has succeeded, because flLoadFileYes is set only
            // in timerDisp_Tick. Reloads run one at a time, and the timer shows the traces only
            // once the last queued one has finished.
            if (flLoadFileYes == true)
            {
                // Clearing success first keeps timerDisp_Tick from redrawing with the old buffer.
                flLoadFileSuccess = false;
                // The counter is raised on the UI thread before the work is queued. The timer
                // therefore can never see zero between queueing and the start of the load.
                Interlocked.Increment(ref nReloadsQueued);
                timerDisp.Enabled = true;
                this.Cursor = Cursors.WaitCursor;
                // Each queued reload waits on reloadLock, so two loads never fill BufRealDataFragm
                // at the same time. The counter drops after the lock is released.
                ThreadPool.QueueUserWorkItem(o => { lock (reloadLock) LoadFragmentFile(o); Interlocked.Decrement(ref nReloadsQueued); }, sNameFile1);
            }
        }
        /// <summary>
        /// Serializes LoadFragmentFile calls queued by ReLoadFile.
        /// </summary>
        private readonly object reloadLock = new object();
        /// <summary>
        /// Number of reloads queued and not yet finished. It is changed only through Interlocked
        /// and read by timerDisp_Tick.
        /// </summary>
        private int nReloadsQueued;

        /// <summary>
        ///  Отработка срабатывания таймера задержки прорисовки для экрана
        /// </summary>
        private void timerDisp_Tick(object sender, EventArgs e)
        {
            // The timer is a one-shot poll. Each tick disables it and re-enables it only while
            // loading is still in progress.
            timerDisp.Enabled = false;
            this.Cursor = Cursors.Default;
            // A failure flag from setup or loading ends the session: it is logged, a message is
            // shown and the form closes.
            if (flCloseAlarm == true)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry("Ошибка в файле ЭКГ");
                MessageBox.Show("Ошибка в файле ЭКГ");
                Close();
            }
            else
            {

                // Drawing waits until the load has succeeded and no queued reload remains.
                if (flLoadFileSuccess == true && nReloadsQueued == 0)
                {
                    // Setting flLoadFileYes marks the first load as done. From now on ReLoadFile
                    // reloads, and LoadFragmentFile no longer clears the 50 Hz and trend bits or
                    // rebuilds the rhythmogram.
                    flLoadFileYes = true;

                    //Заголовок окна
                    LabelTimeWrite.Text = String.Format("{0:00}:{1:00} {2:00}-{3:00}-{4:0000}",
                                        patData.WriteHour,
                                        patData.WriteMinute,
                                        patData.WriteDay,
                                        patData.WriteMonth,
                                        patData.WriteYear);

                    this.Text = patData.sPatientName_Born + "   "
                        + patData.sClinic;

                    DispTypeDevice1();// размещение
                    panelProgress.Visible = true;

                    try
                    {

                        // If the scroll range cannot be computed, the error is logged and the
                        // horizontal range falls back to 100.
                        SetScrollBarMaximum();

                    }
                    catch (Exception ex)
                    {
                        DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                        hScrollBar1.Maximum = 100;
                    }

                    // Restores the horizontal position to pBegScreen.
                    hScrollBar1.Value = pBegScreen;

                    // Resyncs the filter controls, because loading may have changed and saved the
                    // filter bits.
                    SetButtonFromFilter();

                    timerTimeOutDisp.Enabled = true;

                    if (flSetFocusFormExpert)
                    {
                        flSetFocusFormExpert = false;
                    }

                    // Only device types other than 14 whose data length, divided by nBytesInPocket
                    // times the sample rate, exceeds 60 get the rhythmogram setup. Otherwise its
                    // controls are hidden.
                    if ((patData.nTypeDevice != 14) && ((patData.nBytesInData / (patData.nBytesInPocket * patData.nPointInSecond)) > 60))
                    {
                        // flBildRhythm limits this setup to the first successful tick. Reloads
                        // skip it.
                        if (flBildRhythm == false)
                        {
                            this.Cursor = Cursors.WaitCursor;
                            if ((patData.nTypeDevice == 13) || (patData.nTypeDevice == 17))
                            {
                                // Shown before the bitmaps are sized: Mono's SplitterPanel reports
                                // a width and height of 0 while its container is hidden.
                                splitContainerRhytmogram.Visible = true;
                                offPanelRhythmBmp = new Bitmap(splitContainerRhytmogram.Panel2.Width, splitContainerRhytmogram.Panel1.Height);
                                offPanelRhythmDC = Graphics.FromImage(offPanelRhythmBmp);

                                offPanelCompressBmp = new Bitmap(this.ClientRectangle.Width - 5, splitContainerRhytmogram.Panel1.Height - hScrollBar3comressChannel.Height);
                                offPanelCompressDC = Graphics.FromImage(offPanelCompressBmp);




                                // The loop runs once and allocates a buffer only for the
                                // configured compressed channel. Its size is one float per
                                // nBytesInPocket bytes of data.
                                for (int nn = SettingApp.set.NumberCompressChannel; nn < SettingApp.set.NumberCompressChannel + 1; nn++)
                                    bfCompressChan[nn] = new float[(int)(patData.nBytesInData / (patData.nBytesInPocket))];



                                // The compressed-channel scroll range is that same count plus 100.
                                // A small step is 1% of the range.
                                hScrollBar3comressChannel.Maximum = (int)(patData.nBytesInData / (patData.nBytesInPocket)) + 100;
                                hScrollBar3comressChannel.SmallChange = (int)(hScrollBar3comressChannel.Maximum / 100);


                                // The compressed channel is filled before the rhythmogram is
                                // drawn.
                                loadBfCompressChan();



                                DrawRhythmogram();

                                // With expert mode saved as on, the report is built straight away
                                // through the menu handler. Otherwise the expert list panel is
                                // hidden.
                                if (SettingApp.set.flExpertOnOff)
                                {
                                    построениеОтчетаToolStripMenuItem_Click(this, EventArgs.Empty);
                                }
                                else
                                {
                                    panelListExpert.Visible = false;
                                }

                                ButtonHolterExecute.Visible = true;
                            }

                            flBildRhythm = true;
                            this.Cursor = Cursors.Default;
                        }
                    }
                    else
                    {
                        btnRhytmoGram.Visible = false;
                        splitContainerRhytmogram.Visible = false;
                        ButtonHolterExecute.Visible = false;
                    }


                    // Redraws the traces for every successful tick, including after reloads.
                    DrawLines();


                }
                else
                {
                    // While loading is still in progress, a loading message is painted and the
                    // timer re-armed to poll again.
                    Font fnt = new Font("Times New Roman", 34.25f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 204);
                    this.CreateGraphics().DrawString("Загрузка данных.", fnt, new SolidBrush(SettingApp.setcolor.TextScreen),
                                                        this.Left + this.Width / 4,
                                                        this.Top + this.Height / 2);
                    timerDisp.Enabled = true;
                }
            }
            // Runs on every tick, whatever the outcome above.
            IsPanelListExpertVisible();
        }


        /// <summary>
        /// Отображение информации в зависимости от прибора
        /// </summary>
        private void DispTypeDevice1()
        {
            // Device type 14 hides the expert, oscilloscope, real-time, navigation, rhythmogram
            // and trend controls and takes its label from the resources. The other branches
            // re-show only the expert, oscilloscope, real-time and navigation controls.
            if (patData.nTypeDevice == 14)
            {
                DropDownButtonRegimExpert.Visible = false;
                ButtonStartOsciloscop.Visible = false;
                btnRhytmoGram.Visible = false;
                просмотрЭКГВРеальномВремениToolStripMenuItem.Visible = false;
                splitContainerRhytmogram.Visible = false;
                навигацияПоЗаписиЭКГToolStripMenuItem.Visible = false;
                устранениеТрендовToolStripMenuItem.Visible = false;
                labelDevice.Text = rm.GetString("SendTelef");
            }
            else if (patData.nTypeDevice == 13)
            {
                DropDownButtonRegimExpert.Visible = true;
                ButtonStartOsciloscop.Visible = true;
                просмотрЭКГВРеальномВремениToolStripMenuItem.Visible = true;   
                навигацияПоЗаписиЭКГToolStripMenuItem.Visible = true;
                // Device type 13 takes its label from the resources; every other type gets a fixed
                // Russian label.
                labelDevice.Text = rm.GetString("Raditele");
            }
            else 
            {
                DropDownButtonRegimExpert.Visible = true;
                ButtonStartOsciloscop.Visible = true;
                просмотрЭКГВРеальномВремениToolStripMenuItem.Visible = true;
                навигацияПоЗаписиЭКГToolStripMenuItem.Visible = true;
                labelDevice.Text = "3-х канальный холтер";
            }
        }
    }
}
