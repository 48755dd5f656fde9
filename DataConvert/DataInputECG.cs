/*
 * Takes bytes from a serial port or from a USB device picked by serial number, cuts them into
 * 13-byte frames and passes each frame to an LdRealECG instance, which the public properties and
 * RxDataPort then query. StartInputFromCom opens the source, calls LdRealECG.InitPointBuf and
 * creates a capture file. Incoming bytes are copied into bfInpTemp and handed to SendDataFromPort
 * from several places: the serial DataReceived or ErrorReceived handlers, a polling thread under
 * Mono, or the USB block event. The framing state in RegimInput, cntBytesInPocket and
 * BfPacketInBytes carries over from one chunk to the next. StopInputFromComPort must follow to
 * stop the test-file thread, close the device and close the capture file.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.IO;
using DiagnostMessage;
using Filter;
namespace DataConvert
{
    #region Структура DataInputECG
    /// <summary>
    /// Класс ввода ECG данных с устройства
    /// </summary>
    public class DataInputECG
    {
        /// <summary>
        /// The filters argument is cast straight to Filterd, so any other type throws
        /// InvalidCastException. sWorkDir is joined to "temp.dat" with no separator, so it should
        /// already end with one.
        /// </summary>
        public DataInputECG(object filters, string sWorkDir)
        {
            filtrd = (Filterd)filters;
            ldRealECG = new LdRealECG(filtrd, sWorkDir + "temp.dat" );
            sWorkDirectory = sWorkDir;
            usbio = null;
            serialPort1 = new SerialPort();
            // The handlers are attached once here. The port itself is configured and opened later,
            // in SerialPortOpen.
            serialPort1.DataReceived += new SerialDataReceivedEventHandler( serialPort1_DataReceived );
            serialPort1.ErrorReceived += new SerialErrorReceivedEventHandler(serialPort1_ErrorReceived);
            fs = null;
        }
        #region OffsetBuf
        public int OffsetBuf
        {
            get { return ldRealECG.SucsessPacket; }
        } 
        #endregion
        #region ErrorInput 
        /// <summary>
        /// Общее количество ошибок в принятых пакетах
        /// </summary>
        public int ErrorInput
        {
            get 
            { 
                // Any exception thrown while reading LdRealECG.ErrorInput is reported as zero
                // errors.
                try 
                { 
                    return ldRealECG.ErrorInput; 
                } 
                catch 
                { 
                    return 0; 
                } 
            }
        }
        #endregion
        #region NumberPocketsInp
        public int NumberPocketsInp
        {
            get { return ldRealECG.AllInputPackets; }
        } 
        #endregion
        #region RegimInp
        public int RegimInp
        {
            // Returns the current SendDataFromPort state: 0 searching for a header, 3 after 0xFF,
            // 1 filling the first frame, 2 locked onto frames.
            get { return RegimInput; }
        }
        #endregion

        #region WriteFileTempECG
        /// <summary>
        /// Запись в сборочный файл забракованных и валидных пакетов
        /// </summary>
        /// <param name="bf">Буфер записи</param>
        /// <param name="nPockets">Количество записываемых пакетов</param>
        /// <returns></returns>
        public bool WriteFileTempECG(byte[] bf, int nPockets)
        {
            return ldRealECG.WritePockets(bf, nPockets);
        } 
        #endregion

        #region RxDataPort
        /// <summary>
        /// Функция центрального пульта для получения данных с порта
        /// </summary>
        /// <param name="bf">Буфер чтения ECG данных</param>
        /// <param name="bfPar">Буфер чтения параметров</param>
        /// <param name="statistic">Результат чтения данных</param>
        /// <returns>0</returns>
        public int RxDataPort(ref byte[] bf, ref double[] bfPar, ref int statistic)
        {
            // The return value is always 0, so the read result reaches the caller only through
            // statistic.
            statistic = ldRealECG.GetRealData(ref bf, ref bfPar);
            return 0;
        }
        #endregion

        #region StartInputFromCom
        /// <summary>
        /// Запустить чтение данных из порта
        /// </summary>
        /// <param name="sCom"></param>
        /// <param name="nBaudRate"></param>
        /// <returns></returns>
        public int StartInputFromCom( string sCom, int nBaudRate, int typepocket, string sFileTest )
        {
            // The exact name "telecard_tm" selects the USB path, and it is also passed on as the
            // device serial number. Return codes: 2 when the USB open or the buffer init fails, 4
            // when the serial open fails, 0 on success.
            if ( sCom.Equals( "telecard_tm" ) )
            {
                try
                {
                    StartUSBExpress(sCom, nBaudRate);
                }
                catch (Exception ex)
                {
                    DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    return 2;
                }
            }
            else
            {
                if ( !SerialPortOpen( sCom, nBaudRate, typepocket, sFileTest ) )
                {
                    return 4;
                }
            }
            // Runs only after the source has opened. A nonzero result closes everything that was
            // just opened.
            if (ldRealECG.InitPointBuf() != 0)
            {
                StopInputFromComPort();
                return 2;
            }
            ldRealECG.sNameCom = sCom;
            // The capture file goes in the current working directory and is recreated each
            // session. SendDataFromPort writes every byte it processes into it.
            fs = new FileStream( ".\\test.dat", FileMode.Create, FileAccess.Write );
            return 0;
        } 
        #endregion

        #region StopInputFromComPort
        /// <summary>
        /// Остановить чтение данных из активного порта
        /// </summary>
        public void StopInputFromComPort()
        {
            // Order of shutdown: stop the test-file thread (clear its flag, wait 500 ms, then
            // abort), close the test file, close the USB device, end LdRealECG, lower DTR and
            // close the port.
            try
            {
                try
                {
                    if (threadLoadSendGSM != null)
                    {
                        flSendGSM = false;
                        if (!threadLoadSendGSM.Join(500))
                            threadLoadSendGSM.Abort();
                    }
                    if (fsExamp != null)
                        fsExamp.Close();
                }
                catch
                { }
                if (usbio != null)
                    usbio.USBExpressClose();
                usbio = null;
                ldRealECG.EndLoadRealData();
                if (serialPort1.IsOpen)
                {
                    serialPort1.DtrEnable = false;
                    try { serialPort1.Close(); }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
            // Kept outside the outer try so the capture file is closed even when an earlier step
            // threw.
            try { if (fs != null) { fs.Close(); fs = null; } }
            catch { }
        } 
        #endregion
        #region SerialPortOpen
        /// <summary>
        /// Открыть COM - порт
        /// </summary>
        /// <param name="sCom"></param>
        /// <param name="nBaudRate"></param>
        /// <returns></returns>
        private bool SerialPortOpen( string sCom, int nBaudRate, int typepocket, string sFileTest )
        {
            try
            {
                int n1;
                // The port number is the text after the first 'M'. For example, "COM3" gives
                // IndexOf = 2, Substring(3) = "3" and nCom = 3. A name with no 'M' gives IndexOf =
                // -1, so the whole name reaches int.Parse, which throws, and the method returns
                // false.
                n1 = sCom.IndexOf('M');
                string s1 = sCom.Substring(n1 + 1);
                nCom = int.Parse(s1);
                // Resets the framing state so each session starts by searching for a header.
                RegimInput = 0;
                pInpByteLoad = 0;
                pInpByteRead = 0;
                cntBytesInPocket = 0;
                fsExamp = null;
                threadLoadSendGSM = null;
                cntFFFF = 0;
                s1 = "";
                
                // If the port is already open, its settings stay as they are and only the state
                // above is reset.
                if (!serialPort1.IsOpen)
                {
                    serialPort1.BaudRate = nBaudRate;
                    serialPort1.PortName = sCom;
                    // DataReceived fires once at least 40 bytes are buffered (Mono has no setter for it).
                    try { serialPort1.ReceivedBytesThreshold = 40; } catch (NotImplementedException) { }
                    serialPort1.ReadTimeout = 300;
                    serialPort1.WriteTimeout = 300;
                    serialPort1.Open();
                    typeDevice = serialPort1.PortName + " - port";
                    // Опросить устройство
                    serialPort1.DtrEnable = true;
                    // Type.GetType("Mono.Runtime") is non-null only under Mono. There the polling
                    // thread takes the place of DataReceived. It is a background thread, so it
                    // does not keep the process alive, and it ends once the port closes.
                    if (Type.GetType("Mono.Runtime") != null)
                        new Thread(ReadPortMono) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                return false;
            }
            // The test file is opened only after the port opened. If that fails, InitImitFileECG
            // closes the port and StartInputFromCom returns 4.
            if ( sFileTest != null )
            {
                return InitImitFileECG( sFileTest );
            }
            return true;
        } 
        #endregion

        #region Serial Port 
        /// <summary>
        /// Событие "Поступили данные из порта"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // pInpByteLoad becomes the count actually read, which SendDataFromPort treats as
                // the end index. Exceptions are swallowed, so a failed read or failed processing
                // loses that chunk.
                nBytesInp = serialPort1.BytesToRead;
                if (nBytesInp > 0)
                {
                    // bfInpTemp holds 16400 bytes; a larger backlog is read in parts.
                    pInpByteLoad = serialPort1.Read(bfInpTemp, 0, Math.Min(nBytesInp, bfInpTemp.Length));
                    SendDataFromPort();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Mono never raises DataReceived: while the port is open, this thread hands what arrives
        /// to the same handler.
        /// </summary>
        private void ReadPortMono()
        {
            try
            {
                while (serialPort1.IsOpen)
                {
                    // The handler is passed null event args; it does not read them. When nothing
                    // is buffered, the loop sleeps 5 ms.
                    if (serialPort1.BytesToRead > 0)
                        serialPort1_DataReceived(serialPort1, null);
                    else
                        Thread.Sleep(5);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Drains and processes bytes exactly like DataReceived, so bytes are not left buffered
        /// after a port error.
        /// </summary>
        private void serialPort1_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            try
            {
                nBytesInp = serialPort1.BytesToRead;
                if (nBytesInp > 0)
                {
                    pInpByteLoad = serialPort1.Read(bfInpTemp, 0, Math.Min(nBytesInp, bfInpTemp.Length));
                    SendDataFromPort();
                }
            }
            catch
            { }
        }
        #endregion
        #region SendDataFromPort
        /// <summary>
        /// Первичная обработка и согласование входного потока
        /// </summary>
        private void SendDataFromPort()
        {
            // Each call scans bfInpTemp from index 0 up to pInpByteLoad. When cntFFFF is above
            // 2000, it returns before processing anything.
            pInpByteRead = 0;
            if ( cntFFFF > 2000 )
                return;
            while (!(pInpByteRead == pInpByteLoad ))
            {
                // Every raw byte goes to the capture file before framing, whatever its state.
                fs.WriteByte(bfInpTemp[pInpByteRead]);
                switch (RegimInput)
                {
                    case 0://0xFF
                        // State 0 stores unmatched bytes in row 0 until a 0xFF moves it to state
                        // 3. For example, 13 bytes with no 0xFF produce one rejected frame after
                        // the 13th byte: row 1[0] = 4, flag 1.
                        BfPacketInBytes[0, cntBytesInPocket] = bfInpTemp[pInpByteRead];
                        cntBytesInPocket++;
                        if (bfInpTemp[pInpByteRead] == 255)
                        {
                            RegimInput = 3;
                        }
                        if (cntBytesInPocket >= 13 && bfInpTemp[pInpByteRead] != 0xff)
                        {
                            BfPacketInBytes[1, 0] = 4;
                            ldRealECG.AddPocketInData(BfPacketInBytes, 1);
                            RegimInput = 0;
                            cntBytesInPocket = 0;
                        }
                        break;
                    case 3://0xFE
                        // 0xFF followed by 0xFE is a header. Row 0 restarts with FF FE, the count
                        // goes to 2 and filling begins in state 1.
                        if ( bfInpTemp[ pInpByteRead ] == 254 )
                        {
                            BfPacketInBytes[0, 0] = 255;
                            BfPacketInBytes[0, 1] = 254;
                            cntBytesInPocket = 2;
                            RegimInput = 1;
                        }
                        else
                        {
                            if (cntBytesInPocket >= 13)
                            {
                                BfPacketInBytes[1, 0] = 4;
                                ldRealECG.AddPocketInData(BfPacketInBytes, 1);
                                RegimInput = 0;
                                cntBytesInPocket = 0;
                            }
                            else
                            {
                                // The byte after 0xFF was not 0xFE, so it is run through state 0
                                // instead of dropped. For FF FF FE, the second FF puts the state
                                // back to 3 and the FE then completes the header.
                                RegimInput = 0;
                                goto case 0;
                            }
                        }                            
                        break;
                    case 1:// firs packets
                        // State 1 fills a frame to 13 bytes and checks it with LdRealECG.CheckSum.
                        // A passing first frame is not handed on; it only moves the framing into
                        // state 2. A failing one is passed as rejected and the search restarts.
                        BfPacketInBytes[0, cntBytesInPocket] = bfInpTemp[ pInpByteRead ];
                        cntBytesInPocket ++;
                        if ( cntBytesInPocket >= 13 )
                        {
                            if ( ldRealECG.CheckSum( BfPacketInBytes, 0 ) )
                            {
                                BfPacketInBytes[ 0, 0 ] = 3;
                                RegimInput = 2;
                            }
                            else
                            {
                                BfPacketInBytes[ 1, 0 ] = 4;
                                ldRealECG.AddPocketInData( BfPacketInBytes, 1 );
                                RegimInput = 0;
                            }
                            cntBytesInPocket = 0;
                        }
                        break;
                    case 2://next packets
                        // In state 2, each group of 13 bytes must start FF FE and pass the
                        // checksum. If it does, row 1 is built from type byte 3, then 0xFE, then
                        // row 0 indexes 2 through 13, and is passed with flag 0.
                        BfPacketInBytes[ 0, cntBytesInPocket ] = bfInpTemp[ pInpByteRead ];
                        cntBytesInPocket ++;
                        if ( cntBytesInPocket >= 13 )
                        {
                            cntBytesInPocket = 0;
                            if (BfPacketInBytes[ 0, 0 ] == 255 && BfPacketInBytes[ 0, 1 ] == 254 &&
                                ldRealECG.CheckSum(BfPacketInBytes, 0))
                            {
                                // cntTaktErr counts bad frames since the last good one in state 2.
                                cntTaktErr = 0;
                                BfPacketInBytes[ 0, 0 ] = 3;
                                BfPacketInBytes[ 1, 0 ] = 3;
                                BfPacketInBytes[ 1, 1 ] = 0xFE;
                                for ( int k = 2; k < 14; k ++ )
                                {
                                    BfPacketInBytes[1, k] = BfPacketInBytes[0, k];
                                }
                                ldRealECG.AddPocketInData(BfPacketInBytes, 0);
                                RegimInput = 2;
                            }
                            else
                            {
                                // One bad frame is passed as rejected while the framing stays in
                                // state 2. A second bad frame drops back to searching. For
                                // example: good, then bad (count 1, state 2), then bad (count 2,
                                // state 0).
                                BfPacketInBytes[ 1, 0 ] = 4;
                                ldRealECG.AddPocketInData( BfPacketInBytes, 1 );
                                RegimInput = 2;
                                cntTaktErr ++;
                                if (cntTaktErr >= 2)
                                {
                                    RegimInput = 0;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                // Advances the scan index, wrapping at the 16400-byte buffer length.
                pInpByteRead = (pInpByteRead + 1) % bfInpTemp.Length;
            }
        } 
        #endregion

        #region SendGSM
        /// <summary>
        /// Загрузка данных из GSM
        /// </summary>
        private void SendGSM()
        {
            // Sends the test file to the serial port one byte per loop and ignores exceptions.
            // Once the file is exhausted it keeps looping with nothing to send; only clearing
            // flSendGSM makes it return.
            Byte[] bf = new Byte[30];
            while (true)
            {
                try
                {
                    if (fsExamp != null)
                    {
                        nBB = fsExamp.Read(bf, 0, 1);
                        if (nBB > 0)
                            serialPort1.Write(bf, 0, 1);
                    }
                }
                catch
                { }
                if ( !flSendGSM )
                    return;
            }
        } 
        #endregion
        #region ConvertNewToOld
        /// <summary>
        /// Преобразование нового формата пакета в старый формат
        /// </summary>
        /// <param name="bf"></param>
        private void ConvertNewToOld(ref byte[] bf)
        {
            // Reads 12 two-byte values starting at bf[2], using the machine's byte order through
            // BitConverter. It keeps indexes 0, 1 and 6 to 11, eight values in all; for example, j
            // = 6 reads bytes 14 and 15. Each value is offset by +512 and reordered into b2. Then
            // bf[0..17] is cleared and rebuilt: the low bytes go to bf[2..5] and bf[7..10], and
            // bits 8 and 9 of each value are packed into bf[6] and bf[11]. bf must hold at least
            // 18 bytes.
            short[] b1 = new short[8];
            short[] b2 = new short[8];
            int j, k;
            int i1 = 0;
            for (j = 0; j < 12; j ++)
            {
                if (j < 2 || j > 5)
                {
                    b1[i1] = BitConverter.ToInt16( bf, j * 2 + 2 );
                    i1++;
                }
            }
            for (j = 0; j < 18; j ++)
                bf[j] = 0;
            b2[5] = (short)(b1[0] + 512);
            b2[7] = (short)(b1[1] + 512);
            b2[0] = (short)(b1[2] + 512);
            b2[4] = (short)(b1[3] + 512);
            b2[2] = (short)(b1[4] + 512);
            b2[6] = (short)(b1[5] + 512);
            b2[1] = (short)(b1[6] + 512);
            b2[3] = (short)(b1[7] + 512);
            j = 0;
            // The shift k runs 8, 6, 4, 2, so the high bits of the 1st to 4th values land in bits
            // 0-1, 2-3, 4-5 and 6-7 of bf[6]. For example, b1 = 255 becomes 767 (0x2FF): the low
            // byte is 0xFF and (0x200 >> 8) = 2. A value outside -512..511 loses its bits above
            // bit 9.
            for (k = 8; j < 4; j ++, k -= 2)
            {
                bf[j + 2] = (byte)(b2[j] & 0x00FF);
                bf[6] |= (byte)(((b2[j] & 0x0300) >> k) & 0x00FF);
            }
            j = 5;
            // The second group reads b2[4..7] into bf[7..10] and packs their high bits into bf[11]
            // with the same shifts.
            for (k = 8; j < 9; j ++, k -= 2)
            {
                bf[j + 2] = (byte)(b2[j - 1] & 0x00FF);
                bf[11] |= (byte)(((b2[j - 1] & 0x0300) >> k) & 0x00FF);
            }    
        } 
        #endregion
        #region InitImitFileECG
        /// <summary>
        /// Инициализация считывания имитационного ECG файла и открытия CDMA порта
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool InitImitFileECG(string s)
        {
            try
            {
                fsExamp = System.IO.File.OpenRead(s);
                threadLoadSendGSM = new Thread(SendGSM);
                // The flag is set before Start so SendGSM's loop does not exit on its first check.
                flSendGSM = true;
                threadLoadSendGSM.Start();
                return true;
            }
            catch (Exception)
            {
                threadLoadSendGSM = null;
                flSendGSM = false;
                // On failure the port is closed, so the caller is left with a closed port.
                try { serialPort1.Close(); }
                catch { }
                return false;
            }
        } 
        #endregion

        #region StartUSBExpress
        /// <summary>
        /// Открыть USB - устройство
        /// </summary>
        /// <param name="sdevice">Серийный номер устройства</param>
        /// <param name="baud"></param>
        private void StartUSBExpress(string sdevice, int baud)
        {
            try
            {
                // The USBExpressIO constructor throws when it cannot open a device. That is
                // rewrapped here as a SystemException carrying only the message.
                usbio = new USBExpressIO(sdevice);
                usbio.InputBlockComplectEvent += new EventHandler<USBExpressIO.EventArgInpCompleteClass>(usbio_InputBlockComplectEvent);
                usbio.OutputBlockComplectEvent += new EventHandler(usbio_OutputBlockComplectEvent);
            }
            catch (Exception ex)
            {
                throw (new SystemException(ex.Message));
            }
        }

        private void usbio_InputBlockComplectEvent(object sender, EventArgs e)
        {
            // Each block read from the USB recorder goes through the same framing as the serial bytes.
            USBExpressIO.EventArgInpCompleteClass block = (USBExpressIO.EventArgInpCompleteClass)e;
            // Runs on the USB reader thread. Each block replaces what is in bfInpTemp and is
            // framed exactly like serial input.
            Array.Copy(block.bfBytesInp, bfInpTemp, block.nBytesInp);
            pInpByteLoad = block.nBytesInp;
            SendDataFromPort();
        }

        private void usbio_OutputBlockComplectEvent(object sender, EventArgs e)
        {
        }
        #endregion

        private String sWorkDirectory = "";
        //Буфер принятых данных
        private byte[ ] bfInp = new byte[ 10000 ];
        /// <summary>
        /// Holds one incoming chunk. Its length is also the wrap modulus in SendDataFromPort.
        /// </summary>
        private byte[] bfInpTemp = new byte[16400];

        private int nCom;
        private string typeDevice = "---";//название класса/порта
        private int nBytesInp;


        private int cntBytesInPocket = 0;
        private int nBytesInPocket = 0;
        private int RegimInput;

        /// <summary>
        /// Row 0 assembles the incoming 13 bytes. Row 1 holds what goes to AddPocketInData: type 4
        /// for a rejected frame, or 3 and 0xFE followed by the payload for a good one.
        /// </summary>
        private byte[,] BfPacketInBytes = new byte[2, 16];
        private int cntTaktErr = 0;
        /// <summary>
        /// pInpByteLoad is the end of valid data in bfInpTemp, and pInpByteRead is the scan
        /// position within it.
        /// </summary>
        private int pInpByteLoad = 0;
        private int pInpByteRead = 0;
        private Byte[] bfInputByte = new Byte[1000];
        public EventWaitHandle waitHandlesInpData = new EventWaitHandle(false, EventResetMode.AutoReset);
        private Thread threadLoadSendGSM = null;
        #region Переменные класса
        private Byte[] bfInpTempErr = new byte[1000];
        /// <summary>
        /// Reset to 0 in SerialPortOpen. SendDataFromPort stops processing while it is above 2000.
        /// </summary>
        private int cntFFFF = 0;
        private string s1 = "";
        private SerialPort serialPort1;
        private bool flSendGSM = false;
        private int nBB = 0;
        private FileStream fsExamp;
        private LdRealECG ldRealECG;
        private USBExpressIO usbio;
        private StreamWriter w;
        private FileStream fs;
        private Filterd filtrd;
        #endregion
    } 
    #endregion
}
