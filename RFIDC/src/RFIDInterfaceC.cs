/*
 * Drives an RFID reader on USB port 1 through the shared BISCReader.Instance object, replacing the
 * mConnection handle each time a port is opened. Data calls take the code tag type and CRC flag
 * from the Config held in Settings, so a Config must be supplied by a constructor, the Settings
 * property or LoadSettings first. Every data path opens the port and then the reader, performs one
 * library call, and turns the library's last error code into resource text through
 * ConvertErrorCode. Exceptions are logged through Logger and turned into "Error: " text rather
 * than rethrown, except those raised while the settings are read.
 */
using System;
using Common;
using Balluff.RFID;

namespace RFID
{
    /// <summary>
    /// Wrapper around the ZENTAVIO C reader library. Read and Write open and close the USB port per
    /// call, while ReadContinuous and ReadNext share one open connection. The last outcome is kept
    /// as text in mErrorString.
    /// </summary>
    public class RFIDInterfaceC : RFID.RFIDInterface
    {
        // Private members of the C interface class
        protected Balluff.RFID.ConnectionHandle mConnection = new Balluff.RFID.ConnectionHandle();
        /// <summary>
        /// Holds resource text, not a status flag. After Read, Write or ReadNext it holds the text
        /// for the library's last error, which is the NoError text on success, so a non-empty value
        /// does not by itself mean failure. An exception inside those calls leaves "Error: "
        /// followed by the exception message.
        /// </summary>
        public string mErrorString = string.Empty;
        /// <summary>
        /// Stays null until a constructor, the Settings setter or LoadSettings assigns it. While it
        /// is null, Read, Write and ReadContinuous throw NullReferenceException when they read the
        /// codetagtype setting, because that read happens before their try blocks.
        /// </summary>
        protected Config mSettings = null;
        /// <summary>
        /// Only the three-argument constructor stores Initialize's result here; calling Initialize
        /// directly leaves this flag unchanged.
        /// </summary>
        private bool mInitialized = false;
        /// <summary>
        /// In this class the field is read only by Test's polling loop.
        /// </summary>
        protected BISCReader mReader = null;
        /// <summary>
        /// Start time for Test's read-timeout window; each call to Test resets it before polling.
        /// </summary>
        protected DateTime mStartRead = DateTime.Now;

        // Constructors
        public RFIDInterfaceC()
        {
            mErrorString = "";
            mInitialized = false;
        }

        /// <summary>
        /// Stores the settings without touching the hardware, so no port is opened and
        /// IsInitialized returns false.
        /// </summary>
        public RFIDInterfaceC(Config aSettings)
        {
            mErrorString = "";
            Settings = aSettings;
            mInitialized = false;
        }

        /// <summary>
        /// With aInitialize false, mInitialized keeps its field default of false. With true, the
        /// USB port is opened and stays open, since Initialize does not close it.
        /// </summary>
        public RFIDInterfaceC(Config aSettings, bool aInitialize)
        {
            mErrorString = "";
            Settings = aSettings;
            if (aInitialize == true)
            {
                mInitialized = Initialize();
            }
        }

        /// <summary>
        /// Check if the reader is initialized or not.
        /// </summary>
        /// <returns></returns>
        public bool IsInitialized()
        {
            return mInitialized;
        }

