namespace WebDataBase
{
    partial class FormWebData
    {
        /// <summary>
        /// Контейнер компонентов формы
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освобождение используемых ресурсов
        /// </summary>
        /// <param name="disposing">true, если управляемые ресурсы должны быть освобождены</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWebData));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.dataSet1 = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumnName = new System.Data.DataColumn();
            this.dataColumnSex = new System.Data.DataColumn();
            this.dataColumnBirth = new System.Data.DataColumn();
            this.dataColumnClinic = new System.Data.DataColumn();
            this.dataColumnDateWr = new System.Data.DataColumn();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.buttonGetFromFtp = new System.Windows.Forms.Button();
            this.textBoxError = new System.Windows.Forms.TextBox();
            this.timerControlTimeOut = new System.Windows.Forms.Timer(this.components);
            this.labelReciveBytes = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.webClient1 = new System.Net.WebClient();
            this.buttonStopRecive = new System.Windows.Forms.Button();
            this.buttonDeleteFile = new System.Windows.Forms.Button();
            this.dataColumn1 = new System.Data.DataColumn();
            this.фИОDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.полDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.рождDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.клиникаDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.запDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.размерDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 372);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.statusStrip1.Size = new System.Drawing.Size(877, 32);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusLabel1
            // 
            this.StatusLabel1.AutoSize = false;
            this.StatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.StatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusLabel1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.StatusLabel1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.StatusLabel1.Name = "StatusLabel1";
            this.StatusLabel1.Size = new System.Drawing.Size(620, 27);
            this.StatusLabel1.Text = "Готов";
            this.StatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 26);
            this.toolStripProgressBar1.Step = 1;
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumnName,
            this.dataColumnSex,
            this.dataColumnBirth,
            this.dataColumnClinic,
            this.dataColumnDateWr,
            this.dataColumn1});
            this.dataTable1.TableName = "Table1";
            // 
            // dataColumnName
            // 
            this.dataColumnName.ColumnName = "ФИО";
            // 
            // dataColumnSex
            // 
            this.dataColumnSex.ColumnName = "Пол";
            // 
            // dataColumnBirth
            // 
            this.dataColumnBirth.ColumnName = "Рожд.";
            // 
            // dataColumnClinic
            // 
            this.dataColumnClinic.ColumnName = "Клиника";
            // 
            // dataColumnDateWr
            // 
            this.dataColumnDateWr.ColumnName = "Зап.";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.фИОDataGridViewTextBoxColumn,
            this.полDataGridViewTextBoxColumn,
            this.рождDataGridViewTextBoxColumn,
            this.клиникаDataGridViewTextBoxColumn,
            this.запDataGridViewTextBoxColumn,
            this.размерDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.bindingSource1;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(711, 340);
            this.dataGridView1.TabIndex = 4;
            this.dataGridView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseDoubleClick);
            // 
            // bindingSource1
            // 
            this.bindingSource1.DataMember = "Table1";
            this.bindingSource1.DataSource = this.dataSet1;
            // 
            // buttonGetFromFtp
            // 
            this.buttonGetFromFtp.BackColor = System.Drawing.SystemColors.Control;
            this.buttonGetFromFtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonGetFromFtp.Image = ((System.Drawing.Image)(resources.GetObject("buttonGetFromFtp.Image")));
            this.buttonGetFromFtp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonGetFromFtp.Location = new System.Drawing.Point(717, 166);
            this.buttonGetFromFtp.Name = "buttonGetFromFtp";
            this.buttonGetFromFtp.Size = new System.Drawing.Size(139, 135);
            this.buttonGetFromFtp.TabIndex = 5;
            this.buttonGetFromFtp.Text = "Получить ЭКГ";
            this.buttonGetFromFtp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.buttonGetFromFtp, "Получить файл с сервера FTP");
            this.buttonGetFromFtp.UseVisualStyleBackColor = true;
            this.buttonGetFromFtp.Click += new System.EventHandler(this.buttonGetFromFtp_Click);
            // 
            // textBoxError
            // 
            this.textBoxError.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBoxError.Location = new System.Drawing.Point(0, 336);
            this.textBoxError.Multiline = true;
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.Size = new System.Drawing.Size(877, 36);
            this.textBoxError.TabIndex = 6;
            this.textBoxError.Visible = false;
            // 
            // timerControlTimeOut
            // 
            this.timerControlTimeOut.Interval = 1000;
            this.timerControlTimeOut.Tick += new System.EventHandler(this.timerControlTimeOut_Tick);
            // 
            // labelReciveBytes
            // 
            this.labelReciveBytes.AutoSize = true;
            this.labelReciveBytes.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelReciveBytes.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelReciveBytes.Location = new System.Drawing.Point(767, 35);
            this.labelReciveBytes.Name = "labelReciveBytes";
            this.labelReciveBytes.Size = new System.Drawing.Size(17, 19);
            this.labelReciveBytes.TabIndex = 12;
            this.labelReciveBytes.Text = "0";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label5.ForeColor = System.Drawing.Color.Navy;
            this.label5.Location = new System.Drawing.Point(759, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(110, 16);
            this.label5.TabIndex = 11;
            this.label5.Text = "Получено байт:";
            // 
            // webClient1
            // 
            this.webClient1.BaseAddress = "";
            this.webClient1.CachePolicy = null;
            this.webClient1.Credentials = null;
            this.webClient1.UseDefaultCredentials = false;
            this.webClient1.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.webClient1_DownloadFileCompleted_1);
            this.webClient1.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(this.webClient1_DownloadProgressChanged_1);
            // 
            // buttonStopRecive
            // 
            this.buttonStopRecive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonStopRecive.Location = new System.Drawing.Point(717, 307);
            this.buttonStopRecive.Name = "buttonStopRecive";
            this.buttonStopRecive.Size = new System.Drawing.Size(139, 23);
            this.buttonStopRecive.TabIndex = 13;
            this.buttonStopRecive.Text = "Стоп приема";
            this.buttonStopRecive.UseVisualStyleBackColor = true;
            this.buttonStopRecive.Visible = false;
            this.buttonStopRecive.Click += new System.EventHandler(this.buttonStopRecive_Click);
            // 
            // buttonDeleteFile
            // 
            this.buttonDeleteFile.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeleteFile.Image")));
            this.buttonDeleteFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDeleteFile.Location = new System.Drawing.Point(717, 119);
            this.buttonDeleteFile.Name = "buttonDeleteFile";
            this.buttonDeleteFile.Size = new System.Drawing.Size(111, 23);
            this.buttonDeleteFile.TabIndex = 14;
            this.buttonDeleteFile.Text = "Удалить файл";
            this.buttonDeleteFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonDeleteFile.UseVisualStyleBackColor = true;
            this.buttonDeleteFile.Click += new System.EventHandler(this.buttonDeleteFile_Click);
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "Размер";
            this.dataColumn1.DataType = typeof(long);
            // 
            // фИОDataGridViewTextBoxColumn
            // 
            this.фИОDataGridViewTextBoxColumn.DataPropertyName = "ФИО";
            this.фИОDataGridViewTextBoxColumn.HeaderText = "ФИО";
            this.фИОDataGridViewTextBoxColumn.Name = "фИОDataGridViewTextBoxColumn";
            this.фИОDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // полDataGridViewTextBoxColumn
            // 
            this.полDataGridViewTextBoxColumn.DataPropertyName = "Пол";
            this.полDataGridViewTextBoxColumn.HeaderText = "Пол";
            this.полDataGridViewTextBoxColumn.Name = "полDataGridViewTextBoxColumn";
            this.полDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // рождDataGridViewTextBoxColumn
            // 
            this.рождDataGridViewTextBoxColumn.DataPropertyName = "Рожд.";
            this.рождDataGridViewTextBoxColumn.HeaderText = "Рожд.";
            this.рождDataGridViewTextBoxColumn.Name = "рождDataGridViewTextBoxColumn";
            this.рождDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // клиникаDataGridViewTextBoxColumn
            // 
            this.клиникаDataGridViewTextBoxColumn.DataPropertyName = "Клиника";
            this.клиникаDataGridViewTextBoxColumn.HeaderText = "Клиника";
            this.клиникаDataGridViewTextBoxColumn.Name = "клиникаDataGridViewTextBoxColumn";
            this.клиникаDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // запDataGridViewTextBoxColumn
            // 
            this.запDataGridViewTextBoxColumn.DataPropertyName = "Зап.";
            this.запDataGridViewTextBoxColumn.HeaderText = "Зап.";
            this.запDataGridViewTextBoxColumn.Name = "запDataGridViewTextBoxColumn";
            this.запDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // размерDataGridViewTextBoxColumn
            // 
            this.размерDataGridViewTextBoxColumn.DataPropertyName = "Размер";
            this.размерDataGridViewTextBoxColumn.HeaderText = "Размер";
            this.размерDataGridViewTextBoxColumn.Name = "размерDataGridViewTextBoxColumn";
            this.размерDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // FormWebData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(877, 404);
            this.Controls.Add(this.buttonDeleteFile);
            this.Controls.Add(this.buttonStopRecive);
            this.Controls.Add(this.labelReciveBytes);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxError);
            this.Controls.Add(this.buttonGetFromFtp);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWebData";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "База данных пациентов на FTP-сервере";
            this.Load += new System.EventHandler(this.FormWebData_Load);
            this.Shown += new System.EventHandler(this.FormWebData_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormWebData_FormClosed);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel1;
        private System.Data.DataSet dataSet1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.BindingSource bindingSource1;
        private System.Windows.Forms.Button buttonGetFromFtp;
        private System.Data.DataTable dataTable1;
        private System.Data.DataColumn dataColumnName;
        private System.Windows.Forms.TextBox textBoxError;
        private System.Data.DataColumn dataColumnSex;
        private System.Data.DataColumn dataColumnBirth;
        private System.Data.DataColumn dataColumnClinic;
        private System.Data.DataColumn dataColumnDateWr;
        private System.Windows.Forms.Timer timerControlTimeOut;
        private System.Windows.Forms.Label labelReciveBytes;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Net.WebClient webClient1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.Button buttonStopRecive;
        private System.Windows.Forms.Button buttonDeleteFile;
        private System.Data.DataColumn dataColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn фИОDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn полDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn рождDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn клиникаDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn запDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn размерDataGridViewTextBoxColumn;
    }
}
