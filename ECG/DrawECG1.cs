using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Media;
using System.Threading;
using System.Data.SqlClient;


using PatientData;


namespace ECG
{
	/// <summary>
	/// Сводное описание для Form1
	/// </summary>
	public partial class DrawECG1 : System.Windows.Forms.Form
	{
        #region Элементы управления

        /// <summary>
        /// These designer fields have no initializers and are null until InitializeComponent
        /// assigns them. That is why the constructor touches helpProvider1 only after that call.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Drawing.Printing.PrintDocument pd;
        private System.Windows.Forms.ImageList imageListOn_Off;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panelVscroll;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelProgress;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuItemFile;
        private System.Windows.Forms.ToolStripMenuItem печатьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPrint;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPreview;
        private System.Windows.Forms.ToolStripMenuItem MenuItemAnalis;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPQRST;
        private System.Windows.Forms.ToolStripMenuItem MenuItemRR;
        private System.Windows.Forms.ToolStripMenuItem настройкиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuItemFormView;
        private System.Windows.Forms.ToolStripMenuItem MenuItemScreen;
        private System.Windows.Forms.ToolStripMenuItem MenuItemWidhtLine;
        private System.Windows.Forms.ToolStripMenuItem MenuItemStepChannPlus;
        private System.Windows.Forms.ToolStripMenuItem MenuItemStepChannMinus;
        private System.Windows.Forms.ToolStripMenuItem сеткаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuGrid1px;
        private System.Windows.Forms.ToolStripMenuItem menuGrid2px;
        private System.Windows.Forms.ToolStripMenuItem menuGridYes;
        private System.Windows.Forms.ToolStripMenuItem menuPanelToolDown;
        private System.Windows.Forms.ToolStripMenuItem MenuItemMail;
        private System.Windows.Forms.ToolStripComboBox ComboBoxAmplif;
        private System.Windows.Forms.ToolStripComboBox ComboBoxSpeedPaper;
        private System.Windows.Forms.ToolStripMenuItem MenuItemFilter;
        private System.Windows.Forms.ToolStripMenuItem MenuItemFilterLow;
        private System.Windows.Forms.ToolStripComboBox ComboBoxLow;
        private System.Windows.Forms.ToolStripMenuItem MenuItemFilterHigh;
        private System.Windows.Forms.ToolStripComboBox ComboBoxHigh;
        private System.Windows.Forms.ToolStripMenuItem MenuItemTrend;
        private System.Windows.Forms.ToolStripMenuItem MenuItem50Hz;
        private System.Windows.Forms.Timer timerDisp;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnCommentECG;
        private System.Windows.Forms.ToolStripButton btnRhytmoGram;
        private System.Windows.Forms.ToolStripButton buttonPQRST;
        private System.Windows.Forms.ToolStripButton ButtonDispRR;
        private System.Windows.Forms.ToolStripButton ButtonGridFlag;
        private System.Windows.Forms.ToolStripButton btnWidhtLine1;
        private System.Windows.Forms.ToolStripButton btnMiddleComplex;
        private System.Windows.Forms.ToolStripButton btnScaleYUp;
        private System.Windows.Forms.ToolStripButton btnScaleYDown;
        private System.Windows.Forms.ToolStripButton btnScreen;
        private System.Windows.Forms.ToolStripLabel LabelRecordTime;
        private System.Windows.Forms.ToolStripLabel LabelTimeWrite;
        private System.Windows.Forms.ToolStripLabel labelDevice;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem спектроанализаторToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem пересчитатьRRкомплексыToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton ButtonStartOsciloscop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem просмотрЭКГВРеальномВремениToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem настройкиПечатиToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.Timer timerTimeOutDisp;
        private System.Windows.Forms.ToolStripDropDownButton DropDownButtonRegimExpert;
        private System.Windows.Forms.ToolStripMenuItem отключитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem построениеОтчетаToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem навигацияПоЗаписиЭКГToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem библиотекаТерминовИФразToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem контрольЧССToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem равномерноПоВысотеЭкранаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem плавающееРасположениеToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton ButtonConflictFreePen;
        private System.Windows.Forms.ToolStripMenuItem пераслатьНаFTPСерверToolStripMenuItem;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.ComponentModel.BackgroundWorker bwExpert;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemJumpExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemClearExeptionPointExpert;
        private System.Windows.Forms.ToolStripMenuItem устранениеТрендовToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem удалениеТекущейЭКГToolStripMenuItem;
        private System.Windows.Forms.Timer timerWaitCloseWin;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripButton toolStripButtonTrendScreen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        /// <summary>
        /// Unlike the other controls, this one is created by hand in the constructor, because its
        /// constructor needs patData.
        /// </summary>
        private rhytmDisp rhtmdsp;
        private System.Windows.Forms.Panel panelListExpert;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripListExpert;
        private System.Windows.Forms.ToolStripMenuItem MenuItemJumpToPointExpert;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemDispSelectAritm;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAllAritm;
        private System.Windows.Forms.Timer timerRestartExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator36;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator35;
        private System.Windows.Forms.ToolStripSplitButton SplitButtonPrint;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemPrint;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPrintPrewiev;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPrintPortLand;
        private System.Windows.Forms.ToolStripDropDownButton ButtonHolterExecute;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExecuteHolterReport;
        private System.Windows.Forms.ToolStripMenuItem MenuItemTypeTime;
        private System.Windows.Forms.ToolStripMenuItem MenuItemEditJournalPetient;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator37;
        private System.Windows.Forms.ToolStripMenuItem MenuItemAddFragmentInReport;
        private System.Windows.Forms.ToolStripMenuItem MenuItemClearListFragmentInreport;
        private System.Windows.Forms.Button buttonShowHideListExpert;
        private System.Windows.Forms.ToolStripMenuItem MenuItemLoadReport;
        private System.Windows.Forms.SplitContainer splitContainerRhytmogram;
        private System.Windows.Forms.ToolStrip toolStripCompressChann;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripButton ButtonCutFromBeg;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator32;
        private System.Windows.Forms.ToolStripButton buttonJumpFromCmprs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator33;
        private System.Windows.Forms.ToolStripButton ButtonCutToEnd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripButton ButtonAmlifUpCmprss;
        private System.Windows.Forms.ToolStripButton ButtonAmplifDownCmprss;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator24;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator25;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator26;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator27;
        private System.Windows.Forms.ToolStripButton ButtonKfcompressChanUp;
        private System.Windows.Forms.ToolStripButton ButtonKfcompressChannDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator28;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator29;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator30;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator31;
        private System.Windows.Forms.ToolStripButton ButtonHidePanelNavigation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator34;
        private System.Windows.Forms.ToolStripLabel LabelNumberCompressChann;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.HScrollBar hScrollBar3comressChannel;
        private System.Windows.Forms.Label labelCurrentMessageJournal;
        private System.Windows.Forms.SplitContainer splitContainerEditExpert;
        private System.Windows.Forms.ToolStrip toolStripPanelEditExpert;
        private System.Windows.Forms.ToolStripButton ButtonAddRecordExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripButton ButtonRaplaceRecordExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator38;
        private System.Windows.Forms.ToolStripButton ButtonEditRecordExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator39;
        private System.Windows.Forms.ToolStripButton ButtonExceptPointExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator40;
        private System.Windows.Forms.ToolStripButton ButtonNextStepExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator41;
        private System.Windows.Forms.ToolStripLabel LabelComparePercentExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator42;
        private System.Windows.Forms.Panel panelScriptExpert;
        private System.Windows.Forms.RichTextBox richTextBoxEditRecordExpert;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxKodRecordExpert;
        private System.Windows.Forms.TextBox textBoxDoctorAltebexExpert;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripButton ButtonCloseExpert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator43;
        private System.Windows.Forms.Label labelMouseCapture;
        private System.Windows.Forms.ProgressBar pr;
        private System.Windows.Forms.DataGridView dataGridViewListExpert;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameAnomal;
        private System.Windows.Forms.DataGridViewTextBoxColumn Index;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem устранениеАртефактовToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem формаПечатиToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SendSCP_ECGmenuItem;

