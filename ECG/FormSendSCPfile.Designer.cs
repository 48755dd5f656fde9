namespace ECG
{
	partial class FormSendSCPfile
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.LabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.labelNamePatient = new System.Windows.Forms.Label();
			this.buttonSendCurrentFiles = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxNameDoctor = new System.Windows.Forms.TextBox();
			this.buttonCreateFiles = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.buttonSendFilesFromDir = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
			this.LabelStatus} );
			this.statusStrip1.Location = new System.Drawing.Point( 0, 240 );
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size( 748, 22 );
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// LabelStatus
			// 
			this.LabelStatus.AutoSize = false;
			this.LabelStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.LabelStatus.Name = "LabelStatus";
			this.LabelStatus.Size = new System.Drawing.Size( 495, 17 );
			this.LabelStatus.Text = "Готово";
			this.LabelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 13, 28 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 53, 13 );
			this.label1.TabIndex = 2;
			this.label1.Text = "Пациент:";
			// 
			// labelNamePatient
			// 
			this.labelNamePatient.AutoSize = true;
			this.labelNamePatient.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ) );
			this.labelNamePatient.Location = new System.Drawing.Point( 73, 27 );
			this.labelNamePatient.Name = "labelNamePatient";
			this.labelNamePatient.Size = new System.Drawing.Size( 70, 16 );
			this.labelNamePatient.TabIndex = 3;
			this.labelNamePatient.Text = "пациент";
			// 
			// buttonSendCurrentFiles
			// 
			this.buttonSendCurrentFiles.Enabled = false;
			this.buttonSendCurrentFiles.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ) );
			this.buttonSendCurrentFiles.ForeColor = System.Drawing.Color.Black;
			this.buttonSendCurrentFiles.Location = new System.Drawing.Point( 482, 137 );
			this.buttonSendCurrentFiles.Name = "buttonSendCurrentFiles";
			this.buttonSendCurrentFiles.Size = new System.Drawing.Size( 216, 33 );
			this.buttonSendCurrentFiles.TabIndex = 4;
			this.buttonSendCurrentFiles.Text = "Передать файлы текущего пациента";
			this.buttonSendCurrentFiles.UseVisualStyleBackColor = true;
			this.buttonSendCurrentFiles.Click += new System.EventHandler( this.buttonSendCurrentFiles_Click );
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point( 158, 82 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 34, 13 );
			this.label3.TabIndex = 5;
			this.label3.Text = "Врач:";
			// 
			// textBoxNameDoctor
			// 
			this.textBoxNameDoctor.Location = new System.Drawing.Point( 198, 75 );
			this.textBoxNameDoctor.Name = "textBoxNameDoctor";
			this.textBoxNameDoctor.Size = new System.Drawing.Size( 298, 20 );
			this.textBoxNameDoctor.TabIndex = 6;
			// 
			// buttonCreateFiles
			// 
			this.buttonCreateFiles.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ) );
			this.buttonCreateFiles.ForeColor = System.Drawing.Color.Black;
			this.buttonCreateFiles.Location = new System.Drawing.Point( 162, 151 );
			this.buttonCreateFiles.Name = "buttonCreateFiles";
			this.buttonCreateFiles.Size = new System.Drawing.Size( 245, 33 );
			this.buttonCreateFiles.TabIndex = 7;
			this.buttonCreateFiles.Text = "Создать файлы для передачи";
			this.buttonCreateFiles.UseVisualStyleBackColor = true;
			this.buttonCreateFiles.Click += new System.EventHandler( this.buttonCreateFiles_Click );
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.SelectedPath = "C:\\";
			// 
			// buttonSendFilesFromDir
			// 
			this.buttonSendFilesFromDir.Location = new System.Drawing.Point( 482, 191 );
			this.buttonSendFilesFromDir.Name = "buttonSendFilesFromDir";
			this.buttonSendFilesFromDir.Size = new System.Drawing.Size( 216, 33 );
			this.buttonSendFilesFromDir.TabIndex = 8;
			this.buttonSendFilesFromDir.Text = "Передать готовые файлы из...";
			this.buttonSendFilesFromDir.UseVisualStyleBackColor = true;
			this.buttonSendFilesFromDir.Click += new System.EventHandler( this.buttonSendFilesFromDir_Click );
			// 
			// FormSendSCPfile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 748, 262 );
			this.Controls.Add( this.buttonSendFilesFromDir );
			this.Controls.Add( this.buttonCreateFiles );
			this.Controls.Add( this.textBoxNameDoctor );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.buttonSendCurrentFiles );
			this.Controls.Add( this.labelNamePatient );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.statusStrip1 );
			this.Name = "FormSendSCPfile";
			this.Text = "Передача ЭКГ в виде SCP and hl7";
			this.Load += new System.EventHandler( this.FormSendSCPfile_Load );
			this.statusStrip1.ResumeLayout( false );
			this.statusStrip1.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel LabelStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelNamePatient;
		private System.Windows.Forms.Button buttonSendCurrentFiles;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxNameDoctor;
		private System.Windows.Forms.Button buttonCreateFiles;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Button buttonSendFilesFromDir;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
