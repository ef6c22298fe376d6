/*
 * Adapts a Symbol Barcode2 scanner to the RFIDInterface contract, so barcode reads reach listeners
 * of BarcodeReadEvent. Initialize and ResetReader go through ScannerInit, which builds the scanner
 * once and attaches the scan and status handlers; ScannerDestroy releases it so the next
 * Initialize can build a fresh one. Each successful, non-empty scan is handed to subscribers as
 * its own one-element array. The tag-access members return fixed empty values.
 */
using System;
using RFID;
using Common;

using Symbol.Barcode2;

namespace Barcode
{
    public class BarcodeInterface : RFIDInterface
    {
        /// <summary>
        /// Each instance has its own scanner with its own handlers, and ScannerInit creates it
        /// only once.
        /// </summary>
        private Barcode2 mScanner = null;

        private static Symbol.Barcode2.Config mConfig = null;
        /// <summary>
        /// Receives an array, but mScanner_OnScan always passes exactly one code per call.
        /// </summary>
        public delegate void BarcodeRead(System.String[] aBarcodes);
        private BarcodeRead mBarcodeRead;
        public event BarcodeRead BarcodeReadEvent
        {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler while combining delegates.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.mBarcodeRead += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.mBarcodeRead -= value;
            }
        }



        /* Interface Implementation */
        protected Common.Config mSettings = null;

        /// <summary>
        /// Becomes true only after the scanner exists and its handlers are attached; ScannerDestroy
        /// clears it.
        /// </summary>
        bool mInitialized = false;
        public bool IsInitialized()
        {
            return mInitialized;
        }

        public Common.Config Settings
        {
            get { return mSettings; }
            set
            {
                mSettings = value;

                // Only acts when a scanner exists. ResetReader reaches ScannerInit, which returns
                // early while mScanner is set, so the existing scanner and its handlers are kept.
                if (mScanner != null)
                    ResetReader();
            }
        }

        public void ScannerInit() {
            if (mScanner != null) return;
            mScanner = new Barcode2();
            mScanner.Config.TriggerMode = TRIGGERMODES.HARD;
            mScanner.OnScan += new Barcode2.OnScanHandler(mScanner_OnScan);
            mScanner.OnStatus += new Barcode2.OnStatusHandler(mScanner_OnStatus);
            mInitialized = true;
        }

        private void mScanner_OnStatus(Symbol.Barcode2.StatusData statusdata)
        {
        }

        private void mScanner_OnScan(Symbol.Barcode2.ScanDataCollection scancollection) {
            foreach (Symbol.Barcode2.ScanData data in scancollection) {
                // Failed entries and empty texts are skipped. For example, a collection of three
                // entries with one failure produces two calls, each with a one-element array.
                if (data.Result == Symbol.Barcode2.Results.SUCCESS) {
                    string code = data.Text;

                    if (code == null || code.Length <= 0) {
                    } else {
                        System.String[] codes = new System.String[] { code };

                        // With no subscribers the code is dropped, not queued.
                        if (mBarcodeRead != null) {
                            mBarcodeRead(codes);
                        }
                    }
                }
            }
        }

        public void ScannerDestroy()
        {
            if (mScanner != null)
            {
                mScanner.Dispose();
                // Nulling the field lets a later ScannerInit create a new scanner.
                mScanner = null;
            }
            // Cleared even when no scanner existed.
            mInitialized = false;

            // Reader specific - emergency close...
            if (mScanner != null)
            { mScanner.Dispose(); mScanner = null; }

        }

        public bool Initialize()
        {
            bool ret = false;
           
            // Any exception while creating the scanner is swallowed, so the caller sees only
            // false. A scanner left half set up is released, so a later call starts afresh.
            try
            {
                // Returns true also when the scanner already existed, because ScannerInit returns
                // early then.
                ScannerInit();
                ret = true;
            }
            catch (Exception)
            {
                ScannerDestroy();
            }

            return ret;
        }

        public Common.Config GetSettings()
        {
            return mSettings;
        }

        public bool ResetReader()
        {
            return Initialize();
        }

        public bool CloseReader()
        {
            // Always reports success, whether or not a scanner was open.
            ScannerDestroy();

            return true; 
        }

        /// <summary>
        /// This member and the ones below it return fixed empty, false, null or zero results,
        /// because barcodes arrive only through BarcodeReadEvent.
        /// </summary>
        public string Read(uint aOffset, uint aLength)
        {
            return string.Empty;
        }

        public ReadThread ReadContinuous(uint aOffset, uint aLength, int aBank)
        {
            return null;
        }

        public string ReadNext(uint aOffset, uint aLength)
        {
            return string.Empty;
        }

        public bool Write(uint aOffset, string aData)
        {
            return false;
        }

        public int GetStatus()
        {
            return 0;
        }

        public string ConvertErrorCode(int aErr)
        {
            return string.Empty;
        }


        public string GetErrorString()
        {
            return string.Empty;
        }

        public string GetDLLVersion()
        {
            return string.Empty;
        }

        public string GetSystemType()
        {
            // Fixed label telling callers of the shared interface that this reader is a barcode
            // scanner.
            return "Scanner";
        }

        public string GetDateOfRelease()
        {
            return string.Empty;
        }
    }
}