        #endregion

		#region Переменные

        /// <summary>
        /// Номер картинки для передачи в отчет
        /// </summary>
        int nNumberSendPicToReport;
        /// <summary>
        /// Предел срезания в начале
        /// </summary>
        const Int32 DirectCutToEnd = 2;
        /// <summary>
        /// Предел срезания с конца
        /// </summary>
        const Int32 DirectCutFromBeg = 1;
        /// <summary>
        /// Буфер отрисовки
        /// </summary>
        private Bitmap offScreenBmp = null;
        /// <summary>
        /// Контекст окна отрисовки страницы
        /// </summary>
        private Graphics offScreenDC = null;
        /// <summary>
        /// Буфер отрисовки ритмограммы
        /// </summary>
        Bitmap offPanelRhythmBmp = null;
        /// <summary>
        /// Контекст окна рисования ритмограммы
        /// </summary>
        Graphics offPanelRhythmDC = null;
        /// <summary>
        /// Флаг перерисовки экрана ритмограммы
        /// </summary>
        private bool flBildRhythm = false;

        /// <summary>
        /// Буфер отрисовки компрессионных каналов
        /// </summary>
        Bitmap offPanelCompressBmp = null;
        /// <summary>
        /// Контекст окна рисования компрессионных каналов
        /// </summary>
        Graphics offPanelCompressDC = null;
        /// <summary>
        /// Флаг перерисовки экрана компрессионных каналов
        /// </summary>
        private bool flBildCompressChann = false;

