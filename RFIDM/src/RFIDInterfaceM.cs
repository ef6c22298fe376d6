/*
 * Wraps a BISMReader from the Balluff library behind the RFIDInterface contract, keeping one
 * connection handle and turning the library's integer status codes into resource strings in
 * mErrorString. Read works alone: it opens COM port 1 and the reader with retries, polls ReadData
 * until it gets a result or the timeout passes, and in its finally block closes both and drops the
 * reader. Write and ReadContinuous both start with Initialize, which makes a new reader and handle
 * and opens the port, and then open the reader with the code tag type and CRC flag taken from the
 * Config app settings. ReadNext uses the reader that ReadContinuous leaves open and never opens or
 * closes anything itself. Most failures are logged or written to mErrorString rather than thrown,
 * so callers should check GetErrorString after each call.
 */
using System;
using System.IO.Ports;
using Microsoft.Win32;

using Common;
using Balluff.RFID;
using RFID;

namespace RFID
{
    /// <summary>
    /// Methods and properties for interfacing to the Balluff ZENTAVIO M 8.16 RFID Interface.
    /// </summary>
    public class RFIDInterfaceM : RFIDInterface
    {
        /// <summary>
        /// Holds the text of the last failure. Most operations clear it when they start, but Write
        /// and ReadNext always store ConvertErrorCode's text, so a successful call can leave the
        /// NoError resource text here instead of an empty string.
        /// </summary>
        public string mErrorString = string.Empty;

        /// <summary>
        /// Passed by ref to every BISMReader call. Initialize, Open and Read each replace it with a
        /// new instance before they open the port.
        /// </summary>
        protected ConnectionHandle mConnection = new ConnectionHandle();
        /// <summary>
        /// Provides the codetagtype, usecrccheck and readtimeout app settings. The default
        /// constructor leaves it null, so Settings must be assigned before Read, Write,
        /// ReadContinuous or ReadNext is called.
        /// </summary>
        protected Config mSettings = null;
        /// <summary>
        /// Null whenever this object has no open session. CloseReader and Read's finally block set
        /// it back to null, and Open only does something while it is null.
        /// </summary>
        protected BISMReader mReader = null;
        /// <summary>
        /// Only the constructors that take a Config set these fields to Unknown. GetDLLVersion
        /// fills them in later.
        /// </summary>
        protected BISVERSION mVer = new BISVERSION();
        /// <summary>
        /// Set only by the two-argument constructor. Later calls to Initialize or CloseReader do
        /// not change it.
        /// </summary>
        private bool mInitialized = false;
        /// <summary>
        /// Start time of the current polling loop in Read or ReadNext. The read timeout is measured
        /// from this moment.
        /// </summary>
        protected DateTime mStartRead = DateTime.Now;

        #region Constructors

