namespace ECG
{
    partial class FormAnomal_R
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAnomal_R));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonAdd = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonReplace = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.SplitButtonView = new System.Windows.Forms.ToolStripSplitButton();
            this.сеткаМмToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.линияToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сглаженнаяToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.обычнаяToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.исходнаяToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.данныеНаЭкранеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.бесконфликтноеПероToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.равномерноToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.вЭкранИзменяяАмплToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonDispBaseECG = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonEditRecords = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.ComboBoxAmplif = new System.Windows.Forms.ToolStripComboBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.panelEditRecords = new System.Windows.Forms.Panel();
            this.buttonFindRemoveDoubleObjects = new System.Windows.Forms.Button();
            this.buttonDeleteRecord = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelAllRecInBase = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelCurrentEditRec = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonNumberRecNext = new System.Windows.Forms.Button();
            this.buttonNumberRecPrev = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelRegimEditView = new System.Windows.Forms.ToolStripStatusLabel();
            this.LabelResultComp = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.buttonExit = new System.Windows.Forms.Button();
            this.labelCaptureMouse = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelEditRecords.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator2,
            this.ButtonAdd,
            this.toolStripButtonReplace,
            this.toolStripSeparator7,
            this.toolStripSeparator3,
            this.SplitButtonView,
            this.toolStripSeparator4,
            this.ButtonDispBaseECG,
            this.toolStripSeparator5,
            this.ButtonEditRecords,
            this.toolStripSeparator6,
            this.ComboBoxAmplif});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(352, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // ButtonAdd
            // 
            this.ButtonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonAdd.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ButtonAdd.Image = ((System.Drawing.Image)(resources.GetObject("ButtonAdd.Image")));
            this.ButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonAdd.Name = "ButtonAdd";
            this.ButtonAdd.Size = new System.Drawing.Size(23, 22);
            this.ButtonAdd.Text = "Добавить данные в базу";
            this.ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            // 
            // toolStripButtonReplace
            // 
            this.toolStripButtonReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonReplace.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonReplace.Image")));
            this.toolStripButtonReplace.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonReplace.Name = "toolStripButtonReplace";
            this.toolStripButtonReplace.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonReplace.Text = "toolStripButton1";
            this.toolStripButtonReplace.ToolTipText = "Замена";
            this.toolStripButtonReplace.Click += new System.EventHandler(this.toolStripButtonReplace_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // SplitButtonView
            // 
            this.SplitButtonView.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.SplitButtonView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.SplitButtonView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.сеткаМмToolStripMenuItem,
            this.линияToolStripMenuItem,
            this.данныеНаЭкранеToolStripMenuItem});
            this.SplitButtonView.Image = ((System.Drawing.Image)(resources.GetObject("SplitButtonView.Image")));
            this.SplitButtonView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SplitButtonView.Name = "SplitButtonView";
            this.SplitButtonView.Size = new System.Drawing.Size(43, 22);
            this.SplitButtonView.Text = "Вид";
            // 
            // сеткаМмToolStripMenuItem
            // 
            this.сеткаМмToolStripMenuItem.Name = "сеткаМмToolStripMenuItem";
            this.сеткаМмToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.сеткаМмToolStripMenuItem.Text = "Сетка мм";
            this.сеткаМмToolStripMenuItem.Click += new System.EventHandler(this.сеткаМмToolStripMenuItem_Click);
            // 
            // линияToolStripMenuItem
            // 
            this.линияToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.сглаженнаяToolStripMenuItem,
            this.обычнаяToolStripMenuItem,
            this.исходнаяToolStripMenuItem});
            this.линияToolStripMenuItem.Name = "линияToolStripMenuItem";
            this.линияToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.линияToolStripMenuItem.Text = "Линия";
            // 
            // сглаженнаяToolStripMenuItem
            // 
            this.сглаженнаяToolStripMenuItem.Name = "сглаженнаяToolStripMenuItem";
            this.сглаженнаяToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.сглаженнаяToolStripMenuItem.Text = "Сглаженная";
            this.сглаженнаяToolStripMenuItem.Click += new System.EventHandler(this.сглаженнаяToolStripMenuItem_Click);
            // 
            // обычнаяToolStripMenuItem
            // 
            this.обычнаяToolStripMenuItem.Name = "обычнаяToolStripMenuItem";
            this.обычнаяToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.обычнаяToolStripMenuItem.Text = "Обычная";
            this.обычнаяToolStripMenuItem.Click += new System.EventHandler(this.обычнаяToolStripMenuItem_Click);
            // 
            // исходнаяToolStripMenuItem
            // 
            this.исходнаяToolStripMenuItem.Name = "исходнаяToolStripMenuItem";
            this.исходнаяToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.исходнаяToolStripMenuItem.Text = "Исходная";
            this.исходнаяToolStripMenuItem.Click += new System.EventHandler(this.исходнаяToolStripMenuItem_Click);
            // 
            // данныеНаЭкранеToolStripMenuItem
            // 
            this.данныеНаЭкранеToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.бесконфликтноеПероToolStripMenuItem,
            this.равномерноToolStripMenuItem,
            this.вЭкранИзменяяАмплToolStripMenuItem});
            this.данныеНаЭкранеToolStripMenuItem.Name = "данныеНаЭкранеToolStripMenuItem";
            this.данныеНаЭкранеToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.данныеНаЭкранеToolStripMenuItem.Text = "Данные на экране";
            // 
            // бесконфликтноеПероToolStripMenuItem
            // 
            this.бесконфликтноеПероToolStripMenuItem.Name = "бесконфликтноеПероToolStripMenuItem";
            this.бесконфликтноеПероToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.бесконфликтноеПероToolStripMenuItem.Text = "Бесконфликтное перо";
            this.бесконфликтноеПероToolStripMenuItem.Click += new System.EventHandler(this.бесконфликтноеПероToolStripMenuItem_Click);
            // 
            // равномерноToolStripMenuItem
            // 
            this.равномерноToolStripMenuItem.Name = "равномерноToolStripMenuItem";
            this.равномерноToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.равномерноToolStripMenuItem.Text = "Равномерно по высоте";
            this.равномерноToolStripMenuItem.Click += new System.EventHandler(this.равномерноToolStripMenuItem_Click);
            // 
            // вЭкранИзменяяАмплToolStripMenuItem
            // 
            this.вЭкранИзменяяАмплToolStripMenuItem.Name = "вЭкранИзменяяАмплToolStripMenuItem";
            this.вЭкранИзменяяАмплToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.вЭкранИзменяяАмплToolStripMenuItem.Text = "В экран, изменяя ампл.";
            this.вЭкранИзменяяАмплToolStripMenuItem.Click += new System.EventHandler(this.вЭкранИзменяяАмплToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // ButtonDispBaseECG
            // 
            this.ButtonDispBaseECG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonDispBaseECG.Image = ((System.Drawing.Image)(resources.GetObject("ButtonDispBaseECG.Image")));
            this.ButtonDispBaseECG.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonDispBaseECG.Name = "ButtonDispBaseECG";
            this.ButtonDispBaseECG.Size = new System.Drawing.Size(23, 22);
            this.ButtonDispBaseECG.ToolTipText = "Показать базовую ЭКГ ";
            this.ButtonDispBaseECG.Click += new System.EventHandler(this.ButtonDispBaseECG_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // ButtonEditRecords
            // 
            this.ButtonEditRecords.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonEditRecords.Image = ((System.Drawing.Image)(resources.GetObject("ButtonEditRecords.Image")));
            this.ButtonEditRecords.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonEditRecords.Name = "ButtonEditRecords";
            this.ButtonEditRecords.Size = new System.Drawing.Size(23, 22);
            this.ButtonEditRecords.ToolTipText = "Просмотр и редактирование записей в базе";
            this.ButtonEditRecords.Click += new System.EventHandler(this.ButtonEditRecords_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // ComboBoxAmplif
            // 
            this.ComboBoxAmplif.AutoCompleteCustomSource.AddRange(new string[] {
            "2.5mm/mV",
            "5mm/mV",
            "10mm/mV",
            "20mm/mV",
            "40mm/mV"});
            this.ComboBoxAmplif.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxAmplif.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.ComboBoxAmplif.Items.AddRange(new object[] {
            "2.5mm/mV",
            "5mm/mV",
            "10mm/mV",
            "20mm/mV",
            "40mm/mV"});
            this.ComboBoxAmplif.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ComboBoxAmplif.MergeIndex = 6;
            this.ComboBoxAmplif.Name = "ComboBoxAmplif";
            this.ComboBoxAmplif.Size = new System.Drawing.Size(75, 25);
            this.ComboBoxAmplif.SelectedIndexChanged += new System.EventHandler(this.ComboBoxAmplif_SelectedIndexChanged);
            this.ComboBoxAmplif.MouseLeave += new System.EventHandler(this.ComboBoxAmplif_MouseLeave);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.vScrollBar1);
            this.splitContainer1.Panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.splitContainer1_Panel1_MouseMove);
            this.splitContainer1.Panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitContainer1_Panel1_MouseDown);
            this.splitContainer1.Panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.splitContainer1_Panel1_MouseUp);
            this.splitContainer1.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.FormAnomal_R_Paint);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel2.Controls.Add(this.panelEditRecords);
            this.splitContainer1.Panel2.Controls.Add(this.statusStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.LabelResultComp);
            this.splitContainer1.Panel2.Controls.Add(this.Label1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonExit);
            this.splitContainer1.Panel2.Controls.Add(this.labelCaptureMouse);
            this.splitContainer1.Panel2.Controls.Add(this.richTextBox1);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer1.Size = new System.Drawing.Size(608, 458);
            this.splitContainer1.SplitterDistance = 250;
            this.splitContainer1.TabIndex = 1;
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.Location = new System.Drawing.Point(231, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 456);
            this.vScrollBar1.TabIndex = 0;
            this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
            // 
            // panelEditRecords
            // 
            this.panelEditRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelEditRecords.Controls.Add(this.buttonFindRemoveDoubleObjects);
            this.panelEditRecords.Controls.Add(this.buttonDeleteRecord);
            this.panelEditRecords.Controls.Add(this.label5);
            this.panelEditRecords.Controls.Add(this.label3);
            this.panelEditRecords.Controls.Add(this.labelAllRecInBase);
            this.panelEditRecords.Controls.Add(this.label4);
            this.panelEditRecords.Controls.Add(this.labelCurrentEditRec);
            this.panelEditRecords.Controls.Add(this.label2);
            this.panelEditRecords.Controls.Add(this.buttonNumberRecNext);
            this.panelEditRecords.Controls.Add(this.buttonNumberRecPrev);
            this.panelEditRecords.Location = new System.Drawing.Point(3, 232);
            this.panelEditRecords.Name = "panelEditRecords";
            this.panelEditRecords.Size = new System.Drawing.Size(297, 162);
            this.panelEditRecords.TabIndex = 11;
            this.panelEditRecords.Visible = false;
            // 
            // buttonFindRemoveDoubleObjects
            // 
            this.buttonFindRemoveDoubleObjects.Font = new System.Drawing.Font("Arial", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonFindRemoveDoubleObjects.ForeColor = System.Drawing.Color.MidnightBlue;
            this.buttonFindRemoveDoubleObjects.Location = new System.Drawing.Point(10, 121);
            this.buttonFindRemoveDoubleObjects.Name = "buttonFindRemoveDoubleObjects";
            this.buttonFindRemoveDoubleObjects.Size = new System.Drawing.Size(258, 32);
            this.buttonFindRemoveDoubleObjects.TabIndex = 24;
            this.buttonFindRemoveDoubleObjects.Text = "Найти и удалить дублированые объекты";
            this.buttonFindRemoveDoubleObjects.UseVisualStyleBackColor = true;
            this.buttonFindRemoveDoubleObjects.MouseLeave += new System.EventHandler(this.buttonFindRemoveDoubleObjects_MouseLeave);
            this.buttonFindRemoveDoubleObjects.Click += new System.EventHandler(this.buttonFindRemoveDoubleObjects_Click);
            this.buttonFindRemoveDoubleObjects.MouseHover += new System.EventHandler(this.buttonFindRemoveDoubleObjects_MouseHover);
            // 
            // buttonDeleteRecord
            // 
            this.buttonDeleteRecord.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeleteRecord.Image")));
            this.buttonDeleteRecord.Location = new System.Drawing.Point(224, 85);
            this.buttonDeleteRecord.Name = "buttonDeleteRecord";
            this.buttonDeleteRecord.Size = new System.Drawing.Size(33, 30);
            this.buttonDeleteRecord.TabIndex = 23;
            this.toolTip1.SetToolTip(this.buttonDeleteRecord, "Удалить запись");
            this.buttonDeleteRecord.UseVisualStyleBackColor = true;
            this.buttonDeleteRecord.Click += new System.EventHandler(this.buttonDeleteRecord_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic) 
                | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label5.Location = new System.Drawing.Point(7, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(271, 18);
            this.label5.TabIndex = 22;
            this.label5.Text = "Редактирование записей в базе:";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.DarkGreen;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(23, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(234, 2);
            this.label3.TabIndex = 21;
            // 
            // labelAllRecInBase
            // 
            this.labelAllRecInBase.AutoSize = true;
            this.labelAllRecInBase.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelAllRecInBase.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelAllRecInBase.Location = new System.Drawing.Point(176, 82);
            this.labelAllRecInBase.Name = "labelAllRecInBase";
            this.labelAllRecInBase.Size = new System.Drawing.Size(36, 19);
            this.labelAllRecInBase.TabIndex = 20;
            this.labelAllRecInBase.Text = "999";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new System.Drawing.Point(64, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(107, 16);
            this.label4.TabIndex = 19;
            this.label4.Text = "Всего записей:";
            // 
            // labelCurrentEditRec
            // 
            this.labelCurrentEditRec.AutoSize = true;
            this.labelCurrentEditRec.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelCurrentEditRec.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelCurrentEditRec.Location = new System.Drawing.Point(176, 43);
            this.labelCurrentEditRec.Name = "labelCurrentEditRec";
            this.labelCurrentEditRec.Size = new System.Drawing.Size(36, 19);
            this.labelCurrentEditRec.TabIndex = 18;
            this.labelCurrentEditRec.Text = "999";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(64, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 16);
            this.label2.TabIndex = 17;
            this.label2.Text = "Запись в базе:";
            // 
            // buttonNumberRecNext
            // 
            this.buttonNumberRecNext.Image = ((System.Drawing.Image)(resources.GetObject("buttonNumberRecNext.Image")));
            this.buttonNumberRecNext.Location = new System.Drawing.Point(222, 37);
            this.buttonNumberRecNext.Name = "buttonNumberRecNext";
            this.buttonNumberRecNext.Size = new System.Drawing.Size(35, 29);
            this.buttonNumberRecNext.TabIndex = 16;
            this.buttonNumberRecNext.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonNumberRecNext.UseVisualStyleBackColor = true;
            this.buttonNumberRecNext.Click += new System.EventHandler(this.buttonNumberRecNext_Click);
            // 
            // buttonNumberRecPrev
            // 
            this.buttonNumberRecPrev.Image = ((System.Drawing.Image)(resources.GetObject("buttonNumberRecPrev.Image")));
            this.buttonNumberRecPrev.Location = new System.Drawing.Point(23, 37);
            this.buttonNumberRecPrev.Name = "buttonNumberRecPrev";
            this.buttonNumberRecPrev.Size = new System.Drawing.Size(35, 29);
            this.buttonNumberRecPrev.TabIndex = 15;
            this.buttonNumberRecPrev.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonNumberRecPrev.UseVisualStyleBackColor = true;
            this.buttonNumberRecPrev.Click += new System.EventHandler(this.buttonNumberRecPrev_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.LabelRegimEditView});
            this.statusStrip1.Location = new System.Drawing.Point(0, 434);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(352, 22);
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusLabel1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripStatusLabel1.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(57, 17);
            this.toolStripStatusLabel1.Text = "Режим: ";
            // 
            // LabelRegimEditView
            // 
            this.LabelRegimEditView.BackColor = System.Drawing.SystemColors.Control;
            this.LabelRegimEditView.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.LabelRegimEditView.Name = "LabelRegimEditView";
            this.LabelRegimEditView.Size = new System.Drawing.Size(128, 17);
            this.LabelRegimEditView.Text = "поиск соответствия.";
            // 
            // LabelResultComp
            // 
            this.LabelResultComp.AutoSize = true;
            this.LabelResultComp.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.LabelResultComp.ForeColor = System.Drawing.Color.Navy;
            this.LabelResultComp.Location = new System.Drawing.Point(233, 207);
            this.LabelResultComp.Name = "LabelResultComp";
            this.LabelResultComp.Size = new System.Drawing.Size(48, 22);
            this.LabelResultComp.TabIndex = 5;
            this.LabelResultComp.Text = "0,00";
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Font = new System.Drawing.Font("Times New Roman", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Label1.Location = new System.Drawing.Point(10, 207);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(205, 19);
            this.Label1.TabIndex = 4;
            this.Label1.Text = "Коэффициент совпадения:";
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExit.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic) 
                | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonExit.ForeColor = System.Drawing.Color.Navy;
            this.buttonExit.Image = ((System.Drawing.Image)(resources.GetObject("buttonExit.Image")));
            this.buttonExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonExit.Location = new System.Drawing.Point(249, 400);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(99, 29);
            this.buttonExit.TabIndex = 3;
            this.buttonExit.Text = "Выход";
            this.buttonExit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // labelCaptureMouse
            // 
            this.labelCaptureMouse.BackColor = System.Drawing.Color.Silver;
            this.labelCaptureMouse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelCaptureMouse.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCaptureMouse.Font = new System.Drawing.Font("Times New Roman", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelCaptureMouse.Location = new System.Drawing.Point(0, 170);
            this.labelCaptureMouse.Name = "labelCaptureMouse";
            this.labelCaptureMouse.Size = new System.Drawing.Size(352, 23);
            this.labelCaptureMouse.TabIndex = 2;
            this.labelCaptureMouse.Text = "U=1.00mV T=100mS";
            this.labelCaptureMouse.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelCaptureMouse.Visible = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Info;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTextBox1.Location = new System.Drawing.Point(0, 25);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(352, 145);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // FormAnomal_R
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(608, 458);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAnomal_R";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Распознавание PQRST-комплекса";
            this.Load += new System.EventHandler(this.FormAnomal_R_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormAnomal_R_Paint);
            this.Shown += new System.EventHandler(this.FormAnomal_R_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormAnomal_R_FormClosed);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.panelEditRecords.ResumeLayout(false);
            this.panelEditRecords.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton ButtonAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label labelCaptureMouse;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.ToolStripSplitButton SplitButtonView;
        private System.Windows.Forms.ToolStripMenuItem сеткаМмToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem линияToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сглаженнаяToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem обычнаяToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem исходнаяToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem данныеНаЭкранеToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem бесконфликтноеПероToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem равномерноToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вЭкранИзменяяАмплToolStripMenuItem;
        private System.Windows.Forms.Label LabelResultComp;
        private System.Windows.Forms.Label Label1;
        private System.Windows.Forms.ToolStripButton ButtonDispBaseECG;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton ButtonEditRecords;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel LabelRegimEditView;
        private System.Windows.Forms.Panel panelEditRecords;
        private System.Windows.Forms.Label labelAllRecInBase;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelCurrentEditRec;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonNumberRecNext;
        private System.Windows.Forms.Button buttonNumberRecPrev;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonDeleteRecord;
        private System.Windows.Forms.ToolStripComboBox ComboBoxAmplif;
        private System.Windows.Forms.ToolStripButton toolStripButtonReplace;
        private System.Windows.Forms.Button buttonFindRemoveDoubleObjects;
    }
}