        /// <summary>
        /// Буфер-(панель)-область окна отрисовки страницы
        /// </summary>
        private Rectangle rect;
        /// <summary>
        /// Регион отображения рабочей области
        /// </summary>
        private Rectangle rectWorkRegion;
        /// <summary>
        /// Флаг останова звукового сигнала срабатывания тревоги
        /// </summary>
        private bool flCloseAlarm = false;
        /// <summary>
        /// Кол-во активных каналов ЭКГ
        /// </summary>
        private Int32 m_iNumChannels;
        /// <summary>
        /// Амплитуда
        /// </summary>
        private float nAmplif;
        /// <summary>
        /// Масштаб по горизонтали
        /// </summary>
        private float scaleX;
        /// <summary>
        /// Масштаб по вертикали
        /// </summary>
        private float scaleY;
        /// <summary>
        /// Смещение контрольных линий
        /// </summary>
        private float offRect;
        /// <summary>
        /// Размещение картинки на обьекте печати
        /// </summary>
        private Rectangle rectPrintRegion = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// расстояние в 1px в мм по вертикали
        /// </summary>
        private float factorVertPrint;
        /// <summary>
        /// расстояние в 1px в мм по горизонтали
        /// </summary>
        private float factorHorizPrint;
        /// <summary>
        /// Размещение картинки на обьекте печати
        /// </summary>
        private float vertPx_in_mmPrint;
        /// <summary>
        /// Размещение картинки на обьекте печати
        /// </summary>
        private float horzPx_in_mmPrint;
        /// <summary>
        /// Старое имя открытого файла
        /// </summary>
        public string sNameFileTemp;
        /// <summary>
        /// Starts as 255 space characters rather than null, so string members can be called on it
        /// before a file name is assigned.
        /// </summary>
        public string sNameFile1 = new string(' ', 255);
        public string sNameFile2 = new string(' ', 255);
        /// <summary>
        /// Флаг открытого файла на графическом объекте
        /// </summary>
        private bool flLoadFileYes = false;
        /// <summary>
        /// Размещение картинки на обьекте печати
        /// </summary>
        private Int32 OffsetPrintRegion;
        /// <summary>
        /// Флаг смены режима машабирование экрана
        /// </summary>
        private bool flScreen = false;
        /// <summary>
        /// Флаг отображения регоброразмерного графического обьекта
        /// </summary>
        private bool flDispPrintRegion = false;
        /// <summary>
        /// Флаг отображения R-пиков
        /// </summary>
        private bool flDispRcomplex = false;
        /// <summary>
        /// Размер панели в 1-пикселях для обрамления проекции печати
        /// </summary>
        private float[] fHeightChannels;
        /// <summary>
        /// Перо для отображения линии в контрольных каналах
        /// </summary>
        private Pen LinePen;
        /// <summary>
        /// Перо для отображения линии ЭКГ
        /// </summary>
        private Pen LinePenShadow;
        /// <summary>
        /// Флаг вычисления интервалов R-R
        /// </summary>
        private bool flCalculationRR = false;
        /// <summary>
        /// Синхронизирующий сигнал для фильтра 50Гц
        /// </summary>
        private bool SetFilter70;

