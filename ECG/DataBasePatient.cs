/*
 * Imports ECG recordings from a source directory tree into an archive folder tree. ScanDirectoryDB
 * sets the archive root and starts ListDirectoriesAndFiles, which walks the tree depth-first and
 * hands each .tlc or .std file to ConvertTLC or ConvertSTD. Both converters write a 516-byte
 * header plus sample records to ecgtemp.dat in the work directory. The walker reads that file
 * back, takes patient fields from its header, and copies it into a folder named from name, birth
 * date, gender and clinic, under a file name built from the recording time and search code. The
 * archive root, the file counter and the sample buffers are instance fields, so one instance
 * should run one scan at a time.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using DiagnostMessage;
using HolterExecute;

namespace ECG
{
    class DataBasePatient
    {
        /// <summary>
        /// files counts recordings archived by the current scan and is reset in ScanDirectoryDB;
        /// directories is only ever incremented, so it accumulates across scans.
        /// </summary>
        private int files, directories;
        /// <summary>
        /// The patient folder name is appended to this root with no separator in between, so
        /// whether patient folders land inside the root depends on it ending with a separator.
        /// </summary>
        private string sDBRoot;
        /// <summary>
        /// pLoad is the next free row of prtemp and pRead is the centre row that ConvertShortToByte
        /// handles next; ConvertTLC resets both to 0 before filling prtemp.
        /// </summary>
        private int pLoad, pRead;
        /// <summary>
        /// Reused for every file; ParseHeaderFile refills it from each new ecgtemp.dat before the
        /// archive path is built.
        /// </summary>
        private PatientData.PatientData patData = new PatientData.PatientData();
        /// <summary>
        /// Rescaled TLC samples, one row per input frame and one column per channel; ConvertTLC
        /// fills exactly 3000 rows.
        /// </summary>
        private Int16[,] prtemp = new Int16[3000, 8];
        /// <summary>
        /// Per channel, the row where ConvertShortToByte last recorded a turning point, with 0
        /// meaning none; it is not reset between files.
        /// </summary>
        private int[] nPointPeak = new int[8];
        /// <summary>
        /// Output of one ConvertShortToByte call: row 0 holds the generated in-between value and
        /// row 1 the original sample of each channel.
        /// </summary>
        private Int16[,] pr = new Int16[2, 12];


        public DataBasePatient()
        {
        }

        /// <summary>
        /// Splits a folder name of the form built in ListDirectoriesAndFiles into up to four fields
        /// of row, which must have at least four elements. For "a_b_c_d_e", row becomes "a", "b",
        /// "c", "d_e", because the fourth field keeps any later underscores. Fields that are never
        /// reached keep their old values.
        /// </summary>
        public bool ParceNameDirPatient(ref string[] row, string sName)
        {
            bool bRes = false;
            try
            {
                int iIndex = sName.IndexOf('_');
                // An index above 0 is required, so a name without an underscore, or one starting
                // with one, returns false and leaves row untouched.
                if (iIndex > 0)
                {
                    bRes = true;
                    row[0] = sName.Substring(0, iIndex);

                    int iIndText = sName.IndexOf('_', iIndex + 1);
                    if (iIndText > iIndex)
                    {
                        row[1] = sName.Substring(iIndex + 1, iIndText - iIndex - 1);
                        int iIndDex1This = sName.IndexOf('_', iIndText + 1);
                        if (iIndDex1This > iIndText)
                        {
                            row[2] = sName.Substring(iIndText + 1, iIndDex1This - iIndText - 1);
                            row[3] = sName.Substring(iIndDex1This + 1);
                        }
                        else
                        {
                            // With exactly two underscores, as in "a_b_c", the third field takes
                            // the rest of the name and the fourth is cleared.
                            row[2] = sName.Substring(iIndText + 1);


                            row[3] = "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a null name or a row array shorter than four, is rethrown
                // as a SystemException that carries the original message and stack trace.
                throw new SystemException(e.Message + "\n\r" + e.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Returns -1 when the source directory is missing or the archive root cannot be created;
        /// otherwise it returns the files count, even when an exception stops the walk partway. It
        /// shows message boxes, so it must run on a UI thread.
        /// </summary>
        public int ScanDirectoryDB(string directory, string sDBRootNew)
        {
            sDBRoot = sDBRootNew;
            int iRez = 0;
            try
            {
                DirectoryInfo dI = new DirectoryInfo(directory);
                if (!dI.Exists)
                {
                    MessageBox.Show("The directory does not exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return -1;
                }
                // Resetting here makes the result count only this scan's archived files.
                files = 0;

                if (!Directory.Exists(sDBRoot))
                {
                    try
                    {
                        Directory.CreateDirectory(sDBRoot);
                    }
                    catch (Exception e)
                    {
                        DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                        MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                        return -1;
                    }
                }


                // Only the top level is read here; subdirectories are entered by
                // ListDirectoriesAndFiles itself.
                FileSystemInfo[] sifl = dI.GetFileSystemInfos();

                ListDirectoriesAndFiles(sifl);


            }
            catch (Exception e)
            {
                DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                iRez = files;
                return iRez;
            }

            iRez = files;
            return iRez;
        }

        /// <summary>
        /// Depth-first walk that converts and archives each recognised file. It returns false only
        /// for a null array, and that false stops the parent levels as well. Exceptions are logged
        /// and shown, then true is returned, so an error ends only the current level's loop and the
        /// caller carries on with its next entry.
        /// </summary>
        private bool ListDirectoriesAndFiles(FileSystemInfo[] FSInfo)
        {
            if (FSInfo == null) return false;
            DateTime CreationTime;
            byte[] buff;
            String sAddresDir = "", sFileName = "";
            try
            {
                foreach (FileSystemInfo i in FSInfo)
                {
                    if (i is DirectoryInfo)
                    {

                        directories++;
                        DirectoryInfo di = (DirectoryInfo)i;

                        if (!ListDirectoriesAndFiles(di.GetFileSystemInfos())) return false;
                    }
                    else
                        if (i is FileInfo)
                    {
                        int iRezConvert = -1;
                        FileInfo fi = (FileInfo)i;
                        String sNameExtFile = fi.Extension.ToLower();
                        // The extension is lowercased first, so ".TLC" matches too; files with any
                        // other extension keep -1 and are skipped.
                        if (sNameExtFile == ".tlc")
                        {
                            iRezConvert = ConvertTLC(fi.FullName);
                        }
                        else
                            if (sNameExtFile == ".std")
                        {
                            iRezConvert = ConvertSTD(fi.FullName, Path.GetFileNameWithoutExtension(fi.Name));
                        }
                        // A result of 0 means the converter has just rewritten ecgtemp.dat, so the
                        // reads below always see the current file.
                        if (iRezConvert == 0)
                        {
                            // The whole temporary file is read into buff; ir is the byte count
                            // actually read and later sets how much is written to the archive.
                            FileStream stream = File.OpenRead(SettingApp.WorkDirectory + "ecgtemp.dat");
                            buff = new byte[stream.Length];
                            int ir = stream.Read(buff, 0, buff.Length);
                            stream.Close();

                            // Byte 49 is cleared only in the in-memory copy; ParseHeaderFile below
                            // reads the header from the file on disk, not from buff.
                            buff[49] = 0;
                            sAddresDir = sDBRoot;
                            patData.ParseHeaderFile(SettingApp.WorkDirectory + "ecgtemp.dat");
                            // Empty clinic and search-code values become the placeholder "нет", so
                            // no segment of the folder or file name is blank.
                            if (patData.sClinic == "") patData.sClinic = "нет";
                            if (patData.sKodSearch == "") patData.sKodSearch = "нет";
                            // Example: root "D:\DB\", name "A", a birth year, month and day of Y,
                            // M and D, gender "M" and clinic "нет" give "D:\DB\A_Y-M-D_M_нет".
                            // Numbers are not zero-padded.
                            sAddresDir = sAddresDir + patData.sNamePatient + "_" +
                                patData.BornYear.ToString() + "-" + patData.BornMonth.ToString() + "-" + patData.BornDay.ToString() + "_" +
                                patData.sGender + "_" + patData.sClinic;
                            // Gives names such as "\Y-M-D H-Mi_code.ecg" from the write date,
                            // hour, minute and search code; nothing is zero-padded, so minute 5
                            // appears as "5".
                            sFileName = "\\" + patData.WriteYear.ToString();
                            sFileName = sFileName + "-" + patData.WriteMonth.ToString();
                            sFileName = sFileName + "-" + patData.WriteDay.ToString();

                            sFileName = sFileName + " " + patData.WriteHour.ToString();
                            sFileName = sFileName + "-" + patData.WriteMinute.ToString();
                            sFileName = sFileName + "_" + patData.sKodSearch;
                            sFileName += ".ecg";

                            // Both checks compare fully resolved paths. A patient field holding
                            // ".." or separators can move the folder outside the root or put the
                            // file in a subfolder; such entries are logged and skipped without
                            // counting.
                            if (!IsUnderFolder(sDBRoot, sAddresDir) || !IsFileInFolder(sAddresDir, sAddresDir + sFileName))
                            {
                                DiagnosticLog.WriteEntry("Invalid archive path: " + sAddresDir + sFileName, EventLogEntryType.Error);
                                continue;
                            }

                            // The DateTime constructor throws for out-of-range header fields; the
                            // outer catch then ends this level's loop.
                            CreationTime = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay,
                                patData.WriteHour, patData.WriteMinute, 0, 0);

                            // buff is handed over before writing, so any changes SetDataInHeader
                            // makes to it end up in the archived file.
                            patData.SetDataInHeader(buff);
                            if (!Directory.Exists(sAddresDir))
                            {
                                try
                                {
                                    // If creation fails, the error is shown and the write below is
                                    // still attempted; it then fails into the retry path.
                                    Directory.CreateDirectory(sAddresDir);
                                }
                                catch (Exception e)
                                {
                                    DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                                    MessageBox.Show(e.Message + " - [ " + sAddresDir + " ]");
                                }

                            }

                            String sFileNameAll = sAddresDir + sFileName;
                            FileStream sFileSave = null;
                            try
                            {
                                // OpenWrite does not truncate, so when an older longer file
                                // exists, bytes beyond ir stay at its end. The last-write time is
                                // set to the recording time taken from the header.
                                sFileSave = File.OpenWrite(sFileNameAll);
                                sFileSave.Write(buff, 0, ir);
                                sFileSave.Close();
                                File.SetLastWriteTime(sFileNameAll, CreationTime);
                            }
                            catch (Exception e)
                            {
                                DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                                MessageBox.Show(e.Message + " - [ " + sAddresDir + " ]");
                                // The retry keeps the same folder and time fields and swaps only
                                // the search code for "нет", for cases where the first name could
                                // not be written.
                                sFileName = "\\" + patData.WriteYear.ToString();
                                sFileName = sFileName + "-" + patData.WriteMonth.ToString();
                                sFileName = sFileName + "-" + patData.WriteDay.ToString();

                                sFileName = sFileName + " " + patData.WriteHour.ToString();
                                sFileName = sFileName + "-" + patData.WriteMinute.ToString();
                                sFileName = sFileName + "_нет";
                                sFileName += ".ecg";

                                sFileNameAll = sAddresDir + sFileName;
                                sFileSave = null;
                                try
                                {
                                    sFileSave = File.OpenWrite(sFileNameAll);
                                    sFileSave.Write(buff, 0, ir);
                                    sFileSave.Close();
                                    File.SetLastWriteTime(sFileNameAll, CreationTime);
                                }
                                catch
                                {
                                    // This cancels the increment that follows, so a recording
                                    // whose two writes both fail is not counted.
                                    files--;
                                }
                            }

                            // Counted once per converted file, whichever of the two writes
                            // succeeded.
                            files++;
                        }
                        else
                            continue;
                    }
                }

            }
            catch (Exception e)
            {
                DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// True only when the resolved path is longer than the resolved base and starts with it,
        /// ignoring case. An empty base means the current directory, and any resolution error gives
        /// false. Example: base "D:\DB\" and path "D:\DB\A_x" give true; "D:\DB\..\A" resolves to
        /// "D:\A" and gives false.
        /// </summary>
        private static bool IsUnderFolder(string baseDir, string path)
        {
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
                string full = Path.GetFullPath(path);
                return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the file's resolved parent folder equals dir, after trailing separators
        /// are trimmed and ignoring case. Example: "D:\DB\A" with "D:\DB\A\x.ecg" gives true, but
        /// with "D:\DB\A\sub\x.ecg" gives false. Resolution errors give false.
        /// </summary>
        private static bool IsFileInFolder(string dir, string filePath)
        {
            try
            {
                string folder = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string parent = Path.GetDirectoryName(Path.GetFullPath(filePath));
                return parent != null && string.Equals(parent.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), folder, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the 516-byte header from fixed values, the file's creation time and the file name
        /// as patient name. It then wraps each 24-byte source frame into a 25-byte record,
        /// resamples all 12 channels to four times as many points through ConversECGtoSpline, and
        /// writes header and records to ecgtemp.dat. It returns 0 on success and -1 for a missing
        /// file, an exception or a failed resampling.
        /// </summary>
        private int ConvertSTD(String sNameFile, String sNamepatient)
        {
            if (File.Exists(sNameFile))
            {
                int i=0;
                byte[] b;
                int numService;

                byte[] ResData = new byte[516];

                for (i = 0; i < ResData.Length; i++)
                {
                    ResData[i] = 0;
                }

                try
                {
                    FileStream f = File.OpenRead(sNameFile);

                    // Integer fields are stored as four bytes in machine byte order using
                    // BitConverter.
                    numService = 39236;

                    b = BitConverter.GetBytes(numService);
                    for (i = 0; i < 4; i++) ResData[i] = b[i];

                    // Bytes 4-7 get 13 here and 14 in ConvertTLC, so this slot records which
                    // converter produced the file.
                    numService = 13;
                    b = BitConverter.GetBytes(numService);
                    for (i = 0; i < 4; i++) ResData[i + 4] = b[i];

                    // Byte 360 (12 * 30) is the same byte that ConvertTLC sets to 12 through 90 *
                    // 4, and byte 40 (8 * 5) is the one ConvertTLC sets to 16.
                    ResData[12 * 30] = (byte)12;
                    ResData[8 * 5] = (byte)24;

                    numService = 20 * 20;
                    b = BitConverter.GetBytes(numService);
                    for (i = 0; i < 4; i++) ResData[i + 93 * 4] = b[i];



                    // The recording time comes from the file's creation time in this file system,
                    // not from the file contents.
                    DateTime dt = File.GetCreationTime(sNameFile);
                    b = BitConverter.GetBytes((int)dt.Year);
                    // Each field is written as four bytes, but the next field starts two bytes
                    // later, so only the low two bytes of year, month, hour and minute survive.
                    // The result is 16-bit fields at 378, 380, 386 and 388, with day at 384.
                    for (i = 0; i < 4; i++) ResData[i + 378] = b[i];

                    b = BitConverter.GetBytes((int)dt.Month);
                    for (i = 0; i < 4; i++) ResData[i + 380] = b[i];

                    b = BitConverter.GetBytes((int)dt.Day);
                    for (i = 0; i < 4; i++) ResData[i + 384] = b[i];

                    b = BitConverter.GetBytes((int)dt.Hour);
                    for (i = 0; i < 4; i++) ResData[i + 386] = b[i];

                    b = BitConverter.GetBytes((int)dt.Minute);
                    for (i = 0; i < 4; i++) ResData[i + 388] = b[i];

                    for (i = 0; i < 4; i++) ResData[i + 390] = 0;
                    for (i = 0; i < 4; i++) ResData[i + 392] = 0;
                    // Byte 152 (19 * 8) is the flag that ConvertTLC sets to the inverse of source
                    // byte 152.
                    ResData[19 * 8] = 0x1;

                    byte[] bTmp = System.Text.Encoding.GetEncoding(1251).GetBytes(sNamepatient);
                    // The loop breaks after index 49, and the terminator then overwrites that
                    // byte, so at most 49 name bytes are kept and the zero ends at or before byte
                    // 139. Indexing by character count matches the byte count because code page
                    // 1251 uses one byte per character.
                    for (i = 0; i < sNamepatient.Length; i++)
                    {
                        ResData[90 + i] = bTmp[i];
                        if (i > 48) break;
                    }
                    ResData[90 + i] = (byte)0;

                    // A fixed birth date goes to the same offsets (year 140, month 144, day 148)
                    // that ConvertTLC copies from its source header; the hour is never stored.
                    DateTime dtb = new DateTime(1980, 1, 1, 4, 0, 0, 0);

                    bTmp = BitConverter.GetBytes((int)dtb.Day);
                    for (i = 0; i < 4; i++) ResData[i + 148] = bTmp[i];

                    bTmp = BitConverter.GetBytes((int)dtb.Month);
                    for (i = 0; i < 4; i++) ResData[i + 144] = bTmp[i];

                    bTmp = BitConverter.GetBytes((int)dtb.Year);
                    for (i = 0; i < 4; i++) ResData[i + 140] = bTmp[i];

                    // Whole 24-byte frames only; for example 2410 bytes give 100 points and the
                    // last 10 bytes are ignored.
                    int nPoints = (int)(f.Length / 24);

                    // The size field at offset 356 gets the resampled data length: 100 points
                    // become 400 records of 25 bytes, so 10000.
                    bTmp = BitConverter.GetBytes(nPoints * 25 * 4);
                    for (i = 0; i < 4; i++) ResData[i + 89 * 4] = bTmp[i];

                    // НАЧАЛО промежуточно временного файла
                    FileStream f1 = File.Open(SettingApp.WorkDirectory + "ecgtemp.dat", FileMode.Create, FileAccess.Write);
                    f1.Write(ResData, 0, ResData.Length);

                    byte[] b1 = new byte[nPoints * 25];
                    for (int pointFile = 0; pointFile < nPoints; pointFile++)
                    {
                        // Each record is a marker byte 3 followed by the frame's 24 bytes, which
                        // are 12 channels of two bytes each.
                        b1[pointFile * 25] = 3;
                        f.Read(b1, pointFile * 25 + 1, 24);
                    }

                    f.Close();
                    
                    byte[] b2 = new byte[nPoints * 4 * 25];
                    // On failure the temporary file keeps only the header, and -1 makes the walker
                    // skip it.
                    if (ConversECGtoSpline(b1, nPoints, nPoints * 4, 12, ref b2, null, 0))
                    {
                        f1.Write(b2, 0, b2.Length);
                        f1.Close();
                    }
                    else
                    {
                        f1.Close();
                        return -1;
                    }

                    return 0;

                }
                catch (Exception e)
                {
                    DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                    MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                    return -1;
                }
            }
            else
                return -1;

        }
 
        /// <summary>
        /// Reads the 512-byte source header and maps its time, patient and flag fields into the
        /// 516-byte header. It then reads up to 3000 frames of eight 16-bit samples, rescales and
        /// reorders them, and sends them through ConvertShortToByte, which turns each processed row
        /// into two 17-byte records. Finally it patches the size field. Returns 0 on success, -1
        /// for a missing file or an exception.
        /// </summary>
        private int ConvertTLC(String sNameFile)
        {
            if (File.Exists(sNameFile))
            {
                try
                {
                    FileStream f = File.OpenRead(sNameFile);
                    byte[] nDecode = new byte[48000];
                    byte[] ResData = new byte[516];
                    byte[] bCheck = new byte[512];
                    byte[] bRes = new byte[128];
                    int i;
                    int numService;
                    byte[] b;

                    int count = f.Read(bCheck, 0, 512);
                    // With a short header read, the output header stays all zeros, but conversion
                    // still proceeds with the bytes that follow.
                    if (count == 512)
                    {
                        for (i = 0; i < ResData.Length; i++)
                        {
                            ResData[i] = 0;
                        }

                        numService = 39236;
                        b = BitConverter.GetBytes(numService);
                        for (i = 0; i < 4; i++) ResData[i] = b[i];

                        numService = 14;
                        b = BitConverter.GetBytes(numService);
                        for (i = 0; i < 4; i++) ResData[i + 4] = b[i];

                        // Bytes 48-51 are read as unsigned seconds and multiplied by 10^7 to get
                        // 100 ns ticks, which are added to the fixed base in deltaTime. Example:
                        // 3600 adds 36,000,000,000 ticks, one hour past the base.
                        Int64 time0001 = BitConverter.ToUInt32(bCheck, 48);
                        time0001 = time0001 * 10000000;


                        DateTime deltaTime = new DateTime(1970, 1, 1, 3, 0, 0);

                        Int64 timeStart = deltaTime.Ticks;
                        timeStart = timeStart + time0001;

                        DateTime dt = new DateTime(timeStart);

                        b = BitConverter.GetBytes((int)dt.Year);
                        for (i = 0; i < 4; i++) ResData[i + 378] = b[i];

                        b = BitConverter.GetBytes((int)dt.Month);
                        for (i = 0; i < 4; i++) ResData[i + 380] = b[i];

                        b = BitConverter.GetBytes((int)dt.Day);
                        for (i = 0; i < 4; i++) ResData[i + 384] = b[i];

                        b = BitConverter.GetBytes((int)dt.Hour);
                        for (i = 0; i < 4; i++) ResData[i + 386] = b[i];

                        b = BitConverter.GetBytes((int)dt.Minute);
                        for (i = 0; i < 4; i++) ResData[i + 388] = b[i];

                        for (i = 0; i < 4; i++) ResData[i + 390] = 0;
                        for (i = 0; i < 4; i++) ResData[i + 392] = 0;

                        // The flag is inverted: a nonzero source byte 152 gives 0 and zero gives
                        // 1.
                        if (bCheck[152] > 0)
                            ResData[152] = 0x0;
                        else
                            ResData[152] = 0x1;

                        //patient keyboard ID
                        for (i = 0; i < 8; i++) ResData[i + 82] = bCheck[i + 82];

                        //вставить фамилию, имя,отчество
                        for (i = 0; i < 50; i++)
                        {
                            // The 50-byte name block keeps the same offset, 90 to 139, as in the
                            // source.
                            ResData[90 + i] = bCheck[i + 90];
                        }

                        // дополнительная информация
                        for (i = 0; i < 200; i++)
                        {
                            // 200 bytes from source offsets 161-360 move to 153-352, which ends
                            // before the fields written at 356 and later.
                            ResData[153 + i] = bCheck[161 + i];
                        }

                        //patient unit id
                        for (i = 0; i < 30; i++) ResData[i + 52] = bCheck[i + 52];

                        //dtb.Day
                        for (i = 0; i < 4; i++) ResData[i + 148] = bCheck[i + 148];
                        //dtb.Month
                        for (i = 0; i < 4; i++) ResData[i + 144] = bCheck[i + 144];
                        //dtb.Year
                        for (i = 0; i < 4; i++) ResData[i + 140] = bCheck[i + 140];


                        numService = 12;
                        b = BitConverter.GetBytes(numService);
                        for (i = 0; i < 4; i++) ResData[i + 90 * 4] = b[i];

                        numService = 16;
                        b = BitConverter.GetBytes(numService);
                        for (i = 0; i < 4; i++) ResData[i + 40] = b[i];
                    }

                    // The loop below always processes 3000 frames of 16 bytes; frames beyond the
                    // end of a shorter file are the zero bytes of nDecode and become the value
                    // 485.
                    count = f.Read(nDecode, 0, 24 * 2000);
                    f.Close();

                    // НАЧАЛО промежуточно временного файла
                    FileStream f1 = File.Open(SettingApp.WorkDirectory + "ecgtemp.dat", FileMode.Create, FileAccess.Write);
                    f1.Write(ResData, 0, ResData.Length);

                    Int16[] iData = new Int16[8];


                    byte[] b1 = new byte[18];
                    pLoad = 0;
                    pRead = 0;
               
                    for (int pointFile = 0; pointFile < 3000; pointFile++)
                    {
                        // считать блок данных в упакованном виде
                        for (int j = 0; j < 8; j++)
                        {
                            iData[j] = BitConverter.ToInt16(nDecode, pointFile * 16 + j * 2);
                        }

                        // Output channels 0-7 take source channels 2, 6, 4, 7, 3, 0, 5 and 1, each
                        // divided by 5 with truncation toward zero and raised by 485. Example:
                        // 1000 gives 685 and -7 gives 484.
                        prtemp[pLoad, 0] = (Int16)(iData[2] / 5 + 485);
                        prtemp[pLoad, 1] = (Int16)(iData[6] / 5 + 485);
                        prtemp[pLoad, 2] = (Int16)(iData[4] / 5 + 485);
                        prtemp[pLoad, 3] = (Int16)(iData[7] / 5 + 485);
                        prtemp[pLoad, 4] = (Int16)(iData[3] / 5 + 485);
                        prtemp[pLoad, 5] = (Int16)(iData[0] / 5 + 485);
                        prtemp[pLoad, 6] = (Int16)(iData[5] / 5 + 485);
                        prtemp[pLoad, 7] = (Int16)(iData[1] / 5 + 485);
                        pLoad++;
                        // ConvertShortToByte reads rows pRead-1 to pRead+1, so it is called only
                        // when that lookahead exists. At pLoad 3 the first call handles row 1 and
                        // moves pRead to 2. At pLoad 4 the gap is only 2 and nothing is written.
                        // From pLoad 5 on, each new row allows exactly one call, 2997 in all.
                        if ((pLoad - pRead) > 2)
                        {
                            if (ConvertShortToByte(ref bRes) > 0)
                            {
                                // Each call gives two records: marker 3 plus channels from pr row
                                // 0, then marker 3 plus row 1. bRes[0] is never copied.
                                b1[0] = (byte)3;
                                for (int j = 0; j < 16; j++)
                                {
                                    b1[j + 1] = bRes[j + 0 + 1];
                                }
                                f1.Write(b1, 0, 17);

                                b1[0] = (byte)3;
                                for (int j = 0; j < 16; j++)
                                {
                                    b1[j + 1] = bRes[j + 16 + 1];
                                }
                                f1.Write(b1, 0, 17);
                            }
                        }
                    }

                    // The size field gets the number of data bytes written after the header.
                    b = BitConverter.GetBytes((int)f1.Length - ResData.Length);
                    // Offset 356 is the same size field ConvertSTD fills: 2997 calls times 34
                    // bytes give 101898.
                    f1.Seek(89 * 4, SeekOrigin.Begin);
                    f1.Write(b, 0, 4);
                    f1.Close();
                    return 0;
                }
                catch (Exception e)
                {
                    DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                    MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                    return -1;
                }
            }
            else
                return -1;
        }

        /// <summary>
        /// Doubles the sample rate by placing, for each channel, a generated value before the
        /// current sample, based on the previous, current and next rows. A rising or falling run
        /// uses the midpoint, or a quarter step from the previous value when the previous row was
        /// marked as a turning point. At a peak or trough the value is pulled toward the current
        /// sample, and the current row is marked. It always returns 1.
        /// </summary>
        private int ConvertShortToByte(ref byte[] resData)
        {
            // The first call moves pRead from 0 to 1 so that row pRead-1 exists.
            if (pRead == 0) pRead = pRead + 1;

            for (int j = 0; j < 8; j++)
            {
                Int16 prt1 = prtemp[pRead - 1, j];
                Int16 prt2 = prtemp[pRead, j];
                Int16 prt3 = prtemp[pRead + 1, j];

                pr[1, j] = prtemp[pRead, j];
                // Ties go to the earlier branch, so flat runs count as rising. Example 100, 120,
                // 130 gives 110, or 105 after a marked row. Peak 100, 120, 110 gives 110. Falling
                // 120, 100, 90 gives 110, or 115 after a mark. Trough 120, 100, 110 gives 105.
                if (prt2 >= prt1 && prt3 >= prt2)
                {
                    if ((pRead - 1) == nPointPeak[j])
                        pr[0, j] = (Int16)(prt1 + (prt2 - prt1) / 4);
                    else
                        pr[0, j] = (Int16)((prt1 + prt2) / 2);
                    nPointPeak[j] = 0;
                }
                else
                    if (prt2 >= prt1 && prt3 <= prt2)
                    {
                        pr[0, j] = (Int16)((prt2 - (prt2 - prt1) / 2));
                        nPointPeak[j] = pRead;
                    }
                    else
                        if (prt1 >= prt2 && prt2 >= prt3)
                        {
                            if ((pRead - 1) == nPointPeak[j])
                                pr[0, j] = (Int16)(prt1 - (prt1 - prt2) / 4);
                            else
                                pr[0, j] = (Int16)((prt1 + prt2) / 2);
                            nPointPeak[j] = 0;
                        }
                        else
                            if (prt1 >= prt2 && prt2 <= prt3)
                            {
                                pr[0, j] = (Int16)(prt2 + (prt1 - prt2) / 4);
                                nPointPeak[j] = pRead;
                            }
            }
            // The next call centres on the following row, which ConvertTLC only allows once the
            // row after it is loaded.
            pRead++;


            // Row 0 fills bytes 1-16 and row 1 fills bytes 17-32, two bytes per channel, so
            // resData must hold at least 33 bytes.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    byte[] b = BitConverter.GetBytes(pr[i, j]);
                    resData[j * 2 + i * 16 + 1 + 0] = b[0];
                    resData[j * 2 + 1 + i * 16 + 1 + 0] = b[1];
                }
            }

            resData[0] = 2;
            return 1;
        }

        /// <summary>
        /// For each channel, reads its 16-bit sample from each 25-byte source record at offset 1 +
        /// 2 * channel and fits a cubic spline over x = 0 to nPoint-1. It evaluates the spline at
        /// iRes / k for iRes from 2 up to PointRes-1 and stores the result in destination record
        /// iRes-2. With 100 points and PointRes 400, k is 4 and iRes 10 is sampled at x = 2.5. It
        /// returns false after logging any exception.
        /// </summary>
        public bool ConversECGtoSpline(byte[] bfDataSrc, int nPoint, int PointRes, int channel,
            ref byte[] bfDataDst, object progressbar, byte diagn)
        {
            bool bresult = false;

            double[] x;
            double[] y;
            double[] t;
            short y1;
            double k = ((double)PointRes) / (double)nPoint;
            try
            {
                x = new double[nPoint];
                y = new double[nPoint];
                t = new double[3 + nPoint + (nPoint - 1) * 4 + 100];
                // A null object casts to a null ProgressBar and turns progress off; an object of
                // another type throws and makes the method return false.
                ProgressBar bar = (ProgressBar)progressbar;
                if (bar != null)
                {
                    bar.Value = 0;
                    // The maximum equals the total number of increments below: one per result
                    // index per channel.
                    bar.Maximum = (int)(nPoint * k * channel);
                    bar.Update();
                }


                for (int ichannel = 0; ichannel < channel; ichannel++)  //channel
                {
                    for (int ipoint = 0; ipoint < nPoint; ipoint++)
                    {
                        x[ipoint] = ipoint;
                        y1 = BitConverter.ToInt16(bfDataSrc, ipoint * 25 + ichannel * 2 + 1);
                        y[ipoint] = y1;
                    }
                    // The spline is rebuilt for each channel into the shared t array before that
                    // channel is sampled.
                    Spline3.spline3.buildcubicspline(x, y, nPoint, 0, 0.0, 0, 0.0, ref t);
                    for (int iRes = 0; iRes < (int)(nPoint * k); iRes++) //res
                    {
                        // Indices 0 and 1 are not written, which shifts results down by two;
                        // destination records PointRes-2 and PointRes-1 keep whatever bfDataDst
                        // held.
                        if (iRes > 1)
                        {
                            double y2 = Spline3.spline3.splineinterpolation(ref t, (double)iRes / k);
                            y1 = (short)Math.Round(y2);
                            byte[] b1 = BitConverter.GetBytes(y1);
                            // Each destination record's marker byte is copied from source record
                            // floor((iRes-2) / k); for k = 4, destination records 0-3 take source
                            // record 0's marker.
                            bfDataDst[(iRes - 2) * 25] = bfDataSrc[((int)((iRes - 2) / k)) * 25];
                            bfDataDst[(iRes - 2) * 25 + 1 + ichannel * 2] = b1[0];
                            bfDataDst[(iRes - 2) * 25 + 1 + ichannel * 2 + 1] = b1[1];
                        }
                        if (bar != null) bar.Value += 1;
                    }
                }
                bresult = true;
            }
            catch (Exception e)
            {
                DiagnostMessage.DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, EventLogEntryType.Error);
                MessageBox.Show(e.Message + "\n\r" + e.StackTrace);
                bresult = false;
            }
            return bresult;
        }

    }
}
