/*
 * Dialog for a patient's data; its properties fill and read the controls and normalise values on
 * the way out. Empty name, clinic and pressure come back as fixed placeholders, and the diagnosis
 * comes back as a code of at most 7 characters. Birth date parts are validated together before
 * reaching the picker, and write-time parts only update a label. Optional rows are shown or hidden
 * from settings, and the remaining rows are packed together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Данные пациента для записи в БД: ФИО, дата рождения, пол, ФАП (клиника), диагноз (код),
  /// ассистент, рост, вес, давление, комментарий. Сам ничего не пишет: вызывающий переносит
  /// значения в PatientData и перезаписывает файл.
  /// </summary>
  public class FormDBwrite:Form {
	/// <summary>
	/// Staged birth date parts; they start equal to the picker's initial date set in the
	/// constructor.
	/// </summary>
	int bornDay = 1, bornMonth = 1, bornYear = 1980;
	int writeYear, writeMonth, writeDay, writeHour, writeMinute;
	ListOfPathology pathologies;

	/// <summary>Номер талона (в заголовок не пишется).</summary>
	public string sNumberTicket = "0";
	/// <summary>Номер терминала (в заголовок не пишется).</summary>
	public string sNumberTerminal = "0";

	public FormDBwrite() {
	  InitializeComponent();
	  string file = Path.Combine(SettingApp.WorkDirectory,"pathologies.xml");
	  if(File.Exists(file))
		pathologies = ListOfPathology.LoadListOfPathologies(file);
	  else {
		pathologies = new ListOfPathology();
		pathologies.LoadDefaultListOfPathologies();
	  }
	  // "нет" at index 0 stands for no diagnosis; sShortDiagn returns it as is and its setter
	  // selects it for empty input.
	  comboBoxDiagn.Items.Add("нет");
	  pathologies.GetPathologies(); // сортирует список по коду
	  comboBoxDiagn.Items.AddRange(pathologies.Pathologies.ToArray());
	  comboBoxDiagn.SelectedIndex = 0;
	  comboBoxGender.SelectedIndex = 0;
	  // Must run after InitializeComponent, which sets MinDate and MaxDate for the picker.
	  dateTimePickerBorn.Value = new DateTime(bornYear,bornMonth,bornDay);
	  ArrangeFields();
	}

	/// <summary>ФИО; пустое — «Пациент» (так читается пустое имя из заголовка), «_» (разделитель в имени папки) заменяется пробелом.</summary>
	public string sNamePatient {
	  get {
		// Replace also covers text that did not come through typing, such as set or pasted text.
		// Example: "  Иванов_И " becomes "Иванов И".
		string s = textBoxName.Text.Replace('_',' ').Trim();
		return s.Length == 0 ? "Пациент" : s;
	  }
	  set => textBoxName.Text = value ?? "";
	}
	/// <summary>
	/// Getters read the picker, so they reflect user edits; setters stage a part and try to apply
	/// all three together.
	/// </summary>
	public int nBornDay { get => dateTimePickerBorn.Value.Day; set { bornDay = value; SetBorn(); } }
	public int nBornMonth { get => dateTimePickerBorn.Value.Month; set { bornMonth = value; SetBorn(); } }
	public int nBornYear { get => dateTimePickerBorn.Value.Year; set { bornYear = value; SetBorn(); } }
	/// <summary>Дата рождения "Г-М-Д" без ведущих нулей, как в имени папки пациента.</summary>
	public string sDateBorn => nBornYear + "-" + nBornMonth + "-" + nBornDay;
	/// <summary>Пол: «М» или «Ж».</summary>
	public string sGender {
	  get => (string)comboBoxGender.SelectedItem;
	  // Any value other than "Ж", null included, selects "М".
	  set => comboBoxGender.SelectedIndex = value == "Ж" ? 1 : 0;
	}
	/// <summary>ФАП (клиника); пустое — «нет», чтобы в имени папки не было пустого поля.</summary>
	public string sClinica {
	  get {
		string s = textBoxClinic.Text.Trim();
		return s.Length == 0 ? "нет" : s;
	  }
	  set => textBoxClinic.Text = value ?? "";
	}
	/// <summary>Код диагноза (не длиннее 7 символов) из списка патологий или «нет».</summary>
	public string sShortDiagn {
	  get {
		Pathology p = comboBoxDiagn.SelectedItem as Pathology;
		// A Pathology item yields its numeric code; otherwise the item is the string "нет" or a
		// value added by the setter.
		string s = p != null ? p.Code.ToString() : (string)comboBoxDiagn.SelectedItem;
		// Example: "ABCDEFGHI" is cut to "ABCDEFG".
		return s.Length > 7 ? s.Substring(0,7) : s;
	  }
	  set {
		int code;
		// TryParse fails on null or empty input, so the lookup is skipped and the branches below
		// decide.
		Pathology p = int.TryParse(value,out code) ? pathologies.GetPathologyByCode(code) : null;
		// An unknown value is appended and selected; each such call appends a new item, even when
		// the same text is already listed.
		if(p != null)
		  comboBoxDiagn.SelectedItem = p;
		else if(string.IsNullOrEmpty(value) || value == "нет")
		  comboBoxDiagn.SelectedIndex = 0;
		else
		  comboBoxDiagn.SelectedIndex = comboBoxDiagn.Items.Add(value);
	  }
	}
	public string sAssistent { get => textBoxAssistent.Text; set => textBoxAssistent.Text = value ?? ""; }
	public string sComment { get => textBoxComment.Text; set => textBoxComment.Text = value ?? ""; }
	public string sHeight { get => textBoxHeight.Text; set => textBoxHeight.Text = value ?? ""; }
	public string sWeight { get => textBoxWeight.Text; set => textBoxWeight.Text = value ?? ""; }
	/// <summary>Артериальное давление; никогда не null, пустое — «неуст.».</summary>
	public string sArterPress {
	  get {
		string s = textBoxPress.Text.Trim();
		return s.Length == 0 ? "неуст." : s;
	  }
	  set => textBoxPress.Text = value ?? "";
	}
	/// <summary>
	/// Each part refreshes the label at once, so parts not yet set show as 0 in between.
	/// </summary>
	public int WriteYear { set { writeYear = value; ShowWriteTime(); } }
	public int WriteMonth { set { writeMonth = value; ShowWriteTime(); } }
	public int WriteDay { set { writeDay = value; ShowWriteTime(); } }
	public int WriteHour { set { writeHour = value; ShowWriteTime(); } }
	public int WriteMinute { set { writeMinute = value; ShowWriteTime(); } }

	/// <summary>Дата рождения ставится, когда три её части вместе дают допустимую дату.</summary>
	void SetBorn() {
	  // Short-circuit order keeps DaysInMonth from ever seeing a month outside 1..12. Example: day
	  // 31 in month 1 applies; then month 2 fails the check and the picker keeps the old date;
	  // then day 28 applies.
	  if(bornYear < dateTimePickerBorn.MinDate.Year || bornYear > dateTimePickerBorn.MaxDate.Year
		 || bornMonth < 1 || bornMonth > 12 || bornDay < 1 || bornDay > DateTime.DaysInMonth(bornYear,bornMonth))
		return;
	  dateTimePickerBorn.Value = new DateTime(bornYear,bornMonth,bornDay);
	}

	/// <summary>
	/// Day, month, hour and minute are padded to two digits, the year is not: day 5, month 3, year
	/// 1980, 9:07 gives "05.03.1980 09:07".
	/// </summary>
	void ShowWriteTime() =>
	  labelWriteTime.Text = string.Format("{0:00}.{1:00}.{2} {3:00}:{4:00}",writeDay,writeMonth,writeYear,writeHour,writeMinute);

	/// <summary>
	/// Необязательные поля (ФАП, ассистент, рост, вес, давление) показываются, только если они
	/// включены в настройках; видимые строки идут подряд.
	/// </summary>
	void ArrangeFields() {
	  // The rows and shown arrays must stay the same length and order, one flag per label/control
	  // pair.
	  Control[][] rows = {
		new Control[] { label1, labelWriteTime }, new Control[] { label2, textBoxName },
		new Control[] { label3, dateTimePickerBorn }, new Control[] { label4, comboBoxGender },
		new Control[] { labelClinic, textBoxClinic }, new Control[] { label5, comboBoxDiagn },
		new Control[] { labelAssistent, textBoxAssistent }, new Control[] { labelHeight, textBoxHeight },
		new Control[] { labelWeight, textBoxWeight }, new Control[] { labelPress, textBoxPress },
		new Control[] { label6, textBoxComment } };
	  bool[] shown = { true, true, true, true, SettingApp.set.flNameFAP, true, SettingApp.set.flNameAssist,
		SettingApp.set.flHeight, SettingApp.set.flWeight, SettingApp.set.flArterialPress, true };
	  // Each visible row takes 30 pixels starting at 14; labels sit 3 pixels lower to line up with
	  // their boxes.
	  int y = 14;
	  for(int i = 0; i < rows.Length; i++) {
		rows[i][0].Visible = rows[i][1].Visible = shown[i];
		if(!shown[i]) continue;
		rows[i][0].Top = y + 3;
		rows[i][1].Top = y;
		y += 30;
	  }
	  // Example: with all five optional rows hidden, six rows remain, y ends at 194, buttons go to
	  // 204 and the client height becomes 254; with all shown, y is 344 and the height 404.
	  buttonOK.Top = buttonCancel.Top = y + 10;
	  ClientSize = new Size(ClientSize.Width,y + 60);
	}

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  label1 = new Label();
	  labelWriteTime = new Label();
	  label2 = new Label();
	  textBoxName = new TextBox();
	  label3 = new Label();
	  dateTimePickerBorn = new DateTimePicker();
	  label4 = new Label();
	  comboBoxGender = new ComboBox();
	  labelClinic = new Label();
	  textBoxClinic = new TextBox();
	  label5 = new Label();
	  comboBoxDiagn = new ComboBox();
	  labelAssistent = new Label();
	  textBoxAssistent = new TextBox();
	  labelHeight = new Label();
	  textBoxHeight = new TextBox();
	  labelWeight = new Label();
	  textBoxWeight = new TextBox();
	  labelPress = new Label();
	  textBoxPress = new TextBox();
	  label6 = new Label();
	  textBoxComment = new TextBox();
	  buttonOK = new Button();
	  buttonCancel = new Button();
	  SuspendLayout();
	  label1.AutoSize = true;
	  label1.Location = new Point(12,17);
	  label1.Name = "label1";
	  label1.Text = "Дата записи:";
	  labelWriteTime.AutoSize = true;
	  labelWriteTime.Font = new Font("Microsoft Sans Serif",8.25f,FontStyle.Bold);
	  labelWriteTime.Location = new Point(150,17);
	  labelWriteTime.Name = "labelWriteTime";
	  labelWriteTime.Size = new Size(260,20);
	  labelWriteTime.Text = "—";
	  label2.AutoSize = true;
	  label2.Location = new Point(12,47);
	  label2.Name = "label2";
	  label2.Text = "Ф.И.О. пациента:";
	  textBoxName.Location = new Point(150,44);
	  textBoxName.MaxLength = 45;
	  textBoxName.Name = "textBoxName";
	  textBoxName.Size = new Size(300,20);
	  textBoxName.TabIndex = 0;
	  textBoxName.KeyPress += new KeyPressEventHandler(textBoxName_KeyPress);
	  label3.AutoSize = true;
	  label3.Location = new Point(12,77);
	  label3.Name = "label3";
	  label3.Text = "Дата рождения:";
	  dateTimePickerBorn.CustomFormat = "dd.MM.yyyy";
	  dateTimePickerBorn.Format = DateTimePickerFormat.Custom;
	  dateTimePickerBorn.Location = new Point(150,74);
	  dateTimePickerBorn.MaxDate = new DateTime(2050,12,31);
	  dateTimePickerBorn.MinDate = new DateTime(1900,1,1);
	  dateTimePickerBorn.Name = "dateTimePickerBorn";
	  dateTimePickerBorn.Size = new Size(120,20);
	  dateTimePickerBorn.TabIndex = 1;
	  label4.AutoSize = true;
	  label4.Location = new Point(12,107);
	  label4.Name = "label4";
	  label4.Text = "Пол:";
	  comboBoxGender.DropDownStyle = ComboBoxStyle.DropDownList;
	  comboBoxGender.Items.AddRange(new object[] { "М", "Ж" });
	  comboBoxGender.Location = new Point(150,104);
	  comboBoxGender.Name = "comboBoxGender";
	  comboBoxGender.Size = new Size(60,21);
	  comboBoxGender.TabIndex = 2;
	  labelClinic.AutoSize = true;
	  labelClinic.Location = new Point(12,137);
	  labelClinic.Name = "labelClinic";
	  labelClinic.Text = "ФАП (клиника):";
	  textBoxClinic.Location = new Point(150,134);
	  textBoxClinic.MaxLength = 29;
	  textBoxClinic.Name = "textBoxClinic";
	  textBoxClinic.Size = new Size(300,20);
	  textBoxClinic.TabIndex = 3;
	  textBoxClinic.Text = "нет";
	  label5.AutoSize = true;
	  label5.Location = new Point(12,167);
	  label5.Name = "label5";
	  label5.Text = "Диагноз (код):";
	  comboBoxDiagn.DropDownStyle = ComboBoxStyle.DropDownList;
	  comboBoxDiagn.Location = new Point(150,164);
	  comboBoxDiagn.Name = "comboBoxDiagn";
	  comboBoxDiagn.Size = new Size(300,21);
	  comboBoxDiagn.TabIndex = 4;
	  labelAssistent.AutoSize = true;
	  labelAssistent.Location = new Point(12,197);
	  labelAssistent.Name = "labelAssistent";
	  labelAssistent.Text = "Ассистент:";
	  textBoxAssistent.Location = new Point(150,194);
	  textBoxAssistent.MaxLength = 29;
	  textBoxAssistent.Name = "textBoxAssistent";
	  textBoxAssistent.Size = new Size(300,20);
	  textBoxAssistent.TabIndex = 5;
	  labelHeight.AutoSize = true;
	  labelHeight.Location = new Point(12,227);
	  labelHeight.Name = "labelHeight";
	  labelHeight.Text = "Рост, см:";
	  textBoxHeight.Location = new Point(150,224);
	  textBoxHeight.MaxLength = 3;
	  textBoxHeight.Name = "textBoxHeight";
	  textBoxHeight.Size = new Size(60,20);
	  textBoxHeight.TabIndex = 6;
	  labelWeight.AutoSize = true;
	  labelWeight.Location = new Point(12,257);
	  labelWeight.Name = "labelWeight";
	  labelWeight.Text = "Вес, кг:";
	  textBoxWeight.Location = new Point(150,254);
	  textBoxWeight.MaxLength = 3;
	  textBoxWeight.Name = "textBoxWeight";
	  textBoxWeight.Size = new Size(60,20);
	  textBoxWeight.TabIndex = 7;
	  labelPress.AutoSize = true;
	  labelPress.Location = new Point(12,287);
	  labelPress.Name = "labelPress";
	  labelPress.Text = "Арт. давление:";
	  textBoxPress.Location = new Point(150,284);
	  textBoxPress.MaxLength = 7;
	  textBoxPress.Name = "textBoxPress";
	  textBoxPress.Size = new Size(100,20);
	  textBoxPress.TabIndex = 8;
	  textBoxPress.Text = "неуст.";
	  label6.AutoSize = true;
	  label6.Location = new Point(12,317);
	  label6.Name = "label6";
	  label6.Text = "Комментарий:";
	  textBoxComment.Location = new Point(150,314);
	  textBoxComment.MaxLength = 198;
	  textBoxComment.Name = "textBoxComment";
	  textBoxComment.Size = new Size(300,20);
	  textBoxComment.TabIndex = 9;
	  buttonOK.DialogResult = DialogResult.OK;
	  buttonOK.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonOK.Location = new Point(150,350);
	  buttonOK.Name = "buttonOK";
	  buttonOK.Size = new Size(99,32);
	  buttonOK.TabIndex = 10;
	  buttonOK.Text = "OK";
	  buttonOK.UseVisualStyleBackColor = true;
	  buttonCancel.DialogResult = DialogResult.Cancel;
	  buttonCancel.Location = new Point(300,350);
	  buttonCancel.Name = "buttonCancel";
	  buttonCancel.Size = new Size(99,32);
	  buttonCancel.TabIndex = 11;
	  buttonCancel.Text = "Отмена";
	  buttonCancel.UseVisualStyleBackColor = true;
	  AcceptButton = buttonOK;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  CancelButton = buttonCancel;
	  ClientSize = new Size(470,392);
	  Controls.AddRange(new Control[] { label1, labelWriteTime, label2, textBoxName, label3, dateTimePickerBorn,
		label4, comboBoxGender, labelClinic, textBoxClinic, label5, comboBoxDiagn, labelAssistent, textBoxAssistent,
		labelHeight, textBoxHeight, labelWeight, textBoxWeight, labelPress, textBoxPress, label6, textBoxComment,
		buttonOK, buttonCancel });
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormDBwrite";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.CenterScreen;
	  Text = "Данные пациента";
	  ResumeLayout(false);
	  PerformLayout();
	}

	/// <summary>«_» разделяет поля в имени папки пациента, поэтому в ФИО его не набрать.</summary>
	void textBoxName_KeyPress(object sender, KeyPressEventArgs e) {
	  // Blocks only typed '_'; the sNamePatient getter replaces any '_' that arrives another way.
	  if(e.KeyChar == '_') e.Handled = true;
	}

	IContainer components;
	Label label1;
	Label labelWriteTime;
	Label label2;
	TextBox textBoxName;
	Label label3;
	DateTimePicker dateTimePickerBorn;
	Label label4;
	ComboBox comboBoxGender;
	Label labelClinic;
	TextBox textBoxClinic;
	Label label5;
	ComboBox comboBoxDiagn;
	Label labelAssistent;
	TextBox textBoxAssistent;
	Label labelHeight;
	TextBox textBoxHeight;
	Label labelWeight;
	TextBox textBoxWeight;
	Label labelPress;
	TextBox textBoxPress;
	Label label6;
	TextBox textBoxComment;
	Button buttonOK;
	Button buttonCancel;
  }
}
