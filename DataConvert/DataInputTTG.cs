/*
 * Collects a raw byte stream from one of three sources: a recorded file replayed by a one-shot
 * timer, a serial port, or a DirectSound microphone capture. Each byte goes through one of two
 * telecard decoders, and every decoded 16-byte packet is queued in LdRealTTG, which RxDataPort
 * reads from. Live bytes from the port event or the capture-polling timer pass through
 * LoadDataToBufInp into the bfInp ring, and an auto-reset event wakes a worker thread that drains
 * the ring into the decoder. Bytes fed to the decoders are also copied into the bfGSM ring for
 * ReadBytesGSM. Live input is also recorded to ecg_soundcode.wav, which StopInputFromComPort
 * archives at the end of a session.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using DiagnostMessage;
using Microsoft.DirectX.DirectSound;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;


namespace DataConvert
{
    public class DataInputTTG
    {        
        /// <summary>
        /// Used as the capture rate when the requested rate is neither 8000 nor 16000. It is also
        /// the capture buffer length in bytes and the wrap point in timerLoadFragmentSound. With
        /// 8-bit mono, that buffer holds one second at 8000 Hz and half a second at 16000 Hz.
        /// </summary>
        const int SAMPLES = 8000;

        /// <summary>
        /// Auto-reset, so one Set from LoadDataToBufInp releases one WaitOne in
        /// LoadDataInpFromBufInp. Several Sets made before the worker wakes collapse into one, but
        /// nothing is lost because the worker drains everything between the two ring indices.
        /// </summary>
        public EventWaitHandle waitHandlesInpData = new EventWaitHandle(false, EventResetMode.AutoReset);

        private Thread treadLoadSendGSM;
        private Thread treadInpData;        
        string sWorkDirectory = "";
        /// <summary>
        /// True once the old decoder (DataTCG) is in use. The statistic properties then return 0,
        /// except EnergyTelephone, which switches to the old decoder's value. InpInit clears it.
        /// </summary>
        bool flNewOldTelecard;
        /// <summary>
        /// Set when replay reaches the end of the file or StopRestoreWav runs. While it is true,
        /// RxDataPort reports 0 and the replay tick exits at once.
        /// </summary>
        bool flTeleCardEndPocket;
        int flPocketType;
        /// <summary>
        /// Read position in pBufWav during replay. StartRestoreWav sets it to 201, so the first 201
        /// bytes of the file are never decoded.
        /// </summary>
        int pBytesWav = 0;
        /// <summary>
        /// 0 selects the automatic choice in PushByteToDecoderTT, 1 forces the old decoder and 2
        /// forces the new one. It is set through SetTypeTelecardDecoder.
        /// </summary>
        int nTypeDecoderTT = 0;
        int BytesReadWav;
        byte[]  pBufWav;
        DataTCGn datatcgn;
        DataTCG datatcg;
        System.Timers.Timer timerRestoreWav;
        Filter.Filterd filtrd;
        LdRealTTG ldRealTTG;
        FileStream fsExamp;
        FileStream fGsmPri;
        int nResDecod1;
        /// <summary>
        /// Ring of raw bytes written by the replay tick or the input worker and drained by
        /// ReadBytesGSM. pbfGSMinp == pbfGSMout means empty, so at most 9999 unread bytes can be
        /// told apart from empty.
        /// </summary>
        byte[] bfGSM = new byte[10000];
        int pbfGSMinp = 0;
        int pbfGSMout = 0;
        /// <summary>
        /// Decoder output: byte 0 holds the packet count and each packet follows as 16 bytes. The
        /// 40 bytes hold the count plus two packets, at bytes 1..16 and 17..32.
        /// </summary>
        byte[] ResDecod1 = new byte[40];
        /// <summary>
        /// Packet handed to ldRealTTG: byte 0 is the packet type and bytes 1..16 are the decoded
        /// data.
        /// </summary>
        byte[] bTmp = new byte[40];

        /// <summary>
        /// Staging area for one serial read or one capture poll. Serial reads are limited to its
        /// length.
        /// </summary>
        byte[] bfInpTemp = new byte[6400];

        SerialPort serialPort1 = new SerialPort();
        string typeDevice = "---";

        CaptureBuffer MySndBuf;
        System.Timers.Timer timerTestCapturingSound;
        /// <summary>
        /// Offset in the capture buffer up to which captured bytes have already been taken.
        /// </summary>
        int loadpos;
        int nMicrophoneSamplePerSecond = 0;
        int cntSoundErr;

        int pTCG = 0;   // pTeleCardGamma - counter processed bytes at current period

        /// <summary>
        /// Set by the new decoder through a ref argument. During replay it holds the current byte
        /// back.
        /// </summary>
        bool flInsertPacketSound = false;
        /// <summary>
        /// Becomes 100 whenever the new decoder raises flInsertPacketSound during replay, then
        /// drops by one per accepted byte. It therefore stays nonzero for 100 bytes after the last
        /// request. Only replay changes it, and StartRestoreWav sets it to 0.
        /// </summary>
        public int flInsertSoundErr { get; private set; }

        WriteWavBackground wrWav;
        /// <summary>
        /// Becomes true once bytes have been written to the recording file. StopInputFromComPort
        /// archives the recording only then.
        /// </summary>
        bool flBeginWriteWav = false;
        string sfullnamewav = null;

        #region BLOCK RegimTestTon
        /// <summary>
        /// Tone-test state: ish counts bytes received during the test, bk holds the previous byte,
        /// p indexes massiv and sum collects absolute differences. ResTestTon starts at 4 and
        /// becomes 0 or 8 when the test completes.
        /// </summary>
        bool flRegimTestTon = false;
        bool flRegimTestTonEnd = false;
        int[] massiv = new int[1000];
        int ish = 0;
        int bk = 0;
        int p = 0;
        int sum = 0;
        int ResTestTon = 4;
        #endregion

        #region BLOCK Send_GSM_Answer
        /// <summary>
        /// Cleared to stop the SendGSM loop, which checks it after each write.
        /// </summary>
        bool flSendGSM = false;
        int nBB = 0;
        #endregion

        #region BLOCK Working_buffer
        /// <summary>
        /// Ring filled by LoadDataToBufInp through pByteInpLoad and drained by
        /// LoadDataInpFromBufInp through pByteInpRead. Each index is advanced by only one side, and
        /// equal indices mean empty.
        /// </summary>
        byte[] bfInp = new byte[10000];
        int pByteInpLoad = 0;
        int pByteInpRead = 0;
        #endregion

        /// <summary>
        /// filters must be a Filter.Filterd, or the cast throws. sWorkDir is joined by plain
        /// concatenation here and in StartInputFromCom, so it needs a trailing separator. The
        /// constructor builds the loader, both timers and both decoders, but starts none of them.
        /// </summary>
        public DataInputTTG(object filters, string sWorkDir)
        {            
            filtrd = (Filter.Filterd)filters;

            sWorkDirectory = sWorkDir;

            ldRealTTG = new LdRealTTG(filtrd, sWorkDir+"temp.dat");

            // Started only by StartRestoreWav. The 1 ms interval lets the next part of the file
            // follow almost at once. One-shot, so a tick cannot start while another still decodes.
            timerRestoreWav = new System.Timers.Timer(1);
            timerRestoreWav.AutoReset = false;
            timerRestoreWav.Elapsed += new ElapsedEventHandler(OntimerRestoreWav);

            serialPort1.DataReceived += new SerialDataReceivedEventHandler(serialPort1_DataReceived);

            timerTestCapturingSound = new System.Timers.Timer(100);
            timerTestCapturingSound.Elapsed += new ElapsedEventHandler(timerLoadFragmentSound);
            MySndBuf = null;
            loadpos = 0;
            cntSoundErr = 0;
            sfullnamewav = null;
            datatcgn = new DataTCGn(sWorkDirectory);
            datatcg = new DataTCG();
            flBeginWriteWav = false;
        }

        /******************************************************/
        // Коды ошибок загриузки реального сигнала:
        // 0 - OK
        // 2 - Не удачная попытка поднять очередь буферов;
        // 4 - Ошибка при открыти порта;
        // 5 - Ошибка открытия входного файла на запись;
        /******************************************************/
        public bool FlagOldDevice
        {
            get { return flNewOldTelecard; }
        }

        public int SetFull_band
        {
            set { datatcgn.full_band = value; }
        }

        /// <summary>
        /// Error counters come only from the new decoder. While the old decoder is active, this and
        /// SummaError report 0.
        /// </summary>
        public int ErrDecodeTLC
        {
            get 
            {
                if (flNewOldTelecard)
                    return 0;
                else
                    return datatcgn.n_Error;
            }
        }

        public int SummaError
        {
            get
            {
                if (flNewOldTelecard)
                    return 0;
                else
                    return datatcgn.sum_err;
            }
        }

        public int SetTypeTelecardDecoder
        {
            set { nTypeDecoderTT = value ; }
        }

        public double EnergyTelephone
        {
            get
            {
                if (flNewOldTelecard)
                    return datatcg.CurrentEnergy;
                else
                    return datatcgn.CurrentEnergy;
            }
        }
        public double QualityTelephone
        {
            get
            {
                if (flNewOldTelecard)
                    return 0;
                else
                    return datatcgn.CurrentQuality;
            }
        }
        public bool FlResetFapch
        {
            set { datatcgn.flResetFapch = value; }
        }

        /// <summary>
        /// Result of the most recent decoder push as kept in pTCG. It is zeroed at the start of
        /// every push.
        /// </summary>
        public int nResDecod
        {
            get { return pTCG; }
        }


        /// <summary>
        /// Copies every unread byte from the bfGSM ring into bf from index 0, advances the read
        /// index and returns the count, which is 0 when the ring is empty. bf must hold everything
        /// gathered since the last call, up to 9999 bytes. Example: with in = 5 and out = 9998, it
        /// returns bytes 9998, 9999 and 0..4, seven in all.
        /// </summary>
        public int ReadBytesGSM(ref byte[] bf)
        {
            int nBR = 0;
            while (pbfGSMinp != pbfGSMout)
            {
                bf[nBR] =  bfGSM[pbfGSMout];
                pbfGSMout = (pbfGSMout + 1) % bfGSM.Length;
                nBR++;
            }
            return nBR;
        }

        /// <summary>
        /// Очищение буфера слов 
        /// </summary>
        public void ClearMassiveSlovo()
        {
            datatcgn.ClearMassiveSlovo();
        }

        /// <summary>
        /// Запись слов в файл
        /// TCGData.TeleCard_file
        /// </summary>
        /// <returns></returns>
        public bool WriteMassiveSlovo()
        {            
            return datatcgn.WriteMassiveSlovo();
        }

        public int CountSaveSlovo
        {
            get
            {
                if (flNewOldTelecard)
                    return 0;
                else
                    return datatcgn.nCountSavedSlovo;
            }
        }

        public int AllSlovo
        {
            get { return datatcgn.GetCountAllSlovo(); }
        }

        public bool flSlovo 
        {
            get { return datatcgn.flChangeSlovo; }
            set { datatcgn.flChangeSlovo = value; }
        }

        /// <summary>
        /// Loads the whole file into memory and decodes it from offset 201 on the replay timer,
        /// starting with the new decoder in automatic mode. It returns 2 if the loader queue cannot
        /// be initialised and 5 if the file is missing, unreadable or 200 bytes or shorter.
        /// Otherwise it returns 0.
        /// </summary>
        public int StartRestoreWav(string sfile)
        {
            sfullnamewav = null;
            flBeginWriteWav = false;

            flInsertSoundErr = 0;

            InpInit();    // начальная инициализация для распаковщиков

            flPocketType = 4;   // POCKET_TYPE_TCGWAV;
            pBytesWav = 201;
            flNewOldTelecard = false;
            // The queue is initialised before the file is read, so a rejected file still leaves
            // the queue reset.
            if (ldRealTTG.InitPointBuf() != 0)
                return 2;   // Error Open Queue pBuffer
            if (File.Exists(sfile))
            {
                try
                {
                    FileStream fs = File.OpenRead(sfile);
                    // A file of 200 bytes or less would leave nothing past the starting offset to
                    // decode.
                    if (fs.Length > 200)
                    {
                        // The array has 10 spare bytes. Replay is bounded by BytesReadWav, not by
                        // the array length.
                        pBufWav = new byte[fs.Length + 10];
                        BytesReadWav = fs.Read(pBufWav, 0, (int)fs.Length);
                        fs.Close();
                    }
                    else
                    {
                        fs.Close();
                        return 5;
                    }
                }
                catch
                {
                    return 5;    // Error Open Input WAV
                }
                
                // A Thread can be started only once, so the loader is started only while still
                // Unstarted. Later sessions reuse the running thread.
                if ((ldRealTTG.treadLoadRealToBuf.ThreadState & ThreadState.Unstarted) == ThreadState.Unstarted)
                {
                    ldRealTTG.treadLoadRealToBuf.Start();
                }
                timerRestoreWav.Enabled = true;
                timerRestoreWav.Start();
            }
            else
                return 5;    // Error Open Input WAV

            return 0;    // OK
        }

        /// <summary>
        /// A tick already running finishes its pass and restarts the timer. The following tick sees
        /// the end flag and returns without restarting it.
        /// </summary>
        public void StopRestoreWav()
        {
            flTeleCardEndPocket = true;
            timerRestoreWav.Stop();
            timerRestoreWav.Enabled = false;
            ldRealTTG.EndLoadRealData();
        }

        private void OntimerRestoreWav(Object source, System.Timers.ElapsedEventArgs e)
        {
            // The timer is one-shot, so ticks cannot overlap; it is restarted at the end. If end of
            // data was already flagged on entry, the tick returns without restarting.
            timerRestoreWav.Stop();
            int res = 0;
            if (flTeleCardEndPocket)
                return;
            // Each pass offers the byte at pBytesWav to the decoder. Any nonzero result, decoded
            // packets or -1, ends the tick, and the next tick carries on from the same position.
            while (res == 0)
            {
                if (pBytesWav < BytesReadWav)
                {                    
                    res = PushByteToDecoderTT(pBufWav[pBytesWav]);
                    // While the new decoder signals an inserted packet, the position is not
                    // advanced. The same byte is offered again on the next pass and is not copied
                    // to bfGSM until the decoder accepts it.
                    if (flInsertPacketSound)
                    {
                        flInsertSoundErr =  100;
                    }
                    else
                    {
                        if (flInsertSoundErr > 0)                       
                            flInsertSoundErr--;
                        bfGSM[pbfGSMinp] = pBufWav[pBytesWav];
                        pBytesWav++;    // разрешить вставлять в буфер только после того, как вставили этот байт
                        pbfGSMinp = (pbfGSMinp + 1) % bfGSM.Length;
                    }
                }
                else
                {
                    // Once end of data is reached, RxDataPort reports 0 and the timer is not
                    // restarted by later ticks.
                    flTeleCardEndPocket = true;
                    break;
                }
            }
            timerRestoreWav.Start();
        }

        /// <summary>
        /// Feeds one byte to the selected decoder and stores the result in pTCG. In automatic mode
        /// the new decoder is tried first. A -1 from it switches to the old decoder until InpInit
        /// runs, and the same byte is pushed again there. A positive result enqueues every packet
        /// in ResDecod1.
        /// </summary>
        private int PushByteToDecoderTT(Byte data)
        {
            pTCG = 0;
            switch (nTypeDecoderTT)
            {
                case 1:  //  ДЕКОДЕР СТАРОГО ТЕЛЕКАРДИОФОНА
                    flNewOldTelecard = true;
                    pTCG = datatcg.PushToDecoder(data, ref ResDecod1);
                    break;
                case 2:  //  ДЕКОДЕР НОВОГО ТЕЛЕКАРДИОФОНА
                    pTCG = datatcgn.PushToDecoder(data, ref ResDecod1, ref flInsertPacketSound);
                    break;
                default:  //  Автоматический выбор ДЕКОДЕРА ТЕЛЕКАРДИОФОНА
                    if (!flNewOldTelecard)
                        pTCG = datatcgn.PushToDecoder(data, ref ResDecod1, ref flInsertPacketSound);
                    else
                        pTCG = datatcg.PushToDecoder(data, ref ResDecod1);

                    if (pTCG == -1)
                    {
                        flNewOldTelecard = true;
                        pTCG = datatcg.PushToDecoder(data, ref ResDecod1);
                    }
                    break;
            }

            // Type 3 marks a normal packet and type 4 one produced while the new decoder reports
            // an error; old-decoder packets are always type 3. Example: ResDecod1[0] = 2 enqueues
            // two packets, taken from bytes 1..16 and 17..32.
            if (pTCG > 0)
            {
                bTmp[0] = 3;    //  типо пакета - сырые данные SIGNAL
                if (!flNewOldTelecard)
                {
                    if (datatcgn.n_Error != 0)
                    {
                        bTmp[0] = 4;    //  типо пакета - сырые данные ERROR
                    }
                }

                int n1 = ResDecod1[0];

                for (int i = 0; i < n1; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        bTmp[j + 1] = ResDecod1[1 + i * 16 + j];
                    }

                    ldRealTTG.AddPocketInData(bTmp);
                }
            }
            return pTCG;
        }

        /// <summary>
        /// Fills bfPar from the loader queue and puts the loader's return value in statistic. After
        /// replay has ended, statistic is 0 and bfPar is left as it was. The method always returns
        /// 0.
        /// </summary>
        public int RxDataPort(ref byte[] bf,ref double[] bfPar,ref int statistic)
        {            
            if (!flTeleCardEndPocket)
            {
                statistic = ldRealTTG.GetRealData(ref bfPar);
            }
            else
            {
                statistic = 0;
            }                                

            return 0;
        }

        /// <summary>
        /// Resets the bfInp indices, ends any tone test, reinitialises both decoders and clears the
        /// end and old-decoder flags. The bfGSM indices are not reset, so ReadBytesGSM can still
        /// return bytes from an earlier session.
        /// </summary>
        private void InpInit()
        {
            pByteInpLoad = 0;
            pByteInpRead = 0;
            #region BLOCK RegimTestTon
            flRegimTestTon = false;
            flRegimTestTonEnd = false;
            #endregion
            datatcg.DecoderInit();
            datatcgn.DecoderInit(sWorkDirectory);
            flTeleCardEndPocket = false;
            flNewOldTelecard = false;
        }

        /// <summary>
        /// Старт загрузки реального сигнала с ком-порта
        /// sCom - "COM1...."; or "Mic"  
        /// </summary>
        /// <param name="sCom"></param>
        /// <param name="nBaudRate"></param>
        /// <param name="typepocket"></param>
        /// <param name="sFileTest"> звук лягушки - тональная модуляция "lob.wav"</param>
        /// <returns></returns>
        /******************************************************/
        // Коды ошибок загриузки реального сигнала:
        // 0 - OK
        // 2 - Не удачная попытка поднять очередь буферов;
        // 4 - Ошибка при открыти порта;
        // 5 - Ошибка открытия входного файла на запись;
        /******************************************************/
        public int StartInputFromCom(string sCom, int nBaudRate, int typepocket, string sFileTest,int nsamplepersecond)
        {
            // The steps run in order: reset the decoders, rotate and create the recording, open
            // the source, then initialise the queue and start the loader. sCom containing "COM"
            // selects the serial port and "Mic" the microphone, where typepocket is used as the
            // capture device index. Any other sCom opens no source but can still return 0.
            InpInit();    // начальная инициализация для распаковщиков

            fGsmPri = null;
            sfullnamewav = null;
            flBeginWriteWav = false;

            try
            {
                #region Сдвиг старых файлов
                // Rotation keeps six recordings. ecg_soundcode5 is deleted, then 4→5, 3→4, 2→3,
                // 1→2 and the base name →1 are copied, each keeping its source's creation time.
                // Working from the oldest name down means each copy overwrites a file already
                // moved. The list is taken once, so only names present at the start are moved, and
                // they are matched against sWorkDirectory + name.
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sWorkDirectory);
                FileInfo[] fi = dir.GetFiles("ecg_soundcode*.wav", SearchOption.TopDirectoryOnly);
                if (fi.Length > 0)
                {
                    try
                    {
                        DateTime fidate = new DateTime();
                        foreach (FileInfo fil in fi)
                        {
                            if (fil.FullName == (sWorkDirectory + "ecg_soundcode5.wav"))
                            {
                                fil.Delete();
                                break;
                            }
                        }
                        foreach (FileInfo fil in fi)
                        {
                            if (fil.FullName == (sWorkDirectory + "ecg_soundcode4.wav"))
                            {
                                fidate = fil.CreationTime;
                                fil.CopyTo(sWorkDirectory + "ecg_soundcode5.wav", true);                                
                                FileInfo f = new FileInfo(sWorkDirectory + "ecg_soundcode5.wav");                                    
                                f.CreationTime = fidate; 
                            }
                        }
                        foreach (FileInfo fil in fi)
                        {
                            if (fil.FullName == (sWorkDirectory + "ecg_soundcode3.wav"))
                            {
                                fidate = fil.CreationTime;
                                fil.CopyTo(sWorkDirectory + "ecg_soundcode4.wav", true);                                
                                FileInfo f = new FileInfo(sWorkDirectory + "ecg_soundcode4.wav");
                                f.CreationTime = fidate; 
                            }
                        }
                        foreach (FileInfo fil in fi)
                        {
                            if (fil.FullName == (sWorkDirectory + "ecg_soundcode2.wav"))
                            {
                                fidate = fil.CreationTime;
                                fil.CopyTo(sWorkDirectory + "ecg_soundcode3.wav", true);                                
                                FileInfo f = new FileInfo(sWorkDirectory + "ecg_soundcode3.wav");
                                f.CreationTime = fidate; 
                            }
                        }
                        foreach (FileInfo fil in fi)
                        {
                            if (fil.FullName == (sWorkDirectory + "ecg_soundcode1.wav"))
                            {
                                fidate = fil.CreationTime;
                                fil.CopyTo(sWorkDirectory + "ecg_soundcode2.wav", true);                                
                                FileInfo f = new FileInfo(sWorkDirectory + "ecg_soundcode2.wav");
                                f.CreationTime = fidate; 
                            }
                        }
                        foreach (FileInfo fil in fi)
                        {
                            if (fil.FullName == (sWorkDirectory + "ecg_soundcode.wav"))
                            {
                                fidate = fil.CreationTime;
                                fil.CopyTo(sWorkDirectory + "ecg_soundcode1.wav", true);                                
                                FileInfo f = new FileInfo(sWorkDirectory + "ecg_soundcode1.wav");
                                f.CreationTime = fidate; 
                            }                            
                        }                     
                    }
                    catch (Exception exe)
                    {
                        DiagnosticLog.WriteEntry(exe.Message + "\n\r" + exe.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                        System.Windows.Forms.MessageBox.Show(exe.Message + "\n\r" + exe.StackTrace, "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                #endregion

                sfullnamewav = Path.Combine(sWorkDirectory, "ecg_soundcode.wav");

                // File.Create truncates an existing ecg_soundcode.wav, whose content was just
                // copied to ecg_soundcode1.wav.
                fGsmPri = File.Create(sfullnamewav);
            }
            catch
            {
                if (fGsmPri != null)
                    fGsmPri.Close();
                return 5;    // Error Open Input wav
            }

            if (sCom.Contains("COM"))
            {
                // On a failed open, StopInputFromComPort closes whatever was opened and the open
                // is tried once more. A second failure returns 4.
                if (!SerialPortOpen(sCom, nBaudRate, typepocket, sFileTest))
                {
                    StopInputFromComPort();
                    if (!SerialPortOpen(sCom, nBaudRate, typepocket, sFileTest))
                    {
                        StopInputFromComPort();
                        return 4;    // Error Open COM
                    }
                }
            }
            else if (sCom.Contains("Mic"))
            {
                // StartSoundRecord honours only 8000 and 16000. Other rates fall back to SAMPLES.
                nMicrophoneSamplePerSecond = nsamplepersecond;

                if (!StartSoundRecord(typepocket))
                {
                    StopInputFromComPort();
                    return 4;    // Error Open Mic
                }
            }

            // The queue is started after the source. If it fails, the source is stopped and 2 is
            // returned.
            if (ldRealTTG.InitPointBuf() != 0)
            {
                StopInputFromComPort();    
                return 2;    // Error Open Queue pBuffer
            }

            if ((ldRealTTG.treadLoadRealToBuf.ThreadState & ThreadState.Unstarted) == ThreadState.Unstarted)
            {
                ldRealTTG.treadLoadRealToBuf.Start();
            }
            return 0;  // OK
        }

        /// <summary>
        /// Tears down every live source. Each risky step is guarded so that one failure does not
        /// skip the rest: SendGSM is stopped, the loader ended, the tone test cleared, DTR dropped
        /// and the port closed, the worker aborted, the test file and recording closed, and capture
        /// stopped. The recording is archived on a background thread only if bytes were written
        /// this session and the file exceeds 1024 bytes.
        /// </summary>
        public void StopInputFromComPort()
        {
            flSendGSM = false;
            ldRealTTG.EndLoadRealData();
            // Regim test Ton
            flRegimTestTon = false;
            flRegimTestTonEnd = false;

            try
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.DtrEnable = false;
                    serialPort1.Close();
                }
            }
            catch { }

            try
            {
                // The worker loop never returns, so Abort is what ends it. If no worker was
                // created, the exception is swallowed.
                treadInpData.Abort();
            }
            catch { }

            if (fsExamp != null)
            {
                fsExamp.Close();
                fsExamp = null;
            }

            try
            {
                if (fGsmPri != null)
                    fGsmPri.Close();
            }
            catch(Exception e)
            {
                DiagnosticLog.WriteEntry(e.Message + "\n\r" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }                    

            StopSoundRecord();


            // sfullnamewav is null in replay sessions, so replay never archives.
            if (sfullnamewav != null && flBeginWriteWav)
            {
                FileInfo fi = new FileInfo(sfullnamewav);

                if (fi.Length > 1024)
                    wrWav = new WriteWavBackground(sfullnamewav, sWorkDirectory);
            }
            flBeginWriteWav = false;
        }

        /// <summary>
        /// Port settings and the optional test file apply only when the port is not already open.
        /// The SendGSM thread and the input worker are started in either case. It returns false,
        /// after logging and showing the error, if the port cannot open or a thread cannot start.
        /// </summary>
        private bool SerialPortOpen(string sCom, int nBaudRate, int typepocket, string sFileTest)
        {
            if (!serialPort1.IsOpen)
            {                
                try
                {
                    serialPort1.BaudRate = nBaudRate;
                    serialPort1.PortName = sCom;
                    // A threshold of 1 raises DataReceived as soon as any byte arrives.
                    serialPort1.ReceivedBytesThreshold = 1;
                    serialPort1.ReadTimeout = 300;
                    serialPort1.WriteTimeout = 300;

                    serialPort1.Open();
                    typeDevice = serialPort1.PortName + " - port";
                    // DTR is raised only after a successful open and is dropped again in
                    // StopInputFromComPort.
                    serialPort1.DtrEnable = true;
                }
                catch(Exception er)
                {
                    DiagnosticLog.WriteEntry(er.Message + "\n\r" + er.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    System.Windows.Forms.MessageBox.Show(er.Message + "\n\r" + er.StackTrace, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return false;       // Не открывается COM порт
                }

                try
                {
                    // A test file that cannot be opened is ignored. SendGSM then writes
                    // zero-filled blocks.
                    if (sFileTest != null)
                    {
                        fsExamp = File.OpenRead(sFileTest);
                    }
                }
                catch { }
            }
            try
            {
                treadLoadSendGSM = new Thread(SendGSM);
                flSendGSM = true;
                treadLoadSendGSM.Start();
            }
            catch (Exception er)
            {
                flSendGSM = false;
                try
                {
                    serialPort1.Close();
                }
                catch { }
                DiagnosticLog.WriteEntry(er.Message + "\n\r" + er.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(er.Message + "\n\r" + er.StackTrace, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;   // Пропала возможноть создать поток передачи обратных данных для телекардиофона
            }
            try
            {
                treadInpData = new Thread(LoadDataInpFromBufInp);                    
                treadInpData.Start();
            }
            catch (Exception er)
            {
                flSendGSM = false;
                try
                {
                    serialPort1.Close();
                }
                catch { }
                DiagnosticLog.WriteEntry(er.Message + "\n\r" + er.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(er.Message + "\n\r" + er.StackTrace, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;   // Пропала возможноть создать поток teardInpData для входных данных
            }

            return true;
        }

        /// <summary>
        /// Runs on the port's event thread and reads in chunks no larger than bfInpTemp until
        /// BytesToRead is 0. Each chunk is handed to LoadDataToBufInp before the next read
        /// overwrites bfInpTemp. Any exception ends the handler silently.
        /// </summary>
        void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int nBytesRead;
            try
            {
                nBytesRead = serialPort1.BytesToRead;
                while (nBytesRead > 0)
                {
                    nBytesRead = serialPort1.Read(bfInpTemp, 0, Math.Min(nBytesRead, bfInpTemp.Length));
                    LoadDataToBufInp(nBytesRead);
                    nBytesRead = serialPort1.BytesToRead;
                }
            }
            catch { }
        }

        #region BLOCK RegimTestTon
        /// <summary>
        /// Проверка исправности трактов ТД и наличия телефонов
        /// Нормальное завершение проверки: 
        /// 0 - исправный ТД
        /// 2 - неисправен левый тракт
        /// 4 - неисправен правый тракт
        /// 6 - неисправны оба тракта
        /// 8 - при проверке была потеряна связь
        /// </summary>
        /// <param name="sCom"></param>
        /// <param name="nBaudRate"></param>
        /// <returns></returns>
        public int StartTestTon(string sCom, int nBaudRate, int typepocket)
        {
            // Blocks the caller for up to about five seconds, 500 polls of 10 ms, while
            // LoadDataToBufInp analyses incoming bytes, then stops the port and returns
            // ResTestTon. Only typepocket 4 runs the test. Other values, a port that fails to
            // open, or a test that never completes all return 4.
            ResTestTon = 4;
            if (typepocket != 4)
            {
                return ResTestTon;
            }

            InpInit();    // начальная инициализация для распаковщиков

            flPocketType = typepocket;
            ish = 0;
            bk = 0;
            p = 0;
            sum = 0;

            flRegimTestTon = true;
            flRegimTestTonEnd = false;

            if (SerialPortOpen(sCom, nBaudRate, typepocket, null))
            {
                int i = 0;
                while (true)
                {
                    Thread.Sleep(10);
                    if (flRegimTestTonEnd)
                    {
                        break;
                    }
                    else
                        i++;
                    if (i > 500)
                    {
                        break;
                    }
                }
                StopInputFromComPort();
            }
            else
            {
                flRegimTestTon = false;
                flRegimTestTonEnd = false;
            }
            return ResTestTon;
        }

        #endregion

        #region BLOCK Send_GSM_Answer
        /// <summary>
        /// Runs on its own thread while flSendGSM stays true and writes to the port without pause
        /// between files. With a test file it sends chunks of up to 1000 bytes with a 5 ms sleep;
        /// once the file is exhausted, Read returns 0 and zero-length writes follow. Without a file
        /// it sends full 1000-byte blocks back to back. Write errors are swallowed and the loop
        /// goes on.
        /// </summary>
        private void SendGSM()
        {
            byte[] bufOut = new byte[1000];
            while (true)
            {
                try
                {
                    if (fsExamp != null)
                    {
                        nBB = fsExamp.Read(bufOut, 0, bufOut.Length);
                        serialPort1.Write(bufOut, 0, nBB);
                        Thread.Sleep(5);
                    }
                    else
                    {
                        serialPort1.Write(bufOut, 0, bufOut.Length);
                    }               
                }
                catch { }

                if (!flSendGSM)
                    break;
            }
        }
        #endregion

        #region BLOCK Working_buffer

        /// <summary>
        /// Waits for the event, then drains bfInp from pByteInpRead up to pByteInpLoad. Each byte
        /// is copied into bfGSM and pushed to the decoder before the read index moves on. The loop
        /// has no exit and ends only through Abort.
        /// </summary>
        private void LoadDataInpFromBufInp()
        {
            while (true)
            {
                bool flready = waitHandlesInpData.WaitOne();
                if (flready)
                {
                    while (pByteInpLoad != pByteInpRead)
                    {
                        bfGSM[pbfGSMinp] = bfInp[pByteInpRead];
                        pbfGSMinp = (pbfGSMinp + 1) % bfGSM.Length;

                        PushByteToDecoderTT(bfInp[pByteInpRead]);                        
                        pByteInpRead =(pByteInpRead+1) % bfInp.Length;
                    }
                }               
            }
        }

        /// <summary>
        /// Called with the number of valid bytes in bfInpTemp by both the serial handler and the
        /// capture timer. In tone-test mode the bytes are analysed and not queued. Otherwise they
        /// are appended to the bfInp ring, written to the recording and the worker is signalled.
        /// Exceptions are swallowed.
        /// </summary>
        private void LoadDataToBufInp(int nBytesInp)
        {            
            try
            {
                if (flRegimTestTon)
                {
                    for (int i = 0; i < nBytesInp; i++)
                    {
                        // Trace: bytes 1..10000 only update bk. Bytes 10001..11000 store the
                        // difference from the previous byte in massiv[0..999]. Byte 11001 sums the
                        // absolute differences and gives 0 if the sum exceeds 2000, else 8, and
                        // later bytes are ignored. Example: constant input sums to 0, giving 8.
                        // Input alternating 100 and 110 sums to 1000×10 = 10000, giving 0.
                        ish++;
                        if (ish > 11001)
                            continue;
                        if (ish > 11000)
                        {
                            ResTestTon = 8;
                            for (int j = 0; j < 1000; j++)
                            {
                                sum += Math.Abs(massiv[j]);
                            }
                            if (sum > 2000)
                            {
                                ResTestTon = 0;
                            }
                            flRegimTestTonEnd = true;
                        }
                        else
                        {
                            if (ish > 10000)
                            {
                                massiv[p++] = bk - bfInpTemp[i];
                            }
                            bk = bfInpTemp[i];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < nBytesInp; i++)
                    {
                        bfInp[pByteInpLoad] = bfInpTemp[i];                        
                        pByteInpLoad = (pByteInpLoad + 1) % bfInp.Length;
                    }

                    if (fGsmPri != null)
                    {
                        // The recording receives the bytes exactly as queued, and the flag lets
                        // StopInputFromComPort know there is something to archive.
                        fGsmPri.Write(bfInpTemp, 0, nBytesInp);
                        flBeginWriteWav = true;
                    }
                    waitHandlesInpData.Set();
                }
            }
            catch { }
        }

        #endregion

        #region Sound Record
        /// <summary>
        /// nDevice indexes the capture device list, and false is returned if it is out of range or
        /// any DirectSound step throws. On success the looping capture, the input worker and the
        /// 100 ms poll timer are running.
        /// </summary>
        private bool  StartSoundRecord(int nDevice)
        {
            loadpos = 0;
            cntSoundErr = 0;
            try
            {                
                CaptureBufferDescription MyCaptureBufferDescription = new CaptureBufferDescription();
                DeviceInformation di;
                CaptureDevicesCollection cdc = new CaptureDevicesCollection();
                if (cdc.Count > nDevice)
                {
                    di = cdc[nDevice];
                }
                else
                    return false;

                Capture MyCapture = new Capture(di.DriverGuid);

                WaveFormat format = new WaveFormat();
                if (nMicrophoneSamplePerSecond == SAMPLES ||(nMicrophoneSamplePerSecond == 16000))
                    format.SamplesPerSecond = nMicrophoneSamplePerSecond;
                else
                    format.SamplesPerSecond = SAMPLES;
                format.Channels = 1;
                format.BitsPerSample = 8;
                // One channel × 8 bits / 8 gives a BlockAlign of 1, so AverageBytesPerSecond
                // equals the rate, for example 16000.
                format.BlockAlign =(short)(format.Channels * format.BitsPerSample / 8);
                format.AverageBytesPerSecond = format.BlockAlign * format.SamplesPerSecond;
                format.FormatTag = WaveFormatTag.Pcm;

                // Create the capture buffer
                MyCaptureBufferDescription.Format = format;
                // The buffer is SAMPLES × BlockAlign = 8000 bytes at either rate. The wrap at
                // SAMPLES in timerLoadFragmentSound matches it because BlockAlign is 1.
                MyCaptureBufferDescription.BufferBytes = (SAMPLES * format.BlockAlign);
                MyCaptureBufferDescription.ControlEffects = false;
                MyCaptureBufferDescription.WaveMapped = true;
                MySndBuf = new CaptureBuffer(MyCaptureBufferDescription, MyCapture);

                // Looping capture wraps the write position back to 0, so each poll must handle the
                // wrap.
                MySndBuf.Start(true);

                treadInpData = new Thread(LoadDataInpFromBufInp);
                treadInpData.Start();                
            }
            catch (Exception er)
            {
                DiagnosticLog.WriteEntry(er.Message + "\n\r" + er.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(er.Message + "\n\r" + er.StackTrace, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;   // Пропала возможноть создания потока
            }
            timerTestCapturingSound.Enabled = true;
            timerTestCapturingSound.Start();

            return true;
        }

        /// <summary>
        /// When no capture buffer exists it leaves the buffer alone, so serial sessions can call it
        /// too. The poll timer is stopped either way.
        /// </summary>
        private  void StopSoundRecord()
        {
            if (MySndBuf != null)
            {
                if (MySndBuf.Capturing)
                {
                    MySndBuf.Stop();
                }
                MySndBuf.Dispose();
                MySndBuf = null;
            }
            timerTestCapturingSound.Stop();
            timerTestCapturingSound.Enabled = false;
        }

        /// <summary>
        /// Every 100 ms copies the bytes captured since loadpos into bfInpTemp and hands them to
        /// LoadDataToBufInp. The timer is stopped during the read and restarted in finally, so a
        /// slow read cannot overlap the next tick. If the buffer exists but is not capturing, the
        /// tick does nothing.
        /// </summary>
        void timerLoadFragmentSound(Object source, System.Timers.ElapsedEventArgs e)
        {            
            int nByteValue = 0;
            if (MySndBuf == null)
                return;

            int nPlayPos, nWritePos;

            MySndBuf.GetCurrentPosition(out nPlayPos, out nWritePos);
            if (MySndBuf.Capturing)
            {                
                timerTestCapturingSound.Stop();
                try
                {
                    // Example: with loadpos 1000 and write position 2600, it reads 1600 bytes, one
                    // 100 ms slice at 16000 Hz.
                    if (nWritePos > loadpos)
                    {
                        int[] bfsz = { nWritePos - loadpos, 1, 1 };
                        System.Array answer =
                            MySndBuf.Read(loadpos, typeof(byte), LockFlag.None, bfsz);

                        foreach (Object asw in answer)
                        {
                            byte r = (byte)asw;
                            bfInpTemp[nByteValue] = r;
                            nByteValue++;
                        }
                        loadpos = nWritePos;

                        LoadDataToBufInp(nByteValue);
                    }
                    else
                    {
                        // Example: with loadpos 7500 and write position 300, it reads 500 bytes up
                        // to SAMPLES, then 300 from 0, 800 in all. Equal positions read nothing.
                        if (nWritePos < loadpos)
                        {
                            int[] bfsz = { SAMPLES - loadpos, 1, 1 };
                            System.Array answer =
                                MySndBuf.Read(loadpos, typeof(byte), LockFlag.None, bfsz);

                            foreach (Object asw in answer)
                            {
                                byte r = (byte)asw;
                                bfInpTemp[nByteValue] = r;
                                nByteValue++;
                            }

                            int[] bfsz1 = { nWritePos, 1, 1 };
                            System.Array answer1 =
                                MySndBuf.Read(0, typeof(byte), LockFlag.None, bfsz1);

                            foreach (Object asw in answer1)
                            {
                                byte r = (byte)asw;
                                bfInpTemp[nByteValue] = r;
                                nByteValue++;
                            }

                            loadpos = nWritePos;

                            LoadDataToBufInp(nByteValue);
                        }
                    }               
                }
                catch (Microsoft.DirectX.DirectSound.SoundException er)
                {                    
                    // Successful reads do not reset the count; only StartSoundRecord does. The
                    // 21st DirectSound error in a session therefore stops capture and reports it.
                    // The finally still restarts the timer, whose later ticks return at once
                    // because the buffer is null.
                    cntSoundErr++;
                    if (cntSoundErr > 20)
                    {
                        StopSoundRecord();
                        DiagnosticLog.WriteEntry(er.Message + "\n\r" + er.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                        System.Windows.Forms.MessageBox.Show(er.Message + "\n\r" + er.StackTrace, "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                finally
                {
                    timerTestCapturingSound.Start();
                }
            }
        }
        #endregion
    }
}