        /// <summary>
        /// Проигрывание звука
        /// </summary>
        SoundPlayer SoundRRup;
        /// <summary>
        /// Проигрывание звука
        /// </summary>
        SoundPlayer SoundRRdown;

        /// <summary>
        /// класс инкапсулирует работу с базой данных по получению информации пациента 
        /// </summary>
        PatientData.PatientData patData;
        /// <summary>
        /// Фильтрация данных ЭКГ
        /// </summary>
        Filter.Filterd filtrd;

        /// <summary>
        /// Рaсчет ритмограммы
        /// </summary>
        Rhythmogram rhtGram;

        /// <summary>
        /// Интэрфейс народонаселения
        /// </summary>
        System.Globalization.CultureInfo ci;
        /// <summary>
        /// Менеджер ресурсов
        /// </summary>
        System.Resources.ResourceManager rm;

        /// <summary>
        /// Выполнение автоанализа асинхронно
        /// </summary>
        ExpertRR expert;
        /// <summary>
        /// Флаг успешной загрузки файла
        /// </summary>
        private bool flLoadFileSuccess;
        /// <summary>
        /// Флаг готовности данных к перерисовке экрана
        /// </summary>
        private bool flRedyDispLine = false;
        /// <summary>
        /// Размещение канала на дисплее
        /// </summary>
        private float[] fPointNumChannels;
        /// <summary>
        /// Начальный R-комплекс на экране
        /// </summary>
        private int nCurrComplexScreenBeg = 0;
        /// <summary>
        /// ПОследний  R-комплекс на экране
        /// </summary>
        private int nCurrComplexScreenEnd = 0;
        /// <summary>
        /// Первый комплекс во втором на ряду с nCurrComplexScreenEnd экране
        /// </summary>
        private int nFirstComplexInFragment = 0;
        /// <summary>
        /// Указатель интенсивности печати
        /// </summary>
        int nPrintPoint;

        /// <summary>
        /// Перо для отрисовки координатного поля при печати
        /// </summary>
        Pen penGridPrint;
        /// <summary>
        /// Перо для отрисовки координатного поля при печати
        /// </summary>
        Pen penLinePrint;

        
        /// <summary>
        /// Интервал правой границы сетки
        /// </summary>
        float posGridRight;
        /// <summary>
        /// Интервал нижней границы сетки
        /// </summary>
        float posGridBottom;

        /// <summary>
        /// Настройки границ печати
        /// </summary>
        Int32 UpBorder_mm;
        /// <summary>
        /// Настройки границ печати
        /// </summary>
        Int32 DownBorder_mm;

        /// <summary>
        /// расстояние канала ZG при печати от левого края сетки
        /// </summary>
        Int32 Chann_II_mm;
        /// <summary>
        /// длина версии ЭКГ для отрисовки ЭКГ при печати всей записи
        /// </summary>
        Int32 nStartPosII;

