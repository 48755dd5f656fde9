/*
 * Shows one lead of a 12-lead ECG record with its PQRST markers, lets the user drag, add and
 * delete those markers, and derives intervals, QTc and the QRS axis from them, both on screen and
 * on a printed page. The AnalisPQRST object passed to the constructor holds the samples and the
 * Metka table of marker positions by row and lead. The owner also supplies patient data, the
 * sample window and a float copy of all leads through SetPatData, SetCurrChannel and SetDataValue,
 * and drawing and printing read all three. DrawWin builds each screen image on an off-screen
 * bitmap: it starts with DrawLineMetka, which clears the bitmap, then adds the intervals and the
 * axis, then the comment when nReport is 0 or the amplitude table when it is 1. Every marker
 * change calls SetMarkerLock, which blocks printing until ButtonSetMetkaEnd_Click confirms the
 * edit. The owner learns of prints, saved pictures, minimize requests and restores through the
 * public events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ECG
{
    public partial class FormPQRST : Form
    {
        /// <summary>
        /// This is the lead count. Lead j's samples start at j * SizeData in every data array.
        /// </summary>
        private const int channels = 12;

        /// <summary>
        /// These are Win32 values; WndProc watches for the restore command.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_RESTORE = 0xF120;
        /// <summary>
        /// These are GetDeviceCaps indexes. HORZSIZE and VERTSIZE give the printable area in mm;
        /// the PHYSICAL ones give the page size and unprintable margins in device units.
        /// </summary>
        private const int HORZSIZE = 4;
        private const int VERTSIZE = 6;
        private const int PHYSICALWIDTH = 110;
        private const int PHYSICALHEIGHT = 111;
        private const int PHYSICALOFFSETX = 112;
        private const int PHYSICALOFFSETY = 113;

        /// <summary>
        /// Owns the tool tip, context menu and image list that are created with it, and Dispose
        /// releases them when disposing is true.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Sample position of the current complex, given at construction. ButtonComparePQRST_Click
        /// hands nCurrentComplexPos - 120 to the comparison form as its start index.
        /// </summary>
        private int nCurrentComplexPos;
        // если true - высечены метки
        private bool flMarkerLock;
        // если true - будут распечатаны метки
        private bool flMarkerLockPrint;
        public double[] p_dDataValue;
        /// <summary>
        /// The data fragment given to the constructor. Only ButtonComparePQRST_Click uses it, and
        /// it passes the array on to the comparison form.
        /// </summary>
        private float[] BufRealDataFragm;
        // -----------------------------------
        private int nCurrChannel=0;
        /// <summary>
        /// File name handed to AddLargComment when the edited comment is written back.
        /// </summary>
        public string sNameFile;
        /// <summary>
        /// Number used to name the saved picture report&lt;n&gt;.bmp. ButtonInsertInReport_Click
        /// does nothing while it is 0 or negative.
        /// </summary>
        private int nNumberPicReport;

        /// <summary>
        /// True from a left press on a marker until any mouse button is released. OnMouseMove moves
        /// markers only while it is set.
        /// </summary>
        private bool flMoveMetka;
        /// <summary>
        /// Marker row picked by TestMousePoint on the left press, and passed to MovePosMetka during
        /// the drag.
        /// </summary>
        private int nMetkaMove;

        /// <summary>
        /// These controls are created and wired in InitializeComponent. Several toolbar buttons
        /// share the click handlers of the menu items, so both routes run the same code.
        /// </summary>
        private MenuStrip menuStrip1;
        private ToolStripMenuItem печатьToolStripMenuItem;
        private ToolStripMenuItem PrintToolStripMenuItem;
        private ToolStripMenuItem PrintPriviewToolStripMenuItem;
        private ToolStripMenuItem видToolStripMenuItem;
        private ToolStripMenuItem menuMetka;
        private ToolStripMenuItem menuMetkaBorder;
        private PrintDialog printDialog1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private PrintPreviewDialog printPreviewDialog1;
        private System.Windows.Forms.ToolTip toolTip1;
        private ToolStrip toolStrip1;
        private ToolStripButton ButtonPrint;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton ButtonPreview;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton ButtonDispMetka;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton ButtonBorder;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton ButtonNext;
        private ToolStripButton ButtonPrev;
        private ImageList imageList1;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem MenuItemAddMetka;
        private ToolStripMenuItem P_MenuItemAdd;
        private ToolStripMenuItem Q_MenuItemAdd;
        private ToolStripMenuItem R_MenuItemAdd;
        private ToolStripMenuItem S_MenuItemAdd;
        private ToolStripMenuItem T_MenuItemAdd;
        private ToolStripMenuItem pbegMenuItemAdd;
        private ToolStripMenuItem pendMenuItemAdd;
        private ToolStripMenuItem qbegMenuItemAdd;
        private ToolStripMenuItem RR_MenuItemAdd;
        private ToolStripMenuItem qendMenuItemAdd;
        private ToolStripMenuItem rendMenuItemAdd;
        private ToolStripMenuItem sendMenuItemAdd;
        private ToolStripMenuItem tendMenuItemAdd;
        private ToolStripMenuItem MenuItemDelMetka;
        private ToolStripMenuItem pbegMenuItemDel;
        private ToolStripMenuItem P_MenuItemDel;
        private ToolStripMenuItem pendMenuItemDel;
        private ToolStripMenuItem qbegMenuItemDel;
        private ToolStripMenuItem Q_MenuItemDel;
        private ToolStripMenuItem qendMenuItemDel;
        private ToolStripMenuItem R_MenuItemDel;
        private ToolStripMenuItem RR_MenuItemDel;
        private ToolStripMenuItem rendMenuItemDel;
        private ToolStripMenuItem S_MenuItemDel;
        private ToolStripMenuItem sendMenuItemDel;
        private ToolStripMenuItem T_MenuItemDel;
        private ToolStripMenuItem tendMenuItemDel;
        private ToolStripButton ButtonSetMetkaEnd;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton ButtonEdit;
        private ToolStripSeparator toolStripSeparator9;
        /// <summary>
        /// Comment editor, hidden until ButtonEdit_Click shows it. ButtonEdit_Click and
        /// FormPQRST_FormClosed test its visibility to decide whether text must be saved.
        /// </summary>
        private RichTextBox textBox1;
        /// <summary>
        /// Mouse x at the last applied drag step. OnMouseMove compares the current x with it and
        /// moves the marker only once the distance passes 4 px.
        /// </summary>
        private int XprevMouse;
        private ToolStripMenuItem editToolStripMenuItem;
        // -----------------------------
        public int Data_Freq=200;
       

        /// <summary>
        /// These are rows of anlspqrst.Metka[row, channel]. DrawLineMetka relies on the peaks (1 to
        /// 7) coming before P_beg = 8 and on the boundaries running up to T_end = 14.
        /// </summary>
        private int P_complex = 1;
        private int Q_complex = 2;
        private int R_complex = 3;
        private int RR_complex = 4;
        private int S_complex = 6;
        private int T_complex = 7;
        private int P_beg = 8;
        private int Q_beg = 9;
        private int P_end = 10;
        private int S_end = 13;
        private int T_end = 14;
        private ToolStripButton toolStripButtonF5;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton ButtonInsertInReport;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripButton toolStripButtonF2;
        private ToolStripButton ButtonComparePQRST;

        /// <summary>
        /// Lead names used on the printout, indexed by lead number.
        /// </summary>
        string[] s = new string[] { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6" };//  0   1    2    3    4     5     6    7     8    9    10   11
        // Данные от класса анализа
        private AnalisPQRST anlspqrst;

        // off-screen bitmap
        private Bitmap offScreenBmp;
        /// <summary>
        /// Drawing surface over offScreenBmp, created in OnLoad. Every on-screen layer is drawn
        /// here and copied to the window in one DrawImage at the end of DrawWin, so the window
        /// receives one finished image.
        /// </summary>
        private Graphics offScreenDC;
        /// <summary>
        /// True while peak markers (rows 1 to 7) are drawn. menuMetka_Click toggles it and also
        /// swaps the toolbar icon.
        /// </summary>
        private bool flMetkaDisp;
        /// <summary>
        /// True while boundary markers (rows 8 to 14) are drawn. menuMetkaBorder_Click toggles it.
        /// </summary>
        private bool flMetkaBordDisp;
        // print
        private float Amplif = 1.0f;
        /// <summary>
        /// Start and end of the sample window set by SetCurrChannel. Only their difference is used
        /// here: it is the number of samples drawn on screen, copied by SetDataValue and plotted
        /// per lead on paper.
        /// </summary>
        private int xBeg;
        private int xEnd;
        /// <summary>
        /// Language value passed on to DrawTable.
        /// </summary>
        public int lang;

        /// <summary>
        /// One hit rectangle per marker row, written by DrawLineMetka and read by TestMousePoint.
        /// </summary>
        private Rectangle[] rctM = new Rectangle[15];

        /// <summary>
        /// The analysis argument must be an AnalisPQRST. Callers then set the patient data, the
        /// window and the samples through SetPatData, SetCurrChannel and SetDataValue before the
        /// form is drawn or printed, because DrawWin and printing read all three.
        /// </summary>
        public FormPQRST(object analis, float[] MassiveParametrs, int nCurrComlex, int nnumpicreport)
        {
            // The culture is set before InitializeComponent so localized resources load in the
            // chosen language.
            System.Threading.Thread.CurrentThread.CurrentCulture = SettingApp.set.Lang;
            System.Threading.Thread.CurrentThread.CurrentUICulture = SettingApp.set.Lang;
            InitializeComponent();
            // Throws InvalidCastException unless analis is an AnalisPQRST.
            anlspqrst = (AnalisPQRST)analis;
            // Holds one block of SizeData samples per lead plus one extra block.
            p_dDataValue = new double[13 * anlspqrst.SizeData];
            // Float copy of all 12 leads for printing, laid out like the analysis data with lead j
            // at j * SizeData. SetDataValue fills it.
            dAllch = new float[channels * anlspqrst.SizeData];
            // Arrays are reference types, so this keeps the caller's array itself, and later
            // changes by the caller show up here.
            BufRealDataFragm = MassiveParametrs;
            nCurrentComplexPos = nCurrComlex;

            // While this is false, every key press ends with a redraw.
            flWinClose = false;
            nNumberPicReport = nnumpicreport;
        }

        /// <summary>
        /// Standard designer disposal: the container releases the components registered with it,
        /// then the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer-built layout. Texts, images and sizes come from the localized resources, which
        /// is why the constructor sets the culture before calling this; the F2 and compare buttons
        /// get fixed texts instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPQRST));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.печатьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintPriviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.видToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMetka = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMetkaBorder = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.ButtonPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonPreview = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonDispMetka = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonBorder = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonSetMetkaEnd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonF5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonInsertInReport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonF2 = new System.Windows.Forms.ToolStripButton();
            this.ButtonComparePQRST = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemAddMetka = new System.Windows.Forms.ToolStripMenuItem();
            this.pbegMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.P_MenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.pendMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.qbegMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.Q_MenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.qendMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.R_MenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.RR_MenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.rendMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.S_MenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.sendMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.T_MenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tendMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemDelMetka = new System.Windows.Forms.ToolStripMenuItem();
            this.pbegMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.P_MenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.pendMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.qbegMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.Q_MenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.qendMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.R_MenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.RR_MenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.rendMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.S_MenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.sendMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.T_MenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.tendMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.textBox1 = new System.Windows.Forms.RichTextBox();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.печатьToolStripMenuItem,
            this.видToolStripMenuItem,
            this.editToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Stretch = false;
            // 
            // печатьToolStripMenuItem
            // 
            this.печатьToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PrintToolStripMenuItem,
            this.PrintPriviewToolStripMenuItem});
            this.печатьToolStripMenuItem.Name = "печатьToolStripMenuItem";
            resources.ApplyResources(this.печатьToolStripMenuItem, "печатьToolStripMenuItem");
            // 
            // PrintToolStripMenuItem
            // 
            resources.ApplyResources(this.PrintToolStripMenuItem, "PrintToolStripMenuItem");
            this.PrintToolStripMenuItem.Name = "PrintToolStripMenuItem";
            this.PrintToolStripMenuItem.Click += new System.EventHandler(this.PrintToolStripMenuItem_Click);
            // 
            // PrintPriviewToolStripMenuItem
            // 
            resources.ApplyResources(this.PrintPriviewToolStripMenuItem, "PrintPriviewToolStripMenuItem");
            this.PrintPriviewToolStripMenuItem.Name = "PrintPriviewToolStripMenuItem";
            this.PrintPriviewToolStripMenuItem.Click += new System.EventHandler(this.PrintPriviewToolStripMenuItem_Click);
            // 
            // видToolStripMenuItem
            // 
            this.видToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMetka,
            this.menuMetkaBorder});
            this.видToolStripMenuItem.Name = "видToolStripMenuItem";
            resources.ApplyResources(this.видToolStripMenuItem, "видToolStripMenuItem");
            // 
            // menuMetka
            // 
            this.menuMetka.Checked = true;
            this.menuMetka.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuMetka.Name = "menuMetka";
            resources.ApplyResources(this.menuMetka, "menuMetka");
            this.menuMetka.Click += new System.EventHandler(this.menuMetka_Click);
            // 
            // menuMetkaBorder
            // 
            this.menuMetkaBorder.Checked = true;
            this.menuMetkaBorder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuMetkaBorder.Name = "menuMetkaBorder";
            resources.ApplyResources(this.menuMetkaBorder, "menuMetkaBorder");
            this.menuMetkaBorder.Click += new System.EventHandler(this.menuMetkaBorder_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            this.printDialog1.UseEXDialog = true;
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // printPreviewDialog1
            // 
            resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
            this.printPreviewDialog1.Document = this.printDocument1;
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ButtonPrint,
            this.toolStripSeparator1,
            this.ButtonPreview,
            this.toolStripSeparator2,
            this.ButtonDispMetka,
            this.toolStripSeparator3,
            this.ButtonBorder,
            this.toolStripSeparator4,
            this.ButtonNext,
            this.toolStripSeparator6,
            this.ButtonPrev,
            this.toolStripSeparator7,
            this.ButtonEdit,
            this.toolStripSeparator9,
            this.ButtonSetMetkaEnd,
            this.toolStripSeparator8,
            this.toolStripButtonF5,
            this.toolStripSeparator5,
            this.ButtonInsertInReport,
            this.toolStripSeparator10,
            this.toolStripButtonF2,
            this.ButtonComparePQRST});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // ButtonPrint
            // 
            this.ButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonPrint, "ButtonPrint");
            this.ButtonPrint.Name = "ButtonPrint";
            this.ButtonPrint.Click += new System.EventHandler(this.PrintToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // ButtonPreview
            // 
            this.ButtonPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonPreview, "ButtonPreview");
            this.ButtonPreview.Name = "ButtonPreview";
            this.ButtonPreview.Click += new System.EventHandler(this.PrintPriviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // ButtonDispMetka
            // 
            this.ButtonDispMetka.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonDispMetka, "ButtonDispMetka");
            this.ButtonDispMetka.Name = "ButtonDispMetka";
            this.ButtonDispMetka.Click += new System.EventHandler(this.menuMetka_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // ButtonBorder
            // 
            this.ButtonBorder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonBorder, "ButtonBorder");
            this.ButtonBorder.Name = "ButtonBorder";
            this.ButtonBorder.Click += new System.EventHandler(this.menuMetkaBorder_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // ButtonNext
            // 
            this.ButtonNext.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonNext, "ButtonNext");
            this.ButtonNext.Name = "ButtonNext";
            this.ButtonNext.Click += new System.EventHandler(this.btnNextChannel_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // ButtonPrev
            // 
            this.ButtonPrev.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonPrev, "ButtonPrev");
            this.ButtonPrev.Name = "ButtonPrev";
            this.ButtonPrev.Click += new System.EventHandler(this.btnPrevChannel_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // ButtonEdit
            // 
            this.ButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonEdit, "ButtonEdit");
            this.ButtonEdit.Name = "ButtonEdit";
            this.ButtonEdit.Click += new System.EventHandler(this.ButtonEdit_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // ButtonSetMetkaEnd
            // 
            this.ButtonSetMetkaEnd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ButtonSetMetkaEnd, "ButtonSetMetkaEnd");
            this.ButtonSetMetkaEnd.ForeColor = System.Drawing.Color.Red;
            this.ButtonSetMetkaEnd.Name = "ButtonSetMetkaEnd";
            this.ButtonSetMetkaEnd.Click += new System.EventHandler(this.ButtonSetMetkaEnd_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // toolStripButtonF5
            // 
            this.toolStripButtonF5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonF5, "toolStripButtonF5");
            this.toolStripButtonF5.Name = "toolStripButtonF5";
            this.toolStripButtonF5.Click += new System.EventHandler(this.toolStripButtonF5_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // ButtonInsertInReport
            // 
            this.ButtonInsertInReport.AutoToolTip = false;
            this.ButtonInsertInReport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ButtonInsertInReport, "ButtonInsertInReport");
            this.ButtonInsertInReport.Name = "ButtonInsertInReport";
            this.ButtonInsertInReport.Click += new System.EventHandler(this.ButtonInsertInReport_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // toolStripButtonF2
            // 
            this.toolStripButtonF2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonF2.Name = "toolStripButtonF2";
            this.toolStripButtonF2.Text = "F2 в БД";
            this.toolStripButtonF2.Click += new System.EventHandler(this.toolStripButtonF2_Click);
            // 
            // ButtonComparePQRST
            // 
            this.ButtonComparePQRST.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ButtonComparePQRST.Name = "ButtonComparePQRST";
            this.ButtonComparePQRST.Text = "Сравнить комплекс";
            this.ButtonComparePQRST.Click += new System.EventHandler(this.ButtonComparePQRST_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemAddMetka,
            this.MenuItemDelMetka});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // MenuItemAddMetka
            // 
            this.MenuItemAddMetka.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.MenuItemAddMetka.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pbegMenuItemAdd,
            this.P_MenuItemAdd,
            this.pendMenuItemAdd,
            this.qbegMenuItemAdd,
            this.Q_MenuItemAdd,
            this.qendMenuItemAdd,
            this.R_MenuItemAdd,
            this.RR_MenuItemAdd,
            this.rendMenuItemAdd,
            this.S_MenuItemAdd,
            this.sendMenuItemAdd,
            this.T_MenuItemAdd,
            this.tendMenuItemAdd});
            this.MenuItemAddMetka.Name = "MenuItemAddMetka";
            resources.ApplyResources(this.MenuItemAddMetka, "MenuItemAddMetka");
            // 
            // pbegMenuItemAdd
            // 
            this.pbegMenuItemAdd.Name = "pbegMenuItemAdd";
            resources.ApplyResources(this.pbegMenuItemAdd, "pbegMenuItemAdd");
            this.pbegMenuItemAdd.Click += new System.EventHandler(this.pbegMenuItemAdd_Click);
            // 
            // P_MenuItemAdd
            // 
            this.P_MenuItemAdd.Name = "P_MenuItemAdd";
            resources.ApplyResources(this.P_MenuItemAdd, "P_MenuItemAdd");
            this.P_MenuItemAdd.Click += new System.EventHandler(this.P_MenuItemAdd_Click);
            // 
            // pendMenuItemAdd
            // 
            this.pendMenuItemAdd.Name = "pendMenuItemAdd";
            resources.ApplyResources(this.pendMenuItemAdd, "pendMenuItemAdd");
            this.pendMenuItemAdd.Click += new System.EventHandler(this.pendMenuItemAdd_Click);
            // 
            // qbegMenuItemAdd
            // 
            this.qbegMenuItemAdd.Name = "qbegMenuItemAdd";
            resources.ApplyResources(this.qbegMenuItemAdd, "qbegMenuItemAdd");
            this.qbegMenuItemAdd.Click += new System.EventHandler(this.qbegMenuItemAdd_Click);
            // 
            // Q_MenuItemAdd
            // 
            this.Q_MenuItemAdd.Name = "Q_MenuItemAdd";
            resources.ApplyResources(this.Q_MenuItemAdd, "Q_MenuItemAdd");
            this.Q_MenuItemAdd.Click += new System.EventHandler(this.Q_MenuItemAdd_Click);
            // 
            // qendMenuItemAdd
            // 
            this.qendMenuItemAdd.Name = "qendMenuItemAdd";
            resources.ApplyResources(this.qendMenuItemAdd, "qendMenuItemAdd");
            this.qendMenuItemAdd.Click += new System.EventHandler(this.qendMenuItemAdd_Click);
            // 
            // R_MenuItemAdd
            // 
            this.R_MenuItemAdd.Name = "R_MenuItemAdd";
            resources.ApplyResources(this.R_MenuItemAdd, "R_MenuItemAdd");
            this.R_MenuItemAdd.Click += new System.EventHandler(this.R_MenuItemAdd_Click);
            // 
            // RR_MenuItemAdd
            // 
            this.RR_MenuItemAdd.Name = "RR_MenuItemAdd";
            resources.ApplyResources(this.RR_MenuItemAdd, "RR_MenuItemAdd");
            this.RR_MenuItemAdd.Click += new System.EventHandler(this.RR_MenuItemAdd_Click);
            // 
            // rendMenuItemAdd
            // 
            this.rendMenuItemAdd.Name = "rendMenuItemAdd";
            resources.ApplyResources(this.rendMenuItemAdd, "rendMenuItemAdd");
            this.rendMenuItemAdd.Click += new System.EventHandler(this.rendMenuItemAdd_Click);
            // 
            // S_MenuItemAdd
            // 
            this.S_MenuItemAdd.Name = "S_MenuItemAdd";
            resources.ApplyResources(this.S_MenuItemAdd, "S_MenuItemAdd");
            this.S_MenuItemAdd.Click += new System.EventHandler(this.S_MenuItemAdd_Click);
            // 
            // sendMenuItemAdd
            // 
            this.sendMenuItemAdd.Name = "sendMenuItemAdd";
            resources.ApplyResources(this.sendMenuItemAdd, "sendMenuItemAdd");
            this.sendMenuItemAdd.Click += new System.EventHandler(this.sendMenuItemAdd_Click);
            // 
            // T_MenuItemAdd
            // 
            this.T_MenuItemAdd.Name = "T_MenuItemAdd";
            resources.ApplyResources(this.T_MenuItemAdd, "T_MenuItemAdd");
            this.T_MenuItemAdd.Click += new System.EventHandler(this.T_MenuItemAdd_Click);
            // 
            // tendMenuItemAdd
            // 
            this.tendMenuItemAdd.Name = "tendMenuItemAdd";
            resources.ApplyResources(this.tendMenuItemAdd, "tendMenuItemAdd");
            this.tendMenuItemAdd.Click += new System.EventHandler(this.tendMenuItemAdd_Click);
            // 
            // MenuItemDelMetka
            // 
            this.MenuItemDelMetka.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.MenuItemDelMetka.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pbegMenuItemDel,
            this.P_MenuItemDel,
            this.pendMenuItemDel,
            this.qbegMenuItemDel,
            this.Q_MenuItemDel,
            this.qendMenuItemDel,
            this.R_MenuItemDel,
            this.RR_MenuItemDel,
            this.rendMenuItemDel,
            this.S_MenuItemDel,
            this.sendMenuItemDel,
            this.T_MenuItemDel,
            this.tendMenuItemDel});
            this.MenuItemDelMetka.Name = "MenuItemDelMetka";
            resources.ApplyResources(this.MenuItemDelMetka, "MenuItemDelMetka");
            // 
            // pbegMenuItemDel
            // 
            this.pbegMenuItemDel.Name = "pbegMenuItemDel";
            resources.ApplyResources(this.pbegMenuItemDel, "pbegMenuItemDel");
            this.pbegMenuItemDel.Click += new System.EventHandler(this.pbegMenuItemDel_Click);
            // 
            // P_MenuItemDel
            // 
            this.P_MenuItemDel.Name = "P_MenuItemDel";
            resources.ApplyResources(this.P_MenuItemDel, "P_MenuItemDel");
            this.P_MenuItemDel.Click += new System.EventHandler(this.P_MenuItemDel_Click);
            // 
            // pendMenuItemDel
            // 
            this.pendMenuItemDel.Name = "pendMenuItemDel";
            resources.ApplyResources(this.pendMenuItemDel, "pendMenuItemDel");
            this.pendMenuItemDel.Click += new System.EventHandler(this.pendMenuItemDel_Click);
            // 
            // qbegMenuItemDel
            // 
            this.qbegMenuItemDel.Name = "qbegMenuItemDel";
            resources.ApplyResources(this.qbegMenuItemDel, "qbegMenuItemDel");
            this.qbegMenuItemDel.Click += new System.EventHandler(this.qbegMenuItemDel_Click);
            // 
            // Q_MenuItemDel
            // 
            this.Q_MenuItemDel.Name = "Q_MenuItemDel";
            resources.ApplyResources(this.Q_MenuItemDel, "Q_MenuItemDel");
            this.Q_MenuItemDel.Click += new System.EventHandler(this.Q_MenuItemDel_Click);
            // 
            // qendMenuItemDel
            // 
            this.qendMenuItemDel.Name = "qendMenuItemDel";
            resources.ApplyResources(this.qendMenuItemDel, "qendMenuItemDel");
            this.qendMenuItemDel.Click += new System.EventHandler(this.qendMenuItemDel_Click);
            // 
            // R_MenuItemDel
            // 
            this.R_MenuItemDel.Name = "R_MenuItemDel";
            resources.ApplyResources(this.R_MenuItemDel, "R_MenuItemDel");
            this.R_MenuItemDel.Click += new System.EventHandler(this.R_MenuItemDel_Click);
            // 
            // RR_MenuItemDel
            // 
            this.RR_MenuItemDel.Name = "RR_MenuItemDel";
            resources.ApplyResources(this.RR_MenuItemDel, "RR_MenuItemDel");
            this.RR_MenuItemDel.Click += new System.EventHandler(this.RR_MenuItemDel_Click);
            // 
            // rendMenuItemDel
            // 
            this.rendMenuItemDel.Name = "rendMenuItemDel";
            resources.ApplyResources(this.rendMenuItemDel, "rendMenuItemDel");
            this.rendMenuItemDel.Click += new System.EventHandler(this.rendMenuItemDel_Click);
            // 
            // S_MenuItemDel
            // 
            this.S_MenuItemDel.Name = "S_MenuItemDel";
            resources.ApplyResources(this.S_MenuItemDel, "S_MenuItemDel");
            this.S_MenuItemDel.Click += new System.EventHandler(this.S_MenuItemDel_Click);
            // 
            // sendMenuItemDel
            // 
            this.sendMenuItemDel.Name = "sendMenuItemDel";
            resources.ApplyResources(this.sendMenuItemDel, "sendMenuItemDel");
            this.sendMenuItemDel.Click += new System.EventHandler(this.sendMenuItemDel_Click);
            // 
            // T_MenuItemDel
            // 
            this.T_MenuItemDel.Name = "T_MenuItemDel";
            resources.ApplyResources(this.T_MenuItemDel, "T_MenuItemDel");
            this.T_MenuItemDel.Click += new System.EventHandler(this.T_MenuItemDel_Click);
            // 
            // tendMenuItemDel
            // 
            this.tendMenuItemDel.Name = "tendMenuItemDel";
            resources.ApplyResources(this.tendMenuItemDel, "tendMenuItemDel");
            this.tendMenuItemDel.Click += new System.EventHandler(this.tendMenuItemDel_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Metka.ico");
            this.imageList1.Images.SetKeyName(1, "MetkaNo.ico");
            this.imageList1.Images.SetKeyName(2, "MetkaBord.ico");
            this.imageList1.Images.SetKeyName(3, "MetkaBordNo.ico");
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // FormPQRST
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "FormPQRST";
            this.Load += new System.EventHandler(this.OnLoad);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.Closed += new System.EventHandler(this.OnClose);
            this.Shown += new System.EventHandler(this.FormPQRST_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPQRST_FormClosed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Raised after a successful print outside report mode. A handler must be attached before
        /// printing in that mode; with none attached, the call throws and the catch in
        /// PrintToolStripMenuItem_Click logs the error and shows it.
        /// </summary>
        public event EventHandler PrintPageEvent;
        /// <summary>
        /// Raised once the screen picture has been saved to the work directory. It is also invoked
        /// without a null test, and an exception there is shown by the catch in
        /// ButtonInsertInReport_Click.
        /// </summary>
        public event EventHandler SendPictureToReportEvent;
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // SC_RESTORE is announced through MessageRestore before base handling, and the restore
            // itself still goes ahead.
            if (m.Msg == WM_SYSCOMMAND)
            {
                if ((int)m.WParam == SC_RESTORE)
                {
                    SendMessageRestoreWin();
                }
            }
            base.WndProc(ref m);
       }

        /// <summary>
        /// Carries the code given to SendTypedevice.
        /// </summary>
        public class FormMinimizedEventArgs : EventArgs
        {
            private readonly int TypeDev;
            public FormMinimizedEventArgs(int typedevice)
            {
                this.TypeDev = typedevice;
            }
            public int Typedevice
            {
                get { return TypeDev; }
            }
        }
        /// <summary>
        /// Raised by SendTypedevice after the form has been minimized, with code 14 from the F5
        /// button or key and code 13 from F2.
        /// </summary>
        public event EventHandler<FormMinimizedEventArgs> FormMinimized;

        /// <summary>
        /// Wraps the code in FormMinimizedEventArgs and raises FormMinimized; with no subscriber
        /// nothing happens. Because the method is protected virtual, a derived form can change how
        /// the code is sent.
        /// </summary>
        protected virtual void SendTypedevice(int typedev)
        {
            FormMinimizedEventArgs e = new FormMinimizedEventArgs(typedev);

            // A local copy is used so that a handler removed between the check and the call cannot
            // leave the delegate null.
            EventHandler<FormMinimizedEventArgs> FormMinimized = this.FormMinimized;
            if (FormMinimized != null)
            {
                FormMinimized(this, e);
            }
        }

        /// <summary>
        /// The minimize comes before the event, so handlers see the form already minimized.
        /// Restoring it later goes through WndProc, which raises MessageRestore.
        /// </summary>
        private void toolStripButtonF5_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
            SendTypedevice(14);// в архив
        }
        
        /// <summary>
        /// Follows the same flow as the F5 button, but with code 13.
        /// </summary>
        private void toolStripButtonF2_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
            SendTypedevice(13);// в БД
        }

        /// <summary>
        /// Raised from WndProc when the user restores the window through the system command, before
        /// the restore is carried out.
        /// </summary>
        public event EventHandler MessageRestore;

        /// <summary>
        /// Copies the delegate to a local before the null test, the same pattern SendTypedevice
        /// uses.
        /// </summary>
        private void SendMessageRestoreWin()
        {
            EventHandler MessageRestore = this.MessageRestore;
            if (MessageRestore != null)
            {
                MessageRestore.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Patient record set by SetPatData. Drawing, printing and the comment editor all read it.
        /// Until it is set, the screen redraw fails at the heart rate text and its catch logs the
        /// exception.
        /// </summary>
        private PatientData.PatientData patDt;
        /// <summary>
        /// Culture passed to every resource lookup that names one. It is built from the language
        /// name in the settings.
        /// </summary>
        private System.Globalization.CultureInfo ci;
        /// <summary>
        /// Reads localized strings from the ECG.Resource table in the assembly that contains
        /// FormDBwrite.
        /// </summary>
        private System.Resources.ResourceManager rm;

        /// <summary>
        /// Runs once before the form first shows. DrawWin needs the resource objects and the
        /// off-screen bitmap created here, so no drawing can succeed before this runs.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            
            rm = new System.Resources.ResourceManager("ECG.Resource", typeof(FormDBwrite).Assembly);
            ci = System.Globalization.CultureInfo.CreateSpecificCulture(SettingApp.set.Lang.Name);

            // Colours are reloaded here so this form picks up the current colour scheme.
            SettingApp.setcolor.Reload();
            // The bitmap is sized once; the fixed border and disabled maximize box keep the client
            // size from changing.
            offScreenBmp = new Bitmap(this.ClientRectangle.Width, ClientRectangle.Height);
            offScreenDC = Graphics.FromImage(offScreenBmp);
           
            flMetkaDisp = true;
            // Images 0 and 1 stand for markers shown and hidden, and images 2 and 3 for boundaries
            // shown and hidden; both displays start on.
            ButtonDispMetka.Image = imageList1.Images[0];
            flMetkaBordDisp = true;
            ButtonBorder.Image = imageList1.Images[2];
            // In report mode the comment is not drawn, so editing it is disabled.
            if (SettingApp.set.nReport != 0)
            {
                ButtonEdit.Enabled = false;
            }
            else
            {
                ButtonEdit.Enabled = true;
            }
            
           
            // The F5 button is always shown, and the insert-into-report button always starts
            // hidden.
            toolStripButtonF5.Visible = true;
            ButtonInsertInReport.Visible = false;
            
        }
        /// <summary>
        /// Colours are applied on Shown, after the designer defaults, so the menu and toolbar take
        /// the scheme colours.
        /// </summary>
        private void FormPQRST_Shown(object sender, EventArgs e)
        {
            // A ColorShema of 0 keeps the default colours.
            if (SettingApp.set.ColorShema != 0)
            {
                menuStrip1.BackColor = SettingApp.setcolor.MenuBack;
                menuStrip1.ForeColor = SettingApp.setcolor.MenuForeColor;
                toolStrip1.BackColor = SettingApp.setcolor.MenuBack;

                // Of the toolbar buttons, only the F5 one gets the scheme's fore colour.
                toolStripButtonF5.ForeColor = SettingApp.setcolor.MenuForeColor;

                PrintToolStripMenuItem.BackColor =  SettingApp.setcolor.MenuBack;
                PrintToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                PrintPriviewToolStripMenuItem.BackColor = SettingApp.setcolor.MenuBack;
                PrintPriviewToolStripMenuItem.ForeColor = SettingApp.setcolor.MenuForeColor;
                menuMetka.BackColor = SettingApp.setcolor.MenuBack;
                menuMetka.ForeColor = SettingApp.setcolor.MenuForeColor;
                menuMetkaBorder.BackColor = SettingApp.setcolor.MenuBack;
                menuMetkaBorder.ForeColor = SettingApp.setcolor.MenuForeColor;
            }
           
        }
       
        private void OnClose(object sender, EventArgs e)
        {
         
        }
       
       
        /// <summary>
        /// Set to true after a real print outside report mode; nothing here sets it back to false.
        /// </summary>
        private bool flWinClose;
        /// <summary>
        /// Runs after the form has closed. textBox1 still exists at that point, so its text can be
        /// saved.
        /// </summary>
        private void FormPQRST_FormClosed(object sender, FormClosedEventArgs e)
        {
            // An open editor is saved on close so typed text is kept.
            if (textBox1.Visible == true)
            { // Запись данных в файл истории 
                WriteTexBoxInComments();
            }
        }

        /// <summary>
        /// Redraws the whole client area. All layers go onto the off-screen bitmap in a fixed order
        /// and are then copied in one step. It can be called at any time after OnLoad, and the
        /// paint, mouse, key and menu handlers all call it.
        /// </summary>
        public void DrawWin()
        {
            try
            {
                // Drawing goes through CreateGraphics rather than PaintEventArgs, so DrawWin can
                // also be called from the mouse and key handlers.
                Graphics g = this.CreateGraphics();

                // DrawLineMetka must run first because it clears the bitmap with the background
                // colour, so anything drawn earlier would be wiped. It fills the band from y = 40
                // to 340 with the grid, the curve and the markers.
                DrawLineMetka(offScreenDC, 0, 40, this.ClientRectangle.Right, 340, flMetkaDisp, flMetkaBordDisp);
                // The amplitude table appears only when nReport is exactly 1, whereas OnLoad and
                // the print page test nReport != 0.
                if (SettingApp.set.nReport == 1)
                {
                    DrawTable(offScreenDC, 5, 320, this.ClientRectangle.Right, this.ClientRectangle.Bottom, lang, false);
                }
                // Heart rate text, 100 px left of the right edge, just below the middle of the
                // window.
                offScreenDC.DrawString(patDt.sHeadRate, new Font("Courier", 14.0F, FontStyle.Bold), new SolidBrush(SettingApp.setcolor.TextHR),
                    this.ClientRectangle.Right - 100, this.ClientRectangle.Bottom / 2 + 4);
                //---------------------------------------------------------
                DrawIntervMarker(offScreenDC, this.ClientRectangle.Left + 10, this.ClientRectangle.Bottom / 2 + 20, SettingApp.setcolor.ChannelForeColor);
                DrawAlpha(offScreenDC, this.ClientRectangle.Left + 10, this.ClientRectangle.Bottom / 2 + 60, SettingApp.setcolor.ChannelForeColor);
                if (SettingApp.set.nReport == 0) // Если формируется отчет то текст комментария не выводится
                {
                    // The comment fills the lower part of the window, from Bottom / 2 + 84 down to
                    // the bottom edge.
                    Font fnt = new Font("Arial", 12.0F, FontStyle.Regular);
                    
                    DrawComment(offScreenDC, this.ClientRectangle.Left, this.ClientRectangle.Bottom / 2 + 84, this.ClientRectangle.Width, this.ClientRectangle.Bottom / 2 - 84, fnt, SettingApp.setcolor.ChannelForeColor);
                }
                g.DrawImage(offScreenBmp, new Point(0, 0));//красим на форму из буфера битмапа
            }
            catch (Exception E)
            {
                // Errors here are only logged, so a failing redraw shows no message.
                DiagnostMessage.DiagnosticLog.WriteEntry(E.Message + "\n\r" + E.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// The event's Graphics is not used; DrawWin paints the whole window itself each time.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            DrawWin();
        }

       
        /// <summary>
        /// Draws a 2 px black rule across the given width at y, the title near width / 2 - 80, and
        /// the patient's comment 20 px below the rule.
        /// </summary>
        private void DrawComment(Graphics g,int x,int y,int width,int height,Font fnt,Color colorText)
        {
            Font fntTitle = new Font("Arial", 11.0F, FontStyle.Bold);
            SolidBrush sbText = new SolidBrush(colorText);
            try
            {
                g.DrawLine(new Pen(Color.Black, 2), x, y, x + width, y);
                g.DrawString("Заключение", fntTitle, sbText, (width / 2) - 80, y);
                g.DrawString(patDt.sCommentLarg, fnt, sbText, x, y + 20);

            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Draws the amplitude table: a grid of 10 columns by 13 rows, a header row of wave names,
        /// then one row per lead. Each amplitude is measured from that lead's baseline at its
        /// markers; the vertical position is taken from hy.
        /// </summary>
        private void DrawTable(Graphics g,int x, int y1, int wx, int hy,int language, bool flPrint)
        {
            int i;
            int j;

            // The table is anchored 330 units above the bottom edge hy.
            int y= hy-70-260;
            SolidBrush sbText;
            // On paper the text is black; on screen it follows the colour scheme.
            if (flPrint == true)
            {
                sbText = new SolidBrush(Color.Black);
            }
            else
            {
                sbText = new SolidBrush(SettingApp.setcolor.ChannelForeColor);
            }
            Font fntTitle = new Font("Arial", 14.0F, FontStyle.Bold | FontStyle.Underline,GraphicsUnit.Pixel);
            PointF titlePoint = new PointF(x + 10,y);
            Font fntTable = new Font("Arial", 11.0F, FontStyle.Bold,GraphicsUnit.Pixel);
            //--------------- предварительный расчет данных ---------------------
            float[,] factor = new float[channels, 10];
            // Labels.
            try
            {           
                
                //----------------- ампл --------------------
                titlePoint.X = x + 10;
                // The amplitude title sits 77 units below y, and the grid starts 18 units lower at
                // y + 95.
                titlePoint.Y = y + 77;
                String pStr = rm.GetString("amplitude", ci);
                g.DrawString(pStr, fntTitle, sbText, titlePoint);
                //-------------------------------------------
                Pen p=new Pen (Color.LightGray, 2);
                // Row height in drawing units; each lead row is 15 units tall.
                int dxy = 15;
                // Column width is the span wx - 2x split into 10 columns. For wx 800 and x 5 that
                // is 790 / 10 = 79 by integer division.
                int dx=(wx - 2 * x) / 10;
                // 14 horizontal rules bound 13 rows: one header row and 12 lead rows.
                for (i = 0; i < 14; i++)
                {
                    g.DrawLine(p, x, y + 95 + i * dxy, x + dx * 10, y + 95 + i * dxy); //Горизонтальная
                }
                // 11 vertical rules bound the 10 columns, and column 0 holds the lead names.
                for (i = 0; i < 11; i++)
                { 
                  g.DrawLine(p, x + i*dx, y + 95, x + i*dx, y + 95+dxy*13); //Вертикальная
                }
                // Only the first 12 names are drawn, one per lead.
                String[] name = { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6", "---" };
                String[] infoName ={" P+"," P-"," Q ", " R ", " R'","R''"," S ", " T+"," T-"};
                // Headers go in the first row, 20 units into each of columns 1 to 9. Lead rows
                // start one row lower, at y + 110.
                titlePoint.Y = y + 95;
                for (i =1; i < 10; i++)
                {
                    titlePoint.X = x + 20 + i*dx;
                    
                    g.DrawString(infoName[i-1], fntTable, sbText, titlePoint);
                }
                for (j = 0; j < channels; j++)
                {
                    for (i = 0; i < 10; i++)
                        factor[j, i] = 0;
                }
                // Pplus is reused for each wave and reset to 0 after each store, so a wave that is
                // skipped records 0.
                float Pplus = 0;
                float Vplus = 0;
                float Vminus = 0;
                // KolEmt keeps each lead's computed amplitudes, indexed by marker row.
                float[,] KolEmt=new float[channels,14];
                for (j = 0; j < channels; j++)
                {
                    titlePoint.X = x + 10;
                    titlePoint.Y = y + 110+j*15;
                    
                    g.DrawString(name[j], fntTable, sbText, titlePoint);

                    // factor[j, 9] is the baseline of the lead: the mean of the samples at P_end
                    // and Q_beg. Every value in the row is the sample minus this baseline, divided
                    // by 100.
                    factor[j, 9] = (float)(anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[P_end, j]] + anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[Q_beg, j]]) / 2;
                    // A marker at sample 5 or below counts as absent and leaves the cell empty. A
                    // deleted marker sits at 0, so it is also treated as absent.
                    if (anlspqrst.Metka[P_complex, j] > 5)
                    {
                        // The sign picks the column: a positive P goes under "P+" (column 1),
                        // otherwise under "P-" (column 2). T works the same way with columns 8 and
                        // 9.
                        if (anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[P_complex, j]] - factor[j, 9] > 0)
                        {
                            Pplus = (float)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[P_complex, j]] - factor[j, 9];
                            Pplus /= 100;
                            pStr = Pplus.ToString("0.00");
                            titlePoint.X = x + 20 + 1*dx;
                            g.DrawString(pStr, fntTable, sbText, titlePoint);
                        }
                        else
                        {
                            Pplus = (float)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[P_complex, j]] - factor[j, 9];
                            Pplus /= 100;
                            pStr = Pplus.ToString("0.00");
                            titlePoint.X = x + 20 + 2*dx;
                            g.DrawString(pStr, fntTable, sbText, titlePoint);
                        }
                    }
                    // When the P marker counts as absent, nothing is drawn and Pplus still holds 0
                    // from its last reset.
                    KolEmt[j,P_complex] = Pplus;
                    Pplus = 0;
                    if (anlspqrst.Metka[Q_complex, j] > 5)
                    {
                        // Only a negative Q deflection is reported. A positive one prints 0.00.
                        if (anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[Q_complex, j]] - factor[j, 9] < 0)
                        {
                            Pplus = (float)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[Q_complex, j]] - factor[j, 9];
                        }
                        Pplus /= 100;
                        pStr = Pplus.ToString("0.00");
                        titlePoint.X = x + 20 + 3 * dx;
                        g.DrawString(pStr, fntTable, sbText, titlePoint);
                    }
                    KolEmt[j,Q_complex] = Pplus;
                    Pplus = 0;
                    // R is printed for every lead, with no check on its marker.
                    Pplus = (float)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[R_complex, j]] - factor[j, 9];
                    Pplus /= 100;
                    pStr = Pplus.ToString("0.00");
                    titlePoint.X = x + 20 + 4 * dx;
                    g.DrawString(pStr, fntTable, sbText, titlePoint);
                    
                    // Lead I's R amplitude, times 10, is added to Vplus, and lead III's below is
                    // added to Vminus.
                    if (j == 0)
                    {
                        Vplus += Pplus*10;
                     }


                    if (j == 2)
                    {
                        Vminus += Pplus*10;
                    }
                    KolEmt[j,R_complex] = Pplus;
                    Pplus = 0;
                    // R' is printed only when its marker is non-zero and its sample differs from
                    // the R sample.
                    if (anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[R_complex, j]] != anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[RR_complex, j]])
                    {
                        if (anlspqrst.Metka[RR_complex, j] != 0)
                        {
                            Pplus = (float)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[RR_complex, j]] - factor[j, 9];
                            Pplus /= 100;
                            pStr = Pplus.ToString("0.00");
                            titlePoint.X = x + 20 + 5 * dx;
                            g.DrawString(pStr, fntTable, sbText, titlePoint);
                        }
                    }
                    KolEmt[j,RR_complex] = Pplus;
                    Pplus = 0;
                    // S is shown in column 7 only when its marker is present and the deflection
                    // lies below the baseline; otherwise the cell stays empty and 0 is stored.
                    if (anlspqrst.Metka[S_complex, j] > 5)
                    {
                        if (anlspqrst.Metka[S_complex, j] > 5 && anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[S_complex, j]] - factor[j, 9] < 0)
                        {
                            // Here the sample is cut to an integer before the baseline is
                            // subtracted. For example, a sample of -152.7 over a baseline of 30.0
                            // gives (-152 - 30) / 100 = -1.82.
                            Pplus = (int)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[S_complex, j]] - factor[j, 9];
                            Pplus /= 100;
                            pStr = Pplus.ToString("0.00");
                            titlePoint.X = x + 20 + 7 * dx;
                            g.DrawString(pStr, fntTable, sbText, titlePoint);
                        }
                    }
                    KolEmt[j,S_complex] = Pplus;
                    Pplus = 0;
                    if (anlspqrst.Metka[T_complex, j] > 5)
                    {
                        if (anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[T_complex, j]] - factor[j, 9] > 0)
                        {
                            // T uses the same integer cut: a sample of 180.9 over a baseline of 30
                            // gives (180 - 30) / 100 = 1.50 in the T+ column.
                            Pplus = (int)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[T_complex, j]] - factor[j, 9];
                            Pplus /= 100;
                            pStr = Pplus.ToString("0.00");
                            titlePoint.X = x + 20 + 8 * dx;
                            g.DrawString(pStr, fntTable, sbText, titlePoint);
                        }
                        else
                        {
                            Pplus = (int)anlspqrst.p_dDataValue[j * anlspqrst.SizeData + anlspqrst.Metka[T_complex, j]] - factor[j, 9];
                            Pplus /= 100;
                            pStr = Pplus.ToString("0.00");
                            titlePoint.X = x + 20 + 9 * dx;
                            g.DrawString(pStr, fntTable, sbText, titlePoint);
                        }
                    }
                    KolEmt[j,T_complex] = Pplus;
                }
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Prints a title with the current lead name, then one line of P-Q, QRS, QT and two QTc
        /// values in seconds. All values come from the current lead's markers and the patient's
        /// mean RR.
        /// </summary>
        private void DrawIntervMarker(Graphics g,int x,int y,Color colorText)
        {
            String name;
            String[] Title=new string[]{" I"," II", "III","AVR","AVL","AVF"," V1"," V2"," V3"," V4"," V5"," V6","SUM"};
            Font F;
            F = new Font("Arial", 11.0F, FontStyle.Bold | FontStyle.Underline);
            Font fntTable = new Font("Arial", 9.0F, FontStyle.Bold);
            SolidBrush sbText = new SolidBrush(colorText);
            // Marker rows 0 to 14 are copied, and the 16th slot stays 0.
            int[] Metk = new int[16];
            try
            {
                int i;
             
                for (i = 0; i < 15; i++)
                    Metk[i] = anlspqrst.Metka[i, nCurrChannel];
               
                // The title is the localized prefix followed by the lead name and a closing
                // bracket.
                name = rm.GetString("timePQ", ci) + Title[nCurrChannel]+" ]";
                g.DrawString(name, F, sbText, x, y);
                double p = 0;
                double q = 0;
                double r = 0;
                double condQ = 0;
               
                if (Metk[Q_beg] > Metk[P_beg] && Metk[Q_beg] != 0 && Metk[P_beg] != 0)
                {
                    // Intervals are sample distances divided by Data_Freq, the samples per second.
                    // For example, P_beg 40 and Q_beg 72 at 200 Hz give P-Q = 32 / 200 = 0.160 s.
                    // Each interval stays 0 unless both markers are non-zero and in order.
                    p = ((Metk[Q_beg] - Metk[P_beg])*1.0) / Data_Freq;
                }
                if (Metk[S_end] > Metk[Q_beg] && Metk[Q_beg] != 0 && Metk[S_end] != 0)
                {
                    q = ((Metk[S_end] - Metk[Q_beg])*1.0) / Data_Freq;
                }
                if (Metk[T_end] > Metk[Q_beg] && Metk[Q_beg] != 0 && Metk[T_end] != 0)
                {
                    r = ((Metk[T_end] - Metk[Q_beg])*1.0) / Data_Freq;
                }
                // With an RR of 640 ms, a QT of 0.400 s gives a Bazett QTc of 0.400 / 0.8 = 0.500
                // s and a Fridericia QTc of 0.400 / 0.862 = 0.464 s. An RR of 0 makes both roots
                // 0, and the double division yields Infinity, or NaN when QT is also 0, rather
                // than an exception.
                double RRms = patDt.nRRms;// Среднее RR в миливекундах
                double RRsec = RRms / 1000;// Среднее RR в секундах
                // This QT is taken straight from the marker difference, without the checks applied
                // to r above.
                double Tqts = ((Metk[T_end] - Metk[Q_beg])*1.0) / Data_Freq;// QT
                double Sqrt = Math.Pow(RRsec, 0.5);// корень из RR
                condQ = Tqts / Sqrt;//QTc(по Базетту)
                Sqrt = Math.Pow(RRsec, 1.0 / 3.0);// корень кубический из RR
                double condQFred = Tqts / Sqrt;//QTc (по Фредерику)
                String strQT = "P-Q=" + p.ToString("0.000") + "s      QRS=" + q.ToString("0.000") + "s      QT=" + r.ToString("0.000")
                    + "s      QTc(Bazett)=" + condQ.ToString("0.000") + "s      QTc(Fridericia)=" + condQFred.ToString("0.000") + "s";
                g.DrawString(strQT, fntTable, sbText, x, y + 22);
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }

        }
        private void DrawAlpha(Graphics g,int x,int y,Color colortext)
        {
            
            Font fntTitle = new Font("Arial", 11.0F, FontStyle.Bold);
            Font fntValue = new Font("Arial",9.0F, FontStyle.Bold);
            SolidBrush sbText = new SolidBrush(colortext);
            // Only the Q, R and S columns of the first three rows are filled.
            double[,] factor = new double[channels, 14];
            // Расчет угла альфа
            double fQRS1;
            double fQRS2;
            double alfa;
            double[] Smin = new double[13];
            int[] Metk = new int[16];
            try
            {
             
                int j, k;
                // Lead II (j = 1) is computed as well, but only leads I (0) and III (2) feed the
                // angle.
                for (j = 0; j < 3; j++)
                {

                    // Markers are read per lead, so each lead's baseline and peaks use its own
                    // positions.
                    for (k = 0; k < 15; k++)
                        Metk[k] = anlspqrst.Metka[k,j];
                    // The baseline of each lead is the mean of the samples at its P_end and Q_beg
                    // markers. Amplitudes are measured from it and divided by 100, e.g. (150 - 30)
                    // / 100 = 1.20.
                    Smin[j] = ((double)p_dDataValue[j * anlspqrst.SizeData + Metk[P_end]] + (double)p_dDataValue[j * anlspqrst.SizeData + Metk[Q_beg]]) / 2;
                    factor[j, Q_complex] = ((double)p_dDataValue[j * anlspqrst.SizeData +Metk[Q_complex]] - Smin[j])/100;
                    factor[j, R_complex] = ((double)p_dDataValue[j * anlspqrst.SizeData + Metk[R_complex]] - Smin[j])/100;
                    factor[j, S_complex] = ((double)p_dDataValue[j * anlspqrst.SizeData + Metk[S_complex]] - Smin[j])/100;
                }
                // Amplitudes are added with their signs, so a deep S lowers the net value.
                fQRS1 = factor[0,R_complex]+factor[0,Q_complex]+factor[0,S_complex];
                fQRS2= factor[2,R_complex]+factor[2,Q_complex]+factor[2,S_complex];
                alfa = 0;
                // The four branches cover each sign combination; when either sum is exactly 0,
                // none of them runs.
                if (fQRS1 > 0 && fQRS2 > 0)
                {
                    // The angle is atan((2 * III / I + 1) / sqrt 3) in degrees. For example, I =
                    // 1.0 and III = 1.0 give (2 + 1) / 1.732 = 1.732, and atan of that is 60,
                    // which falls in the normal band.
                    alfa = Math.Atan(((fQRS2 * 2 / fQRS1) + 1) / 1.732050807569) * (180 / Math.PI);
                }
                if (fQRS1 > 0 && fQRS2 < 0)
                {
                    alfa = Math.Atan(((fQRS2 * 2 / fQRS1) + 1) / 1.732050807569) * (180 / Math.PI);
                }
                if (fQRS1 < 0 && fQRS2 > 0)
                {
                    alfa = 180 + Math.Atan(((fQRS2 * 2 / fQRS1) + 1) / 1.732050807569) * (180 / Math.PI);
                }
                if (fQRS1 < 0 && fQRS2 < 0)
                {
                    // For example, I = -1.0 and III = -1.0 give atan(1.732) = 60, so alfa = 240,
                    // which the next step turns into -120.
                    alfa = 180 + Math.Atan(((fQRS2 * 2 / fQRS1) + 1) / 1.732050807569) * (180 / Math.PI);
                }
                // 180 plus an arctangent falls between 90 and 270, and values above 180 are moved
                // into -180 to -90, so the angle ends up between -180 and 180.
                if (alfa > 180)
                {
                    alfa = alfa - 360;
                }
                // When lead I's net QRS is zero, every branch above is skipped and the angle is
                // set to 90. Lead III is checked last, so its value of 30 wins when both are 0.
                if (fQRS1 == 0)
                {
                    alfa=90;
                }
                if (fQRS2 == 0)
                {
                    alfa = 30;
                }
                // Holds the localized class name, and stays empty when no band matches.
                String str1 = "";
                // The bands do not overlap, so their order does not matter. Exactly 70 falls in
                // the normal band and exactly 90 in the vertical one. A NaN angle matches no band
                // and leaves str1 empty.
                if (alfa >= 40 && alfa <= 70)
                {
                    str1 = rm.GetString("normaEOS", ci);
                }
                if (alfa > 70 && alfa < 90)
                {
                    str1 = rm.GetString("poluvertEOS", ci);
                }
                if (alfa == 90)
                {
                    str1 = rm.GetString("vertEOS", ci);
                }
                if (alfa > 90 && alfa <=120)
                {
                    str1 = rm.GetString("rightEOS", ci);
                }
                // Angles above 120, up to 180, form the last band on the right side.
                if ( alfa > 120)
                {
                    str1 = rm.GetString("RrightEOS", ci);
                }
                if (alfa >= 30 && alfa < 40)
                {
                    str1 = rm.GetString("polugorizEOS", ci);
                }
                if (alfa >= 0 && alfa < 30)
                {
                    str1 = rm.GetString("gorizEOS", ci);
                }
                if (alfa < 0 && alfa > -30)
                {
                    str1 = rm.GetString("leftEOS", ci);
                }
                // -30 itself belongs to this band, not to the one above.
                if (alfa <=-30)
                {
                    str1 = rm.GetString("RleftEOS", ci);
                }
                // The label is drawn at x, the value 100 units to the right, the class label at x
                // + 300 and the class text at x + 480, all on one line.
                g.DrawString(rm.GetString("angle", ci), fntTitle, sbText, (float)x, (float)y);
                String str = " = " + alfa.ToString("0.0") + " " + rm.GetString("degree", ci);
                g.DrawString(str, fntValue, sbText, (float)(x + 100), (float)(y + 2));
                g.DrawString(rm.GetString("posEOS", ci), fntTitle, sbText, (float)(x+300), (float)y);
                g.DrawString(str1, fntValue, sbText, (float)(x + 480), (float)(y + 2));
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
           

        }
        /// <summary>
        /// The as cast leaves patDt null when pd is not a PatientData.PatientData, so a wrong type
        /// shows up only later, when drawing reads it.
        /// </summary>
        public void SetPatData(object pd)
        {
            patDt = pd as PatientData.PatientData;
        }
        /// <summary>
        /// xb and xe bound the sample window used for drawing, printing and XposMt. The channel is
        /// kept in step with anlspqrst.nCurrChannel.
        /// </summary>
        public void SetCurrChannel(int ncurrch, int xb,int xe)
        {
            xBeg = xb;
            xEnd = xe;
            nCurrChannel = ncurrch;
            // The analysis object gets the same index because the SetPosMetka and MovePosMetka
            // calls here pass no lead argument.
            anlspqrst.nCurrChannel = ncurrch;
           
        }
        int XposMt;// Позиция курсора для редактирования метки
        /// <summary>
        /// Drags the marker chosen in OnMouseDown; when no drag is in progress, mouse movement does
        /// nothing.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (flMoveMetka == true)
            {
                // A marker moves only after more than 4 px of travel. XprevMouse is updated only
                // then, so smaller motions add up. 5 px becomes (int)(5 * 0.8) = 4 samples.
                // Direction argument 1 means leftward and 0 means rightward.
                if (XprevMouse - e.X > 4)
                {
                    // Any drag locks the markers, which disables printing until ButtonSetMetkaEnd
                    // is pressed.
                    SetMarkerLock();
                    // For example, moving from x 210 to 203 is 7 px, so the marker moves (int)(7 *
                    // 0.8) = 5 samples to the left.
                    anlspqrst.MovePosMetka(nMetkaMove, 1,(int) ((XprevMouse - e.X)*0.8));
                    DrawWin();
                    XprevMouse = e.X;
                }
                else if (e.X - XprevMouse > 4)
                {
                    SetMarkerLock();
                    anlspqrst.MovePosMetka(nMetkaMove, 0, (int)((e.X - XprevMouse)*0.8));
                    DrawWin();
                    XprevMouse = e.X;
                }
                // The window is redrawn on every mouse move during a drag, even when the threshold
                // was not reached.
                DrawWin();
            }
        }
        /// <summary>
        /// A left press starts a drag when it lands on a marker rectangle; a right press records
        /// the sample position that the context menu's Add items use.
        /// </summary>
        void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                nMetkaMove = TestMousePoint(e.X, e.Y);
                // TestMousePoint returns 0 for a miss, so only rows 1 to 14 can start a drag.
                if (nMetkaMove > 0)
                {
                    flMoveMetka = true;
                    XprevMouse = e.X;
                    return;
                }

            }
            else if (e.Button == MouseButtons.Right)
            {
                // Converts the pixel under the cursor to a sample index in the window: x = 400 of
                // 800 px over 600 samples gives 300. The Add items of the context menu place
                // markers at this index.
                XposMt = (int)((((float)e.X)*(xEnd-xBeg))/((float)this.ClientRectangle.Right));
            }
        }
        /// <summary>
        /// Any button release ends a drag, and the marker keeps the position it reached.
        /// </summary>
        void OnMouseUp(object sender, MouseEventArgs e)
        {
            flMoveMetka = false;
        }
        /// <summary>
        /// Up and Down change the lead, F4 prints, Ctrl+P previews, and F5 and F2 minimize the form
        /// and send their codes.
        /// </summary>
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            int a = nCurrChannel;
            switch (e.KeyData)
            {
                case Keys.Up:
                    if (nCurrChannel > 0) a--;
                    SetCurrChannel(a, xBeg, xEnd);

                    DrawWin();
                    break;
                case Keys.Down:
                    if (nCurrChannel < channels) a++;
                    SetCurrChannel(a, xBeg, xEnd);
                    DrawWin();
                    break;
                case Keys.F4:
                    // Keyboard printing is refused while edited markers are unconfirmed, matching
                    // the disabled toolbar buttons.
                    if (flMarkerLock == true)
                    {
                        // This lookup passes no culture, so it uses the UI culture that the
                        // constructor set from the same language setting.
                        MessageBox.Show(rm.GetString("messagelockmark"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        PrintToolStripMenuItem_Click(this, EventArgs.Empty);
                    }
                    break;
                // Ctrl+P opens the print preview under the same lock rule as F4.
                case Keys.P | Keys.Control:
                    if (flMarkerLock == true)
                    {
                        MessageBox.Show(rm.GetString("messagelockmark"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        PrintPriviewToolStripMenuItem_Click(this, EventArgs.Empty);
                    }
                    break;
                // F5 and F2 do the same as their toolbar buttons.
                case Keys.F5:
                    toolStripButtonF5_Click(this, EventArgs.Empty);
                    break;
                case Keys.F2:
                    toolStripButtonF2_Click(this, EventArgs.Empty);
                    break;
                // Right has no action of its own, but like every other key it still ends with a
                // redraw.
                case Keys.Right:
                    break;
                default:
                    break;
            }
            // After a real print, flWinClose stops these redraws.
            if (flWinClose == false) 
                DrawWin();
        }
        /// <summary>
        /// Copies xEnd - xBeg samples of every lead into dAllch for printing, so SetCurrChannel
        /// must set the window first.
        /// </summary>
        public void SetDataValue(double[] dDataValue)
        {

            int i, j;
            for (i = 0; i < channels; i++)
            {
                // Only the first xEnd - xBeg samples of each block are copied, starting at offset
                // 0 of the block; the rest of dAllch keeps its old contents.
                for (j = 0; j < xEnd - xBeg; j++)
                {
                    dAllch[i * anlspqrst.SizeData + j] = (float)dDataValue[i * anlspqrst.SizeData + j];
                }
            }
        }
        #region Print
        private float[] dAllch = null;

        /// <summary>
        /// These scale factors are recomputed at the start of every printed page from the printer's
        /// measurements.
        /// </summary>
        private float factorVertPrint = 0.0F;
        private float factorHorizPrint = 0.0F;

        //pixels per mm.
        private float vertPx_in_mmPrint = 0.0F;
        private float horzPx_in_mmPrint = 0.0F;
        
        /// <summary>
        /// Shows the printer dialog and, on OK, prints the page through printDocument1_PrintPage.
        /// The dialog is bound to printDocument1, so the chosen printer and settings apply to that
        /// document.
        /// </summary>
        private void PrintToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            DialogResult result = printDialog1.ShowDialog();
          
            if (result == DialogResult.OK)
            {
                try
                {                    
                    // TopMost is cleared while printing and set again afterwards only in report
                    // mode.
                    this.TopMost = false;
                    // Mono's preview leaves its own preview controller on the document, and
                    // printing through it gives no job, so print through the standard one.
                    if (Type.GetType("Mono.Runtime") != null)
                        printDocument1.PrintController = new System.Drawing.Printing.StandardPrintController();
                    // Print raises PrintPage for each page; the handler never sets HasMorePages,
                    // so one page is produced.
                    printDocument1.Print();
                    // Закрытие окна. Only a real print, once its job is done, raises PrintPageEvent
                    // (the viewer then prints its strip) and sets flWinClose, which stops later key
                    // presses from redrawing.
                    if (SettingApp.set.nReport == 0)
                    {
                        PrintPageEvent(this, EventArgs.Empty);// Отчет и закрытие окна
                        flWinClose = true;
                    }
                }
                catch (Exception ex)
                {
                    DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                }
                // Runs after every print attempt the user confirmed, whether it succeeded or
                // failed.
                if (SettingApp.set.nReport != 0)
                    this.TopMost = true;
               
            }
        }
        /*
         S (small) squares measure 1 x 1 mm. These are light pink and fainter than the large squares.
         L (large) squares measure 5 x 5 mm and are heavier, more brownish pink. 
         D (dark) lines are heavier, more brownish lines spaced L mms apart
        There will be D:L:S = 1:5:25.
        standard paper speed, 25 mm/sec
         standard amplification, 10 mm/mV
        */
        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Draws one page: a millimetre grid, the 12 leads in three columns and four rows at 10
            // mm/mV with calibration steps, and marker ticks on the current lead. Below the grid
            // it adds the header, heart rate, intervals and axis, then either the comment or the
            // amplitude table.
            Pen penBlack = new Pen(Color.Black, 1);
            // Number of samples per lead in the window; the minimum and maximum are searched over
            // all of them.
            int nData = xEnd - xBeg;
            PointF[] blackLine = new PointF[6];
            System.Drawing.Graphics graphic = e.Graphics;
            // The HDC is taken only for the GetDeviceCaps queries and is released before any
            // drawing.
            IntPtr ipt = graphic.GetHdc();
            // Физические отступы и размеры страницы
            int offsetX = WinApi32.Gdi32.GetDeviceCaps(ipt, PHYSICALOFFSETX);
            int offsetY = WinApi32.Gdi32.GetDeviceCaps(ipt, PHYSICALOFFSETY);
            float mmHeigth = WinApi32.Gdi32.GetDeviceCaps(ipt, VERTSIZE);
            float mmWidth = WinApi32.Gdi32.GetDeviceCaps(ipt, HORZSIZE);
            float physWidth = WinApi32.Gdi32.GetDeviceCaps(ipt, PHYSICALWIDTH);
            float physHeigth = WinApi32.Gdi32.GetDeviceCaps(ipt, PHYSICALHEIGHT);

            //Рассчитываем количество пикселей, приходящихся на 1 мм.
            horzPx_in_mmPrint = (e.PageBounds.Width - offsetX * 2 * e.PageBounds.Width / physHeigth) / mmWidth;
            // This line and the one above give drawing units per millimetre: the page extent less
            // the physical margins on both sides, divided by the device size in mm from
            // GetDeviceCaps.
            vertPx_in_mmPrint = ((float)e.PageBounds.Height - (int)(offsetY * 2 * e.PageBounds.Height / physWidth)) / mmHeigth;
            // 100 data units span 10 mm, the 10 mm/mV gain written into the header below. A value
            // divided by this factor gives drawing units.
            factorVertPrint = 100 / (vertPx_in_mmPrint * 10.0F);
            // Each sample advances 50 / Data_Freq mm, which is 50 mm per second. At 200 Hz one
            // sample is 0.25 mm.
            factorHorizPrint = (float)(horzPx_in_mmPrint * 50.0F) / Data_Freq;
            // The device context must be released before drawing on graphic again, because GDI+
            // calls fail while the HDC is held.
            graphic.ReleaseHdc(ipt);
            // libgdiplus places text and curves on Mono's printed (PostScript) page in points but
            // lines in the page unit (1/100 inch), so that page is drawn in points scaled to 1/100
            // inch.
            if (Type.GetType("Mono.Runtime") != null && !printDocument1.PrintController.IsPreview)
            {
                graphic.PageUnit = GraphicsUnit.Point;
                graphic.Transform = new System.Drawing.Drawing2D.Matrix(0.72f, 0, 0, 0.72f, 0, 0);
            }

            // This is the number of samples plotted per lead, capped at the window length nData.
            int a = (int)(horzPx_in_mmPrint * 110.0F);
            if (a > nData)
                a = nData;

            // red and blue receive the same points, and both are drawn as curves.
            PointF[] blue = new PointF[a];
            PointF[] red = new PointF[a];

            // рисуем фон-сетку: 1 маленькая = 1 мм, 5 малых = 1 большая
            RectangleF rectPrint = new RectangleF(e.PageBounds.X + 60, e.PageBounds.Y + 45, (e.PageBounds.Width - 125) / 3 * 3, (e.PageBounds.Height - 110 - 70 - 260) / 4 * 4);
            // The width of rectPrint above is rounded down to a multiple of 3 and its height to a
            // multiple of 4, matching the three columns and four rows of leads.
            Pen pen2 = new Pen(SettingApp.set.ColorGridPrint, SettingApp.set.GridPrintWidth);
            Pen pen3 = new Pen(SettingApp.set.ColorGridPrint, 2);
            int jj = 0;
            float hh = 0.0F;
            // рисуем горизонтальные линии. y - левый верхний угол (смещения - рама)
            for (jj = 0; jj <= 36; jj++, hh = hh + 5.0F * vertPx_in_mmPrint)
            {
                // Rules lie 5 mm apart. Every 9th rule (45 mm) is heavy and separates the four
                // lead rows.
                if ((jj == 9) || (jj == 18) || (jj == 27))
                {
                    graphic.DrawLine(pen3, rectPrint.X, rectPrint.Y + hh, rectPrint.Right + 20, rectPrint.Y + hh);
                }
                else
                {
                    graphic.DrawLine(pen2, rectPrint.X, rectPrint.Y + hh, rectPrint.Right + 20, rectPrint.Y + hh);
                }
            }
            // The loop leaves hh one step past the last rule, so the frame height becomes 36 * 5 =
            // 180 mm.
            rectPrint.Height = hh - 5.0F * vertPx_in_mmPrint;
            // рисуем вертикальные линии и точки малых клеток. x - левый верхний угол (смещения - рама)
            hh = 0.0F;
            // 36 columns of 5 mm make the grid 180 mm wide, and hh ends at 180 mm.
            for (jj = 0; jj < 36; jj++, hh = hh + 5.0F * horzPx_in_mmPrint)
            {
                float vv = 0.0F;
                for (int j1 = 0; j1 < 36; j1++, vv = vv + 5.0F * vertPx_in_mmPrint)
                {
                    for (int i = 1; i < 5; i++)
                    {
                        for (int j = 1; j < 5; j++)
                        {
                            // Each dot is a square of side 2 * GridPrintWidth, centred on a 1 mm
                            // grid point.
                            graphic.FillRectangle(new SolidBrush(SettingApp.set.ColorGridPrint),
                                rectPrint.X + hh + j * horzPx_in_mmPrint - SettingApp.set.GridPrintWidth,
                                rectPrint.Y + vv + i * vertPx_in_mmPrint - SettingApp.set.GridPrintWidth,
                                SettingApp.set.GridPrintWidth * 2, SettingApp.set.GridPrintWidth * 2);
                        }
                    }
                }

                // Vertical rules fall every 5 mm, heavy at 60 mm and 120 mm between the three lead
                // columns. The inner loops place 4 x 4 dots at 1 mm steps inside each large
                // square.
                if ((jj == 12) || (jj == 24))
                {
                    graphic.DrawLine(pen3, rectPrint.X + hh, rectPrint.Y, rectPrint.X + hh, rectPrint.Bottom);
                }
                else
                {
                    graphic.DrawLine(pen2, rectPrint.X + hh, rectPrint.Y, rectPrint.X + hh, rectPrint.Bottom);
                }
            }
            // Unlike the height, the width takes hh directly, because this loop stops before a
            // 37th step is added: 36 steps give 180 mm.
            rectPrint.Width = hh;

            // This covers the 20-unit overshoot of the horizontal rules to the right of the grid.
            graphic.FillRectangle(new SolidBrush(Color.White), rectPrint.Right, rectPrint.Y, 100, rectPrint.Bottom);
            // Black frame around the grid; it also draws the right edge, which has no rule of its
            // own.
            graphic.DrawRectangle(penBlack, rectPrint.X, rectPrint.Y, rectPrint.Width, rectPrint.Height);
            // Second frame, from the grid bottom to 60 units above the page bottom, enclosing the
            // text printed below the grid.
            graphic.DrawRectangle(penBlack, rectPrint.X, rectPrint.Bottom, rectPrint.Width, e.PageBounds.Height - rectPrint.Bottom - 60);
            // One 60 x 45 mm box per lead, in lead order.
            RectangleF[] rect = new RectangleF[channels];

            //---------- отдельные подокна для кривых -------------------
            rect[0].X = rectPrint.X;
            // Each lead box is 60 x 45 mm. Lead j sits in column j % 3 and row j / 3, so I, II and
            // III share the top row.
            rect[3].X = rectPrint.X;
            rect[6].X = rectPrint.X;
            rect[9].X = rectPrint.X;
            rect[1].X = rectPrint.X + horzPx_in_mmPrint * 60;
            rect[4].X = rectPrint.X + horzPx_in_mmPrint * 60;
            rect[7].X = rectPrint.X + horzPx_in_mmPrint * 60;
            rect[10].X = rectPrint.X + horzPx_in_mmPrint * 60;
            rect[2].X = rectPrint.X + horzPx_in_mmPrint * 120;
            rect[5].X = rectPrint.X + horzPx_in_mmPrint * 120;
            rect[8].X = rectPrint.X + horzPx_in_mmPrint * 120;
            rect[11].X = rectPrint.X + horzPx_in_mmPrint * 120;

            rect[0].Y = rectPrint.Y;
            rect[1].Y = rectPrint.Y;
            rect[2].Y = rectPrint.Y;
            rect[3].Y = rectPrint.Y + vertPx_in_mmPrint * 45;
            rect[4].Y = rectPrint.Y + vertPx_in_mmPrint * 45;
            rect[5].Y = rectPrint.Y + vertPx_in_mmPrint * 45;
            rect[6].Y = rectPrint.Y + vertPx_in_mmPrint * 90;
            rect[7].Y = rectPrint.Y + vertPx_in_mmPrint * 90;
            rect[8].Y = rectPrint.Y + vertPx_in_mmPrint * 90;
            rect[9].Y = rectPrint.Y + vertPx_in_mmPrint * 135;
            rect[10].Y = rectPrint.Y + vertPx_in_mmPrint * 135;
            rect[11].Y = rectPrint.Y + vertPx_in_mmPrint * 135;

            rect[0].Height = (float)(vertPx_in_mmPrint ) * 45.0F;//45 миллиметров - чтобы влез канал
            rect[6].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[1].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[7].Height = (float)(vertPx_in_mmPrint) * 45.0F;
            rect[2].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[8].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[3].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[9].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[4].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[10].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[5].Height = (float)(vertPx_in_mmPrint ) * 45.0F;
            rect[11].Height = (float)(vertPx_in_mmPrint ) * 45.0F;

            rect[0].Width = (float)(horzPx_in_mmPrint * 60);
            rect[6].Width = (float)(horzPx_in_mmPrint * 60);
            rect[1].Width = (float)(horzPx_in_mmPrint * 60);
            rect[7].Width = (float)(horzPx_in_mmPrint * 60);
            rect[2].Width = (float)(horzPx_in_mmPrint * 60);
            rect[8].Width = (float)(horzPx_in_mmPrint * 60);
            rect[3].Width = (float)(horzPx_in_mmPrint * 60);
            rect[9].Width = (float)(horzPx_in_mmPrint * 60);
            rect[4].Width = (float)(horzPx_in_mmPrint * 60);
            rect[10].Width = (float)(horzPx_in_mmPrint * 60);
            rect[5].Width = (float)(horzPx_in_mmPrint * 60);
            rect[11].Width = (float)(horzPx_in_mmPrint * 60);
            // For each lead: find its range, label it, build its curve, mark the current lead,
            // draw the calibration step and, for the current lead only, a frame.
            for (int j = 0; j < channels; j++)
            {
                float hiy;//hiz
                float lowz;// lowy
                // The range covers the whole window of this lead and is used to centre its curve
                // in the box.
                hiy = dAllch[j * anlspqrst.SizeData];
                lowz = dAllch[j * anlspqrst.SizeData];
                for (int jj1 = 1; jj1 < nData; jj1++)
                {
                    if (hiy < dAllch[j * anlspqrst.SizeData + jj1])
                        hiy = dAllch[j * anlspqrst.SizeData + jj1];
                    if (lowz > dAllch[j * anlspqrst.SizeData + jj1])
                        lowz = dAllch[j * anlspqrst.SizeData + jj1];
                }
                // The lead name is drawn 20 units in from the box's top-left corner.
                graphic.DrawString(s[j], new Font("Arial", 10.0F, FontStyle.Bold), new SolidBrush(Color.Black), rect[j].X+20,rect[j].Y+20);
                for (int jj2 = 0; jj2 < a; jj2++)
                {
                    // The curve starts 20 units into the box and advances factorHorizPrint units
                    // per sample.
                    red[jj2].X = ((float)rect[j].X+20) + (jj2 * factorHorizPrint);
                    blue[jj2].X = ((float)rect[j].X+20) + (jj2 * factorHorizPrint);
                    
                    // This maps the lead's min-max span into its 45 mm box and centres it
                    // vertically. The sample at lowz lands (Height - span) / 2 above the box
                    // bottom; e.g. a Height of 177 and a span of 100 units put it 38.5 units up.
                    red[jj2].Y = rect[j].Bottom - ((dAllch[j * anlspqrst.SizeData + jj2] - lowz) / factorVertPrint) -((rect[j].Height - (hiy - lowz) / factorVertPrint)/2);
                   
                    blue[jj2].Y = rect[j].Bottom - ((dAllch[j * anlspqrst.SizeData + jj2] - lowz) / factorVertPrint) -( (rect[j].Height-(hiy - lowz) / factorVertPrint)/2);

                    if (j == nCurrChannel)
                    {
                        // Marker ticks are drawn on the current lead only: 8 units each way for
                        // peaks and 4 for boundaries.
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.P_beg, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 4, red[jj2].X, red[jj2].Y + 4);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.P_complex, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 8, red[jj2].X, red[jj2].Y + 8);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.P_end, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 4, red[jj2].X, red[jj2].Y + 4);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.Q_beg, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 4, red[jj2].X, red[jj2].Y + 4);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.Q_complex, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 8, red[jj2].X, red[jj2].Y + 8);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.Q_end, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 4, red[jj2].X, red[jj2].Y + 4);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.R_complex, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 8, red[jj2].X, red[jj2].Y + 8);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.S_complex, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 8, red[jj2].X, red[jj2].Y + 8);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.S_end, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 4, red[jj2].X, red[jj2].Y + 4);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.T_complex, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 8, red[jj2].X, red[jj2].Y + 8);
                        }
                        if (jj2 == anlspqrst.GetPosMetkaC(anlspqrst.T_end, j))
                        {
                            graphic.DrawLine(penBlack, red[jj2].X, red[jj2].Y - 4, red[jj2].X, red[jj2].Y + 4);
                        }
                    }
                }
                // High-quality smoothing stays set on the page Graphics for everything drawn after
                // it.
                graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphic.DrawCurve(penBlack, red);
                graphic.DrawCurve(penBlack, blue);

                // The calibration step is 10 mm high, which is 1 mV at 10 mm/mV, and starts at the
                // level of the first sample.
                blackLine[0].X = rect[j].X + (5 * vertPx_in_mmPrint) - 12;
                blackLine[1].X = rect[j].X + (5 * vertPx_in_mmPrint) - 10;
                blackLine[2].X = rect[j].X + (5 * vertPx_in_mmPrint) - 10;
                blackLine[3].X = rect[j].X + (5 * vertPx_in_mmPrint) - 4;
                blackLine[4].X = rect[j].X + (5 * vertPx_in_mmPrint) - 4;
                blackLine[5].X = rect[j].X + (5 * vertPx_in_mmPrint) - 0;
                // The step's base is the level of the curve's first point, so it lines up with
                // where the trace starts.
                blackLine[0].Y = blue[0].Y;
                blackLine[1].Y = blue[0].Y;
                blackLine[2].Y = blue[0].Y - (vertPx_in_mmPrint * 10);
                blackLine[3].Y = blue[0].Y - (vertPx_in_mmPrint * 10);
                blackLine[4].Y = blue[0].Y;
                blackLine[5].Y = blue[0].Y;
                graphic.DrawLines(penBlack, blackLine);

                if (j == nCurrChannel)
                {
                    // This frames the current lead 1 mm inside its box.
                    graphic.DrawRectangle(new Pen(Color.Black, 3), rect[j].X + horzPx_in_mmPrint, rect[j].Y + vertPx_in_mmPrint, horzPx_in_mmPrint * 58, vertPx_in_mmPrint*43);
                }
            }

            // Saved copy of the screen gain text.
            string tempStrRHUHTP;
            // sAmplif holds the print gain while the header string is read, then the screen value
            // is put back.
            tempStrRHUHTP = patDt.sAmplif;
            patDt.sAmplif = "10mm/mV";
            graphic.DrawString(patDt.sHeaderPrintPage, new Font("Arial", 10.0F), new SolidBrush(Color.Black), rectPrint.X, 4);
            patDt.sAmplif = tempStrRHUHTP;
            // The footer states whether the markers were confirmed by hand through
            // ButtonSetMetkaEnd or left as placed.
            if (flMarkerLockPrint == true)
            {
                graphic.DrawString(rm.GetString("LockMarkerHand", ci), new Font("Courier", 10.0F, FontStyle.Bold), new SolidBrush(Color.Black), rectPrint.Left + 10, rectPrint.Bottom - 2);
            }
            else
            {
                graphic.DrawString(rm.GetString("LockMarkerAuto", ci), new Font("Courier", 10.0F, FontStyle.Regular), new SolidBrush(Color.Black), rectPrint.Left + 10, rectPrint.Bottom - 2);
            }
            // The heart rate is printed at the grid's lower right, 100 units in from its right
            // edge, in the same 14-point font as on screen.
            graphic.DrawString(patDt.sHeadRate, new Font("Courier", 14.0F, FontStyle.Bold), new SolidBrush(Color.Black), rectPrint.Right - 100, rectPrint.Bottom - 2);
            //=========================================================

            Rectangle rectBottReport = new Rectangle();
            // Area below the grid for the intervals, the axis and either the comment or the table.
            // It starts 20 units under the grid and ends 140 units above the page bottom.
            rectBottReport.X = e.PageBounds.X + 60;
            rectBottReport.Y = (int)rectPrint.Bottom + 20;
            rectBottReport.Width = ((e.PageBounds.Width - 125) / 3) * 3 + 6;
            rectBottReport.Height = e.PageBounds.Height - rectBottReport.Y - 140;

            // The interval and axis lines use the same methods as the screen, here in black and
            // placed 50 units apart.
            DrawIntervMarker(graphic, rectBottReport.X + 10, rectBottReport.Y, Color.Black);
            DrawAlpha(graphic, rectBottReport.X + 10, rectBottReport.Y + 50, Color.Black);
            try
            {
                //  Print Comment without Report or Report include comment
                if (SettingApp.set.nReport == 0)
                {
                    Font fnt = new Font("Arial", 12.0F, FontStyle.Regular);
                    DrawComment(graphic, rectBottReport.X, rectBottReport.Y + 74, rectBottReport.Width, rectBottReport.Height, fnt, SettingApp.setcolor.ChannelForeColor);
                }
                else
                {
                    // In report mode the amplitude table replaces the comment. With hy = page
                    // height - 50, the table starts 380 units above the page bottom.
                    DrawTable(graphic, rectBottReport.X + 40, rectBottReport.Y + 74, rectBottReport.Width, e.PageBounds.Height - 50, lang, true);
                }
                // The clinic name is copied from the settings into the patient record before
                // PrintFactory receives the page Graphics and the landscape flag.
                patDt.sCentralClinic = SettingApp.set.CentralClinic;
                patDt.PrintFactory(graphic, SettingApp.set.flPrintLandscape);
            }
            catch { }
        }
        /// <summary>
        /// Opens the preview dialog, which renders the page through printDocument1_PrintPage; on
        /// Mono, the point scaling in that handler is skipped for previews.
        /// </summary>
        private void PrintPriviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The preview dialog takes the size of this form's client area.
            printPreviewDialog1.Height = this.ClientRectangle.Height;
            printPreviewDialog1.Width = this.ClientRectangle.Width;
            try
            {
                this.TopMost = false;
                // ShowDialog blocks until the preview is closed.
                printPreviewDialog1.ShowDialog();
            }

            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
            // TopMost is set back after the preview in every mode, whereas printing sets it back
            // only in report mode.
            this.TopMost = true;
            
        }
        #endregion
        /// <summary>
        /// Toggles the peak markers and the button icon, then redraws.
        /// </summary>
        private void menuMetka_Click(object sender, EventArgs e)
        {
            if (flMetkaDisp == true)
            {
                flMetkaDisp = false;
                ButtonDispMetka.Image = imageList1.Images[1];
            }
            else
            {
                flMetkaDisp = true;
                ButtonDispMetka.Image = imageList1.Images[0];
            }
            DrawWin();
            DrawWin(); 
        }
        /// <summary>
        /// Toggles the boundary markers the same way.
        /// </summary>
        private void menuMetkaBorder_Click(object sender, EventArgs e)
        {
            if (flMetkaBordDisp == true)
            {
                flMetkaBordDisp = false;
                ButtonBorder.Image = imageList1.Images[3];
            }
            else
            {
                flMetkaBordDisp = true;
                ButtonBorder.Image = imageList1.Images[2];
            }
            DrawWin();
            DrawWin(); 
        }
        /// <summary>
        /// Moves to the next lead, stopping at 11 (V6).
        /// </summary>
        private void btnNextChannel_Click(object sender, EventArgs e)
        {
            int curr = nCurrChannel;
            // SetCurrChannel and the redraws run whether or not the index changed.
            if (curr < 11) 
                curr++;
                SetCurrChannel(curr, xBeg, xEnd);
 
                DrawWin();
                DrawWin(); 
        }

        /// <summary>
        /// Moves to the previous lead, stopping at 0 (lead I).
        /// </summary>
        private void btnPrevChannel_Click(object sender, EventArgs e)
        {
            int curr = nCurrChannel;
            if (curr > 0) 
                curr--;
            SetCurrChannel(curr, xBeg, xEnd);

            DrawWin();
            DrawWin(); 
        }
        private void ButtonSetMetkaEnd_Click(object sender, EventArgs e)
        {
            // Confirms hand edits and enables printing again. flMarkerLockPrint stays true for the
            // rest of this form, so later printouts say the markers were set by hand.
            flMarkerLock = false;  
            ButtonSetMetkaEnd.Visible=false;
            ButtonPrint.Enabled = true;
            ButtonPreview.Enabled = true;
            flMarkerLockPrint = true;
        }
        /// <summary>
        /// Called after every marker change. It blocks printing and shows the confirm button until
        /// ButtonSetMetkaEnd_Click runs.
        /// </summary>
        private void SetMarkerLock()
        {
            flMarkerLock = true;  
            ButtonSetMetkaEnd.Visible = true;
            ButtonPrint.Enabled = false;
            ButtonPreview.Enabled = false;
        }
        /// <summary>
        /// Each Add item places one marker row at XposMt and locks the markers. The rows come from
        /// anlspqrst's own constants, while drawing and the table use this form's P_beg, Q_beg and
        /// similar fields, so the two sets must agree for an edit to show where expected.
        /// </summary>
        private void pbegMenuItemAdd_Click(object sender, EventArgs e)
        {
            // XposMt holds the sample index of the last right-click.
            anlspqrst.SetPosMetka(anlspqrst.P_beg, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void P_MenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.P_complex, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void pendMenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.P_end, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void qbegMenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.Q_beg, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void Q_MenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.Q_complex, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void qendMenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.Q_end, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void R_MenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.R_complex, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void RR_MenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.RR_complex, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void rendMenuItemAdd_Click(object sender, EventArgs e)
        {
            // R_end is taken from anlspqrst; this form has no field of that name.
            anlspqrst.SetPosMetka(anlspqrst.R_end, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void S_MenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.S_complex, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void sendMenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.S_end, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void T_MenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.T_complex, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void tendMenuItemAdd_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.T_end, XposMt);
            SetMarkerLock();
            DrawWin();
        }
        private void pbegMenuItemDel_Click(object sender, EventArgs e)
        {
            // Position 0 means no marker: drawing skips it, intervals require it to be non-zero,
            // and the table requires more than 5.
            anlspqrst.SetPosMetka(anlspqrst.P_beg, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void P_MenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.P_complex, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void pendMenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.P_end, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void qbegMenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.Q_beg, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void Q_MenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.Q_complex, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void qendMenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.Q_end, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void R_MenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.R_complex, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void RR_MenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.RR_complex, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void rendMenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.R_end, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void S_MenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.S_complex, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void sendMenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.S_end, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void T_MenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.T_complex, 0);
            SetMarkerLock();
            DrawWin();
        }
        private void tendMenuItemDel_Click(object sender, EventArgs e)
        {
            anlspqrst.SetPosMetka(anlspqrst.T_end, 0);
            SetMarkerLock();
            DrawWin();
        }
        // Редактирование комментария
        private void ButtonEdit_Click(object sender, EventArgs e)
        {
            // A second press saves the text and hides the editor.
            if (textBox1.Visible == true)
            { // Запись данных в файл
                // The text is saved before the editor is hidden, so nothing typed is lost.
                WriteTexBoxInComments();
                textBox1.Visible = false;
                // Focus goes back to the form so its key handler receives keys again.
                this.Focus();
                return;
            }
            textBox1.Visible = true;
            // The doctor's line that AddLargComment appends is cut, with the newline before it,
            // e.g. "Text\n       Врач: ___" becomes "Text"; the save appends it again. A comment
            // without it is kept whole.
            int idx = patDt.sCommentLarg.LastIndexOf("       Врач");
            // idx > 0 guards the read at idx - 1. When the doctor's line starts the comment, idx
            // stays 0 and the comment becomes empty.
            if (idx > 0 && patDt.sCommentLarg[idx - 1] == '\n') idx--;
            // LastIndexOf returns -1 when the doctor's line is absent, so the comment is left
            // whole.
            if (idx != -1)
            {
                patDt.sCommentLarg = patDt.sCommentLarg.Substring(0, idx);// Убиваем последний отступ
            }
            textBox1.Text = patDt.sCommentLarg;
            textBox1.Focus();

        }
        // Запись данных в файл
        private void WriteTexBoxInComments()
        {
            // Запись данных в файл
            try
            {
                // The edited text replaces the stored comment before AddLargComment is called with
                // this form, the file name and an empty string.
                patDt.sCommentLarg = textBox1.Text;
                this.Cursor = Cursors.WaitCursor;
                patDt.AddLargComment((object)this, sNameFile, "");
                // The box is reloaded from sCommentLarg after AddLargComment, which may change it.
                textBox1.Text = patDt.sCommentLarg;
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Menu route to the same edit toggle as the toolbar button.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ButtonEdit_Click(this, EventArgs.Empty);
        }

        

        //Линии - виды отведений
        private void DrawLineMetka(Graphics g, int x, int y, int wx, int wy, bool flViewMetka, bool flViewBorder)
        {
            // Clears the bitmap, then draws a dashed 20 px grid over the band from y to wy, the
            // current lead's curve scaled to fit the band, the lead name, and whichever markers
            // are switched on. It also fills rctM with the marker rectangles that TestMousePoint
            // hit-tests.
            try
            {
                int i;
                // This local list hides the field of the same name and adds a 13th entry.
                String[] s = new string[] { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6","SUM" };
                Font f = new Font("Arial", 14);
                //-- Работа с grid
                g.Clear(SettingApp.setcolor.BackGround);
                int b = 0;
                // Samples are read from the start of the lead's block; xBeg enters only through
                // this count.
                int a = xEnd - xBeg;// 3500 для 29 сек
                // With fewer than 5 samples in the window, nothing is drawn beyond the cleared
                // background.
                if (a < 5) return;

                // Range of the window, used for the vertical fit.
                float hiy = (float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + b];
                float lowz = (float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + b]; ;

                int z0 = wy;

                for (i = 1 + b; i < a; i++)
                {
                    if (hiy < (float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + i]) hiy = (float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + i];
                    if (lowz > (float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + i]) lowz = (float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + i];
                }
                // For example, hiy 150 and lowz -50 give rx 200 and midl 100. With Amplif 1 in a
                // 300 px band, z0 = 150 + 100 = 250, so a sample at lowz is drawn at y + 250 and
                // one at hiy at y + 50, 100 px either side of the band centre y + 150.
                float rx = hiy - lowz;
                float midl = rx / 2.0F;
                // Amplif is lowered only when the lead's range exceeds the band height (300 px for
                // the call in DrawWin); a range of 600 units gives 0.5. It is a field and is never
                // raised here, so later leads keep the reduced scale.
                if (rx > (wy - y)) Amplif = (wy - y) / rx;
                // z0 places the middle of the range at the middle of the band.
                z0 = ((wy - y) / 2) + (int)(midl * Amplif);
                // Dashed pen for the background grid.
                Pen o = new Pen(SettingApp.setcolor.Grid, 1);
                o.DashPattern = new float[] { 2, 2, 2, 2 };
                // Horizontal grid rules every 20 px from y down to wy inclusive; for y 40 and wy
                // 340 that is 16 rules.
                for (i = 0; i < wy - y+1; i += 20)
                    g.DrawLine(o, x, y + i, wx, y + i);
                // After the loop, i is one step past the last rule, so g1 is the y of the last
                // horizontal rule (340 in the example), where the vertical rules stop.
                int g1 = i - 20 + y;
                for (i = 0; i < wx; i += 20)
                    g.DrawLine(o, x + i, y, x + i, g1);
                
                Pen l = new Pen(SettingApp.setcolor.Line, 2);
                PointF[] point = new PointF[anlspqrst.SizeData];
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                SolidBrush sbText = new SolidBrush(SettingApp.setcolor.ChannelForeColor);
                // The lead name is centred in a 60 x 30 box near the top left.
                RectangleF headRect = new RectangleF(10, 43, 60, 30);
                g.DrawString(s[nCurrChannel], f, sbText, headRect, sf);
                for (i = b; i < a; i++)
                {
                    // The window of a samples is stretched over the full width wx.
                    point[i].X =(float) (i * wx) / (float)a;
                    // Y uses the same fit as the grid: the band top y plus z0, minus the sample's
                    // height above lowz.
                    point[i].Y = y + z0 -(float) ((float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + i]-lowz) * Amplif;
                }
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Only a - 1 segments from index 0 are drawn. The rest of point, which is sized
                // SizeData, is not used.
                g.DrawCurve(l, point,0 ,i-1);
                // Letter shown under each peak marker, indexed by row; rows 4 and 5 both show r.
                String[] ss = { "_", "P", "Q", "R", "r", "r", "S", "T" };
                Font fs = new Font("Arial", 7);
                if (flViewMetka == true)
                {
                    Pen markers = new Pen(Color.Red, 1);
                    // Rows 1 to 7, from P_complex up to but not including P_beg.
                    for (i = P_complex; i < P_beg; i++) // Метки
                    {
                        // Rows at position 0 count as deleted; they are neither drawn nor given a
                        // new rectangle.
                        if (anlspqrst.Metka[i, nCurrChannel] > 0)
                        {
                            // These rectangles are also the hit areas used by TestMousePoint.
                            // Peaks are 3 x 30 px and boundaries 3 x 20 px, both starting 10 px
                            // above the curve.
                            rctM[i].X = (int)((float)(anlspqrst.Metka[i, nCurrChannel] * wx) / (float)a - 1);
                            rctM[i].Y = y + (int)(z0 -  ((float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + anlspqrst.Metka[i, nCurrChannel]] - lowz) * Amplif - 10);
                            rctM[i].Width = 3;
                            rctM[i].Height = 30;
                            g.DrawRectangle(markers, rctM[i]);

                            // The letter is centred in a 10 x 12 box just below the marker.
                            RectangleF MetkaString = new RectangleF(rctM[i].X, rctM[i].Y+rctM[i].Height, 10, 12);
                            g.DrawString(ss[i], fs, sbText, MetkaString, sf);
                        }
                    }
                }
                if (flViewBorder == true)
                {
                    Pen minMax = new Pen(Color.Blue, 1);
                    // Rows 8 to 14, P_beg through T_end inclusive, drawn in blue without letters.
                    for (i = P_beg; i < T_end + 1; i++)
                    {
                        if (anlspqrst.Metka[i, nCurrChannel] > 0)
                        {
                            rctM[i].X = (int)((float)(anlspqrst.Metka[i, nCurrChannel] * wx) / (float)a - 1);
                            rctM[i].Y = y + (int)(z0 - ((float)anlspqrst.p_dDataValue[nCurrChannel * anlspqrst.SizeData + anlspqrst.Metka[i, nCurrChannel]] - lowz) * Amplif - 10);
                            rctM[i].Width = 3;
                            rctM[i].Height = 20;
                            g.DrawRectangle(minMax, rctM[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        
        }
        /// <summary>
        /// Returns the first marker row whose rectangle contains the point, or 0 when none does.
        /// Row 0 can therefore never be dragged.
        /// </summary>
        private int TestMousePoint(int x, int y)
        {
            // Rows are checked in order from 0 to 14, so where a peak box overlaps a boundary box,
            // the peak wins because it has the lower row.
            for (int i = 0; i < 15; i++)
            {
                if (rctM[i].Contains(x, y) == true)
                {
                    return i;
                }
            }
            return 0;
        }
        // Сравнение комплекса PQRST
        private void ButtonComparePQRST_Click(object sender, EventArgs e)
        {
                // Keeps the start index nCurrentComplexPos - 120 from going negative. The field
                // keeps the raised value afterwards.
                if (nCurrentComplexPos < 120)
                {
                    nCurrentComplexPos = 120;
                }
                // The comparison form gets the data fragment, a start 120 samples before the
                // complex, a fixed name argument and the patient's device type.
                FormAnomal_R f1124 = new FormAnomal_R(BufRealDataFragm, nCurrentComplexPos - 120, @"_", patDt.nTypeDevice);
                // The comparison form's EndShowAbnormalR event brings this form back to normal
                // size.
                f1124.EndShowAbnormalR += new EventHandler(this.formAR_EndShowAbnormalR);
                // The form stays minimized until EndShowAbnormalR restores it.
                WindowState = FormWindowState.Minimized;
                // ShowDialog blocks here until the comparison form closes.
                f1124.ShowDialog();
        }
        /// <summary>
        /// Handler of EndShowAbnormalR.
        /// </summary>
        private void formAR_EndShowAbnormalR(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
        }


        // Рисунок в отчет
        private void ButtonInsertInReport_Click(object sender, EventArgs e)
        {
            // Nothing happens unless a positive picture number was given.
            if (nNumberPicReport > 0)
            {
                try
                {
                    // The height leaves out the toolbar and the comment area, which DrawWin starts
                    // at Bottom / 2 + 84.
                    Size size = new Size(this.ClientRectangle.Width, this.ClientRectangle.Height - toolStrip1.Height - (this.ClientRectangle.Height / 2 - 84));
                    // A new bitmap the size of the captured area, filled white before the copy.
                    Bitmap bmp = new Bitmap(size.Width, size.Height);
                    Graphics g = Graphics.FromImage(bmp);
                    
                    // Screen point of the client area just below the toolbar, where the capture
                    // starts.
                    Point startPoint = this.PointToScreen(new Point(0, toolStrip1.Height));
                    g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, size.Width, size.Height));
                    // CopyFromScreen takes whatever is on screen, so the window must be visible
                    // and uncovered.
                    g.CopyFromScreen(startPoint, new Point(0, 0), size, CopyPixelOperation.SourceCopy);

                    // The file goes to the work directory as report<n>.bmp.
                    bmp.Save(SettingApp.WorkDirectory+"report" + nNumberPicReport.ToString() + ".bmp");
                    SendPictureToReportEvent(this, EventArgs.Empty);
                    // The form closes itself once the picture is saved and the event has run.
                    this.Close();
                }
                catch (Exception E)
                {
                    // Only a message is shown here; unlike the other handlers, nothing is written
                    // to the log.
                    MessageBox.Show(E.Message);
                }
            }
        }
    }
}
