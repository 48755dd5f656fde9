/*
 * Turns incoming packets into rows of decoded, filtered channel values. AddPocketInData copies
 * each packet into the 8000-row ring BfDataInp and hands it at once to AnalizData. AnalizData
 * marks the output row 3 when the first byte is 0x03 and 65 otherwise, then DecodAndLoadData
 * unpacks eight 10-bit values, runs them through the shared Filter.Filterd and appends a 13-value
 * row to the ring BfRealPar. GetRealData drains that ring. InitPointBuf resets pointers and
 * counters and starts file writing, so it must run before packets arrive; EndLoadRealData stops
 * the writing.
 */
using System.Windows.Forms;

namespace DataConvert
{
    public class LdRealECG
    {
        /// <summary>
        /// FilterData pushes every channel value into this object, so its state advances with each
        /// decoded packet.
        /// </summary>
        private Filter.Filterd filtrd = null;
        string sWorkDirectory = "";
        private bool flImitMeandr = false;
        private int cnt0ImitMeandr = 0;
        private int cntPause = 0;
        private int cntPauseCorrectPacket = 0;

        WriteFile wrfile = new WriteFile();

        public byte[,] BfDataInp = new byte[8000, 19];
        /// <summary>
        /// Output ring: column 0 holds the mark (3 or 65), columns 1 to 12 the filtered and derived
        /// values. pLoadBfReal is the next row to fill and pReadBfReal the next row to return;
        /// equal pointers mean the ring is empty.
        /// </summary>
        double[,] BfRealPar = new double[8000, 13];
        byte[,] BfBytePar = new byte[8000, 19];
        int pLoadBfData = 0;
        int pReadBfData = 0;
        int pLoadBfReal = 0;
        int pReadBfReal = 0;


        int cntInputError = 0;
        int cntAllPackets = 0;
        int cntSucsessPackets = 0;


