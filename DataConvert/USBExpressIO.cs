/*
 * Opens a USB device chosen by serial number through the SLUSBXpressDLL calls and runs two
 * background threads. The reader thread requests 100-byte blocks and raises
 * InputBlockComplectEvent with a copy of each full block. The sender thread waits on
 * waitHandlesOutData, which StartSendBlock sets, and raises OutputBlockComplectEvent.
 * USBExpressClose clears each thread's flag, waits 500 ms and aborts a thread that has not
 * returned. If devices exist but none has the requested serial number, the constructor returns
 * without opening anything or starting threads.
 */
using System;
using System.Text;
using System.Threading;

namespace DataConvert
{
    public class USBExpressIO
    {
        #region Structure EventArgClass
        /// <summary>
        /// Класс события прерывания по окончанию ввода данных
        /// </summary>
        public class EventArgInpCompleteClass : EventArgs
        {
            private readonly Int32 bytesinp;
            private readonly Byte[] BfData;

            /// <summary>
            /// Copies the first nbytes of data into a new array. Subscribers therefore get their
            /// own array while the reader reuses bufRead. data must hold at least nbytes bytes.
            /// </summary>
            public EventArgInpCompleteClass(Int32 nbytes, Byte[] data)
            {
                bytesinp = nbytes;
                BfData = new Byte[bytesinp];
                for (Int32 i = 0; i < bytesinp; i++ )
                {
                    BfData[i] = data[i];
                }
            }
            //Количество принятых байтов
            public Int32 nBytesInp
            {
                get { return bytesinp; }
            }

            //Принятые данные
            public Byte[] bfBytesInp
            {
                get { return BfData; }
            }
        } 
        #endregion

        private Thread threadInpData;
        private Thread threadSendData;        
        private Boolean flJoinInpData;
        private Boolean flJoinSendData;

        private Int32 nBytesWrite;
        private Int32 pBfInpRead;
        private Int32 BytesReadRequest;
        private Int32 BytesWriteRequest;
        public EventWaitHandle waitHandlesOutData = new EventWaitHandle(false, EventResetMode.AutoReset);
        private Int32 Status;
        private UInt32 hUSBDevice;
        #region Структура Буфера приема блоков данных
        //Приемный буфер
        private Byte[] BfInp = new Byte[2000]; 
        #endregion
        #region bfOut
        private byte[] BfOut = new byte[ 100 ];
        #endregion

        #region Public events
        public event EventHandler<EventArgInpCompleteClass> InputBlockComplectEvent;
        public event EventHandler OutputBlockComplectEvent;
        #endregion

        #region USBExpressClose
        public void USBExpressClose()
        {
            try
            {
                // The handle is set to 0 after closing, so a repeated call skips SI_Close. Any
                // exception during shutdown is swallowed.
                if ( hUSBDevice != 0 )
                    SLUSBXpressDLL.SI_Close(hUSBDevice);
                hUSBDevice = 0;
                if ( threadInpData != null )
                {
                    flJoinInpData = false;
                    if ( !threadInpData.Join(500) )
                        threadInpData.Abort();
                }
                if ( threadSendData != null )
                {
                    flJoinSendData = false;
                    if ( !threadSendData.Join(500) )
                        threadSendData.Abort();
                }
            }
            catch
            {}
        }
        #endregion

