/*
 * Adapts a barcode imager to the RFID reader interface. Initialize opens the first supported
 * imager device and enables it. It then wires the device's scan event and a hardware trigger, so a
 * press starts a scan and a release cancels it. Each scan result becomes an array of strings
 * passed to BarcodeReadEvent subscribers. CloseReader disposes the device and hands the trigger
 * back to the other named consumers, and ResetReader runs CloseReader then Initialize, as
 * assigning Settings does while a device is open.
 */
using System;

namespace Imager
{
    public class ImagerInterface : RFID.RFIDInterface
    {
        private Symbol.Barcode2.Barcode2 mImager = null;
        private Common.Trigger mTrigger = null;
        protected Common.Config mSettings = null;
        protected bool mInitialized = false;
        /// <summary>
        /// Backing delegate for BarcodeReadEvent; it is null while no handler is attached, which
        /// mImager_OnScan checks before invoking it.
        /// </summary>
        private BarcodeRead _barcodeDelegate;
        public ImagerInterface()
        { }

        public delegate void BarcodeRead(string[] aBarcodes);

        /// <summary>
        /// Adding and removing handlers lock on this instance, so concurrent subscribe and
        /// unsubscribe calls cannot lose a handler while the delegate is being combined.
        /// </summary>
        public event BarcodeRead BarcodeReadEvent
        {
            add
            {
                lock (this)
                {
                    _barcodeDelegate += value;
                }
            }

            remove
            {
                lock (this)
                {
                    _barcodeDelegate -= value;
                }
            }
        }

        public Common.Config Settings
        {
            get
            {
                return mSettings;
            }
            set
            {
                // Before Initialize has opened a device the value is only stored; once one is
                // open, the reader is closed and reopened so the new settings take effect.
                mSettings = value;
                if (mImager != null)
                    ResetReader();
            }
        }

        public bool IsInitialized()
        {
            return mInitialized;
        }