        public string sNameCom = "";
        public LdRealECG(object filters, string wDir)
        {
            filtrd = (Filter.Filterd)filters;
            sWorkDirectory = wDir;
        }
        public int ErrorInput
        {
            get { return cntInputError; }
        }
        public int AllInputPackets
        {
            get { return cntAllPackets; }
        }
        public int SucsessPacket
        {
            get { return cntSucsessPackets; }
        }
        /// <summary>
        /// Returns 0 on success and 3 when the writer cannot start; pointers and counters are reset
        /// either way. BfRealPar is zeroed, while BfDataInp rows are simply overwritten later.
        /// </summary>
        public int InitPointBuf()
        {
            pLoadBfData = 0;
            pReadBfData = 0;
            for (int nPrd = 0; nPrd < 8000; nPrd++)
                for (int nChnl = 0; nChnl < 13; nChnl++)
                    BfRealPar[nPrd, nChnl] = 0;

            pLoadBfReal = 0;
            pReadBfReal = 0;

            flImitMeandr = false;
            cnt0ImitMeandr = 0;

            cntInputError = 0;
            cntAllPackets = 0;
            cntSucsessPackets = 0;
            if (wrfile.StartWriteToFile(2, sWorkDirectory) != 0)
            {
                return 3;
            }
            else return 0;

        }
        public void EndLoadRealData()
        {
            wrfile.StopWriteToFile();
        }
        /// <summary>
        /// Copies columns 0 to 13 of row offsetbf. Each call leaves pReadBfData equal to
        /// pLoadBfData, so AnalizData sees the row just written: from 0 and 0, the packet lands in
        /// row 0, load becomes 1, row 0 is decoded, and read becomes 1.
        /// </summary>
        public void AddPocketInData(byte[,] bfData, int offsetbf)
        {
            int i = 0;
            while (i < 14)
            {
                BfDataInp[pLoadBfData, i] = bfData[offsetbf, i];
                i++;
            }
            cntAllPackets++;
            pLoadBfData = (pLoadBfData + 1) % 8000;
            if (pLoadBfData == pReadBfData)
            {
                pReadBfData = (pReadBfData + 1) % 8000;
            }
            AnalizData();
            pReadBfData = (pReadBfData + 1) % 8000;
        }
        /// <summary>
        /// Copies every pending row into bfReal, with row n's 13 values starting at index n*40, and
        /// returns the row count. bfReal needs at least (rows-1)*40+13 elements.
        /// </summary>
        public int GetRealData(ref byte[] bfByte,ref double[] bfReal)
        {
            int nPrd = 0;
            // An exception, such as bfReal being too short, ends the copy quietly; rows already
            // copied stay consumed and are counted.
            try
            {
                if (pLoadBfReal != pReadBfReal)
                {
                    int j;
                    // Pending count across the wrap: load 5 and read 7990 give 8000-7990+5 = 15.
                    int NumPrd = (pLoadBfReal >= pReadBfReal) ? (pLoadBfReal - pReadBfReal) : (8000 - pReadBfReal + pLoadBfReal);

                    for (int i = 0; i < NumPrd; i++)
                    {
                        for (j = 0; j < 13; j++)
                        {
                            bfReal[nPrd*40+j] = BfRealPar[pReadBfReal, j];
                        }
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
        /// Both branches decode the packet, so error rows still carry whatever data arrived; only
        /// the mark and the counters differ.
        /// </summary>
        private void AnalizData()
        {
           
            
            if (BfDataInp[pReadBfData, 0] != 0x03)
            {
                cntInputError++;
                cntPauseCorrectPacket = 0;
                 flImitMeandr = true;
                BfRealPar[pLoadBfReal, 0] = 65;
                DecodAndLoadData();
            }
             else
             {
                 cntSucsessPackets++;
                 cntPause = 0;
                
                 
                 {
                     BfRealPar[pLoadBfReal, 0] =3;
                      DecodAndLoadData();
                 }
             } 
        }
        /// <summary>
        /// The status byte goes to index 0 and columns 2 to 17 to indices 1 to 16, so DecodeData's
        /// data bytes 1 to 10 are columns 2 to 11. The row is kept and the pointer moved only when
        /// FilterData succeeds; otherwise the next packet overwrites it.
        /// </summary>
        private void DecodAndLoadData()
        {
            byte[] pbTmp = new byte[17];
            double[] bTmp1 = new double[13];

            pbTmp[0] = BfDataInp[pReadBfData, 0];
            for (int j = 0; j < 16; j++) pbTmp[j + 1] = BfDataInp[pReadBfData, j + 2];
            DecodeData(pbTmp, ref bTmp1);
            
            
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
        /// Builds a synthetic packet with mark 65: data bytes are zero except 0xaa in the two
        /// high-bit bytes (columns 6 and 11). Each 2-bit field of 0xaa is binary 10, so every
        /// channel decodes to 0x200 = 512 before filtering. cnt0ImitMeandr is reset to 0 once it
        /// passes 400.
        /// </summary>
        private void FormErrPocket()
        {
            int Num;
            byte[] bbfTmp = new byte[16];
          

            BfDataInp[pReadBfData, 0] = 0x43;
            BfDataInp[pReadBfData, 1] = 0xfe;
            cnt0ImitMeandr++;
            if (cnt0ImitMeandr > 400) cnt0ImitMeandr = 0;
            if (cnt0ImitMeandr > 360)

            {
                for (Num = 0; Num < 4; Num++)
                {
                    bbfTmp[Num] = 0x0;
                }
                bbfTmp[4] = 0xaa;
                for (Num = 5; Num < 9; Num++)
                {
                    bbfTmp[Num] = 0x0;
                }
                bbfTmp[9] = 0xaa;
            }
            else
            {
                for (Num = 0; Num < 4; Num++)
                {
                    bbfTmp[Num] = 0x0;
                }
                bbfTmp[4] = 0xaa;
                for (Num = 5; Num < 9; Num++)
                {
                    bbfTmp[Num] = 0x0;
                }
                bbfTmp[9] = 0xaa;
           }
             BfRealPar[pLoadBfReal, 0] = 65;
             BfDataInp[pReadBfData, 0] = 0x4;
             BfDataInp[pReadBfData, 1] = 0xfe;
            for (Num = 0; Num < 10; Num++)
            {

                BfDataInp[pReadBfData, Num + 2] = bbfTmp[Num];
            }
            
            DecodAndLoadData();
        }
        /// <summary>
        /// Unpacks eight 10-bit values. Channels 0 to 3 take their low byte from bytes 1 to 4 and
        /// their top two bits from byte 5; channels 4 to 7 use bytes 6 to 9 and byte 10. Bits 2k
        /// and 2k+1 of the shared byte are shifted up to bits 8 and 9. Example: k = 1, byte 2 =
        /// 0x45, byte 5 = 0x0C gives 0x0C &lt;&lt; 6 = 0x300, plus 0x45 = 837.
        /// </summary>
        private void DecodeData(byte[] p_masByte, ref double[] p_mas_dVal)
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
            // Index 0 is not written and keeps the mark set by the caller.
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
        /// Pushes channel i into filter i, which may change the value through ref, then adds four
        /// derived values and rearranges everything into indices 1 to 12. Returns false if any push
        /// returned 0, and the caller then drops the row, although the filter has received every
        /// value.
        /// </summary>
        private bool FilterData(ref double[] bfTemp)
        {
            int i;
            double[] Y = new double[13];
            bool bRes = true;
           
            for (i = 0; i < Y.Length; i++) Y[i] = 0;

            for (i = 0; i < 8; i++)
            {
                Y[i+1] = bfTemp[i+1];
                if (filtrd.PushToConteinerFilters(i, ref Y[1 + i]) == 0) bRes = false;
            }
            // With Y1 = 100 and Y2 = 300: Y9 = 200, Y10 = -200, Y11 = -50, Y12 = 250.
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
        /// Expects the 17-byte layout DecodAndLoadData builds and returns 1 if filtering succeeded,
        /// else 0; dTmp needs 13 elements.
        /// </summary>
        public int DecodeDataForFile(byte[] bTmp, ref double[] dTmp, int nTypeDevice)
        {
              int  cnt = 0;
             
                  DecodeData(bTmp, ref dTmp);
            
                    if (FilterData(ref dTmp))
                    {
                        cnt = 1;
                    }
                
            
            return cnt;
        }

        /// <summary>
        /// Counts the set bits in columns 2 to 11 and compares the count with column 12. Each left
        /// shift brings the next bit, highest first, onto bit 8, where msk tests it; 0x81 adds 2.
        /// An index error gives false.
        /// </summary>
        public bool CheckSum(byte[,] bf, int offset)
        {
            bool flGoodSum = false;
            int nSumControl = (bf[offset, 12]);
            int nSumReal = 0;
            int tmp,msk = 0x0100;
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    tmp = (bf[offset, 2 + i]);
                    for (int j = 0; j < 8; j++)
                    {
                        tmp <<= 1;
                        if ((tmp & msk) != 0) nSumReal++;
                    }
                }

                if (nSumReal == nSumControl) flGoodSum = true;

            }
            catch
            {
                flGoodSum = false;
            }
            return flGoodSum;
        }
        /// <summary>
        /// Hands nPockets packets to the writer started in InitPointBuf and returns its result.
        /// </summary>
        public bool WritePockets(byte[] bf, int nPockets)
        {
            bool bRes=wrfile.LoadDataForWriteFile(bf,nPockets);
            return bRes;
        }
    }
}
