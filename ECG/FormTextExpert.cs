/*
 * Shows the fragment's beats beside the editable conclusion and reports to its owner only through
 * two events. Each exclusion raises ExceptPoint with the selected row's beat number and marks that
 * row. Every close raises ClosingForm with the result code and the edited text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECG {
  /// <summary>
  /// Conclusion window that ExpertRR opens at a finding: the doctor edits the conclusion, marks
  /// beats to exclude and closes with a result (2 continue, 4 finish and print, 5 finish).
  /// </summary>
  public class FormTextExpert:Form {
	public class ExceptPointEventArgs:EventArgs {
	  public int nNumberRRexcept { get; private set; }
	  public ExceptPointEventArgs(int nNumberRR) => nNumberRRexcept = nNumberRR;
	}
	public class ClosingFormEventArgs:EventArgs {
	  public int resultAnalis { get; private set; }
	  public string TextAnalis { get; private set; }
	  public ClosingFormEventArgs(int result, string text) {
		resultAnalis = result;
		TextAnalis = text;
	  }
	}
	public event EventHandler<ExceptPointEventArgs> ExceptPoint;
	public event EventHandler<ClosingFormEventArgs> ClosingForm;

	int[] numbersRR;
	int resultAnalis = 1; // 1 = закрыто без выбора

	/// <summary>
	/// nNumbersRR are beat numbers in the record, nPositionsRR their sample positions.
	/// </summary>
	public FormTextExpert(string sText, int[] nNumbersRR, int[] nPositionsRR) {
	  InitializeComponent();
	  richTextBoxAnalis.Text = sText;
	  numbersRR = nNumbersRR;
	  // Both arrays are read by the same index, so nPositionsRR must be at least as long as
	  // nNumbersRR.
	  for(int i = 0;i < nNumbersRR.Length;i++)
		listBoxRR.Items.Add("Комплекс " + nNumbersRR[i] + "  (точка " + nPositionsRR[i] + ")");
	}

	void buttonExcept_Click(object sender, EventArgs e) {
	  int i = listBoxRR.SelectedIndex;
	  // No selection gives -1. Excluding the same row twice raises the event twice and appends the
	  // mark again.
	  if(i < 0) return;
	  ExceptPoint?.Invoke(this, new ExceptPointEventArgs(numbersRR[i]));
	  listBoxRR.Items[i] = listBoxRR.Items[i] + " - исключен";
	}

	/// <summary>
	/// Each button sets its code before Close so that FormClosed reports it; the window's close box
	/// leaves 1.
	/// </summary>
	void buttonContinue_Click(object sender, EventArgs e) { resultAnalis = 2; Close(); }
	void buttonPrint_Click(object sender, EventArgs e) { resultAnalis = 4; Close(); }
	void buttonFinish_Click(object sender, EventArgs e) { resultAnalis = 5; Close(); }

	/// <summary>
	/// Runs on every kind of close, so the owner receives the text even when no button was chosen.
	/// </summary>
	void FormTextExpert_FormClosed(object sender, FormClosedEventArgs e) =>
	  ClosingForm?.Invoke(this, new ClosingFormEventArgs(resultAnalis, richTextBoxAnalis.Text));

	protected override void Dispose(bool disposing) {
	  if(disposing && (components != null)) components.Dispose();
	  base.Dispose(disposing);
	}
	void InitializeComponent() {
	  label1 = new Label();
	  richTextBoxAnalis = new RichTextBox();
	  label2 = new Label();
	  listBoxRR = new ListBox();
	  buttonExcept = new Button();
	  buttonContinue = new Button();
	  buttonPrint = new Button();
	  buttonFinish = new Button();
	  SuspendLayout();
	  label1.AutoSize = true;
	  label1.Location = new Point(12,9);
	  label1.Name = "label1";
	  label1.Size = new Size(160,13);
	  label1.TabIndex = 0;
	  label1.Text = "Заключение экспертной системы:";
	  richTextBoxAnalis.Font = new Font("Times New Roman",12f,FontStyle.Regular);
	  richTextBoxAnalis.Location = new Point(12,28);
	  richTextBoxAnalis.Name = "richTextBoxAnalis";
	  richTextBoxAnalis.Size = new Size(300,190);
	  richTextBoxAnalis.TabIndex = 1;
	  richTextBoxAnalis.Text = "";
	  label2.AutoSize = true;
	  label2.Location = new Point(324,9);
	  label2.Name = "label2";
	  label2.Size = new Size(130,13);
	  label2.TabIndex = 2;
	  label2.Text = "Комплексы фрагмента:";
	  listBoxRR.Location = new Point(324,28);
	  listBoxRR.Name = "listBoxRR";
	  listBoxRR.Size = new Size(220,160);
	  listBoxRR.TabIndex = 3;
	  buttonExcept.Location = new Point(324,192);
	  buttonExcept.Name = "buttonExcept";
	  buttonExcept.Size = new Size(220,26);
	  buttonExcept.TabIndex = 4;
	  buttonExcept.Text = "Исключить комплекс";
	  buttonExcept.UseVisualStyleBackColor = true;
	  buttonExcept.Click += new EventHandler(buttonExcept_Click);
	  buttonContinue.Font = new Font("Microsoft Sans Serif",9.75f,FontStyle.Bold,GraphicsUnit.Point,(byte)(204));
	  buttonContinue.Location = new Point(12,232);
	  buttonContinue.Name = "buttonContinue";
	  buttonContinue.Size = new Size(160,40);
	  buttonContinue.TabIndex = 5;
	  buttonContinue.Text = "Продолжить";
	  buttonContinue.UseVisualStyleBackColor = true;
	  buttonContinue.Click += new EventHandler(buttonContinue_Click);
	  buttonPrint.Location = new Point(192,232);
	  buttonPrint.Name = "buttonPrint";
	  buttonPrint.Size = new Size(172,40);
	  buttonPrint.TabIndex = 6;
	  buttonPrint.Text = "Завершить и добавить в печать";
	  buttonPrint.UseVisualStyleBackColor = true;
	  buttonPrint.Click += new EventHandler(buttonPrint_Click);
	  buttonFinish.Location = new Point(384,232);
	  buttonFinish.Name = "buttonFinish";
	  buttonFinish.Size = new Size(160,40);
	  buttonFinish.TabIndex = 7;
	  buttonFinish.Text = "Завершить";
	  buttonFinish.UseVisualStyleBackColor = true;
	  buttonFinish.Click += new EventHandler(buttonFinish_Click);
	  AcceptButton = buttonContinue;
	  AutoScaleDimensions = new SizeF(6f,13f);
	  AutoScaleMode = AutoScaleMode.Font;
	  BackColor = SystemColors.Control;
	  ClientSize = new Size(556,284);
	  Controls.Add(buttonFinish);
	  Controls.Add(buttonPrint);
	  Controls.Add(buttonContinue);
	  Controls.Add(buttonExcept);
	  Controls.Add(listBoxRR);
	  Controls.Add(label2);
	  Controls.Add(richTextBoxAnalis);
	  Controls.Add(label1);
	  FormBorderStyle = FormBorderStyle.FixedDialog;
	  MaximizeBox = false;
	  MinimizeBox = false;
	  Name = "FormTextExpert";
	  ShowInTaskbar = false;
	  StartPosition = FormStartPosition.Manual;
	  Text = "Expert - заключение";
	  TopMost = true;
	  FormClosed += new FormClosedEventHandler(FormTextExpert_FormClosed);
	  ResumeLayout(false);
	  PerformLayout();
	}
	IContainer components;
	Label label1;
	RichTextBox richTextBoxAnalis;
	Label label2;
	ListBox listBoxRR;
	Button buttonExcept;
	Button buttonContinue;
	Button buttonPrint;
	Button buttonFinish;
  }
}