        /// <summary>
        /// Reads "soundonsuccess" and defaults to true when there are no settings, the value is
        /// missing or empty, or Convert.ToBoolean throws. For example, "False" gives false, while
        /// "yes" throws and leaves true.
        /// </summary>
        private bool GetBeepSetting()
        {
            bool retVal = true;
            if (mSettings != null)
            {
                string beepSetting = Settings.getAppSettingValue("soundonsuccess");
                if (beepSetting != null && beepSetting.Length > 0)
                {
                    try
                    {
                        retVal = Convert.ToBoolean(beepSetting);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Releasing the trigger cancels the pending scan; exceptions are swallowed because the
        /// device may be disposed between the null check and the call.
        /// </summary>
        void Trigger_Released(object sender, Common.TriggerEventArgs eventArgs)
        {
            try
            {
                if (mImager != null)
                    mImager.ScanCancel();
            }
            catch (Exception)
            {
                // do nothing - in case mImager was cleaned up
            }
        }
        /// <summary>
        /// Each press enables the device again before starting a scan.
        /// </summary>
        void Trigger_Pressed(object sender, Common.TriggerEventArgs eventArgs)
        {
            try
            {
                if (mImager != null)
                {
                    mImager.Enable();
                    mImager.Scan();
                }
            }
            catch (Exception)
            {
                // do nothing - in case mImager was cleaned up
            }
        }

        public bool Initialize()
        {
            try
            {
                Symbol.Barcode2.Device imagerDevice = null;
                // Takes the first entry in SupportedDevices whose type is IMAGER; if none matches,
                // Initialize returns false before creating any device or trigger.
                for (int deviceId = 0; deviceId < Symbol.Barcode2.Devices.SupportedDevices.Length; ++deviceId)
                {
                    if (Symbol.Barcode2.Devices.SupportedDevices[deviceId].DeviceType == Symbol.Barcode2.DEVICETYPES.IMAGER)
                    {
                        imagerDevice = Symbol.Barcode2.Devices.SupportedDevices[deviceId];
                        break;
                    }
                }

                if (imagerDevice == null)
                    return false;

                mImager = new Symbol.Barcode2.Barcode2(imagerDevice);
                mImager.Enable();
            }
            catch (Exception eInit)
            {
                Common.Logger.append("ImagerInterface - initialize failure - " + eInit.Message, Common.Logger.ALL);
                // A device opened before the failure is released. A failed open leaves mImager
                // null, so the trigger handlers and CloseReader do nothing and Initialize returns
                // false.
                if (mImager != null)
                    mImager.Dispose();
                mImager = null;
            }

            // Trigger wiring runs only after the device opened. If it throws, the error is logged
            // but Initialize still returns true, because mImager stays set.
            if (mImager != null)
            {
                try
                {
                    mImager.OnScan += new Symbol.Barcode2.Barcode2.OnScanHandler(mImager_OnScan);
                    mTrigger = new Common.Trigger("TelteLor");
                    mTrigger.Pressed += new Common.Trigger.TriggerHandler(Trigger_Pressed);
                    mTrigger.Released += new Common.Trigger.TriggerHandler(Trigger_Released);
                    // Takes the trigger for "TelteLor" and releases the other named users, so
                    // presses reach only this reader while it is open. CloseReader registers the
                    // same five names again.
                    mTrigger.RegisterConsumer("TelteLor");
                    mTrigger.DeregisterConsumer("Decoded Scanner");
                    mTrigger.DeregisterConsumer("Imager - Decode");
                    mTrigger.DeregisterConsumer("Imager - Preview");
                    mTrigger.DeregisterConsumer("Color Camera - Decode");
                    mTrigger.DeregisterConsumer("Color Camera - Preview");
                }
                catch (Exception eInit)
                {
                    Common.Logger.append("ImagerInterface - initialize failure - " + eInit.Message, Common.Logger.ALL);
                }
            }

            return mImager != null;
        }

        /// <summary>
        /// Builds one entry per item in the collection, in order; a failed decode leaves an empty
        /// string at its index so positions still line up. For example, two items where the second
        /// failed yield {text, ""}.
        /// </summary>
        private void mImager_OnScan(Symbol.Barcode2.ScanDataCollection scancollection)
        {
            string[] scanData = new string[scancollection.Length];
            int i = 0;
            foreach (Symbol.Barcode2.ScanData sd in scancollection)
            {
                if (sd.Result == Symbol.Barcode2.Results.SUCCESS)
                    scanData[i] = sd.Text;
                else
                    scanData[i] = string.Empty;

                ++i;
            }

            if (_barcodeDelegate != null)
                _barcodeDelegate(scanData);
        }

        private void mImager_OnCapture(Symbol.Imaging2.ImageData imageData)
        {
        }

        public Common.Config GetSettings()
        {
            return mSettings;
        }

        /// <summary>
        /// Returns what Initialize returns; an exception from either CloseReader or Initialize
        /// yields false.
        /// </summary>
        public bool ResetReader()
        {
            bool retVal = false;
            try
            {
                CloseReader();
                retVal = Initialize();
            }
            catch (Exception)
            {
                // do nothing
            }

            return retVal;
        }

        /// <summary>
        /// Does nothing when no device is open, and returns true in every case. Each teardown step
        /// has its own catch so a failure in one does not skip the rest.
        /// </summary>
        public bool CloseReader()
        {
            if (mImager != null)
            {
                try
                {
                    // A device that fails to cancel or close still lets the trigger go below.
                    try
                    {
                        mImager.ScanCancel();
                        mImager.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    // mImager is cleared before the trigger is released, so trigger handlers that
                    // still fire find no device and do nothing.
                    mImager = null;

                    try
                    {
                        // If mTrigger was never created, this and the registrations below throw
                        // and are caught, and the Dispose call falls to the outer catch.
                        mTrigger.DeregisterConsumer("TelteLor");
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        mTrigger.RegisterConsumer("Decoded Scanner");
                        mTrigger.RegisterConsumer("Imager - Decode");
                        mTrigger.RegisterConsumer("Imager - Preview");
                        mTrigger.RegisterConsumer("Color Camera - Decode");
                        mTrigger.RegisterConsumer("Color Camera - Preview");
                    }
                    catch (Exception)
                    {
                    }

                    // The trigger is disposed last; whether or not this throws, finally clears
                    // mTrigger so the next Initialize creates a fresh one.
                    mTrigger.Dispose();
                }
                catch (Exception)
                {
                    // error deinitializing
                }
                finally
                {
                    mTrigger = null;
                }
            }

            return true;
        }

        /// <summary>
        /// The RFID read, write, status and version members have no imager behaviour here: they
        /// return an empty string, null, false or 0 regardless of the arguments.
        /// </summary>
        public string Read(uint aOffset, uint aLength)
        {
            return string.Empty;
        }

        public RFID.ReadThread ReadContinuous(uint aOffset, uint aLength, int aBank)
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

        /// <summary>
        /// The only identity member with a non-empty result, the constant "Imager".
        /// </summary>
        public string GetSystemType()
        {
            return "Imager";
        }

        public string GetDateOfRelease()
        {
            return string.Empty;
        }
    }
}