        /// <summary>
        /// Имена каналов ЭКГ
        /// </summary>
        string[] s;

        /// <summary>
        /// Флаг отображения выделения по PQRST комплексам
        /// </summary>
        bool flDrawPQRSTregion = false;

        /// <summary>
        /// Ручной анализ: статус текущего комплекса
        /// если = -1 ничего не отображается
        /// </summary>
         int m_iCurrSelComplex = 0;

        /// <summary>
        /// Ручной анализ: текущий канал
        /// </summary>
        int m_iCurrSelChannel;

         /// <summary>
         /// Ручной анализ: размер области PQRST
         /// </summary>
         WinApi32.SIZE szPQRSTregion;

        /// <summary>
        /// Ручной анализ: проекции точек на его канале
        /// </summary>
        double[] dAllch;
        /// <summary>
        /// Класс вычисления PQRST
        /// </summary>
        AnalisPQRST anlspqrst;
        /// <summary>
        /// Флаг удержания мыши на главном окне
        /// </summary>
        bool flCaptureMouse = false;
        /// <summary>
        /// Флаг смещения текущего скрина в режиме сталелайта
        /// </summary>
        bool flMoveScreenMouse = false;
        /// <summary>
        /// координаты начала выделения для печати
        /// </summary>
        float x1 = 0;
        /// <summary>
        /// координаты начала выделения для печати
        /// </summary>
        float y1 = 0;
        /// <summary>
        /// координаты конца выделения для печати
        /// </summary>
        float x2 = 0;
        /// <summary>
        /// координаты конца выделения для печати
        /// </summary>
        float y2 = 0;
        /// <summary>
        /// для отслеживания перехода мыши с одного скрина на другой вне PictureBox
        /// </summary>
        private float xPrev;
        /// <summary>
        /// для отслеживания перехода мыши с одного скрина на другой вне PictureBox
        /// </summary>
        private float yPrev;
        
        /// <summary>
        /// Ширина временного канала
        /// вспомогательная переменная для отображения линий выделения при печати
        /// </summary>
        int nTempWidthLine;
        /// <summary>
        /// Флаг отображения курсора с ритмограммы
        /// </summary>
        private bool flCursorRythmogramm = false;

        /// <summary>
        /// These are the two widths of the print selection, for portrait and landscape. The
        /// constructor copies one of them into widthRegionPrint.
        /// </summary>
        const int widthRegionPrintPortret = 650;
        const int widthRegionPrintLanscape = 950;
        /// <summary>
        /// Ширина печатной области
        /// </summary>
        int widthRegionPrint = 0;
        /// <summary>
        /// Флаг перемещения каретки печати 
        /// </summary>
        bool flMoveBorderPrintRegion = false;
        /// <summary>
        /// интервал R-R между комплексами в мс
        /// </summary>
        int[] nIntrvComplex;
        /// <summary>
        /// Амплитуды R-R
        /// </summary>
        int[] nAmplComplex;

        /// <summary>
        /// Флаг отображения спектроанализатора
        /// </summary>
        int flSpectrAnalis = 0;

        int pBegScreen;
        int nSizeAllData;
        int nMaxPoint;
        int nMaxPointFragment;
        int nFistPointOfFragment;
        float[] BufRealDataFragm;
        bool flAbnormalR;

        System.Drawing.Pen LinePenSimple;

        System.Drawing.PointF foffText;

       /// <summary>
       /// This list is allocated in the constructor after InitializeComponent, unlike
       /// listFindAnomalExpert below. That one is created by its field initializer, so it already
       /// exists before the constructor body starts.
       /// </summary>
       List<Int32> listExeptionPointExpert;

       List<sfw> listFindAnomalExpert = new List<sfw>();


