using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Главное окно программы: MDI-контейнер, в меню которого встраиваются меню дочерних окон.
  /// </summary>
  public class FormMain:Form {
	public FormMain() => InitializeComponent();

	void выходToolStripMenuItem_Click(object sender, EventArgs e) => Close();

	/// <summary>
	/// Файл → «Загрузить ЭКГ с FTP-сервера»: пароль FTP, выбор и прием записи в WorkDirectory + "tempftp.dat".
	/// </summary>
	void загрузитьЭКГсFTPСервераToolStripMenuItem_Click(object sender, EventArgs e) {
	  FormPasswFTP fPassw = new FormPasswFTP();
	  fPassw.sPassw = SettingApp.set.FtpPassword;
	  if(fPassw.ShowDialog(this) != DialogResult.OK) return;
	  WebDataBase.FormWebData fWeb = new WebDataBase.FormWebData(SettingApp.set.FtpServer,SettingApp.set.FtpDir,SettingApp.set.FtpUser,fPassw.sPassw,
		SettingApp.WorkDirectory,SettingApp.set.FtpTimeWait,SettingApp.set.flFtpProxy,SettingApp.set.flFtpProxyFromIE,
		SettingApp.set.FtpProxyHost,SettingApp.set.FtpProxyUser,SettingApp.set.FtpProxyPassw,SettingApp.set.FtpProxyPort.ToString());
	  if(fWeb.ShowDialog(this) == DialogResult.OK) {
		// TODO(viewer): open SettingApp.WorkDirectory + "tempftp.dat" in DrawECG1 once the viewer is in the build.
	  }
	}

	void атрибутыЭКГToolStripMenuItem_Click(object sender, EventArgs e) {
	  using(CentralClinic f = new CentralClinic()) f.ShowDialog(this);
	}

	void FormMain_FormClosed(object sender, FormClosedEventArgs e) => SettingApp.SettingAppSave();

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  menuStrip1 = new MenuStrip();
	  файлToolStripMenuItem = new ToolStripMenuItem();
	  загрузитьЭКГсFTPСервераToolStripMenuItem = new ToolStripMenuItem();
	  выходToolStripMenuItem = new ToolStripMenuItem();
	  печатьToolStripMenuItem = new ToolStripMenuItem();
	  настройкиToolStripMenuItem = new ToolStripMenuItem();
	  атрибутыЭКГToolStripMenuItem = new ToolStripMenuItem();
	  menuStrip1.SuspendLayout();
	  SuspendLayout();
	  menuStrip1.Items.AddRange(new ToolStripItem[] { файлToolStripMenuItem, печатьToolStripMenuItem, настройкиToolStripMenuItem });
	  menuStrip1.Location = new Point(0,0);
	  menuStrip1.Name = "menuStrip1";
	  menuStrip1.Size = new Size(1024,24);
	  menuStrip1.TabIndex = 0;
	  файлToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { загрузитьЭКГсFTPСервераToolStripMenuItem, выходToolStripMenuItem });
	  файлToolStripMenuItem.Name = "файлToolStripMenuItem";
	  файлToolStripMenuItem.Text = "Файл";
	  загрузитьЭКГсFTPСервераToolStripMenuItem.Name = "загрузитьЭКГсFTPСервераToolStripMenuItem";
	  загрузитьЭКГсFTPСервераToolStripMenuItem.Text = "Загрузить ЭКГ с FTP-сервера";
	  загрузитьЭКГсFTPСервераToolStripMenuItem.Click += new EventHandler(загрузитьЭКГсFTPСервераToolStripMenuItem_Click);
	  выходToolStripMenuItem.Name = "выходToolStripMenuItem";
	  выходToolStripMenuItem.Text = "Выход";
	  выходToolStripMenuItem.Click += new EventHandler(выходToolStripMenuItem_Click);
	  печатьToolStripMenuItem.Name = "печатьToolStripMenuItem";
	  печатьToolStripMenuItem.Text = "Печать";
	  настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
	  настройкиToolStripMenuItem.Text = "Настройки";
	  настройкиToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { атрибутыЭКГToolStripMenuItem });
	  атрибутыЭКГToolStripMenuItem.Name = "атрибутыЭКГToolStripMenuItem";
	  атрибутыЭКГToolStripMenuItem.Text = "Атрибуты ЭКГ";
	  атрибутыЭКГToolStripMenuItem.Click += new EventHandler(атрибутыЭКГToolStripMenuItem_Click);
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  ClientSize = new Size(1024,720);
	  Controls.Add(menuStrip1);
	  IsMdiContainer = true;
	  MainMenuStrip = menuStrip1;
	  Name = "FormMain";
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "ЭКГ";
	  WindowState = FormWindowState.Maximized;
	  FormClosed += new FormClosedEventHandler(FormMain_FormClosed);
	  menuStrip1.ResumeLayout(false);
	  menuStrip1.PerformLayout();
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	MenuStrip menuStrip1;
	ToolStripMenuItem файлToolStripMenuItem;
	ToolStripMenuItem загрузитьЭКГсFTPСервераToolStripMenuItem;
	ToolStripMenuItem выходToolStripMenuItem;
	ToolStripMenuItem печатьToolStripMenuItem;
	ToolStripMenuItem настройкиToolStripMenuItem;
	ToolStripMenuItem атрибутыЭКГToolStripMenuItem;
  }
}
