/*
 * Lets the user print or preview a chosen stretch of the ECG, change amplitude and paper-speed
 * scaling, and pick one QRS complex for PQRST analysis in a separate window. The handlers share
 * mode flags on the form (flDispPrintRegion, flDrawPQRSTregion and the oscilloscope flags), the
 * offset of the print region and the scale factors scaleX and nAmplif, and most of them finish by
 * calling DrawLines to repaint. Printing is a two-step toggle in btnPrint_Click: the first call
 * shows the region and the second prints it, or, in holter-only mode, adds it to the report list.
 * PQRST work starts in OnBtnPQRST, then runs through DrawPQRSTwindow, AnalysPQRST and GetXYcomplex
 * to open FormPQRST. A print request from that window comes back through frmpqrst_PrintPageEvent
 * and SetPrintForAnalisPQRST into btnPrint_Click. ProcessCmdKey sends each key to the mode that is
 * active, checking Escape, then oscilloscope, print region, PQRST selection and finally ordinary
 * scrolling.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using HolterExecute;

namespace ECG
{
    public partial class DrawECG1 : Form
    {
        /// <summary>
        /// Acts as a toggle on flDispPrintRegion. When the region is hidden it is shown at offset
        /// 0. When it is already shown it is consumed: it is either added to the report or printed,
        /// and the flag is cleared so the next call shows it again. SetPrintForAnalisPQRST sets the
        /// flag first so that it lands in the consuming branch.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (this.flDispPrintRegion)
            {
                // The flag and the preview menu items are reset before any dialog opens, so the
                // region is gone from the screen whether the user confirms or cancels.
                this.flDispPrintRegion = false;
                this.MenuItemPreview.Enabled = false;
                this.MenuItemPrintPrewiev.Enabled = false;
                // In holter-only mode nothing goes to the printer. After a Yes/No question, the
                // fragment is stored as a pair of sample indices in the patient's report list.
                if (SettingApp.set.flOnlyHolter)
                {
                    if (MessageBox.Show("Программа работает в режиме обработки холтера, поэтому" + "\n\r" + "все документы будут отправлятся не на печать, а в отчет." + "\n\r" + "Добавить в отчет выбранный участок ЭКГ?", "Предупреждение", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Point.X holds the absolute first sample, which is the screen start plus
                        // the fragment start plus the region offset, and Point.Y is X plus
                        // nPrintPoint. For example, pBegScreen 1000, nFistPointOfFragment 0 and
                        // OffsetPrintRegion 50 give X 1050, and with nPrintPoint 2000 they give Y
                        // 3050.
                        this.patData.listFragmentECGinReport.Add(new System.Windows.Point((double) (this.pBegScreen + this.nFistPointOfFragment + this.OffsetPrintRegion), (double) (((this.pBegScreen + this.nFistPointOfFragment) + this.OffsetPrintRegion) + this.nPrintPoint)));
                    }
                    this.DrawLines();
                }
                else
                {
                    // flag records whether printing failed, so that a short error box can follow
                    // the detailed one after the screen is repainted.
                    bool flag = true;
                    this.flDispPrintRegion = false;
                    this.MenuItemPreview.Enabled = false;
                    this.MenuItemPrintPrewiev.Enabled = false;
                    DialogResult result = this.printDialog1.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        try
                        {
                            // The orientation from settings is copied onto the document every
                            // time, so a change made through ButtonSelectPrintPortLand takes
                            // effect on the next print.
                            this.pd.DefaultPageSettings.Landscape = SettingApp.set.flPrintLandscape;
                            // Mono's preview leaves its own preview controller on the document, and
                            // printing through it gives no job, so print through the standard one.
                            if (Type.GetType("Mono.Runtime") != null)
                                this.pd.PrintController = new System.Drawing.Printing.StandardPrintController();
                            this.pd.Print();
                        }
                        catch (Exception exception)
                        {
                            DiagnostMessage.DiagnosticLog.WriteEntry(exception.Message + "\n\r" + exception.StackTrace, EventLogEntryType.Error);
                            MessageBox.Show(exception.Message + "\n\r" + exception.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            flag = false;
                        }
                    }
                    // After printing, or after the dialog is cancelled, the border-drag mode ends
                    // and the on-screen width of the region is reset to the fixed constant for the
                    // current orientation.
                    this.flMoveBorderPrintRegion = false;
                    if (SettingApp.set.flPrintLandscape)
                    {
                        this.widthRegionPrint = widthRegionPrintLanscape;
                    }
                    else
                    {
                        this.widthRegionPrint = widthRegionPrintPortret;
                    }
                    this.DrawLines();
                    if (!flag)
                    {
                        MessageBox.Show(this, "Print error!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            else
            {
                // First press: the region starts at the left edge of the screen. The preview menu
                // items are enabled only when real printing is possible.
                this.flDispPrintRegion = true;
                this.OffsetPrintRegion = 0;
                if (!SettingApp.set.flOnlyHolter)
                {
                    this.MenuItemPreview.Enabled = true;
                    this.MenuItemPrintPrewiev.Enabled = true;
                }
                this.DrawLines();
            }
        }

        /// <summary>
        /// The argument is a sample offset from the screen start, the cx that AnalysPQRST stored.
        /// The region is placed 400 samples to its left and clamped at 0, so 650 gives 250 and 300
        /// gives 0. The flag is set before calling btnPrint_Click so that the call prints instead
        /// of merely showing the region.
        /// </summary>
        private void SetPrintForAnalisPQRST(int offsetPrintArray)
        {
            this.OffsetPrintRegion = offsetPrintArray - 400;
            if (this.OffsetPrintRegion < 0)
            {
                this.OffsetPrintRegion = 0;
            }
            this.flDispPrintRegion = true;
            this.btnPrint_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does anything only while a print region is displayed. It ends region mode the same way
        /// printing does and then opens the modal print preview for the same document.
        /// </summary>
        private void MenuItemPreview_Click(object sender, EventArgs e)
        {
            if (this.flDispPrintRegion)
            {
                this.flDispPrintRegion = false;
                this.MenuItemPreview.Enabled = false;
                this.MenuItemPrintPrewiev.Enabled = false;
                this.flMoveBorderPrintRegion = false;
                if (SettingApp.set.flPrintLandscape)
                {
                    this.widthRegionPrint = widthRegionPrintLanscape;
                }
                else
                {
                    this.widthRegionPrint = widthRegionPrintPortret;
                }
                this.pd.DefaultPageSettings.Landscape = SettingApp.set.flPrintLandscape;
                try
                {
                    // The preview window is sized to the client area of the parent form. Any
                    // failure, including a missing parent form, is logged and shown, and
                    // EscapePrint leaves print mode.
                    this.printPreviewDialog1.Height = this.ParentForm.ClientRectangle.Height;
                    this.printPreviewDialog1.Width = this.ParentForm.ClientRectangle.Width;
                    this.printPreviewDialog1.ShowDialog();
                }
                catch (Exception exception)
                {
                    this.EscapePrint();
                    DiagnostMessage.DiagnosticLog.WriteEntry(exception.Message + "\n\r" + exception.StackTrace, EventLogEntryType.Error);
                    MessageBox.Show(exception.Message + "\n\r" + exception.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void MenuItemPrint_Click(object sender, EventArgs e)
        {
            this.btnPrint_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the print-settings dialog filled from the current settings. Line width, grid width
        /// and grid colour are written back and saved only when the dialog returns OK.
        /// </summary>
        private void настройкиПечатиToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormSetPrint print = new FormSetPrint {
                nLinewidth = SettingApp.set.printpixel,
                nGridwidth = SettingApp.set.GridPrintWidth,
                colorGrid = SettingApp.set.ColorGridPrint
            };
            if (print.ShowDialog() == DialogResult.OK)
            {
                SettingApp.set.printpixel = print.nLinewidth;
                SettingApp.set.GridPrintWidth = print.nGridwidth;
                SettingApp.set.ColorGridPrint = print.colorGrid;
                SettingApp.set.Save();
            }
        }

        /// <summary>
        /// Switches between portrait and landscape in the shared settings and saves them. The
        /// toggle image is image 6 for portrait and image 7 for landscape on both menu items. The
        /// on-screen region width becomes 650 for portrait and 950 for landscape.
        /// </summary>
        private void ButtonSelectPrintPortLand_Click(object sender, EventArgs e)
        {
            if (SettingApp.set.flPrintLandscape)
            {
                SettingApp.set.flPrintLandscape = false;
                this.MenuItemPrintPortLand.Image = this.imageListOn_Off.Images[6];
                this.формаПечатиToolStripMenuItem.Image = this.imageListOn_Off.Images[6];
                this.widthRegionPrint = 650;
            }
            else
            {
                SettingApp.set.flPrintLandscape = true;
                this.MenuItemPrintPortLand.Image = this.imageListOn_Off.Images[7];
                this.формаПечатиToolStripMenuItem.Image = this.imageListOn_Off.Images[7];
                this.widthRegionPrint = 950;
            }
            SettingApp.SettingAppSave();
        }

        /// <summary>
        /// Brings the combo box in line with nAmplif by mapping nAmplif·4 onto an index: 1, 2, 4, 8
        /// and 16 give 0 to 4, so 0.25 selects index 0 and 4 selects index 4. Any other value
        /// leaves the selection unchanged. The text of the selected item is then copied into the
        /// patient data.
        /// </summary>
        private void SetLabelAmplif()
        {
            switch (((int) (this.nAmplif * 4f)))
            {
                case 1:
                    this.ComboBoxAmplif.SelectedIndex = 0;
                    break;

                case 2:
                    this.ComboBoxAmplif.SelectedIndex = 1;
                    break;

                case 4:
                    this.ComboBoxAmplif.SelectedIndex = 2;
                    break;

                case 8:
                    this.ComboBoxAmplif.SelectedIndex = 3;
                    break;

                case 0x10:
                    this.ComboBoxAmplif.SelectedIndex = 4;
                    break;
            }
            this.patData.sAmplif = this.ComboBoxAmplif.SelectedItem.ToString();
        }

        /// <summary>
        /// Each wheel notch doubles or halves the amplitude, clamped to 0.25–4. The setting, the
        /// combo box and the screen are then updated. It does nothing while flScreen is set.
        /// </summary>
        private void OnMouseWheelForm(object sender, MouseEventArgs e)
        {
            if (!this.flScreen)
            {
                if (e.Delta > 0)
                {
                    this.nAmplif *= 2f;
                    if (this.nAmplif > 4f)
                    {
                        this.nAmplif = 4f;
                    }
                    // Amplification stores nAmplif·4: 0.25 gives 1, 0.5 gives 2, 1 gives 4, 4 gives 16.
                    SettingApp.set.Amplification = (int) (this.nAmplif * 4);
                    this.SetLabelAmplif();
                    this.DrawLines();
                }
                if (e.Delta < 0)
                {
                    this.nAmplif /= 2f;
                    if (this.nAmplif < 0.25f)
                    {
                        this.nAmplif = 0.25f;
                    }
                    SettingApp.set.Amplification = (int) (this.nAmplif * 4);
                    this.SetLabelAmplif();
                    this.DrawLines();
                }
            }
        }

        /// <summary>
        /// Inverse of SetLabelAmplif: combo index 0–4 maps to 0.25, 0.5, 1, 2 and 4. The stored
        /// setting is always nAmplif·4.
        /// </summary>
        private void ComboBoxAmplif_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.ComboBoxAmplif.SelectedIndex)
            {
                case 0:
                    this.nAmplif = 0.25f;
                    break;

                case 1:
                    this.nAmplif = 0.5f;
                    break;

                case 2:
                    this.nAmplif = 1f;
                    break;

                case 3:
                    this.nAmplif = 2f;
                    break;

                case 4:
                    this.nAmplif = 4f;
                    break;
            }
            SettingApp.set.Amplification = (int) (this.nAmplif * 4);
            this.patData.sAmplif = this.ComboBoxAmplif.SelectedItem.ToString();
            this.DrawLines();
        }

        /// <summary>
        /// Same mapping as SetLabelAmplif for horizontal scale: scaleX·4 of 1, 2, 4 and 8 (scaleX
        /// 0.25–2) selects speed index 0–3.
        /// </summary>
        private void SetLabelSpeed()
        {
            switch (((int) (this.scaleX * 4f)))
            {
                case 1:
                    this.ComboBoxSpeedPaper.SelectedIndex = 0;
                    break;

                case 2:
                    this.ComboBoxSpeedPaper.SelectedIndex = 1;
                    break;

                case 4:
                    this.ComboBoxSpeedPaper.SelectedIndex = 2;
                    break;

                case 8:
                    this.ComboBoxSpeedPaper.SelectedIndex = 3;
                    break;
            }
            this.patData.sSpeed = this.ComboBoxSpeedPaper.SelectedItem.ToString();
        }

        /// <summary>
        /// num is the number of samples that fit on screen: the client width, less the left panel
        /// and nMaxPointFragment/20, divided by the pixels per sample (scaleX·factorHorzDisp). If
        /// the whole fragment fits, scrolling is turned off. Otherwise the range covers every
        /// sample. With nMaxPointFragment 10000 and scaleX 1, LargeChange is 500 and SmallChange is
        /// 100.
        /// </summary>
        private void SetScrollBarMaximum()
        {
            int num = (int) ((this.ClientRectangle.Width - DrawLinesOnScreen.LeftPanelWidht - this.nMaxPointFragment / 20) / (this.scaleX * DrawLinesOnScreen.factorHorzDisp));
            if (num >= this.nMaxPointFragment)
            {
                this.hScrollBar1.Enabled = false;
            }
            else
            {
                this.hScrollBar1.Maximum = this.nMaxPointFragment;
                this.hScrollBar1.LargeChange = (int) (this.nMaxPointFragment / (20f * this.scaleX));
                this.hScrollBar1.SmallChange = this.nMaxPointFragment / 100;
            }
        }

        /// <summary>
        /// Applies the chosen paper speed (index 0–3 maps to scaleX 0.25–2). It then rescales the
        /// scroll bar only when the fragment is wider than rect at the new scale. A fragment that
        /// fits keeps a plain maximum if it has more than 10 samples.
        /// </summary>
        private void ComboBoxSpeedPaper_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.ComboBoxSpeedPaper.SelectedIndex)
            {
                case 0:
                    this.scaleX = 0.25f;
                    break;

                case 1:
                    this.scaleX = 0.5f;
                    break;

                case 2:
                    this.scaleX = 1f;
                    break;

                case 3:
                    this.scaleX = 2f;
                    break;
            }
            if (this.nMaxPointFragment > this.rect.Width / (this.scaleX * DrawLinesOnScreen.factorHorzDisp))
            {
                this.SetScrollBarMaximum();
            }
            else if (this.nMaxPointFragment > 10)
            {
                this.hScrollBar1.Maximum = this.nMaxPointFragment;
            }
            this.patData.sSpeed = this.ComboBoxSpeedPaper.SelectedItem.ToString();
            this.DrawLines();
        }

        /// <summary>
        /// Halves the horizontal scale, with a lower limit of 0.25, and updates the label, the
        /// scroll range and the screen. OnBtnSpeedUp mirrors it, doubling with an upper limit of 2.
        /// </summary>
        private void OnBtnSpeedDown(object sender, EventArgs e)
        {
            this.scaleX /= 2f;
            if (this.scaleX < 0.25f)
            {
                this.scaleX = 0.25f;
            }
            this.SetLabelSpeed();
            if (this.nMaxPointFragment > this.rect.Width / (this.scaleX * DrawLinesOnScreen.factorHorzDisp))
            {
                this.SetScrollBarMaximum();
            }
            else
            {
                this.hScrollBar1.Maximum = this.nMaxPointFragment;
            }
            this.DrawLines();
        }

        private void OnBtnSpeedUp(object sender, EventArgs e)
        {
            this.scaleX *= 2f;
            if (this.scaleX > 2f)
            {
                this.scaleX = 2f;
            }
            this.SetLabelSpeed();
            if (this.nMaxPointFragment > this.rect.Width / (this.scaleX * DrawLinesOnScreen.factorHorzDisp))
            {
                this.SetScrollBarMaximum();
            }
            else
            {
                this.hScrollBar1.Maximum = this.nMaxPointFragment;
            }
            this.DrawLines();
        }

        /// <summary>
        /// Leaves PQRST selection mode and the R-complex display. It re-enables the scale combo
        /// boxes that OnBtnPQRST disabled and shows the progress panel unless flScreen is set.
        /// </summary>
        private void EscapePQRST()
        {
            this.flDrawPQRSTregion = false;
            this.flDispRcomplex = false;
            if (!this.flScreen)
            {
                this.panelProgress.Visible = true;
            }
            this.ComboBoxAmplif.Enabled = true;
            this.ComboBoxSpeedPaper.Enabled = true;
            this.flSpectrAnalis = 0;
        }

        /// <summary>
        /// Runs only for 24-byte packets from device type 13 or 17, or for any type-14 device.
        /// Other records are left without rhythmogram data.
        /// </summary>
        private void CalcRRcomplex(int LevelRR)
        {
            if ((((this.patData.nBytesInPocket == 0x18) && ((this.patData.nTypeDevice == 13) || (this.patData.nTypeDevice == 0x11))) || (this.patData.nTypeDevice == 14)))
            {
                try
                {
                    this.rhtGram.sNameFile = this.sNameFile1;
                    this.rhtGram.InitRhythmogram(1);
                    this.flCalculationRR = true;
                    if (SettingApp.set.flDispEnergyRR)
                    {
                        int num2 = this.nMaxPointFragment - 1;
                        for (int i = 0; i <= num2; i++)
                        {
                            // Each sample occupies m_iNumChannels+1 floats in BufRealDataFragm.
                            // When energy display is on, slots 10 and 11 of every sample's record
                            // are filled from the rhythmogram's dbf and dbt. AnalysPQRST later
                            // adds slot 10 to channel 1.
                            this.BufRealDataFragm[i * (this.m_iNumChannels + 1) + 10] = (float) this.rhtGram.dbf[i];
                            this.BufRealDataFragm[i * (this.m_iNumChannels + 1) + 11] = (float) this.rhtGram.dbt[i];
                        }
                    }
                }
                catch (Exception exception)
                {
                    DiagnostMessage.DiagnosticLog.WriteEntry(exception.Message + "\n\r" + exception.StackTrace, EventLogEntryType.Error);
                    MessageBox.Show(exception.Message + "\n\r" + exception.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void MenuItemPQRST_Click(object sender, EventArgs e)
        {
            this.OnBtnPQRST(this, EventArgs.Empty);
        }

        /// <summary>
        /// Toggles PQRST selection. Entering it selects the first complex on screen and channel 1,
        /// and locks the scale combo boxes. Leaving it unlocks them and opens the analysis window
        /// for the selected complex.
        /// </summary>
        private void OnBtnPQRST(object sender, EventArgs e)
        {
            if (!this.flDrawPQRSTregion)
            {
                this.flDrawPQRSTregion = true;
                this.m_iCurrSelComplex = this.nCurrComplexScreenBeg;
                this.m_iCurrSelChannel = 1;
                this.panelProgress.Visible = false;
                this.ComboBoxAmplif.Enabled = false;
                this.ComboBoxSpeedPaper.Enabled = false;
                this.DrawLines();
            }
            else
            {
                this.flDrawPQRSTregion = false;
                this.ComboBoxAmplif.Enabled = true;
                this.ComboBoxSpeedPaper.Enabled = true;
                this.DrawPQRSTwindow();
            }
        }

        /// <summary>
        /// Outlines the selected complex in red while selection is active. The sample range from
        /// GetXYcomplex is turned into pixels with the same scaleX·factorHorzDisp factor and
        /// left-panel offset as the trace.
        /// </summary>
        private void DrawPQRSTregion(Graphics g)
        {
            if (this.flDrawPQRSTregion)
            {
                int num;
                try
                {
                    // A complex with an R position of 0 or less has no rectangle drawn.
                    if (this.patData.PositionRRcomlexes[this.m_iCurrSelComplex] > 0)
                    {
                        // The top edge sits 2 px below rect, and also below toolStrip2 when it is
                        // visible. The height runs down to 2 px above the bottom of the client
                        // area.
                        num = this.rect.Y + 2;
                        if (this.toolStrip2.Visible)
                        {
                            num += this.toolStrip2.Height;
                        }
                        this.szPQRSTregion = this.GetXYcomplex(this.m_iCurrSelComplex);
                        g.DrawRectangle(new Pen(Color.Red, 2f), this.szPQRSTregion.cx * this.scaleX * DrawLinesOnScreen.factorHorzDisp + DrawLinesOnScreen.LeftPanelWidht, (float) num, (this.szPQRSTregion.cy - this.szPQRSTregion.cx) * this.scaleX * DrawLinesOnScreen.factorHorzDisp, (float) ((this.ClientRectangle.Height - num) - 2));
                    }
                }
                catch (Exception exception)
                {
                    DiagnostMessage.DiagnosticLog.WriteEntry(exception.Message + "\n\r" + exception.StackTrace, EventLogEntryType.Error);
                    MessageBox.Show(exception.Message + "\n\r" + exception.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // On any drawing error, selection mode is left after the error is reported.
                    this.EscapePQRST();
                }
            }
        }

        /// <summary>
        /// Copies the selected complex out of the interleaved buffer and runs AnalisPQRST on it.
        /// dAllch receives one block of sizeDataBlock values per channel, at offset
        /// channel·sizeDataBlock. Row 12 gets channel 1 plus slot 10 of each sample. Row 12 lies
        /// inside dAllch only when m_iNumChannels is at least 12.
        /// </summary>
        private void AnalysPQRST()
        {
            int num = 0;
            int num4 = 0;
            try
            {
                this.szPQRSTregion = this.GetXYcomplex(this.m_iCurrSelComplex);
                // The screen-relative start is kept before shifting, because
                // SetPrintForAnalisPQRST expects an offset from the screen start.
                this.nPointOffsetPrintForAnalisPQRST = this.szPQRSTregion.cx;
                // GetXYcomplex gives positions relative to pBegScreen. Adding pBegScreen turns
                // them into indices within the fragment buffer. For example, cx 200 with
                // pBegScreen 900 becomes 1100.
                this.szPQRSTregion.cx += this.pBegScreen;
                this.szPQRSTregion.cy += this.pBegScreen;
                this.sizeDataBlock = this.szPQRSTregion.cy - this.szPQRSTregion.cx;
                double[] dAll = new double[this.sizeDataBlock];
                this.dAllch = new double[(this.m_iNumChannels + 1) * this.sizeDataBlock];
                this.anlspqrst = new AnalisPQRST(this.sizeDataBlock);
                num = this.szPQRSTregion.cx;
                while (num < this.szPQRSTregion.cy)
                {
                    dAll[num - this.szPQRSTregion.cx] = this.BufRealDataFragm[num * (this.m_iNumChannels + 1) + 1];
                    num += 1;
                }
                num = this.szPQRSTregion.cx;
                while (num < this.szPQRSTregion.cy)
                {
                    dAll[num - this.szPQRSTregion.cx] += this.BufRealDataFragm[num * (this.m_iNumChannels + 1) + 10];
                    num += 1;
                }
                num = 0;
                while (num < this.m_iNumChannels)
                {
                    num4 = this.szPQRSTregion.cx;
                    while (num4 < this.szPQRSTregion.cy)
                    {
                        this.dAllch[(num * this.sizeDataBlock) + (num4 - this.szPQRSTregion.cx)] = this.BufRealDataFragm[num4 * (this.m_iNumChannels + 1) + num];
                        num4 += 1;
                    }
                    num += 1;
                }
                num = 0;
                while (num < this.sizeDataBlock)
                {
                    this.dAllch[(12 * this.sizeDataBlock) + num] = dAll[num];
                    num += 1;
                }
                // The R peak is passed as an offset inside the copied block, not as a position in
                // the buffer; the R position is of the record, the block of the fragment.
                int offsetRR = this.patData.PositionRRcomlexes[this.m_iCurrSelComplex] - this.nFistPointOfFragment - this.szPQRSTregion.cx;
                this.anlspqrst.SetDataValueC(this.dAllch, offsetRR);
                this.anlspqrst.Analysis_curr(this.sizeDataBlock);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so the caller DrawPQRSTwindow reports the error.
                throw;
            }
        }

        /// <summary>
        /// Analyses the selected complex, leaves selection mode, and opens FormPQRST modally with
        /// the analysis, the raw buffer, the R offset inside the fragment and a free report-image
        /// number. Its events are wired back to this form.
        /// </summary>
        private void DrawPQRSTwindow()
        {
            try
            {
                this.AnalysPQRST();
                this.panelProgress.Visible = true;
                this.flDrawPQRSTregion = false;
                this.DrawLines();
                // Looks for a report image number below 20 whose file is either absent or can be
                // deleted. A delete that throws moves on to the next number. The counter is not
                // reset, so later calls start from the last number found.
                while (this.nNumberSendPicToReport < 20)
                {
                    try
                    {
                        if (File.Exists(SettingApp.WorkDirectory + ("report" + this.nNumberSendPicToReport.ToString() + ".bmp")))
                        {
                            File.Delete(SettingApp.WorkDirectory + ("report" + this.nNumberSendPicToReport.ToString() + ".bmp"));
                        }
                        break;
                    }
                    catch
                    {
                        this.nNumberSendPicToReport += 1;
                    }
                }
                FormPQRST frmpqrst = new FormPQRST(this.anlspqrst, this.BufRealDataFragm, this.patData.PositionRRcomlexes[this.m_iCurrSelComplex] - this.nFistPointOfFragment, this.nNumberSendPicToReport) {
                    Data_Freq = this.patData.nPointInSecond
                };
                // Only the ru-RU culture selects language 1; every other culture selects 0.
                if (SettingApp.set.Lang.Name == "ru-RU")
                {
                    frmpqrst.lang = 1;
                }
                else
                {
                    frmpqrst.lang = 0;
                }
                frmpqrst.SetCurrChannel(this.m_iCurrSelChannel, this.szPQRSTregion.cx, this.szPQRSTregion.cy);
                frmpqrst.SetDataValue(this.dAllch);
                frmpqrst.Text = this.patData.sPatientName_Born;
                frmpqrst.sNameFile = this.sNameFile1;
                frmpqrst.SetPatData(this.patData);
                int num2 = this.m_iNumChannels - 1;
                // Each channel's samples for [cx, cy) are copied into the window's p_dDataValue at
                // channel·sizeDataBlock. This uses the same block layout as dAllch.
                for (int i = 0; i <= num2; i++)
                {
                    for (int j = this.szPQRSTregion.cx; j < this.szPQRSTregion.cy; j++)
                    {
                        frmpqrst.p_dDataValue[(i * this.sizeDataBlock) + (j - this.szPQRSTregion.cx)] = (double) this.BufRealDataFragm[(j * (this.m_iNumChannels + 1)) + i];
                    }
                }
                frmpqrst.FormMinimized += new EventHandler<FormPQRST.FormMinimizedEventArgs>(this.frmpqrst_FormMinimized);
                frmpqrst.MessageRestore += new EventHandler(this.frmpqrst_MessageRestore);
                frmpqrst.PrintPageEvent += new EventHandler(this.frmpqrst_PrintPageEvent);
                frmpqrst.SendPictureToReportEvent += new EventHandler(this.frmpqrst_SendPictureToReportEvent);
                // ShowDialog blocks until the window closes; DrawWin runs only after that.
                frmpqrst.ShowDialog();
                frmpqrst.DrawWin();
            }
            catch (Exception exception2)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(exception2.Message + "\n\r" + exception2.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(exception2.Message + "\n\r" + exception2.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.DrawLines();
            }
        }

        private void frmpqrst_SendPictureToReportEvent(object sender, EventArgs e)
        {
            // Opens the Holter report window modally with the current record, filter, image
            // number, report fragment list and horizontal scale.
            new WinHolterExec(this.patData, this.sNameFile1, this.filtrd, this.nNumberSendPicToReport, null, this.patData.listFragmentECGinReport, this.scaleX).ShowDialog();
        }

        private void frmpqrst_MessageRestore(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        /// <summary>
        /// A print request from the PQRST window closes that window first. It then prints a region
        /// placed around the analysed complex.
        /// </summary>
        private void frmpqrst_PrintPageEvent(object sender, EventArgs e)
        {
            FormPQRST frm = (FormPQRST) sender;
            frm.Close();
            this.SetPrintForAnalisPQRST(this.nPointOffsetPrintForAnalisPQRST);
        }

        /// <summary>
        /// Public wrapper over the formPQRSTMinimized delegate. Handlers subscribed here receive
        /// the minimize notifications that frmpqrst_FormMinimized forwards.
        /// </summary>
        public event EventHandler<FormPQRST.FormMinimizedEventArgs> StartInputAll
        {
            add
            {
                this.formPQRSTMinimized += value;
            }
            remove
            {
                this.formPQRSTMinimized -= value;
            }
        }

        private void frmpqrst_FormMinimized(object sender, FormPQRST.FormMinimizedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            EventHandler<FormPQRST.FormMinimizedEventArgs> handler = this.formPQRSTMinimized;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Returns the sample range of one complex relative to the screen start. cx is the R
        /// position minus half an RR interval, using the previous interval, or the next one for
        /// complex 0, and clamped at 0. cy is R plus three quarters of the next interval. With R
        /// values 1000, 1200 and 1400, a fragment start of 0, pBegScreen 900 and complex 1, this
        /// gives cx 200 and cy 450.
        /// </summary>
        private WinApi32.SIZE GetXYcomplex(int nComplex)
        {
            WinApi32.SIZE szPQRSTregion;
            szPQRSTregion.cx = 0;
            szPQRSTregion.cy = 0;
            try
            {
                if (nComplex == 0)
                {
                    szPQRSTregion.cx = ((this.patData.PositionRRcomlexes[nComplex] - this.nFistPointOfFragment) - this.pBegScreen) - ((this.patData.PositionRRcomlexes[nComplex + 1] - this.patData.PositionRRcomlexes[nComplex]) / 2);
                }
                else
                {
                    szPQRSTregion.cx = ((this.patData.PositionRRcomlexes[nComplex] - this.nFistPointOfFragment) - this.pBegScreen) - ((this.patData.PositionRRcomlexes[nComplex] - this.patData.PositionRRcomlexes[nComplex - 1]) / 2);
                }
                if (szPQRSTregion.cx < 0)
                {
                    szPQRSTregion.cx = 0;
                }
                // This reads complex nComplex+1, so the selected complex must have a successor;
                // the PQRST Right key stops two below nCurrComplexScreenEnd.
                szPQRSTregion.cy = (this.patData.PositionRRcomlexes[nComplex] - this.nFistPointOfFragment) - this.pBegScreen + (((this.patData.PositionRRcomlexes[nComplex + 1] - this.patData.PositionRRcomlexes[nComplex]) * 3) / 4);
            }
            catch (Exception exception1)
            {
                // Any failure, such as an index outside PositionRRcomlexes, reaches callers as a
                // SystemException that wraps the original.
                throw new SystemException("Error", exception1);
            }
            return szPQRSTregion;
        }

        private void ButtonDispRR_Click(object sender, EventArgs e)
        {
            this.flDispRcomplex = !this.flDispRcomplex;
            this.DrawLines();
        }

        /// <summary>
        /// Handles keys in a fixed order. Escape always wins. The oscilloscope branch then takes
        /// every key, the print-region and PQRST branches each take their own keys, and the rest
        /// drive normal scrolling. Returning true marks a key as consumed.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Escape stops the oscilloscope unless flTempStopExpert is set. It then leaves
                // print, PQRST and abnormal-R modes, restores the cursor and restarts
                // timerTimeOutDisp.
                if (!this.flTempStopExpert)
                {
                    this.EscapeDrawLinesOsciloscope();
                }
                this.EscapePrint();
                this.EscapePQRST();
                this.OnOffAbnormalR(false);
                this.Cursor = Cursors.Default;
                this.timerTimeOutDisp.Enabled = true;
                this.DrawLines();
                return true;
            }
            if (this.flDrawOsciloscop && !this.flTempStopExpert)
            {
                switch (keyData)
                {
                    // Space pauses at end of file. Otherwise it signals the expert when expert
                    // mode is on, or toggles the pause.
                    case Keys.Space:
                        if (this.flEndFile)
                        {
                            this.flOsciliscopStopTemp = true;
                        }
                        else if (SettingApp.set.flExpertOnOff)
                        {
                            this.expert.expert_flag = 1;
                        }
                        else
                        {
                            this.flOsciliscopStopTemp = !this.flOsciliscopStopTemp;
                        }
                        break;

                    // The oscilloscope speed steps by one and stays within 8–20.
                    case Keys.Add:
                        if (this.nSpeedMove < 20)
                        {
                            this.nSpeedMove += 1;
                        }
                        break;

                    case Keys.Subtract:
                        if (this.nSpeedMove > 8)
                        {
                            this.nSpeedMove -= 1;
                        }
                        break;
                }
                return true;
            }
            // While the print region is shown outside PQRST mode, Left and Right move the region
            // instead of the trace.
            if (this.flDispPrintRegion && !this.flDrawPQRSTregion)
            {
                switch (keyData)
                {
                    case Keys.Left:
                        // Left moves 8 samples back, with a lower limit of 0.
                        this.OffsetPrintRegion -= 8;
                        if (this.OffsetPrintRegion < 0)
                        {
                            this.OffsetPrintRegion = 0;
                        }
                        this.DispPrintRegion();
                        return true;

                    case Keys.Right:
                        // Right moves on only while the region's right edge (offset in pixels +
                        // 615 − 4) stays left of the client width. The step is 8/scaleX samples,
                        // about 8 pixels, so scaleX 0.5 moves 16 samples.
                        if (((((float) this.OffsetPrintRegion) * DrawLinesOnScreen.factorHorzDisp) * this.scaleX) + 615f - 4f < ((float) this.ClientRectangle.Width))
                        {
                            this.OffsetPrintRegion += (int) (8f / this.scaleX);
                        }
                        this.DispPrintRegion();
                        return true;

                    case (Keys.Control | Keys.W):
                        this.btnComment_Click(this, EventArgs.Empty);
                        return true;

                    case Keys.Return:
                        // Enter prints the shown region, and the key is then also passed to the
                        // base handler because this case breaks instead of returning.
                        this.btnPrint_Click(this, EventArgs.Empty);
                        break;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
            if (this.flDrawPQRSTregion)
            {
                switch (keyData)
                {
                    case Keys.Left:
                        // Selection moves within the complexes on screen, from
                        // nCurrComplexScreenBeg up to nCurrComplexScreenEnd − 2, so that the
                        // selected complex keeps a following one for GetXYcomplex.
                        if (this.m_iCurrSelComplex > this.nCurrComplexScreenBeg)
                        {
                            this.m_iCurrSelComplex -= 1;
                        }
                        this.DrawLines();
                        return true;

                    case Keys.Right:
                        if (this.m_iCurrSelComplex < (this.nCurrComplexScreenEnd - 2))
                        {
                            this.m_iCurrSelComplex += 1;
                        }
                        this.DrawLines();
                        return true;

                    case Keys.Return:
                        // Enter ends selection, as the second OnBtnPQRST call does, but also shows
                        // the progress panel unless flScreen is set.
                        this.flDrawPQRSTregion = false;
                        if (!this.flScreen)
                        {
                            this.panelProgress.Visible = true;
                        }
                        this.ComboBoxAmplif.Enabled = true;
                        this.ComboBoxSpeedPaper.Enabled = true;
                        this.DrawPQRSTwindow();
                        return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
            switch (keyData)
            {
                case Keys.Prior:
                    this.vScrollBar1.Value = 0;
                    this.DrawLines();
                    return true;

                case Keys.Next:
                    this.vScrollBar1.Value = this.vScrollBar1.Maximum;
                    this.DrawLines();
                    return true;

                // Left increases the scroll value by 4 (capped at Maximum) and copies it into
                // pBegScreen. pBegScreen is then limited to nMaxPointFragment − rect.Width/scaleX
                // + 100.
                case Keys.Left:
                    if (this.hScrollBar1.Value < this.hScrollBar1.Maximum)
                    {
                        this.hScrollBar1.Value = Math.Min(this.hScrollBar1.Value + 4, this.hScrollBar1.Maximum);
                    }
                    this.pBegScreen = this.hScrollBar1.Value;
                    if (((float) this.pBegScreen) > ((((float) this.nMaxPointFragment) - (((float) this.rect.Width) / this.scaleX)) + 100f))
                    {
                        this.pBegScreen = (int) ((((float) this.nMaxPointFragment) - (((float) this.rect.Width) / this.scaleX)) + 100f);
                    }
                    this.DrawLines();
                    return true;

                case Keys.Up:
                    // While the expert list is visible, Up and Down go to the base handler so the
                    // list receives them.
                    if (this.panelListExpert.Visible)
                    {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    // The vertical scroll value moves by 2·scaleY and is changed only when the
                    // whole step fits in range.
                    if (this.vScrollBar1.Value >= (2f * this.scaleY))
                    {
                        this.vScrollBar1.Value -= (int) (2f * this.scaleY);
                    }
                    this.DrawLines();
                    return true;

                case Keys.Right:
                    // Right decreases the scroll value by 4 only while it is above 4. pBegScreen
                    // follows it and is kept at 0 or above.
                    if (this.hScrollBar1.Value > 4)
                    {
                        this.hScrollBar1.Value -= 4;
                    }
                    this.pBegScreen = this.hScrollBar1.Value;
                    if (this.pBegScreen < 0)
                    {
                        this.pBegScreen = 0;
                    }
                    this.DrawLines();
                    return true;

                case Keys.Down:
                    if (this.panelListExpert.Visible)
                    {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    if (this.vScrollBar1.Value < (this.vScrollBar1.Maximum - (2f * this.scaleY)))
                    {
                        this.vScrollBar1.Value += (int) (2f * this.scaleY);
                    }
                    this.DrawLines();
                    return true;

                case (Keys.Shift | Keys.Left):
                    this.OnBtnSpeedDown(this, EventArgs.Empty);
                    return true;

                case (Keys.Shift | Keys.Right):
                    this.OnBtnSpeedUp(this, EventArgs.Empty);
                    return true;

                case (Keys.Control | Keys.R):
                    this.ButtonDispRR_Click(this, EventArgs.Empty);
                    return true;

                case (Keys.Control | Keys.N):
                    this.btnComment_Click(this, EventArgs.Empty);
                    return true;

                case ((Keys.Control | Keys.Alt) | Keys.Shift | Keys.S):
                {
                    FormSettingShadow shadow = new FormSettingShadow();
                    shadow.ShowDialog();
                    this.DrawLines();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Toggles grid display and the menu check separately, then saves and repaints. The two
        /// stay in step only if they agree beforehand.
        /// </summary>
        private void menuGridYes_Click(object sender, EventArgs e)
        {
            SettingApp.set.flDispGrid = !SettingApp.set.flDispGrid;
            this.menuGridYes.Checked = !this.menuGridYes.Checked;
            SettingApp.set.Save();
            this.DrawLines();
        }

        /// <summary>
        /// The 1 px and 2 px items act as a pair of radio buttons. Clicking the item that is
        /// already checked does nothing, so nothing is saved again.
        /// </summary>
        private void menuGrid2px_Click(object sender, EventArgs e)
        {
            if (!this.menuGrid2px.Checked)
            {
                this.menuGrid2px.Checked = true;
                this.menuGrid1px.Checked = false;
                SettingApp.set.WidthGrid = 2f;
                SettingApp.set.Save();
                this.DrawLines();
            }
        }

        private void menuGrid1px_Click(object sender, EventArgs e)
        {
            if (!this.menuGrid1px.Checked)
            {
                this.menuGrid1px.Checked = true;
                this.menuGrid2px.Checked = false;
                SettingApp.set.WidthGrid = 1f;
                SettingApp.set.Save();
                this.DrawLines();
            }
        }

        /// <summary>
        /// The toolbar button shares the menu's toggle, so both routes change the same setting.
        /// </summary>
        private void ButtonGridFlag_Click(object sender, EventArgs e)
        {
            this.menuGridYes_Click(this, EventArgs.Empty);
        }
    }
}