        /// <summary>
        /// Смещение в тиках от начала скрина в PQRST анализе и начала экрана при авт. анализе
        /// необходимо для переноса инфо в экспертные таблицы( и реальные)
        /// </summary>
        int nPointOffsetPrintForAnalisPQRST = 0;

		Icon iconClock;

        /// <summary>
        /// Флаг отображения тренда на скрине при изменении длины волны LineWidth
        /// </summary>
        bool flFilterTrendInScreen;

        #endregion

        #region переменные отображения
        private Int32 physicaloffsX;
        private Int32 physicaloffsY;
        private float versize_mm;
        private float horsize_mm;
        private float versize_inch;
        private float horsize_inch;

        #endregion

        #region переменные для осциллографа

        /// <summary>
        /// Поток анализа
        /// </summary>
        FileStream fsAnalis;
        /// <summary>
        /// Указатель сигнала R-комплекса после остановки осциллографа
        /// </summary>
        int posRRstopOscBeg;
        /// <summary>
        /// Указатель сигнала R-комплекса +7 после остановки осциллографа
        /// </summary>
        int posRRstopOscEvkl7;
        /// <summary>
        /// Указатель сигнала R-комплекса-7 после остановки осциллографа
        /// </summary>
        int posRRstopOscEnd;

        /// <summary>
        /// Текущая позиция индикатора в осциллографе
        /// </summary>
        int Xpoz = 0;
        /// <summary>
        /// Буфер данных для отображения
        /// </summary>
        float[,] bfDataOsc;
        /// <summary>
        /// Указатель на загружаемые данные
        /// </summary>
        int pDataOscLoad;
        /// <summary>
        /// Указатель на считанные данные для отображения
        /// </summary>
        int pDataOscRead;
        /// <summary>
        /// Буферный указатель на данные в осцилографе
        /// </summary>
        int pReadData;
        int pReadDataXpos0;
        /// <summary>
        /// Флаг отображения данных в осциллографе
        /// </summary>
        bool flDrawOsciloscop = false;
        /// <summary>
        /// Флаг отображения локального времени в Осциллографе
        /// </summary>
        bool flDispTime;
        /// <summary>
        /// Флаг временной остановки осцилографа
        /// </summary>
        bool flOsciliscopStopTemp = false;
        /// <summary>
        /// Для иницциации отображения осциллографа
        /// </summary>
        bool flEndFile = false;

        #endregion

        #region Компрессионная матрица
        /// <summary>
        /// There is one slot per lead in s. Each inner array is null until it is allocated, so code
        /// reading a channel's buffer needs that channel filled first. The min, max and average
        /// arrays share the same channel index.
        /// </summary>
        float[][] bfCompressChan = new float[12][];
        float[] bfcmprssMin = new float[12];
        float[] bfcmprssMax = new float[12];
        float[] bfcmprsAverage = new float[12];
        float kfAmplfCmprssChan = 0.15f;
        int factorhorizCompress = 10;

        #endregion

        #region переменные ритмограммы
        /// <summary>
        /// Положение R после последнего фрагмента записи для импровизирования ритмогрвммы
        /// </summary>
        int posRRcurr;
        /// <summary>
        /// Положение текущего R для отображения указателя на ритмограммме - начало экрана
        /// </summary>
        int posRRscreen;
        /// <summary>
        /// Буффер для хранения указателей R на экране
        /// </summary>
        int[] massPosRRforScreen;
        /// <summary>
        /// сумма указателей
        /// </summary>
        int nSummRRscreen;

        #endregion
        /// <summary>
        /// Счетчик для остановки сисиемы при очередном обсчете очередного фрагмента
        /// </summary>
        int cntTaktStopAfterFind;
        /// <summary>
        /// Результат работы модуля экспертного анализа
        /// </summary>
        int nResultExpert = 0;

        float fTempScaleX=0f;
        /// <summary>
        /// результат анализа в виде строки
        /// </summary>
        string sTextResultAnalis;
        /// <summary>
        /// результат анализа в виде номера
        /// </summary>
        int nResultAnalis;
        /// <summary>
        /// Регим эспертного анализа
        /// </summary>
        int nRegimShowExpert = 0;

