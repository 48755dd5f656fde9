/*
 * Archives a copy of a finished recording into the WavTemp folder under the work directory, on a
 * thread the constructor starts, so the caller does not wait for the copy. The folder is capped at
 * 100 files. Below the cap the copy gets a new numbered name; at the cap it overwrites the file
 * with the oldest last-write time. Errors are only logged.
 */
using System;
using System.IO;
using System.Threading;
using DiagnostMessage;


namespace DataConvert
{
    public class WriteWavBackground
    {
        private  const  int maxFilesWav = 100;
        private string sWorkDir;
        private string sNameWavFile;
        private Thread threadSaveWav;

        public WriteWavBackground(string sNamewav,string sworkdir)
        {
            sNameWavFile = sNamewav;
            threadSaveWav = new Thread(saveWavFile);          
            // Plain concatenation, so sworkdir needs a trailing separator.
            sWorkDir = sworkdir + "WavTemp";
            threadSaveWav.Start();
        }

        private void saveWavFile()
        {
            try
            {
                if (!Directory.Exists(sWorkDir))
                {
                    DirectoryInfo dirinf = Directory.CreateDirectory(sWorkDir);
                }        

                string sNameSaveWavFile;
                if (Directory.GetFiles(sWorkDir).Length < maxFilesWav)
                {
                    // Example: with 7 files present, it tries ecg_soundcode008.wav first, then 009
                    // if that is taken, re-reading the file count each pass. If 99 candidate names
                    // are taken, it throws, and the exception is logged.
                    int j = 1;
                    do
                    {
                        sNameSaveWavFile = Path.Combine(sWorkDir,
                            "ecg_soundcode" + (Directory.GetFiles(sWorkDir).Length + j).ToString("D3") + ".wav");
                        j++;
                        if (j > maxFilesWav)
                            throw new System.SystemException("переполнение буфера WAV");
                    } while (File.Exists(sNameSaveWavFile));                    
                    File.Copy(sNameWavFile, sNameSaveWavFile);
                }
                else
                {                    
                    string[] afTemp = Directory.GetFiles(sWorkDir);

                    // The search starts from the current time, so only files written before now
                    // can be picked. If none is older, index 0 is overwritten.
                    DateTime oldestDate = DateTime.Now;
                    int jold = 0; 
                    for (int i = 0; i < afTemp.Length; i++)
                    {
                        DateTime dt = File.GetLastWriteTime(afTemp[i]);
                        if (dt.CompareTo(oldestDate) < 0)
                        {
                            oldestDate = dt;
                            jold=i;
                        }
                    }

                    File.Copy(sNameWavFile, afTemp[jold], true);
                }

            }
            catch (Exception er)
            {
                DiagnosticLog.WriteEntry(er.Message + "\n\r" + er.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }            
        }
    }
}
