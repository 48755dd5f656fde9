/*
 * Runs the live ECG receive screen. DataInputECG opens the input port, and every timer1 tick polls
 * it, filters each packet through the shared Filterd, stores the channels in the dataPar ring
 * buffer and draws the new stretch of each lead straight onto the form. nRegimInputWriteECG drives
 * a key cycle: Space starts viewing, a second Space starts recording packets to the temporary
 * file, and Space or Escape stops input, which saves the recording and raises EndInput.
 * Rhythmogram supplies R-R intervals for the heart-rate marks, sounds and the per-screen average.
 * The filter, gain and paper-speed menus change filtr, dAmplif and ScaleX, which the next tick
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Diagnostics;
using System.IO.Ports;
using System.Media;

using System.IO;
using DataConvert;
using PatientData;
using DiagnostMessage;
using WinApi32;
using Filter;
using WebDataBase;

namespace ECG
{
    public partial class FormNewRecordECG : Form
    {
        /// <summary>
        /// Backing delegate for the EndInput event. WriteFile invokes it directly after a recording
        /// has been saved.
        /// </summary>
        private System.EventHandler r;
        CultureInfo ci;
        ResourceManager rm;

        /// <summary>
        /// Patient record and recording header shared with Rhythmogram (built from it in Load) and
        /// rewritten to the database file by WriteFile.
        /// </summary>
        PatientData.PatientData patData;
        Rectangle rectScr;
        bool flStart = false;
        /// <summary>
        /// Filter bitmask passed to Filterd. Bits 0x20, 0x40 and 0x80 select the ComboBoxLow entry
        /// and bits 0x800 and 0x1000 the ComboBoxHigh entry. Bit 0x400 follows Filter50HzMetrolog,
        /// and bit 0x100 follows FilterTrendMetrolog and also switches the initHigh arguments in
        /// ReinitAllFilters.
        /// </summary>
        uint filtr = 0;
        /// <summary>
        /// Ring buffer of received samples, one row per packet and one column per channel. Load
        /// sets the row count (MaxSizeBufer) to the parent's client width.
        /// </summary>
        double[,] dataPar;
        /// <summary>
        /// Number of packets returned by the last RxDataPort call. Zero means nothing arrived this
        /// tick, which drives the no-input counter.
        /// </summary>
        int wordStatist = 0;
        /// <summary>
        /// Pixels per data unit vertically. Each sample is drawn as value * factorVertDisp *
        /// dAmplif.
        /// </summary>
        float factorVertDisp;
        /// <summary>
        /// Pixels per sample horizontally at the current paper speed: factorHorzDispTemp * ScaleX.
        /// </summary>
        float factorHorzDisp;
        /// <summary>
        /// Pixels per sample at the base paper speed (ScaleX 1). Load computes it as
        /// horzPx_in_mmDisp * 50 / 400.
        /// </summary>
        float factorHorzDispTemp;
        /// <summary>
        /// Write index into the dataPar rows. It advances by one per packet and wraps at
        /// MaxSizeBufer.
        /// </summary>
        int pLoadData = 0;
        /// <summary>
        /// Read index into dataPar. The tick advances it after drawing, and the write side pushes
        /// it forward when the buffer is full, dropping the oldest row.
        /// </summary>
        int pReadData = 0;
        /// <summary>
        /// Vertical space per displayed lead: the client height divided by the displayed-lead count
        /// plus 1.2. Lead n (from 0) has its baseline at HeightChann * (n + 1) - 20.
        /// </summary>
        float HeightChann = 0;

        /// <summary>
        /// Ring capacity of dataPar in packets. Both indexes wrap modulo this value.
        /// </summary>
        int MaxSizeBufer = 0;
        /// <summary>
        /// Becomes true when the first packets arrive after a start. StopInput saves a recording
        /// only when this is set and recording mode is 2.
        /// </summary>
        bool flStartInput = false;
        /// <summary>
        /// Counts consecutive ticks with no data. After 200 the tick shows the receiver-off message
        /// once.
        /// </summary>
        int cntTaktInput = 0;
        /// <summary>
        /// Set at the end of Load. btnStart_Click refuses to start input until it is true.
        /// </summary>
        bool flLoadSucss = false;
        /// <summary>
        /// Horizontal drawing cursor in samples from the left panel edge. The pixel position is
        /// nLeftPanelWidht + Xpoz * factorHorzDisp.
        /// </summary>
        int Xpoz = 0;
        int XpozTmp = 0;
        /// <summary>
        /// Packets handled while recording (mode 2). Dividing by 400 gives the seconds shown by
        /// DispHR.
        /// </summary>
        int cntPocketsWrite = 0;

        /// <summary>
        /// Set after WriteFile has saved the file; cleared on each new start. PathWriteFile then
        /// holds the saved patient file name.
        /// </summary>
        public bool flInputWriteFileEnd = false;
        public string PathWriteFile;
        /// <summary>
        /// Lead labels, indexed by the channel number that SettingApp.set.ListChannels maps each
        /// display slot to.
        /// </summary>
        string[] s = { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6" };
        /// <summary>
        /// Paper speed relative to 50 units: SpeedPaper / 50. The combo supports 0.25, 0.5, 1 and
        /// 2.
        /// </summary>
        float ScaleX = 0;
        /// <summary>
        /// Latest filtered value of every channel, handed to Rhythmogram once per packet while
        /// recording.
        /// </summary>
        double[] bfRR;
        public int flStartQuckly = 0;

        /// <summary>
        /// R-R detector fed one packet at a time. Its offset property is the delay in packets
        /// before a detected R peak can be placed in the ring buffer.
        /// </summary>
        Rhythmogram rhtGram;

        SoundPlayer SoundRRnormal;
        SoundPlayer SoundRRup;//звук при ЧСС выше границ
        SoundPlayer SoundRRdown;//звук при ЧСС ниже границы
        SoundPlayer SoundInputError;//звук

        /// <summary>
        /// Port reader and temporary-file writer, created in Load with the shared Filterd.
        /// </summary>
        DataConvert.DataInputECG datainp;

        /// <summary>
        /// Name of current port
        /// </summary>
        public string sNameCurrentPort;
        /// <summary>
        /// Public fields for the caller to set before starting; sNameCurrentPort is passed to
        /// StartInputFromCom.
        /// </summary>
        public string sUSBfactory;
        public string sNameFileRestoreWav;
        /// <summary>
        /// Text and colour DrawStringInCenter paints. The text is set by timerTestTon one second
        /// after the form is shown.
        /// </summary>
        string sMessageInCenterScreen;
        Color clrMessageInCenterScreen;

        /// <summary>
        /// Per-channel running sum of scaled samples, indexed by channel number. At each screen
        /// wrap it is divided by nSumPointsInScreen and copied to dataPrev, which is subtracted
        /// from every Y so that leads stay near their baselines.
        /// </summary>
        float[] nMathExpect;
        /// <summary>
        /// Points drawn since the mean was last taken. It is reset when drawing restarts at Xpoz 0.
        /// </summary>
        int nSumPointsInScreen;

        /// <summary>
        /// Режим записи ЭКГ: 0 - не писать; 1 - начало записи; 2 - записывать ЭКГ не блокируя принятые данные (буфер)
        /// </summary>
        int nRegimInputWriteECG;
        bool flFocus = false;

        int nTimeECGcontrol = 0;
        bool flNotInput = false;

        bool DispTrend;
        FormWaitTrend wt;
        bool SoundLoopingUp;
        bool SoundLoopingDown;
        /// <summary>
        /// Packet countdown for the missing-beat alarm. It starts at 12 s (4800 packets) on each
        /// start, resets to 2 s (800) after each beat, and at zero starts the looping high-rate
        /// sound.
        /// </summary>
        int nTaktAlarm;

        /// <summary>
        /// The thread cultures are set before InitializeComponent so that ApplyResources loads the
        /// designer texts in the language chosen in the settings.
        /// </summary>
        public FormNewRecordECG()
        {

            Thread.CurrentThread.CurrentCulture = SettingApp.set.Lang;
            Thread.CurrentThread.CurrentUICulture = SettingApp.set.Lang;

            InitializeComponent();
            helpProvider1.HelpNamespace = @".\telecard_tt.chm";
            patData = new PatientData.PatientData();
        }

        /// <summary>
        /// Событие завершения работы по приему ЭКГ
        /// </summary>
        public event EventHandler EndInput
        {
            // Lock-free subscribe. The new combined delegate is stored only if r still holds the
            // value it was built from; otherwise the loop retries with the current value, so
            // concurrent adds are not lost.
            add
            {
                EventHandler handler = r;
                EventHandler prevHandler;

                do
                {
                    prevHandler = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref r, newHandler, prevHandler);
                }
                while (handler != prevHandler);

            }
            // Lock-free unsubscribe with the same compare-and-retry loop as add. Removing a
            // handler that was never added leaves r unchanged.
            remove
            {
                EventHandler handler = r;
                EventHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref r, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

        /// <summary>
        /// При загрузке формы
        /// </summary>
        private void FormNewRecordECG_Load(object sender, EventArgs e)
        {
            // Load runs after the constructor and does all setup that depends on settings and on
            // ParentForm. ParentForm must be non-null here, so the form has to be shown inside a
            // container form.
            rm = new ResourceManager("ECG.Resource", typeof(FormDBwrite).Assembly);
            ci = CultureInfo.CreateSpecificCulture(SettingApp.set.Lang.Name);
            // The reader gets the same Filterd instance that the tick later uses for
            // PushToTrendFilters, so filter setup done here affects incoming data.
            datainp = new DataConvert.DataInputECG(filtrd, SettingApp.WorkDirectory);

            //Звук RR-контроля
            try
            {
                SoundRRnormal = new SoundPlayer(SettingApp.set.FileSoundRRnorma);
                SoundRRup = new SoundPlayer(SettingApp.set.FileSoundRRup);
                SoundRRdown = new SoundPlayer(SettingApp.set.FileSoundRRdown);

                SoundInputError = new SoundPlayer(SettingApp.set.fileSoundInputError);
            }
            catch
            {
                MessageBox.Show("Файлы звука контроля ЧСС не определены.", "!!!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            rhtGram = new Rhythmogram(patData);

            // Starts from the saved filter mask, then forces bits 0x400 and 0x100 to match their
            // two metrology settings.
            filtr = SettingApp.set.Filters;

            this.Text = rm.GetString("Raditele", ci);
            Icon = ECG.Properties.Resources.QualavanTM_16;
            // Load always resets the saved scroll flag to false, so the menu below always starts
            // in oscilloscope mode.
            SettingApp.set.flScrollNewRecord = false;
            // All timing arithmetic in this form assumes 400 packets per second: seconds, alarm
            // countdowns and the header-based start time.
            patData.nPointInSecond = 400;      //при любом виде АЦП
            MenuItemWriteWav.Enabled = false;

            if (SettingApp.set.Filter50HzMetrolog)
            {
                filtr |= 0x400;
            }
            else
            {
                filtr &= ~(uint)0x400;
            }
            if (SettingApp.set.FilterTrendMetrolog)
            {
                filtr |= 0x100;
            }
            else
            {
                filtr &= ~(uint)0x100;
            }

            // rect keeps the parent's client size. Its width also becomes the ring capacity and
            // the limit for screen wrap and scroll.
            rect.Width = ParentForm.ClientRectangle.Width;
            rect.Height = ParentForm.ClientRectangle.Height;
            factorVertDisp = SettingApp.vertPx_in_mmDisp / 10;//10 - это соответствует 1 мВ
            factorHorzDispTemp = SettingApp.horzPx_in_mmDisp * 50 / patData.nPointInSecond;
            // Example: SpeedPaper 25 gives ScaleX 0.5, so each sample is drawn half as wide as at
            // 50.
            ScaleX = (float)SettingApp.set.SpeedPaper / 50;
            factorHorzDisp = ScaleX * factorHorzDispTemp;
            rectScr = new Rectangle(0, 0, SettingApp.horsize_px, SettingApp.versize_px);

            MaxSizeBufer = rect.Width;
            // Rows = one per pixel of width, columns = 12 channels plus one spare.
            dataPar = new double[MaxSizeBufer, m_iNumChannels + 1];
            flLoadSucss = true;
            // Trend-filter window of 3 s, i.e. 1200 packets at 400 per second.
            filtrd.InitTrend(patData.nPointInSecond * 3);
            ReinitAllFilters();

            bfRR = new double[m_iNumChannels + 1];

            // SetLabelFilter selects the combo entries. When an index changes, the combo's
            // SelectedIndexChanged handler runs and rewrites filtr from that selection.
            SetLabelFilter();

            // The setting is in quarters. Example: Amplification 8 gives dAmplif 2, which
            // SetLabelAmplif shows as combo index 3.
            dAmplif = SettingApp.set.Amplification / ((double)4);
            SetLabelAmplif();
            SetLabelSpeed();
            nMathExpect = new float[m_iNumChannels];

            if (SettingApp.set.flScrollNewRecord)
            {
                скроллингToolStripMenuItem.Checked = true;
                осцилографToolStripMenuItem.Checked = false;
            }
            else
            {
                скроллингToolStripMenuItem.Checked = false;
                осцилографToolStripMenuItem.Checked = true;
            }
        }

        private void FormNewRecordECG_Shown(object sender, EventArgs e)
        {
            // Colours are applied here rather than in Load. Menu items get scheme colours only for
            // a non-zero ColorShema.
            this.BackColor = SettingApp.setcolor.BackGround;

            if (SettingApp.set.ColorShema != 0)
            {
                MenuItemWrite.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemWrite.ForeColor = SettingApp.setcolor.MenuForeColor;
                MenuItemWriteWav.BackColor = SettingApp.setcolor.MenuBack;
                MenuItemWriteWav.ForeColor = SettingApp.setcolor.MenuForeColor;

                отображениеКаналовToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                отображениеКаналовToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                режимОтображенияToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                режимОтображенияToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                фВЧToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                фВЧToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                фнчToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                фнчToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                осцилографToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                осцилографToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                скроллингToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                скроллингToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                звукToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                звукToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
            }

            // Starts a one-shot, one-second delay before the start prompt is drawn in the centre.
            timerTestTon.Enabled = true;
        }



        private void FormNewRecordECG_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the port even if input is still running. No recording is saved on this path.
            datainp.StopInputFromComPort(); //Отключили COM-порт
        }

        private void timerTestTon_Tick(object sender, EventArgs e)
        {
            // Disabled first so the prompt is drawn only once.
            timerTestTon.Enabled = false;
            sMessageInCenterScreen = rm.GetString("StartStop", ci);
            clrMessageInCenterScreen = SettingApp.setcolor.TextScreen;
            DrawStringInCenter();
        }

        /// <summary>
        /// Collects patient details before recording. Clearing flWithoutDlgWriteFile makes
        /// WriteFile pre-fill its dialog with them; StopInput sets the flag back to true.
        /// </summary>
        private void MenuItemWrite_Click(object sender, EventArgs e)
        {
            FormDBwrite frmDbWrite = new FormDBwrite();
            if (frmDbWrite.ShowDialog() == DialogResult.OK)
            {
                patData.sNamePatient = frmDbWrite.sNamePatient;
                patData.sClinic = frmDbWrite.sClinica;
                patData.BornDay = frmDbWrite.nBornDay;
                patData.BornMonth = frmDbWrite.nBornMonth;
                patData.BornYear = frmDbWrite.nBornYear;
                patData.sGender = frmDbWrite.sGender;
                patData.sKodSearch = frmDbWrite.sShortDiagn;
                patData.sComment = frmDbWrite.sComment;
                patData.sClinic = frmDbWrite.sClinica;
                patData.sAssistent = frmDbWrite.sAssistent;
                patData.sHeight = frmDbWrite.sHeight;
                patData.sWeight = frmDbWrite.sWeight;
                patData.sArterialPressure = frmDbWrite.sArterPress;
                flWithoutDlgWriteFile = false;
            }
        }
        /// <summary>
        /// Определение отображаемых при приеме ЭКГ каналов
        /// </summary>
        private void отображениеКаналовToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormSetDispInputChann frm = new FormSetDispInputChann();
            frm.ShowDialog();
        }
        /// <summary>
        /// Отображение ЭКГ в режиме осциллографа
        /// </summary>
        private void осцилографToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the saved flag changes here. The tick reads SettingApp.set.flScrollNewRecord on
            // every pass, so the mode switches immediately, even during input.
            скроллингToolStripMenuItem.Checked = false;
            осцилографToolStripMenuItem.Checked = true;
            SettingApp.set.flScrollNewRecord = false;
            SettingApp.set.Save();
        }
        /// <summary>
        /// Отображение ЭКГ в режиме скроллинга
        /// </summary>
        private void скроллингToolStripMenuItem_Click(object sender, EventArgs e)
        {
            скроллингToolStripMenuItem.Checked = true;
            осцилографToolStripMenuItem.Checked = false;
            SettingApp.set.flScrollNewRecord = true;
            SettingApp.set.Save();
        }
        /// <summary>
        /// Всегда отображается текущее значение фильтра.
        /// </summary>
        private void SetLabelFilter()
        {

            // Mask 0x181E picks the high-pass bits (0x800, 0x1000) plus bits 0x2-0x10. If any of
            // 0x2-0x10 is set, no case matches and ComboBoxHigh keeps its selection.
            uint f = (uint)filtr & 0x181Eu;
            switch (f)
            {
                case 0x800:
                    ComboBoxHigh.SelectedIndex = 1;
                    break;
                case 0x1000:
                    ComboBoxHigh.SelectedIndex = 2;
                    break;
                case 0:
                    ComboBoxHigh.SelectedIndex = 0;
                    break;
            }
            // Mask 0xE0 picks the low-pass group. Only one bit of 0x20, 0x40 or 0x80 matches a
            // case; a combination leaves the combo unchanged.
            f = (uint)filtr & 0xE0u;
            switch (f)
            {
                case 0x20:
                    ComboBoxLow.SelectedIndex = 1;
                    break;
                case 0x40:
                    ComboBoxLow.SelectedIndex = 2;
                    break;
                case 0x80:
                    ComboBoxLow.SelectedIndex = 3;
                    break;
                case 0:
                    ComboBoxLow.SelectedIndex = 0;
                    break;
            }
        }
        /// <summary>
        /// Фильтр нижних частот combobox. Т.е. если выбран непустой фильтр, то нижняя частота фильтра устанавливается соответственно.
        /// </summary>

        private void ComboBoxLow_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mask 0x1D1F clears the low-pass group (0x20, 0x40, 0x80), bit 0x200 and everything
            // above 0x1FFF. Index 0 therefore leaves no low-pass bit set.
            uint k = 0x1D1F;
            filtr &= k;
            switch (ComboBoxLow.SelectedIndex)
            {
                case 1:
                    filtr |= 0x20;
                    break;
                case 2:
                    filtr |= 0x40;
                    break;
                case 3:
                    filtr |= 0x80;
                    break;
            }
            // Rebuilds every channel filter from the new mask. SetLabelFilter then shows the
            // resulting state; the selection is unchanged, so no second event is raised.
            ReinitAllFilters();
            SetLabelFilter();
            flFocus = true;
        }

        /// <summary>
        /// Фильтр верних частот combobox. Т.е. если выбран непустой фильтр, то верхняя частота фильтра устанавливается соответственно.
        /// </summary>

        private void ComboBoxHigh_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mask 0x5E1 keeps bits 0x400, 0x100, the low-pass group and 0x1, and clears 0x800,
            // 0x1000, 0x2-0x10 and 0x200. Example: filtr 0x0C20 with index 2 becomes 0x0420, then
            // 0x1420.
            uint k = 0x5E1;
            filtr &= k;
            switch (ComboBoxHigh.SelectedIndex)
            {
                case 1:
                    filtr |= 0x800;
                    break;
                case 2:
                    filtr |= 0x1000;
                    break;
            }
            ReinitAllFilters();
            SetLabelFilter();
            flFocus = true;
        }

        private void ReinitAllFilters()
        {
            // Two fixed coefficients, one for the 0x800 high-pass variant and one for the 0x1000
            // variant.
            double[] Bufer = new double[] { 2297.5, 6395 };
            // Order matters: clear all channels, set the high-pass parameters, apply the on/off
            // mask, then reinitialise.
            filtrd.ClearFiltersAllChanels();
            if ((filtr & 0x100) != 0)
            {
                // With the trend bit 0x100 set, the first initHigh argument is 0; otherwise it is
                // 500 times the coefficient.
                filtrd.initHigh(0, Bufer[0], 0x800);
                filtrd.initHigh(0, Bufer[1], 0x1000);
            }
            else
            {
                filtrd.initHigh(Bufer[0] * 500, Bufer[0], 0x800);
                filtrd.initHigh(Bufer[1] * 500, Bufer[1], 0x1000);
            }
            // The mask is applied with 255 as the first argument.
            filtrd.SetFilterOnOff(255, (int)filtr, true);
            filtrd.ReInitFilters();
        }

        /// <summary>
        /// Установка отображения значения амплитуды
        /// </summary>
        private void SetLabelAmplif()
        {
            // dAmplif * 4 is 1, 2, 4, 8 or 16 for the five supported gains, which map to combo
            // indexes 0 to 4. Any other value leaves the combo unchanged.
            switch ((int)(dAmplif * 4))
            {
                case 1:
                    ComboBoxAmplif.SelectedIndex = 0;
                    break;
                case 2:
                    ComboBoxAmplif.SelectedIndex = 1;
                    break;
                case 4:
                    ComboBoxAmplif.SelectedIndex = 2;
                    break;
                case 8:
                    ComboBoxAmplif.SelectedIndex = 3;
                    break;
                case 16:
                    ComboBoxAmplif.SelectedIndex = 4;
                    break;
            }
        }

        /// <summary>
        /// Колесо мыши. Если мы находимся в любой точке кадра ЭКГ и выбран вариант, то изменяем амплитуду.
        /// </summary>
        private void OnMouseWheelForm(object sender, MouseEventArgs e)
        {
            // Each notch up doubles the gain and each notch down halves it, clamped to the 0.25 to
            // 4 range of the combo. Example: 4 then up stays 4.
            if (e.Delta > 0)
            {
                dAmplif = dAmplif * 2;
                if (dAmplif > 4) dAmplif = 4;
            }
            else
                if (e.Delta < 0)
                {
                    dAmplif = dAmplif / 2;
                    if (dAmplif < (0.25)) dAmplif = 0.25;
                }
            SetLabelAmplif();
        }

        private void ComboBoxAmplif_MouseHover(object sender, EventArgs e)
        {
            flFocus = true;
        }


        /// <summary>
        /// The chosen gain takes effect on the next drawn segment. The calibration pulse height
        /// follows it at the next screen wrap.
        /// </summary>
        private void ComboBoxAmplif_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (ComboBoxAmplif.SelectedIndex)
            {
                case 0:
                    dAmplif = (0.25);
                    break;
                case 1:
                    dAmplif = (0.5);
                    break;
                case 2:
                    dAmplif = 1;
                    break;
                case 3:
                    dAmplif = 2;
                    break;
                case 4:
                    dAmplif = 4;
                    break;
            }
            flFocus = true;
        }



        private void SetLabelSpeed()
        {
            // ScaleX * 4 is 1, 2, 4 or 8 for speeds 0.25, 0.5, 1 and 2. Other SpeedPaper values
            // leave the combo unchanged.
            switch ((int)(ScaleX * 4))
            {
                case 1:
                    ComboBoxSpeedPaper.SelectedIndex = 0;
                    break;
                case 2:
                    ComboBoxSpeedPaper.SelectedIndex = 1;
                    break;
                case 4:
                    ComboBoxSpeedPaper.SelectedIndex = 2;
                    break;
                case 8:
                    ComboBoxSpeedPaper.SelectedIndex = 3;
                    break;
            }
        }

        private void ComboBoxSpeedPaper_MouseHover(object sender, EventArgs e)
        {
            flFocus = true;
        }

        private void ComboBoxSpeedPaper_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Xpoz is rescaled so that Xpoz * ScaleX, and so the pixel position, stays the same.
            // Example: Xpoz 100 at ScaleX 1 switched to index 3 becomes 50 at ScaleX 2.
            switch (ComboBoxSpeedPaper.SelectedIndex)
            {
                case 0:
                    Xpoz = (int)(Xpoz * ScaleX / 0.25F);
                    ScaleX = 0.25F;
                    break;
                case 1:
                    Xpoz = (int)(Xpoz * ScaleX / 0.5F);
                    ScaleX = 0.5F;
                    break;
                case 2:
                    Xpoz = (int)(Xpoz * ScaleX / 1);
                    ScaleX = 1;
                    break;
                case 3:
                    Xpoz = (int)(Xpoz * ScaleX / 2);
                    ScaleX = 2;
                    break;
            }
            factorHorzDisp = factorHorzDispTemp * ScaleX;
            flFocus = true;
        }

        int StartInputData()
        {
            string sNameFileEmulation = null;
            // In test-port mode the user may pick a WAV file to emulate the device. Cancelling
            // passes null.
            if (SettingApp.set.flTestPort)
            {
                DlgListWavFiles dlgListWavFiles = new DlgListWavFiles();
                dlgListWavFiles.nTypeDevice = nTypeDevice;
                if (dlgListWavFiles.ShowDialog() == DialogResult.OK)
                {
                    sNameFileEmulation = dlgListWavFiles.sNameFile;
                }
            }
            // Returns 0 on success. btnStart_Click maps 2, 3, 4 and 5 to specific messages and any
            // other non-zero value to the COM-port error.
            return datainp.StartInputFromCom(sNameCurrentPort, SettingApp.set.nBaudRateTM, nTypeDevice, sNameFileEmulation);
        }


        /// <summary>
        /// Окончание приема ЭКГ по любой возможности
        /// </summary>
        private void StopInput()
        {
            try
            {
                // The polling timer and flStart are cleared first so no tick reads data while the
                // port closes.
                timer1.Enabled = false;
                flStart = false;
                StopSoundAlarm();
                datainp.StopInputFromComPort();//Отключили COM-порт
                int nSec = cntPocketsWrite / patData.nPointInSecond;
                // Saves only if packets actually arrived and the user had switched to recording
                // mode 2. In mode 1 nothing is kept.
                if (flStartInput && (nRegimInputWriteECG == 2))
                {
                    WriteFile();
                }

                flWithoutDlgWriteFile = true;
                // The one-shot redraw timer clears the trace shortly after stopping and repaints
                // the centre message.
                timerDrawStopInp.Enabled = true;
                timerDrawStopInp.Start();
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            // Reset outside the try, so a failed stop still returns Space to the start state and
            // re-enables the speed combo.
            nRegimInputWriteECG = 0;
            ComboBoxSpeedPaper.Enabled = true;
        }

        private void timerDrawStopInp_Tick(object sender, EventArgs e)
        {
            // Stops itself, so it fires only once per StopInput call.
            timerDrawStopInp.Stop();
            timerDrawStopInp.Enabled = false;
            DrawStringInCenter();
        }


        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // One handler toggles input: called while running it stops, otherwise it resets
                // all per-run state and starts.
                if (flStart)
                {
                   StopInput();
                }
                else
                {
                    // Counts displayed leads from bits 0-11 of BitDispInputChannels.
                    // FillNameChannel and the tick use this count to split the height.
                    m_iNumChannelsDisp = 0;
                    int nbit = 1;
                    factorHorzDisp = (factorHorzDispTemp * ScaleX);

                    // Speed is locked during input and re-enabled by StopInput.
                    ComboBoxSpeedPaper.Enabled = false;
                    patData.nPointInSecond = 400;      //при любом виде АЦП
                    for (int i = 0; i < m_iNumChannels; i++)
                    {
                        if ((SettingApp.set.BitDispInputChannels & nbit) != 0)
                        {
                            m_iNumChannelsDisp++;
                        }
                        nbit *= 2;
                        nMathExpect[i] = 0;
                    }
                    try
                    {
                        // Refreshes the sound files in case the settings changed. An error here
                        // (including a null player) is ignored.
                        SoundRRnormal.SoundLocation = SettingApp.set.FileSoundRRnorma;
                        SoundRRdown.SoundLocation = SettingApp.set.FileSoundRRdown;
                        SoundRRup.SoundLocation = SettingApp.set.FileSoundRRup;
                    }
                    catch
                    {
                    }

                    timerTestTon.Enabled = false;
                    pLoadData = 0;
                    pReadData = 0;
                    nTimeECGcontrol = 0;
                    FillNameChannel();
                    flStartInput = false;
                    flNotInput = false;
                    flInputWriteFileEnd = false;
                    cntTaktInput = 0;
                    cntPocketsWrite = 0;

                    DispTrend = true;
                    // Mode 1 means showing data without recording; Space switches it to 2. Data
                    // are written and R-R intervals computed only in mode 2.
                    nRegimInputWriteECG = 1;//начало записи ЭКГ
                    int nSec = cntPocketsWrite / patData.nPointInSecond;
                    Xpoz = 0;
                    nSumPointsInScreen = 0;
                    // Gives 12 s (4800 packets) before the first missing-beat alarm.
                    nTaktAlarm = patData.nPointInSecond * 12;
                    int startError = 0;
                    nCntTaktDispMessageStartWrite = 0;
                    flReadyWiteTemp = false;
                    cntTimePlaeInputError = 0;
                    flTimePlaeInputError = false;
                    flIntervInputError = false;
                    cntIntervInputError = 0;

                    if (flLoadSucss)
                    {

                        startError = StartInputData();
                        if (startError == 0)
                        {
                            // Filters, R-R lists and heart-rate sums are reset only after the port
                            // opened. timer1 is enabled last, once all state is ready.
                            ReinitAllFilters();
                            patData.IntervalRRcomlexes.Clear();
                            patData.PositionRRcomlexes.Clear();
                            patData.WidthRRcomlexes.Clear();
                            patData.nNumberRRComplex = 0;

                            rhtGram.InitPreprocessing(0);
                            dSumScreenHR = 0;
                            nVertexScreen = 0;
                            flStart = true;
                            pointRRinMassiveData = -1;

                            timer1.Enabled = true;
                            timer1.Start();

                        }
                        else
                            switch (startError)
                            {
                                case 4:
                                    MessageBox.Show(rm.GetString("ErrCOM", ci), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                case 3:
                                    MessageBox.Show(rm.GetString("errCreatefileTmp", ci), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                case 2:
                                    MessageBox.Show(rm.GetString("errCreateTread", ci), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                case 5:
                                    MessageBox.Show(rm.GetString("erropengsm", ci), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                default:
                                    MessageBox.Show(rm.GetString("ErrCOM", ci), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                            }
                    }
                    else
                        MessageBox.Show(rm.GetString("ErrTimer", ci), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }


        /// <summary>
        /// Запись файла ЭКГ из временного файла
        /// </summary>
        private void WriteFile()
        {
            FileStream fsWrite;
            try
            {
                // The file is opened only to read its length.
                fsWrite = File.OpenRead(SettingApp.WorkDirectory + "temp.dat");
                int fileLength = (int)fsWrite.Length;
                fsWrite.Close();
                // Files of 540 bytes or less are rejected with a logged message and nothing is
                // saved.
                if (fileLength > 540)            //минимально допустимый размер незначащей ЭКГ
                {
                    patData.ParseHeaderFile(SettingApp.WorkDirectory + "temp.dat");
                    DateTime dt = System.DateTime.Now;    //обратное преобразование (определение времени начала приема)
                    // The file holds a 516-byte header, then packets of nBytesInPocket + 1 bytes
                    // at 400 per second. The length therefore gives the recording time, and
                    // subtracting it from now gives the start time. Example with nBytesInPocket
                    // 24: 600516 bytes give 600000 / (25 * 400) = 60 s.
                    long nSec = (fileLength - 516) / ((patData.nBytesInPocket + 1) * patData.nPointInSecond);
                    TimeSpan ts = new TimeSpan(nSec * TimeSpan.TicksPerSecond);
                    dt = dt.Subtract(ts);
                    FormDBwrite fDBw = new FormDBwrite();
                    fDBw.WriteYear = dt.Year;
                    fDBw.WriteMonth = dt.Month;
                    fDBw.WriteDay = dt.Day;
                    fDBw.WriteHour = dt.Hour;
                    fDBw.WriteMinute = dt.Minute;

                    // Pre-fills patient fields only if MenuItemWrite collected them during this
                    // run; otherwise the dialog starts empty apart from the computed date and
                    // time.
                    if (!flWithoutDlgWriteFile)
                    {
                        fDBw.sNamePatient = patData.sNamePatient;
                        fDBw.nBornDay = patData.BornDay;
                        fDBw.nBornMonth = patData.BornMonth;
                        fDBw.nBornYear = patData.BornYear;
                        fDBw.sShortDiagn = patData.sKodSearch;
                        fDBw.sGender = patData.sGender;
                        fDBw.sClinica = patData.sClinic;
                        fDBw.sAssistent = patData.sAssistent;
                        fDBw.sComment = patData.sComment;
                        fDBw.sHeight = patData.sHeight;
                        fDBw.sWeight = patData.sWeight;
                        fDBw.sArterPress = patData.sArterialPressure;
                    }
                    // Cancelling the dialog discards the recording: no file is written and
                    // EndInput is not raised.
                    if (fDBw.ShowDialog() == DialogResult.OK)
                    {
                        patData.sNamePatient = fDBw.sNamePatient;
                        patData.sClinic = fDBw.sClinica;
                        patData.BornDay = fDBw.nBornDay;
                        patData.BornMonth = fDBw.nBornMonth;
                        patData.BornYear = fDBw.nBornYear;
                        patData.sGender = fDBw.sGender;
                        patData.sKodSearch = fDBw.sShortDiagn;
                        patData.sComment = fDBw.sComment;
                        patData.sClinic = fDBw.sClinica;
                        patData.sAssistent = fDBw.sAssistent;
                        patData.sHeight = fDBw.sHeight;
                        patData.sWeight = fDBw.sWeight;
                        patData.sArterialPressure = fDBw.sArterPress;
                        patData.sCommentLarg = "";

                        patData.m_iNumChannels = m_iNumChannels;
                        // Data size excludes the 516-byte header described above.
                        patData.nBytesInData = fileLength - 516;

                        patData.sNamePatient = fDBw.sNamePatient;
                        patData.sClinic = fDBw.sClinica;
                        patData.PositionRRcomlexes.Clear();
                        patData.WidthRRcomlexes.Clear();
                        patData.IntervalRRcomlexes.Clear();


                        // A non-empty returned path replaces the database path before the file is
                        // written.
                        string sNewPath = TestListPatient.testCountPatient(SettingApp.set.DataBasePath, SettingApp.set.nMaxPtientDB);
                        if ((sNewPath != null) && (sNewPath != "")) SettingApp.set.DataBasePath = sNewPath;

                        Cursor = Cursors.WaitCursor;
                        patData.ReWriteFile(Path.Combine(SettingApp.WorkDirectory, "temp.dat"));
                        Cursor = Cursors.Default;
                        PathWriteFile = patData.FullNameFilePatient;
                        flInputWriteFileEnd = true;
                        // Raises EndInput only after PathWriteFile and flInputWriteFileEnd are
                        // set, so handlers can read them.
                        r(this, EventArgs.Empty);
                    }
                }
                else
                {
                    DiagnosticLog.WriteEntry("Слишком короткий файл при приеме, сохранить невозможно.", EventLogEntryType.Error);
                    System.Windows.Forms.MessageBox.Show("Слишком короткий файл при приеме, сохранить невозможно.", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }

            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Stops both alarm sounds and clears their looping flags. Any exception, such as a player
        /// that was never created, is swallowed.
        /// </summary>
        private void StopSoundAlarm()
        {
            try
            {
                SoundRRdown.Stop();
                SoundLoopingDown = false;
                SoundRRup.Stop();
                SoundLoopingUp = false;
            }
            catch
            {
                ;
            }
        }

        private bool flDispMessageStartWrite = false;
        int nCntTaktDispMessageStartWrite = 0;
        /// <summary>
        /// Set when the trend filter first returns a result. Writing to the temporary file waits
        /// for it.
        /// </summary>
        bool flReadyWiteTemp = false;

        /// <summary>
        /// flTimePlaeInputError mutes the input-error sound for 80 drawing passes after it played.
        /// flIntervInputError and cntIntervInputError require more than 5 consecutive bad points
        /// before it plays.
        /// </summary>
        bool flTimePlaeInputError = false;
        int cntTimePlaeInputError = 0;
        bool flIntervInputError = false;
        int cntIntervInputError = 0;

        int nStepSec = 0;//счетчик секунд

        /// <summary>
        /// Sum of R-R intervals and number of beats since the last screen wrap. DispHR averages
        /// them, then resets them.
        /// </summary>
        int dSumScreenHR = 0;
        int nVertexScreen = 0;
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopped on entry so no new tick runs while this one works or shows a message box.
            // Every exit path restarts it except the receive-error exit, which stops input.
            timer1.Stop();

            if (!flStart)
            {
                timer1.Start();
                return;
            }

            nTimeECGcontrol++;
            int nCntNewPointsInBufer = 0;
            Graphics g = this.CreateGraphics();
            int j, i;
            uint nfilter = 0;
            int xy = 0;
            Color clrRR = SettingApp.setcolor.Line;

            // Fills bfInpPar with wordStatist packets of MAX_CHANELLS doubles each. Element 0 of a
            // packet goes to the extra filter channel, and elements 1-12 are the leads.
            int nResultRx = datainp.RxDataPort(ref bfInpByte, ref bfInpPar, ref wordStatist);
            // -1 is treated as a failure of the temporary file: the user is told, input stops and
            // the tick ends without restarting the timer.
            if (nResultRx == -1)
            {
                flStartInput = false;
                timer1.Enabled = false;
                System.Windows.Forms.MessageBox.Show(rm.GetString("errCreatefileTmp", ci), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                StopInput();
                g.Dispose();
                return;
            }

            if (wordStatist != 0)//Если есть пришли данные
            {

                // Clears and relabels the screen once, when the first packets arrive after a
                // start.
                if (!flStartInput)
                {
                    FillNameChannel();
                    flStartInput = true;
                }
                cntTaktInput = 0;
                flNotInput = false;
                double dTempChannel = 0;
                // Output block for the temporary file: 32 bytes per packet. Byte 0 is a flag (0x04
                // when the extra channel's value exceeds 30, else 0x03), and bytes 1-24 are the
                // twelve filtered leads as Int16 in BitConverter byte order.
                byte[] bfTempByte = new byte[wordStatist * 32];
                for (j = 0; j < wordStatist; j++)
                {
                    for (i = 0; i < m_iNumChannels; i++)
                    {
                        dataPar[pLoadData, i] = bfInpPar[j * MAX_CHANELLS + i + 1];
                        if (nTypeDevice == 2)
                        {
                            // Filters the sample in place. The Int16 cast then truncates the
                            // filtered value before it is stored.
                            nfilter = (uint)filtrd.PushToTrendFilters(i, ref dataPar[pLoadData, i], ref dTempChannel, 46);
                            bfRR[i] = dataPar[pLoadData, i];
                            Int16 temp = (Int16)dataPar[pLoadData, i];
                            Byte[] bt = System.BitConverter.GetBytes(temp);
                            bfTempByte[j * 32 + 1 + i * 2] = bt[0];
                            bfTempByte[j * 32 + 1 + i * 2 + 1] = bt[1];

                        }
                    }
                    // The extra element 0 is filtered into dTempD[j]. nfilter keeps only the last
                    // call's result, and zero means the filter produced no output yet.
                    nfilter = (uint)filtrd.PushToTrendFilters(m_iNumChannels, ref bfInpPar[j * MAX_CHANELLS], ref dTempD[j], 46);
                    if (nfilter != 0)
                    {
                        if (dTempD[j] > 30)//!!! ТЕМПЕРАТУРА
                        {
                            bfTempByte[j * 32] = 0x04;
                        }
                        else
                        {
                            bfTempByte[j * 32] = 0x03;
                        }
                        flReadyWiteTemp = true;
                        if (nRegimInputWriteECG == 2)//если сразу писать или после накопления 1минуты
                        {
                            // A positive return is taken as a new R-R interval in milliseconds. It
                            // is used only if dTempD for this packet is below 10.
                            int rt = rhtGram.PushDataForCalcRR(bfRR);
                            if ((rt > 0) && (dTempD[j] < 10))//если небольшая ошибка в данных, то отображаем R-R-интерваал
                            {
                                xy = rt;
                                if (xy > 0)
                                {
                                    nTaktAlarm = patData.nPointInSecond * 2;

                                    // Unread packets in the ring, with wrap. Example: capacity
                                    // 1000, read 990, write 10 gives 1000 - 990 + 10 = 20.
                                    nCntNewPointsInBufer = (pLoadData >= pReadData) ? (pLoadData - pReadData) : (MaxSizeBufer - pReadData + pLoadData);
                                    if (nCntNewPointsInBufer > rhtGram.offset)
                                    {
                                        // The R peak lies rhtGram.offset packets behind the write
                                        // index. Its row is remembered so the drawing loop can
                                        // mark it; it is set only if that row is still unread.
                                        if (pLoadData >= rhtGram.offset) pointRRinMassiveData = pLoadData - rhtGram.offset;
                                        else pointRRinMassiveData = MaxSizeBufer - rhtGram.offset + pLoadData;
                                    }

                                    dSumScreenHR += xy;
                                    nVertexScreen++;
                                    
                                    if (SettingApp.set.flControlRRinput)
                                    {
                                        try
                                        {
                                            // Example: 800 ms gives 75 beats per minute. Below or
                                            // equal to BorderRRdown uses the low colour and sound,
                                            // at or above BorderRRup the high ones, otherwise the
                                            // normal ones.
                                            int hr = 60000 / xy;

                                            if (SettingApp.set.BorderRRdown >= hr)
                                            {
                                                clrRR = SettingApp.set.colorMetkaRRdown;

                                                if (SettingApp.set.flSoundRRdown)
                                                {
                                                    try
                                                    {
                                                        SoundRRdown.Play();
                                                    }
                                                    catch (Exception exp)
                                                    {
                                                        // A sound that fails to play is switched off in the
                                                        // saved settings, so later beats do not retry it.
                                                        SettingApp.set.flSoundRRdown = false;
                                                        SettingApp.set.Save();
                                                        DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                                                    }
                                                }
                                            }
                                            else
                                                if (SettingApp.set.BorderRRup <= hr)
                                                {
                                                    clrRR = SettingApp.set.colorMetkaRRup;
                                                    if (SettingApp.set.flSoundRRup)
                                                    {
                                                        try
                                                        {
                                                            SoundRRup.Play();
                                                        }
                                                        catch (Exception exp)
                                                        {
                                                            SettingApp.set.flSoundRRup = false;
                                                            SettingApp.set.Save();
                                                            DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    clrRR = SettingApp.set.colorMetkaRRnormal;

                                                    // A normal beat stops any looping alarm started by
                                                    // the missing-beat countdown.
                                                    if (SoundLoopingUp == true || SoundLoopingDown == true)
                                                    {
                                                        StopSoundAlarm();
                                                    }
                                                    if (SettingApp.set.flSoundRRnorma)
                                                    {
                                                        try
                                                        {
                                                            SoundRRnormal.Play();
                                                        }
                                                        catch (Exception exp)
                                                        {
                                                            SettingApp.set.flSoundRRnorma = false;
                                                            SettingApp.set.Save();
                                                            DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                                                        }
                                                    }
                                                }
                                        }
                                        catch (Exception exp)
                                        {
                                            DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                                        }
                                    }
                                }
                            }
                            else
                                if ((SettingApp.set.flControlRRinput) && (bfInpPar[0] == 3))//синус и не новый сокращ
                                {
                                    try
                                    {
                                        if (!SoundLoopingUp)
                                        {
                                            nTaktAlarm--;
                                            if (nTaktAlarm == 0)
                                            {
                                                StopSoundAlarm();

                                                SoundRRup.PlayLooping();
                                                SoundLoopingUp = true;
                                                nTaktAlarm = patData.nPointInSecond * 2;
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                                    }
                                }
                            cntPocketsWrite++;
                            // Every 400 recorded packets nStepSec becomes the elapsed whole
                            // seconds.
                            if (cntPocketsWrite % patData.nPointInSecond == 0)
                            {
                                nStepSec = cntPocketsWrite / patData.nPointInSecond;
                            }
                        }

                        // The write index wraps. When it catches up with the read index the oldest
                        // row is dropped by moving the read index too.
                        pLoadData = (pLoadData + 1) % MaxSizeBufer;
                        if (pLoadData == pReadData)
                            pReadData = (pReadData + 1) % MaxSizeBufer;
                    }
                }
                try
                {
                    // Without filter output the tick shows the wait-trend window once per start,
                    // then returns before writing or drawing; the packets stay in the ring.
                    if (nfilter == 0)//пришла ошибка по температуре
                    {
                        if (DispTrend)
                        {
                            wt = new FormWaitTrend();
                            wt.Show();
                            DispTrend = false;
                        }
                        g.Dispose();
                        timer1.Start();
                        return;
                    }

                    if ((flReadyWiteTemp == true) && (nRegimInputWriteECG == 2))
                    {
                        // Packets are written only in recording mode and once filter output has
                        // started.
                        datainp.WriteFileTempECG(bfTempByte, wordStatist);
                    }

                    try
                    {
                        // The wait window is closed once it has focus. The empty catch covers the
                        // case where it was never created or is already closed.
                        if (wt.Focused)
                        {
                            wt.Close();
                        }
                    }
                    catch { ;}//закрываем формочку DispTrend
                }
                catch (Exception exp)
                {
                    DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                }

                // Recomputed after loading. Only packets older than rhtGram.offset are drawn, so
                // an R mark can be placed on a point that has not been drawn yet.
                nCntNewPointsInBufer = (pLoadData >= pReadData) ? (pLoadData - pReadData) : (MaxSizeBufer - pReadData + pLoadData);
                if (nCntNewPointsInBufer > rhtGram.offset)
                {
                    nCntNewPointsInBufer -= rhtGram.offset;
                    // Fewer than four drawable points wait for the next tick.
                    if (nCntNewPointsInBufer > 3)
                    {
                        if (Xpoz == 0)
                        {

                            // At the left edge the first strip is erased and the calibration
                            // column and the panel edge line are redrawn. Otherwise a 20-pixel
                            // strip just ahead of the cursor is erased.
                            using (SolidBrush brBack = new SolidBrush(SettingApp.setcolor.BackGround))
                                g.FillRectangle(brBack,
                                    nLeftPanelWidht + Xpoz * factorHorzDisp, 0, 20, rect.Height);
                            using (SolidBrush brMv = new SolidBrush(SettingApp.setcolor.mVbackground))
                                g.FillRectangle(brMv, nLeftPanelWidht - 12, 0, 12, rect.Height);
                            using (Pen penLine = new Pen(SettingApp.setcolor.Line, 1))
                                g.DrawLine(penLine, nLeftPanelWidht, 0, nLeftPanelWidht, rect.Height);
                        }
                        else
                        {

                            using (SolidBrush brBack = new SolidBrush(SettingApp.setcolor.BackGround))
                                g.FillRectangle(brBack,
                          4 + nLeftPanelWidht + Xpoz * factorHorzDisp, 0, 20, rect.Height);
                        }
                        int yTm = rect.Bottom - 40;
                        if (flTimePlaeInputError == true)//отсекаем звук если про ошибку уже дважды проигрывали
                        {
                            cntTimePlaeInputError++;
                            if (cntTimePlaeInputError > 80)
                            {
                                cntTimePlaeInputError = 0;
                                flTimePlaeInputError = false;
                            }
                        }
                        // Quality strip along the bottom: red where the extra channel exceeded 30,
                        // light grey otherwise. Each grey point resets the consecutive-error
                        // count.
                        for (j = 0; j < nCntNewPointsInBufer; j++)//вывод полоски качества приема
                        {
                            if (dTempD[j] > 30)
                            {
                                g.DrawLine(Pens.Red, (nLeftPanelWidht + (Xpoz + j) * factorHorzDisp),
                                    yTm, nLeftPanelWidht + (Xpoz + j) * factorHorzDisp, rect.Bottom);
                                try
                                {
                                    if ((SettingApp.set.flSoundInputError) && (!flTimePlaeInputError))
                                    {
                                        if (!flIntervInputError)
                                        {
                                            cntIntervInputError++;
                                            if (cntIntervInputError > 5)
                                            {
                                                flIntervInputError = true;//правее есть 5 точек с этой проблемой
                                            }
                                        }
                                        else
                                        {
                                            flTimePlaeInputError = true;
                                            SoundInputError.Play();
                                        }
                                    }
                                }
                                catch (Exception exp)
                                {
                                    DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                                    System.Windows.Forms.MessageBox.Show(exp.Message + "\n\r" + exp.StackTrace + "\n\rЗвуковой контроль отключен", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                    SettingApp.set.flSoundInputError = false;
                                    SettingApp.set.Save();
                                }
                            }
                            else
                            {
                                g.DrawLine(Pens.LightGray, (nLeftPanelWidht + (Xpoz + j) * factorHorzDisp),
                                    yTm, nLeftPanelWidht + (Xpoz + j) * factorHorzDisp, rect.Bottom);
                                cntIntervInputError = 0;
                                flIntervInputError = false;
                            }
                        }


                        //ЭКГ

                        int channelNo;
                        int channelMask = 1;
                        int ii = 0;
                        // Walks the 12 display slots. ListChannels maps a slot to a channel
                        // number, and that number's bit in BitDispInputChannels decides whether it
                        // is drawn; ii counts drawn leads from the top.
                        for (i = 0; i < m_iNumChannels; i++)//бежим по всем ВОЗМОЖНЫМ каналам
                        {
                            channelNo = int.Parse(SettingApp.set.ListChannels[i]);
                            channelMask = 1 << channelNo;
                            if ((SettingApp.set.BitDispInputChannels & (short)channelMask) != 0)
                            {
                                j = 0;
                                PointF[] pf = new PointF[nCntNewPointsInBufer];


                                // Each lead starts reading at the same pReadData, so all leads
                                // draw the same packets.
                                int nTempReadData = pReadData;
                                for (; j < nCntNewPointsInBufer; j++)
                                {
                                    pf[j].X = nLeftPanelWidht + (Xpoz + j) * factorHorzDisp;
                                    if (Xpoz == 0)
                                    {
                                        if (nSumPointsInScreen == 0) nMathExpect[channelNo] = 0;
                                        else nMathExpect[channelNo] /= nSumPointsInScreen;
                                        dataPrev[channelNo] = nMathExpect[channelNo];
                                        nSumPointsInScreen = 0;
                                    }
                                    nMathExpect[channelNo] += (float)(dataPar[nTempReadData, channelNo] * factorVertDisp * dAmplif);
                                    // Y is the lead baseline minus the scaled sample minus the
                                    // stored mean offset. Screen Y grows downward, so larger
                                    // values are drawn higher.
                                    pf[j].Y = (HeightChann * (ii + 1)) - 20 - (float)(dataPar[nTempReadData, channelNo] * factorVertDisp * dAmplif) - (float)(dataPrev[channelNo]);
                                    // Draws a 4-pixel tick in the beat colour at the top when the
                                    // R peak row is reached, then clears it so it is drawn once.
                                    if ((nTempReadData == pointRRinMassiveData) && (SettingApp.set.flControlRRinput)) //нашли R-зубец в сигнале
                                    {

                                        using (Pen penRR = new Pen(clrRR, 4))
                                            g.DrawLine(penRR, pf[j].X, 0, pf[j].X, 20);
                                        pointRRinMassiveData = -1;
                                    }
                                    nTempReadData = (nTempReadData + 1) % MaxSizeBufer;
                                }
                                // Line width setting 3 draws a plain polyline. Any other value
                                // draws a smoothed curve twice, the shadow pen under the line pen.
                                if (SettingApp.set.flLineWidht == 3)
                                {
                                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                                    g.DrawLines(p, pf);
                                }
                                else
                                {
                                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                    g.DrawCurve(ps, pf);
                                    g.DrawCurve(p, pf);
                                }
                                // At each screen start the calibration pulse is drawn at the
                                // lead's first Y, 100 data units high at the current gain. Its X
                                // coordinates come from FillNameChannel.
                                if (Xpoz == 0)
                                {
                                    HeightChann = rect.Height / (m_iNumChannelsDisp + 1.2F);  // рисуем масштабы напряжения
                                    pN[0].Y = pf[0].Y;
                                    pN[1].Y = pf[0].Y;
                                    pN[2].Y = pf[0].Y - factorVertDisp * 100 * (float)dAmplif;
                                    pN[3].Y = pf[0].Y - factorVertDisp * 100 * (float)dAmplif;
                                    pN[4].Y = pf[0].Y;
                                    pN[5].Y = pf[0].Y;
                                    using (Pen penMv = new Pen(SettingApp.setcolor.mVForeColor, 2))
                                        g.DrawLines(penMv, pN);
                                }
                                ii++;
                            }
                        }
                        nSumPointsInScreen += nCntNewPointsInBufer;
                        XpozTmp = Xpoz;
                        // Advances by one less than the points drawn, and Xpoz advances by the
                        // same amount, so the last point becomes the first of the next segment and
                        // the trace has no gaps.
                        for (i = 0; i < (j - 1); i++)     //задвинули конец чтения буфера на длину нарисованного кадра
                        {
                            pReadData = (pReadData + 1) % MaxSizeBufer;
                        }
                        // Scroll mode: once the cursor passes 94% of the width, ScrollDC shifts
                        // the drawn area left by the new segment's width and the cursor steps
                        // back, so new data keep appearing at the right.
                        if (SettingApp.set.flScrollNewRecord)       //Режим скроллинга
                        {
                            //сдвиг новых данных в левую часть кадра с усечением
                            RECT Rct;
                            IntPtr hfg = g.GetHdc();
                            Rct.left = nLeftPanelWidht;
                            Rct.top = 0;
                            Rct.right = rect.Right + 48;
                            Rct.bottom = rect.Height;
                            Xpoz += j - 1;
                            int iXpoz = (int)((j - 1) * factorHorzDisp);
                            if ((Xpoz * factorHorzDisp) > (rect.Width * 0.94F))
                            {
                                User32.ScrollDC(hfg, -iXpoz, 0, ref Rct, ref Rct, 0, 0);
                                Xpoz -= (j - 1);
                            }
                            g.ReleaseHdc(hfg);
                        }
                        else
                        {
                            Xpoz += (j - 1);
                            // Oscilloscope mode: past the right edge the cursor wraps to 0 and
                            // DispHR prints the screen summary.
                            if ((Xpoz * factorHorzDisp) > rect.Width)
                            {
                                Xpoz = 0;
                                DispHR();
                            }
                        }
                    }
                }
            }
            else//нет поступлениния данных, проверяем не был ли приемник выключен
                if (!flNotInput)
                {
                    cntTaktInput++;
                    // After 200 empty ticks the screen is cleared and the three-line message is
                    // drawn once. The flag stays set until new data arrive.
                    if (cntTaktInput > 200)
                    {
                        flNotInput = true;
                        g.Clear(SettingApp.setcolor.BackGround);
                        g.DrawString(rm.GetString("notinput1", ci), fMid, Brushes.Red, this.Left + this.Width / 4, this.Top + this.Height / 8);
                        g.DrawString(rm.GetString("notinput2", ci), fMid, Brushes.Red, this.Left + this.Width / 4, this.Top + this.Height / 8 + this.Height / 8);
                        g.DrawString(rm.GetString("notinput3", ci), fMid, Brushes.Red, this.Left + this.Width / 4, this.Top + this.Height / 8 + this.Height / 8 + this.Height / 8);
                    }
                }


            g.Dispose();
            timer1.Start();
        }

        private void DispHR()
        {
            try
            {
                Graphics g = this.CreateGraphics();

                // In viewing mode 1 a warning is drawn that nothing is saved. In recording mode
                // the average rate and elapsed seconds are drawn.
                if (nRegimInputWriteECG != 2)
                {
                    g.DrawString("ЭКГ не сохраняется!", fBig, new SolidBrush(SettingApp.setcolor.TextScreen),
                        rect.Right / 3, rect.Bottom / 2 - 20);
                }
                else
                {
                    string str;
                    if ((dSumScreenHR > 0) && (nVertexScreen > 0))
                    {
                        // Average rate from the screen's beats. Example: three intervals totalling
                        // 2400 ms give 800 ms and 75; integer division applies.
                        str = string.Format("{0:00}", 60000 / (dSumScreenHR / nVertexScreen));
                        g.DrawString(str, fBig, new SolidBrush(SettingApp.setcolor.TextScreen), rect.Right - 100, 10);
                    }
                    int sec = cntPocketsWrite / patData.nPointInSecond;
                    int yTime = rect.Bottom - 70;
                    g.DrawString(rm.GetString("TimeECG", ci) + sec.ToString() + "сек",
                        fMid, new SolidBrush(SettingApp.setcolor.TextScreen), rect.Right - 300, yTime);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
            }
            // Sums reset after each screen, so each average covers one screen only.
            dSumScreenHR = 0;
            nVertexScreen = 0;
        }


        private void DrawStringInCenter()
        {
            Graphics g = this.CreateGraphics();
            // Clears the whole form. With no message set yet, only the clear happens.
            g.Clear(SettingApp.setcolor.BackGround);
            if (sMessageInCenterScreen != null)
            {
                // Position is computed from the form's Left, Top and size.
                g.DrawString(sMessageInCenterScreen, fBig,
                    new SolidBrush(clrMessageInCenterScreen),
                    this.Left + this.Width / 8, this.Top + this.Height / 2);
            }
        }


        private void FormNewRecordECG_Paint(object sender, PaintEventArgs e)
        {
            // Repaints only while stopped. During input the trace exists only as incremental
            // drawing, and a repaint would not restore it.
            if (!flStart)
                DrawStringInCenter();
        }

        private void FillNameChannel()
        {

            Rectangle rectangleToFill = new Rectangle(0, 0, nLeftPanelWidht, rect.Height);
            LinearGradientBrush lgb = new LinearGradientBrush(rectangleToFill, SettingApp.setcolor.BackGround, Color.Gray, LinearGradientMode.Horizontal);

            Graphics g = this.CreateGraphics();
            g.Clear(SettingApp.setcolor.BackGround);
            g.FillRectangle(lgb, rectangleToFill);
            g.FillRectangle(new SolidBrush(SettingApp.setcolor.ChannelForeColor), nLeftPanelWidht - 1, 0, 1, rect.Height);

            int nbit = 1;
            int channelNo = 0;
            int nDrawingChanne = 0;
            // Same height formula as the tick, so the labels line up with the lead baselines.
            HeightChann = rect.Height / (m_iNumChannelsDisp + 1.2F);
            for (int i = 0; i < m_iNumChannels; i++)
            {
                channelNo = int.Parse(SettingApp.set.ListChannels[i]);

                nbit = 1 << channelNo;
                if ((SettingApp.set.BitDispInputChannels & (short)nbit) != 0)
                {
                    g.DrawString(s[channelNo], new System.Drawing.Font("Courier", 10, FontStyle.Bold), new SolidBrush(SettingApp.setcolor.ChannelForeColor), 0, (nDrawingChanne + 1) * HeightChann - 20);
                    // X coordinates of the six-point calibration step: flat, rise, top, fall,
                    // flat, ending at the panel edge. The tick sets the Y values per lead.
                    pN[0].X = nLeftPanelWidht - 12;//рисуем масштабы напряжения
                    pN[1].X = nLeftPanelWidht - 10;
                    pN[2].X = nLeftPanelWidht - 10;
                    pN[3].X = nLeftPanelWidht - 4;
                    pN[4].X = nLeftPanelWidht - 4;
                    pN[5].X = nLeftPanelWidht;
                    nDrawingChanne++; //счетчик нарисованных каналов
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {

            switch (keyData)
            {
                // Escape stops input (saving if recording) and is consumed even when nothing is
                // running.
                case Keys.Escape:
                    
                        if (flStart)
                        {
                            StopInput();
                        }
                        return true;

                case Keys.Space:
                    // Space starts in mode 0, moves mode 1 to recording mode 2, and in mode 2
                    // calls the toggle again, which stops input and saves.
                    if ((nRegimInputWriteECG == 0) || (nRegimInputWriteECG == 2))//если окончание
                    {
                         btnStart_Click(this, EventArgs.Empty);
                    }
                    else
                        if (nRegimInputWriteECG == 1)
                        {
                            nRegimInputWriteECG = 2;//идет запись
                        }
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        private void звукToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (звукToolStripMenuItem.Checked)
            {
                звукToolStripMenuItem.Checked = false;
            }
            else
            {
                звукToolStripMenuItem.Checked = true;
            }
            // The menu check mark is the source of the saved input-error sound setting, which the
            // tick checks before playing.
            SettingApp.set.flSoundInputError = звукToolStripMenuItem.Checked;
            SettingApp.set.Save();
        }
    }
}
