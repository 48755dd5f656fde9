/*
 * Starts the program: initializes LogWriter under a Logs folder in SettingApp.WorkDirectory at
 * Info level, applies the configured language, writes the start to DiagnosticLog, then runs
 * FormMain until it closes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DiagnostMessage;
using Zalvefen.DoctorZalvefen.Utils;

namespace ECG {
  static class Program {
	/// <summary>
	/// Точка входа: журнал в рабочей папке, язык из настроек, главное окно.
	/// </summary>
	[STAThread]
	static void Main() {
	  LogWriter.Initialize(Path.Combine(SettingApp.WorkDirectory,"Logs"),null,"ECG",true);
	  LogWriter.GetTraceSwitch().Level = TraceLevel.Info;
	  // Both cultures are set before any form is created, so FormMain's resources load in this
	  // language.
	  Thread.CurrentThread.CurrentCulture = SettingApp.set.Lang;
	  Thread.CurrentThread.CurrentUICulture = SettingApp.set.Lang;
	  DiagnosticLog.WriteEntry("Запуск программы, рабочая папка " + SettingApp.WorkDirectory,EventLogEntryType.Information);
	  Application.EnableVisualStyles();
	  Application.SetCompatibleTextRenderingDefault(false);
	  Application.Run(new FormMain());
	}
  }
}
