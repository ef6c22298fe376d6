/*
 * Wraps a Symbol RFID3 reader reached on the local host and exposes configuration, single tag
 * reads and writes, and continuous reading. Most operations call Initialize to open a fresh
 * connection, do their work, then call CloseReader, so no connection is held between calls. Reads
 * and writes target the tag in TagID, in the bank named by DataHolder.MemoryBank, and are bounded
 * by TagData's allocated size and offset when TagData is set. Reader settings are read once into a
 * cached RFIDUConfig and written back by SaveConfig. Failures are logged and also stored in
 * mErrorString for GetErrorString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Symbol.RFID3;
using Common;

namespace RFID
{
    public class RFIDInterfaceU : RFIDInterface
    {
        /// <summary>
        /// Tag ID that ReadBank, Read and Write pass to ReadWait and WriteWait to select the tag.
        /// </summary>
        private string m_tagID;
        public string TagID { get { return m_tagID; } set { m_tagID = value; } }

        /// <summary>
        /// When set, its MemoryBankDataAllocated caps how many bytes Read and Write move and its
        /// MemoryBankDataOffset sets Write's fallback offset; when null both fall back to a 2-byte
        /// size.
        /// </summary>
        private TagData m_tagData;
        public TagData TagData { get { return m_tagData; } set { m_tagData = value; } }

        /// <summary>
        /// Its MemoryBank string is what the MemoryBank property maps to a reader bank.
        /// </summary>
        private DataHolder m_DataHolder;
        public DataHolder DataHolder { get { return m_DataHolder; } set { m_DataHolder = value; } }

        // implement class specific items
        public string mErrorString = string.Empty;

        /// <summary>
        /// Source of the codetagtype and usecrccheck app settings read by the public Read and Write
        /// overloads.
        /// </summary>
        protected Config mSettings = null;
        /// <summary>
        /// Cached reader configuration; the Config getter fills it only while it is null, and
        /// SaveConfig reads it directly.
        /// </summary>
        protected RFIDUConfig mConfig = null;

        /// <summary>
        /// Non-null from a successful Initialize until CloseReader disconnects and clears it.
        /// </summary>
        protected RFIDReader mReader = null;
        /// <summary>
        /// Set only by the two-argument constructor, so it records whether that first connection
        /// worked, not whether one is open now.
        /// </summary>
        private bool mInitialized = false;

        /// <summary>
        /// Settings stays null here, so the overloads that read app settings need Settings assigned
        /// before use.
        /// </summary>
        public RFIDInterfaceU()
        {
            this.mErrorString = "";
            this.TagID = string.Empty;
            this.TagData = null;
            this.DataHolder = new DataHolder();

        }

        /// <summary>
        /// The Config getter builds a new config whenever mConfig is null and never returns null,
        /// so this check passes and SaveConfig writes back the values just read from the reader.
        /// </summary>
        public RFIDInterfaceU(Config aSettings)
        {
            mErrorString = "";
            this.Settings = aSettings;
            this.TagID = string.Empty;
            this.TagData = null;
            this.DataHolder = new DataHolder();

            // Any failure in that read and write-back is logged and construction still completes.
            try
            {
                if(this.Config != null)
                    this.SaveConfig();
            }
            catch (InvalidOperationException e)
            {
                Logger.append("RFIDInterface - Constructor - " + e.Message, Logger.ALL);
            }
            catch (InvalidUsageException e)
            {
                Logger.append("RFIDInterface - Constructor - " + e.Message, Logger.ALL);
            }
            catch (Exception e)
            {
                Logger.append("RFIDInterface - Constructor - " + e.Message, Logger.ALL);
            }
        }

        /// <summary>
        /// With aInitialize the connection is opened only to test it: ResetReader closes it at
        /// once, leaving mInitialized as the result.
        /// </summary>
        public RFIDInterfaceU(Config aSettings, bool aInitialize)
        {
            mErrorString = "";
            this.Settings = aSettings;
            this.TagID = string.Empty;
            this.TagData = null;
            this.DataHolder = new DataHolder();
            this.DataHolder.MemoryBank = "EPC";

            if (aInitialize)
            {
                this.mInitialized = this.Initialize();
                if (this.mInitialized)
                    this.ResetReader();
            }
        }

        public Config Settings
        {
            get
            {
                return this.mSettings;
            }
            set
            {
                this.mSettings = value;
            }
        }

        public RFIDReader Reader
        {
            get
            {
                return this.mReader;
            }
        }

        /// <summary>
        /// Maps DataHolder.MemoryBank to a MEMORY_BANK cast to int, ignoring case; "contiguous" and
        /// unrecognised names give EPC. For example "tid" becomes "TID" in the switch and yields
        /// MEMORY_BANK_TID.
        /// </summary>
        public int MemoryBank
        {
            get
            {
                MEMORY_BANK bank = MEMORY_BANK.MEMORY_BANK_EPC;

                if (this.DataHolder != null && (this.DataHolder.MemoryBank.ToLower() != "contiguous"))
                {
                    switch (this.DataHolder.MemoryBank.ToUpper())
                    {
                        case "RESERVED":
                            bank = MEMORY_BANK.MEMORY_BANK_RESERVED;
                            break;
                        case "TID":
                            bank = MEMORY_BANK.MEMORY_BANK_TID;
                            break;
                        case "USER":
                            bank = MEMORY_BANK.MEMORY_BANK_USER;
                            break;
                        case "EPC":
                        default:
                            bank = MEMORY_BANK.MEMORY_BANK_EPC;
                            break;
                    }
                }

                return (int)bank;
            }
        }

        /// <summary>
        /// Reports the constructor's connection test only; later Initialize or CloseReader calls do
        /// not change it.
        /// </summary>
        public bool IsInitialized()
        {
            return this.mInitialized;
        }

        /// <summary>
        /// Lazily caches the reader's settings. If Initialize fails, the new RFIDUConfig is still
        /// cached with its defaults, and later reads never query the reader until mConfig is
        /// cleared, as ResetToFactory does.
        /// </summary>
        public RFIDUConfig Config
        {
            get
            {
                if (this.mConfig == null)
                {
                    this.mConfig = new RFIDUConfig();

                    //cache the config
                    if (this.Initialize())
                    {
                        TagStorageSettings tagStorageSettings = this.Reader.Config.GetTagStorageSettings();
                        this.mConfig.MaxSizeMemoryBank = (int)tagStorageSettings.MaxSizeMemoryBank;
                        this.mConfig.MaximumTagCount = (int)tagStorageSettings.MaxTagCount;
                        this.mConfig.MaxTagIDLength = (int)tagStorageSettings.MaxTagIDLength;


                        if (this.Reader.Config.Antennas.Length > 0)
                        {
                            // Settings are read from Antennas[1], the same entry SaveConfig writes
                            // to. HopTableIndex is the antenna's transmit frequency index, and
                            // RFModeTable the RF mode table index.
                            Symbol.RFID3.Antennas.AntennaProperties antennaProperties = this.Reader.Config.Antennas[1];
                            mConfig.AntennaID = (int)antennaProperties.Index;
                            mConfig.HopTableIndex = (int)antennaProperties.GetConfig().TransmitFrequencyIndex;
                            mConfig.RFModeTable = (int)antennaProperties.GetRFMode().TableIndex;

                            Symbol.RFID3.Antennas.SingulationControl sc = antennaProperties.GetSingulationControl();
                            mConfig.Session = (int)sc.Session;
                            mConfig.TagPopulation = (int)sc.TagPopulation;
                            mConfig.TagTransitTime = (int)sc.TagTransitTime;
                        }

                        // True only when the reader reports the radio as ON.
                        mConfig.RadioPower = Reader.Config.RadioPowerState == RADIO_POWER_STATE.ON;

                        // Closes the connection the getter opened.
                        CloseReader();
                    }
                }

                return this.mConfig;
            }
            set
            {
                this.mConfig = value;
            }
        }

        /// <summary>
        /// Writes mConfig to the reader: tag storage limits, then antenna sensitivity, power and
        /// hop index, RF mode, singulation, and radio power, all on Antennas[1]. It uses mConfig,
        /// not the getter, so mConfig must already be set. The reader is closed whether or not
        /// Initialize succeeded.
        /// </summary>
        public void SaveConfig()
        {
            if (this.Initialize())
            {
                //Set TagStorageSetting
                TagStorageSettings tagStorageSettings = new TagStorageSettings((uint)mConfig.MaximumTagCount, (uint)mConfig.MaxSizeMemoryBank, (uint)mConfig.MaxTagIDLength);

                // Fields the reader reports for each stored tag.
                tagStorageSettings.TagFields = (TAG_FIELD.ANTENNA_ID | TAG_FIELD.FIRST_SEEN_TIME_STAMP | TAG_FIELD.LAST_SEEN_TIME_STAMP | TAG_FIELD.PEAK_RSSI
                                       | TAG_FIELD.TAG_SEEN_COUNT | TAG_FIELD.PC | TAG_FIELD.XPC | TAG_FIELD.CRC | TAG_FIELD.PHASE_INFO);

                Reader.Config.SetTagStorageSettings(tagStorageSettings);

                // If capabilities or the antenna config call throw InvalidUsageException, the
                // antenna config is skipped and the remaining settings are still written.
                try
                {
                    // The antenna config takes positions in the reader's capability tables, not
                    // raw values. If TransmitPowerLevelValues were 1000, 1500, 2000, a
                    // TransmitPower of 1500 maps to index 1, and a value not in the table, like
                    // 1750, gives -1 and falls back to 0.
                    List< int > listReceiveSensitivity = Reader.ReaderCapabilities.ReceiveSensitivityValues.ToList( );
                    List< int > listTransmitPowerLevel = Reader.ReaderCapabilities.TransmitPowerLevelValues.ToList( );

                    int receiveSensitivityIndex = ( listReceiveSensitivity.IndexOf( mConfig.ReceiveSensitivity ) );
                    if ( receiveSensitivityIndex < 0 ) receiveSensitivityIndex = 0;
                    int transmitPowerIndex = ( listTransmitPowerLevel.IndexOf( mConfig.TransmitPower ) );
                    if ( transmitPowerIndex < 0 ) transmitPowerIndex = 0;

                    Symbol.RFID3.Antennas.Config aconfig = new Symbol.RFID3.Antennas.Config((ushort)receiveSensitivityIndex, (ushort)transmitPowerIndex, (ushort)mConfig.HopTableIndex);
                    Reader.Config.Antennas[1].SetConfig(aconfig);
                }
                catch ( InvalidUsageException ) { }

                // Built from the config's RF mode table index and Tari value.
                Symbol.RFID3.Antennas.RFMode rfMode = new Symbol.RFID3.Antennas.RFMode((uint)mConfig.RFModeTable, (uint)mConfig.TariValue);

                Reader.Config.Antennas[1].SetRFMode(rfMode);


                Symbol.RFID3.Antennas.SingulationControl singulation = new Symbol.RFID3.Antennas.SingulationControl();
                // The stored int is cast straight to the SESSION enum.
                singulation.Session = (Symbol.RFID3.SESSION)mConfig.Session;
                singulation.TagPopulation = (ushort)mConfig.TagPopulation;
                singulation.TagTransitTime = (ushort)mConfig.TagTransitTime;

                Reader.Config.Antennas[1].SetSingulationControl(singulation);

                // A failed radio power change is ignored.
                try
                {
                    Reader.Config.RadioPowerState = mConfig.RadioPower ? RADIO_POWER_STATE.ON : RADIO_POWER_STATE.OFF;
                }
                catch ( Exception ) { }
            }

            CloseReader();

        }

        /// <summary>
        /// Resets the reader to factory defaults and re-reads the config so the returned object
        /// reflects them. On an exception the result is whatever mConfig holds at that point, which
        /// may be null or only partly filled.
        /// </summary>
        public RFIDUConfig ResetToFactory()
        {
            try
            {
                if (this.Initialize())
                {
                    this.Reader.Config.ResetFactoryDefaults();
                }

                CloseReader();

                // Clearing the cache is required: the getter reads from the reader only when
                // mConfig is null.
                this.mConfig = null;

                this.mConfig = this.Config;
            }
            catch (Exception e)
            {
                Logger.append("RFIDInterface - ResetToFactory - " + e.Message, Logger.ALL);
            }

            return this.mConfig;
        }

        /// <summary>
        /// Opens a connection just to query this capability; false when the connection cannot be
        /// made.
        /// </summary>
        public bool IsStateAwareAvail
        {
            get
            {
                bool rsVal = false;

                if (this.Initialize())
                {
                    rsVal = this.Reader.ReaderCapabilities.IsTagInventoryStateAwareSingulationSupported;

                    CloseReader();
                }

                return rsVal;
            }
        }

        /// <summary>
        /// Purges tags buffered in the reader, on a fresh connection that is closed afterwards.
        /// </summary>
        public void ClearReports()
        {
            try
            {
                if (this.Initialize())
                {
                    mReader.Actions.PurgeTags();
                    CloseReader();
                }
            }
            catch (Exception e)
            {
                Logger.append("RFIDInterface - ClearReports - " + e.Message, Logger.ALL);
            }
        }

        /// <summary>
        /// Closes any existing connection first, so each call yields a new one. On success it
        /// attaches the status handler and clears mErrorString; on any exception it logs and
        /// returns false, leaving mErrorString as it was.
        /// </summary>
        public bool Initialize()
        {
            bool rsVal = true;

            try
            {
                if (this.mReader != null)
                    this.CloseReader();

                this.mReader = new RFIDReader("127.0.0.1", 0, 0);
                this.mReader.Connect();

                // CloseReader detaches this handler before disconnecting.
                this.mReader.Events.StatusNotify += new Symbol.RFID3.Events.StatusNotifyHandler(Events_StatusNotify);
                this.mErrorString = "";
            }
            catch (Exception e)
            {
                Logger.append("RFIDInterface - Initialize - " + e.Message, Logger.ALL);
                rsVal = false;
            }

            return rsVal;
        }

        /// <summary>
        /// Only reader exception events are acted on: their text is logged and put in mErrorString
        /// so GetErrorString can show it. Other status events are ignored.
        /// </summary>
        private void Events_StatusNotify(object sender, Symbol.RFID3.Events.StatusEventArgs e)
        {
            Symbol.RFID3.Events.STATUS_EVENT_TYPE statusEvent = e.StatusEventData.StatusEventType;

            switch (statusEvent)
            {
                case Symbol.RFID3.Events.STATUS_EVENT_TYPE.READER_EXCEPTION_EVENT:
                {
                    string sExceptionInfo = e.StatusEventData.ReaderExceptionEventData.ReaderExceptionEventInfo;
                    Symbol.RFID3.READER_EXCEPTION_EVENT_TYPE type = e.StatusEventData.ReaderExceptionEventData.ReaderExceptionEventType;
                    Logger.append("RFIDInterface - Read - " + sExceptionInfo, Logger.ALL);

                    this.mErrorString = sExceptionInfo;
                }
                    break;
            }
        }

        private void Events_ReadNotify(object sender, Symbol.RFID3.Events.ReadEventArgs e)
        {
        }

        public Config GetSettings()
        {
            return this.mSettings;
        }

        /// <summary>
        /// Closes the connection and returns true whatever CloseReader reports.
        /// </summary>
        public bool ResetReader()
        {
            this.CloseReader();

            return true;
        }

        /// <summary>
        /// Returns true only when a reader was open and disconnected without error; false when none
        /// was open. If disconnecting throws, mReader is left set.
        /// </summary>
        public bool CloseReader()
        {
            bool rsVal = false;

            if (this.mReader != null)
            {
                //Detach events
                try
                {
                    // A new delegate for the same target and method still removes the earlier
                    // subscription, since delegates compare by target and method.
                    this.mReader.Events.StatusNotify -= new Symbol.RFID3.Events.StatusNotifyHandler(Events_StatusNotify);

                    this.mReader.Disconnect();
                    this.mReader = null;

                    rsVal = true;
                }
                catch (Exception e)
                {
                    Logger.append("RFIDInterface - CloseReader - " + e.Message, Logger.ALL);
                }
            }

            return rsVal;
        }

        /// <summary>
        /// Takes codetagtype and usecrccheck from Settings, so Settings must be non-null.
        /// </summary>
        public string Read(uint aOffset, uint aLength)
        {
            string rsVal = "";

            rsVal = this.Read(aOffset, aLength, this.GetSettings().getAppSettingValue("codetagtype"), this.GetSettings().getAppSettingBool("usecrccheck"));

            return rsVal;
        }

        /// <summary>
        /// Reads 8 bytes from offset 0 of the selected bank of TagID on a fresh connection, closed
        /// afterwards; null on any failure.
        /// </summary>
        public TagData ReadBank()
        {
            TagData tagData = null;
            mErrorString = String.Empty;

            if (this.Initialize() && mReader != null)
            {
                try
                {
                    Symbol.RFID3.TagAccess.ReadAccessParams readAccessParams = new Symbol.RFID3.TagAccess.ReadAccessParams();
                    readAccessParams.AccessPassword = 0;
                    readAccessParams.ByteCount = 8;
                    readAccessParams.MemoryBank = (MEMORY_BANK)this.MemoryBank;
                    readAccessParams.ByteOffset = 0;

                    tagData = mReader.Actions.TagAccess.ReadWait(this.TagID, readAccessParams, null);
                }
                catch (Exception e)
                {
                    Logger.append("RFIDInterface - ReadBank - " + e.Message, Logger.ALL);
                    tagData = null;
                }
            }

            this.CloseReader();

            return tagData;
        }

        /// <summary>
        /// Rounds the length up to even (5 becomes 6), rejects zero before connecting, reads up to
        /// min(even length, allocated size) bytes at aStartOffset, then decodes the hex result into
        /// one char per byte. Only OperationFailureException is caught and turned into an error
        /// message.
        /// </summary>
        protected string Read(uint aStartOffset, uint aLength, string aCodeTagType, bool aUseCRCCheck)
        {
            string rsVal = "";

            uint dataLen = aLength;
            if (dataLen % 2 != 0)
                dataLen++;

            mErrorString = String.Empty;

            if (aLength == 0)
            {
                mErrorString = "Requested zero length for read";
                return rsVal;
            }

            if (this.Initialize() && mReader != null)
            {

                try
                {
                    // Without TagData the read is capped at 2: a request for 10 reads min(10, 2) =
                    // 2 bytes.
                    int allocatedSize = 2;        // characters
                    int dataOffset = 0;

                    if (this.TagData != null)
                    {
                        allocatedSize = (int)this.TagData.MemoryBankDataAllocated;
                        dataOffset = (int)this.TagData.MemoryBankDataOffset;
                    }

                    TagData tagData = readTagInfo((MEMORY_BANK)this.MemoryBank, this.TagID, 
                        (int)Math.Min((long)dataLen, (long)allocatedSize), (int)aStartOffset);

                    if (tagData != null)
                    {
                        rsVal = tagData.MemoryBankData;

                        int dataLength = rsVal.Length;
                        string b = string.Empty;
                        StringBuilder mybuf = new StringBuilder();

                        // Each pair of hex digits becomes one char: "4142" becomes "AB", then
                        // PadRight fills with NULs to the hex length, giving "AB\0\0".
                        for (int i = 0; i < dataLength; i += 2)
                        {
                            String temp = new string(rsVal.ToCharArray(), i, 2);
                            b = b + Convert.ToChar(Convert.ToByte(temp, 16));
                        }
                        rsVal = b.PadRight(dataLength, '\0');
                    }
                    else
                        mErrorString = "Tag ID not present";
                }
                catch (OperationFailureException e)
                {
                    Logger.append("RFIDInterface - Read - " + e.StatusDescription, Logger.ALL);
                    mErrorString = e.StatusDescription;
                    rsVal = "";
                }
            }

            this.CloseReader();

            return rsVal;
        }

        /// <summary>
        /// Retries a read, shrinking the count by 2 after each OperationFailureException, until
        /// data comes back or the count reaches zero. Starting at 6, failures step through 4 and 2
        /// to 0, which returns null.
        /// </summary>
        private TagData readTagInfo(MEMORY_BANK aBank, string aTagId, int aMaxToRead, int aOffset)
        {
            TagData tagData = null;
            uint numberToRead = (uint)aMaxToRead;
            // EPC bank offsets are shifted 4 bytes, past the Gen2 CRC and PC words that precede
            // the EPC.
            int bankOffset = aBank == MEMORY_BANK.MEMORY_BANK_EPC ? 4 : 0;

            while (tagData == null && numberToRead != 0)
            {
                try
                {
                    Symbol.RFID3.TagAccess.ReadAccessParams readAccessParams = new Symbol.RFID3.TagAccess.ReadAccessParams();
                    readAccessParams.AccessPassword = 0;
                    // Byte count rounded up to even: 5 becomes 6, 4 stays 4.
                    readAccessParams.ByteCount = (numberToRead + 1) / 2 * 2;
                    readAccessParams.MemoryBank = aBank;
                    readAccessParams.ByteOffset = (uint)(aOffset + bankOffset);
                    Symbol.RFID3.AntennaInfo info = new Symbol.RFID3.AntennaInfo();
                    info.AntennaID = new ushort[] { 1 };
                    tagData = mReader.Actions.TagAccess.ReadWait(aTagId, readAccessParams, null);
                }
                catch (OperationFailureException)
                {
                    numberToRead = numberToRead - 2;
                }
            }

            return tagData;
        }

        /// <summary>
        /// Opens a connection and leaves it open for ReadThreadU, whose continuousRead closes it
        /// when its loop ends. Returns null when the connection fails or the thread object cannot
        /// be built.
        /// </summary>
        public ReadThread ReadContinuous(uint aOffset, uint aLength, int aBank)
        {
            ReadThread rsVal = null;

            if (this.Initialize() && mReader != null)
            {
                try
                {
                    rsVal = new RFID_U.ReadThreadU(this, this.Settings, aBank);
                }
                catch (Exception)
                {
                }
            }

            return rsVal;
        }

        /// <summary>
        /// Start scanning for tags
        /// </summary>
        public void StartScanTags()
        {
            // Uses the connection already open, as from ReadContinuous; with no connection it does
            // nothing.
            try
            {
                if (mReader != null)
                    mReader.Actions.Inventory.Perform();
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterfaceU - Start Scan exception: " + ex.Message, Logger.ERROR);
            }
        }

        /// <summary>
        /// Stop active tag scanning
        /// </summary>
        public void StopScanTags()
        {
            // Stops the inventory started by StartScanTags on the current connection, if any.
            try
            {
                if (mReader != null)
                    mReader.Actions.Inventory.Stop();
            }
            catch (Exception ex)
            {
                Logger.append("RFIDInterfaceU - Stop Scan exception: " + ex.Message, Logger.ERROR);
            }
        }

        public string ReadNext(uint aOffset, uint aLength)
        {
            string rsVal = string.Empty;

            if (mReader != null)
            {
            }

            return rsVal;
        }

        /// <summary>
        /// Takes codetagtype and usecrccheck from Settings, so Settings must be non-null.
        /// </summary>
        public bool Write(uint aOffset, string aData)
        {
            bool rsVal = Write(aOffset, this.GetSettings().getAppSettingValue("codetagtype"), this.GetSettings().getAppSettingBool("usecrccheck"), aData);

            return rsVal;
        }

        /// <summary>
        /// Copies strBuffer one byte per char into an even-sized buffer, limits the length and
        /// offset by the allocated size, and writes to TagID in the selected bank. Returns true
        /// only when WriteWait did not throw; OperationFailureException and InvalidUsageException
        /// fill mErrorString.
        /// </summary>
        protected bool Write(uint iStartOffset, string aCodeTagType, bool aUseCRCCheck, string strBuffer)
        {
            bool rsVal = false;
            // EPC writes are shifted 4 bytes, matching readTagInfo.
            int bankOffset = this.MemoryBank == (int)MEMORY_BANK.MEMORY_BANK_EPC ? 4 : 0;
            mErrorString = "";

            if (this.Initialize() && mReader != null)
            {
                try
                {
                    int allocatedSize = 2;        // characters
                    int dataOffset = bankOffset;

                    if (this.TagData != null)
                    {
                        allocatedSize = (int)this.TagData.MemoryBankDataAllocated;
                        dataOffset = (int)this.TagData.MemoryBankDataOffset + bankOffset;
                    }

                    Symbol.RFID3.TagAccess.WriteAccessParams writeAccessParams = new Symbol.RFID3.TagAccess.WriteAccessParams();
                    writeAccessParams.AccessPassword = 0;

                    // Odd lengths are rounded up: "ABC" gives a 4-byte buffer with a trailing
                    // zero.
                    int actSz = strBuffer.Length;
                    if (strBuffer.Length % 2 != 0)
                        actSz++;

                    byte[] UHFWrBuffer = new byte[actSz];

                    {
                        int clearIndex = 0;
                        foreach (byte temp in UHFWrBuffer)
                        {
                            UHFWrBuffer[clearIndex] = 0;
                            clearIndex++;
                        }
                    }

                    int charIndex = 0;
                    foreach (char temp in strBuffer)
                    {
                        // The cast keeps only the low 8 bits of each char.
                        UHFWrBuffer[charIndex] = (byte)temp;
                        charIndex++;
                    }

                    writeAccessParams.WriteData = UHFWrBuffer;
                    // Length is min(allocated, buffer length + 1) rounded down to even. For "ABC"
                    // the 4-byte buffer gives min(2, 5) = 2 without TagData, and min(8, 5) = 5,
                    // rounded down to 4, with 8 allocated.
                    writeAccessParams.WriteDataLength = (uint)(Math.Min(allocatedSize, writeAccessParams.WriteData.Length+1) / 2 * 2);
                    writeAccessParams.MemoryBank = (MEMORY_BANK)this.MemoryBank;
                    // The requested offset plus bank shift is used only while it is below the
                    // allocated size; otherwise dataOffset is used. For EPC at offset 0 without
                    // TagData, 0 + 4 is not below 2, so dataOffset 4 applies.
                    writeAccessParams.ByteOffset = (uint)((iStartOffset + bankOffset) < allocatedSize ? (iStartOffset + bankOffset) : (uint)dataOffset);

                    this.mReader.Actions.TagAccess.WriteWait(this.TagID, writeAccessParams, null);

                    rsVal = true;
                }
                catch (OperationFailureException e)
                {
                    Logger.append("RFIDInterface - Write - " + e.StatusDescription, Logger.ALL);
                    mErrorString = e.StatusDescription + ", " + e.VendorMessage;
                }
                catch (InvalidUsageException e)
                {
                    Logger.append("RFIDInterface - Write - " + e.VendorMessage.ToString() + ", " + e.Info, Logger.ALL);
                    mErrorString = e.VendorMessage + " " + e.Info + " " + e.Message;
                }

                this.CloseReader();
            }

            return rsVal;
        }

        public int GetStatus()
        {
            int rsVal = 0;

            try
            {
            }
            catch (Exception e)
            {
                Logger.append("RFIDInterface - GetStatus - " + e.Message, Logger.ALL);
            }

            return rsVal;
        }

        /// <summary>
        /// Holds the message from the latest failing operation; successful Initialize calls clear
        /// it.
        /// </summary>
        public string GetErrorString()
        {
            return this.mErrorString;
        }

        /// <summary>
        /// Opens a connection only to read the reader's version string. If Initialize fails, the
        /// reader access throws, the error is logged and "unknown" is returned.
        /// </summary>
        public string GetDLLVersion()
        {
            string rsVal = "unknown";

            try
            {
                if (rsVal == "unknown")
                {
                    this.Initialize();
                    Symbol.RFID3.VersionInfo vInfo = this.mReader.VersionInfo;
                    if (vInfo != null)
                        rsVal = vInfo.Version;

                    this.CloseReader();
                }

            }
            catch (Exception e)
            {
                Logger.append("RFIDInterface - GetDLLVersion - " + e.Message, Logger.ALL);
            }

            return rsVal;
        }

        public string GetSystemType()
        {
            string rsVal = "unknown";

            return rsVal;
        }

        public string GetDateOfRelease()
        {
            string rsVal = "unknown";

            return rsVal;
        }

        public string ConvertErrorCode(int iErr)
        {
            string rsVal = "";

            return rsVal;
        }

        private uint ConvertCodeTag(string aCodeTagType)
        {
            uint rsVal = 0;

            return rsVal;
        }
    }
}
