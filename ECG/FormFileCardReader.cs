/*
 * Lists the ECG recordings on a removable card, lets the user tick them and enter a patient's
 * name, birth date and gender, then converts each ticked file into a patient file under the
 * database folder. On load, the form fills the drive list and picks the first drive. Picking a
 * drive sets sDirFiles and starts the one-shot timer, whose tick calls GetFiles1 to fill
 * dataTable1, which the grid shows. The copy button runs CopyFileECG for each ticked row. That
 * method scans the source for 255, 254 framed packets, decodes them through LdRealECG with the
 * shared filter object, and writes a 516-byte header followed by 25-byte records. When every
 * ticked file succeeds, the card root is emptied. sDirFiles, fs, patData and filtrd are shared by
 * these handlers, and each call overwrites them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Management;
using Filter;
using DataConvert;


namespace ECG
{
    /// <summary>
    /// Форма переноса записей ЭКГ с карты SD в базу.
    /// Для записей задаются:
    /// - ФИО;
    /// - Дата рождения;
    /// - Пол
    /// 
    /// Наличие на карте файла al.tmp означает, что последняя запись
    /// не полная.
    /// </summary>
    public class FormFileCardReader : Form
    {
        /// <summary>
        /// Этот компонент содержит все компоненты панели управления.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Таймер для отложенного чтения списка файлов с карты.
        /// </summary>
        private Timer timer1;

        /// <summary>
        /// Компоненты статусной строки.
        /// </summary>
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel StatusLabel1;
        private ToolStripProgressBar ProgressBar1;

        /// <summary>
        /// The grid reads dataTable1 through table1BindingSource, which takes table "Table1" of
        /// dataSet1 via bindingSource1. The handlers address the row cells by index: 0 is the file
        /// name, 1 the duration text, 2 the creation DateTime and 3 the tick flag.
        /// </summary>
        private DataGridView dataGridView1;
        private DataSet dataSet1;
        private DataTable dataTable1;
        private DataColumn dataColumnName;
        private DataColumn dataColumnLenght;
        private BindingSource bindingSource1;
        private Button buttonCopy;

        /// <summary>
        /// Строка с путём к директории файлов на карте SD.
        /// </summary>
        private string sDirFiles;

        /// <summary>
        /// Строка с полным именем файла ЭКГ при считывании с карты SD.
        /// </summary>
        private string sFileName;

        /// <summary>
        /// Only WriteFilePatient reads this path, to measure the temp file before offering it for
        /// saving.
        /// </summary>
        private string sFileTemp = SettingApp.WorkDirectory + "temp.dat";

        /// <summary>
        /// Поток для чтения на SD карте файла ЭКГ.
        /// </summary>
        private FileStream fs;

        /// <summary>
        /// Поток для записи конвертированного файла ЭКГ в директорию пациента.
        /// </summary>
        private FileStream fsDst;

        /// <summary>
        /// Массив байт пакета для передачи в декодер.
        /// </summary>
        private byte[] bTmp = new byte[16];
        /// <summary>
        /// A new converter is built for every file in CopyFileECG, around the shared filtrd. It
        /// checks each frame's checksum and decodes the frame's payload into channel values.
        /// </summary>
        private LdRealECG ldRealECG;

        /// <summary>
        /// Эта структура содержит все параметры, характеризующие
        /// данные ЭКГ обработанного пациента.
        /// </summary>
        private PatientData.PatientData patData;

        /// <summary>
        /// Keeps the checksum status set before decoding: 3 for a good frame and 65 for a bad one.
        /// It is saved because dTmp is passed by ref to the decoder. After decoding, a value above
        /// 30 makes the record's flag byte 4, otherwise 3.
        /// </summary>
        private double d3Tmp;


        private TextBox textBoxNamePatient;
        private Label label1;
        private DateTimePicker dateTimePickerBornPatient;
        private Label label2;
        private ComboBox comboBoxGender;
        private Label label3;

        /// <summary>
        /// Set by WriteFilePatient to the full name of the patient file, after a confirmed save.
        /// </summary>
        public string PathWriteFile;

        /// <summary>
        /// Both counters are reset at the start of each copy click. nFilesChecked also appears in
        /// the status text as the number of the file being converted, and DeleteAll runs only when
        /// the two counters match.
        /// </summary>
        public int nFilesChecked;
        public int nFilesCopySuccess;


        /// <summary>
        /// Массив размеров ЭКГ.
        /// </summary>
        private int[] szFile;

        private int index;
        /// <summary>
        /// nPocketsRead counts frames whose checksum byte arrived. nPocketsConvert counts only the
        /// frames the decoder returned and that were written. Both restart at zero for each file.
        /// </summary>
        public int nPocketsConvert;
        public int nPocketsRead;

        /// <summary>
        /// Объект информации о директории для баз данных.
        /// </summary>
        private DirectoryInfo dir;

        /// <summary>
        /// Код половой принадлежности: М - 0, Ж - 1
        /// </summary>
        private int nGemder;

        /// <summary>
        /// Переменная хранящая имя пациента
        /// </summary>
        private string sNamePtiente;


        /// <summary>
        /// One filter object serves every file. CopyFileECG clears and reconfigures it at the start
        /// of each file, so filter state from one recording does not carry into the next.
        /// </summary>
        private Filterd filtrd = new Filterd();
        private DataColumn dataColumn1;
        private ListBox listBoxNamePatient;
        private DataColumn dataColumn2;
        private TextBox textBox1;
        private Button buttonCheckedAll;
        private ToolTip toolTip1;
        private Button buttonUncheckedAll;
        private DataGridViewTextBoxColumn файлDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn длительностьЗаписиDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn датаЗаписиDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn выборDataGridViewCheckBoxColumn;
        private BindingSource table1BindingSource;
        private ComboBox comboBoxSDdivices;
        private Label label4;
        /// <summary>
        /// Kept index-aligned with comboBoxSDdivices.Items, because every Add goes to both, so the
        /// combo's SelectedIndex is used directly as an index into this list.
        /// </summary>
        private List<string> listDrives;
        /// <summary>
        /// Output record buffer. Only its first 25 bytes are written: one flag byte, then 12
        /// channels of two bytes each.
        /// </summary>
        private byte[] dataTempWrite = new byte[32];
        /// <summary>
        /// Decoder in/out buffer. Slot 0 carries the checksum status in, and slots 1 to 12 are read
        /// back as the 12 channel values.
        /// </summary>
        private double[] dTmp = new double[16];

        /// <summary>
        /// Конструктор
        /// </summary>
        public FormFileCardReader(string sdir,object patd)
        {
            InitializeComponent();
            // Mono clears a BindingSource's DataMember when the DataSource is set after it, as in
            // InitializeComponent, and the grid would then show no files.
            table1BindingSource.DataMember = "Table1";

            // Only a fallback. Load replaces it with the first removable drive and keeps this
            // folder only when no removable drive exists.
            this.sDirFiles = sdir;
            // The cast throws if patd is not a PatientData.PatientData. CopyFileECG and
            // WriteFilePatient fill and read this object's fields for every file.
            this.patData = (PatientData.PatientData)patd;

            // Инициализация массива размеров файлов на SD.
            szFile = new int[512];

        }
        private Button buttonSetTime;

        /// <summary>
        /// Освобождение используемых ресурсов.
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
        /// Builds the controls and wires all the event handlers of this form. buttonCopy carries
        /// DialogResult.OK and is the AcceptButton, so Enter or a click sets the form result to OK
        /// before buttonCopy_Click runs. Only its catch block turns that result into Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormFileCardReader));
            this.timer1 = new Timer(this.components);
            this.statusStrip1 = new StatusStrip();
            this.StatusLabel1 = new ToolStripStatusLabel();
            this.ProgressBar1 = new ToolStripProgressBar();
            this.dataGridView1 = new DataGridView();
            this.файлDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.длительностьЗаписиDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.датаЗаписиDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.выборDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.table1BindingSource = new BindingSource(this.components);
            this.bindingSource1 = new BindingSource(this.components);
            this.dataSet1 = new DataSet();
            this.dataTable1 = new DataTable();
            this.dataColumnName = new DataColumn();
            this.dataColumnLenght = new DataColumn();
            this.dataColumn1 = new DataColumn();
            this.dataColumn2 = new DataColumn();
            this.buttonCopy = new Button();
            this.textBoxNamePatient = new TextBox();
            this.label1 = new Label();
            this.dateTimePickerBornPatient = new DateTimePicker();
            this.label2 = new Label();
            this.comboBoxGender = new ComboBox();
            this.label3 = new Label();
            this.listBoxNamePatient = new ListBox();
            this.textBox1 = new TextBox();
            this.buttonCheckedAll = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.buttonUncheckedAll = new Button();
            this.comboBoxSDdivices = new ComboBox();
            this.label4 = new Label();
            this.buttonSetTime = new Button();
            this.statusStrip1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((ISupportInitialize)(this.table1BindingSource)).BeginInit();
            ((ISupportInitialize)(this.bindingSource1)).BeginInit();
            ((ISupportInitialize)(this.dataSet1)).BeginInit();
            ((ISupportInitialize)(this.dataTable1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.StatusLabel1,
            this.ProgressBar1});
            this.statusStrip1.Location = new Point(0, 414);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new Padding(1, 0, 10, 0);
            this.statusStrip1.Size = new Size(759, 34);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusLabel1
            // 
            this.StatusLabel1.AutoSize = false;
            this.StatusLabel1.Name = "StatusLabel1";
            this.StatusLabel1.Size = new Size(343, 29);
            this.StatusLabel1.Text = "Готово";
            this.StatusLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.Alignment = ToolStripItemAlignment.Right;
            this.ProgressBar1.AutoSize = false;
            this.ProgressBar1.BackColor = SystemColors.Control;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new Size(350, 28);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.файлDataGridViewTextBoxColumn,
            this.длительностьЗаписиDataGridViewTextBoxColumn,
            this.датаЗаписиDataGridViewTextBoxColumn,
            this.выборDataGridViewCheckBoxColumn});
            this.dataGridView1.DataSource = this.table1BindingSource;
            this.dataGridView1.Dock = DockStyle.Left;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Margin = new Padding(2);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(375, 414);
            this.dataGridView1.TabIndex = 3;
            this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // файлDataGridViewTextBoxColumn
            // 
            this.файлDataGridViewTextBoxColumn.DataPropertyName = "Файл";
            this.файлDataGridViewTextBoxColumn.HeaderText = "Файл";
            this.файлDataGridViewTextBoxColumn.Name = "файлDataGridViewTextBoxColumn";
            this.файлDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // длительностьЗаписиDataGridViewTextBoxColumn
            // 
            this.длительностьЗаписиDataGridViewTextBoxColumn.DataPropertyName = "Длительность записи";
            this.длительностьЗаписиDataGridViewTextBoxColumn.HeaderText = "Длительность записи";
            this.длительностьЗаписиDataGridViewTextBoxColumn.Name = "длительностьЗаписиDataGridViewTextBoxColumn";
            this.длительностьЗаписиDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // датаЗаписиDataGridViewTextBoxColumn
            // 
            this.датаЗаписиDataGridViewTextBoxColumn.DataPropertyName = "Дата записи";
            this.датаЗаписиDataGridViewTextBoxColumn.HeaderText = "Дата записи";
            this.датаЗаписиDataGridViewTextBoxColumn.Name = "датаЗаписиDataGridViewTextBoxColumn";
            this.датаЗаписиDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // выборDataGridViewCheckBoxColumn
            // 
            this.выборDataGridViewCheckBoxColumn.DataPropertyName = "Выбор";
            this.выборDataGridViewCheckBoxColumn.HeaderText = "Выбор";
            this.выборDataGridViewCheckBoxColumn.Name = "выборDataGridViewCheckBoxColumn";
            this.выборDataGridViewCheckBoxColumn.ReadOnly = true;
            // 
            // table1BindingSource
            // 
            this.table1BindingSource.DataMember = "Table1";
            this.table1BindingSource.DataSource = this.bindingSource1;
            // 
            // bindingSource1
            // 
            this.bindingSource1.DataSource = this.dataSet1;
            this.bindingSource1.Position = 0;
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Tables.AddRange(new DataTable[] {
            this.dataTable1});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new DataColumn[] {
            this.dataColumnName,
            this.dataColumnLenght,
            this.dataColumn1,
            this.dataColumn2});
            this.dataTable1.TableName = "Table1";
            // 
            // dataColumnName
            // 
            this.dataColumnName.ColumnName = "Файл";
            this.dataColumnName.ReadOnly = true;
            // 
            // dataColumnLenght
            // 
            this.dataColumnLenght.ColumnName = "Длительность записи";
            this.dataColumnLenght.ReadOnly = true;
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "Дата записи";
            this.dataColumn1.DataType = typeof(DateTime);
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "Выбор";
            this.dataColumn2.DataType = typeof(bool);
            // 
            // buttonCopy
            // 
            this.buttonCopy.BackColor = SystemColors.Control;
            this.buttonCopy.DialogResult = DialogResult.OK;
            this.buttonCopy.Enabled = false;
            this.buttonCopy.Image = ((Image)(resources.GetObject("buttonCopy.Image")));
            this.buttonCopy.Location = new Point(475, 241);
            this.buttonCopy.Margin = new Padding(2);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new Size(220, 106);
            this.buttonCopy.TabIndex = 4;
            this.buttonCopy.Text = "Перенести все отмеченные ЭКГ в базу";
            this.buttonCopy.TextAlign = ContentAlignment.BottomCenter;
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new EventHandler(this.buttonCopy_Click);
            // 
            // textBoxNamePatient
            // 
            this.textBoxNamePatient.Location = new Point(475, 47);
            this.textBoxNamePatient.Name = "textBoxNamePatient";
            this.textBoxNamePatient.Size = new Size(254, 20);
            this.textBoxNamePatient.TabIndex = 5;
            this.textBoxNamePatient.TextChanged += new EventHandler(this.textBoxNamePatient_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new Point(413, 49);
            this.label1.Name = "label1";
            this.label1.Size = new Size(46, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "ФИО:";
            // 
            // dateTimePickerBornPatient
            // 
            this.dateTimePickerBornPatient.Location = new Point(603, 97);
            this.dateTimePickerBornPatient.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dateTimePickerBornPatient.Name = "dateTimePickerBornPatient";
            this.dateTimePickerBornPatient.Size = new Size(130, 20);
            this.dateTimePickerBornPatient.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new Point(605, 78);
            this.label2.Name = "label2";
            this.label2.Size = new Size(93, 16);
            this.label2.TabIndex = 8;
            this.label2.Text = "Дата рожд.:";
            // 
            // comboBoxGender
            // 
            this.comboBoxGender.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxGender.FormattingEnabled = true;
            this.comboBoxGender.Items.AddRange(new object[] {
            "Муж",
            "Жен"});
            this.comboBoxGender.Location = new Point(437, 199);
            this.comboBoxGender.Name = "comboBoxGender";
            this.comboBoxGender.Size = new Size(65, 21);
            this.comboBoxGender.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this.label3.Location = new Point(381, 202);
            this.label3.Name = "label3";
            this.label3.Size = new Size(41, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Пол:";
            // 
            // listBoxNamePatient
            // 
            this.listBoxNamePatient.FormattingEnabled = true;
            this.listBoxNamePatient.Location = new Point(379, 78);
            this.listBoxNamePatient.Margin = new Padding(2);
            this.listBoxNamePatient.Name = "listBoxNamePatient";
            this.listBoxNamePatient.Size = new Size(219, 95);
            this.listBoxNamePatient.TabIndex = 11;
            this.listBoxNamePatient.SelectedIndexChanged += new EventHandler(this.listBoxNamePatient_SelectedIndexChanged);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.textBox1.ForeColor = SystemColors.WindowText;
            this.textBox1.Location = new Point(499, 351);
            this.textBox1.Margin = new Padding(2);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new Size(230, 45);
            this.textBox1.TabIndex = 12;
            this.textBox1.Text = "Внимание! После переноса файлов ЭКГ в \r\nбазу, все файлы на SD-карте будут \r\nуничтожены.\r\n";
            // 
            // buttonCheckedAll
            // 
            this.buttonCheckedAll.Image = ((Image)(resources.GetObject("buttonCheckedAll.Image")));
            this.buttonCheckedAll.Location = new Point(384, 273);
            this.buttonCheckedAll.Margin = new Padding(2);
            this.buttonCheckedAll.Name = "buttonCheckedAll";
            this.buttonCheckedAll.Size = new Size(35, 29);
            this.buttonCheckedAll.TabIndex = 13;
            this.toolTip1.SetToolTip(this.buttonCheckedAll, "Отметить все файлы ЭКГ");
            this.buttonCheckedAll.UseVisualStyleBackColor = true;
            this.buttonCheckedAll.Click += new EventHandler(this.buttonCheckedAll_Click);
            // 
            // buttonUncheckedAll
            // 
            this.buttonUncheckedAll.Image = ((Image)(resources.GetObject("buttonUncheckedAll.Image")));
            this.buttonUncheckedAll.Location = new Point(384, 318);
            this.buttonUncheckedAll.Margin = new Padding(2);
            this.buttonUncheckedAll.Name = "buttonUncheckedAll";
            this.buttonUncheckedAll.Size = new Size(35, 29);
            this.buttonUncheckedAll.TabIndex = 14;
            this.toolTip1.SetToolTip(this.buttonUncheckedAll, "Снять отметку со всех файлов ЭКГ");
            this.buttonUncheckedAll.UseVisualStyleBackColor = true;
            this.buttonUncheckedAll.Click += new EventHandler(this.buttonUncheckedAll_Click);
            // 
            // comboBoxSDdivices
            // 
            this.comboBoxSDdivices.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSDdivices.FormattingEnabled = true;
            this.comboBoxSDdivices.Location = new Point(547, 8);
            this.comboBoxSDdivices.Name = "comboBoxSDdivices";
            this.comboBoxSDdivices.Size = new Size(88, 21);
            this.comboBoxSDdivices.TabIndex = 0;
            this.comboBoxSDdivices.SelectedIndexChanged += new EventHandler(this.comboBoxSDdivices_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new Point(454, 9);
            this.label4.Name = "label4";
            this.label4.Size = new Size(85, 16);
            this.label4.TabIndex = 15;
            this.label4.Text = "Карта SD :";
            // 
            // buttonSetTime
            // 
            this.buttonSetTime.Location = new Point(575, 199);
            this.buttonSetTime.Name = "buttonSetTime";
            this.buttonSetTime.Size = new Size(158, 23);
            this.buttonSetTime.TabIndex = 16;
            this.buttonSetTime.Text = "Текущее время на SD";
            this.toolTip1.SetToolTip(this.buttonSetTime, "Записать текущее время на карту SD для синхронизации прибора");
            this.buttonSetTime.UseVisualStyleBackColor = true;
            this.buttonSetTime.Click += new EventHandler(this.buttonSetTime_Click);
            // 
            // FormFileCardReader
            // 
            this.AcceptButton = this.buttonCopy;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(759, 448);
            this.Controls.Add(this.buttonSetTime);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxSDdivices);
            this.Controls.Add(this.buttonUncheckedAll);
            this.Controls.Add(this.buttonCheckedAll);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listBoxNamePatient);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxGender);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dateTimePickerBornPatient);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxNamePatient);
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFileCardReader";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Картридер";
            this.Load += new EventHandler(this.FormFileCardReader_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            ((ISupportInitialize)(this.table1BindingSource)).EndInit();
            ((ISupportInitialize)(this.bindingSource1)).EndInit();
            ((ISupportInitialize)(this.dataSet1)).EndInit();
            ((ISupportInitialize)(this.dataTable1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Measures the temp file and, when it holds more than the header, shows FormDBwrite
        /// pre-filled with the write time and the current patData fields. On OK it copies the
        /// edited fields back, sets 12 channels and the data size, and rewrites the file through
        /// patData. It returns true only on that path.
        /// </summary>
        private bool WriteFilePatient(DateTime dtWriteFile)
        {
            bool check = false;
            // File.OpenRead throws if the temp file is missing, and nothing here catches it, so
            // the exception reaches the caller.
            FileStream fsRead = File.OpenRead(sFileTemp);
            int nLength = (int)fsRead.Length;
            fsRead.Close();
            // A temp file of 540 bytes or less is not offered for saving, and the method returns
            // false. nBytesInData below excludes the 516-byte header.
            if (nLength > 540)
            {
                FormDBwrite fd = new FormDBwrite();
                fd.WriteYear = dtWriteFile.Year;
                fd.WriteMonth = dtWriteFile.Month;
                fd.WriteDay = dtWriteFile.Day;
                fd.WriteHour = dtWriteFile.Hour;
                fd.WriteMinute = dtWriteFile.Minute;

                fd.sNamePatient = patData.sNamePatient;
                fd.nBornDay = patData.BornDay;
                fd.nBornMonth = patData.BornMonth;
                fd.nBornYear = patData.BornYear;
                fd.sShortDiagn = patData.sKodSearch;
                fd.sGender = patData.sGender;
                fd.sClinica = patData.sClinic;
                fd.sAssistent = patData.sAssistent;
                fd.sComment = patData.sComment;
                fd.sHeight = patData.sHeight;
                fd.sWeight = patData.sWeight;
                fd.sArterPress = patData.sArterialPressure;
                fd.sNumberTicket = patData.sNumberTicket;
                fd.sNumberTerminal = patData.sNumberTerminal;

                // Cancelling the dialog leaves patData untouched and returns false.
                if (fd.ShowDialog() == DialogResult.OK)
                {
                    patData.sNamePatient = fd.sNamePatient;
                    patData.sClinic      = fd.sClinica;
                    patData.BornDay      = fd.nBornDay;
                    patData.BornMonth    = fd.nBornMonth;
                    patData.BornYear     = fd.nBornYear;
                    patData.sGender      = fd.sGender;
                    patData.sKodSearch   = fd.sShortDiagn;
                    patData.sComment     = fd.sComment;
                    patData.sClinic      = fd.sClinica;
                    patData.sAssistent = fd.sAssistent;
                    patData.sHeight = fd.sHeight;
                    patData.sWeight = fd.sWeight;
                    patData.sArterialPressure = fd.sArterPress;
                    patData.sNumberTicket = fd.sNumberTicket;
                    patData.sNumberTerminal = fd.sNumberTerminal;                    
                    
                    patData.sCommentLarg = "";
                    patData.m_iNumChannels = 12;
                    // Data size excludes the 516-byte header: a 1041-byte temp file gives 525 data
                    // bytes, which is 21 records of 25 bytes.
                    patData.nBytesInData = nLength - 516;

                    // 22/03/09 добавлено для нового формата
                    patData.sNamePatient = fd.sNamePatient;
                    patData.sClinic = fd.sClinica;

                    this.Cursor = Cursors.WaitCursor;

                    patData.ReWriteFile(Path.Combine(SettingApp.WorkDirectory, "Temp.dat"));

                    this.Cursor = Cursors.Default;

                    // FullNameFilePatient is read after ReWriteFile, so it reflects the fields
                    // just set.
                    this.PathWriteFile = patData.FullNameFilePatient;
                    
                    // Успешная операция.
                    check = true;
                }


            }
            return (check);
        }

        /// <summary>
        /// Нажатие кнопки копировать
        /// </summary>
        private void buttonCopy_Click(object sender, EventArgs e)
        {
            // Counters restart on every click, so the DeleteAll test compares only this run's
            // results.
            this.nFilesChecked   = 0;
            this.nFilesCopySuccess = 0;

            if (dataTable1.Rows.Count > 0)
            {
                try
                {
                    // Выключим кнопку на время копирования всех отмеченных файлов.
                    buttonCopy.Enabled = false;

                    this.Cursor = Cursors.WaitCursor;

                    sNamePtiente = textBoxNamePatient.Text;
                    // An empty name box falls back to a fixed placeholder name, so the patient
                    // file always gets a non-empty name.
                    if (sNamePtiente == null || sNamePtiente == "")
                        sNamePtiente = "Пациент";

                    // Read once for the whole batch, so every ticked file gets the same gender,
                    // name and birth date.
                    nGemder = comboBoxGender.SelectedIndex;

                    foreach (DataRow dr in dataTable1.Rows)
                    {
                        // Cells 3 and 2 are cast directly. GetFiles1 fills both for every row, so
                        // the casts hold for rows built there.
                        if ((bool)dr[3] == true)
                        {
                            this.nFilesChecked++;
                            // A file that fails is only left out of nFilesCopySuccess. The loop
                            // goes on with the next ticked row.
                            if (CopyFileECG((string)dr[0], (DateTime)dr[2]))
                            {
                                this.nFilesCopySuccess++;
                            }
                        }
                    }

                    // Runs only when every checked file was copied, and then removes every file in
                    // the card root, checked or not, as the warning on the form says. A failed
                    // file or an exception in the loop leaves the card as it was.
                    if (this.nFilesCopySuccess == this.nFilesChecked)
                        this.DeleteAll();

                }
                catch (Exception ex)
                {
                    // Cancel overrides the OK that buttonCopy's DialogResult set before this
                    // handler ran.
                    this.DialogResult = DialogResult.Cancel;
                    MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
                }
                finally
                {
                    this.Cursor = Cursors.WaitCursor;
                }
            }
        }

        /// <summary>
        /// Копирование с конвертацией файла ЭКГ прибора с карты SD
        /// в директорию пациента.
        /// </summary>
        /// <returns>Возвращаем результат успешного копирования.</returns>
        private bool CopyFileECG(string sNameSrc,DateTime timeCreateFileSrc)
        {
            // Converts one card file. The steps are: configure the filters; open the source; fill
            // patData with fixed device parameters, the form's patient fields and a unique write
            // time; write the 516-byte header; then stream the source byte by byte, decoding each
            // complete frame into a 25-byte record. It returns true once the whole source has been
            // scanned. It returns false if the source was never opened or anything threw.
            bool check = false;
            string path = string.Empty;
            string dirPatient;

            int npos=0, nPos2=0;
            // Frame-search state: 0 waits for 255, 1 waits for 254, 2 collects the rest of the
            // frame.
            int nState = 0;
            // Only row 0 is filled, and CheckSum is given row index 0. It holds one frame of 13
            // bytes, indices 0 to 12.
            byte[,] baInFrame = new byte[2, 13];
            byte mark = 0;
            bool isOpen = false;
            int fileLength = 0;
            int nTime = 0;

            this.fs = null;
            this.fsDst = null;

            DateTime dtSrc = timeCreateFileSrc;
            this.nPocketsConvert = 0;
            this.nPocketsRead = 0;

            // массив заголовка файла
            byte[] data = null;

            try
            {
                #region инициализируем фильтра для записи в базу

                // Filters are reset and reconfigured before each file. ReInitFilters is then
                // called only after every on/off flag has been set.
                this.filtrd.ClearFiltersAllChanels();

                // ФВЧ 0,7Гц
                this.filtrd.initHigh(0.0, 2297.5, 2048);

                // ФВЧ 2,0Гц
                this.filtrd.initHigh(0.0, 6395.0, 4096);

                // выключаем  PQRST и аритмии
                this.filtrd.SetFilterOnOff(255, 4096, true);

                // инициализир. фильтра 8Гц
                this.filtrd.InitTrend(this.patData.nPointInSecond * 3);

                // выключаем/включаем ФНЧ 30Гц
                if (SettingApp.set.FilterTrendMetrolog)
                    this.filtrd.SetFilterOnOff(255, 256, true);
                else
                    this.filtrd.SetFilterOnOff(255, 256, false);

                // выключаем/включаем ЗФ 50Гц
                if (SettingApp.set.Filter50HzMetrolog)
                    this.filtrd.SetFilterOnOff(255, 1024, true);
                else
                    this.filtrd.SetFilterOnOff(255, 1024, false);

                this.filtrd.ReInitFilters();
                #endregion инициализируем фильтра для записи в базу

                #region инициализируем файловые потоки для записи и чтения

                // Откроем файл на карточке SD.
                if (sDirFiles != null)
                {
                    // If sDirFiles is null, fs stays null and the scan is skipped, but the
                    // destination file with its header is still created below, and the method
                    // returns false.
                    sFileName = sDirFiles + "\\" + sNameSrc;
                    fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
                }

                // экземпляр класса конвертации
                this.ldRealECG = new LdRealECG((object)this.filtrd, SettingApp.WorkDirectory);

                data = new byte[516];
                // обнуляем заголовок
                for (int i = 0; i < 516; i++)
                    data[i] = 0;

                #endregion инициализируем файловые потоки для записи и чтения

                #region настраиваем экземпляр класса работы с заголовком
                // The record time starts from the source file's creation time. It may move later
                // if a patient file with that name already exists.
                this.patData.WriteYear = dtSrc.Year;
                this.patData.WriteMonth = dtSrc.Month;
                this.patData.WriteDay = dtSrc.Day;
                this.patData.WriteHour = dtSrc.Hour;
                this.patData.WriteMinute = dtSrc.Minute;

                // Fixed parameters for this device's data, written into the header by
                // SetDataInHeader.
                this.patData.nPointInSecond = 400;
                this.patData.nBytesInPocket = 24;
                this.patData.m_iNumChannels = 12;
                this.patData.nTypeDevice = 13;

                // обнуление массива точек R
                this.patData.PositionRRcomlexes.Clear();
                this.patData.WidthRRcomlexes.Clear();
                this.patData.IntervalRRcomlexes.Clear();
                this.patData.nBytesInMassRR = 0;

                this.patData.sNamePatient = sNamePtiente;
                this.patData.sNumberTerminal = "";
                this.patData.sNumberTicket = "";

                // Дата рождения пациента.
                this.patData.BornYear = dateTimePickerBornPatient.Value.Year; ;
                this.patData.BornMonth = dateTimePickerBornPatient.Value.Month;
                this.patData.BornDay = dateTimePickerBornPatient.Value.Day;

                if (nGemder == 0)
                    this.patData.sGender = "М";
                else
                    this.patData.sGender = "Ж";
                

                this.patData.sClinic = "нет";
                this.patData.sKodSearch = "нет";


                // если директории нет, то ее создаем
                dirPatient = this.patData.NameDirPatient;
                if (!Directory.Exists(dirPatient))
                    Directory.CreateDirectory(dirPatient);

                // проверяем полное имя файла ЭКГ. если файл с таким именем есть, то пробуем другое
                while (File.Exists(this.patData.FullNameFilePatient))
                {
                    dtSrc = dtSrc.AddMinutes(1);
                    this.patData.WriteYear = dtSrc.Year;
                    this.patData.WriteMonth = dtSrc.Month;
                    this.patData.WriteDay = dtSrc.Day;
                    this.patData.WriteHour = dtSrc.Hour;
                    this.patData.WriteMinute = dtSrc.Minute;
                }

                // записывает все настройки и для пересчета пульса
                this.patData.SetDataInHeader(data);



                #region Инициализация файла для записи

                // Открываем файл для записи.
                path = this.patData.FullNameFilePatient;
                // FileMode.Create would overwrite an existing file, but the loop above has already
                // moved to an unused name.
                this.fsDst = new FileStream(path, FileMode.Create, FileAccess.Write);
                if (fsDst != null)
                    fsDst.Write(data, 0, 516);

                #endregion Инициализация файла для записи

                // Определяем длину исходного файла
                if (this.fs != null)
                {
                    isOpen = true;
                    // The length is cast to int, and both the progress bar maximum and the loop
                    // bound use it.
                    fileLength = (int)fs.Length;
                }

                npos = 0;
                this.ProgressBar1.Maximum = fileLength;
                this.ProgressBar1.Value   = 0;

                statusStrip1.Update();

                #endregion настраиваем экземпляр класса работы с заголовком

                #region цикл перебора байтов в файле

                if (isOpen)
                {

                    #region цикл перебора байтов

                    // The loop runs exactly fileLength times, so ReadByte never reaches the end of
                    // the stream.
                    for (int j = 0; j < fileLength; j++)
                    {
                        mark = (byte)fs.ReadByte();

                        #region цикл 2
                        // поиск маркера пакета 255, 254
                        switch (nState)
                        {
                            // In state 0, bytes other than 255 are skipped until a 255 arrives.
                            case 0:
                                if (mark == 255)
                                {
                                    baInFrame[0, npos] = mark;
                                    npos++;
                                    nState++;
                                }
                                continue;
                            // In state 1, a byte other than 254 does not reset the search. For
                            // 255, 10, 254, the 10 is skipped and the frame begins at the 254.
                            case 1:
                                if (mark == 254)
                                {
                                    baInFrame[0, npos] = mark;
                                    npos++;
                                    nState++;
                                }
                                continue;
                            case 2:
                                break;
                            default:
                                continue;
                        }

                        // A frame is the 255, 254 marker plus 10 payload bytes, 12 bytes in all.
                        // It is decoded when the next byte, the checksum, arrives; that byte is
                        // stored at 12, so each decoded frame consumes 13 source bytes.
                        if (npos < 12)
                        {
                            baInFrame[0, npos] = mark;
                            npos++;
                        }
                        else
                        {
                            baInFrame[0, npos] = mark;
                            // Вычитываем данные
                            this.nPocketsRead++;

                            // проверяем чек-сумму
                            if (this.ldRealECG.CheckSum(baInFrame, 0))
                            {
                                this.bTmp[0] = 3;
                                this.dTmp[0] = 3;
                            }
                            else
                            {
                                this.bTmp[0] = 4;
                                this.dTmp[0] = 65;
                            }
                            this.d3Tmp = this.dTmp[0];

                            // Copies the 10 payload bytes at frame indices 2 to 11 into bTmp slots
                            // 1 to 10, after the status in slot 0. The checksum byte at 12 is not
                            // passed to the decoder.
                            for (nTime = 0; nTime < 10; nTime++)
                            {
                                bTmp[nTime + 1] = baInFrame[0, nTime + 2];
                            }


                            int n = 0;
                            n = this.ldRealECG.DecodeDataForFile(bTmp, ref dTmp, 2);

                            // When the decoder returns zero, the frame is consumed but nothing is
                            // written and the progress bar does not move.
                            if (n != 0)
                            {
                                for (int i = 0; i < 12; i++)
                                {
                                    // Each channel value is truncated toward zero to a 16-bit
                                    // integer, and BitConverter gives its bytes in host order.
                                    // Channel i fills bytes 1+2i and 2+2i, so channel 11 fills
                                    // bytes 23 and 24.
                                    short shData = (short)dTmp[i + 1];
                                    byte[] baData = BitConverter.GetBytes(shData);
                                    dataTempWrite[1 + i * 2] = baData[0];
                                    dataTempWrite[1 + i * 2 + 1] = baData[1];
                                }

                                // The flag byte mirrors the checksum result saved in d3Tmp: 3 for
                                // a good frame, 4 for a bad one.
                                if (d3Tmp > 30)
                                    this.dataTempWrite[0] = 4;
                                else
                                    this.dataTempWrite[0] = 3;

                                // Записываем конвертированные данные в файл.
                                fsDst.Write(this.dataTempWrite, 0, 25);

                                // Progress advances by 13 per written frame. Skipped bytes and
                                // dropped frames do not count, so the bar can stop short of full.
                                nPos2 += 13;
                                if (nPos2 < this.ProgressBar1.Maximum)
                                    ProgressBar1.Value = nPos2;

                                StatusLabel1.Text = string.Format("Читаем и конвертируем файл - {0}", this.nFilesChecked.ToString());
                                statusStrip1.Update();

                                this.nPocketsConvert++;

                            }

                            // Resets the search so the next frame must start again with 255, 254.
                            npos = 0;
                            nState = 0;
                        }

                        #endregion цикл 2
                    }

                    #endregion цикл перебора байтов

                    // Success means the source was scanned to its end, even if no frame was
                    // decoded.
                    check = true; // Успешная операция.
                }

                #endregion цикл перебора байтов в файле                
            }
            catch (Exception ex)
            {
                // An exception is shown to the user and check stays false. The finally block still
                // closes both streams.
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
            finally
            {
                // Если были открыты исходный и конечный файлы данных
                // их нужно обязательно закрыть.
                if (this.fs != null)
                    fs.Close();
                if (fsDst != null)
                    fsDst.Close();
            }

            // Stamps the output file with the possibly adjusted record time. If path is still
            // empty because setup failed, the exception is swallowed.
            try
            {
                FileInfo ft = new FileInfo(path);
                ft.CreationTime = dtSrc;
            }
            catch { }

            return check;
        }



        #region Методы - события по тексту с клавиатуры

        /// <summary>
        /// Обработчик события для Имени и Фамилии - подбираем существующие директории пациентов.
        /// </summary>
        private void textBoxNamePatient_TextChanged(object sender, EventArgs e)
        {
            // Shows database subfolders whose names begin with the typed text. Before Load has set
            // dir, GetDirectories fails and the empty catch keeps the list empty.
            try
            {
                if (listBoxNamePatient.Items.Count > 0)
                    listBoxNamePatient.Items.Clear();

                DirectoryInfo[] dstDir = dir.GetDirectories(textBoxNamePatient.Text+"*");
                foreach (DirectoryInfo dirInfo in dstDir)
                {
                    listBoxNamePatient.Items.Add(dirInfo.Name);
                }

                
            }
            catch { }
        }


        #endregion Методы - события по тексту с клавиатуры

        /// <summary>
        /// Fills the name, gender and birth date controls from a patient folder name split by
        /// DataBasePatient. arya[0] is the name, arya[1] the birth date as year-month-day, and
        /// arya[2] the gender letter.
        /// </summary>
        private void listBoxNamePatient_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataBasePatient dbp = new DataBasePatient();
            string[] arya =  new string [4];

            DateTime dt;

            string s;


            try
            {
                if (listBoxNamePatient.SelectedItem != null)
                {
                    dbp.ParceNameDirPatient(ref arya, (string)listBoxNamePatient.SelectedItem);

                    textBoxNamePatient.Text = arya[0];

                    // Only the exact letter "М" selects male. Anything else, including an empty
                    // field, selects female.
                    if (arya[2] == "М")
                    {
                        comboBoxGender.SelectedIndex = (int)Gender.Male;
                    }
                    else
                    {
                        comboBoxGender.SelectedIndex = (int)Gender.Female;                        
                    }

                    // Today's date is kept when arya[1] lacks two dashes after a leading field.
                    dt = DateTime.Now;

                    int ints = arya[1].IndexOf('-');
                    if (ints > 0)
                    {
                        // Worked example: "1975-4-9" gives ints 4 and year 1975, then ints1 6 and
                        // month 4, and the remaining text gives day 9.
                        s = arya[1].Substring(0, ints);

                        int year = Int32.Parse(s);
                        int month = 0;
                        int day = 0;
                        int ints1 = arya[1].IndexOf('-', ints+1);
                        if (ints1 > ints)
                        {
                            s = arya[1].Substring(ints+1,ints1-ints-1);
                            month = Int32.Parse(s);
                            s = arya[1].Substring(ints1+1);
                            day = Int32.Parse(s);

                            dt = new DateTime(year, month, day);
                        }
                    }
                    dateTimePickerBornPatient.Value = dt;
                }
            }
            catch (Exception ex)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);

                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // A parse failure or an invalid date is logged and shown, and then closes the
                // whole form.
                Close();
            }
        }

        /// <summary>
        /// The grid and its columns are read-only, so a click on the tick column is turned into a
        /// toggle of cell 3 in the table. RowIndex -1 is the header row and is ignored.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // проверяем что нажата кнопка и она в правильной колонке
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                if ((bool)dataTable1.Rows[e.RowIndex][e.ColumnIndex] == true)
                    dataTable1.Rows[e.RowIndex][e.ColumnIndex] = false;
                else
                    dataTable1.Rows[e.RowIndex][e.ColumnIndex] = true;
            }

        }

        private void buttonCheckedAll_Click(object sender, EventArgs e)
        {
            foreach (DataRow dr in dataTable1.Rows)
            {
                dr[3] = true;
            }
        }


        private void buttonUncheckedAll_Click(object sender, EventArgs e)
        {

            foreach (DataRow dr in dataTable1.Rows)
            {
                dr[3] = false;
            }
        }


        /// <summary>
        /// Метод, удаляющий все файлы с SD-карты после 
        /// переноса данных в базу данных винчестера.
        /// </summary>
        private void DeleteAll()
        {
            // Deletes every file in the card root, including non-ECG files, al.tmp and time.dat.
            // Subfolders are not touched. The first Delete that fails throws into
            // buttonCopy_Click's catch.
            DirectoryInfo source = new DirectoryInfo(sDirFiles);

            foreach (FileSystemInfo file in source.GetFiles())
            {
                file.Delete();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabled first, so each enable from Load or a drive change gives a single listing.
            timer1.Enabled = false; // выключим таймер

            this.Cursor = Cursors.WaitCursor;

            GetFiles1();

            this.Cursor = Cursors.Default;

            // The warning is shown after the list has been filled, so the grid is already visible
            // behind the message.
            if (File.Exists(sDirFiles + "\\al.tmp"))
            {
                string s;

                s = "Последняя запись не полная, так как\n\r" +
                    "была вынута карта при включенном приборе";

                MessageBox.Show(s);
            }

        }

        /// <summary>
        /// Метод, считывающий c карточки SD - файлы с расширением *.ecg
        /// и заполнение таблицы файл-длительность.
        /// </summary>
        private void GetFiles1()
        {
            // Rebuilds dataTable1 from the files in sDirFiles whose extension is "ecg" in any
            // case. Each row gets a duration estimated from the file size and the file's creation
            // time, and is ticked by default. Errors are shown and leave whatever rows were
            // already added.
            try
            {
                dataTable1.Clear();

                DataRow newRow;

                DirectoryInfo source = new DirectoryInfo(sDirFiles);

                int nFiles = 0;

                string s;
                int n;

                foreach (FileSystemInfo file in source.GetFiles())
                {
                    s = file.Name;

                    // A name without a dot gives n = 0, and one ending in a dot gives n equal to
                    // the length, so both fail the test. "rec01.ECG" gives n = 6 and the extension
                    // "ecg".
                    n = s.LastIndexOf(".");
                    n++;
                    if (n > 0 && n < s.Length)
                    {
                        s = file.Name.Substring(n);
                        s = s.ToLower();
                        if (s.Equals("ecg"))
                        {
                            // Добавление файла в грид на подтверждение
                            newRow = dataTable1.NewRow();
                            newRow[0] = file.Name;
                            FileInfo fi = new FileInfo(file.FullName);
                            // The duration in seconds is the file size divided by 5200. 18,720,000
                            // bytes gives 3600 seconds, shown as "1:0:0" because the fields are
                            // not zero-padded.
                            long nTmp = fi.Length / 5200;

                            int hours   = (int)(nTmp / 3600); 
                            int minutes = (int)(nTmp % 3600 / 60);
                            int seconds = (int)(nTmp % 3600 % 60); 
                            
                            s = hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString();
                            newRow[1] = s;


                            DateTime dt = fi.CreationTime;
                            newRow[2] = dt;  // дата записи

                            dataTable1.Rows.Add(newRow);

                            nFiles++;

                            // The tick is set after Rows.Add, and AcceptChanges below makes these
                            // values the table's baseline.
                            newRow[3] = true;
                        }
                    }
                }


                dataTable1.AcceptChanges();
                dataGridView1.AutoResizeColumns();

                // The copy button is enabled only when at least one ECG file was found, and the
                // first row is selected.
                if (nFiles > 0)
                {
                    dataGridView1.CurrentCell = this.dataGridView1.Rows[0].Cells[0];
                    buttonCopy.Enabled = true;
                    StatusLabel1.Text = nFiles.ToString() + " - записанных ЭКГ";
                }
                else
                {
                    buttonCopy.Enabled = false;
                    StatusLabel1.Text = "Нет записанных ЭКГ";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
            }
        }

        private void comboBoxSDdivices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // listDrives and the combo items share indices, so the selection maps straight to a
            // path. Restarting the timer re-reads the file list.
            sDirFiles = listDrives[comboBoxSDdivices.SelectedIndex];
            timer1.Enabled = true;
        }

        private void FormFileCardReader_Load(object sender, EventArgs e)
        {

            // Collects removable drives, leaving out names containing "A:", and adds each to both
            // listDrives and the combo so their indices stay aligned.
            listDrives = new List<string>();

            DriveInfo[] drvInfo = System.IO.DriveInfo.GetDrives();
            foreach (DriveInfo drv in drvInfo)
            {
                if (drv.DriveType == DriveType.Removable)
                {
                    if (!drv.Name.Contains("A:"))
                    {
                        listDrives.Add(drv.Name);
                        comboBoxSDdivices.Items.Add(drv.Name);
                    }
                }
            }

            // Mono on Linux reports no drive as removable: the card is then the folder the caller
            // passes in sdir, if it exists.
            if (listDrives.Count == 0 && Directory.Exists(sDirFiles))
            {
                listDrives.Add(sDirFiles);
                comboBoxSDdivices.Items.Add(sDirFiles);
            }

            if (listDrives.Count == 0)
            {
                buttonCopy.Enabled = false;
                StatusLabel1.Text = "Внешних носителей не найдено!";
            }
            else
            {
                // Setting SelectedIndex to 0 raises comboBoxSDdivices_SelectedIndexChanged, which
                // already sets sDirFiles and the timer. The two lines after it repeat that work.
                comboBoxSDdivices.SelectedIndex = 0;
                sDirFiles = listDrives[comboBoxSDdivices.SelectedIndex];


                timer1.Enabled = true; // включим таймер
            }

            // Определим путь для директории с базами данных
            // dir is used by the patient name search, which fails silently until this line has
            // run.
            dir = new DirectoryInfo(SettingApp.set.DataBasePath);
            if (!dir.Exists)
            {
                Directory.CreateDirectory(SettingApp.set.DataBasePath);
            }



        }

        /// <summary>
        /// Writes time.dat to the card root as 7 bytes: the year as a 16-bit value in
        /// BitConverter's byte order, then the month, day, hour, minute and second as single bytes.
        /// FileMode.Create replaces an existing file. If the path cannot be opened, the FileStream
        /// constructor throws before the null check, and this handler does not catch it.
        /// </summary>
        private void buttonSetTime_Click(object sender, EventArgs e)
        {
            this.fs = null;
            sFileName = sDirFiles + "\\time.dat";
            this.fs = new FileStream(sFileName, FileMode.Create, FileAccess.Write);

            byte[] baTimeFile = new byte[7];

            // запись в файл текущего времени
            if (fs != null)
            {
                DateTime dt = DateTime.Now;

                byte[] res;

                res = BitConverter.GetBytes((short)dt.Year);

                baTimeFile[0] = res[0];
                baTimeFile[1] = res[1];

                baTimeFile[2] = (byte)dt.Month;
                baTimeFile[3] = (byte)dt.Day;
                baTimeFile[4] = (byte)dt.Hour;
                baTimeFile[5] = (byte)dt.Minute;
                baTimeFile[6] = (byte)dt.Second;

                fs.Write(baTimeFile, 0, 7);

                fs.Close();
            }
            else
            {
                MessageBox.Show("Не возможно записать файл времени");
            }
        }
    }
}
