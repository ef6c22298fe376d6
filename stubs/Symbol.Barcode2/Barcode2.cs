// Stand-in for the handheld's scanner library Symbol.Barcode2 (and Symbol.Imaging2.ImageData),
// with only what Barcode and Imager call. It plays the scanner: each line written to the
// FIFO named by the environment variable BARCODE_FIFO (made when missing) is one decoded barcode
// and reaches OnScan of every scanner that is scanning, as one successful ScanData. A scanner
// scans from Enable or Scan (or, in HARD trigger mode, from its creation) until ScanCancel or
// Dispose. Without BARCODE_FIFO there is no scanner and creating one throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Symbol.Barcode2
{
    public enum TRIGGERMODES
    {
        SOFT, HARD
    }

    public enum DEVICETYPES
    {
        IMAGER
    }

    public enum Results
    {
        SUCCESS
    }

    public class Config
    {
        public TRIGGERMODES TriggerMode;
    }

    public class Device
    {
        public DEVICETYPES DeviceType = DEVICETYPES.IMAGER;
    }

    public static class Devices
    {
        public static Device[] SupportedDevices = { new Device() };
    }

    public class StatusData
    {
    }

    public class ScanData
    {
        public Results Result;
        public string Text;
    }

    public class ScanDataCollection : IEnumerable
    {
        private ScanData[] mData;

        public ScanDataCollection(ScanData[] aData)
        {
            mData = aData;
        }

        public int Length
        {
            get { return mData.Length; }
        }

        public IEnumerator GetEnumerator()
        {
            return mData.GetEnumerator();
        }
    }

    public class Barcode2 : IDisposable
    {
        public delegate void OnScanHandler(ScanDataCollection aScanData);
        public delegate void OnStatusHandler(StatusData aStatusData);
        public event OnScanHandler OnScan;
        public event OnStatusHandler OnStatus;
        public Config Config = new Config();

        /// <summary>
        /// Null until Enable, Scan or ScanCancel; while null the trigger mode decides.
        /// </summary>
        private bool? mScanning;

        /// <summary>
        /// One reader of the FIFO serves every open scanner, so no line goes to a disposed one.
        /// </summary>
        private static List<Barcode2> mOpen = new List<Barcode2>();
        private static StreamReader mFifo;

        [DllImport("libc")]
        private static extern int mkfifo(string aPath, uint aMode);

        public Barcode2() : this(Devices.SupportedDevices[0])
        {
        }

        public Barcode2(Device aDevice)
        {
            string lPath = Environment.GetEnvironmentVariable("BARCODE_FIFO");
            if (string.IsNullOrEmpty(lPath))
                throw new InvalidOperationException("No scanner: BARCODE_FIFO is not set");
            lock (mOpen)
            {
                if (mFifo == null)
                {
                    mkfifo(lPath, 0x1B6);
                    // Opened for writing too, so the open does not wait for a writer and the
                    // reader sees no end of file when a writer closes.
                    mFifo = new StreamReader(new FileStream(lPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite));
                    Thread lReader = new Thread(ReadLines);
                    lReader.IsBackground = true;
                    lReader.Start();
                }
                mOpen.Add(this);
            }
        }

        private static void ReadLines()
        {
            string lLine;
            while ((lLine = mFifo.ReadLine()) != null)
            {
                Barcode2[] lOpen;
                lock (mOpen)
                    lOpen = mOpen.ToArray();
                foreach (Barcode2 lScanner in lOpen)
                {
                    OnScanHandler lHandler = lScanner.OnScan;
                    if ((lScanner.mScanning ?? lScanner.Config.TriggerMode == TRIGGERMODES.HARD) && lHandler != null)
                    {
                        ScanData lData = new ScanData();
                        lData.Result = Results.SUCCESS;
                        lData.Text = lLine;
                        lHandler(new ScanDataCollection(new ScanData[] { lData }));
                    }
                }
            }
        }

        public void Enable()
        {
            mScanning = true;
        }

        public void Scan()
        {
            mScanning = true;
        }

        public void ScanCancel()
        {
            mScanning = false;
        }

        public void Dispose()
        {
            lock (mOpen)
                mOpen.Remove(this);
        }
    }
}

namespace Symbol.Imaging2
{
    public class ImageData
    {
    }
}
