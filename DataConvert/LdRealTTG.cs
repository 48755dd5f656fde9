/*
 * Decodes packets of 16-bit channel values on a worker thread. AddPocketInData copies each 17-byte
 * packet into the 8000-row ring BfDataInp and signals waitHandles[0]. LoadRealBuf, run by
 * treadLoadRealToBuf, then decodes the pending packets, sends each to the file writer, filters it
 * through the shared Filter.Filterd and stores 13-value rows in BfRealPar. GetRealData drains
 * those rows four at a time. InitPointBuf must run first and creates the thread without starting
 * it; EndLoadRealData stops writing and aborts the thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace DataConvert
{
    public class LdRealTTG
    {
        private Filter.Filterd filtrd = null;
        /// <summary>
        /// Index 0 wakes LoadRealBuf and index 1 ends its loop. Being auto-reset, several Sets
        /// before the worker runs count as one wake; that is enough because each wake drains all
        /// pending packets.
        /// </summary>
        public EventWaitHandle[] waitHandles = new EventWaitHandle[] { 
            new AutoResetEvent(false),
            new AutoResetEvent(false) };
        

        string sWorkDirectory = "";
        /// <summary>
        /// Set while packets with a bad first byte arrive, so the first good packet after them is
        /// still emitted as an error row.
        /// </summary>
        private bool flImitMeandr = false;

        public Thread treadLoadRealToBuf;
        WriteFile wrfile = new WriteFile();

        public byte[,] BfDataInp = new byte[8000, 18];
        double[,] BfRealPar = new double[8000, 13];
        byte[,] BfBytePar = new byte[8000, 18];
        int pLoadBfData = 0;
        int pReadBfData = 0;
        int pLoadBfReal = 0;
        int pReadBfReal = 0;


        public LdRealTTG(object filters, string wDir)
        {
            filtrd = (Filter.Filterd)filters;
            sWorkDirectory = wDir;
        }
        /// <summary>
        /// Processes packets only while more than one is pending, so the newest packet waits for
        /// the next wake. With load 5 and read 2, rows 2 and 3 are decoded and read stops at 4.
        /// </summary>
        void LoadRealBuf()
        {
            int Nevent;
            int NumPocket;

            Nevent = 2;
            while (Nevent != 1)
            {
                
                Nevent = WaitHandle.WaitAny(waitHandles);
                if (Nevent == 0)
                {
                    NumPocket = (pLoadBfData >= pReadBfData) ? (pLoadBfData - pReadBfData) : (8000 - pReadBfData + pLoadBfData);
                    while (NumPocket > 1)
                    {
                        AnalizDataTT();
                        pReadBfData = (pReadBfData + 1) % 8000;
                        NumPocket = (pLoadBfData >= pReadBfData) ? (pLoadBfData - pReadBfData) : (8000 - pReadBfData + pLoadBfData);
                    }
                }
                
            }
        }
        /// <summary>
        /// Returns 2 if the thread cannot be created, 3 if the writer cannot start, and 0
        /// otherwise.
        /// </summary>
        public int InitPointBuf()
        {
            pLoadBfData = 0;
            pReadBfData = 0;
            for (int nPrd = 0; nPrd < 8000; nPrd++)
                for (int nChnl = 0; nChnl < 13; nChnl++)
                    BfRealPar[nPrd, nChnl] = 0;

            pLoadBfReal = 0;
            pReadBfReal= 0;

            flImitMeandr = false;
            try
            {
                treadLoadRealToBuf = new Thread(LoadRealBuf);
            }
            catch
            {
                return 2;
            }
            if (wrfile.StartWriteToFile(4, sWorkDirectory) != 0)
            {
                return 3;
            }
            else return 0;
        }
        /// <summary>
        /// Exceptions from Abort are swallowed; the loop's own exit through waitHandles[1] is not
        /// used here.
        /// </summary>
        public void EndLoadRealData()
        {
            wrfile.StopWriteToFile();
            
            try
            {
                treadLoadRealToBuf.Abort();
               
            }
            catch
            { }
        }
        /// <summary>
        /// Copies bytes 0 to 16 and drops the oldest packet when the ring fills. The worker is
        /// signalled only once it has started; a null thread's exception is swallowed.
        /// </summary>
        public void AddPocketInData(byte[] bfData)
        {
            BfDataInp[pLoadBfData, 0] = bfData[0];
            int i = 0;
            while (i < 16)
            {
                BfDataInp[pLoadBfData, i + 1] = bfData[i + 1];
                i++;
            }
            pLoadBfData = (pLoadBfData + 1) % 8000;
            if (pLoadBfData == pReadBfData)
            {
                pReadBfData = (pReadBfData + 1) % 8000;

            }
            try
            {
                if ((treadLoadRealToBuf.ThreadState & ThreadState.Unstarted) == 0)
                {
                    waitHandles[0].Set();
                }
            }
            catch
            { 
            }
        }
        /// <summary>
        /// Returns rows only in groups of four: with 10 pending, 8 are copied and 2 wait. Row n
        /// starts at bfReal[n*40], and an exception returns the count so far.
        /// </summary>
        public int GetRealData(ref double[] bfReal)
        {
            int nPrd = 0;
            try
            {
                while (pLoadBfReal != pReadBfReal)
                {
                    int j;
                    int NumPrd = (pLoadBfReal >= pReadBfReal) ? (pLoadBfReal - pReadBfReal) : (8000 - pReadBfReal + pLoadBfReal);
                    if (NumPrd < 4) return nPrd;

                    for (int i = 0; i < 4; i++)
                    {
                        for (j = 0; j < 13; j++)
                            bfReal[nPrd * 40 + j] = BfRealPar[pReadBfReal, j];
                        pReadBfReal = (pReadBfReal + 1) % 8000;
                        nPrd++;
                    }
                }
            }
            catch
            {
            }
            return nPrd;  
        }
        /// <summary>
        /// Keeps the 18 raw bytes in BfBytePar at the output row, then picks the mark. A bad first
        /// byte gives 65, the first good packet after bad ones also gives 65 and clears the flag,
        /// and later good packets give 3.
        /// </summary>
        private void AnalizDataTT()
        {
            int j;
            double[] PCOD = new double[40];
            for (j = 0; j < 18; j++) BfBytePar[pLoadBfReal, j] = BfDataInp[pReadBfData, j];
            if (BfDataInp[pReadBfData, 0] != 0x3)
            {
                flImitMeandr = true;
                FormErrPocket();
            }
            else
            {
                if (flImitMeandr)
                {
                    flImitMeandr = false;
                    FormErrPocket();
                }
                else
                {
                    BfRealPar[pLoadBfReal, 0] = 3;
                    DecodAndLoadData();
                }
            }
        }
        /// <summary>
        /// The packet goes to the writer before filtering, so it is written even when FilterData
        /// rejects it; only accepted rows advance pLoadBfReal.
        /// </summary>
        private void DecodAndLoadData()
        {
            byte[] pbTmp = new byte[17];
            double[] bTmp1 = new double[13];
            for (int j = 0; j < 17; j++) pbTmp[j] = BfDataInp[pReadBfData, j];
            wrfile.LoadDataForWriteFile(pbTmp, 1);
            DecodeDataTT(pbTmp, ref bTmp1);
            if (FilterData(ref bTmp1))
            {
                for (int j = 1; j < 13; j++) BfRealPar[pLoadBfReal, j] = bTmp1[j];

                pLoadBfReal = (pLoadBfReal + 1) % 8000;
                if (pLoadBfReal == pReadBfReal)
                {
                    pReadBfReal = (pReadBfReal + 1) % 8000;
                }
            }
        }
        /// <summary>
        /// Error rows still decode the packet exactly as received.
        /// </summary>
        private void FormErrPocket()
        {

            BfRealPar[pLoadBfReal, 0] = 65;
            BfBytePar[pLoadBfReal, 0] = 0x4;
            DecodAndLoadData();
        }
        /// <summary>
        /// Reads eight signed 16-bit values from bytes 1 to 16 in the machine's byte order; on
        /// little-endian hardware 0x34, 0x12 give 4660 and 0xFF, 0xFF give -1. The values go to
        /// indices 1 to 8 in the same order as DecodeDataOldTT.
        /// </summary>
        private void DecodeDataTT(byte[] bf, ref double[] BfReal)
        {

            short[] sTmp = new short[8];
            double[] iCode = new double[8];
            byte[] bTmp = new byte[2];
            for (int i = 0; i < 8; i++)
            {
                bTmp[0] = bf[i * 2 + 1];
                bTmp[1] = bf[i * 2 + 1 + 1];

                sTmp[i] = BitConverter.ToInt16(bTmp, 0);
                iCode[i] = sTmp[i];

            }
            BfReal[1] = iCode[5];
            BfReal[2] = iCode[7];
            BfReal[3] = iCode[0];
            BfReal[4] = iCode[4];
            BfReal[5] = iCode[2];
            BfReal[6] = iCode[6];
            BfReal[7] = iCode[1];
            BfReal[8] = iCode[3];
        }
        /// <summary>
        /// Same 10-bit unpacking as LdRealECG.DecodeData; used for device type 6.
        /// </summary>
        private void DecodeDataOldTT(byte[] p_masByte, ref double[] p_mas_dVal)
        {
            short iTm, dTmp;
            short msk = 0x0003;
            double[] iCod = new double[8];

            for (int i = 0; i < 8; i++) iCod[i] = 0;
            for (int k = 0; k < 8; k++)
            {
                msk = 0x0003;

                if (k < 4)
                {

                    msk <<= (k * 2);
                    iTm = p_masByte[k + 1];

                    dTmp = p_masByte[5];
                    dTmp &= msk;
                    dTmp <<= (8 - k * 2);

                    iTm += dTmp;

                }
                else
                {
                    msk <<= ((k - 4) * 2);
                    iTm = p_masByte[k + 1 + 1];

                    dTmp = p_masByte[10];
                    dTmp &= msk;
                    dTmp <<= (8 - (k - 4) * 2);

                    iTm += dTmp;


                }
                iCod[k] = (short)iTm;
            }
            p_mas_dVal[1] = iCod[5];
            p_mas_dVal[2] = iCod[7];
            p_mas_dVal[3] = iCod[0];
            p_mas_dVal[4] = iCod[4];
            p_mas_dVal[5] = iCod[2];
            p_mas_dVal[6] = iCod[6];
            p_mas_dVal[7] = iCod[1];
            p_mas_dVal[8] = iCod[3];
        }
        /// <summary>
        /// Same filtering and derivation as LdRealECG.FilterData, including false when any push
        /// returns 0.
        /// </summary>
        private bool FilterData(ref double[] bfTemp)
        {
            int i;
            double[] Y = new double[13];
            bool bRes = true;
            for (i = 0; i < Y.Length; i++) Y[i] = 0;

            for (i = 0; i < 8; i++)
            {
                Y[i + 1] = bfTemp[i + 1];
                if (filtrd.PushToConteinerFilters(i, ref Y[1 + i]) == 0) bRes = false;
            }
            Y[9] = Y[2] - Y[1];
            Y[10] = -(Y[2] + Y[1]) / 2;
            Y[11] = (Y[1] - Y[9]) / 2;
            Y[12] = (Y[2] + Y[9]) / 2;
            bfTemp[1] = Y[1];
            bfTemp[2] = Y[2];
            bfTemp[3] = Y[9];
            bfTemp[4] = Y[10];
            bfTemp[5] = Y[11];
            bfTemp[6] = Y[12];
            bfTemp[7] = Y[3];
            bfTemp[8] = Y[4];
            bfTemp[9] = Y[5];
            bfTemp[10] = Y[6];
            bfTemp[11] = Y[7];
            bfTemp[12] = Y[8];
            return bRes;
        }

        /// <summary>
        /// Type 4 sets dTmp[0] to 65 when the status byte exceeds 3, else 3, and decodes 16-bit
        /// values. Type 6 decodes 10-bit values and leaves dTmp[0]. Any other type returns 0 with
        /// dTmp untouched. Each decode advances the shared filter state.
        /// </summary>
        public int DecodeDataForFile(byte[] bTmp, ref double[] dTmp, int nTypeDevice)
        {
            int iRet = 0;
            if (nTypeDevice == 4)
            {
                if (bTmp[0] > 0x3)  dTmp[0] = 65;
                else dTmp[0] = 3;
                DecodeDataTT(bTmp, ref dTmp);
                if (FilterData(ref dTmp))
                {
                    iRet = 1;
                }

            }
            if (nTypeDevice == 6)
            {
                DecodeDataOldTT(bTmp, ref dTmp);
                if (FilterData(ref dTmp))
                {
                    iRet = 1;
                }
            }
            return iRet;
        }

    }
}
