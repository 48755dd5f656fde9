using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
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
		OpenECG(SettingApp.WorkDirectory + "tempftp.dat");
	  }
	}

	/// <summary>
	/// Файл → «Новая запись ЭКГ»: прием с кардиографа в дочернем окне. Порт - найденный поиском
	/// SearchComPort, иначе порт из настроек (NameComPortTM).
	/// </summary>
	void новаяЗаписьЭКГToolStripMenuItem_Click(object sender, EventArgs e) {
	  FormNewRecordECG f = new FormNewRecordECG();
	  f.sNameCurrentPort = DataConvert.SearchComPort.SearchNameCurrentPort() ?? SettingApp.set.NameComPortTM;
	  f.EndInput += (s, a) => {
		string sFile = ((FormNewRecordECG)s).PathWriteFile;
		if(!string.IsNullOrEmpty(sFile)) OpenECG(sFile);
	  };
	  // Mono's MDI menu merge throws when it takes back a menu holding combo boxes (it casts every
	  // item to ToolStripMenuItem), so under Mono the window keeps its own menu.
	  if(Type.GetType("Mono.Runtime") != null) f.MainMenuStrip.AllowMerge = false;
	  f.MdiParent = this;
	  f.Show();
	}

	/// <summary>
	/// Файл → «Статистика ЭКГ»: базы пациентов рядом с текущей, названия патологий из pathologies.xml.
	/// </summary>
	void статистикаЭКГToolStripMenuItem_Click(object sender, EventArgs e) {
	  FormStatist fStat = new FormStatist(SettingApp.set.Lang,SettingApp.set.DataBasePath,SettingApp.set.CentralClinic,
		Path.Combine(SettingApp.WorkDirectory,"pathologies.xml"));
	  fStat.MdiParent = this;
	  fStat.Show();
	}

	void атрибутыЭКГToolStripMenuItem_Click(object sender, EventArgs e) {
	  using(CentralClinic f = new CentralClinic()) f.ShowDialog(this);
	}

	FormDB formDB;

	/// <summary>
	/// База данных пациентов (немодальное окно, одно). Выбранная запись (OK, двойной щелчок, Enter)
	/// возвращается в FullPathFile.
	/// </summary>
	void базаДанныхПациентовToolStripMenuItem_Click(object sender, EventArgs e) {
	  if(formDB != null && !formDB.IsDisposed) {
		formDB.Activate();
		return;
	  }
	  formDB = new FormDB();
	  formDB.FormClosed += (s, a) => {
		FormDB f = (FormDB)s;
		if(f.result)
		  OpenECG(f.FullPathFile);
	  };
	  formDB.Show(this);
	}

	/// <summary>
	/// Импорт старых записей (.std, .tlc) из выбранной папки в текущую БД; затем база данных
	/// пациентов открывается заново с обновлённым списком.
	/// </summary>
	void импортЗаписейЭКГToolStripMenuItem_Click(object sender, EventArgs e) {
	  using(FolderBrowserDialog dlg = new FolderBrowserDialog()) {
		dlg.Description = "Папка с записями ЭКГ (.std, .tlc)";
		if(dlg.ShowDialog(this) != DialogResult.OK)
		  return;
		Cursor = Cursors.WaitCursor;
		int n = new DataBasePatient().ScanDirectoryDB(dlg.SelectedPath,SettingApp.set.DataBasePath);
		Cursor = Cursors.Default;
		if(n < 0)
		  return;
		MessageBox.Show(this,"Импортировано записей: " + n,"Импорт записей ЭКГ",MessageBoxButtons.OK,MessageBoxIcon.Information);
	  }
	  if(formDB != null && !formDB.IsDisposed)
		formDB.Close();
	  базаДанныхПациентовToolStripMenuItem_Click(this,EventArgs.Empty);
	}

	/// <summary>
	/// Просмотр записи ЭКГ: окно DrawECG1 — дочернее MDI-окно главного окна (его размеры берутся из главного окна).
	/// </summary>
	public DrawECG1 OpenECG(string sNameFile) {
	  DrawECG1 f = new DrawECG1();
	  f.sNameFileTemp = sNameFile;
	  // Mono's MDI menu merge throws when it takes back a menu holding combo boxes (gain, paper
	  // speed), so under Mono the viewer keeps its own menu.
	  if(Type.GetType("Mono.Runtime") != null) f.MainMenuStrip.AllowMerge = false;
	  f.MdiParent = this;
	  f.Show();
	  return f;
	}

	/// <summary>
	/// Файл → «Чтение карты памяти»: записи портативного регистратора с карты в базу пациентов.
	/// </summary>
	void чтениеКартыПамятиToolStripMenuItem_Click(object sender, EventArgs e) {
	  FormFileCardReader fCard = new FormFileCardReader(SettingApp.set.SDCardPath,new PatientData.PatientData() { sArterialPressure = "" });
	  fCard.ShowDialog(this);
	}

	void FormMain_FormClosed(object sender, FormClosedEventArgs e) => SettingApp.SettingAppSave();

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  menuStrip1 = new MenuStrip();
	  файлToolStripMenuItem = new ToolStripMenuItem();
	  новаяЗаписьЭКГToolStripMenuItem = new ToolStripMenuItem();
	  загрузитьЭКГсFTPСервераToolStripMenuItem = new ToolStripMenuItem();
	  базаДанныхПациентовToolStripMenuItem = new ToolStripMenuItem();
	  импортЗаписейЭКГToolStripMenuItem = new ToolStripMenuItem();
	  toolStripSeparatorФайл = new ToolStripSeparator();
	  статистикаЭКГToolStripMenuItem = new ToolStripMenuItem();
	  выходToolStripMenuItem = new ToolStripMenuItem();
	  чтениеКартыПамятиToolStripMenuItem = new ToolStripMenuItem();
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
	  файлToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { базаДанныхПациентовToolStripMenuItem, импортЗаписейЭКГToolStripMenuItem, загрузитьЭКГсFTPСервераToolStripMenuItem, чтениеКартыПамятиToolStripMenuItem, статистикаЭКГToolStripMenuItem, toolStripSeparatorФайл, выходToolStripMenuItem });
	  файлToolStripMenuItem.Name = "файлToolStripMenuItem";
	  файлToolStripMenuItem.Text = "Файл";
	  базаДанныхПациентовToolStripMenuItem.Name = "базаДанныхПациентовToolStripMenuItem";
	  базаДанныхПациентовToolStripMenuItem.Text = "База данных пациентов";
	  базаДанныхПациентовToolStripMenuItem.Click += new EventHandler(базаДанныхПациентовToolStripMenuItem_Click);
	  импортЗаписейЭКГToolStripMenuItem.Name = "импортЗаписейЭКГToolStripMenuItem";
	  импортЗаписейЭКГToolStripMenuItem.Text = "Импорт записей ЭКГ …";
	  импортЗаписейЭКГToolStripMenuItem.Click += new EventHandler(импортЗаписейЭКГToolStripMenuItem_Click);
	  toolStripSeparatorФайл.Name = "toolStripSeparatorФайл";
	  загрузитьЭКГсFTPСервераToolStripMenuItem.Name = "загрузитьЭКГсFTPСервераToolStripMenuItem";
	  загрузитьЭКГсFTPСервераToolStripMenuItem.Text = "Загрузить ЭКГ с FTP-сервера";
	  загрузитьЭКГсFTPСервераToolStripMenuItem.Click += new EventHandler(загрузитьЭКГсFTPСервераToolStripMenuItem_Click);
	  файлToolStripMenuItem.DropDownItems.Insert(0,новаяЗаписьЭКГToolStripMenuItem);
	  новаяЗаписьЭКГToolStripMenuItem.Name = "новаяЗаписьЭКГToolStripMenuItem";
	  новаяЗаписьЭКГToolStripMenuItem.Text = "Новая запись ЭКГ";
	  новаяЗаписьЭКГToolStripMenuItem.Click += new EventHandler(новаяЗаписьЭКГToolStripMenuItem_Click);
	  чтениеКартыПамятиToolStripMenuItem.Name = "чтениеКартыПамятиToolStripMenuItem";
	  чтениеКартыПамятиToolStripMenuItem.Text = "Чтение карты памяти";
	  чтениеКартыПамятиToolStripMenuItem.Click += new EventHandler(чтениеКартыПамятиToolStripMenuItem_Click);
	  статистикаЭКГToolStripMenuItem.Name = "статистикаЭКГToolStripMenuItem";
	  статистикаЭКГToolStripMenuItem.Text = "Статистика ЭКГ";
	  статистикаЭКГToolStripMenuItem.Click += new EventHandler(статистикаЭКГToolStripMenuItem_Click);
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
	ToolStripMenuItem новаяЗаписьЭКГToolStripMenuItem;
	ToolStripMenuItem загрузитьЭКГсFTPСервераToolStripMenuItem;
	ToolStripMenuItem базаДанныхПациентовToolStripMenuItem;
	ToolStripMenuItem импортЗаписейЭКГToolStripMenuItem;
	ToolStripSeparator toolStripSeparatorФайл;
	ToolStripMenuItem статистикаЭКГToolStripMenuItem;
	ToolStripMenuItem выходToolStripMenuItem;
	ToolStripMenuItem чтениеКартыПамятиToolStripMenuItem;
	ToolStripMenuItem печатьToolStripMenuItem;
	ToolStripMenuItem настройкиToolStripMenuItem;
	ToolStripMenuItem атрибутыЭКГToolStripMenuItem;
  }
}