        /// <summary>
        /// Default constructor for class
        /// </summary>
        public RFIDInterfaceM()
        {
            mErrorString = "";
        }

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="aSettings">RFID Config settings for this reader</param>
        public RFIDInterfaceM(Config aSettings)
        {
            mErrorString = "";
            // Only stores the settings. No port or reader is opened until a method needs one.
            Settings = aSettings;

            mVer.Version = Properties.Resources.Unknown;
            mVer.SystemType = Properties.Resources.Unknown;
            mVer.DateOfRelease = Properties.Resources.Unknown;
        }

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="aSettings">RFID Config settings for this reader</param>
        /// <param name="aInitialize">Initialize the reader when we create the object</param>
        public RFIDInterfaceM(Config aSettings, bool aInitialize)
        {
            mErrorString = "";
            Settings = aSettings;

            mVer.Version = Properties.Resources.Unknown;
            mVer.SystemType = Properties.Resources.Unknown;
            mVer.DateOfRelease = Properties.Resources.Unknown;

            // A failed Initialize is logged, not thrown, and its result is kept for IsInitialized.
            if (aInitialize)
            {
                mInitialized = Initialize();
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns whether or not this object was initialized or not.
        /// </summary>
        /// <returns></returns>
        public bool IsInitialized()
        {
            // Reflects only the Initialize call made by the two-argument constructor, not any
            // later open or close.
            return mInitialized;
        }

        /// <summary>
        /// Gets the RFID Config settings associated with this reader object
        /// </summary>
        public Config Settings
        {
            get { return mSettings; }
            set { mSettings = value; }
        }

        /// <summary>
        /// Opens port 1, opens the reader with CRC checking off and code tag 0, reads 40 blocks
        /// from block 0 into a local string, then closes the reader but leaves the port open.
        /// </summary>
        private void test()
        {
            int portStatus;
            string readData;
            int readerStatus;
            int readStatus;

            try
            {
                mConnection = new ConnectionHandle();

                if (mReader == null) mReader = new BISMReader();

                portStatus = mReader.OpenCOMPort(1, ref mConnection);
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Initialize - " + ex.Message, Logger.ALL);
            }

            // This runs even when OpenCOMPort threw after the reader was created, because the
            // catch block only logs.
            if (mReader != null)
            {
                readData = "";
                readerStatus = mReader.OpenReader(ref mConnection, false, 0);
                readStatus = mReader.ReadData(mConnection, 0, 40, ref readData);


                mReader.CloseReader(ref mConnection);
            }


        }

        /// <summary>
        /// Initializes the reader COM port
        /// </summary>
        public bool Initialize()
        {
            // Any existing reader and handle are replaced without being closed. The status from
            // OpenCOMPort is not examined, so the result is true whenever no exception is thrown,
            // and mErrorString is cleared in that case.
            bool ret = true;

            try
            {
                mConnection = new ConnectionHandle();

                mReader = new BISMReader();

                int portStatus = mReader.OpenCOMPort(1, ref mConnection);
                mErrorString = "";
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Initialize - " + ex.Message, Logger.ALL);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Opens the COM port for the reader
        /// </summary>
        /// <returns>Success</returns>
        public bool Open()
        {
            bool ret = true;
            try
            {
                // When a reader already exists this method does nothing and returns true.
                if (mReader == null)
                {
                    mConnection = new ConnectionHandle();
                    mReader = new BISMReader();
                    int iRet = mReader.OpenCOMPort(1, ref mConnection);
                    // ComPortOpen, not NoError, is the status that means success here.
                    if (iRet == (int)ErrorCodes.ComPortOpen)
                    {
                        mErrorString = "";

                    }
                    else
                    {
                        // On failure mReader stays set, so a second call to Open returns true
                        // without trying the port again.
                        mErrorString = ConvertErrorCode(iRet);
                        ret = false;
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Open - " + ex.Message, Logger.ALL);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Gets the RFID Config settings associated with this reader object
        /// </summary>
        public Config GetSettings()
        {
            return mSettings;
        }

        /// <summary>
        /// Resets the reader/antenna
        /// </summary>
        /// <returns>Success of operation</returns>
        public bool ResetReader()
        {
            int err = (int)ErrorCodes.ReaderNotExist;
            // With no reader object, nothing is sent and the reader is reported missing.
            if (mReader != null) err = mReader.ResetReader(mConnection);

            // The text is cleared first so that a successful reset leaves it empty. Only NoError
            // counts as success.
            mErrorString = string.Empty;
            if (err != (int)ErrorCodes.NoError) mErrorString = ConvertErrorCode(err);
            return err == (int)ErrorCodes.NoError;
        }

        /// <summary>
        /// Closes the COM port for the reader
        /// </summary>
        /// <returns>Success</returns>
        public bool CloseReader()
        {
            // Returns false when there is no reader or when a close call throws. The status codes
            // from the two close calls are not checked.
            bool ret = false;
            if (mReader != null)
            {
                try
                {
                    int iRet = mReader.CloseReader(ref mConnection);
                    iRet = mReader.CloseCOMPort(ref mConnection);
                    // Clearing the reader lets the next Open or Read create a new one.
                    mReader = null;
                    ret = true;
                }
                catch (Exception ex)
                {
                    Logger.append("RFIDInterface - CloseReader - " + ex.Message, Logger.ALL);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads data from the RFID tag
        /// </summary>
        /// <param name="aOffset">Block Number to start reading from (block size associated with code tag). Block 0 is the first block on the tag.</param>
        /// <param name="aLength">How much data to read (number of blocks)</param>
        /// <returns>Result of operation (string)</returns>
        public string Read(uint aOffset, uint aLength)
        {
            // Convert.ToBoolean accepts only "True" or "False" (case-insensitive) and returns
            // false for null. Any other usecrccheck value throws a FormatException here, before
            // Read's own try block, so it reaches the caller.
            return Read(aOffset, aLength, GetSettings().getAppSettingValue("codetagtype"), Convert.ToBoolean(GetSettings().getAppSettingValue("usecrccheck")));
        }

        /// <summary>
        /// Reads data from the RFID tag
        /// </summary>
        /// <param name="aStartOffset">Offset to start reading from (Block Number)</param>
        /// <param name="aLength">How much data to read (Blocks)</param>
        /// <param name="aCodeTagType">Code Type to use to read tag i.e. ISO File</param>
        /// <param name="aUseCRCCheck">Whether or not to check CRC on write</param>
        /// <returns>Success</returns>
        protected string Read(uint aStartOffset, uint aLength, string aCodeTagType, bool aUseCRCCheck)
        {
            // ret is passed by ref to ReadData, so whatever the last call left in it is returned
            // even when mErrorString reports a failure. If no ReadData call happens, ret stays
            // empty.
            string ret = "";

            mErrorString = "";

            // This call runs outside the try block, so a null code tag type throws to the caller
            // without the finally cleanup.
            uint newCodeTag = ConvertCodeTag(aCodeTagType);

            try
            {
                if (mReader == null)
                    mReader = new BISMReader();

                // Each Read uses a new handle. If a session opened by ReadContinuous is still
                // active, its handle is replaced here and the finally block then drops the reader,
                // so a later ReadNext returns an empty string.
                mConnection = new ConnectionHandle();

                int count = 0;
                int iRet = mReader.OpenCOMPort(1, ref mConnection);
                // Retries the port up to 10 more times (11 attempts in all), closing and renewing
                // the handle before each attempt. ComPortOpen is the only result treated as
                // success.
                while (iRet != (int)ErrorCodes.ComPortOpen && count < 10)
                {
                    iRet = mReader.COMPortState(1);
                    iRet = mReader.CloseCOMPort(ref mConnection);
                    mConnection = new ConnectionHandle();
                    count++;
                    iRet = mReader.OpenCOMPort(1, ref mConnection);
                }


                if (iRet == (int)ErrorCodes.ComPortOpen)
                {
                    mConnection.CodeTagType = 0;
                    int readerStatus = mReader.OpenReader(ref mConnection, aUseCRCCheck, newCodeTag);

                    count = 0;

                    // Like the port, the reader gets up to 10 more attempts at ReaderOpened with the
                    // same CRC check, each preceded by ReLoadUSB and CloseReader.
                    while (readerStatus != (int)ErrorCodes.ReaderOpened && count < 10)
                    {
                        mReader.ReLoadUSB(mConnection);
                        readerStatus = mReader.CloseReader(ref mConnection);
                        count++;
                        readerStatus = mReader.OpenReader(ref mConnection, aUseCRCCheck, newCodeTag);
                    }

                    //Success
                    if (readerStatus == (int)ErrorCodes.ReaderOpened)
                    {
                        // The timeout is in seconds, and 0 is replaced by 5. For example,
                        // readtimeout 3 gives a 3-second TimeSpan. A negative value gives a
                        // negative TimeSpan, so the loop never calls ReadData, the result stays
                        // ReadError and mErrorString is set to NoDCPresent.
                        int iReadTimeout = Settings.getAppSettingInt("readtimeout");
                        if (iReadTimeout == 0)
                            iReadTimeout = 5;

                        TimeSpan ts = new TimeSpan(0, 0, iReadTimeout);
                        mStartRead = DateTime.Now;
                        // Starting at ReadError means the loop calls ReadData at least once
                        // whenever the timeout is positive.
                        int iDCPresent = (int)ErrorCodes.ReadError;
                        // ReadData returning ReadError means keep polling. Any other result ends
                        // the loop at once, and so does reaching the timeout.
                        while (iDCPresent == (int)ErrorCodes.ReadError && DateTime.Now - mStartRead < ts)
                        {
                            iDCPresent = mReader.ReadData(mConnection, aStartOffset, aLength, ref ret);
                        }
                        // Every final result other than NoError, including a timeout still at
                        // ReadError, is reported as NoDCPresent rather than through ConvertErrorCode.
                        if (iDCPresent != (int)ErrorCodes.NoError)
                            mErrorString = Properties.Resources.NoDCPresent;
                    }
                    else
                        mErrorString = ConvertErrorCode(readerStatus);
                }
                else
                {
                    //Failure
                    mErrorString = ConvertErrorCode(iRet);
                }

            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - Read - " + ex.Message, Logger.ALL);
                // An exception replaces any earlier error text with "Error: " followed by the
                // exception message.
                mErrorString = "Error: " + ex.Message;
            }
            finally
            {
                // This cleanup runs after success and after failure alike, so every Read finishes
                // with the port closed and mReader null.
                mReader.CloseReader(ref mConnection);
                int closeStatus = mReader.CloseCOMPort(ref mConnection);
                mReader = null;
            }

            return ret;
        }

        /// <summary>
        /// Uses Initialize to make a new reader and open the port, then opens the reader with the
        /// settings from Config. The readerStatus it gets back is not checked. The port and reader
        /// stay open for later ReadNext calls until the caller calls CloseReader. The result is
        /// null when Initialize fails or when something inside the try block throws.
        /// </summary>
        public ReadThread ReadContinuous(uint aOffset, uint aLength, int aBank)
        {
            ReadThread ret = null;

            if (Initialize() && mReader != null)
            {
                uint newCodeTag = ConvertCodeTag(Settings.getAppSettingValue("codetagtype"));
                try
                {
                    int readerStatus = mReader.OpenReader(ref mConnection, Convert.ToBoolean(Settings.getAppSettingValue("usecrccheck")), newCodeTag);

                    ReadThread reader = new ReadThread(this, Settings);
                    // Casting a uint above int.MaxValue to int gives a negative value in the
                    // default unchecked context.
                    reader.Offset = (int)aOffset;
                    reader.Length = (int)aLength;
                    ret = reader;
                }
                catch (Exception ex)
                {
                    Logger.append("RFIDInterface - ReadContinuous - " + ex.Message, Logger.ALL);
                    mErrorString = "Error: " + ex.Message;
                    // If opening the reader or setting up the ReadThread throws, the port is
                    // closed and the reader dropped, and null is returned.
                    CloseReader();
                }
            }

            return ret;
        }

        /// <summary>
        /// Needs a reader that is already open, normally from ReadContinuous. Without one it
        /// returns an empty string and leaves mErrorString unchanged.
        /// </summary>
        public string ReadNext(uint aOffset, uint aLength)
        {
            string ret = string.Empty;
            if (mReader != null)
            {
                int iReadTimeout = Settings.getAppSettingInt("readtimeout");
                if (iReadTimeout == 0) 
                    iReadTimeout = 5;

                TimeSpan ts = new TimeSpan(0, 0, iReadTimeout);
                int iDCPresent = (int)ErrorCodes.ReadError;
                mStartRead = DateTime.Now;
                // Same polling rule as in Read: repeat while ReadData returns ReadError, until the
                // timeout.
                while (iDCPresent == (int)ErrorCodes.ReadError && DateTime.Now - mStartRead < ts)
                {
                    iDCPresent = mReader.ReadData(mConnection, aOffset, aLength, ref ret);
                }

                // The text comes from the library's GetLastError, not from the loop's final
                // status, so after a timeout it shows whatever code the library last recorded.
                // After a success it is the NoError resource text.
                mErrorString = ConvertErrorCode(mReader.GetLastError());
            }

            return ret;
        }

        public bool Write(uint aOffset, string aData)
        {
            // Reads the same settings as the one-argument Read, and a malformed usecrccheck value
            // throws here in the same way.
            return Write(aOffset, GetSettings().getAppSettingValue("codetagtype"), Convert.ToBoolean(GetSettings().getAppSettingValue("usecrccheck")), aData);
        }

        /// <summary>
        /// Writes data to the RFID tag
        /// </summary>
        /// <param name="iStartOffset">Offset to start writing to (Block number)</param>
        /// <param name="aCodeTagType">Code Type to use to write tag i.e. ISO File</param>
        /// <param name="aUseCRCCheck">Whether or not to check CRC on write</param>
        /// <returns>Success</returns>
        protected bool Write(uint iStartOffset, string aCodeTagType, bool aUseCRCCheck, string strBuffer)
        {
            bool ret = false;

            mErrorString = "";

            // Each Write starts a new session through Initialize, and the finally block calls
            // CloseReader, which sets mReader to null. A Write made between ReadContinuous and
            // ReadNext therefore ends that continuous session. If Initialize fails, the result is
            // false and mErrorString stays empty.
            if (Initialize() && mReader != null)
            {
                uint newCodeTag = ConvertCodeTag(aCodeTagType);
                try
                {
                    int readerStatus = mReader.OpenReader(ref mConnection, aUseCRCCheck, newCodeTag);

                    // The length passed is the number of UTF-16 characters in strBuffer. A null
                    // buffer throws here; the exception is caught and logged, the result is false,
                    // and mErrorString stays empty.
                    int sizeData = mReader.WriteData(mConnection, iStartOffset, strBuffer, (uint)strBuffer.Length);
                    // Success is decided by the library's last error, not by the OpenReader status
                    // or the value WriteData returns.
                    int error = mReader.GetLastError();
                    ret = (error == (int)ErrorCodes.NoError);
                    mErrorString = ConvertErrorCode(error);
                }
                catch (Exception ex)
                {
                    Logger.append("RFIDInterface - Write - " + ex.Message, Logger.ALL);
                    ret = false;
                }
                finally
                {
                    CloseReader();

                }


            }
            return ret;
        }

        /// <summary>
        /// Get the status of the reader
        /// </summary>
        /// <returns></returns>
        public int GetStatus()
        {
            int ret = 0;
            try
            {

            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetStatus - " + ex.Message, Logger.ALL);
            }
            return ret;
        }

        /// <summary>
        /// Gets the error string associated with the last operation
        /// </summary>
        /// <returns>Error String of Last operation</returns>
        public string GetErrorString()
        {
            return mErrorString;
        }

        /// <summary>
        /// Asks the library only while Version still equals Unknown, and uses a temporary
        /// BISMReader so the session in mReader and its handle are not touched. If the library
        /// leaves Version as Unknown, every later call asks again.
        /// </summary>
        public string GetDLLVersion()
        {
            string ret = Properties.Resources.Unknown;
            try
            {
                ret = mVer.Version;

                if (ret == Properties.Resources.Unknown)
                {
                    int iRet = new BISMReader().GetDLLVersion(ref mVer);
                }
                ret = mVer.Version;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetDLLVersion - " + ex.Message, Logger.ALL);
            }
            return ret;
        }

        /// <summary>
        /// Does not ask the library itself. It only returns what an earlier GetDLLVersion call
        /// stored, so call GetDLLVersion first.
        /// </summary>
        public string GetSystemType()
        {
            string ret = Properties.Resources.Unknown;
            try
            {
                ret = mVer.SystemType;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetSystemType - " + ex.Message, Logger.ALL);
            }
            return ret;
        }

        /// <summary>
        /// Like GetSystemType, this only shows a value once GetDLLVersion has filled mVer.
        /// </summary>
        public string GetDateOfRelease()
        {
            string ret = Properties.Resources.Unknown;
            try
            {
                ret = mVer.DateOfRelease;
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterface - GetDateOfRelease - " + ex.Message, Logger.ALL);
            }
            return ret;
        }

        /// <summary>
        /// Converts the error code passed to an english message
        /// </summary>
        /// <param name="iErr">Error code returned from the HF reader</param>
        /// <returns>English version of error code message</returns>
        public string ConvertErrorCode(int iErr)
        {
            // Each listed ErrorCodes member maps to the resource string with the same name.
            // Success codes such as NoError, ComPortOpen and ReaderOpened also produce text, so a
            // non-empty result does not mean something failed. Because C# does not allow duplicate
            // case labels, each listed member has a distinct value.
            string ret = "";

            switch (iErr)
            {
                case (int)ErrorCodes.BccError:
                    ret = Properties.Resources.BccError;
                    break;

                case (int)ErrorCodes.CableError:
                    ret = Properties.Resources.CableError;
                    break;

                case (int)ErrorCodes.ChangeReaderKey:
                    ret = Properties.Resources.ChangeReaderKey;
                    break;

                case (int)ErrorCodes.ChangeTagKey:
                    ret = Properties.Resources.ChangeTagKey;
                    break;

                case (int)ErrorCodes.ComPortClosed:
                    ret = Properties.Resources.ComPortClosed;
                    break;

                case (int)ErrorCodes.ComPortExists:
                    ret = Properties.Resources.ComPortExists;
                    break;

                case (int)ErrorCodes.ComPortNotExists:
                    ret = Properties.Resources.ComPortNotExists;
                    break;

                case (int)ErrorCodes.ComPortOpen:
                    ret = Properties.Resources.ComPortOpen;
                    break;

                case (int)ErrorCodes.ComPortUsed:
                    ret = Properties.Resources.ComPortUsed;
                    break;

                case (int)ErrorCodes.DataOver1024Bytes:
                    ret = Properties.Resources.DataOver1024Bytes;
                    break;

                case (int)ErrorCodes.DataCarrierInitFailed:
                    ret = Properties.Resources.DataCarrierInitFailed;
                    break;

                case (int)ErrorCodes.DCAddr:
                    ret = Properties.Resources.DCAddr;
                    break;

                case (int)ErrorCodes.DCCrc:
                    ret = Properties.Resources.DCCrc;
                    break;

                case (int)ErrorCodes.DCFuncNotSupported:
                    ret = Properties.Resources.DCFuncNotSupported;
                    break;

                case (int)ErrorCodes.DLLVersionExists:
                    ret = Properties.Resources.DLLVersionExists;
                    break;

                case (int)ErrorCodes.Eeprom:
                    ret = Properties.Resources.Eeprom;
                    break;

                case (int)ErrorCodes.FreePortObject:
                    ret = Properties.Resources.FreePortObject;
                    break;

                case (int)ErrorCodes.HeadCommunication:
                    ret = Properties.Resources.HeadCommunication;
                    break;

                case (int)ErrorCodes.Interface:
                    ret = Properties.Resources.Interface;
                    break;

                case (int)ErrorCodes.InvalidCommHandle:
                    ret = Properties.Resources.InvalidCommHandle;
                    break;

                case (int)ErrorCodes.NewCmdHeadSelect:
                    ret = Properties.Resources.NewCmdHeadSelect;
                    break;

                case (int)ErrorCodes.NewCmdRead:
                    ret = Properties.Resources.NewCmdRead;
                    break;

                case (int)ErrorCodes.NewCmdWrite:
                    ret = Properties.Resources.NewCmdWrite;
                    break;

                case (int)ErrorCodes.NoAnswer:
                    ret = Properties.Resources.NoAnswer;
                    break;

                case (int)ErrorCodes.NoDCPresent:
                    ret = Properties.Resources.NoDCPresent;
                    break;

                case (int)ErrorCodes.NoFreePortObject:
                    ret = Properties.Resources.NoFreePortObject;
                    break;

                case (int)ErrorCodes.OtherPortsUsed:
                    ret = Properties.Resources.OtherPortsUsed;
                    break;

                case (int)ErrorCodes.PowerOffRWHead:
                    ret = Properties.Resources.PowerOffRWHead;
                    break;

                case (int)ErrorCodes.ReadError:
                    ret = Properties.Resources.ReadError;
                    break;

                case (int)ErrorCodes.NoError:
                    ret = Properties.Resources.NoError;
                    break;

                case (int)ErrorCodes.ReadComPort:
                    ret = Properties.Resources.ReadComPort;
                    break;

                case (int)ErrorCodes.ReadDCRemoved:
                    ret = Properties.Resources.ReadDCRemoved;
                    break;

                case (int)ErrorCodes.ReaderClosed:
                    ret = Properties.Resources.ReaderClosed;
                    break;

                case (int)ErrorCodes.ReaderClosing:
                    ret = Properties.Resources.ReaderClosing;
                    break;

                case (int)ErrorCodes.ReaderExist:
                    ret = Properties.Resources.ReaderExist;
                    break;

                case (int)ErrorCodes.ReaderInitFailed:
                    ret = Properties.Resources.ReaderInitFailed;
                    break;

                case (int)ErrorCodes.ReaderNotExist:
                    ret = Properties.Resources.ReaderNotExist;
                    break;

                case (int)ErrorCodes.ReaderOpened:
                    ret = Properties.Resources.ReaderOpened;
                    break;

                case (int)ErrorCodes.ReaderOpening:
                    ret = Properties.Resources.ReaderOpening;
                    break;

                case (int)ErrorCodes.TooSmallData:
                    ret = Properties.Resources.TooSmallData;
                    break;

                case (int)ErrorCodes.ReloadUSB:
                    ret = Properties.Resources.ReloadUSB;
                    break;

                case (int)ErrorCodes.RWHeadUsed:
                    ret = Properties.Resources.RWHeadUsed;
                    break;

                case (int)ErrorCodes.TelegramFormat:
                    ret = Properties.Resources.TelegramFormat;
                    break;

                case (int)ErrorCodes.TestReader:
                    ret = Properties.Resources.TestReader;
                    break;

                case (int)ErrorCodes.TurnOffAnt:
                    ret = Properties.Resources.TurnOffAnt;
                    break;

                case (int)ErrorCodes.TurnOnAnt:
                    ret = Properties.Resources.TurnOnAnt;
                    break;

                case (int)ErrorCodes.Unknown:
                    ret = Properties.Resources.Unknown;
                    break;

                case (int)ErrorCodes.UnknownCodeTag:
                    ret = Properties.Resources.UnknownCodeTag;
                    break;

                case (int)ErrorCodes.UnloadUSB:
                    ret = Properties.Resources.UnloadUSB;
                    break;

                case (int)ErrorCodes.USBPortInit:
                    ret = Properties.Resources.USBPortInit;
                    break;

                case (int)ErrorCodes.Write:
                    ret = Properties.Resources.Write;
                    break;

                case (int)ErrorCodes.WriteComPort:
                    ret = Properties.Resources.WriteComPort;
                    break;

                case (int)ErrorCodes.WriteDCRemoved:
                    ret = Properties.Resources.WriteDCRemoved;
                    break;

                case (int)ErrorCodes.WrongCodeTagType:
                    ret = Properties.Resources.WrongCodeTagType;
                    break;

                case (int)ErrorCodes.WrongKeyLength:
                    ret = Properties.Resources.WrongKeyLength;
                    break;

                // Any code not listed above, including values the library might add, maps to this
                // fallback text.
                default:
                    ret = Properties.Resources.ErrorCodeNotInList;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Matches substrings without regard to case. Because "mifare" is checked first, a string
        /// containing both names gives 1. Any other text, including an empty string, gives 2, the
        /// same as "iso15693". A null argument throws a NullReferenceException.
        /// </summary>
        private uint ConvertCodeTag(string aCodeTagType)
        {
            uint ret = 2; // ISO
            if (aCodeTagType.ToLower().Contains("mifare"))
                ret = 1;
            else if (aCodeTagType.ToLower().Contains("iso15693"))
                ret = 2;

            return ret;
        }
        #endregion
    }
}
