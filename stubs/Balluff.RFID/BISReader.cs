// Stand-in for the HF reader library Balluff.RFID that heads C (RFIDC) and M (RFIDM) drive,
// written from those callers. It plays the reader and the data carrier (tag) in front of its head:
// the carrier's memory is the text file of hex bytes named by the environment variable
// BIS_TAG_FILE; no such file means no carrier. Both readers answer the same ErrorCodes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Balluff.RFID
{
    public enum ErrorCodes
    {
        Unknown = -1, NoError = 0, NoDCPresent = 1, ReadError = 2, ReadDCRemoved = 3, Write = 4,
        WriteDCRemoved = 5, Interface = 6, TelegramFormat = 7, BccError = 8, CableError = 9,
        NewCmdRead = 10, NewCmdWrite = 11, NewCmdHeadSelect = 12, HeadCommunication = 13, DCCrc = 14,
        DCAddr = 15, DCFuncNotSupported = 16, Eeprom = 18, ComPortUsed = 49, RWHeadUsed = 50,
        ComPortOpen = 51, ComPortClosed = 52, ComPortExists = 53, ComPortNotExists = 54,
        ReaderExist = 55, ReaderNotExist = 56, ReaderOpened = 57, ReaderOpening = 58,
        ReaderClosed = 59, ReaderClosing = 60, DLLVersionExists = 61, OtherPortsUsed = 62,
        FreePortObject = 63, NoFreePortObject = 64, NoAnswer = 65, InvalidCommHandle = 66,
        ReaderInitFailed = 67, DataCarrierInitFailed = 68, TooSmallData = 70, TestReader = 71,
        UnknownCodeTag = 72, TurnOnAnt = 73, TurnOffAnt = 74, ChangeReaderKey = 75,
        ChangeTagKey = 76, WrongKeyLength = 77, WrongCodeTagType = 78, UnloadUSB = 79,
        ReloadUSB = 80, USBPortInit = 81, PowerOffRWHead = 82, ReadComPort = 83,
        WriteComPort = 84, DataOver1024Bytes = 1069
    }

    public enum CodeTags
    {
        _04_05, _11_32
    }

    public class ConnectionHandle
    {
        public uint CodeTagType = 0;
        internal uint mPort = 0;
        internal bool mPortOpen = false;
        internal bool mReaderOpen = false;
    }

    public class BISVERSION
    {
        public string Version;
        public string SystemType;
        public string DateOfRelease;
    }

    /// <summary>
    /// What both readers share: the reader on a handle, the carrier's memory and the last code.
    /// </summary>
    public abstract class BISReader
    {
        private int mLastError = (int)ErrorCodes.NoError;
        private List<uint> mOpenPorts = new List<uint>();

        protected int Answer(ErrorCodes aCode)
        {
            mLastError = (int)aCode;
            return mLastError;
        }

        protected int OpenPort(uint aPort, ConnectionHandle aHandle)
        {
            aHandle.mPort = aPort;
            aHandle.mPortOpen = true;
            mOpenPorts.Add(aPort);
            return Answer(ErrorCodes.ComPortOpen);
        }

        protected int ClosePort(ConnectionHandle aHandle)
        {
            if (aHandle.mPortOpen)
                mOpenPorts.Remove(aHandle.mPort);
            aHandle.mPortOpen = false;
            aHandle.mReaderOpen = false;
            return Answer(ErrorCodes.ComPortClosed);
        }

        protected int PortState(uint aPort)
        {
            return Answer(mOpenPorts.Contains(aPort) ? ErrorCodes.ComPortOpen : ErrorCodes.ComPortClosed);
        }

        protected int Open(ConnectionHandle aHandle, uint aCodeTag)
        {
            if (!aHandle.mPortOpen)
                return Answer(ErrorCodes.ComPortClosed);
            aHandle.CodeTagType = aCodeTag;
            aHandle.mReaderOpen = true;
            return Answer(ErrorCodes.ReaderOpened);
        }

        public int CloseReader(ref ConnectionHandle aHandle)
        {
            aHandle.mReaderOpen = false;
            return Answer(ErrorCodes.ReaderClosed);
        }

        /// <summary>
        /// Reset and driver reload keep the handle's state; a closed port answers ComPortClosed.
        /// </summary>
        public int ResetReader(ConnectionHandle aHandle)
        {
            return Answer(aHandle.mPortOpen ? ErrorCodes.NoError : ErrorCodes.ComPortClosed);
        }

        public int ReLoadUSB(ConnectionHandle aHandle)
        {
            return ResetReader(aHandle);
        }

        public int GetLastError()
        {
            return mLastError;
        }

        public int GetDLLVersion(ref BISVERSION aVersion)
        {
            aVersion.Version = GetType().Assembly.GetName().Version + " (stand-in)";
            aVersion.SystemType = GetType().Name + " simulated HF reader";
            aVersion.DateOfRelease = File.GetLastWriteTime(GetType().Assembly.Location).ToString("yyyy-MM-dd");
            return Answer(ErrorCodes.NoError);
        }

        /// <summary>
        /// Gives aLength chars from aOffset of the carrier, one char per byte.
        /// </summary>
        public int ReadData(ConnectionHandle aHandle, uint aOffset, uint aLength, ref string aData)
        {
            byte[] lTag = Carrier(aHandle, aOffset, aLength);
            if (lTag == null)
                return mLastError;
            StringBuilder lData = new StringBuilder();
            for (uint i = aOffset; i < aOffset + aLength; i++)
                lData.Append((char)lTag[i]);
            aData = lData.ToString();
            return Answer(ErrorCodes.NoError);
        }

        /// <summary>
        /// Stores the low byte of each of aLength chars from aOffset and saves the carrier file.
        /// </summary>
        public int WriteData(ConnectionHandle aHandle, uint aOffset, string aData, uint aLength)
        {
            byte[] lTag = Carrier(aHandle, aOffset, aLength);
            if (lTag == null)
                return mLastError;
            StringBuilder lText = new StringBuilder();
            for (int i = 0; i < lTag.Length; i++)
            {
                if (i >= aOffset && i < aOffset + aLength)
                    lTag[i] = (byte)aData[i - (int)aOffset];
                lText.Append(lTag[i].ToString("X2")).Append(i % 16 == 15 ? "\n" : " ");
            }
            File.WriteAllText(Environment.GetEnvironmentVariable("BIS_TAG_FILE"), lText.ToString());
            return Answer(ErrorCodes.NoError);
        }

        /// <summary>
        /// The carrier's bytes when port and reader are open and the range lies on the carrier;
        /// otherwise null, with the matching code answered.
        /// </summary>
        private byte[] Carrier(ConnectionHandle aHandle, uint aOffset, uint aLength)
        {
            string lFile = Environment.GetEnvironmentVariable("BIS_TAG_FILE");
            if (!aHandle.mPortOpen)
                Answer(ErrorCodes.ComPortClosed);
            else if (!aHandle.mReaderOpen)
                Answer(ErrorCodes.ReaderClosed);
            else if (string.IsNullOrEmpty(lFile) || !File.Exists(lFile))
                Answer(ErrorCodes.NoDCPresent);
            else
            {
                string lHex = Regex.Replace(File.ReadAllText(lFile), @"\s", "");
                byte[] lTag = new byte[lHex.Length / 2];
                for (int i = 0; i < lTag.Length; i++)
                    lTag[i] = Convert.ToByte(lHex.Substring(2 * i, 2), 16);
                if ((ulong)aOffset + aLength <= (ulong)lTag.Length)
                    return lTag;
                Answer(ErrorCodes.NoDCPresent);
            }
            return null;
        }
    }

    /// <summary>
    /// Head C: one shared reader on USB ports.
    /// </summary>
    public class BISCReader : BISReader
    {
        private static BISCReader mInstance = new BISCReader();

        public static BISCReader Instance
        {
            get { return mInstance; }
        }

        public int OpenUSBPort(uint aPort, ref ConnectionHandle aHandle)
        {
            return OpenPort(aPort, aHandle);
        }

        public int CloseUSBPort(ref ConnectionHandle aHandle)
        {
            return ClosePort(aHandle);
        }

        public int USBPortState(uint aPort)
        {
            return PortState(aPort);
        }

        /// <summary>
        /// Unloading the driver closes the handle's port.
        /// </summary>
        public int UnLoadUSB(ConnectionHandle aHandle)
        {
            return ClosePort(aHandle);
        }

        public int OpenReader(ref ConnectionHandle aHandle, bool aUseCRCCheck, CodeTags aType)
        {
            return Open(aHandle, (uint)aType);
        }
    }

    /// <summary>
    /// Head M: a reader per object on COM ports; the code tag type is a number.
    /// </summary>
    public class BISMReader : BISReader
    {
        public int OpenCOMPort(int aPort, ref ConnectionHandle aHandle)
        {
            return OpenPort((uint)aPort, aHandle);
        }

        public int CloseCOMPort(ref ConnectionHandle aHandle)
        {
            return ClosePort(aHandle);
        }

        public int COMPortState(int aPort)
        {
            return PortState((uint)aPort);
        }

        public int OpenReader(ref ConnectionHandle aHandle, bool aUseCRCCheck, uint aType)
        {
            return Open(aHandle, aType);
        }
    }
}