        #region USBExpressIO constructor
        /// <summary>
        /// Конструктор класса USB Express chip
        /// </summary>
        /// <param name="sSerialDevice">Серийный номер устройства</param>
        public USBExpressIO(string sSerialDevice)
        {
            Int32 numDevices = 0;

            hUSBDevice = 0;
            flJoinInpData = false;
            flJoinSendData = false;
            threadInpData = null;
            threadSendData = null;
            nBytesWrite = 0;
            pBfInpRead = 0;
            BytesReadRequest = 0;
            BytesWriteRequest = 0;
            try
            {
                StringBuilder sbDesStr = new StringBuilder(256);

                Status = SLUSBXpressDLL.SI_GetNumDevices(ref numDevices);
                if (Status == SLUSBXpressDLL.SI_SUCCESS && numDevices > 0)
                {
                    // Asks each device index 0 to numDevices-1 for its serial number and compares
                    // it exactly, case included, with sSerialDevice.
                    for (Int32 i = 0; i < numDevices; i++)
                    {
                        Status = SLUSBXpressDLL.SI_GetProductString(i, sbDesStr, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
                        if (Status == SLUSBXpressDLL.SI_SUCCESS)
                        {
                            //Serial Number board
                            String sSN = sbDesStr.ToString();
                            if ( sSN.Equals(sSerialDevice) )
                            {
                                // Both timeouts are set to 500 before the open call.
                                Status = SLUSBXpressDLL.SI_SetTimeouts(500, 500);
                                Status = SLUSBXpressDLL.SI_Open( i, ref hUSBDevice );
                                // Throws only when the status is a failure and no handle came
                                // back.
                                if ((Status != SLUSBXpressDLL.SI_SUCCESS) && (hUSBDevice == 0))
                                {
                                    throw (new SystemException("Ошибка доступа к USB - устройству."));
                                }
                                // запуск потоков приема и отправки данных
                                threadInpData = new Thread(LoadDataInpFromBufInp);
                                // Each flag is set before its thread starts, so the thread's loop
                                // does not exit on its first check.
                                flJoinInpData = true;
                                threadInpData.Start();
                                threadSendData = new Thread(WriteDataSendToBufOut);
                                flJoinSendData = true;
                                threadSendData.Start();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Reached when counting devices fails or finds none.
                    throw (new SystemException("Устройство USB - не найдено."));
                }
            }
            catch (Exception e)
            {
                // Any failure closes whatever was opened and rethrows as a SystemException with
                // only the message.
                USBExpressClose();
                throw (new SystemException(e.Message));
            }
        } 
        #endregion

        #region LoadDataInpFromBufInp()
        /// <summary>
        /// Поток загрузки принятых данных
        /// </summary>
        private void LoadDataInpFromBufInp()
        {
            // Each cycle requests 100 bytes. Only a read returning exactly 100 bytes with
            // SI_SUCCESS is used; shorter reads are discarded.
            BytesReadRequest = 100;
            Int32 nBytesRead = 0;
            Byte [] bufRead = new Byte [ 200 ];
            while (true) 
            {
                try
                {
                    nBytesRead = 0;
                    //Чтение данных из порта в буфер
                    Int32 ss = SLUSBXpressDLL.SI_Read (hUSBDevice, ref bufRead[0], BytesReadRequest, ref nBytesRead, 0);
                    if (nBytesRead == BytesReadRequest )
                    {
                        if ( ss == SLUSBXpressDLL.SI_SUCCESS )
                        {
                            for ( Int32 j = 0;  j < nBytesRead; j++ )
                            {
                                // Also copies the block into the 2000-byte ring BfInp, wrapping
                                // pBfInpRead with the modulo.
                                BfInp[ pBfInpRead ] = bufRead[ j ];
                                pBfInpRead = ( pBfInpRead + 1 ) % ( BfInp.Length );
                            }
                            EventArgInpCompleteClass e1 = new EventArgInpCompleteClass( nBytesRead, bufRead );
                            // The event is raised on this reader thread, so subscribers' handlers
                            // run on it.
                            if ( InputBlockComplectEvent != null )
                                InputBlockComplectEvent( this, e1);
                        }
                    }
                }
                catch
                {}
                // Waits 20 ms between reads. The stop flag is checked only after the wait, once
                // per cycle.
                Thread.Sleep( 20 );
                if ( !flJoinInpData )
                    return;
            }
        } 
        #endregion

        #region StartSendBlock
        /// <summary>
        /// запуск отправки данных
        /// </summary>
        /// <param name="bf">Массив данных</param>
        /// <param name="nBytes">количество байтов</param>
        public void StartSendBlock( Byte[ ] bf, Int32 nBytes )
        {
            // Copies at most BfOut.Length (100) bytes. nBytesWrite becomes 100 only when input was
            // cut short: nBytes = 150 copies 100 and sets 100, while nBytes = 40 copies 40 and
            // leaves 0. When nBytes is 0 or less, nothing is copied and no signal is sent.
            nBytesWrite = 0;
            if ( nBytes > 0 )
            {
                for ( Int32 i = 0; i < nBytes; i ++ )
                {
                    if ( i == BfOut.Length )
                    {
                        nBytesWrite = i;
                        break;
                    }
                    BfOut[ i ] = bf[ i ];
                }
                waitHandlesOutData.Set();
            }
        }
        #endregion
        #region WriteDataSendToBufOut()
        /// <summary>
        /// Поток отправки данных
        /// </summary>
        private void WriteDataSendToBufOut()
        {
            while (true)
            {
                try
                {
                    // The 500 ms timeout means the stop flag is checked at least twice a second.
                    // The handle is auto-reset, so several Set calls before a wait wake it only
                    // once.
                    Boolean bs = waitHandlesOutData.WaitOne( 500, false ); 
                    if ( bs )
                    {
                        if ( OutputBlockComplectEvent != null )
                            OutputBlockComplectEvent(this, EventArgs.Empty );
                    }
                }
                catch
                {
                
                }
                if ( !flJoinSendData )
                    return;
            }
        }
        #endregion
    }
}
