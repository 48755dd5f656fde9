using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.IO;
using System.Text;
using System.Windows.Forms;


namespace WebDataBase       // пространство имен 
{
    /// <summary>
    /// Класс формы выбора файла ЭКГ на FTP-сервере
    /// </summary>
    public partial class FormWebData : Form     // имя класса 
    {
        /// <summary>
        /// Признак доступа к FTP-серверу
        /// </summary>
        bool FtpAccess;

        /// <summary>
        /// Список принятых имен файлов
        /// </summary>
        List<string> listNameFile = new List<string>();


        //------- переменные из параметров по DCM-------------
        /// <summary>
        /// Имя сервера с учетом протокола обменая
        /// </summary>
        string sNameServer;
        /// <summary>
        /// Имя отображаемого на сервере каталога
        /// </summary>
        string sFtpDir;            //hidden field value
        /// <summary>
        /// Имя пользователя для ftp-сервера
        /// </summary>
        string sUser;
        /// <summary>
        /// Пароль пользователя для ftp-сервера
        /// </summary>
        string sPassword;
        /// <summary>
        /// Имя каталога для временного приема файла 
        /// </summary>
        string sNameDirForRecive;       //имя каталога для временного приема файла
        /// <summary>
        /// Флаг использования прокси для доступа к FTP-серверу
        /// </summary>
        bool flagProxy;                 //Признак использования Proxy
        /// <summary>
        /// Признак использования как Proxy параметров настройки IE.
        /// </summary>
        bool flProxyFromIE;            //Признак использования Proxy-сервера из настроек IE
        /// <summary>
        /// Имя Proxy - сервера
        /// </summary>
        string HostProxy;               //Имя Proxy - сервера
        /// <summary>
        /// Имя пользователя для Proxy - сервера
        /// </summary>
        string UserProxy;              //Пользователь для аутентификации
        /// <summary>
        /// Пароль пользователя для Proxy - сервера
        /// </summary>
        string PasswProxy;              //Пароль для аутентификации
        /// <summary>
        /// Порт Proxy сервера
        /// </summary>
        int ProxyPort;               //порт Proxy-сервера

        /// <summary>
        /// Время ожидания выполнения запроса
        /// </summary>
        int nCikleWait;               //внутренний счетчик времени ожидания

        /// <summary>
        /// Регим работы с FTP-сервером. Чтение/запись: 0/1
        /// </summary>
        int ftpRegim;

