/*
 * Writes packets to a file in the background. StartWriteToFile creates the file with a 516-byte
 * header holding the current date and time and type-dependent fields, then starts a writer thread.
 * LoadDataForWriteFile copies packets into a ring of 500 slots of 32 bytes each and signals
 * waitHandles[0]. The writer thread reopens the file in append mode and writes out every pending
 * slot. StopWriteToFile signals waitHandles[1] to end the thread. The caller and the writer thread
 * share the load and read indexes pLoadBfData and pReadBfData.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using DiagnostMessage;

namespace DataConvert
{
    #region Структура WriteFile
    class WriteFile
    {
        public bool LoadDataForWriteFile( byte[ ] bf, int ncountPockets )
        {
            if ( flEriteToFile )
            {
                for ( int i = 0; i < ncountPockets; i ++ )
                {
                    // One slot is always left empty so that equal indexes mean an empty ring; at
                    // most 499 packets can wait. Packets that arrive while the ring is full are
                    // dropped for this call.
                    if ( ( pLoadBfData + 1 ) % 500 == pReadBfData )
                        break;
                    for ( int j = 0; j < nBytesInPocket; j ++ )
                    {
                        // Each incoming packet takes 32 bytes in bf, but only its first
                        // nBytesInPocket bytes are kept. Packets that arrive while the ring is
                        // full are dropped, so unwritten packets are never overwritten.
                        BfDataFile[ pLoadBfData * 32 + j ] = bf[ i * 32 + j ];
                    }
                    pLoadBfData = ( pLoadBfData + 1 ) % 500;
                }
                try
                {
                    // Signals the writer only if its thread has been started; otherwise writing is
                    // switched off. The return value is false once writing has stopped or the
                    // writer has failed.
                    if ((thrWr.ThreadState & ThreadState.Unstarted) == 0)
                    {
                        waitHandles[0].Set();
                    }
                    else
                    {
                        flEriteToFile = false;
                    }
                }
                catch
                { }
            }
            return flEriteToFile;
        }
        /// <summary>
        /// WaitAny returns the index of the signalled handle: 0 drains the ring and 1 ends the
        /// loop. If both are set, index 0 comes first, so pending data is written before the thread
        /// stops.
        /// </summary>
        private void WriteDataFromBuff( object data )
        {
            int nn = 2;
            while (nn != 1)
            {
                nn = WaitHandle.WaitAny(waitHandles);
                if (nn == 0)
                {
                    try
                    {
                        // The file is opened and closed on every signal.
                        fs = new FileStream(sPathFile, FileMode.Append, FileAccess.Write);
                        while (!(pLoadBfData == pReadBfData))
                        {
                            fs.Write(BfDataFile, pReadBfData * 32, nBytesInPocket);
                            pReadBfData = (pReadBfData + 1) % 500;
                        }
                        fs.Close();
                        fs = null;
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                        System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        try
                        {
                            if (fs != null)
                                fs.Close();
                        }
                        catch
                        { }
                        // After a write error the flag is cleared, so LoadDataForWriteFile returns
                        // false, and the thread ends.
                        flEriteToFile = false;
                        return;
                    }
                }
            }
        }
        public int StartWriteToFile( int typepocket, string spathFile )
        {
            // If writing is already active it returns 0 and changes nothing.
            if ( flEriteToFile )
                return 0;
            TypePockets = typepocket;
            sPathFile = spathFile;
            pLoadBfData = 0;
            pReadBfData = 0;
            try
            {
                fs = new FileStream( sPathFile, FileMode.Create );
                byte [ ] bfH = new byte[516];
                int j = 0;
                for ( ; j < bfH.Length; j ++ )
                    bfH[ j ] = 0;
                DateTime dtNow = DateTime.Now;
                // Each date or time field stores the first two bytes from BitConverter (the
                // low-order bytes on a little-endian machine) at fixed offsets: year 378, month
                // 380, day 384, hour 386, minute 388, second 390, millisecond 392. Bytes 382 and
                // 383 stay zero.
                byte[] bbb1 = BitConverter.GetBytes(dtNow.Year);
                bfH[ 378 ] = bbb1[0];
                bfH[ 379 ] = bbb1[1];
                bbb1 = BitConverter.GetBytes(dtNow.Month);
                bfH[ 380 ] = bbb1[0];
                bfH[ 381 ] = bbb1[1];
                bbb1 = BitConverter.GetBytes(dtNow.Day);
                bfH[ 384 ] = bbb1[0];
                bfH[ 385 ] = bbb1[1];
                bbb1 = BitConverter.GetBytes(dtNow.Hour);
                bfH[ 386 ] = bbb1[0];
                bfH[ 387 ] = bbb1[1];
                bbb1 = BitConverter.GetBytes(dtNow.Minute);
                bfH[ 388 ] = bbb1[0];
                bfH[ 389 ] = bbb1[1];
                bbb1 = BitConverter.GetBytes(dtNow.Second);
                bfH[ 390 ] = bbb1[0];
                bfH[ 391 ] = bbb1[1];
                bbb1 = BitConverter.GetBytes(dtNow.Millisecond);
                bfH[ 392 ] = bbb1[0];
                bfH[ 393 ] = bbb1[1];
                // Types 1, 3 and 5 keep 9 bytes per packet, type 2 keeps 25 and type 4 keeps 17;
                // each fits within a 32-byte slot. Any other value leaves those header bytes zero
                // and nBytesInPocket at its previous value, which is 0 on first use.
                switch ( typepocket )
                {
                    case 1:
                        bfH[ 4 ] = 11;
                        bfH[ 360 ] = 21;
                        bfH[ 40 ] = 8;
                        nBytesInPocket = 9;
                        break;
                    case 5:
                        bfH[ 4 ] = 15;
                        bfH[ 360 ] = 21;
                        bfH[ 40 ] = 8;
                        nBytesInPocket = 9;
                        break;
                    case 3:
                        bfH[ 4 ] = 12;
                        bfH[ 360 ] = 21;
                        bfH[ 40 ] = 8;
                        nBytesInPocket = 9;
                        break;
                    case 2:
                        bfH[ 4 ] = 13;
                        bfH[ 360 ] = 12;
                        bfH[ 40 ] = 24;
                        bbb1 = BitConverter.GetBytes(400);
                        bfH[ 372 ] = bbb1[0];
                        bfH[ 373 ] = bbb1[1];
                        nBytesInPocket = 25;
                        break;
                    case 4:
                        bfH[ 4 ] = 14;
                        bfH[ 360 ] = 12;
                        bfH[ 40 ] = 16;
                        bbb1 = BitConverter.GetBytes(200);
                        bfH[ 372 ] = bbb1[0];
                        bfH[ 373 ] = bbb1[1];
                        nBytesInPocket = 17;
                        break;
                }
                fs.Write( bfH, 0, bfH.Length );
                flEriteToFile = true;
                // The thread starts only after the header is written and the flag is set. Both
                // events are reset first so signals left from an earlier session do not start a
                // write or a stop at once.
                thrWr = new Thread( WriteDataFromBuff );
                waitHandles[ 0 ].Reset();
                waitHandles[ 1 ].Reset();
                thrWr.Start();
                return 0;
            }
            catch ( Exception ex )
            {
                try
                {
                    // On the failure path, a thread that was never created throws here, and that
                    // exception is ignored. The method then returns 4.
                    thrWr.Abort();
                }
                catch
                {}
                DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return 4;
            }
            finally
            {
                // Runs on both paths to close the stream that wrote the header. The writer thread
                // opens its own stream in append mode.
                if ( fs != null )
                    fs.Close();
                fs = null;
            }
        }
        public int StopWriteToFile()
        {
            // The flag is cleared before the stop signal so LoadDataForWriteFile stops adding
            // packets first.
            flEriteToFile = false;
            waitHandles[ 1 ].Set();
            return 0;
        }

        /// <summary>
        /// Both handles are auto-reset. Index 0 means data is ready and index 1 means stop,
        /// matching how WriteDataFromBuff reads the WaitAny result.
        /// </summary>
        public EventWaitHandle[ ] waitHandles = new EventWaitHandle[]
            {
                new AutoResetEvent(false),
                new AutoResetEvent(false)
            };
        private Int32 nBytesInPocket;
        private Int32 TypePockets;
        private Int32 pLoadBfData;
        private Int32 pReadBfData;
        /// <summary>
        /// 16000 bytes = 500 slots of 32 bytes. Slot i starts at byte i * 32.
        /// </summary>
        private Byte[ ] BfDataFile = new Byte[ 16000 ];
        private FileStream fs;
        private Thread thrWr;
        private String sPathFile;
        private Boolean flEriteToFile;
        #region WriteFile()
        public WriteFile()
        {
            fs = null;
            flEriteToFile = false;
        } 
        #endregion
    } 
    #endregion
}
