// Stand-in for SLUSBXpressDLL, the wrapper of the Silicon Labs USBXpress driver (SiUSBXp.dll,
// Windows only) and the USB ECG recorder behind it. Managed code, compiled into DataConvert.
// While the environment variable ECG_USB_RECORDER_FILE names an existing recorder stream file,
// one device is present with the serial string "telecard_tm"; SI_Read serves that file at the
// recorder's rate (400 frames of 13 bytes a second), as many bytes per read as asked for.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace DataConvert
{
    internal static class SLUSBXpressDLL
    {
        public const int SI_SUCCESS = 0x00;
        public const int SI_RETURN_SERIAL_NUMBER = 0x00;
        const int ErrorNoDevice = 0xFF;
        const int ErrorBadHandle = 0x01;
        const int ErrorReadTimedOut = 0x13;

        const string SerialNumber = "telecard_tm";
        const int BytesPerSecond = 400 * 13;

        static readonly object sync = new object();
        static int readTimeoutMs = 500;
        static uint openHandle;
        static uint nextHandle = 1;
        static Stream stream;
        static Stopwatch clock;
        static long served;

        static string RecorderFile()
        {
            string file = Environment.GetEnvironmentVariable("ECG_USB_RECORDER_FILE");
            return !string.IsNullOrEmpty(file) && File.Exists(file) ? file : null;
        }

        public static int SI_GetNumDevices(ref int lpdwNumDevices)
        {
            lpdwNumDevices = RecorderFile() != null ? 1 : 0;
            return SI_SUCCESS;
        }

        public static int SI_GetProductString(int dwDeviceNum, StringBuilder lpvDeviceString, int dwFlags)
        {
            if (dwDeviceNum != 0 || RecorderFile() == null)
                return ErrorNoDevice;
            lpvDeviceString.Length = 0;
            lpvDeviceString.Append(SerialNumber);
            return SI_SUCCESS;
        }

        public static int SI_SetTimeouts(int dwReadTimeout, int dwWriteTimeout)
        {
            readTimeoutMs = dwReadTimeout;
            return SI_SUCCESS;
        }

        public static int SI_Open(int dwDevice, ref uint cyHandle)
        {
            lock (sync)
            {
                string file = RecorderFile();
                if (dwDevice != 0 || file == null || stream != null)
                    return ErrorNoDevice;
                stream = File.OpenRead(file);
                served = 0;
                clock = Stopwatch.StartNew();
                openHandle = nextHandle++;
                cyHandle = openHandle;
                return SI_SUCCESS;
            }
        }

        /// <summary>
        /// Waits (at most the read timeout) until dwBytesToRead bytes are due by the recorder's
        /// clock, then copies them from the file. At the file's end fewer bytes come back.
        /// </summary>
        public static unsafe int SI_Read(uint cyHandle, ref byte lpBuffer, int dwBytesToRead, ref int lpdwBytesReturned, int lpOverlapped)
        {
            lpdwBytesReturned = 0;
            Stopwatch waited = Stopwatch.StartNew();
            while (true)
            {
                lock (sync)
                {
                    if (stream == null || cyHandle != openHandle)
                        return ErrorBadHandle;
                    long due = clock.ElapsedMilliseconds * BytesPerSecond / 1000 - served;
                    bool timedOut = waited.ElapsedMilliseconds >= readTimeoutMs;
                    if (due >= dwBytesToRead || timedOut)
                    {
                        int n = (int)Math.Min(dwBytesToRead, Math.Max(due, 0));
                        byte[] block = new byte[n];
                        n = stream.Read(block, 0, n);
                        fixed (byte* p = &lpBuffer)
                        {
                            for (int i = 0; i < n; i++)
                                p[i] = block[i];
                        }
                        served += n;
                        lpdwBytesReturned = n;
                        return n == dwBytesToRead ? SI_SUCCESS : ErrorReadTimedOut;
                    }
                }
                Thread.Sleep(2);
            }
        }

        public static int SI_Close(uint cyHandle)
        {
            lock (sync)
            {
                if (stream == null || cyHandle != openHandle)
                    return ErrorBadHandle;
                stream.Close();
                stream = null;
                openHandle = 0;
                return SI_SUCCESS;
            }
        }
    }
}
