// Stand-in for Managed DirectX 1.1 sound capture (Microsoft.DirectX.DirectSound.dll), which exists
// only for Windows. Only the members DataInputTTG uses. One capture device is listed; its looping
// capture buffer fills at the rate of the requested format from a raw sample file named by the
// environment variable ECG_SOUND_CAPTURE_FILE (silence without one, and after the file's end).
using System;
using System.Diagnostics;
using System.IO;

namespace Microsoft.DirectX.DirectSound
{
    public enum WaveFormatTag
    {
        Pcm = 1
    }

    public enum LockFlag
    {
        None = 0
    }

    public struct WaveFormat
    {
        public WaveFormatTag FormatTag { get; set; }
        public short Channels { get; set; }
        public int SamplesPerSecond { get; set; }
        public int AverageBytesPerSecond { get; set; }
        public short BlockAlign { get; set; }
        public short BitsPerSample { get; set; }
    }

    public struct DeviceInformation
    {
        public Guid DriverGuid { get; set; }
    }

    public class SoundException : Exception
    {
        public SoundException(string message) : base(message) { }
    }

    public class CaptureDevicesCollection
    {
        internal static readonly Guid StandInDevice = new Guid("5d2a9c3e-1f0b-4c7a-9e61-8b3f2d4c6a01");

        public int Count
        {
            // This stub always reports one device, whereas the real collection lists the capture
            // devices present on the machine, which can be none.
            get { return 1; }
        }

        public DeviceInformation this[int index]
        {
            get
            {
                if (index != 0)
                    throw new ArgumentOutOfRangeException("index");
                DeviceInformation di = new DeviceInformation();
                di.DriverGuid = StandInDevice;
                return di;
            }
        }
    }

    public class Capture
    {
        /// <summary>
        /// Only the GUID from this stub's collection is accepted, whereas the real Capture opens
        /// the capture driver named by the given GUID.
        /// </summary>
        public Capture(Guid driverGuid)
        {
            if (driverGuid != CaptureDevicesCollection.StandInDevice)
                throw new SoundException("Устройство записи звука не найдено.");
        }
    }

    public class CaptureBufferDescription
    {
        public WaveFormat Format { get; set; }
        public int BufferBytes { get; set; }
        public bool ControlEffects { get; set; }
        public bool WaveMapped { get; set; }
    }

    /// <summary>
    /// Ring of BufferBytes bytes. While capturing, the bytes due by the wall clock
    /// (AverageBytesPerSecond) are written into the ring each time the position is asked for.
    /// </summary>
    public class CaptureBuffer : IDisposable
    {
        readonly byte[] ring;
        readonly int bytesPerSecond;
        readonly byte silence;
        readonly Stopwatch clock = new Stopwatch();
        readonly object sync = new object();
        Stream source;
        long produced;
        bool looping;

        public CaptureBuffer(CaptureBufferDescription desc, Capture capture)
        {
            if (desc == null || capture == null || desc.BufferBytes <= 0 || desc.Format.AverageBytesPerSecond <= 0)
                throw new SoundException("Неверное описание буфера записи.");
            ring = new byte[desc.BufferBytes];
            bytesPerSecond = desc.Format.AverageBytesPerSecond;
            silence = (byte)(desc.Format.BitsPerSample == 8 ? 128 : 0);
            for (int i = 0; i < ring.Length; i++)
                ring[i] = silence;
        }

        public bool Capturing { get; private set; }

        public void Start(bool looping)
        {
            lock (sync)
            {
                string file = Environment.GetEnvironmentVariable("ECG_SOUND_CAPTURE_FILE");
                if (source == null && !string.IsNullOrEmpty(file))
                    source = File.OpenRead(file);
                this.looping = looping;
                produced = 0;
                clock.Restart();
                Capturing = true;
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                Fill();
                clock.Stop();
                Capturing = false;
            }
        }

        /// <summary>
        /// Both positions are where captured data ends; everything before it may be read.
        /// </summary>
        public void GetCurrentPosition(out int capturePosition, out int readPosition)
        {
            lock (sync)
            {
                Fill();
                capturePosition = readPosition = (int)(produced % ring.Length);
            }
        }

        public Array Read(int bufferStartingLocation, Type returnedDataType, LockFlag flag, params int[] ranks)
        {
            lock (sync)
            {
                Array answer = Array.CreateInstance(returnedDataType, ranks);
                int n = Buffer.ByteLength(answer);
                byte[] bytes = new byte[n];
                for (int i = 0; i < n; i++)
                    bytes[i] = ring[(bufferStartingLocation + i) % ring.Length];
                Buffer.BlockCopy(bytes, 0, answer, 0, n);
                return answer;
            }
        }

        void Fill()
        {
            if (!Capturing)
                return;
            long due = clock.ElapsedMilliseconds * bytesPerSecond / 1000;
            if (!looping && due > ring.Length)
                due = ring.Length;
            while (produced < due)
            {
                int b = source != null ? source.ReadByte() : -1;
                ring[produced % ring.Length] = b < 0 ? silence : (byte)b;
                produced++;
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                Capturing = false;
                if (source != null)
                    source.Close();
                source = null;
            }
        }
    }
}
