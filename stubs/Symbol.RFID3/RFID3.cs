// Stand-in for Symbol.RFID3, the API of the handheld's UHF reader (head U), which belongs to the
// device and which no registry serves. It plays the reader on this machine ("127.0.0.1", no socket)
// and holds only the members the program calls, written from those callers.
//
// The tags in front of the reader are the text file named by the environment variable RFID3_TAGS
// (no variable or no file: no tags). One tag a line, its four memory banks in hex, in the order of
// MEMORY_BANK, separated by blanks, "-" for an empty bank; a line starting with '#' is a comment:
//     <RESERVED> <EPC> <TID> <USER>
// The EPC bank starts with 2 bytes CRC and 2 bytes PC; the rest is the EPC, and TagID is that EPC
// in hex. The file is read on every tag access, so edits show at once; WriteWait saves it.
// The reader's settings (tag storage, antenna 1, radio power) last as long as the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Symbol.RFID3
{
    /// <summary>
    /// RFIDReader gives one Events object to its ReaderActions and, through that, to TagAccess, so
    /// a tag file that fails to parse raises a StatusNotify reader exception on the reader whose
    /// call read it, and that call then sees no tags. The Inventory running flag is static, so all
    /// reader objects in the process share it. GetReadTags answers only between Inventory.Perform
    /// and either Stop or PurgeTags, and PurgeTags throws unless Connect was called first. ReadWait
    /// and WriteWait find the tag by its EPC hex, ignoring case, and throw
    /// OperationFailureException when the tag is absent or the range runs past the end of the bank.
    /// They ignore the access password and the antenna list.
    /// </summary>
    public enum MEMORY_BANK { MEMORY_BANK_RESERVED, MEMORY_BANK_EPC, MEMORY_BANK_TID, MEMORY_BANK_USER }
    public enum SESSION { SESSION_S0, SESSION_S1, SESSION_S2, SESSION_S3 }
    public enum RADIO_POWER_STATE { OFF, ON }
    public enum READER_EXCEPTION_EVENT_TYPE { TAG_FIELD_ERROR }
    [Flags]
    public enum TAG_FIELD { ANTENNA_ID = 1, FIRST_SEEN_TIME_STAMP = 2, LAST_SEEN_TIME_STAMP = 4, PEAK_RSSI = 8, TAG_SEEN_COUNT = 16, PC = 32, XPC = 64, CRC = 128, PHASE_INFO = 256 }

    public class OperationFailureException : Exception
    {
        public string StatusDescription { get; private set; }
        public string VendorMessage { get; private set; }

        public OperationFailureException(string aStatus, string aVendorMessage) : base(aStatus)
        {
            StatusDescription = aStatus;
            VendorMessage = aVendorMessage;
        }
    }

    public class InvalidUsageException : Exception
    {
        public string VendorMessage { get; private set; }
        public string Info { get; private set; }

        public InvalidUsageException(string aVendorMessage, string aInfo) : base(aVendorMessage)
        {
            VendorMessage = aVendorMessage;
            Info = aInfo;
        }
    }

    public class SeenTime
    {
    }

    public class TagData
    {
        public string TagID { get; set; }
        public MEMORY_BANK MemoryBank { get; set; }
        public string MemoryBankData { get; set; }
        public uint MemoryBankDataAllocated { get; set; }
        public uint MemoryBankDataOffset { get; set; }
        public SeenTime SeenTime { get; set; }
    }

    public class TagStorageSettings
    {
        public uint MaxTagCount { get; set; }
        public uint MaxSizeMemoryBank { get; set; }
        public uint MaxTagIDLength { get; set; }
        public TAG_FIELD TagFields { get; set; }

        public TagStorageSettings(uint aMaxTagCount, uint aMaxSizeMemoryBank, uint aMaxTagIDLength)
        {
            MaxTagCount = aMaxTagCount;
            MaxSizeMemoryBank = aMaxSizeMemoryBank;
            MaxTagIDLength = aMaxTagIDLength;
        }
    }

    public class AntennaInfo
    {
        public ushort[] AntennaID { get; set; }
    }

    public class VersionInfo
    {
        public string Version { get { return typeof(VersionInfo).Assembly.GetName().Version.ToString(); } }
    }

    public class ReaderCapabilities
    {
        public int[] ReceiveSensitivityValues { get { return new int[] { 0 }; } }
        // 10.00 to 30.00 dBm in steps of 1 dB, in hundredths of a dBm
        public int[] TransmitPowerLevelValues { get { return Enumerable.Range(10, 21).Select(i => i * 100).ToArray(); } }
        public bool IsTagInventoryStateAwareSingulationSupported { get { return false; } }
    }

    /// <summary>
    /// The handheld's one antenna, numbered from 1.
    /// </summary>
    public class Antennas
    {
        public class Config
        {
            public ushort ReceiveSensitivityIndex { get; set; }
            public ushort TransmitPowerIndex { get; set; }
            public ushort TransmitFrequencyIndex { get; set; }

            public Config(ushort aReceiveSensitivityIndex, ushort aTransmitPowerIndex, ushort aTransmitFrequencyIndex)
            {
                ReceiveSensitivityIndex = aReceiveSensitivityIndex;
                TransmitPowerIndex = aTransmitPowerIndex;
                TransmitFrequencyIndex = aTransmitFrequencyIndex;
            }
        }

        public class RFMode
        {
            public uint TableIndex { get; set; }
            public uint TariValue { get; set; }

            public RFMode(uint aTableIndex, uint aTariValue)
            {
                TableIndex = aTableIndex;
                TariValue = aTariValue;
            }
        }

        public class SingulationControl
        {
            public SESSION Session { get; set; }
            public ushort TagPopulation { get; set; }
            public ushort TagTransitTime { get; set; }
        }

        public class AntennaProperties
        {
            private RFMode mRFMode = new RFMode(0, 0);
            private SingulationControl mSingulation = new SingulationControl { TagPopulation = 100 };
            private Config mConfig = new Config(0, 0, 1);

            public ushort Index { get; set; }
            public RFMode GetRFMode() { return mRFMode; }
            public void SetRFMode(RFMode aMode) { mRFMode = aMode; }
            public SingulationControl GetSingulationControl() { return mSingulation; }
            public void SetSingulationControl(SingulationControl aControl) { mSingulation = aControl; }
            public Config GetConfig() { return mConfig; }
            public void SetConfig(Config aConfig) { mConfig = aConfig; }
        }

        private AntennaProperties[] mAntennas = { new AntennaProperties { Index = 1 } };

        public int Length { get { return mAntennas.Length; } }

        public AntennaProperties this[int aIndex]
        {
            get
            {
                if (aIndex < 1 || aIndex > mAntennas.Length)
                    throw new InvalidUsageException("No such antenna", aIndex.ToString());
                return mAntennas[aIndex - 1];
            }
        }
    }

    /// <summary>
    /// The reader's settings. They are kept for the device, not for one RFIDReader object.
    /// </summary>
    public class ReaderConfig
    {
        private static TagStorageSettings sStorage;
        private static Antennas sAntennas;
        private static RADIO_POWER_STATE sRadio;

        static ReaderConfig()
        {
            new ReaderConfig().ResetFactoryDefaults();
        }

        public Antennas Antennas { get { return sAntennas; } }
        public int DefaultReadTagsCount { get { return 4096; } }

        public RADIO_POWER_STATE RadioPowerState
        {
            get { return sRadio; }
            set { sRadio = value; }
        }

        public TagStorageSettings GetTagStorageSettings() { return sStorage; }
        public void SetTagStorageSettings(TagStorageSettings aSettings) { sStorage = aSettings; }

        public void ResetFactoryDefaults()
        {
            sStorage = new TagStorageSettings(4096, 64, 64);
            sAntennas = new Antennas();
            sRadio = RADIO_POWER_STATE.ON;
        }
    }

    public class Events
    {
        public enum STATUS_EVENT_TYPE { READER_EXCEPTION_EVENT }

        public delegate void StatusNotifyHandler(object aSender, StatusEventArgs aArgs);

        public class ReaderExceptionEventData
        {
            public string ReaderExceptionEventInfo { get; set; }
            public READER_EXCEPTION_EVENT_TYPE ReaderExceptionEventType { get; set; }
        }

        public class StatusEventData
        {
            public STATUS_EVENT_TYPE StatusEventType { get; set; }
            public ReaderExceptionEventData ReaderExceptionEventData { get; set; }
        }

        public class StatusEventArgs : EventArgs
        {
            public StatusEventData StatusEventData { get; set; }
        }

        public class ReadEventData
        {
            public TagData TagData { get; set; }
        }

        public class ReadEventArgs : EventArgs
        {
            public ReadEventData ReadEventData { get; set; }
        }

        public event StatusNotifyHandler StatusNotify;
        public bool AttachTagDataWithReadEvent { get; set; }

        internal void ReaderException(string aInfo)
        {
            StatusNotifyHandler lHandler = StatusNotify;
            if (lHandler != null)
                lHandler(this, new StatusEventArgs { StatusEventData = new StatusEventData { StatusEventType = STATUS_EVENT_TYPE.READER_EXCEPTION_EVENT,
                    ReaderExceptionEventData = new ReaderExceptionEventData { ReaderExceptionEventInfo = aInfo, ReaderExceptionEventType = READER_EXCEPTION_EVENT_TYPE.TAG_FIELD_ERROR } } });
        }
    }

    /// <summary>
    /// A tag of the simulated field: its banks and the file line it came from.
    /// </summary>
    internal class FieldTag
    {
        public string[] Lines;
        public int Line;
        public byte[][] Banks = new byte[4][];

        public string TagID { get { return BitConverter.ToString(Banks[1], 4).Replace("-", ""); } }

        /// <summary>
        /// The tags now in front of the reader; none with the radio off. A file that cannot be read
        /// is reported as a reader exception and gives no tags.
        /// </summary>
        public static List<FieldTag> Load(Events aEvents)
        {
            List<FieldTag> lTags = new List<FieldTag>();
            string lFile = Environment.GetEnvironmentVariable("RFID3_TAGS");
            if (new ReaderConfig().RadioPowerState == RADIO_POWER_STATE.OFF || !File.Exists(lFile))
                return lTags;

            try
            {
                string[] lLines = File.ReadAllLines(lFile);
                for (int i = 0; i < lLines.Length; i++)
                {
                    string[] lParts = lLines[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (lParts.Length == 0 || lParts[0].StartsWith("#"))
                        continue;

                    FieldTag lTag = new FieldTag { Lines = lLines, Line = i };
                    for (int b = 0; b < 4; b++)
                    {
                        string lHex = b < lParts.Length && lParts[b] != "-" ? lParts[b] : "";
                        lTag.Banks[b] = Enumerable.Range(0, lHex.Length / 2).Select(x => Convert.ToByte(lHex.Substring(2 * x, 2), 16)).ToArray();
                    }
                    lTags.Add(lTag);
                }
            }
            catch (Exception e)
            {
                aEvents.ReaderException("Tag file " + lFile + ": " + e.Message);
                lTags.Clear();
            }

            return lTags;
        }

        public static FieldTag Find(Events aEvents, string aTagID)
        {
            FieldTag lTag = Load(aEvents).Find(t => string.Equals(t.TagID, aTagID, StringComparison.OrdinalIgnoreCase));
            if (lTag == null)
                throw new OperationFailureException("No tag answered", "Tag " + aTagID + " is not in the field");
            return lTag;
        }

        public byte[] Bank(MEMORY_BANK aBank, uint aOffset, uint aCount)
        {
            byte[] lBank = Banks[(int)aBank];
            if (aOffset + aCount > lBank.Length)
                throw new OperationFailureException("Memory overrun", aBank + " holds " + lBank.Length + " bytes");
            return lBank;
        }

        public TagData Data(MEMORY_BANK aBank, uint aOffset, uint aCount)
        {
            return new TagData { TagID = TagID, MemoryBank = aBank, MemoryBankDataOffset = aOffset,
                MemoryBankData = BitConverter.ToString(Bank(aBank, aOffset, aCount), (int)aOffset, (int)aCount).Replace("-", ""),
                MemoryBankDataAllocated = new ReaderConfig().GetTagStorageSettings().MaxSizeMemoryBank };
        }

        public void Save()
        {
            Lines[Line] = string.Join(" ", Banks.Select(b => b.Length == 0 ? "-" : BitConverter.ToString(b).Replace("-", "")).ToArray());
            File.WriteAllLines(Environment.GetEnvironmentVariable("RFID3_TAGS"), Lines);
        }
    }

    public class TagAccess
    {
        public class ReadAccessParams
        {
            public uint AccessPassword { get; set; }
            public uint ByteCount { get; set; }
            public MEMORY_BANK MemoryBank { get; set; }
            public uint ByteOffset { get; set; }
        }

        public class WriteAccessParams
        {
            public uint AccessPassword { get; set; }
            public byte[] WriteData { get; set; }
            public uint WriteDataLength { get; set; }
            public MEMORY_BANK MemoryBank { get; set; }
            public uint ByteOffset { get; set; }
        }

        private Events mEvents;

        internal TagAccess(Events aEvents)
        {
            mEvents = aEvents;
        }

        public TagData ReadWait(string aTagID, ReadAccessParams aParams, AntennaInfo aAntennas)
        {
            return FieldTag.Find(mEvents, aTagID).Data(aParams.MemoryBank, aParams.ByteOffset, aParams.ByteCount);
        }

        public void WriteWait(string aTagID, WriteAccessParams aParams, AntennaInfo aAntennas)
        {
            FieldTag lTag = FieldTag.Find(mEvents, aTagID);
            Array.Copy(aParams.WriteData, 0, lTag.Bank(aParams.MemoryBank, aParams.ByteOffset, aParams.WriteDataLength), aParams.ByteOffset, aParams.WriteDataLength);
            lTag.Save();
        }
    }

    public class Inventory
    {
        internal static bool sRunning;

        public void Perform() { sRunning = true; }
        public void Stop() { sRunning = false; }
    }

    public class ReaderActions
    {
        private Events mEvents;

        internal ReaderActions(Events aEvents)
        {
            mEvents = aEvents;
            TagAccess = new TagAccess(aEvents);
            Inventory = new Inventory();
        }

        public TagAccess TagAccess { get; private set; }
        public Inventory Inventory { get; private set; }
        internal bool Connected { get; set; }

        /// <summary>
        /// While an inventory runs, each call answers every tag in the field once, with its EPC bank.
        /// </summary>
        public TagData[] GetReadTags(int aMaxTags)
        {
            if (!Inventory.sRunning)
                return new TagData[0];
            return FieldTag.Load(mEvents).Take(aMaxTags).Select(t => t.Data(MEMORY_BANK.MEMORY_BANK_EPC, 0, (uint)t.Banks[1].Length)).ToArray();
        }

        /// <summary>
        /// Drops the reported tags: the inventory ends. Needs a connected reader.
        /// </summary>
        public void PurgeTags()
        {
            if (!Connected)
                throw new InvalidUsageException("Reader not connected", "PurgeTags");
            Inventory.sRunning = false;
        }
    }

    public class RFIDReader
    {
        public RFIDReader(string aHost, uint aPort, uint aTimeout)
        {
            Events = new Events();
            Actions = new ReaderActions(Events);
            Config = new ReaderConfig();
            ReaderCapabilities = new ReaderCapabilities();
            VersionInfo = new VersionInfo();
        }

        public Events Events { get; private set; }
        public ReaderActions Actions { get; private set; }
        public ReaderConfig Config { get; private set; }
        public ReaderCapabilities ReaderCapabilities { get; private set; }
        public VersionInfo VersionInfo { get; private set; }

        // The reader is this machine: there is no connection to open or close, only its state.
        public void Connect() { Actions.Connected = true; }
        public void Disconnect() { Actions.Connected = false; }
    }
}
