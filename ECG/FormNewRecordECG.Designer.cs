using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Filter;

namespace ECG
{
    partial class FormNewRecordECG
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);


        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNewRecordECG));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuItemWrite1 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemWriteWav = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemDB = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemWrite = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.отображениеКаналовToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.режимОтображенияToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.осцилографToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.скроллингToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.звукToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.фнчToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ComboBoxLow = new System.Windows.Forms.ToolStripComboBox();
            this.фВЧToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ComboBoxHigh = new System.Windows.Forms.ToolStripComboBox();
            this.ComboBoxAmplif = new System.Windows.Forms.ToolStripComboBox();
            this.ComboBoxSpeedPaper = new System.Windows.Forms.ToolStripComboBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.panel1 = new System.Windows.Forms.Panel();
            this.timerTestTon = new System.Windows.Forms.Timer(this.components);
            this.timerDrawStopInp = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.MenuBar;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemWrite1,
            this.MenuItemDB,
            this.настройкиToolStripMenuItem,
            this.MenuItemFilter,
            this.ComboBoxAmplif,
            this.ComboBoxSpeedPaper});
            this.menuStrip1.Name = "menuStrip1";
            this.helpProvider1.SetShowHelp(this.menuStrip1, ((bool)(resources.GetObject("menuStrip1.ShowHelp"))));
            // 
            // MenuItemWrite1
            // 
            this.MenuItemWrite1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemWriteWav});
            this.MenuItemWrite1.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.MenuItemWrite1.MergeIndex = 0;
            this.MenuItemWrite1.Name = "MenuItemWrite1";
            resources.ApplyResources(this.MenuItemWrite1, "MenuItemWrite1");
            // 
            // MenuItemWriteWav
            // 
            this.MenuItemWriteWav.Name = "MenuItemWriteWav";
            resources.ApplyResources(this.MenuItemWriteWav, "MenuItemWriteWav");
            // 
            // MenuItemDB
            // 
            this.MenuItemDB.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemWrite});
            this.MenuItemDB.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.MenuItemDB.MergeIndex = 1;
            this.MenuItemDB.Name = "MenuItemDB";
            resources.ApplyResources(this.MenuItemDB, "MenuItemDB");
            // 
            // MenuItemWrite
            // 
            resources.ApplyResources(this.MenuItemWrite, "MenuItemWrite");
            this.MenuItemWrite.Name = "MenuItemWrite";
            this.MenuItemWrite.Click += new System.EventHandler(this.MenuItemWrite_Click);
            // 
            // настройкиToolStripMenuItem
            // 
            this.настройкиToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.отображениеКаналовToolStripMenuItem,
            this.режимОтображенияToolStripMenuItem,
            this.звукToolStripMenuItem});
            this.настройкиToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.настройкиToolStripMenuItem.MergeIndex = 4;
            this.настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
            resources.ApplyResources(this.настройкиToolStripMenuItem, "настройкиToolStripMenuItem");
            // 
            // отображениеКаналовToolStripMenuItem
            // 
            this.отображениеКаналовToolStripMenuItem.Name = "отображениеКаналовToolStripMenuItem";
            resources.ApplyResources(this.отображениеКаналовToolStripMenuItem, "отображениеКаналовToolStripMenuItem");
            this.отображениеКаналовToolStripMenuItem.Click += new System.EventHandler(this.отображениеКаналовToolStripMenuItem_Click);
            // 
            // режимОтображенияToolStripMenuItem
            // 
            this.режимОтображенияToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.осцилографToolStripMenuItem,
            this.скроллингToolStripMenuItem});
            this.режимОтображенияToolStripMenuItem.Name = "режимОтображенияToolStripMenuItem";
            resources.ApplyResources(this.режимОтображенияToolStripMenuItem, "режимОтображенияToolStripMenuItem");
            // 
            // осцилографToolStripMenuItem
            // 
            this.осцилографToolStripMenuItem.Name = "осцилографToolStripMenuItem";
            resources.ApplyResources(this.осцилографToolStripMenuItem, "осцилографToolStripMenuItem");
            this.осцилографToolStripMenuItem.Click += new System.EventHandler(this.осцилографToolStripMenuItem_Click);
            // 
            // скроллингToolStripMenuItem
            // 
            this.скроллингToolStripMenuItem.Name = "скроллингToolStripMenuItem";
            resources.ApplyResources(this.скроллингToolStripMenuItem, "скроллингToolStripMenuItem");
            this.скроллингToolStripMenuItem.Click += new System.EventHandler(this.скроллингToolStripMenuItem_Click);
            // 
            // звукToolStripMenuItem
            // 
            this.звукToolStripMenuItem.Name = "звукToolStripMenuItem";
            resources.ApplyResources(this.звукToolStripMenuItem, "звукToolStripMenuItem");
            this.звукToolStripMenuItem.Click += new System.EventHandler(this.звукToolStripMenuItem_Click);
            // 
            // MenuItemFilter
            // 
            this.MenuItemFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.фнчToolStripMenuItem,
            this.фВЧToolStripMenuItem});
            resources.ApplyResources(this.MenuItemFilter, "MenuItemFilter");
            this.MenuItemFilter.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.MenuItemFilter.MergeIndex = 5;
            this.MenuItemFilter.Name = "MenuItemFilter";
            // 
            // фнчToolStripMenuItem
            // 
            this.фнчToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ComboBoxLow});
            this.фнчToolStripMenuItem.Name = "фнчToolStripMenuItem";
            resources.ApplyResources(this.фнчToolStripMenuItem, "фнчToolStripMenuItem");
            // 
            // ComboBoxLow
            // 
            resources.ApplyResources(this.ComboBoxLow, "ComboBoxLow");
            this.ComboBoxLow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxLow.Items.AddRange(new object[] {
            resources.GetString("ComboBoxLow.Items"),
            resources.GetString("ComboBoxLow.Items1"),
            resources.GetString("ComboBoxLow.Items2"),
            resources.GetString("ComboBoxLow.Items3")});
            this.ComboBoxLow.Name = "ComboBoxLow";
            this.ComboBoxLow.SelectedIndexChanged += new System.EventHandler(this.ComboBoxLow_SelectedIndexChanged);
            // 
            // фВЧToolStripMenuItem
            // 
            this.фВЧToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ComboBoxHigh});
            this.фВЧToolStripMenuItem.Name = "фВЧToolStripMenuItem";
            resources.ApplyResources(this.фВЧToolStripMenuItem, "фВЧToolStripMenuItem");
            // 
            // ComboBoxHigh
            // 
            resources.ApplyResources(this.ComboBoxHigh, "ComboBoxHigh");
            this.ComboBoxHigh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxHigh.Items.AddRange(new object[] {
            resources.GetString("ComboBoxHigh.Items"),
            resources.GetString("ComboBoxHigh.Items1"),
            resources.GetString("ComboBoxHigh.Items2")});
            this.ComboBoxHigh.Name = "ComboBoxHigh";
            this.ComboBoxHigh.SelectedIndexChanged += new System.EventHandler(this.ComboBoxHigh_SelectedIndexChanged);
            // 
            // ComboBoxAmplif
            // 
            this.ComboBoxAmplif.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ComboBoxAmplif, "ComboBoxAmplif");
            this.ComboBoxAmplif.Items.AddRange(new object[] {
            resources.GetString("ComboBoxAmplif.Items"),
            resources.GetString("ComboBoxAmplif.Items1"),
            resources.GetString("ComboBoxAmplif.Items2"),
            resources.GetString("ComboBoxAmplif.Items3"),
            resources.GetString("ComboBoxAmplif.Items4")});
            this.ComboBoxAmplif.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ComboBoxAmplif.MergeIndex = 6;
            this.ComboBoxAmplif.Name = "ComboBoxAmplif";
            this.ComboBoxAmplif.SelectedIndexChanged += new System.EventHandler(this.ComboBoxAmplif_SelectedIndexChanged);
            this.ComboBoxAmplif.MouseHover += new System.EventHandler(this.ComboBoxAmplif_MouseHover);
            // 
            // ComboBoxSpeedPaper
            // 
            this.ComboBoxSpeedPaper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ComboBoxSpeedPaper, "ComboBoxSpeedPaper");
            this.ComboBoxSpeedPaper.Items.AddRange(new object[] {
            resources.GetString("ComboBoxSpeedPaper.Items"),
            resources.GetString("ComboBoxSpeedPaper.Items1"),
            resources.GetString("ComboBoxSpeedPaper.Items2"),
            resources.GetString("ComboBoxSpeedPaper.Items3")});
            this.ComboBoxSpeedPaper.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ComboBoxSpeedPaper.MergeIndex = 7;
            this.ComboBoxSpeedPaper.Name = "ComboBoxSpeedPaper";
            this.ComboBoxSpeedPaper.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSpeedPaper_SelectedIndexChanged);
            this.ComboBoxSpeedPaper.MouseHover += new System.EventHandler(this.ComboBoxSpeedPaper_MouseHover);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "Network Drive (Connected) (nonXP).ico");
            this.imageList1.Images.SetKeyName(5, "PHONE08.ICO");
            this.imageList1.Images.SetKeyName(6, "EvsaVanM.ico");
            this.imageList1.Images.SetKeyName(7, "evsaVanT.ico");
            // 
            // timer1
            // 
            this.timer1.Interval = 5;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // helpProvider1
            // 
            resources.ApplyResources(this.helpProvider1, "helpProvider1");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.MenuText;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.helpProvider1.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
            // 
            // timerTestTon
            // 
            this.timerTestTon.Interval = 1000;
            this.timerTestTon.Tick += new System.EventHandler(this.timerTestTon_Tick);
            // 
            // timerDrawStopInp
            // 
            this.timerDrawStopInp.Tick += new System.EventHandler(this.timerDrawStopInp_Tick);
            // 
            // FormNewRecordECG
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.menuStrip1);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormNewRecordECG";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FormNewRecordECG_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormNewRecordECG_Paint);
            this.Shown += new System.EventHandler(this.FormNewRecordECG_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormNewRecordECG_FormClosed);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Rectangle rect = new Rectangle(0, 0, 0, 0);
        private int m_iNumChannels = 12;
        private int m_iNumChannelsDisp = 12;
        private int nLeftPanelWidht = 45;
        private byte[] bfInpByte = new byte[40000];
        private double[] bfInpPar = new double[40000];
        private double dAmplif = 1;
        private int MAX_CHANELLS = 40;
        bool flWithoutDlgWriteFile = true;  //признак приема без диалога подтверждения
        int nTypeDevice = 2;
        PointF[] pN = new PointF[6];
        Pen pP = new Pen(Color.Black, 1);
        Font fBig = new System.Drawing.Font("Times New Roman", 34.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 204);
        Font fMid = new System.Drawing.Font("Times New Roman", 18.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 204);
        Filterd filtrd = new Filterd();
        float[] dataPrev = new float[14];
        int pointRRinMassiveData = -1;
        double[] dTempD = new double[1000];
        Pen p = new Pen(SettingApp.setcolor.Line, 1);
        Pen ps = new Pen(SettingApp.setcolor.LineShadow, 2);
        Pen pRhythm = new Pen(SettingApp.setcolor.Line, 1);
        Pen pRhythmFill = new Pen(SettingApp.setcolor.LineShadow, 1);

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuItemWrite1;
        private System.Windows.Forms.ToolStripMenuItem MenuItemWriteWav;
        private System.Windows.Forms.ToolStripMenuItem MenuItemDB;
        private System.Windows.Forms.ToolStripMenuItem MenuItemWrite;
        private System.Windows.Forms.ToolStripMenuItem настройкиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem отображениеКаналовToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem режимОтображенияToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem осцилографToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem скроллингToolStripMenuItem;
        private ToolStripMenuItem MenuItemFilter;
        private ToolStripMenuItem фнчToolStripMenuItem;
        private ToolStripComboBox ComboBoxLow;
        private ToolStripMenuItem фВЧToolStripMenuItem;
        private ToolStripComboBox ComboBoxHigh;
        private ToolStripComboBox ComboBoxAmplif;
        private ToolStripComboBox ComboBoxSpeedPaper;
        private ImageList imageList1;
        private Timer timer1;
        private HelpProvider helpProvider1;
        public Timer timerTestTon;
        private Panel panel1;
        private Timer timerDrawStopInp;
        private ToolStripMenuItem звукToolStripMenuItem;
    }
}