        /// <summary>
        /// Скорость перемещения по записи при работе автоанализа
        /// </summary>
        int nSpeedMove;

        /// <summary>
        /// Флаг временной остановки автоанализа искомого паттерна
        /// </summary>
        bool flTempStopExpert = false;

        /// <summary>
        /// Флаг установки фокуса на форме автоанализа
        /// </summary>
        bool flSetFocusFormExpert = false;
        /// <summary>
        /// Флаг отмены звука тревоги
        /// </summary>
        bool flAlarmCloseExpert = false;
        /// <summary>
        /// Класс фонового отображения
        /// </summary>
        Progress prWorkExpert;

        /// <summary>
        /// Точка останова для регима оЕПС-5
        /// </summary>
        int nPointStopForRegim5;

        /// <summary>
        /// Режим работы экспертной системы 
        /// </summary>
        int StateSystemExpert = 0;

        /// <summary>
        /// This field is null while no handler is attached, so raising it needs a null check.
        /// </summary>
        public event EventHandler EndShowECG;

        /// <summary>
        /// Флаг видимости контейнера
        /// </summary>
        bool flsplitContainerRhytmogramVisible = false;

        string sDoctorTemp;

        /// <summary>
        /// Состояние редактории записи 
        /// </summary>
        bool flRegimEdit;

        /// <summary>
        /// Флаг перезапуска анализа от конца
        /// </summary>
        bool flEndDrawOsc;

        
        bool flsss;
        /// <summary>
        /// Размер блока данных для спектроанализатора
        /// </summary>
        private int sizeDataBlock;

        /// <summary>
        /// Событие на закрытие окна выполнения анализа РQRST
        /// </summary>
        EventHandler<FormPQRST.FormMinimizedEventArgs> formPQRSTMinimized;

        string sf;

        #region Построение карты анализа

        float wLine;
        #endregion

        #region Управление панелью ритмограммы 
        /// <summary>
        /// Указатели R-комплекса для заполнения ритмограммы
        /// </summary>
        int[] pRhythmOnScr;
        /// <summary>
        /// Кол-во указателей в буфере списка указателей
        /// </summary>
        int szHrhythm;
        #endregion

        double koefPosPointJournal;

        /// <summary>
        /// Флаг устранения артефактов
        /// </summary>
        Boolean flExcludeArtefact = false;


        #region переменные журнала навигации

        /// <summary>
        /// Список прямоугольников активных областей журнала
        /// </summary>
        List<System.Drawing.Rectangle> listRectClockJournal = new List<Rectangle>();

        /// <summary>
        /// Номер активной позиции события навигации
        /// </summary>
        int nPosMessageJournalActive = -1;
        #endregion

        //----------------------------------------------------------------------------------------
		#region Конструктор формы

