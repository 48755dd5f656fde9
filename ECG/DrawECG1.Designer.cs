using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using System.Text;
using System.Resources;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
namespace ECG
{
	public partial class DrawECG1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designer-built layout: every control and handler is created and wired here, with layout
		/// suspended until all are added.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrawECG1));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.pd = new System.Drawing.Printing.PrintDocument();
            this.imageListOn_Off = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonShowHideListExpert = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.пераслатьНаFTPСерверToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemMail = new System.Windows.Forms.ToolStripMenuItem();
            this.библиотекаТерминовИФразToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.печатьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.формаПечатиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиПечатиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemAnalis = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemPQRST = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemRR = new System.Windows.Forms.ToolStripMenuItem();
            this.спектроанализаторToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator36 = new System.Windows.Forms.ToolStripSeparator();
            this.удалениеТекущейЭКГToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator35 = new System.Windows.Forms.ToolStripSeparator();
            this.просмотрЭКГВРеальномВремениToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.навигацияПоЗаписиЭКГToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.пересчитатьRRкомплексыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.устранениеТрендовToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SendSCP_ECGmenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemFormView = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemWidhtLine = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemStepChannPlus = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemStepChannMinus = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.равномерноПоВысотеЭкранаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.плавающееРасположениеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сеткаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGrid1px = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGrid2px = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGridYes = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPanelToolDown = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemFilterLow = new System.Windows.Forms.ToolStripMenuItem();
            this.ComboBoxLow = new System.Windows.Forms.ToolStripComboBox();
            this.MenuItemFilterHigh = new System.Windows.Forms.ToolStripMenuItem();
            this.ComboBoxHigh = new System.Windows.Forms.ToolStripComboBox();
            this.MenuItemTrend = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem50Hz = new System.Windows.Forms.ToolStripMenuItem();
            this.ComboBoxAmplif = new System.Windows.Forms.ToolStripComboBox();
            this.ComboBoxSpeedPaper = new System.Windows.Forms.ToolStripComboBox();
            this.panelVscroll = new System.Windows.Forms.Panel();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelProgress = new System.Windows.Forms.Panel();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.timerDisp = new System.Windows.Forms.Timer(this.components);
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.SplitButtonPrint = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemPrintPrewiev = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemPrintPortLand = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCommentECG = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonPQRST = new System.Windows.Forms.ToolStripButton();
            this.ButtonDispRR = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonGridFlag = new System.Windows.Forms.ToolStripButton();
            this.btnWidhtLine1 = new System.Windows.Forms.ToolStripButton();
            this.btnMiddleComplex = new System.Windows.Forms.ToolStripButton();
            this.btnScaleYUp = new System.Windows.Forms.ToolStripButton();
            this.btnScaleYDown = new System.Windows.Forms.ToolStripButton();
            this.btnScreen = new System.Windows.Forms.ToolStripButton();
            this.LabelRecordTime = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.LabelTimeWrite = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.labelDevice = new System.Windows.Forms.ToolStripLabel();
            this.ButtonConflictFreePen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonStartOsciloscop = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.DropDownButtonRegimExpert = new System.Windows.Forms.ToolStripDropDownButton();
            this.отключитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.построениеОтчетаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.контрольЧССToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemJumpExpert = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemClearExeptionPointExpert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRhytmoGram = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonTrendScreen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonHolterExecute = new System.Windows.Forms.ToolStripDropDownButton();
            this.MenuItemExecuteHolterReport = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemLoadReport = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemTypeTime = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemEditJournalPetient = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemAddFragmentInReport = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemClearListFragmentInreport = new System.Windows.Forms.ToolStripMenuItem();
            this.устранениеАртефактовToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator37 = new System.Windows.Forms.ToolStripSeparator();
            this.label1 = new System.Windows.Forms.Label();
            this.timerTimeOutDisp = new System.Windows.Forms.Timer(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.splitContainerRhytmogram = new System.Windows.Forms.SplitContainer();
            this.toolStripCompressChann = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.ButtonCutFromBeg = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonJumpFromCmprs = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonCutToEnd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonAmlifUpCmprss = new System.Windows.Forms.ToolStripButton();
            this.ButtonAmplifDownCmprss = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator27 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonKfcompressChanUp = new System.Windows.Forms.ToolStripButton();
            this.ButtonKfcompressChannDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator28 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonHidePanelNavigation = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator34 = new System.Windows.Forms.ToolStripSeparator();
            this.LabelNumberCompressChann = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.hScrollBar3comressChannel = new System.Windows.Forms.HScrollBar();
            this.labelCurrentMessageJournal = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxDoctorAltebexExpert = new System.Windows.Forms.TextBox();
            this.labelMouseCapture = new System.Windows.Forms.Label();
            this.pr = new System.Windows.Forms.ProgressBar();
            this.dataGridViewListExpert = new System.Windows.Forms.DataGridView();
            this.NameAnomal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripListExpert = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemJumpToPointExpert = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemDispSelectAritm = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemAllAritm = new System.Windows.Forms.ToolStripMenuItem();
            this.bwExpert = new System.ComponentModel.BackgroundWorker();
            this.timerWaitCloseWin = new System.Windows.Forms.Timer(this.components);
            this.panelListExpert = new System.Windows.Forms.Panel();
            this.splitContainerEditExpert = new System.Windows.Forms.SplitContainer();
            this.richTextBoxEditRecordExpert = new System.Windows.Forms.RichTextBox();
            this.panelScriptExpert = new System.Windows.Forms.Panel();
            this.textBoxKodRecordExpert = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.toolStripPanelEditExpert = new System.Windows.Forms.ToolStrip();
            this.ButtonAddRecordExpert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonRaplaceRecordExpert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator38 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonEditRecordExpert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator39 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonExceptPointExpert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator40 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonNextStepExpert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator41 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonCloseExpert = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator43 = new System.Windows.Forms.ToolStripSeparator();
            this.LabelComparePercentExpert = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator42 = new System.Windows.Forms.ToolStripSeparator();
            this.timerRestartExpert = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.panelVscroll.SuspendLayout();
            this.panelProgress.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.splitContainerRhytmogram.Panel1.SuspendLayout();
            this.splitContainerRhytmogram.Panel2.SuspendLayout();
            this.splitContainerRhytmogram.SuspendLayout();
            this.toolStripCompressChann.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewListExpert)).BeginInit();
            this.contextMenuStripListExpert.SuspendLayout();
            this.panelListExpert.SuspendLayout();
            this.splitContainerEditExpert.Panel1.SuspendLayout();
            this.splitContainerEditExpert.SuspendLayout();
            this.panelScriptExpert.SuspendLayout();
            this.toolStripPanelEditExpert.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            this.openFileDialog1.InitialDirectory = "C:\\";
            this.openFileDialog1.ReadOnlyChecked = true;
            // 
            // pd
            // 
            this.pd.DocumentName = "pd";
            this.pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);
            // 
            // imageListOn_Off
            // 
            this.imageListOn_Off.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListOn_Off.ImageStream")));
            this.imageListOn_Off.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListOn_Off.Images.SetKeyName(0, "");
            this.imageListOn_Off.Images.SetKeyName(1, "");
            this.imageListOn_Off.Images.SetKeyName(2, "");
            this.imageListOn_Off.Images.SetKeyName(3, "");
            this.imageListOn_Off.Images.SetKeyName(4, "бесконфликтн.ico");
            this.imageListOn_Off.Images.SetKeyName(5, "РавномЭкран1.ico");
            this.imageListOn_Off.Images.SetKeyName(6, "DRAG1PG.ICO");
            this.imageListOn_Off.Images.SetKeyName(7, "DRAG1PG901.ico");
            this.imageListOn_Off.Images.SetKeyName(8, "StrelkaLeft.ico");
            this.imageListOn_Off.Images.SetKeyName(9, "StrelkaRight.ico");
            this.imageListOn_Off.Images.SetKeyName(10, "trend3_16.ico");
            this.imageListOn_Off.Images.SetKeyName(11, "trend3_16no.ico");
            // 
            // buttonShowHideListExpert
            // 
            resources.ApplyResources(this.buttonShowHideListExpert, "buttonShowHideListExpert");
            this.buttonShowHideListExpert.Name = "buttonShowHideListExpert";
            this.toolTip1.SetToolTip(this.buttonShowHideListExpert, resources.GetString("buttonShowHideListExpert.ToolTip"));
            this.buttonShowHideListExpert.UseVisualStyleBackColor = true;
            this.buttonShowHideListExpert.Click += new System.EventHandler(this.buttonHidePanelListExpert_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.Menu;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemFile,
            this.печатьToolStripMenuItem,
            this.MenuItemAnalis,
            this.настройкиToolStripMenuItem,
            this.MenuItemFilter,
            this.ComboBoxAmplif,
            this.ComboBoxSpeedPaper});
            this.menuStrip1.Name = "menuStrip1";
            this.helpProvider1.SetShowHelp(this.menuStrip1, ((bool)(resources.GetObject("menuStrip1.ShowHelp"))));
            this.menuStrip1.Stretch = false;
            // 
            // MenuItemFile
            // 
            this.MenuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.пераслатьНаFTPСерверToolStripMenuItem,
            this.MenuItemMail,
            this.библиотекаТерминовИФразToolStripMenuItem});
            resources.ApplyResources(this.MenuItemFile, "MenuItemFile");
            this.MenuItemFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.MenuItemFile.MergeIndex = 1;
            this.MenuItemFile.Name = "MenuItemFile";
            // 
            // пераслатьНаFTPСерверToolStripMenuItem
            // 
            resources.ApplyResources(this.пераслатьНаFTPСерверToolStripMenuItem, "пераслатьНаFTPСерверToolStripMenuItem");
            this.пераслатьНаFTPСерверToolStripMenuItem.Name = "пераслатьНаFTPСерверToolStripMenuItem";
            this.пераслатьНаFTPСерверToolStripMenuItem.Click += new System.EventHandler(this.пераслатьНаFTPСерверToolStripMenuItem_Click);
            // 
            // MenuItemMail
            // 
            resources.ApplyResources(this.MenuItemMail, "MenuItemMail");
            this.MenuItemMail.Name = "MenuItemMail";
            this.MenuItemMail.Click += new System.EventHandler(this.btnMailSend_Click);
            // 
            // библиотекаТерминовИФразToolStripMenuItem
            // 
            resources.ApplyResources(this.библиотекаТерминовИФразToolStripMenuItem, "библиотекаТерминовИФразToolStripMenuItem");
            this.библиотекаТерминовИФразToolStripMenuItem.Name = "библиотекаТерминовИФразToolStripMenuItem";
            this.библиотекаТерминовИФразToolStripMenuItem.Click += new System.EventHandler(this.ButtonBiblioEdit_Click);
            // 
            // печатьToolStripMenuItem
            // 
            this.печатьToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemPrint,
            this.MenuItemPreview,
            this.формаПечатиToolStripMenuItem,
            this.настройкиПечатиToolStripMenuItem});
            this.печатьToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.печатьToolStripMenuItem.MergeIndex = 2;
            this.печатьToolStripMenuItem.Name = "печатьToolStripMenuItem";
            resources.ApplyResources(this.печатьToolStripMenuItem, "печатьToolStripMenuItem");
            // 
            // MenuItemPrint
            // 
            resources.ApplyResources(this.MenuItemPrint, "MenuItemPrint");
            this.MenuItemPrint.Name = "MenuItemPrint";
            this.MenuItemPrint.Click += new System.EventHandler(this.MenuItemPrint_Click);
            // 
            // MenuItemPreview
            // 
            resources.ApplyResources(this.MenuItemPreview, "MenuItemPreview");
            this.MenuItemPreview.Name = "MenuItemPreview";
            this.MenuItemPreview.Click += new System.EventHandler(this.MenuItemPreview_Click);
            // 
            // формаПечатиToolStripMenuItem
            // 
            resources.ApplyResources(this.формаПечатиToolStripMenuItem, "формаПечатиToolStripMenuItem");
            this.формаПечатиToolStripMenuItem.Name = "формаПечатиToolStripMenuItem";
            this.формаПечатиToolStripMenuItem.Click += new System.EventHandler(this.ButtonSelectPrintPortLand_Click);
            // 
            // настройкиПечатиToolStripMenuItem
            // 
            resources.ApplyResources(this.настройкиПечатиToolStripMenuItem, "настройкиПечатиToolStripMenuItem");
            this.настройкиПечатиToolStripMenuItem.Name = "настройкиПечатиToolStripMenuItem";
            this.настройкиПечатиToolStripMenuItem.Click += new System.EventHandler(this.настройкиПечатиToolStripMenuItem_Click);
            // 
            // MenuItemAnalis
            // 
            this.MenuItemAnalis.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemPQRST,
            this.MenuItemRR,
            this.спектроанализаторToolStripMenuItem,
            this.toolStripSeparator36,
            this.удалениеТекущейЭКГToolStripMenuItem,
            this.toolStripSeparator35,
            this.просмотрЭКГВРеальномВремениToolStripMenuItem,
            this.навигацияПоЗаписиЭКГToolStripMenuItem,
            this.пересчитатьRRкомплексыToolStripMenuItem,
            this.устранениеТрендовToolStripMenuItem,
            this.SendSCP_ECGmenuItem});
            this.MenuItemAnalis.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.MenuItemAnalis.MergeIndex = 3;
            this.MenuItemAnalis.Name = "MenuItemAnalis";
            resources.ApplyResources(this.MenuItemAnalis, "MenuItemAnalis");
            // 
            // MenuItemPQRST
            // 
            resources.ApplyResources(this.MenuItemPQRST, "MenuItemPQRST");
            this.MenuItemPQRST.Name = "MenuItemPQRST";
            this.MenuItemPQRST.Click += new System.EventHandler(this.MenuItemPQRST_Click);
            // 
            // MenuItemRR
            // 
            resources.ApplyResources(this.MenuItemRR, "MenuItemRR");
            this.MenuItemRR.Name = "MenuItemRR";
            this.MenuItemRR.Click += new System.EventHandler(this.btnRhytmoGram_Click);
            // 
            // спектроанализаторToolStripMenuItem
            // 
            resources.ApplyResources(this.спектроанализаторToolStripMenuItem, "спектроанализаторToolStripMenuItem");
            this.спектроанализаторToolStripMenuItem.Name = "спектроанализаторToolStripMenuItem";
            this.спектроанализаторToolStripMenuItem.Click += new System.EventHandler(this.ButtonSpectrAnalis_Click);
            // 
            // toolStripSeparator36
            // 
            this.toolStripSeparator36.Name = "toolStripSeparator36";
            resources.ApplyResources(this.toolStripSeparator36, "toolStripSeparator36");
            // 
            // удалениеТекущейЭКГToolStripMenuItem
            // 
            resources.ApplyResources(this.удалениеТекущейЭКГToolStripMenuItem, "удалениеТекущейЭКГToolStripMenuItem");
            this.удалениеТекущейЭКГToolStripMenuItem.Name = "удалениеТекущейЭКГToolStripMenuItem";
            this.удалениеТекущейЭКГToolStripMenuItem.Click += new System.EventHandler(this.удалениеТекущейЭКГToolStripMenuItem_Click);
            // 
            // toolStripSeparator35
            // 
            this.toolStripSeparator35.Name = "toolStripSeparator35";
            resources.ApplyResources(this.toolStripSeparator35, "toolStripSeparator35");
            // 
            // просмотрЭКГВРеальномВремениToolStripMenuItem
            // 
            resources.ApplyResources(this.просмотрЭКГВРеальномВремениToolStripMenuItem, "просмотрЭКГВРеальномВремениToolStripMenuItem");
            this.просмотрЭКГВРеальномВремениToolStripMenuItem.Name = "просмотрЭКГВРеальномВремениToolStripMenuItem";
            this.просмотрЭКГВРеальномВремениToolStripMenuItem.Click += new System.EventHandler(this.просмотрЭКГВРеальномВремениToolStripMenuItem_Click);
            // 
            // навигацияПоЗаписиЭКГToolStripMenuItem
            // 
            resources.ApplyResources(this.навигацияПоЗаписиЭКГToolStripMenuItem, "навигацияПоЗаписиЭКГToolStripMenuItem");
            this.навигацияПоЗаписиЭКГToolStripMenuItem.Name = "навигацияПоЗаписиЭКГToolStripMenuItem";
            this.навигацияПоЗаписиЭКГToolStripMenuItem.Click += new System.EventHandler(this.btnRhytmoGram_Click);
            // 
            // пересчитатьRRкомплексыToolStripMenuItem
            // 
            this.пересчитатьRRкомплексыToolStripMenuItem.Name = "пересчитатьRRкомплексыToolStripMenuItem";
            resources.ApplyResources(this.пересчитатьRRкомплексыToolStripMenuItem, "пересчитатьRRкомплексыToolStripMenuItem");
            this.пересчитатьRRкомплексыToolStripMenuItem.Click += new System.EventHandler(this.пересчитатьRRкомплексыToolStripMenuItem_Click);
            // 
            // устранениеТрендовToolStripMenuItem
            // 
            this.устранениеТрендовToolStripMenuItem.Name = "устранениеТрендовToolStripMenuItem";
            resources.ApplyResources(this.устранениеТрендовToolStripMenuItem, "устранениеТрендовToolStripMenuItem");
            this.устранениеТрендовToolStripMenuItem.Click += new System.EventHandler(this.устранениеТрендовToolStripMenuItem_Click);
            // 
            // SendSCP_ECGmenuItem
            // 
            this.SendSCP_ECGmenuItem.Name = "SendSCP_ECGmenuItem";
            resources.ApplyResources(this.SendSCP_ECGmenuItem, "SendSCP_ECGmenuItem");
            this.SendSCP_ECGmenuItem.Click += new System.EventHandler(this.SendSCP_ECGmenuItem_Click);
            // 
            // настройкиToolStripMenuItem
            // 
            this.настройкиToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemFormView});
            this.настройкиToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.настройкиToolStripMenuItem.MergeIndex = 4;
            this.настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
            resources.ApplyResources(this.настройкиToolStripMenuItem, "настройкиToolStripMenuItem");
            // 
            // MenuItemFormView
            // 
            this.MenuItemFormView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemWidhtLine,
            this.MenuItemStepChannPlus,
            this.MenuItemStepChannMinus,
            this.MenuItemScreen,
            this.равномерноПоВысотеЭкранаToolStripMenuItem,
            this.плавающееРасположениеToolStripMenuItem,
            this.сеткаToolStripMenuItem,
            this.menuPanelToolDown});
            this.MenuItemFormView.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.MenuItemFormView.MergeIndex = 0;
            this.MenuItemFormView.Name = "MenuItemFormView";
            resources.ApplyResources(this.MenuItemFormView, "MenuItemFormView");
            // 
            // MenuItemWidhtLine
            // 
            resources.ApplyResources(this.MenuItemWidhtLine, "MenuItemWidhtLine");
            this.MenuItemWidhtLine.Name = "MenuItemWidhtLine";
            this.MenuItemWidhtLine.Click += new System.EventHandler(this.MenuItemWidhtLine_Click);
            // 
            // MenuItemStepChannPlus
            // 
            resources.ApplyResources(this.MenuItemStepChannPlus, "MenuItemStepChannPlus");
            this.MenuItemStepChannPlus.Name = "MenuItemStepChannPlus";
            this.MenuItemStepChannPlus.Click += new System.EventHandler(this.MenuItemStepChannPlus_Click);
            // 
            // MenuItemStepChannMinus
            // 
            resources.ApplyResources(this.MenuItemStepChannMinus, "MenuItemStepChannMinus");
            this.MenuItemStepChannMinus.Name = "MenuItemStepChannMinus";
            this.MenuItemStepChannMinus.Click += new System.EventHandler(this.MenuItemStepChannMinus_Click);
            // 
            // MenuItemScreen
            // 
            resources.ApplyResources(this.MenuItemScreen, "MenuItemScreen");
            this.MenuItemScreen.Name = "MenuItemScreen";
            this.MenuItemScreen.Click += new System.EventHandler(this.MenuItemScreen_Click);
            // 
            // равномерноПоВысотеЭкранаToolStripMenuItem
            // 
            this.равномерноПоВысотеЭкранаToolStripMenuItem.Name = "равномерноПоВысотеЭкранаToolStripMenuItem";
            resources.ApplyResources(this.равномерноПоВысотеЭкранаToolStripMenuItem, "равномерноПоВысотеЭкранаToolStripMenuItem");
            this.равномерноПоВысотеЭкранаToolStripMenuItem.Click += new System.EventHandler(this.равномерноПоВысотеЭкранаToolStripMenuItem_Click);
            // 
            // плавающееРасположениеToolStripMenuItem
            // 
            this.плавающееРасположениеToolStripMenuItem.Name = "плавающееРасположениеToolStripMenuItem";
            resources.ApplyResources(this.плавающееРасположениеToolStripMenuItem, "плавающееРасположениеToolStripMenuItem");
            this.плавающееРасположениеToolStripMenuItem.Click += new System.EventHandler(this.плавающееРасположениеToolStripMenuItem_Click);
            // 
            // сеткаToolStripMenuItem
            // 
            this.сеткаToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuGrid1px,
            this.menuGrid2px,
            this.menuGridYes});
            this.сеткаToolStripMenuItem.Name = "сеткаToolStripMenuItem";
            resources.ApplyResources(this.сеткаToolStripMenuItem, "сеткаToolStripMenuItem");
            // 
            // menuGrid1px
            // 
            this.menuGrid1px.Name = "menuGrid1px";
            resources.ApplyResources(this.menuGrid1px, "menuGrid1px");
            this.menuGrid1px.Click += new System.EventHandler(this.menuGrid1px_Click);
            // 
            // menuGrid2px
            // 
            this.menuGrid2px.Name = "menuGrid2px";
            resources.ApplyResources(this.menuGrid2px, "menuGrid2px");
            this.menuGrid2px.Click += new System.EventHandler(this.menuGrid2px_Click);
            // 
            // menuGridYes
            // 
            this.menuGridYes.Name = "menuGridYes";
            resources.ApplyResources(this.menuGridYes, "menuGridYes");
            this.menuGridYes.Click += new System.EventHandler(this.menuGridYes_Click);
            // 
            // menuPanelToolDown
            // 
            this.menuPanelToolDown.Name = "menuPanelToolDown";
            resources.ApplyResources(this.menuPanelToolDown, "menuPanelToolDown");
            this.menuPanelToolDown.Click += new System.EventHandler(this.OnMenuPanelToolDown);
            // 
            // MenuItemFilter
            // 
            this.MenuItemFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemFilterLow,
            this.MenuItemFilterHigh,
            this.MenuItemTrend,
            this.MenuItem50Hz});
            this.MenuItemFilter.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.MenuItemFilter.MergeIndex = 5;
            this.MenuItemFilter.Name = "MenuItemFilter";
            resources.ApplyResources(this.MenuItemFilter, "MenuItemFilter");
            // 
            // MenuItemFilterLow
            // 
            this.MenuItemFilterLow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ComboBoxLow});
            this.MenuItemFilterLow.Name = "MenuItemFilterLow";
            resources.ApplyResources(this.MenuItemFilterLow, "MenuItemFilterLow");
            // 
            // ComboBoxLow
            // 
            this.ComboBoxLow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ComboBoxLow, "ComboBoxLow");
            this.ComboBoxLow.Items.AddRange(new object[] {
            resources.GetString("ComboBoxLow.Items"),
            resources.GetString("ComboBoxLow.Items1"),
            resources.GetString("ComboBoxLow.Items2"),
            resources.GetString("ComboBoxLow.Items3")});
            this.ComboBoxLow.Name = "ComboBoxLow";
            this.ComboBoxLow.SelectedIndexChanged += new System.EventHandler(this.ComboBoxLow_SelectedIndexChanged);
            // 
            // MenuItemFilterHigh
            // 
            this.MenuItemFilterHigh.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ComboBoxHigh});
            this.MenuItemFilterHigh.Name = "MenuItemFilterHigh";
            resources.ApplyResources(this.MenuItemFilterHigh, "MenuItemFilterHigh");
            // 
            // ComboBoxHigh
            // 
            this.ComboBoxHigh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ComboBoxHigh, "ComboBoxHigh");
            this.ComboBoxHigh.Items.AddRange(new object[] {
            resources.GetString("ComboBoxHigh.Items"),
            resources.GetString("ComboBoxHigh.Items1"),
            resources.GetString("ComboBoxHigh.Items2")});
            this.ComboBoxHigh.Name = "ComboBoxHigh";
            this.ComboBoxHigh.SelectedIndexChanged += new System.EventHandler(this.ComboBoxHigh_SelectedIndexChanged);
            // 
            // MenuItemTrend
            // 
            this.MenuItemTrend.BackColor = System.Drawing.SystemColors.Control;
            this.MenuItemTrend.Name = "MenuItemTrend";
            resources.ApplyResources(this.MenuItemTrend, "MenuItemTrend");
            this.MenuItemTrend.Click += new System.EventHandler(this.btnTrend_Click);
            // 
            // MenuItem50Hz
            // 
            this.MenuItem50Hz.Name = "MenuItem50Hz";
            resources.ApplyResources(this.MenuItem50Hz, "MenuItem50Hz");
            this.MenuItem50Hz.Click += new System.EventHandler(this.MenuItem50Hz_Click);
            // 
            // ComboBoxAmplif
            // 
            this.ComboBoxAmplif.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("ComboBoxAmplif.AutoCompleteCustomSource"),
            resources.GetString("ComboBoxAmplif.AutoCompleteCustomSource1"),
            resources.GetString("ComboBoxAmplif.AutoCompleteCustomSource2"),
            resources.GetString("ComboBoxAmplif.AutoCompleteCustomSource3"),
            resources.GetString("ComboBoxAmplif.AutoCompleteCustomSource4")});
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
            this.ComboBoxAmplif.MouseLeave += new System.EventHandler(this.ComboBoxAmplif_MouseLeave);
            this.ComboBoxAmplif.MouseHover += new System.EventHandler(this.ComboBoxAmplif_MouseHover);
            // 
            // ComboBoxSpeedPaper
            // 
            this.ComboBoxSpeedPaper.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("ComboBoxSpeedPaper.AutoCompleteCustomSource"),
            resources.GetString("ComboBoxSpeedPaper.AutoCompleteCustomSource1"),
            resources.GetString("ComboBoxSpeedPaper.AutoCompleteCustomSource2")});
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
            this.ComboBoxSpeedPaper.MouseLeave += new System.EventHandler(this.ComboBoxSpeedPaper_MouseLeave);
            // 
            // panelVscroll
            // 
            this.panelVscroll.Controls.Add(this.vScrollBar1);
            resources.ApplyResources(this.panelVscroll, "panelVscroll");
            this.panelVscroll.Name = "panelVscroll";
            // 
            // vScrollBar1
            // 
            resources.ApplyResources(this.vScrollBar1, "vScrollBar1");
            this.vScrollBar1.LargeChange = 30;
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.SmallChange = 10;
            this.vScrollBar1.ValueChanged += new System.EventHandler(this.OnTrackChangedY);
            // 
            // printPreviewDialog1
            // 
            resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
            this.printPreviewDialog1.Document = this.pd;
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panelProgress
            // 
            this.panelProgress.BackColor = System.Drawing.SystemColors.Window;
            this.panelProgress.Controls.Add(this.hScrollBar1);
            this.panelProgress.Controls.Add(this.panel1);
            resources.ApplyResources(this.panelProgress, "panelProgress");
            this.panelProgress.Name = "panelProgress";
            // 
            // hScrollBar1
            // 
            resources.ApplyResources(this.hScrollBar1, "hScrollBar1");
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.SmallChange = 10;
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.OnTrackChanged1);
            this.hScrollBar1.MouseCaptureChanged += new System.EventHandler(this.hScrollBar1_MouseCaptureChanged);
            this.hScrollBar1.MouseLeave += new System.EventHandler(this.hScrollBar1_MouseLeave);
            this.hScrollBar1.MouseHover += new System.EventHandler(this.hScrollBar1_MouseHover);
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.pd;
            this.printDialog1.UseEXDialog = true;
            // 
            // timerDisp
            // 
            this.timerDisp.Interval = 400;
            this.timerDisp.Tick += new System.EventHandler(this.timerDisp_Tick);
            // 
            // toolStrip2
            // 
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnHelp,
            this.toolStripSeparator14,
            this.SplitButtonPrint,
            this.toolStripSeparator15,
            this.btnCommentECG,
            this.toolStripSeparator6,
            this.buttonPQRST,
            this.ButtonDispRR,
            this.toolStripSeparator5,
            this.ButtonGridFlag,
            this.btnWidhtLine1,
            this.btnMiddleComplex,
            this.btnScaleYUp,
            this.btnScaleYDown,
            this.btnScreen,
            this.LabelRecordTime,
            this.toolStripSeparator3,
            this.LabelTimeWrite,
            this.toolStripSeparator4,
            this.labelDevice,
            this.ButtonConflictFreePen,
            this.toolStripSeparator1,
            this.toolStripSeparator2,
            this.toolStripSeparator13,
            this.ButtonStartOsciloscop,
            this.toolStripSeparator7,
            this.DropDownButtonRegimExpert,
            this.toolStripSeparator8,
            this.btnRhytmoGram,
            this.toolStripSeparator12,
            this.toolStripSeparator9,
            this.toolStripButtonTrendScreen,
            this.toolStripSeparator16,
            this.ButtonHolterExecute,
            this.toolStripSeparator37});
            this.toolStrip2.Items.Add("Отчет эксперта", null, new System.EventHandler(this.toolStripButtonBildReportExpert_Click));
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.MouseLeave += new System.EventHandler(this.toolStrip2_MouseLeave);
            // 
            // btnHelp
            // 
            this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // SplitButtonPrint
            // 
            this.SplitButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SplitButtonPrint.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemPrint,
            this.MenuItemPrintPrewiev,
            this.MenuItemPrintPortLand});
            resources.ApplyResources(this.SplitButtonPrint, "SplitButtonPrint");
            this.SplitButtonPrint.Name = "SplitButtonPrint";
            // 
            // toolStripMenuItemPrint
            // 
            resources.ApplyResources(this.toolStripMenuItemPrint, "toolStripMenuItemPrint");
            this.toolStripMenuItemPrint.Name = "toolStripMenuItemPrint";
            this.toolStripMenuItemPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // MenuItemPrintPrewiev
            // 
            resources.ApplyResources(this.MenuItemPrintPrewiev, "MenuItemPrintPrewiev");
            this.MenuItemPrintPrewiev.Name = "MenuItemPrintPrewiev";
            this.MenuItemPrintPrewiev.Click += new System.EventHandler(this.MenuItemPreview_Click);
            // 
            // MenuItemPrintPortLand
            // 
            resources.ApplyResources(this.MenuItemPrintPortLand, "MenuItemPrintPortLand");
            this.MenuItemPrintPortLand.Name = "MenuItemPrintPortLand";
            this.MenuItemPrintPortLand.Click += new System.EventHandler(this.ButtonSelectPrintPortLand_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // btnCommentECG
            // 
            this.btnCommentECG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnCommentECG, "btnCommentECG");
            this.btnCommentECG.Name = "btnCommentECG";
            this.btnCommentECG.Click += new System.EventHandler(this.btnComment_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // buttonPQRST
            // 
            this.buttonPQRST.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.buttonPQRST, "buttonPQRST");
            this.buttonPQRST.Name = "buttonPQRST";
            this.buttonPQRST.Click += new System.EventHandler(this.OnBtnPQRST);
            // 
            // ButtonDispRR
            // 
            this.ButtonDispRR.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonDispRR, "ButtonDispRR");
            this.ButtonDispRR.Name = "ButtonDispRR";
            this.ButtonDispRR.Click += new System.EventHandler(this.ButtonDispRR_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // ButtonGridFlag
            // 
            this.ButtonGridFlag.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonGridFlag, "ButtonGridFlag");
            this.ButtonGridFlag.Name = "ButtonGridFlag";
            this.ButtonGridFlag.Click += new System.EventHandler(this.ButtonGridFlag_Click);
            // 
            // btnWidhtLine1
            // 
            this.btnWidhtLine1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnWidhtLine1, "btnWidhtLine1");
            this.btnWidhtLine1.Name = "btnWidhtLine1";
            this.btnWidhtLine1.Click += new System.EventHandler(this.btnWidhtLine1_Click);
            // 
            // btnMiddleComplex
            // 
            this.btnMiddleComplex.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnMiddleComplex, "btnMiddleComplex");
            this.btnMiddleComplex.Name = "btnMiddleComplex";
            // 
            // btnScaleYUp
            // 
            this.btnScaleYUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnScaleYUp, "btnScaleYUp");
            this.btnScaleYUp.Name = "btnScaleYUp";
            this.btnScaleYUp.Click += new System.EventHandler(this.btnScaleYUp_Click);
            // 
            // btnScaleYDown
            // 
            this.btnScaleYDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnScaleYDown, "btnScaleYDown");
            this.btnScaleYDown.Name = "btnScaleYDown";
            this.btnScaleYDown.Click += new System.EventHandler(this.btnScaleYDown_Click);
            // 
            // btnScreen
            // 
            this.btnScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnScreen, "btnScreen");
            this.btnScreen.Name = "btnScreen";
            this.btnScreen.Click += new System.EventHandler(this.btnScreen_Click);
            // 
            // LabelRecordTime
            // 
            this.LabelRecordTime.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.LabelRecordTime.Name = "LabelRecordTime";
            resources.ApplyResources(this.LabelRecordTime, "LabelRecordTime");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // LabelTimeWrite
            // 
            this.LabelTimeWrite.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.LabelTimeWrite.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.LabelTimeWrite.Name = "LabelTimeWrite";
            resources.ApplyResources(this.LabelTimeWrite, "LabelTimeWrite");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // labelDevice
            // 
            this.labelDevice.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.labelDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.labelDevice, "labelDevice");
            this.labelDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelDevice.Name = "labelDevice";
            // 
            // ButtonConflictFreePen
            // 
            this.ButtonConflictFreePen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonConflictFreePen, "ButtonConflictFreePen");
            this.ButtonConflictFreePen.Name = "ButtonConflictFreePen";
            this.ButtonConflictFreePen.Click += new System.EventHandler(this.ButtonConflictFreePen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // ButtonStartOsciloscop
            // 
            this.ButtonStartOsciloscop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonStartOsciloscop, "ButtonStartOsciloscop");
            this.ButtonStartOsciloscop.Name = "ButtonStartOsciloscop";
            this.ButtonStartOsciloscop.Click += new System.EventHandler(this.ButtonStartOsciloscop_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // DropDownButtonRegimExpert
            // 
            this.DropDownButtonRegimExpert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.отключитьToolStripMenuItem,
            this.построениеОтчетаToolStripMenuItem,
            this.контрольЧССToolStripMenuItem,
            this.ToolStripMenuItemJumpExpert,
            this.ToolStripMenuItemClearExeptionPointExpert});
            resources.ApplyResources(this.DropDownButtonRegimExpert, "DropDownButtonRegimExpert");
            this.DropDownButtonRegimExpert.Name = "DropDownButtonRegimExpert";
            this.DropDownButtonRegimExpert.DropDownItems.Add("База экспертной системы", null, new System.EventHandler(this.ToolStripMenuItemEditBaseExpert_Click));
            // 
            // отключитьToolStripMenuItem
            // 
            resources.ApplyResources(this.отключитьToolStripMenuItem, "отключитьToolStripMenuItem");
            this.отключитьToolStripMenuItem.Name = "отключитьToolStripMenuItem";
            this.отключитьToolStripMenuItem.Click += new System.EventHandler(this.отключитьToolStripMenuItem_Click);
            // 
            // построениеОтчетаToolStripMenuItem
            // 
            resources.ApplyResources(this.построениеОтчетаToolStripMenuItem, "построениеОтчетаToolStripMenuItem");
            this.построениеОтчетаToolStripMenuItem.Name = "построениеОтчетаToolStripMenuItem";
            this.построениеОтчетаToolStripMenuItem.Click += new System.EventHandler(this.построениеОтчетаToolStripMenuItem_Click);
            // 
            // контрольЧССToolStripMenuItem
            // 
            resources.ApplyResources(this.контрольЧССToolStripMenuItem, "контрольЧССToolStripMenuItem");
            this.контрольЧССToolStripMenuItem.Name = "контрольЧССToolStripMenuItem";
            this.контрольЧССToolStripMenuItem.Click += new System.EventHandler(this.контрольЧССToolStripMenuItem_Click);
            // 
            // ToolStripMenuItemJumpExpert
            // 
            this.ToolStripMenuItemJumpExpert.Name = "ToolStripMenuItemJumpExpert";
            resources.ApplyResources(this.ToolStripMenuItemJumpExpert, "ToolStripMenuItemJumpExpert");
            this.ToolStripMenuItemJumpExpert.Click += new System.EventHandler(this.ToolStripMenuItemJumpExpert_Click);
            // 
            // ToolStripMenuItemClearExeptionPointExpert
            // 
            this.ToolStripMenuItemClearExeptionPointExpert.Name = "ToolStripMenuItemClearExeptionPointExpert";
            resources.ApplyResources(this.ToolStripMenuItemClearExeptionPointExpert, "ToolStripMenuItemClearExeptionPointExpert");
            this.ToolStripMenuItemClearExeptionPointExpert.Click += new System.EventHandler(this.ToolStripMenuItemClearExeptionPointExpert_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // btnRhytmoGram
            // 
            this.btnRhytmoGram.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnRhytmoGram, "btnRhytmoGram");
            this.btnRhytmoGram.Name = "btnRhytmoGram";
            this.btnRhytmoGram.Click += new System.EventHandler(this.btnRhytmoGram_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // toolStripButtonTrendScreen
            // 
            this.toolStripButtonTrendScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonTrendScreen, "toolStripButtonTrendScreen");
            this.toolStripButtonTrendScreen.Name = "toolStripButtonTrendScreen";
            this.toolStripButtonTrendScreen.Click += new System.EventHandler(this.toolStripButtonTrendScreen_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // ButtonHolterExecute
            // 
            this.ButtonHolterExecute.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemExecuteHolterReport,
            this.MenuItemLoadReport,
            this.MenuItemTypeTime,
            this.MenuItemEditJournalPetient,
            this.MenuItemAddFragmentInReport,
            this.MenuItemClearListFragmentInreport,
            this.устранениеАртефактовToolStripMenuItem});
            resources.ApplyResources(this.ButtonHolterExecute, "ButtonHolterExecute");
            this.ButtonHolterExecute.Name = "ButtonHolterExecute";
            // 
            // MenuItemExecuteHolterReport
            // 
            resources.ApplyResources(this.MenuItemExecuteHolterReport, "MenuItemExecuteHolterReport");
            this.MenuItemExecuteHolterReport.Name = "MenuItemExecuteHolterReport";
            this.MenuItemExecuteHolterReport.Click += new System.EventHandler(this.holterToolStripMenuItem_Click);
            // 
            // MenuItemLoadReport
            // 
            this.MenuItemLoadReport.Name = "MenuItemLoadReport";
            resources.ApplyResources(this.MenuItemLoadReport, "MenuItemLoadReport");
            this.MenuItemLoadReport.Click += new System.EventHandler(this.MenuItemLoadReport_Click);
            // 
            // MenuItemTypeTime
            // 
            resources.ApplyResources(this.MenuItemTypeTime, "MenuItemTypeTime");
            this.MenuItemTypeTime.Name = "MenuItemTypeTime";
            this.MenuItemTypeTime.Click += new System.EventHandler(this.ButtonTypeTime_Click);
            // 
            // MenuItemEditJournalPetient
            // 
            resources.ApplyResources(this.MenuItemEditJournalPetient, "MenuItemEditJournalPetient");
            this.MenuItemEditJournalPetient.Name = "MenuItemEditJournalPetient";
            this.MenuItemEditJournalPetient.Click += new System.EventHandler(this.MenuItemJournalPatient_Click);
            // 
            // MenuItemAddFragmentInReport
            // 
            resources.ApplyResources(this.MenuItemAddFragmentInReport, "MenuItemAddFragmentInReport");
            this.MenuItemAddFragmentInReport.Name = "MenuItemAddFragmentInReport";
            this.MenuItemAddFragmentInReport.Click += new System.EventHandler(this.MenuItemAddFragmentInReport_Click);
            // 
            // MenuItemClearListFragmentInreport
            // 
            resources.ApplyResources(this.MenuItemClearListFragmentInreport, "MenuItemClearListFragmentInreport");
            this.MenuItemClearListFragmentInreport.Name = "MenuItemClearListFragmentInreport";
            this.MenuItemClearListFragmentInreport.Click += new System.EventHandler(this.MenuItemClearListFragmentInreport_Click);
            // 
            // устранениеАртефактовToolStripMenuItem
            // 
            this.устранениеАртефактовToolStripMenuItem.Name = "устранениеАртефактовToolStripMenuItem";
            resources.ApplyResources(this.устранениеАртефактовToolStripMenuItem, "устранениеАртефактовToolStripMenuItem");
            this.устранениеАртефактовToolStripMenuItem.Click += new System.EventHandler(this.устранениеАртефактовToolStripMenuItem_Click);
            // 
            // toolStripSeparator37
            // 
            this.toolStripSeparator37.Name = "toolStripSeparator37";
            resources.ApplyResources(this.toolStripSeparator37, "toolStripSeparator37");
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.MouseHover += new System.EventHandler(this.label1_MouseHover);
            // 
            // timerTimeOutDisp
            // 
            this.timerTimeOutDisp.Tick += new System.EventHandler(this.timerTimeOutDisp_Tick);
            // 
            // helpProvider1
            // 
            resources.ApplyResources(this.helpProvider1, "helpProvider1");
            // 
            // splitContainerRhytmogram
            // 
            this.splitContainerRhytmogram.BackColor = System.Drawing.SystemColors.Info;
            this.splitContainerRhytmogram.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainerRhytmogram, "splitContainerRhytmogram");
            this.splitContainerRhytmogram.Name = "splitContainerRhytmogram";
            // 
            // splitContainerRhytmogram.Panel1
            // 
            this.splitContainerRhytmogram.Panel1.Controls.Add(this.toolStripCompressChann);
            this.splitContainerRhytmogram.Panel1.Controls.Add(this.hScrollBar3comressChannel);
            this.helpProvider1.SetShowHelp(this.splitContainerRhytmogram.Panel1, ((bool)(resources.GetObject("splitContainerRhytmogram.Panel1.ShowHelp"))));
            // 
            // splitContainerRhytmogram.Panel2
            // 
            this.splitContainerRhytmogram.Panel2.Controls.Add(this.labelCurrentMessageJournal);
            this.helpProvider1.SetShowHelp(this.splitContainerRhytmogram.Panel2, ((bool)(resources.GetObject("splitContainerRhytmogram.Panel2.ShowHelp"))));
            this.splitContainerRhytmogram.Panel2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.splitContainerRhytmogram_Panel2_MouseClick);
            // The panels' own first paint (later than the form's under Mono) would wipe what
            // DispRhythmogram drew into them, so they redraw it themselves.
            this.splitContainerRhytmogram.Panel1.Paint += (s, e) => this.DispRhythmogram();
            this.splitContainerRhytmogram.Panel2.Paint += (s, e) => this.DispRhythmogram();
            this.splitContainerRhytmogram.Panel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.splitContainerRhytmogram_Panel2_MouseMove);
            this.helpProvider1.SetShowHelp(this.splitContainerRhytmogram, ((bool)(resources.GetObject("splitContainerRhytmogram.ShowHelp"))));
            // 
            // toolStripCompressChann
            // 
            this.toolStripCompressChann.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel3,
            this.ButtonCutFromBeg,
            this.toolStripSeparator32,
            this.buttonJumpFromCmprs,
            this.toolStripSeparator17,
            this.toolStripSeparator33,
            this.ButtonCutToEnd,
            this.toolStripSeparator18,
            this.toolStripSeparator20,
            this.toolStripSeparator23,
            this.toolStripSeparator21,
            this.toolStripLabel1,
            this.toolStripSeparator22,
            this.ButtonAmlifUpCmprss,
            this.ButtonAmplifDownCmprss,
            this.toolStripSeparator19,
            this.toolStripSeparator24,
            this.toolStripSeparator25,
            this.toolStripSeparator26,
            this.toolStripLabel2,
            this.toolStripSeparator27,
            this.ButtonKfcompressChanUp,
            this.ButtonKfcompressChannDown,
            this.toolStripSeparator28,
            this.toolStripSeparator29,
            this.toolStripSeparator30,
            this.toolStripSeparator31,
            this.ButtonHidePanelNavigation,
            this.toolStripSeparator34,
            this.LabelNumberCompressChann,
            this.toolStripSeparator10});
            resources.ApplyResources(this.toolStripCompressChann, "toolStripCompressChann");
            this.toolStripCompressChann.Name = "toolStripCompressChann";
            this.helpProvider1.SetShowHelp(this.toolStripCompressChann, ((bool)(resources.GetObject("toolStripCompressChann.ShowHelp"))));
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            resources.ApplyResources(this.toolStripLabel3, "toolStripLabel3");
            // 
            // ButtonCutFromBeg
            // 
            resources.ApplyResources(this.ButtonCutFromBeg, "ButtonCutFromBeg");
            this.ButtonCutFromBeg.Name = "ButtonCutFromBeg";
            this.ButtonCutFromBeg.Click += new System.EventHandler(this.ButtonCutFromBeg_Click);
            // 
            // toolStripSeparator32
            // 
            this.toolStripSeparator32.Name = "toolStripSeparator32";
            resources.ApplyResources(this.toolStripSeparator32, "toolStripSeparator32");
            // 
            // buttonJumpFromCmprs
            // 
            resources.ApplyResources(this.buttonJumpFromCmprs, "buttonJumpFromCmprs");
            this.buttonJumpFromCmprs.Name = "buttonJumpFromCmprs";
            this.buttonJumpFromCmprs.Click += new System.EventHandler(this.buttonJumpFromCmprss_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            // 
            // toolStripSeparator33
            // 
            this.toolStripSeparator33.Name = "toolStripSeparator33";
            resources.ApplyResources(this.toolStripSeparator33, "toolStripSeparator33");
            // 
            // ButtonCutToEnd
            // 
            resources.ApplyResources(this.ButtonCutToEnd, "ButtonCutToEnd");
            this.ButtonCutToEnd.Name = "ButtonCutToEnd";
            this.ButtonCutToEnd.Click += new System.EventHandler(this.ButtonCutToEnd_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
            // 
            // toolStripSeparator23
            // 
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            resources.ApplyResources(this.toolStripSeparator23, "toolStripSeparator23");
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            resources.ApplyResources(this.toolStripSeparator21, "toolStripSeparator21");
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            resources.ApplyResources(this.toolStripSeparator22, "toolStripSeparator22");
            // 
            // ButtonAmlifUpCmprss
            // 
            this.ButtonAmlifUpCmprss.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonAmlifUpCmprss, "ButtonAmlifUpCmprss");
            this.ButtonAmlifUpCmprss.Name = "ButtonAmlifUpCmprss";
            this.ButtonAmlifUpCmprss.Click += new System.EventHandler(this.ButtonAmlifUpCmprss_Click);
            // 
            // ButtonAmplifDownCmprss
            // 
            this.ButtonAmplifDownCmprss.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonAmplifDownCmprss, "ButtonAmplifDownCmprss");
            this.ButtonAmplifDownCmprss.Name = "ButtonAmplifDownCmprss";
            this.ButtonAmplifDownCmprss.Click += new System.EventHandler(this.ButtonAmplifDownCmprss_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            // 
            // toolStripSeparator24
            // 
            this.toolStripSeparator24.Name = "toolStripSeparator24";
            resources.ApplyResources(this.toolStripSeparator24, "toolStripSeparator24");
            // 
            // toolStripSeparator25
            // 
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            resources.ApplyResources(this.toolStripSeparator25, "toolStripSeparator25");
            // 
            // toolStripSeparator26
            // 
            this.toolStripSeparator26.Name = "toolStripSeparator26";
            resources.ApplyResources(this.toolStripSeparator26, "toolStripSeparator26");
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
            // 
            // toolStripSeparator27
            // 
            this.toolStripSeparator27.Name = "toolStripSeparator27";
            resources.ApplyResources(this.toolStripSeparator27, "toolStripSeparator27");
            // 
            // ButtonKfcompressChanUp
            // 
            this.ButtonKfcompressChanUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonKfcompressChanUp, "ButtonKfcompressChanUp");
            this.ButtonKfcompressChanUp.Name = "ButtonKfcompressChanUp";
            this.ButtonKfcompressChanUp.Click += new System.EventHandler(this.ButtonKfcompressChanUp_Click);
            // 
            // ButtonKfcompressChannDown
            // 
            this.ButtonKfcompressChannDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonKfcompressChannDown, "ButtonKfcompressChannDown");
            this.ButtonKfcompressChannDown.Name = "ButtonKfcompressChannDown";
            this.ButtonKfcompressChannDown.Click += new System.EventHandler(this.ButtonKfcompressChannDown_Click);
            // 
            // toolStripSeparator28
            // 
            this.toolStripSeparator28.Name = "toolStripSeparator28";
            resources.ApplyResources(this.toolStripSeparator28, "toolStripSeparator28");
            // 
            // toolStripSeparator29
            // 
            this.toolStripSeparator29.Name = "toolStripSeparator29";
            resources.ApplyResources(this.toolStripSeparator29, "toolStripSeparator29");
            // 
            // toolStripSeparator30
            // 
            this.toolStripSeparator30.Name = "toolStripSeparator30";
            resources.ApplyResources(this.toolStripSeparator30, "toolStripSeparator30");
            // 
            // toolStripSeparator31
            // 
            this.toolStripSeparator31.Name = "toolStripSeparator31";
            resources.ApplyResources(this.toolStripSeparator31, "toolStripSeparator31");
            // 
            // ButtonHidePanelNavigation
            // 
            this.ButtonHidePanelNavigation.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.ButtonHidePanelNavigation, "ButtonHidePanelNavigation");
            this.ButtonHidePanelNavigation.Name = "ButtonHidePanelNavigation";
            this.ButtonHidePanelNavigation.Click += new System.EventHandler(this.ButtonHidePanelNavigation_Click);
            // 
            // toolStripSeparator34
            // 
            this.toolStripSeparator34.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator34.Name = "toolStripSeparator34";
            resources.ApplyResources(this.toolStripSeparator34, "toolStripSeparator34");
            // 
            // LabelNumberCompressChann
            // 
            this.LabelNumberCompressChann.Name = "LabelNumberCompressChann";
            resources.ApplyResources(this.LabelNumberCompressChann, "LabelNumberCompressChann");
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // hScrollBar3comressChannel
            // 
            resources.ApplyResources(this.hScrollBar3comressChannel, "hScrollBar3comressChannel");
            this.hScrollBar3comressChannel.LargeChange = 100;
            this.hScrollBar3comressChannel.Maximum = 500;
            this.hScrollBar3comressChannel.Name = "hScrollBar3comressChannel";
            this.helpProvider1.SetShowHelp(this.hScrollBar3comressChannel, ((bool)(resources.GetObject("hScrollBar3comressChannel.ShowHelp"))));
            this.hScrollBar3comressChannel.SmallChange = 100;
            this.hScrollBar3comressChannel.ValueChanged += new System.EventHandler(this.hScrollBar3comressChannel_ValueChanged);
            // 
            // labelCurrentMessageJournal
            // 
            resources.ApplyResources(this.labelCurrentMessageJournal, "labelCurrentMessageJournal");
            this.labelCurrentMessageJournal.BackColor = System.Drawing.Color.Navy;
            this.labelCurrentMessageJournal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelCurrentMessageJournal.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.labelCurrentMessageJournal.Name = "labelCurrentMessageJournal";
            this.helpProvider1.SetShowHelp(this.labelCurrentMessageJournal, ((bool)(resources.GetObject("labelCurrentMessageJournal.ShowHelp"))));
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.helpProvider1.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
            // 
            // textBoxDoctorAltebexExpert
            // 
            resources.ApplyResources(this.textBoxDoctorAltebexExpert, "textBoxDoctorAltebexExpert");
            this.textBoxDoctorAltebexExpert.Name = "textBoxDoctorAltebexExpert";
            this.helpProvider1.SetShowHelp(this.textBoxDoctorAltebexExpert, ((bool)(resources.GetObject("textBoxDoctorAltebexExpert.ShowHelp"))));
            // 
            // labelMouseCapture
            // 
            this.labelMouseCapture.BackColor = System.Drawing.SystemColors.Info;
            this.labelMouseCapture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelMouseCapture, "labelMouseCapture");
            this.labelMouseCapture.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelMouseCapture.Name = "labelMouseCapture";
            this.helpProvider1.SetShowHelp(this.labelMouseCapture, ((bool)(resources.GetObject("labelMouseCapture.ShowHelp"))));
            // 
            // pr
            // 
            this.pr.BackColor = System.Drawing.SystemColors.ScrollBar;
            resources.ApplyResources(this.pr, "pr");
            this.pr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.pr.Name = "pr";
            this.helpProvider1.SetShowHelp(this.pr, ((bool)(resources.GetObject("pr.ShowHelp"))));
            this.pr.Step = 1;
            this.pr.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // dataGridViewListExpert
            // 
            this.dataGridViewListExpert.AllowUserToAddRows = false;
            this.dataGridViewListExpert.AllowUserToDeleteRows = false;
            this.dataGridViewListExpert.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewListExpert.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameAnomal,
            this.Index});
            this.dataGridViewListExpert.ContextMenuStrip = this.contextMenuStripListExpert;
            resources.ApplyResources(this.dataGridViewListExpert, "dataGridViewListExpert");
            this.dataGridViewListExpert.MultiSelect = false;
            this.dataGridViewListExpert.Name = "dataGridViewListExpert";
            this.dataGridViewListExpert.ReadOnly = true;
            this.dataGridViewListExpert.RowHeadersVisible = false;
            this.dataGridViewListExpert.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.helpProvider1.SetShowHelp(this.dataGridViewListExpert, ((bool)(resources.GetObject("dataGridViewListExpert.ShowHelp"))));
            this.dataGridViewListExpert.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewListExpert_CellMouseClick);
            this.dataGridViewListExpert.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewListExpert_CellMouseDoubleClick);
            this.dataGridViewListExpert.SelectionChanged += new System.EventHandler(this.dataGridViewListExpert_SelectionChanged);
            // 
            // NameAnomal
            // 
            resources.ApplyResources(this.NameAnomal, "NameAnomal");
            this.NameAnomal.Name = "NameAnomal";
            this.NameAnomal.ReadOnly = true;
            // 
            // Index
            // 
            this.Index.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Index, "Index");
            this.Index.Name = "Index";
            this.Index.ReadOnly = true;
            // 
            // contextMenuStripListExpert
            // 
            this.contextMenuStripListExpert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemJumpToPointExpert,
            this.ToolStripMenuItemDispSelectAritm,
            this.ToolStripMenuItemAllAritm});
            this.contextMenuStripListExpert.Name = "contextMenuStripListExpert";
            resources.ApplyResources(this.contextMenuStripListExpert, "contextMenuStripListExpert");
            // 
            // MenuItemJumpToPointExpert
            // 
            this.MenuItemJumpToPointExpert.Name = "MenuItemJumpToPointExpert";
            resources.ApplyResources(this.MenuItemJumpToPointExpert, "MenuItemJumpToPointExpert");
            this.MenuItemJumpToPointExpert.Click += new System.EventHandler(this.MenuItemJumpToPointExpert_Click);
            // 
            // ToolStripMenuItemDispSelectAritm
            // 
            this.ToolStripMenuItemDispSelectAritm.Name = "ToolStripMenuItemDispSelectAritm";
            resources.ApplyResources(this.ToolStripMenuItemDispSelectAritm, "ToolStripMenuItemDispSelectAritm");
            this.ToolStripMenuItemDispSelectAritm.Click += new System.EventHandler(this.ToolStripMenuItemDispSelectAritm_Click);
            // 
            // ToolStripMenuItemAllAritm
            // 
            this.ToolStripMenuItemAllAritm.Name = "ToolStripMenuItemAllAritm";
            resources.ApplyResources(this.ToolStripMenuItemAllAritm, "ToolStripMenuItemAllAritm");
            this.ToolStripMenuItemAllAritm.Click += new System.EventHandler(this.ToolStripMenuItemAllAritm_Click);
            // 
            // bwExpert
            // 
            this.bwExpert.WorkerReportsProgress = true;
            this.bwExpert.WorkerSupportsCancellation = true;
            this.bwExpert.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwExpert_DoWork);
            this.bwExpert.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwExpert_ProgressChanged);
            this.bwExpert.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwExpert_RunWorkerCompleted);
            // 
            // timerWaitCloseWin
            // 
            this.timerWaitCloseWin.Interval = 1000;
            this.timerWaitCloseWin.Tick += new System.EventHandler(this.timerWaitCloseWin_Tick);
            // 
            // panelListExpert
            // 
            this.panelListExpert.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelListExpert.Controls.Add(this.dataGridViewListExpert);
            this.panelListExpert.Controls.Add(this.splitContainerEditExpert);
            resources.ApplyResources(this.panelListExpert, "panelListExpert");
            this.panelListExpert.Name = "panelListExpert";
            // 
            // splitContainerEditExpert
            // 
            this.splitContainerEditExpert.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainerEditExpert, "splitContainerEditExpert");
            this.splitContainerEditExpert.Name = "splitContainerEditExpert";
            // 
            // splitContainerEditExpert.Panel1
            // 
            this.splitContainerEditExpert.Panel1.Controls.Add(this.richTextBoxEditRecordExpert);
            this.splitContainerEditExpert.Panel1.Controls.Add(this.panelScriptExpert);
            this.splitContainerEditExpert.Panel1.Controls.Add(this.toolStripPanelEditExpert);
            // 
            // richTextBoxEditRecordExpert
            // 
            resources.ApplyResources(this.richTextBoxEditRecordExpert, "richTextBoxEditRecordExpert");
            this.richTextBoxEditRecordExpert.Name = "richTextBoxEditRecordExpert";
            // 
            // panelScriptExpert
            // 
            this.panelScriptExpert.BackColor = System.Drawing.SystemColors.Control;
            this.panelScriptExpert.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelScriptExpert.Controls.Add(this.textBoxDoctorAltebexExpert);
            this.panelScriptExpert.Controls.Add(this.label3);
            this.panelScriptExpert.Controls.Add(this.textBoxKodRecordExpert);
            this.panelScriptExpert.Controls.Add(this.label2);
            resources.ApplyResources(this.panelScriptExpert, "panelScriptExpert");
            this.panelScriptExpert.Name = "panelScriptExpert";
            // 
            // textBoxKodRecordExpert
            // 
            resources.ApplyResources(this.textBoxKodRecordExpert, "textBoxKodRecordExpert");
            this.textBoxKodRecordExpert.Name = "textBoxKodRecordExpert";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // toolStripPanelEditExpert
            // 
            resources.ApplyResources(this.toolStripPanelEditExpert, "toolStripPanelEditExpert");
            this.toolStripPanelEditExpert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ButtonAddRecordExpert,
            this.toolStripSeparator11,
            this.ButtonRaplaceRecordExpert,
            this.toolStripSeparator38,
            this.ButtonEditRecordExpert,
            this.toolStripSeparator39,
            this.ButtonExceptPointExpert,
            this.toolStripSeparator40,
            this.ButtonNextStepExpert,
            this.toolStripSeparator41,
            this.ButtonCloseExpert,
            this.toolStripSeparator43,
            this.LabelComparePercentExpert,
            this.toolStripSeparator42});
            this.toolStripPanelEditExpert.Name = "toolStripPanelEditExpert";
            // 
            // ButtonAddRecordExpert
            // 
            this.ButtonAddRecordExpert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonAddRecordExpert, "ButtonAddRecordExpert");
            this.ButtonAddRecordExpert.Name = "ButtonAddRecordExpert";
            this.ButtonAddRecordExpert.Click += new System.EventHandler(this.ButtonAddRecordExpert_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // ButtonRaplaceRecordExpert
            // 
            this.ButtonRaplaceRecordExpert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonRaplaceRecordExpert, "ButtonRaplaceRecordExpert");
            this.ButtonRaplaceRecordExpert.Name = "ButtonRaplaceRecordExpert";
            this.ButtonRaplaceRecordExpert.Click += new System.EventHandler(this.ButtonRaplaceRecordExpert_Click);
            // 
            // toolStripSeparator38
            // 
            this.toolStripSeparator38.Name = "toolStripSeparator38";
            resources.ApplyResources(this.toolStripSeparator38, "toolStripSeparator38");
            // 
            // ButtonEditRecordExpert
            // 
            this.ButtonEditRecordExpert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonEditRecordExpert, "ButtonEditRecordExpert");
            this.ButtonEditRecordExpert.Name = "ButtonEditRecordExpert";
            this.ButtonEditRecordExpert.Click += new System.EventHandler(this.ButtonEditRecordExpert_Click);
            // 
            // toolStripSeparator39
            // 
            this.toolStripSeparator39.Name = "toolStripSeparator39";
            resources.ApplyResources(this.toolStripSeparator39, "toolStripSeparator39");
            // 
            // ButtonExceptPointExpert
            // 
            resources.ApplyResources(this.ButtonExceptPointExpert, "ButtonExceptPointExpert");
            this.ButtonExceptPointExpert.Name = "ButtonExceptPointExpert";
            this.ButtonExceptPointExpert.Click += new System.EventHandler(this.ButtonExceptPointExpert_Click);
            // 
            // toolStripSeparator40
            // 
            this.toolStripSeparator40.Name = "toolStripSeparator40";
            resources.ApplyResources(this.toolStripSeparator40, "toolStripSeparator40");
            // 
            // ButtonNextStepExpert
            // 
            this.ButtonNextStepExpert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonNextStepExpert, "ButtonNextStepExpert");
            this.ButtonNextStepExpert.Name = "ButtonNextStepExpert";
            this.ButtonNextStepExpert.Click += new System.EventHandler(this.ButtonNextStepExpert_Click);
            // 
            // toolStripSeparator41
            // 
            this.toolStripSeparator41.Name = "toolStripSeparator41";
            resources.ApplyResources(this.toolStripSeparator41, "toolStripSeparator41");
            // 
            // ButtonCloseExpert
            // 
            this.ButtonCloseExpert.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ButtonCloseExpert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ButtonCloseExpert, "ButtonCloseExpert");
            this.ButtonCloseExpert.Name = "ButtonCloseExpert";
            this.ButtonCloseExpert.Click += new System.EventHandler(this.ButtonCloseExpert_Click);
            // 
            // toolStripSeparator43
            // 
            this.toolStripSeparator43.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator43.Name = "toolStripSeparator43";
            resources.ApplyResources(this.toolStripSeparator43, "toolStripSeparator43");
            // 
            // LabelComparePercentExpert
            // 
            this.LabelComparePercentExpert.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.LabelComparePercentExpert.Name = "LabelComparePercentExpert";
            resources.ApplyResources(this.LabelComparePercentExpert, "LabelComparePercentExpert");
            // 
            // toolStripSeparator42
            // 
            this.toolStripSeparator42.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator42.Name = "toolStripSeparator42";
            resources.ApplyResources(this.toolStripSeparator42, "toolStripSeparator42");
            // 
            // timerRestartExpert
            // 
            this.timerRestartExpert.Interval = 3000;
            this.timerRestartExpert.Tick += new System.EventHandler(this.timerRestartExpert_Tick);
            // 
            // DrawECG1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pr);
            this.Controls.Add(this.labelMouseCapture);
            this.Controls.Add(this.splitContainerRhytmogram);
            this.Controls.Add(this.buttonShowHideListExpert);
            this.Controls.Add(this.panelListExpert);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panelVscroll);
            this.Controls.Add(this.panelProgress);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "DrawECG1";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.MaximumSizeChanged += new System.EventHandler(this.DrawECG_MaximumSizeChanged);
            this.MinimumSizeChanged += new System.EventHandler(this.DrawECG_MinimumSizeChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DrawECG_FormClosed);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Shown += new System.EventHandler(this.DrawECG_Shown);
            this.SizeChanged += new System.EventHandler(this.DrawECG_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DrawECG_MouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnMouseWheelForm);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelVscroll.ResumeLayout(false);
            this.panelProgress.ResumeLayout(false);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.splitContainerRhytmogram.Panel1.ResumeLayout(false);
            this.splitContainerRhytmogram.Panel1.PerformLayout();
            this.splitContainerRhytmogram.Panel2.ResumeLayout(false);
            this.splitContainerRhytmogram.Panel2.PerformLayout();
            this.splitContainerRhytmogram.ResumeLayout(false);
            this.toolStripCompressChann.ResumeLayout(false);
            this.toolStripCompressChann.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewListExpert)).EndInit();
            this.contextMenuStripListExpert.ResumeLayout(false);
            this.panelListExpert.ResumeLayout(false);
            this.splitContainerEditExpert.Panel1.ResumeLayout(false);
            this.splitContainerEditExpert.Panel1.PerformLayout();
            this.splitContainerEditExpert.ResumeLayout(false);
            this.panelScriptExpert.ResumeLayout(false);
            this.panelScriptExpert.PerformLayout();
            this.toolStripPanelEditExpert.ResumeLayout(false);
            this.toolStripPanelEditExpert.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
