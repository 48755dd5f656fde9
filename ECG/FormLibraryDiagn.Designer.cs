namespace ECG
{
    partial class FormLibraryDiagn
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLibraryDiagn));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonNewRecord = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAddRecord = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonDeleteRecord = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTextBoxKey = new System.Windows.Forms.ToolStripTextBox();
            this.TextBoxTermin = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonDelTermin = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonAddTermin = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.richTextBoxShow = new System.Windows.Forms.RichTextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxTermin = new System.Windows.Forms.ListBox();
            this.buttonInsertTermin = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.фразыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.создатьНовуюФразуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьФразуВБазуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.удалитьВыбраннуюФразуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.терминыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьТерминВБазуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.вставитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.экспортИмпортToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemImportDisk = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemImportWeb = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripButtonNewRecord,
            this.toolStripSeparator2,
            this.toolStripButtonAddRecord,
            this.toolStripSeparator3,
            this.toolStripButtonDeleteRecord,
            this.toolStripSeparator1,
            this.toolStripSeparator4,
            this.toolStripLabel2,
            this.toolStripTextBoxKey,
            this.TextBoxTermin,
            this.toolStripSeparator6,
            this.ButtonDelTermin,
            this.toolStripSeparator5,
            this.ButtonAddTermin,
            this.toolStripSeparator7,
            this.toolStripSeparator8,
            this.toolStripLabel3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(790, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new System.Drawing.Font("Times New Roman", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(96, 22);
            this.toolStripLabel1.Text = "Набор фраз:";
            // 
            // toolStripButtonNewRecord
            // 
            this.toolStripButtonNewRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNewRecord.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNewRecord.Image")));
            this.toolStripButtonNewRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNewRecord.Name = "toolStripButtonNewRecord";
            this.toolStripButtonNewRecord.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonNewRecord.ToolTipText = "Создать новую фразу(Ctrl+N)";
            this.toolStripButtonNewRecord.Click += new System.EventHandler(this.toolStripButtonNewRecord_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonAddRecord
            // 
            this.toolStripButtonAddRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddRecord.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAddRecord.Image")));
            this.toolStripButtonAddRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddRecord.Name = "toolStripButtonAddRecord";
            this.toolStripButtonAddRecord.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonAddRecord.Text = "Добавить фразу";
            this.toolStripButtonAddRecord.ToolTipText = "Добавить(перезаписать) текст в базу фраз(Ctrl+W)";
            this.toolStripButtonAddRecord.Click += new System.EventHandler(this.toolStripButtonAddRecord_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonDeleteRecord
            // 
            this.toolStripButtonDeleteRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDeleteRecord.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDeleteRecord.Image")));
            this.toolStripButtonDeleteRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDeleteRecord.Name = "toolStripButtonDeleteRecord";
            this.toolStripButtonDeleteRecord.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonDeleteRecord.Text = "Удал. фразу";
            this.toolStripButtonDeleteRecord.ToolTipText = "Удалить выбранный текст из базы(Ctrl+D)";
            this.toolStripButtonDeleteRecord.Click += new System.EventHandler(this.toolStripButtonDeleteRecord_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(69, 22);
            this.toolStripLabel2.Text = "Код фразы:";
            // 
            // toolStripTextBoxKey
            // 
            this.toolStripTextBoxKey.AutoSize = false;
            this.toolStripTextBoxKey.MaxLength = 32;
            this.toolStripTextBoxKey.Name = "toolStripTextBoxKey";
            this.toolStripTextBoxKey.Size = new System.Drawing.Size(100, 23);
            // 
            // TextBoxTermin
            // 
            this.TextBoxTermin.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.TextBoxTermin.AutoSize = false;
            this.TextBoxTermin.Name = "TextBoxTermin";
            this.TextBoxTermin.Size = new System.Drawing.Size(256, 23);
            this.TextBoxTermin.ToolTipText = "Текст нового термина";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // ButtonDelTermin
            // 
            this.ButtonDelTermin.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ButtonDelTermin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonDelTermin.Image = ((System.Drawing.Image)(resources.GetObject("ButtonDelTermin.Image")));
            this.ButtonDelTermin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonDelTermin.Name = "ButtonDelTermin";
            this.ButtonDelTermin.Size = new System.Drawing.Size(23, 22);
            this.ButtonDelTermin.ToolTipText = "Удалить выбраный термин(Ctrl+K)";
            this.ButtonDelTermin.Click += new System.EventHandler(this.ButtonDelTermin_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // ButtonAddTermin
            // 
            this.ButtonAddTermin.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ButtonAddTermin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonAddTermin.Image = ((System.Drawing.Image)(resources.GetObject("ButtonAddTermin.Image")));
            this.ButtonAddTermin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonAddTermin.Name = "ButtonAddTermin";
            this.ButtonAddTermin.Size = new System.Drawing.Size(23, 22);
            this.ButtonAddTermin.ToolTipText = "Добавить новый термин(Ctrl+P)";
            this.ButtonAddTermin.Click += new System.EventHandler(this.ButtonAddTermin_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabel3.Font = new System.Drawing.Font("Times New Roman", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(132, 19);
            this.toolStripLabel3.Text = "Набор терминов:";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = new System.Drawing.Font("Arial", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic) 
            | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonOK.ForeColor = System.Drawing.Color.Green;
            this.buttonOK.Location = new System.Drawing.Point(110, 316);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(289, 58);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.TabStop = false;
            this.buttonOK.Text = "Добавить текст заключения в отчет";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // richTextBoxShow
            // 
            this.richTextBoxShow.AcceptsTab = true;
            this.richTextBoxShow.BackColor = System.Drawing.SystemColors.Info;
            this.richTextBoxShow.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBoxShow.Location = new System.Drawing.Point(110, 98);
            this.richTextBoxShow.Name = "richTextBoxShow";
            this.richTextBoxShow.Size = new System.Drawing.Size(367, 212);
            this.richTextBoxShow.TabIndex = 1;
            this.richTextBoxShow.Text = "";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.HorizontalScrollbar = true;
            this.listBox1.Location = new System.Drawing.Point(12, 52);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(93, 342);
            this.listBox1.TabIndex = 4;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonCancel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.buttonCancel.Location = new System.Drawing.Point(405, 318);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(108, 56);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 15.75F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic) 
            | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(159, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 24);
            this.label1.TabIndex = 6;
            this.label1.Text = "Заключение.";
            // 
            // listBoxTermin
            // 
            this.listBoxTermin.Dock = System.Windows.Forms.DockStyle.Right;
            this.listBoxTermin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.listBoxTermin.FormattingEnabled = true;
            this.listBoxTermin.HorizontalScrollbar = true;
            this.listBoxTermin.Location = new System.Drawing.Point(533, 49);
            this.listBoxTermin.Name = "listBoxTermin";
            this.listBoxTermin.Size = new System.Drawing.Size(257, 342);
            this.listBoxTermin.Sorted = true;
            this.listBoxTermin.TabIndex = 7;
            // 
            // buttonInsertTermin
            // 
            this.buttonInsertTermin.Image = ((System.Drawing.Image)(resources.GetObject("buttonInsertTermin.Image")));
            this.buttonInsertTermin.Location = new System.Drawing.Point(482, 192);
            this.buttonInsertTermin.Name = "buttonInsertTermin";
            this.buttonInsertTermin.Size = new System.Drawing.Size(42, 40);
            this.buttonInsertTermin.TabIndex = 8;
            this.toolTip1.SetToolTip(this.buttonInsertTermin, "Вставить термин в текст заключения(Ctrl+Left)");
            this.buttonInsertTermin.UseVisualStyleBackColor = true;
            this.buttonInsertTermin.Click += new System.EventHandler(this.buttonInsertTermin_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.фразыToolStripMenuItem,
            this.терминыToolStripMenuItem,
            this.экспортИмпортToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(790, 24);
            this.menuStrip1.TabIndex = 9;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // фразыToolStripMenuItem
            // 
            this.фразыToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.создатьНовуюФразуToolStripMenuItem,
            this.добавитьФразуВБазуToolStripMenuItem,
            this.удалитьВыбраннуюФразуToolStripMenuItem});
            this.фразыToolStripMenuItem.Name = "фразыToolStripMenuItem";
            this.фразыToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.фразыToolStripMenuItem.Text = "Фразы";
            // 
            // создатьНовуюФразуToolStripMenuItem
            // 
            this.создатьНовуюФразуToolStripMenuItem.Name = "создатьНовуюФразуToolStripMenuItem";
            this.создатьНовуюФразуToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
            this.создатьНовуюФразуToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.создатьНовуюФразуToolStripMenuItem.Text = "Создать новую фразу";
            this.создатьНовуюФразуToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonNewRecord_Click);
            // 
            // добавитьФразуВБазуToolStripMenuItem
            // 
            this.добавитьФразуВБазуToolStripMenuItem.Name = "добавитьФразуВБазуToolStripMenuItem";
            this.добавитьФразуВБазуToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.W | System.Windows.Forms.Keys.Control)));
            this.добавитьФразуВБазуToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.добавитьФразуВБазуToolStripMenuItem.Text = "Добавить фразу в базу";
            this.добавитьФразуВБазуToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonAddRecord_Click);
            // 
            // удалитьВыбраннуюФразуToolStripMenuItem
            // 
            this.удалитьВыбраннуюФразуToolStripMenuItem.Name = "удалитьВыбраннуюФразуToolStripMenuItem";
            this.удалитьВыбраннуюФразуToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control)));
            this.удалитьВыбраннуюФразуToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.удалитьВыбраннуюФразуToolStripMenuItem.Text = "Удалить выбранную фразу";
            this.удалитьВыбраннуюФразуToolStripMenuItem.Click += new System.EventHandler(this.toolStripButtonDeleteRecord_Click);
            // 
            // терминыToolStripMenuItem
            // 
            this.терминыToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.добавитьТерминВБазуToolStripMenuItem,
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem,
            this.вставитьToolStripMenuItem});
            this.терминыToolStripMenuItem.Name = "терминыToolStripMenuItem";
            this.терминыToolStripMenuItem.Size = new System.Drawing.Size(71, 20);
            this.терминыToolStripMenuItem.Text = "Термины";
            // 
            // добавитьТерминВБазуToolStripMenuItem
            // 
            this.добавитьТерминВБазуToolStripMenuItem.Name = "добавитьТерминВБазуToolStripMenuItem";
            this.добавитьТерминВБазуToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control)));
            this.добавитьТерминВБазуToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.добавитьТерминВБазуToolStripMenuItem.Text = "Добавить термин в базу";
            this.добавитьТерминВБазуToolStripMenuItem.Click += new System.EventHandler(this.ButtonAddTermin_Click);
            // 
            // удалитьВыбранныйТерминИзБазыToolStripMenuItem
            // 
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem.Name = "удалитьВыбранныйТерминИзБазыToolStripMenuItem";
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.K | System.Windows.Forms.Keys.Control)));
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem.Text = "Удалить выбранный термин из базы";
            this.удалитьВыбранныйТерминИзБазыToolStripMenuItem.Click += new System.EventHandler(this.ButtonDelTermin_Click);
            // 
            // вставитьToolStripMenuItem
            // 
            this.вставитьToolStripMenuItem.Name = "вставитьToolStripMenuItem";
            this.вставитьToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.вставитьToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.вставитьToolStripMenuItem.Text = "Вставить термин в текст";
            this.вставитьToolStripMenuItem.Click += new System.EventHandler(this.buttonInsertTermin_Click);
            // 
            // экспортИмпортToolStripMenuItem
            // 
            this.экспортИмпортToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemImportDisk,
            this.MenuItemImportWeb,
            this.MenuItemExport});
            this.экспортИмпортToolStripMenuItem.Name = "экспортИмпортToolStripMenuItem";
            this.экспортИмпортToolStripMenuItem.Size = new System.Drawing.Size(117, 20);
            this.экспортИмпортToolStripMenuItem.Text = "Экспорт - импорт";
            // 
            // MenuItemImportDisk
            // 
            this.MenuItemImportDisk.Image = ((System.Drawing.Image)(resources.GetObject("MenuItemImportDisk.Image")));
            this.MenuItemImportDisk.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.MenuItemImportDisk.Name = "MenuItemImportDisk";
            this.MenuItemImportDisk.Size = new System.Drawing.Size(234, 38);
            this.MenuItemImportDisk.Text = "Импортировать с диска";
            this.MenuItemImportDisk.Click += new System.EventHandler(this.MenuItemImportDisk_Click);
            // 
            // MenuItemImportWeb
            // 
            this.MenuItemImportWeb.Image = ((System.Drawing.Image)(resources.GetObject("MenuItemImportWeb.Image")));
            this.MenuItemImportWeb.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.MenuItemImportWeb.Name = "MenuItemImportWeb";
            this.MenuItemImportWeb.Size = new System.Drawing.Size(234, 38);
            this.MenuItemImportWeb.Text = "Импортировать с сервера";
            this.MenuItemImportWeb.Click += new System.EventHandler(this.MenuItemImportWeb_Click);
            // 
            // MenuItemExport
            // 
            this.MenuItemExport.Image = ((System.Drawing.Image)(resources.GetObject("MenuItemExport.Image")));
            this.MenuItemExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.MenuItemExport.Name = "MenuItemExport";
            this.MenuItemExport.Size = new System.Drawing.Size(234, 38);
            this.MenuItemExport.Text = "Экспорт на диск";
            this.MenuItemExport.Click += new System.EventHandler(this.MenuItemExport_Click);
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.SelectedPath = "C:\\";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "\"dat\"";
            this.openFileDialog1.FileName = "Medical_term";
            this.openFileDialog1.Filter = "termin files (*.dat)|*.dat|All files (*.*)|*.*";
            this.openFileDialog1.InitialDirectory = "c:\\";
            // 
            // FormLibraryDiagn
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(790, 399);
            this.Controls.Add(this.buttonInsertTermin);
            this.Controls.Add(this.listBoxTermin);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.richTextBoxShow);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormLibraryDiagn";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Библиотека терминов и фраз.";
            this.Load += new System.EventHandler(this.FormLibraryDiagn_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RichTextBox richTextBoxShow;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddRecord;
        private System.Windows.Forms.ToolStripButton toolStripButtonDeleteRecord;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxKey;
        private System.Windows.Forms.ToolStripButton toolStripButtonNewRecord;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ListBox listBoxTermin;
        private System.Windows.Forms.ToolStripButton ButtonAddTermin;
        private System.Windows.Forms.ToolStripButton ButtonDelTermin;
        private System.Windows.Forms.ToolStripTextBox TextBoxTermin;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.Button buttonInsertTermin;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem фразыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem создатьНовуюФразуToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem добавитьФразуВБазуToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem удалитьВыбраннуюФразуToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem терминыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem добавитьТерминВБазуToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem удалитьВыбранныйТерминИзБазыToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem вставитьToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem экспортИмпортToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuItemImportDisk;
        private System.Windows.Forms.ToolStripMenuItem MenuItemImportWeb;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExport;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