        /// <summary>
        /// Конструктор
        /// </summary>
		public DrawECG1()
		{
            // The culture is set on the whole UI thread before InitializeComponent runs, so any
            // localized resources loaded while building the controls resolve for
            // SettingApp.set.Lang. Setting it after that call would leave the controls already
            // created in the previous language. Other forms shown later on this thread also
            // inherit this culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = SettingApp.set.Lang;
            System.Threading.Thread.CurrentThread.CurrentUICulture = SettingApp.set.Lang;

            //
			//Требуется для поддержки конструктора форм Windows
			//
			InitializeComponent();

            // This relative path resolves against the process's current directory, not the
            // executable's folder.
            helpProvider1.HelpNamespace = ".\\telecard_tt.chm";

            // patData must exist before rhtmdsp is built, since the rhythm display receives it in
            // its constructor.
            patData = new PatientData.PatientData();

            rhtmdsp = new rhytmDisp( patData );
            // The control is docked and added after InitializeComponent. Its place among other
            // bottom-docked controls therefore follows its position in Controls, not the designer
            // layout. It stays hidden at a fixed height of 20 until something shows it.
            rhtmdsp.Dock = DockStyle.Bottom;
            rhtmdsp.Height = 20;
            rhtmdsp.Visible = false;
            Controls.Add(rhtmdsp);

            // The scale factors start at 1.0, so multiplying by them leaves values unchanged until
            // they are adjusted.
            rect = new Rectangle(0, 0, 0, 0);
            nAmplif = 1.0f;
            scaleX = 1.0f;
            scaleY = 1.0f;
            flLoadFileYes = false;
            // There are 14 slots per channel here and in fPointNumChannels, so channel indexes up
            // to 13 stay in range.
            fHeightChannels = new float[14];
            flScreen = false;
            flDispPrintRegion = false;
            flDispRcomplex = false;
            // Color is a value type, so the pen keeps the color read here. Later changes to
            // SettingApp.setcolor do not reach this pen, LinePenShadow or LinePenSimple until they
            // are recreated.
            LinePen = new Pen(SettingApp.setcolor.Line, 1f);
            flCalculationRR = false;
            SetFilter70 = true;

            filtrd = new Filter.Filterd();

            LinePenShadow = new Pen(SettingApp.setcolor.LineShadow, 2f);
 
            flLoadFileSuccess = false;
            flRedyDispLine = false;
            InitVariablesDispOsciloscope();

            fPointNumChannels = new float[14];
            nCurrComplexScreenBeg = 0;
            nCurrComplexScreenEnd = 0;
            nFirstComplexInFragment = 0;
            nFistPointOfFragment = 0;
            // Alpha is 0, so this pen is fully transparent: lines drawn with it stay invisible
            // until its Color is reassigned. The 0.4 width is measured in the page unit of
            // whatever Graphics it is used on.
            penGridPrint = new Pen(Color.FromArgb(0, 240, 240, 240), 0.4f);
            penLinePrint = new Pen(Color.Black, 2f);
            // Lead labels in channel order, index 0 = " I " through 11 = " V6". The
            // compressed-channel arrays are also 12 long and use the same index. Names are padded
            // to three characters so labels line up in a fixed-width layout.
            s = new string[] { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6" };
            // флаг начала построения карты анализа
            flDrawPQRSTregion = false;
            // 0 selects the first complex, while -1 hides the selection. Channel 1 indexes s, so
            // manual analysis starts on lead " II".
            m_iCurrSelComplex = 0;
            m_iCurrSelChannel = 1;
            flCaptureMouse = false;
            flMoveScreenMouse = false;
            flCursorRythmogramm = false;
            nIntrvComplex = new int[6];
            nAmplComplex = new int[5];
            flSpectrAnalis = 0;
            pBegScreen = 0;
            nSizeAllData = 0;


            LinePenSimple = new Pen(SettingApp.setcolor.Line, 1f);
            
			foffText = new PointF(2, 30);
			flCloseAlarm = false;
            flAbnormalR = false;

			flTempStopExpert = false;

            listExeptionPointExpert = new List<Int32>();
            nPointOffsetPrintForAnalisPQRST = 0;
            // Picture numbering for report fragments starts at 1.
            nNumberSendPicToReport = 1;
            flBildRhythm = false;
            flBildCompressChann = false;

            // The print width is chosen once here from the saved orientation: 950 for landscape,
            // 650 for portrait. If flPrintLandscape changes while the form is open,
            // widthRegionPrint must be reassigned to follow it.
            if (SettingApp.set.flPrintLandscape)
            { widthRegionPrint = widthRegionPrintLanscape; }
            else
            { widthRegionPrint = widthRegionPrintPortret; }

            flMoveBorderPrintRegion = false;



		
		}
		#endregion

        // --------------------------------------------------------------------------------------------------------
		#region Очистка ресурсов

        /// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Objects held by components are released only on an explicit Dispose, not from a
			// finalizer. base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
    }
}