        /// <summary>
        /// Ссылка в формате Uri на корень сервера
        /// </summary>
        Uri uriBase;         //Ссылка на корень сервера
        /// <summary>
        /// Ссылка на каталог для чтения файла
        /// </summary>
        Uri target;          //Ссылка на каталог для чтения файла
        /// <summary>
        /// Флаг удачного выбора файла для передачи
        /// </summary>
        bool result;
        /// <summary>
        /// Счетчик ошибок при чтении файлов с сервера
        /// </summary>
        int cntError;
        /// <summary>
        /// Признак необходимости создания повторного запроса к серверу
        /// </summary>
        private bool RepeatWebDownLoad;     // признак повтора чтения
        /// <summary>
        /// Предельное время ожидания в секундах при закачке файла
        /// </summary>
        int nTimeWait;               //предел времени ожидания
        /// <summary>
        /// признак мигания информации о состоянии ожидания
        /// </summary>
        private bool flFlashText;
        /// <summary>
        /// признак начала чтения файла ЭКГ
        /// </summary>
        private bool flBeginRecive;       //признак начала чтения файла
        /// <summary>
        /// Имя временного файла на сервере.
        /// Временный файл в дальнейшем переименовывается.
        /// </summary>
        private string stemptarget; //=имя временного  файла на сервере
        /// <summary>
        /// Конструктор формы
        /// </summary>
        /// <param name="nameserv">Имя сервера</param>
        /// <param name="dirftp">Имя каталога</param>
        /// <param name="user">Пользователь</param>
        /// <param name="pasww">Пароль</param>
        /// <param name="sDirRecive">Имя временного каталога для временной записи файла</param>
        /// <param name="timewate">время таймаута</param>
        /// <param name="flagproxy">Признак использования прокси</param>
        /// <param name="flproxyFromIE">Признак использования параметров из настройки IE</param>
        /// <param name="hostproxy">Имя прокси-сервера для доступа к FTP-серверна</param>
        /// <param name="userproxy">Имя пользователя для доступа к прокси-серверу</param>
        /// <param name="passwproxy">Пароль для доступа к прокси-серверу</param>
        /// <param name="proxyport">порт Proxy - сервера</param>
        public FormWebData(string nameserv, string dirftp,
                           string user, string pasww,
                           string sDirRecive, int timewate,
                           bool flagproxy, bool flproxyFromIE,
                           string hostproxy, string userproxy,
                           string passwproxy, string proxyport)
        {
            InitializeComponent();  //наиважнейший метод!
            // Under Mono the BindingSource drops DataMember "Table1" while dataSet1 is still in
            // BeginInit, and the grid then shows one empty row; set it again now the table exists.
            bindingSource1.DataMember = "Table1";
            sNameServer = nameserv;
            sFtpDir = dirftp;
            sUser = user;
            sPassword = pasww;
            sNameDirForRecive = sDirRecive;
            nTimeWait = timewate;
            ftpRegim = 0;   //чтение с сервера
            result = false;
            flagProxy = flagproxy;
            flProxyFromIE = flproxyFromIE;
            HostProxy = hostproxy;
            UserProxy = userproxy;
            PasswProxy = passwproxy;
            // The port is parsed even when no proxy is used, so a null, empty or non-numeric
            // string throws here.
            ProxyPort = Int32.Parse(proxyport);
        }


        /// <summary>
        /// Событие загрузки формы. 
        /// Выполняет опрос ресурсов сервера, создает таблицу отображаемых объектов на сервере
        /// </summary>
        private void FormWebData_Load(object sender, EventArgs e)
        {
            FtpAccess = false;
            uriBase = new Uri(sNameServer);
            // Only the ftp scheme is accepted. Otherwise the list stays empty and the download
            // button is hidden.
            if (uriBase.Scheme != Uri.UriSchemeFtp)  // uriBase.Scheme  загружает ftp:// и равно "ftp"
            {
                StatusLabel1.ForeColor = Color.Red;
                StatusLabel1.Text = "Это должен быть FTP-сервер!";
                buttonGetFromFtp.Visible = false;
                return;
            }
            Cursor = Cursors.WaitCursor;
            // The listing is read synchronously, so the form waits for the server before it
            // appears. A WebException is shown in the error box, and the form still opens.
            GetFilesOnFtp();
            Cursor = Cursors.Default;
        }


