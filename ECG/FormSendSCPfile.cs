/*
 * Converts the current patient's ECG record into an SCP file as the form loads, using the native
 * ecg2scp.dll, and builds a matching HL7 ORU^R01 message that names that SCP file. The HL7 and SCP
 * pair can then be copied into a chosen folder or uploaded through the SOAP CommunicationService.
 * Ready HL7/SCP pairs can also be uploaded from any folder. The load handler sets the output names
 * and the SCP path that BuildHL7 and both button handlers reuse, so it must run before them.
 * Results go to the status label and to the diagnostic event log.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices; // DllImport
using System.Diagnostics;

using ECG.WebReference;
using PatientData;
using DiagnostMessage;

namespace ECG
{
	public partial class FormSendSCPfile:Form
	{

		#region Import dll
		/// <summary>
		/// The native function takes the input and output paths as UTF-16 strings over stdcall and
		/// returns one of the error codes below.
		/// </summary>
		[ DllImport( "ecg2scp.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode ) ]
		public static extern int ConvertEcg2Scp(string inpFile, string outFile);
		#endregion

		#region Константы
		// All is OK
		const int ErrorNone = 1;
		// Ошибка неизвестная
		const int ErrorUnknown = 0;
		// Исходный файл не может быть прочитан
		const int ErrorReadFile = -1;
		// Ошибка записи результирующего файла
		const int ErrorWriteFile = -3;
		// Ошибка в формате исходного файла
		const int ErrorIncorrectFormat = -2;
		#endregion

		#region Переменные
		/// <summary>
		/// Set by the constructor and read by the load handler and BuildHL7; the form needs it
		/// non-null.
		/// </summary>
		PatientData.PatientData patData;
		/// <summary>
		/// Rebuilt from scratch on every BuildHL7 call, so each call reflects the current doctor
		/// text box.
		/// </summary>
		string sHL7;
		string sNameClinic;
		string inpFile;
		string FullNameOutFileSCP;
		/// <summary>
		/// Set only inside BuildHL7, so the send and copy handlers read it after a successful
		/// build.
		/// </summary>
		string FullNameOutFileHL7;
		/// <summary>
		/// The bare SCP name is written into the HL7 OBX segment, which is how the folder sender
		/// later pairs the files.
		/// </summary>
		string sNameFileSCP;
		string sNameFileHl7;
		#endregion

		#region Переопределение общих функции
		/// <summary>
		/// Releases the designer's component container, which holds the tooltip, before the base
		/// form disposes its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="patData"></param>
		public FormSendSCPfile( PatientData.PatientData patData )
		{
			// Controls must exist before FormSendSCPfile_Load touches them.
			this.InitializeComponent();
			this.patData = patData;
		}
		#endregion

		#region далее код не сгенерированный
		/// <summary>
		/// Загрузка формы
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void FormSendSCPfile_Load( object sender, EventArgs e )
		{
			textBoxNameDoctor.Text = SettingApp.set.CurrentnameDoctor;
			labelNamePatient.Text = patData.sNamePatient;
			inpFile = Path.Combine( patData.NameDirPatient, patData.NameFilePatient );
			sNameFileSCP = "ecg_telecard_altebex_" + DateTime.Now.ToString( "yyyyMMddHHmmss" ) + ".scp";
			sNameFileHl7 = "ecg_telecard_altebex_" + DateTime.Now.ToString( "yyyyMMddHHmmss" ) + ".hl7";
			FullNameOutFileSCP = Path.Combine( SettingApp.WorkDirectory, sNameFileSCP );
			// Only a return of ErrorNone enables sending the current files. An unlisted code
			// leaves the status text and the disabled button as they were.
			switch ( ConvertEcg2Scp( inpFile, FullNameOutFileSCP ) )
			{
				case ErrorNone:
					LabelStatus.ForeColor = Color.Green;
					LabelStatus.Text = "Файл SCP получен";
					buttonSendCurrentFiles.Enabled = true;
					break;
				// Each failure code turns the status red and logs the same text as an error.
				case ErrorUnknown:
					LabelStatus.ForeColor = Color.Red;
					LabelStatus.Text = "Ошибка файла SCP";
					DiagnostMessage.DiagnosticLog.WriteEntry( "Ошибка файла SCP", EventLogEntryType.Error );
					break;
				case ErrorReadFile:
					LabelStatus.ForeColor = Color.Red;
					LabelStatus.Text = "Ошибка: исходный файл не читается";
					DiagnostMessage.DiagnosticLog.WriteEntry( "Ошибка: исходный файл не читается", EventLogEntryType.Error );
					break;
				case ErrorIncorrectFormat:
					LabelStatus.ForeColor = Color.Red;
					LabelStatus.Text = "Ошибка: неверный формат исходного файла";
					DiagnostMessage.DiagnosticLog.WriteEntry( "Ошибка: неверный формат исходного файла", EventLogEntryType.Error );
					break;
				case ErrorWriteFile:
					LabelStatus.ForeColor = Color.Red;
					LabelStatus.Text = "Ошибка: невозможно записать результирующий файл SCP";
					DiagnostMessage.DiagnosticLog.WriteEntry( "Ошибка: невозможно записать результирующий файл SCP", EventLogEntryType.Error );
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// создание SCP файла
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		bool CreateFileSCP( string path )
		{
			bool FCreate = false;

			return FCreate;
		}
		/// <summary>
		/// создание HL7 файла
		/// </summary>
		/// <returns></returns>
		bool BuildHL7()
		{
			#region создание HL7 файла
			// A null clinic does not equal "" and concatenates as empty text, so only the empty
			// string maps to "unspecified".
			if ( patData.sCentralClinic == "" )
			{
				sNameClinic = "unspecified";
			}
			else
			{
				sNameClinic = patData.sCentralClinic;
			}
			// The clinic name fills both the sending and the receiving facility fields.
			sHL7 = "MSH|^~\\&|Altebex_Telecard|" + sNameClinic + "|DoctorZalvefen|" + sNameClinic + "|";
			// время сообщения
			DateTime dtcMessage = DateTime.Now;
			String stMessage = dtcMessage.ToString( "yyyyMMddHHmm" );
			// Declares type ORU^R01, version 2.4 and 1251, the same code page the file is written
			// in below. HL7 segments end with a bare carriage return.
			sHL7 += stMessage + "||ORU^R01|||2.4||||||||1251" + "\r";
			// Birth date is padded to yyyyMMdd: year 1975, month 3, day 7 gives 19750307.
			sHL7 += "PID|1||||" + patData.sNamePatient + "||" + patData.BornYear.ToString() + patData.BornMonth.ToString( "D2" ) + patData.BornDay.ToString( "D2" ) + "|";
			// Either of the two listed spellings gives M; any other value, including an empty one,
			// is sent as F.
			if ( patData.sGender == "М" || patData.sGender == "M" )
			{
				sHL7 += "M\r";
			}
			else
			{
				sHL7 += "F\r";
			}

			sHL7 += "ORC|NW|||30-2147483647^ECGCURVEID\r";
			sHL7 += "OBR|1|||^ECGREQUEST||" + patData.dtStartRecord.ToString( "yyyyMMddHHmm" ) + "\r";
			// The doctor name is read from the text box at build time, so edits made after loading
			// are included.
			sHL7 += "OBX|0|FT|source||" + textBoxNameDoctor.Text + "||||||P\r";
			// ST elevation and QRS width are not measured for the record, so they go without a
			// value, as HR does without R marks.
			sHL7 += "OBX|1|NM|ST elevation|||^leads|||||F\r";
			// 60000 ms per minute divided by the RR interval gives the heart rate; an RR of 800 ms
			// gives 75, written by "F" as 75.00. A record without R marks (nRRms 0) sends no value.
			sHL7 += "OBX|2|NM|HR||" + ( patData.nRRms > 0 ? ( 60000.0 / patData.nRRms ).ToString( "F" ) : "" ) + "|^bpm|||||F\r";
			sHL7 += "OBX|3|NM|QRS|||^ms|||||F\r";
			// buttonSendFilesFromDir_Click finds the SCP file through the "^SCP^" marker in this
			// segment.
			sHL7 += "OBX|4|ED|SCP||^SCP^" + sNameFileSCP + "||||||F\r";

			FullNameOutFileHL7 = Path.Combine( SettingApp.WorkDirectory, sNameFileHl7 );
			try
			{
				// Append is false, so each build overwrites the same HL7 file in the work
				// directory.
				using ( StreamWriter outfile = new StreamWriter( FullNameOutFileHL7, false, Encoding.GetEncoding( 1251 ) ) )
				{
					// записали в файл HL7 всю нужную информацию
					outfile.Write( sHL7 );
				}
			}
			catch ( Exception ex )
			{
				LabelStatus.ForeColor = Color.Red;
				LabelStatus.Text = "Ошибка создания файла HL7";
				// Disabling the button blocks a later send without a valid HL7 file; returning
				// false stops the caller.
				buttonSendCurrentFiles.Enabled = false;
				DiagnosticLog.WriteEntry( "Ошибка создания файла HL7\r\n" + ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error );
				return false;
			}
			#endregion
			return true;
		}
		/// <summary>
		/// создать файлы хл7 и скп
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void buttonCreateFiles_Click( object sender, EventArgs e )
		{
			// выбираем директорию для копирования файлов
			if ( folderBrowserDialog1.ShowDialog() == DialogResult.OK )
			{
				// The HL7 file is built only after a folder is chosen, so cancelling the dialog
				// writes nothing.
				if ( BuildHL7() )
				{
					try
					{
						LabelStatus.ForeColor = Color.Green;
						LabelStatus.Text = "Файл HL7 получен";
						// File.Copy does not overwrite, so an existing file of the same name
						// throws into the catch below. The HL7 copy comes first and can be left
						// alone in the folder if the SCP copy fails.
						File.Copy( FullNameOutFileHL7, Path.Combine( folderBrowserDialog1.SelectedPath, sNameFileHl7 ) );
						File.Copy( FullNameOutFileSCP, Path.Combine( folderBrowserDialog1.SelectedPath, sNameFileSCP ) );
						LabelStatus.ForeColor = Color.Green;
						LabelStatus.Text = "Создание и копирование файлов прошло успешно";
					}
					catch ( Exception ex )
					{
						LabelStatus.ForeColor = Color.Red;
						LabelStatus.Text = "Ошибка коприрования файлов в дир: " + folderBrowserDialog1.SelectedPath;
						DiagnosticLog.WriteEntry( "Ошибка создания файла HL7\r\n" + ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error );
					}
				}
			}
		}
		/// <summary>
		/// передать текущие файлы SCP and HL7 на сервер
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void buttonSendCurrentFiles_Click( object sender, EventArgs e )
		{
			// проверяем готовность файлов
			if ( BuildHL7() )
			{
				LabelStatus.ForeColor = Color.Green;
				LabelStatus.Text = "Файл HL7 получен";
				// передать текущие файлы SCP and HL7 на сервер
				CommunicationService webService = new CommunicationService();
				// Both files are read fully into memory before any upload starts.
				FileStream fs = new FileStream( FullNameOutFileHL7, FileMode.Open );
				byte[] buffHL7 = new byte[ fs.Length ];
				fs.Read( buffHL7, 0, buffHL7.Length );
				fs.Close();
				FileStream fs2 = new FileStream( FullNameOutFileSCP, FileMode.Open );
				byte[] buffSCP = new byte[ fs2.Length ];
				fs2.Read( buffSCP, 0, buffSCP.Length );
				fs2.Close();
				int nResultOK = 0;
				int nResultERR = 0;
				string response = "";

				LabelStatus.ForeColor = Color.Blue;
				LabelStatus.Text = "Передаем файл HL7...";
				try
				{
					// The server receives only the file name, not the local path. An empty
					// response means success.
					webService.SetFile( SettingApp.set.SOAPuserID, SettingApp.set.SOAPpassw,
						Path.GetFileName( FullNameOutFileHL7 ), buffHL7, buffHL7.Length, out response );
				}
				catch ( Exception ex )
				{
					// Keeping the exception text as the response makes the check below count it as
					// a failure and log it.
					response = ex.ToString();
				}
				if ( String.IsNullOrEmpty( response ) )
				{
					nResultOK++;
					DiagnosticLog.WriteEntry( "Файл HL7 успешно передан", EventLogEntryType.Information );
				}
				else
				{
					nResultERR++;
					DiagnosticLog.WriteEntry( "Ошибка передачи файла HL7\r\n" + response, EventLogEntryType.Error );
				}

				// Cleared so the HL7 result cannot carry over into the SCP check.
				response = "";
				LabelStatus.Text = "Передаем файл SCP...";
				try
				{
					webService.SetFile( SettingApp.set.SOAPuserID, SettingApp.set.SOAPpassw,
						Path.GetFileName( FullNameOutFileSCP ), buffSCP, buffSCP.Length, out response );
				}
				catch ( Exception ex )
				{
					response = ex.ToString();
				}

				if ( String.IsNullOrEmpty( response ) )
				{
					nResultOK++;
					DiagnosticLog.WriteEntry( "Файл SCP успешно передан", EventLogEntryType.Information );
				}
				else
				{
					nResultERR++;
					DiagnosticLog.WriteEntry( "Ошибка передачи файла SCP\r\n" + response, EventLogEntryType.Error );
				}

				// One failed upload out of the two is enough to show the error status.
				if ( nResultERR > 0 )
				{
					LabelStatus.ForeColor = Color.Red;
					LabelStatus.Text = "Ошибка при передаче файлов";
				}
				else
				{
					LabelStatus.ForeColor = Color.Green;
					LabelStatus.Text = "Передача файлов прошла успешно";
				}
			}
		}
		/// <summary>
		/// передача файлов из указанной директории
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void buttonSendFilesFromDir_Click( object sender, EventArgs e )
		{
			// выбираем директорию с готовыми файлами
			if ( folderBrowserDialog1.ShowDialog() != DialogResult.OK )
			{
				// Cancelling the dialog sends nothing and leaves the status unchanged.
				return;
			}
			CommunicationService webService = new CommunicationService();
			int nResultOK = 0;
			int nResultERR = 0;
			// Each HL7 message names its SCP file ("^SCP^<name>"); the pair is sent HL7 first.
			foreach ( string fileHL7 in Directory.GetFiles( folderBrowserDialog1.SelectedPath, "*.hl7" ) )
			{
				// Read in the same code page BuildHL7 writes.
				string text = File.ReadAllText( fileHL7, Encoding.GetEncoding( 1251 ) );
				int pos = text.IndexOf( "^SCP^" );
				// For "...|^SCP^ecg_a.scp||||||F\r" the text after the marker is split at '|' or
				// '\r', giving ecg_a.scp, which is joined to the chosen folder.
				string fileSCP = pos < 0 ? "" : Path.Combine( folderBrowserDialog1.SelectedPath, text.Substring( pos + 5 ).Split( '|', '\r' )[ 0 ] );
				// A missing marker gives "", and File.Exists("") is false, so the HL7 file counts
				// as one error and neither file is sent.
				if ( !File.Exists( fileSCP ) )
				{
					nResultERR++;
					DiagnosticLog.WriteEntry( "Нет файла SCP для " + fileHL7, EventLogEntryType.Error );
					continue;
				}
				// The HL7 file goes first, then its SCP. A failed HL7 upload does not stop the SCP
				// upload.
				foreach ( string file in new string[] { fileHL7, fileSCP } )
				{
					LabelStatus.ForeColor = Color.Blue;
					LabelStatus.Text = "Передаем файл " + Path.GetFileName( file ) + "...";
					byte[] buff = File.ReadAllBytes( file );
					string response = "";
					try
					{
						webService.SetFile( SettingApp.set.SOAPuserID, SettingApp.set.SOAPpassw,
							Path.GetFileName( file ), buff, buff.Length, out response );
					}
					catch ( Exception ex )
					{
						response = ex.ToString();
					}
					if ( String.IsNullOrEmpty( response ) )
					{
						nResultOK++;
						DiagnosticLog.WriteEntry( "Файл " + Path.GetFileName( file ) + " успешно передан", EventLogEntryType.Information );
					}
					else
					{
						nResultERR++;
						DiagnosticLog.WriteEntry( "Ошибка передачи файла " + Path.GetFileName( file ) + "\r\n" + response, EventLogEntryType.Error );
					}
				}
			}
			// A folder with no .hl7 files leaves both counters at zero, and that case is reported
			// in red as well.
			if ( nResultERR > 0 || nResultOK == 0 )
			{
				LabelStatus.ForeColor = Color.Red;
				LabelStatus.Text = nResultOK + nResultERR == 0 ? "В папке нет файлов для передачи" : "Ошибка при передаче файлов";
			}
			else
			{
				LabelStatus.ForeColor = Color.Green;
				// The counter holds files, not pairs: two complete pairs show 4.
				LabelStatus.Text = "Передача файлов прошла успешно: " + nResultOK;
			}
		}
		#endregion
	}
}
