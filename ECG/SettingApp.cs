/*
 * Loads and saves the program's settings. The static constructor picks a work folder from
 * ECG_WORKDIR or local application data, and reads screen size and DPI. It then creates two
 * settings objects, each reading its own text file in that folder. SettingsFile maps every public
 * instance field of its subclass to one escaped "name=value" line by reflection. It calls the
 * Loaded hook after each Reload and Save, so SettingsECG can copy its values into the
 * WorkDirectories statics and create the database folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PatientData;

namespace ECG
{
    /// <summary>
    /// Настройки программы: рабочая папка, параметры экрана, основные настройки (set) и цвета (setcolor).
    /// Настройки хранятся в файлах рабочей папки и загружаются при первом обращении.
    /// </summary>
    public static class SettingApp
    {
        /// <summary>Рабочая папка программы (оканчивается разделителем).</summary>
        public static string WorkDirectory;
        /// <summary>Имя файла таблицы регионов, пунктов отправки и ассистентов.</summary>
        public static string sNameFilePointsSendEKG = "PointsSendEKG.dat";
        /// <summary>
        /// Display pixels per millimetre, from the DPI measured in the static constructor.
        /// </summary>
        public static float horzPx_in_mmDisp;
        public static float vertPx_in_mmDisp;
        /// <summary>
        /// Primary screen size in pixels, or 1280 by 1024 when there is no primary screen.
        /// </summary>
        public static int horsize_px;
        public static int versize_px;
        public static SettingsECG set;
        public static SettingsColor setcolor;

        static SettingApp()
        {
            string dir = Environment.GetEnvironmentVariable("ECG_WORKDIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ECG");
            // Trimming and then appending the separator leaves exactly one at the end, so callers
            // can append file names directly, as in "settings.txt" below.
            WorkDirectory = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Does nothing if the folder already exists; it must exist before the settings files
            // are read or written.
            Directory.CreateDirectory(WorkDirectory);

            Rectangle scr = Screen.PrimaryScreen != null ? Screen.PrimaryScreen.Bounds : new Rectangle(0, 0, 1280, 1024);
            horsize_px = scr.Width;
            versize_px = scr.Height;
            // Falls back to 96 DPI when a Graphics cannot be created; the empty catch keeps that
            // default.
            float dpiX = 96, dpiY = 96;
            try
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    dpiX = g.DpiX;
                    dpiY = g.DpiY;
                }
            }
            catch (Exception) { }
            // Dividing dots per inch by 25.4 mm per inch gives pixels per mm, so 96 DPI gives
            // about 3.78.
            horzPx_in_mmDisp = dpiX / 25.4f;
            vertPx_in_mmDisp = dpiY / 25.4f;

            // Must run after WorkDirectory is set, because SettingsECG field initializers build
            // DataBasePath and SDCardPath from it.
            set = new SettingsECG(WorkDirectory + "settings.txt");
            setcolor = new SettingsColor(WorkDirectory + "colors.txt");
        }

        /// <summary>Сохранить все настройки.</summary>
        public static void SettingAppSave()
        {
            // Each Save also calls Loaded, so the WorkDirectories copies are refreshed too.
            set.Save();
            setcolor.Save();
        }
    }

    /// <summary>
    /// Набор настроек, хранимый в текстовом файле строками «имя=значение» (открытые поля класса).
    /// </summary>
    public abstract class SettingsFile
    {
        private readonly string fileName;

        protected SettingsFile(string fileName)
        {
            this.fileName = fileName;
            // Derived-class field initializers run before this base constructor, so defaults are
            // already set when Reload overwrites them with file values. The virtual Loaded also
            // sees initialized fields.
            Reload();
        }

        /// <summary>Перечитать настройки из файла (значения по умолчанию, если файла нет).</summary>
        public void Reload()
        {
            if (File.Exists(fileName))
            {
                foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
                {
                    // Only the first '=' splits name from value; lines without '=' or with an
                    // empty name are skipped.
                    int eq = line.IndexOf('=');
                    if (eq <= 0)
                        continue;
                    // Names match public instance fields case-sensitively; unknown names, such as
                    // a removed setting, are ignored.
                    FieldInfo fi = GetType().GetField(line.Substring(0, eq), BindingFlags.Public | BindingFlags.Instance);
                    if (fi == null)
                        continue;
                    try
                    {
                        // A value that fails to convert is dropped by the empty catch, and the
                        // field keeps its current value.
                        fi.SetValue(this, FromText(fi.FieldType, line.Substring(eq + 1)));
                    }
                    catch (Exception) { }
                }
            }
            // Runs even when the file is missing, so the defaults are still passed on.
            Loaded();
        }

        /// <summary>Сохранить настройки в файл.</summary>
        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (FieldInfo fi in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                sb.Append(fi.Name).Append('=').Append(ToText(fi.GetValue(this))).Append('\n');
            // A viewer reload saves from its worker thread while a filter click saves from the UI.
            lock (this)
                File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
            // Runs after the write, so in-memory values and the hook's copies match what is on
            // disk.
            Loaded();
        }

        /// <summary>
        /// Subclasses override this to react after loading or saving; the base does nothing.
        /// </summary>
        protected virtual void Loaded() { }

        private static string ToText(object value)
        {
            // Each item is escaped before joining, so a comma inside an item becomes %2C and
            // cannot split it. For example, "a,b" and "c" give "a%2Cb,c".
            List<string> list = value as List<string>;
            if (list != null)
                return string.Join(",", list.ConvertAll(Uri.EscapeDataString));
            if (value == null)
                return "";
            // Converts with the invariant culture, so numbers read back the same under any locale.
            // Escaping keeps '=', commas and line breaks out of the line, so "255, 190, 190" is
            // stored as "255%2C%20190%2C%20190".
            return Uri.EscapeDataString(TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value));
        }

        private static object FromText(Type type, string text)
        {
            // An empty value gives an empty list; Split would otherwise give one empty item.
            if (type == typeof(List<string>))
                return text.Length == 0 ? new List<string>() : new List<string>(Array.ConvertAll(text.Split(','), Uri.UnescapeDataString));
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(Uri.UnescapeDataString(text));
        }
    }

    /// <summary>
    /// Основные настройки программы.
    /// </summary>
    public class SettingsECG : SettingsFile
    {
        public CultureInfo Lang = new CultureInfo("ru-RU");
        /// <summary>
        /// Ends with a separator, like WorkDirectory; Loaded creates this folder.
        /// </summary>
        public string DataBasePath = SettingApp.WorkDirectory + "DataBase" + Path.DirectorySeparatorChar + "DB1" + Path.DirectorySeparatorChar;
        public int nMaxPtientDB = 1000;
        public bool flSetSortDB;
        public int ColumnSortDB;
        public int TypeSortDB;
        public string CurrentnameDoctor = "";

        public int ColorShema;
        public uint Filters;
        public bool Filter50HzMetrolog;
        /// <summary>Фильтр тренда (бит 0x100): убирает нулевую линию кодов регистратора (около 512) при приеме ЭКГ
        /// и при конвертации старых записей. Программа его нигде не меняет, поэтому он включен по умолчанию.</summary>
        public bool FilterTrendMetrolog = true;
        public int nTimeFilterTrendInScreen = 3;
        public int Amplification = 4;
        public float SpeedPaper = 25;
        public float WidthGrid = 1;
        public bool flDispGrid = true;
        public bool flPrecisionScale = true;
        public int flLineWidht = 1;
        public bool flHeightChanToScrn;
        public bool flDispEnergyRR;
        public bool flPanelToolDown = true;
        public bool flTypeTime;
        public int nSizeFragment = 60;
        public int NumberCompressChannel = 1;
        public bool flOnlyHolter;

        public bool flExpertOnOff;
        public bool flJumpExpert;
        public bool flControlRRdisp;
        public bool flControlRRinput;
        public int BorderRRdown = 50;
        public int BorderRRup = 100;
        public Color colorMetkaRRdown = Color.Blue;
        public Color colorMetkaRRup = Color.Red;
        public Color colorMetkaRRnormal = Color.Green;
        public bool flOscDown;
        public bool flOscUp;
        public bool flOscAnyAritm;
        public bool flOscFind;
        public bool flSoundRRdown;
        public bool flSoundRRup;
        public bool flSoundRRnorma;
        public bool flSoundInputError;
        public string FileSoundRRnorma = "";
        public string FileSoundRRup = "";
        public string FileSoundRRdown = "";
        public string fileSoundInputError = "";

        public bool flScrollNewRecord;
        /// <summary>
        /// The low 12 bits are set, one for each of the 12 names in ListChannels.
        /// </summary>
        public int BitDispInputChannels = 0xFFF;
        public List<string> ListChannels = new List<string> { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" };
        public bool flTestPort;
        public int nBaudRateTM = 115200;
        /// <summary>Папка карты памяти регистратора, когда Mono не находит съёмного диска (на Linux всегда).</summary>
        public string SDCardPath = SettingApp.WorkDirectory + "SDCard";
        /// <summary>Порт кардиографа, если поиск по реестру его не нашел ("telecard_tm" - USB).</summary>
        public string NameComPortTM = "COM1";

        public bool flPrintLandscape = true;
        public int printpixel = 1;
        public int GridPrintWidth = 1;
        public Color ColorGridPrint = Color.LightCoral;
        public int nReport;
        public bool flInsReportIntervAllecg = true;
        public bool flInsReportSkaterogr = true;
        public bool flInsReportTableTachiBradi = true;
        public bool flInsReportECGmimaxRR = true;
        public bool flInsReportECGselect = true;
        public bool flInsReportJournal = true;
        public bool flInsreportExpert = true;
        public DateTime dtBegDay = new DateTime(2000, 1, 1, 7, 0, 0);
        public DateTime dtBegNight = new DateTime(2000, 1, 1, 23, 0, 0);

        public string CentralClinic = "";
        public bool flNameFAP;
        public bool flNameAssist;
        public bool flWeight;
        public bool flHeight;
        public bool flArterialPress;

        public List<string> ListAddressMail = new List<string>();
        public int MailTo;
        public string sMailFrom = "";
        public string sMailServer = "127.0.0.1";
        public string sMailUser = "";
        public string sMailPassw = "";

        public string FtpServer = "ftp://127.0.0.1:2121/";
        public string FtpDir = "";
        public string FtpUser = "";
        public string FtpPassword = "";
        public int FtpTimeWait = 30;
        public bool flFtpProxy;
        public bool flFtpProxyFromIE;
        public string FtpProxyHost = "";
        public string FtpProxyUser = "";
        public string FtpProxyPassw = "";
        public int FtpProxyPort = 8080;

        public string SOAPuserID = "";
        public string SOAPpassw = "";

        public SettingsECG(string fileName) : base(fileName) { }

        /// <summary>Передать значения библиотекам и создать папку базы данных.</summary>
        protected override void Loaded()
        {
            // Runs on every load and save, so a newly set DataBasePath exists before it is
            // published.
            Directory.CreateDirectory(DataBasePath);
            // Publishes values for code that reads WorkDirectories rather than this object.
            WorkDirectories.DataBasePath = DataBasePath;
            WorkDirectories.WorkDirectory = SettingApp.WorkDirectory;
            WorkDirectories.CurrentnameDoctor = CurrentnameDoctor;
            WorkDirectories.flInsReportIntervAllecg = flInsReportIntervAllecg;
            WorkDirectories.flInsReportSkaterogr = flInsReportSkaterogr;
            WorkDirectories.flInsReportTableTachiBradi = flInsReportTableTachiBradi;
            WorkDirectories.flInsReportECGmimaxRR = flInsReportECGmimaxRR;
            WorkDirectories.flInsReportECGselect = flInsReportECGselect;
            WorkDirectories.flInsReportJournal = flInsReportJournal;
            WorkDirectories.flInsreportExpert = flInsreportExpert;
            WorkDirectories.dtBegDay = dtBegDay;
            WorkDirectories.dtBegNight = dtBegNight;
        }
    }

    /// <summary>
    /// Цвета экрана и меню.
    /// </summary>
    public class SettingsColor : SettingsFile
    {
        /// <summary>
        /// With no Loaded override, reloading or saving colours touches only colors.txt.
        /// </summary>
        public Color BackGround = Color.White;
        public Color Grid = Color.FromArgb(255, 190, 190);
        public Color Grid_mm = Color.FromArgb(255, 220, 220);
        public Color Line = Color.Black;
        public Color LineShadow = Color.Gray;
        public Color ChannelForeColor = Color.Navy;
        public Color TextScreen = Color.DarkBlue;
        public Color TextHR = Color.DarkRed;
        public Color MenuBack = SystemColors.Control;
        public Color MenuForeColor = SystemColors.ControlText;
        public Color mVForeColor = Color.Black;
        public Color mVbackground = Color.White;

        public SettingsColor(string fileName) : base(fileName) { }
    }
}