        /// <summary>
        /// Opens USB port 1 into a new handle and leaves it open. On a library error code,
        /// mErrorString gets its text. If the library throws, the exception is logged, false is
        /// returned and mErrorString is left as it was.
        /// </summary>
        public bool Initialize()
        {
            bool bRetVal = true;
            try
            {
                mConnection = new ConnectionHandle();
                int iError = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);
                // The library signals a successful open with the ComPortOpen code rather than
                // NoError, so that code is the success test here and in Open and Test.
                bRetVal = iError == (int)ErrorCodes.ComPortOpen;
                mErrorString = bRetVal ? "" : ConvertErrorCode(iError);
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Initialize - " + ex.Message, Logger.ALL);
                bRetVal = false;
            }
            return bRetVal;

        }
        /// <summary>
        /// Same open sequence as Initialize, except that a successful open also clears mErrorString
        /// to empty.
        /// </summary>
        private bool Open()
        {
            bool bRetVal = true;
            try
            {
                mConnection = new ConnectionHandle();
                int iError = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);
                if (iError == (int)ErrorCodes.ComPortOpen)
                {
                    mErrorString = string.Empty;
                }
                else
                {
                    bRetVal = false;
                    mErrorString = ConvertErrorCode(iError);
                }
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Initialize - " + ex.Message, Logger.ALL);
                bRetVal = false;
            }
            return bRetVal;
        }
        /// <summary>
        /// Returns false only if CloseUSBPort throws; the library's return code in iRet is not
        /// examined.
        /// </summary>
        private bool Close()
        {
            bool bRetVal = true;
            try
            {
                int iRet = BISCReader.Instance.CloseUSBPort(ref mConnection);
            }
            catch (Exception e)
            {
                bRetVal = false;
            }
            return (bRetVal);
        }
        public Config Settings
        {
            set
            {
                mSettings = value;
            }
            get
            {
                return mSettings;
            }
        }

        /// <summary>
        /// Returns whatever handle the most recent open stored, because Initialize, Open, Test,
        /// Read, ReadContinuous and Write each assign a new ConnectionHandle.
        /// </summary>
        public ConnectionHandle Connection
        {
            get { return (this.mConnection); }
        }

        public string Read(uint aStartOffset, uint aLength)
        {
            // Convert.ToBoolean accepts "True" or "False" in any letter case and gives false for
            // null; other text throws FormatException. That exception, and a missing Settings,
            // reach the caller because they occur before the protected Read's try block.
            return Read(aStartOffset, aLength, GetSettings().getAppSettingValue("codetagtype"), (System.Convert.ToBoolean(GetSettings().getAppSettingValue("usecrccheck"))));
        }
        /// <summary>
        /// Reads with recovery. It retries the port open, then the reader open, then polls ReadData
        /// until it succeeds or the readtimeout window ends. The finally block closes the reader
        /// and the port on every path.
        /// </summary>
        private string Test(CodeTags aType, uint iStartOffset, uint iLength, bool aUseCRCCheck)
        {
            string retString = string.Empty;
            mConnection = new ConnectionHandle();
            int i = 0;
            try
            {
                int iErrorNo;
                iErrorNo = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);
                // With at most 10 recovery passes there are up to 11 open attempts in total. Each
                // pass queries the port state, unloads USB, and then either reloads USB or closes
                // the port before opening again.
                while ((iErrorNo != (int)ErrorCodes.ComPortOpen) && (i < 10))
                {
                    // This result is overwritten at once by UnLoadUSB's code, which alone decides
                    // the next step.
                    iErrorNo = BISCReader.Instance.USBPortState(1u);
                    iErrorNo = BISCReader.Instance.UnLoadUSB(mConnection);
                    // An unload that reports the port as closed or used is followed by a USB
                    // reload; any other unload result closes the port instead.
                    if ((iErrorNo == (int)ErrorCodes.ComPortClosed) || (iErrorNo == (int)ErrorCodes.ComPortUsed)) iErrorNo = BISCReader.Instance.ReLoadUSB(mConnection);
                    else iErrorNo = BISCReader.Instance.CloseUSBPort(ref mConnection);
                    i++;
                    iErrorNo = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);
                }

                if (iErrorNo == (int)ErrorCodes.ComPortOpen)
                {
                    iErrorNo = BISCReader.Instance.OpenReader(ref mConnection, aUseCRCCheck, aType);
                    i = 0;
                    // Each retry resets the reader and reopens it with the same CRC check. As with
                    // the port, there are at most 10 retries, and iErrorNo keeps the last open
                    // result.
                    while ((iErrorNo != (int)ErrorCodes.ReaderOpened) && (i < 10))
                    {
                        iErrorNo = BISCReader.Instance.ResetReader(mConnection);
                        i++;
                        iErrorNo = BISCReader.Instance.OpenReader(ref mConnection, aUseCRCCheck, aType);
                    }

                    if (iErrorNo == (int)ErrorCodes.ReaderOpened)
                    {

                        // A value of 0 selects 5 seconds. For example, readtimeout 3 gives a
                        // 3-second span, and 0 gives 5.
                        int iTimeout = Settings.getAppSettingInt("readtimeout");
                        if (iTimeout == 0)
                            iTimeout = 5; // wait for 5 seconds
                        TimeSpan span = new TimeSpan(0, 0, iTimeout);
                        mStartRead = DateTime.Now;
                        int iReadError = (int)ErrorCodes.ReadError;
                        // Only the ReadError code causes another attempt. NoError, or any other
                        // code, ends the loop at once, so a tag that answers with a different
                        // error is not retried.
                        while ((iReadError == (int)ErrorCodes.ReadError) && ((DateTime.Now - this.mStartRead) < span))
                        {
                            iReadError = mReader.ReadData(mConnection, iStartOffset, iLength, ref retString);
                        }
                        // Every failing result is reported as the NoDCPresent text, including a
                        // window that ran out while the code was still ReadError, whatever the
                        // actual code was.
                        if (iReadError != (int)ErrorCodes.NoError)
                            this.mErrorString = RFID.Properties.Resources.NoDCPresent;
                    }
                    else
                        this.mErrorString = ConvertErrorCode(iErrorNo);
                }
                else
                    this.mErrorString = ConvertErrorCode(iErrorNo);

            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Read - " + ex.Message, Logger.ALL);
                this.mErrorString = "Error: " + ex.Message;
            }
            finally
            {
                // Both closes run even when the port or reader never opened. Their codes are
                // discarded and the last value of retString is still returned.
                int iErrorFinally = BISCReader.Instance.CloseReader(ref mConnection);
                iErrorFinally = BISCReader.Instance.CloseUSBPort(ref mConnection);
            }
            return retString;
        }

        /// <summary>
        /// Performs one read on a fresh connection. ReadData fills strRetVal through its ref
        /// argument. The outcome text comes from the library's GetLastError after the read, not
        /// from the three return values stored in locals.
        /// </summary>
        protected string Read(uint iStartOffset, uint iLength, string aCodeTagType, bool aUseCRCCheck)
        {
            string strRetVal = "";
            // ConvertCodeTag runs before the try, so a null tag type throws NullReferenceException
            // to the caller instead of being logged.
            CodeTags aTagType = ConvertCodeTag(aCodeTagType);
            try
            {
                mConnection = new ConnectionHandle();
                int iError = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);

                int iVal = BISCReader.Instance.OpenReader(ref mConnection, aUseCRCCheck, aTagType);
                int iTemp = BISCReader.Instance.ReadData(mConnection, iStartOffset, iLength, ref strRetVal);
                this.mErrorString = ConvertErrorCode(BISCReader.Instance.GetLastError());
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Read - " + ex.Message, Logger.ALL);
                this.mErrorString = "Error: " + ex.Message;
                // On an exception the caller gets an empty string even if ReadData had already
                // filled strRetVal.
                strRetVal = "";
            }
            finally
            {
                // Runs on success and on failure, so each call leaves the port closed and
                // mConnection no longer usable by ReadNext.
                BISCReader.Instance.CloseReader(ref mConnection);
                BISCReader.Instance.CloseUSBPort(ref mConnection);
            }
            return strRetVal;
        }

        /// <summary>
        /// Opens the port and reader for a run of ReadNext calls and hands back a ReadThread set up
        /// with this interface, its settings, and the offset and length. A ReadThread is returned
        /// whatever codes the two open calls give; only a thrown exception yields null.
        /// </summary>
        public ReadThread ReadContinuous(uint aOffset, uint aLength, int aBank)
        {
            ReadThread retValue = null;
            CodeTags aTagType = ConvertCodeTag(Settings.getAppSettingValue("codetagtype"));
            try
            {
                // Unlike Read and Write, this leaves the port and reader open so ReadNext can
                // reuse mConnection. The caller must end the sequence with CloseReader. Returns
                // null, with the port closed again, if any step throws.
                this.mConnection = new ConnectionHandle();
                int iError = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);

                int iVal = BISCReader.Instance.OpenReader(ref this.mConnection, System.Convert.ToBoolean(Settings.getAppSettingValue("usecrccheck")), aTagType);

                ReadThread thr = new ReadThread(this, Settings);
                // The uint values are cast to int. In the default unchecked context a value above
                // 2147483647 wraps to a negative number, for example 4294967295 becomes -1.
                thr.Offset = (int)aOffset;
                thr.Length = (int)aLength;
                retValue = thr;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - ReadContinuous - " + ex.Message, Logger.ALL);
                this.mErrorString = "Error: " + ex.Message;
                // Closes the reader and then the port; CloseReader logs and absorbs its own
                // exceptions, so this catch block cannot throw again.
                CloseReader();
            }
            return retValue;
        }

        /// <summary>
        /// Uses mConnection exactly as ReadContinuous left it and neither opens nor closes
        /// anything. Repeated calls therefore reuse one open reader until CloseReader is called.
        /// </summary>
        public string ReadNext(uint aOffset, uint aLength)
        {
            string retValue = string.Empty;
            int iTemp = BISCReader.Instance.ReadData(mConnection, aOffset, aLength, ref retValue);
            this.mErrorString = ConvertErrorCode(BISCReader.Instance.GetLastError());
            return retValue;
        }

        /// <summary>
        /// Reloads USB and then resets the reader on the current handle. Both return codes are
        /// discarded, so the method always returns true, and exceptions are not caught here.
        /// </summary>
        public bool ResetReader()
        {
            bool bRetVal = true;
            BISCReader.Instance.ReLoadUSB(mConnection);
            BISCReader.Instance.ResetReader(mConnection);
            return bRetVal;
        }

        /// <summary>
        /// Closes the reader before the port, matching the order used in Read and Write. Returns
        /// true even when an exception is logged.
        /// </summary>
        public bool CloseReader()
        {
            bool bRetVal = true;
            try
            {
                BISCReader.Instance.CloseReader(ref mConnection);
                BISCReader.Instance.CloseUSBPort(ref mConnection);
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface C - CloseReader exception - " + ex.Message, Logger.ALL);
            }
            return bRetVal;
        }

        /// <summary>
        /// Write into a data carrier.
        /// </summary>
        /// <param name="aStartOffset"></param>
        /// <param name="aBuffer"></param>
        public bool Write(uint aStartOffset, string aBuffer)
        {
            // Parses the settings the same way as the public Read, with the same FormatException
            // and null-settings behaviour outside any try block.
            return Write(aStartOffset, GetSettings().getAppSettingValue("codetagtype"), (System.Convert.ToBoolean(GetSettings().getAppSettingValue("usecrccheck"))), aBuffer);
        }

        /// <summary>
        /// Performs one write on a fresh connection and reports success only when the library's
        /// last error equals NoError. The finally block closes the reader and the port on every
        /// path.
        /// </summary>
        protected bool Write(uint iStartOffset, string aCodeTagType, bool aUseCRCCheck, string strBuffer)
        {
            bool bRetVal = false;
            CodeTags aTagType = ConvertCodeTag(aCodeTagType);
            try
            {
                mConnection = new ConnectionHandle();
                int iError = BISCReader.Instance.OpenUSBPort(1u, ref mConnection);

                // The CRC flag passed to OpenReader is parsed from the usecrccheck setting at this
                // point.
                int iVal = BISCReader.Instance.OpenReader(ref mConnection, System.Convert.ToBoolean(Settings.getAppSettingValue("usecrccheck")), aTagType);

                // The length is the string's character count, so "ABCD" is written with length 4.
                // A null strBuffer throws here inside the try, which yields false and "Error: "
                // text.
                int iTemp = BISCReader.Instance.WriteData(mConnection, iStartOffset, strBuffer, (uint)(strBuffer.Length));

                int iLastError = BISCReader.Instance.GetLastError();
                bRetVal = (iLastError == (int)ErrorCodes.NoError);
                this.mErrorString = ConvertErrorCode(iLastError);

            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Write - " + ex.Message, Logger.ALL);
                this.mErrorString = "Error: " + ex.Message;
                bRetVal = false;
            }
            finally
            {
                BISCReader.Instance.CloseReader(ref mConnection);
                BISCReader.Instance.CloseUSBPort(ref mConnection);
            }
            return bRetVal;
        }

        /// <summary>
        /// Only an exact match of "_11_32" selects _11_32. Any other string, including "" and
        /// "_04_05", gives _04_05, and a null argument throws NullReferenceException from
        /// CompareTo.
        /// </summary>
        private CodeTags ConvertCodeTag(string aCodeTagType)
        {
            CodeTags aTagType = CodeTags._04_05;
            // first check whether it is 05_04 or 11_32
            if (aCodeTagType.CompareTo("_04_05") == 0)
                aTagType = CodeTags._04_05;
            else if (aCodeTagType.CompareTo("_11_32") == 0)
                aTagType = CodeTags._11_32;
            return aTagType;
        }

        /// <summary>
        /// Get the system status.
        /// Since C Reader does not have an exposed API for doing this, we will just return 0.
        /// </summary>
        /// <returns></returns>
        public int GetStatus()
        {
            int retVal = 0;
            try
            {

            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetStatus - " + ex.Message, Logger.ALL);
            }
            return retVal;
        }

        /// <summary>
        /// Each call queries the library afresh through GetDLLVersion; if that throws, the
        /// exception is logged and "" is returned.
        /// </summary>
        public string GetDLLVersion()
        {
            string retVal = "";
            try
            {
                BISVERSION bv = new BISVERSION();
                BISCReader.Instance.GetDLLVersion(ref bv);
                retVal = bv.Version;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetDLLVersion - " + ex.Message, Logger.ALL);
            }
            return retVal;
        }

        /// <summary>
        /// Same query as GetDLLVersion, but it returns the release-date field of the filled
        /// BISVERSION.
        /// </summary>
        public string GetDateOfRelease()
        {
            string retVal = "";
            try
            {
                BISVERSION bv = new BISVERSION();
                BISCReader.Instance.GetDLLVersion(ref bv);
                retVal = bv.DateOfRelease;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetDateOfRelease - " + ex.Message, Logger.ALL);
            }
            return retVal;
        }

        /// <summary>
        /// Same query again, returning the system-type field.
        /// </summary>
        public string GetSystemType()
        {
            string retVal = "";
            try
            {
                BISVERSION bv = new BISVERSION();
                BISCReader.Instance.GetDLLVersion(ref bv);
                retVal = bv.SystemType;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetSystemType - " + ex.Message, Logger.ALL);
            }
            return retVal;
        }

        /// <summary>
        /// Loads "settings.xml" by relative name into a new Config. Settings is replaced only if
        /// loading does not throw; on failure the previous Config stays and false is returned.
        /// </summary>
        public bool LoadSettings()
        {
            bool retVal = true;

            string sFile = "settings.xml";
            try
            {
                Config iniFile = new Config();
                iniFile.LoadConfigurationFile(sFile);
                Settings = iniFile;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - LoadSettings - " + ex.Message, Logger.ALL);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Maps each ErrorCodes value to the resource string of the same name, so the text follows
        /// the resource culture. Success codes such as NoError, ComPortOpen and ReaderOpened also
        /// map to their own text rather than to an empty string.
        /// </summary>
        public string ConvertErrorCode(int iErr)
        {
            string csErrorMessage;
            switch (iErr)
            {
                case (int)ErrorCodes.BccError:
                    csErrorMessage = RFID.Properties.Resources.BccError;
                    break;
                case (int)ErrorCodes.CableError:
                    csErrorMessage = RFID.Properties.Resources.CableError;
                    break;
                case (int)ErrorCodes.ChangeReaderKey:
                    csErrorMessage = RFID.Properties.Resources.ChangeReaderKey;
                    break;
                case (int)ErrorCodes.ChangeTagKey:
                    csErrorMessage = RFID.Properties.Resources.ChangeTagKey;
                    break;
                case (int)ErrorCodes.ComPortClosed:
                    csErrorMessage = RFID.Properties.Resources.ComPortClosed;
                    break;
                case (int)ErrorCodes.ComPortExists:
                    csErrorMessage = RFID.Properties.Resources.ComPortExists;
                    break;
                case (int)ErrorCodes.ComPortNotExists:
                    csErrorMessage = RFID.Properties.Resources.ComPortNotExists;
                    break;
                case (int)ErrorCodes.ComPortOpen:
                    csErrorMessage = RFID.Properties.Resources.ComPortOpen;
                    break;
                case (int)ErrorCodes.ComPortUsed:
                    csErrorMessage = RFID.Properties.Resources.ComPortUsed;
                    break;
                case (int)ErrorCodes.DataOver1024Bytes:
                    csErrorMessage = RFID.Properties.Resources.DataOver1024Bytes;
                    break;
                case (int)ErrorCodes.DataCarrierInitFailed:
                    csErrorMessage = RFID.Properties.Resources.DataCarrierInitFailed;
                    break;
                case (int)ErrorCodes.DCAddr:
                    csErrorMessage = RFID.Properties.Resources.DCAddr;
                    break;
                case (int)ErrorCodes.DCCrc:
                    csErrorMessage = RFID.Properties.Resources.DCCrc;
                    break;
                case (int)ErrorCodes.DCFuncNotSupported:
                    csErrorMessage = RFID.Properties.Resources.DCFuncNotSupported;
                    break;
                case (int)ErrorCodes.DLLVersionExists:
                    csErrorMessage = RFID.Properties.Resources.DLLVersionExists;
                    break;
                case (int)ErrorCodes.Eeprom:
                    csErrorMessage = RFID.Properties.Resources.Eeprom;
                    break;
                case (int)ErrorCodes.FreePortObject:
                    csErrorMessage = RFID.Properties.Resources.FreePortObject;
                    break;
                case (int)ErrorCodes.HeadCommunication:
                    csErrorMessage = RFID.Properties.Resources.HeadCommunication;
                    break;
                case (int)ErrorCodes.Interface:
                    csErrorMessage = RFID.Properties.Resources.Interface;
                    break;
                case (int)ErrorCodes.InvalidCommHandle:
                    csErrorMessage = RFID.Properties.Resources.InvalidCommHandle;
                    break;
                case (int)ErrorCodes.NewCmdHeadSelect:
                    csErrorMessage = RFID.Properties.Resources.NewCmdHeadSelect;
                    break;
                case (int)ErrorCodes.NewCmdRead:
                    csErrorMessage = RFID.Properties.Resources.NewCmdRead;
                    break;
                case (int)ErrorCodes.NewCmdWrite:
                    csErrorMessage = RFID.Properties.Resources.NewCmdWrite;
                    break;
                case (int)ErrorCodes.NoAnswer:
                    csErrorMessage = RFID.Properties.Resources.NoAnswer;
                    break;
                case (int)ErrorCodes.NoDCPresent:
                    csErrorMessage = RFID.Properties.Resources.NoDCPresent;
                    break;
                case (int)ErrorCodes.NoFreePortObject:
                    csErrorMessage = RFID.Properties.Resources.NoFreePortObject;
                    break;
                case (int)ErrorCodes.OtherPortsUsed:
                    csErrorMessage = RFID.Properties.Resources.OtherPortsUsed;
                    break;
                case (int)ErrorCodes.PowerOffRWHead:
                    csErrorMessage = RFID.Properties.Resources.PowerOffRWHead;
                    break;
                case (int)ErrorCodes.ReadError:
                    csErrorMessage = RFID.Properties.Resources.ReadError;
                    break;
                case (int)ErrorCodes.NoError:
                    csErrorMessage = RFID.Properties.Resources.NoError;
                    break;
                case (int)ErrorCodes.ReadComPort:
                    csErrorMessage = RFID.Properties.Resources.ReadComPort;
                    break;
                case (int)ErrorCodes.ReadDCRemoved:
                    csErrorMessage = RFID.Properties.Resources.ReadDCRemoved;
                    break;
                case (int)ErrorCodes.ReaderClosed:
                    csErrorMessage = RFID.Properties.Resources.ReaderClosed;
                    break;
                case (int)ErrorCodes.ReaderClosing:
                    csErrorMessage = RFID.Properties.Resources.ReaderClosing;
                    break;
                case (int)ErrorCodes.ReaderExist:
                    csErrorMessage = RFID.Properties.Resources.ReaderExist;
                    break;
                case (int)ErrorCodes.ReaderInitFailed:
                    csErrorMessage = RFID.Properties.Resources.ReaderInitFailed;
                    break;
                case (int)ErrorCodes.ReaderNotExist:
                    csErrorMessage = RFID.Properties.Resources.ReaderNotExist;
                    break;
                case (int)ErrorCodes.ReaderOpened:
                    csErrorMessage = RFID.Properties.Resources.ReaderOpened;
                    break;
                case (int)ErrorCodes.ReaderOpening:
                    csErrorMessage = RFID.Properties.Resources.ReaderOpening;
                    break;
                case (int)ErrorCodes.TooSmallData:
                    csErrorMessage = RFID.Properties.Resources.TooSmallData;
                    break;
                case (int)ErrorCodes.ReloadUSB:
                    csErrorMessage = RFID.Properties.Resources.ReloadUSB;
                    break;
                case (int)ErrorCodes.RWHeadUsed:
                    csErrorMessage = RFID.Properties.Resources.RWHeadUsed;
                    break;
                case (int)ErrorCodes.TelegramFormat:
                    csErrorMessage = RFID.Properties.Resources.TelegramFormat;
                    break;
                case (int)ErrorCodes.TestReader:
                    csErrorMessage = RFID.Properties.Resources.TestReader;
                    break;
                case (int)ErrorCodes.TurnOffAnt:
                    csErrorMessage = RFID.Properties.Resources.TurnOffAnt;
                    break;
                case (int)ErrorCodes.TurnOnAnt:
                    csErrorMessage = RFID.Properties.Resources.TurnOnAnt;
                    break;
                case (int)ErrorCodes.Unknown:
                    csErrorMessage = RFID.Properties.Resources.Unknown;
                    break;
                case (int)ErrorCodes.UnknownCodeTag:
                    csErrorMessage = RFID.Properties.Resources.UnknownCodeTag;
                    break;
                case (int)ErrorCodes.UnloadUSB:
                    csErrorMessage = RFID.Properties.Resources.UnloadUSB;
                    break;
                case (int)ErrorCodes.USBPortInit:
                    csErrorMessage = RFID.Properties.Resources.USBPortInit;
                    break;
                case (int)ErrorCodes.Write:
                    csErrorMessage = RFID.Properties.Resources.Write;
                    break;
                case (int)ErrorCodes.WriteComPort:
                    csErrorMessage = RFID.Properties.Resources.WriteComPort;
                    break;
                case (int)ErrorCodes.WriteDCRemoved:
                    csErrorMessage = RFID.Properties.Resources.WriteDCRemoved;
                    break;
                case (int)ErrorCodes.WrongCodeTagType:
                    csErrorMessage = RFID.Properties.Resources.WrongCodeTagType;
                    break;
                case (int)ErrorCodes.WrongKeyLength:
                    csErrorMessage = RFID.Properties.Resources.WrongKeyLength;
                    break;
                default:
                    // Any code not listed above, for example a value the library adds later, gets
                    // this single generic text.
                    csErrorMessage = RFID.Properties.Resources.ErrorCodeNotInList;
                    break;
            }
            return csErrorMessage;
        }

        /// <summary>
        /// Returns the same Config as the Settings getter; the public Read and Write overloads read
        /// their settings through this method.
        /// </summary>
        public Config GetSettings()
        {
            return Settings;
        }

        /// <summary>
        /// Returns the text from the most recent operation that set mErrorString; methods that do
        /// not set it, such as GetStatus and the version queries, leave the earlier text in place.
        /// </summary>
        public string GetErrorString()
        {
            return this.mErrorString;
        }
    }
}