        /// <summary>
        /// Событие первого показа формы.
        /// </summary>
        private void FormWebData_Shown(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Ф-ция опроса ресурсов сервера и создания таблицы объектов на сервере известного формата
        /// </summary>
        public void GetFilesOnFtp()    //ф-ция чтения файлов на сервере
        {
            FtpWebResponse response = null;
            try
            {
                Uri serverUri = new Uri(uriBase, sFtpDir);      //читаем каталог
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.Credentials = new NetworkCredential(sUser, sPassword);
                request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;   // список файлов в каталоге
                if (flagProxy)
                {
                    request.Proxy = GetSettingProxy();  //задаем использование proxy, если необходимо
                }
                response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader streamReader = null;
                // Code page 1251 decodes Cyrillic file names in the listing.
                streamReader = new StreamReader(responseStream, Encoding.GetEncoding(1251));
                // The table is cleared first, so a reload after a delete replaces the rows instead
                // of appending to them.
                dataTable1.Clear();
                long FileSize = 0;
                DataRow row;
                string rstr;
                while ((rstr = streamReader.ReadLine()) != null)
                {
                    // The extension is read from the whole listing line, which works only because
                    // the file name ends the line. The comparison is case-sensitive, so ".ECG"
                    // lines are skipped.
                    if (Path.GetExtension(rstr) == ".ecg")  //только для файлов ЭКГ
                    {
                        string[] fstr = rstr.Split(' ');
                        foreach (string fs in fstr)     //поиск размера файла ЭКГ
                        {
                            // TryParse writes 0 when it fails. The last token always ends in
                            // ".ecg", so if no number is above 1000, FileSize ends at 0. Numbers
                            // of 1000 or less are passed over, and the first larger one is kept as
                            // the size.
                            if (Int64.TryParse(fs, out FileSize))
                            {
                                if (FileSize > 1000)
                                {
                                    break;
                                }
                            }
                        }
                        if (rstr.IndexOf(':') != -1)
                        {
                            // In a listing line that shows a time, the name is taken to start four
                            // characters after the colon. In "... 14:07 name.ecg" this skips ":07
                            // ", which is the colon, two digits and one space.
                            rstr = rstr.Substring(rstr.IndexOf(':') + 4);
                        }
                        else     //поиск имени файла без даты в строке
                        {
                            int fsi = 0;
                            foreach (string fs in fstr)
                            {
                                if (Int32.TryParse(fs, out fsi))
                                {
                                    // A number from 2001 to 2029 is taken as the year. The cut
                                    // starts right after the first place that text occurs in the
                                    // line, and the space left in front of the name is trimmed
                                    // below.
                                    if ((fsi > 2000) && (fsi < 2030))
                                    {
                                        rstr = rstr.Substring(rstr.IndexOf(fs) + 4);   //вторая часть после пробела
                                        break;
                                    }
                                }
                            }
                        }
                        rstr = Path.GetFileNameWithoutExtension(rstr);      ////отрезаем подпись файла
                        rstr = rstr.TrimStart(' ');
                        row = dataTable1.NewRow();

                        row[0] = "-";
                        row[1] = "-";
                        row[2] = "-";
                        row[3] = "-";
                        row[4] = "-";

                        listNameFile.Add(rstr);
                        // The name is split at underscores, and the fields are placed out of
                        // order: the first goes to column 0, the second to column 2, the third to
                        // column 1, the fourth to column 3, and the fifth to column 4 after two
                        // extra characters are skipped. For "A_B_C_D_xyE_z", columns 0 to 4 get A,
                        // C, B, D, E. A part with no underscore after it is never stored, so its
                        // cell keeps "-".
                        int ind = rstr.IndexOf('_');
                        // A row is added only when an underscore appears after the first
                        // character. The bare name has already gone into listNameFile either way.
                        if (ind > 0)
                        {
                            row[0] = rstr.Substring(0, ind);
                            rstr = rstr.Substring(ind + 1);
                            ind = rstr.IndexOf('_');

                            if (ind > 0)
                            {
                                row[2] = rstr.Substring(0, ind);
                                rstr = rstr.Substring(ind + 1);
                                ind = rstr.IndexOf('_');

                                if (ind > 0)
                                {

                                    row[1] = rstr.Substring(0, ind);
                                    rstr = rstr.Substring(ind + 1);
                                    ind = rstr.IndexOf('_');

                                    if (ind > 0)
                                    {
                                        row[3] = rstr.Substring(0, ind);
                                        rstr = rstr.Substring(ind + 3);
                                        ind = rstr.IndexOf('_');
                                        if (ind > 0)
                                        {
                                            row[4] = rstr.Substring(0, ind);
                                        }
                                    }
                                }
                                // The size is stored only when the name has at least two
                                // underscores. Otherwise the Размер cell stays empty.
                                row[5] = FileSize;
                            }
                            dataTable1.Rows.Add(row);
                        }
                    }
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                }
                dataTable1.AcceptChanges();
                dataGridView1.AutoResizeColumns();
                if (dataGridView1.RowCount > 0)
                {
                    // With full-row selection, this selects the first row, so download and delete
                    // have a row right after loading.
                    dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
                }
                StatusLabel1.ForeColor = Color.Green;
                StatusLabel1.Text = "Найдено ЭКГ пациентов: " + dataTable1.Rows.Count.ToString();
            }
            catch (WebException e)
            {
                DispTextError(e.Message);
            }
            finally
            {
                // The response is closed even when reading the listing fails.
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Ф-ция, выдающая свойства прокси-сервера
        /// </summary>
        /// <returns>Прокси-сервер или нуль</returns>
        private IWebProxy GetSettingProxy()
        {
            WebProxy CurrentWebProxy = new WebProxy(HostProxy, ProxyPort);
            if (flProxyFromIE)
            {
                // In this branch, the proxy built above from host and port is discarded.
                WebProxy wproxy = WebProxy.GetDefaultProxy();
                return wproxy;
            }
            else
            {
                // Credentials are attached only when both the user and the password are non-empty.
                if ((UserProxy != "") && (PasswProxy != ""))
                {
                    CurrentWebProxy.Credentials
                  = new NetworkCredential(UserProxy, PasswProxy);
                }
                return CurrentWebProxy;     //Proxy-сервер по параметрам из dcm-файла
            }
        }

        /// <summary>
        /// Выдача информации об ошибке работы при доступе к FTP-серверу
        /// </summary>
        /// <param name="sMessage">Сообщение о возникшей ошибке для вывода</param>
        private void DispTextError(string sMessage)
        {
            StatusLabel1.ForeColor = Color.Red;
            StatusLabel1.Text = "Ошибка работы с FTP!";
            textBoxError.Visible = true;
            textBoxError.Text = sMessage;
        }

        /// <summary>
        /// событие использования кнопки выбора файла на FTP-сервере. 
        /// Вызывает процедуру загрузки выбранного файла
        /// </summary>
        private void buttonGetFromFtp_Click(object sender, EventArgs e)
        {
            cntError = 0;
            flBeginRecive = false;
            DownLoadSelectedFile();
        }

        /// <summary>
        /// Событие двойного нажатия кнопки выбора файла на FTP-сервере. 
        /// Вызывает процедуру загрузки выбранного файла
        /// </summary>
        private void dataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            cntError = 0;
            DownLoadSelectedFile();
        }

        /// <summary>
        /// Рабочая ф-ция загрузки файла с FTP-сервера по выбранному из списка имени файла
        /// </summary>
        private void DownLoadSelectedFile()
        {
            buttonGetFromFtp.Visible = false;
            StatusLabel1.ForeColor = Color.Black;
            toolStripProgressBar1.Value = 0;
            try
            {
                // Plain concatenation is used, so the receive directory must end with a path
                // separator. "C:\Temp\" gives "C:\Temp\tempftp.dat".
                stemptarget = sNameDirForRecive + @"tempftp.dat";
                // A file left from an earlier attempt is removed first. If it cannot be deleted,
                // the catch below shows the error and no download starts.
                while (File.Exists(stemptarget))
                {
                    File.Delete(stemptarget);
                }
                DataGridViewSelectedRowCollection rows = dataGridView1.SelectedRows;
                if (rows.Count > 0)
                {
                    string sfil;
                    foreach (string s in listNameFile)
                    {
                        // The first stored name, in listing order, that contains all four cell
                        // texts is used. The Пол cell is not compared. A cell holding "-" matches
                        // only a name that contains "-".
                        if (s.Contains((string)rows[0].Cells[0].Value)
                         && s.Contains((string)rows[0].Cells[2].Value)
                         && s.Contains((string)rows[0].Cells[3].Value)
                         && s.Contains((string)rows[0].Cells[4].Value))
                        {
                            sfil = sFtpDir + "/" + s + ".ecg";
                            target = new Uri(uriBase, sfil);
                            nCikleWait = 0;           // счетчик времени ожидания = 0
                            webClient1.Credentials = new NetworkCredential(sUser, sPassword);
                            if (flagProxy)
                            {
                                webClient1.Proxy = GetSettingProxy();  //задаем использование proxy, если необходимо
                            }
                            webClient1.CancelAsync();
                            webClient1.DownloadFileAsync(target, stemptarget);
                            StatusLabel1.Text = "Начали чтение файла...  попытка-" + (cntError + 1).ToString();
                            timerControlTimeOut.Enabled = true;    //старт выяснения окончания приема с таймаутом 1 сек
                            Cursor = Cursors.WaitCursor;
                            label5.Visible = true;
                            labelReciveBytes.Visible = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DispTextError(e.Message);
            }
        }

        /// <summary>
        /// Событие нажатия кнопки "Удалить файл" - удаляет файл с FTP-сервера
        /// </summary>
        private void buttonDeleteFile_Click(object sender, EventArgs e)
        {
            StatusLabel1.ForeColor = Color.Red;
            StatusLabel1.Text = "Удаляем файл ЭКГ";
            FtpWebResponse response = null;
            try
            {
                DataGridViewSelectedRowCollection rows = dataGridView1.SelectedRows;
                if (rows.Count > 0)
                {
                    Cursor = Cursors.WaitCursor;
                    foreach (string s in listNameFile)
                    {
                        if (s.Contains((string)rows[0].Cells[0].Value)
                         && s.Contains((string)rows[0].Cells[2].Value)
                         && s.Contains((string)rows[0].Cells[3].Value)
                         && s.Contains((string)rows[0].Cells[4].Value))
                        {
                            if (DialogResult.Yes !=
                                   MessageBox.Show("Удалить файл  \r\n" + s + "\r\nс FTP сервера ?",
                                           "Предупреждение",
                                           MessageBoxButtons.YesNo,
                                           MessageBoxIcon.Question))
                            {
                                // Answering No leaves without deleting, but the list below is
                                // still reloaded.
                                break;
                            }
                            string sfil = sFtpDir + "/" + s + ".ecg";
                            target = new Uri(uriBase, sfil);
                            // Up to four delete attempts are made, one second apart, and the UI
                            // thread is blocked while it sleeps. After the fourth failure, the
                            // message goes to the outer catch, and the list is not reloaded.
                            for (int i = 0; i < 4; i++)
                            {
                                try
                                {
                                    response = null;
                                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(target);
                                    request.Credentials = new NetworkCredential(sUser, sPassword);
                                    request.Method = WebRequestMethods.Ftp.DeleteFile;
                                    response = (FtpWebResponse)request.GetResponse();
                                    break;
                                }
                                catch (Exception et)
                                {
                                    if (i >= 3)
                                    {
                                        throw new Exception(et.Message);
                                    }
                                    System.Threading.Thread.Sleep(1000);
                                }
                            }
                            break;
                        }
                    }
                }
                if (response != null)
                {
                    DispTextError(response.StatusDescription);
                }
                // The reload rewrites the status label. After a successful delete, only the error
                // box keeps the server's reply.
                GetFilesOnFtp();
            }
            catch (Exception f)
            {
                DispTextError(f.Message);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Событие таймера с интервалом 1 сек- ф-ция периодического запуска.
        /// </summary>
        private void timerControlTimeOut_Tick(object sender, EventArgs e)
        {
            if (flFlashText)
            {
                StatusLabel1.ForeColor = Color.Green;
                StatusLabel1.Text = "Идет прием файла ЭКГ с сервера.";
            }
            else
            {
                StatusLabel1.Text = "";
            }
            flFlashText = !flFlashText;
            // This counts seconds since the start or since the last progress event, because the
            // progress handler resets it to 0. With nTimeWait = 30, the download is cancelled on
            // the 31st second without progress, whatever the total time.
            nCikleWait++;
            if (nCikleWait > nTimeWait)
            {
                webClient1.CancelAsync();
                StatusLabel1.ForeColor = Color.Red;
                StatusLabel1.Text = "Превышено время ожидания!";
                timerControlTimeOut.Enabled = false;
                buttonStopRecive.Visible = false;
                Cursor = Cursors.Default;
            }
            //Запрос на отсутствие повторного вызова Download метода при возникшей ошибке
            if (RepeatWebDownLoad)
            {
                RepeatWebDownLoad = false;
                DownLoadSelectedFile();
            }
        }

        /// <summary>
        /// Событие закрытия формы выбора файла - видимоть формы теряется и передается код завершения
        /// окончания передачи файла - OK/Cancel
        /// </summary>
        private void FormWebData_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a finished download sets result. Any other way of closing, including the
            // window's close box, returns Cancel.
            if (result)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Событие завершения выполнения передачи файла по веб-протоколу
        /// </summary>
        /// <param name="sender">Вызывающий объект</param>
        /// <param name="e">Асинхронные данные о результатах операции</param>
        private void webClient1_DownloadFileCompleted_1(object sender, AsyncCompletedEventArgs e)
        {

            try
            {
                if (e.Error != null)
                {
                    cntError++;
                    // This allows three attempts per start: the first two failures retry and the
                    // third shows the error. The status text numbers them 1 to 3 from cntError +
                    // 1.
                    if (cntError < 3)
                    {
                        // The retry is not started here. The next timer tick, within a second,
                        // sees the flag and calls DownLoadSelectedFile, so the new download does
                        // not begin inside this completion event. The retry depends on the timer
                        // still being enabled.
                        RepeatWebDownLoad = true;
                        return;
                    }
                    DispTextError(e.Error.Message);
                    timerControlTimeOut.Enabled = false;
                    webClient1.CancelAsync();
                    buttonStopRecive.Visible = false;
                    Cursor = Cursors.Default;
                }
                else
                {
                    timerControlTimeOut.Enabled = false;
                    webClient1.CancelAsync();
                    label5.Visible = false;
                    labelReciveBytes.Visible = false;
                    Cursor = Cursors.Default;
                    StatusLabel1.ForeColor = Color.Green;
                    StatusLabel1.Text = @"Прием файла ЭКГ окончен!";
                    // This must be set before Close(), because the FormClosed handler turns it
                    // into DialogResult.OK.
                    result = true;
                    Close();
                }

                flBeginRecive = false;
                buttonStopRecive.Visible = false;

            }
            catch (WebException ex)
            {
                DispTextError(ex.Message);
            }
        }

        /// <summary>
        /// Ф-ция работы прогресс-бара формирования и чтения файла
        /// </summary>
        private void webClient1_DownloadProgressChanged_1(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // The stop button appears only once the first progress event arrives.
                // flBeginRecive is cleared by the download button and on completion.
                if (!flBeginRecive)
                {
                    flBeginRecive = true;
                    buttonStopRecive.Visible = true;
                }
                toolStripProgressBar1.Value = e.ProgressPercentage;
                labelReciveBytes.Text = e.BytesReceived.ToString();
                // Each progress event restarts the timeout window.
                nCikleWait = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Событие нажатия на кнопку остановки передачи файла. Сбразывает признак флага передачи
        /// </summary>
        private void buttonStopRecive_Click(object sender, EventArgs e)
        {
            webClient1.CancelAsync();
            StatusLabel1.ForeColor = Color.Red;
            StatusLabel1.Text = "Прием остановлен пользователем.";
            timerControlTimeOut.Enabled = false;
            buttonStopRecive.Visible = false;
            Cursor = Cursors.Default;
        }

    }
}
