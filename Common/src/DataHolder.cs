/*
 * Holds an ordered list of DataItem fields that lay out a block of tag memory, and converts
 * between those fields and a raw string in which each char carries one byte. Each field's "code",
 * "length", "signed" and "absoluteoffset" entries drive both directions. ParseData walks the
 * fields over a raw string and stores each decoded "value"; PackData walks them again to build
 * such a string from the values. Positions count in tag terms from DataOffset: each field follows
 * the one before unless absoluteoffset moves it, and GetFieldOffset and EndOfData follow the same
 * rule. ByteOrder is shared by both directions, and most failures are reported through LastError
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

namespace Common
{
    public class DataHolder
    {
        private string mLastError = string.Empty;
        /// <summary>
        /// Field definitions in layout order; this order alone decides where each field sits when
        /// packing and parsing.
        /// </summary>
        private List<DataItem> mData = new List<DataItem>();
        private string mName = "";
        private uint mDataLength = 0;
        private string mMemoryBank = "Contiguous";
        /// <summary>
        /// Tag position where the handled data starts; ParseData's index 0 and PackData's first
        /// output char both correspond to it.
        /// </summary>
        private int mOffset = 0;
        /// <summary>
        /// Read by both ParseData and PackData, so a value reads back as written only when both run
        /// with the same setting.
        /// </summary>
        private ByteOrder mByteOrder = ByteOrder.LittleEndian;
        private string mRawData = string.Empty;
        /// <summary>
        /// Text last built by CreateRawDebug, one hex line per byte.
        /// </summary>
        private string mDebugData = string.Empty;
        private string mRFIDType = string.Empty;
        /// <summary>
        /// Positions in Data of fields marked through SetFieldMatched; GetMatchedFields looks
        /// positions up here.
        /// </summary>
        protected ArrayList mSearchMatchFields = new ArrayList();

        public DataHolder()
        {
        }

        public DataHolder(string aRawData)
        {
            mRawData = aRawData;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="aHolder">The holder to clone</param>
        public DataHolder(DataHolder aHolder)
        {
            // LastError, the matched-field indexes, the debug text and the type string are not
            // taken from aHolder; the new holder starts with their defaults.
            mRawData = aHolder.RawData;

            //need to build a new list of items by copy
            mData = new List<DataItem>();

            foreach (DataItem lItem in aHolder.Data)
            {
                // Each field is rebuilt through DataItem's copy constructor, so the two holders
                // hold distinct DataItem objects.
                Data.Add(new DataItem(lItem));
            }

            mName = aHolder.Name;
            mDataLength = aHolder.DataLength;
            mOffset = aHolder.DataOffset;
            mByteOrder = aHolder.ByteOrder;
            mMemoryBank = aHolder.mMemoryBank;
        }

        /// <summary>
        /// Holds the Data positions recorded by SetFieldMatched; setting it replaces the list that
        /// GetMatchedFields checks.
        /// </summary>
        public ArrayList MatchedFields
        {
            get { return mSearchMatchFields; }
            set { mSearchMatchFields = value; }
        }

        public void ClearMatchedFields()
        {
            // A new list is swapped in rather than the old one emptied, so a list fetched earlier
            // through MatchedFields keeps its old contents.
            mSearchMatchFields = new ArrayList();
        }

        public void SetFieldMatched(int aFieldIdx)
        {
            // Each position is stored once; a second call for the same index changes nothing.
            if (!mSearchMatchFields.Contains(aFieldIdx))
                mSearchMatchFields.Add(aFieldIdx);
        }

        public ByteOrder ByteOrder
        {
            get { return mByteOrder; }
            set { mByteOrder = value; }
        }

        public bool HasFields
        {
            get { return Data.Count > 0; }
        }

        public List<DataItem> Data
        {
            get { return mData; }
        }

        /// <summary>
        /// Gets the offset of the given field
        /// </summary>
        /// <param name="aItem">The item to find</param>
        /// <returns></returns>
        public int GetFieldOffset(DataItem aItem)
        {
            // Walks the fields in order from DataOffset, adding each length until aItem is
            // reached. An absoluteoffset above 0 replaces the running position first, so 0 means
            // the field just follows the one before. Example with DataOffset 0, lengths 4 and 2,
            // and a third field at absoluteoffset 10: the second field is at 4 and the third at
            // 10. If aItem is not in Data, the result is the position just past the last field.
            int lOffset = DataOffset;

            int lAbsOffset;

            foreach (DataItem lItem in Data)
            {
                //checking the offset
                lAbsOffset = lItem.GetItemInt("absoluteoffset");
                if (lAbsOffset > 0)
                    lOffset = lAbsOffset;

                // The test comes after the absoluteoffset step, so the target's own absolute
                // position counts in the result.
                if(lItem == aItem)
                    break;

                lOffset += lItem.GetItemInt("length");
            }

            return lOffset;
        }

        /// <summary>
        /// Checks to see if the fields match
        /// </summary>
        /// <param name="aCompare">What to compare with</param>
        /// <returns>True if the fields are the same</returns>
        public bool FieldsMatch(DataHolder aCompare)
        {
            // The counts must agree, and the names must agree pairwise in list order, ignoring
            // case; codes, lengths and values are not compared.
            bool lMatch = Data.Count == aCompare.Data.Count;

            int lIdx = 0;

            DataItem lCompareItem;

            foreach (DataItem lItem in Data)
            {
                // When this holder has more fields than aCompare, the missing partner ends the
                // loop with false.
                if (aCompare.Data.Count > lIdx)
                {
                    lCompareItem = aCompare.Data[lIdx];
                    if (lItem.GetItemString("name").ToLower() != lCompareItem.GetItemString("name").ToLower())
                    {
                        lMatch = false;
                        break;
                    }
                }
                else
                {
                    lMatch = false;
                    break;
                }

                lIdx++;
            }

            return lMatch;
        }

        public bool HasField(string aName)
        {
            bool lResult = false;

            foreach (DataItem lItem in Data)
            {
                // Names compare ignoring case, and the first match ends the search.
                if (lItem.GetItemString("name").ToLower() == aName.ToLower())
                {
                    lResult = true;
                    break;
                }
            }

            return lResult;
        }

        public DataItem GetField(string aName)
        {
            // With no match a new empty DataItem comes back, never null; HasField tells the two
            // cases apart.
            DataItem lResult = new DataItem();

            foreach (DataItem lItem in Data)
            {
                if (lItem.GetItemString("name").ToLower() == aName.ToLower())
                {
                    lResult = lItem;
                    break;
                }   
            }

            return lResult;
        }

        public ArrayList GetFields(string aName)
        {
            // Collects every field with the name, ignoring case, in list order; the Contains check
            // keeps one entry per item.
            ArrayList lResult = new ArrayList();

            foreach (DataItem lItem in Data)
            {
                if (lItem.GetItemString("name").ToLower() == aName.ToLower())
                {
                    if(!lResult.Contains(lItem))
                        lResult.Add(lItem);
                }
            }

            return lResult;
        }

        public ArrayList GetMatchedFields(string aName)
        {
            ArrayList lResult = new ArrayList();

            // lIdx is the field's position in Data, the same index that SetFieldMatched records.
            int lIdx = 0;
            foreach (DataItem lItem in Data)
            {
                if (lItem.GetItemString("name").ToLower() == aName.ToLower() && MatchedFields.Contains(lIdx))
                {
                    if(!lResult.Contains(lItem))
                        lResult.Add(lItem);
                }

                lIdx++;
            }

            return lResult;
        }

        public string RawData
        {
            get { return mRawData; }
            set { mRawData = value; }
        }

        public string LastError
        {
            get { return mLastError; }
            set { mLastError = value; }
        }

        /// <summary>
        /// Same test as HasFields: true once at least one field exists, whatever the values hold.
        /// </summary>
        public bool IsDataValid
        {
            get
            {
                bool lResult = false;

                if (Data.Count > 0)
                    lResult = true;

                return lResult;
            }
        }

        public string GetIDValue()
        {
            // The first field's value serves as the ID; with no fields the text "unknown" comes
            // back.
            string lResult = "unknown";

            if (Data.Count > 0)
                lResult = Data[0].GetItemString("value").Trim();

            return lResult;
        }

        public override string ToString()
        {
            string lOut = "";

            return lOut;
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int DataOffset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }

        public string MemoryBank
        {
            get { return mMemoryBank; }
            set { mMemoryBank = value; }
        }

        public uint DataLength
        {
            get { return mDataLength; }
            set { mDataLength = value; }
        }

        public int EndOfData()
        {
            // Returns the tag position just past the last field, found the same way as
            // GetFieldOffset. Example: DataOffset 4, lengths 2 and 3, with the second field at
            // absoluteoffset 10: 4+2 gives 6, then 10+3 gives 13. With no fields it returns 0 and
            // sets LastError.
            int lEnd = 0;

            if (mData.Count > 0)
            {
                try
                {
                    //initialize to the data offset:
                    //the offset is the starting position of all data that is being searched for,
                    //it defaults to 0, but can be different if a TID read was first done for
                    //example
                    lEnd = mOffset;

                    int lLen;
                    int lAbs;

                    foreach (DataItem lItem in Data)
                    {
                        lLen = lItem.GetItemInt("length");
                        lAbs = lItem.GetItemInt("absoluteoffset");

                        if (lAbs > 0)
                            lEnd = lAbs;

                        //move along
                        lEnd += lLen;
                    }
                }
                catch (Exception ex)
                {
                    LastError = "DataHolder ParseData: " + ex.Message;
                }
            }
            else
                LastError = "No template fields available";

            return lEnd;

        }

        public bool ParseData(string aData)
        {
            // True only when every field is decoded. On failure, the fields before the failing one
            // already hold their new values, while the later ones keep their old values.
            bool lRet = false;

            // RawData and the debug text record the input even when parsing fails.
            RawData = aData;
            CreateRawDebug(aData);
            LastError = string.Empty;
            if (mData.Count > 0)
            {
                try
                {
                    // Positions here are indexes into aData starting at 0, which holds the tag from
                    // DataOffset on. absoluteoffset is a tag position, as in PackData.
                    int lLoc = 0;

                    string lCode;
                    bool lSigned;
                    int lLen;
                    int lAbs;

                    string lValue;
                    int lIdx;
                    byte[] lBytes;
                    float lFloat;
                    byte[] lBinary;
                    double lDouble;
                    //for each field create a value:
                    foreach (DataItem lItem in Data)
                    {
                        lCode = lItem.GetItemString("code").ToLower();
                        lSigned = lItem.GetItemBool("signed");
                        lLen = lItem.GetItemInt("length");
                        lAbs = lItem.GetItemInt("absoluteoffset");

                        // An absolute tag position becomes an index into aData by subtracting
                        // DataOffset; example: DataOffset 4 and absoluteoffset 10 start reading at
                        // aData[6].
                        if (lAbs > 0)
                            lLoc = lAbs - mOffset;

                        //collect the byte data available
                        if (lLoc < aData.Length)
                        {
                            lValue = string.Empty;

                            for (lIdx = lLoc; lIdx < (lLoc + lLen); lIdx++)
                                lValue += aData[lIdx];


                            //convert the data for use based on type length
                            lBytes = GetBytes(lValue);

                            // For BigEndian, the numeric codes have their bytes reversed here.
                            // ascii and bcd keep stored order, and float and double apply their own
                            // order below. This means binary and byte read the field's last stored
                            // byte when BigEndian.
                            if (mByteOrder == ByteOrder.BigEndian && lCode != "ascii" && lCode != "float" && lCode != "double" && lCode != "bcd")
                                lBytes = lBytes.Reverse().ToArray();

                            switch (lCode)
                            {
                                case "ascii":
                                    if (lValue.Contains('\0'))
                                    {
                                        lValue = lValue.Replace('\0', ' ').Trim();
                                    }
                                    lItem.SetItem("value", lValue);
                                    break;
                                case "binary":
                                    // Shows one byte as eight binary digits, such as 5 as
                                    // "00000101"; the field's other bytes are ignored.
                                    lItem.SetItem("value", Convert.ToString(lBytes[0], 2).PadLeft(8, '0'));
                                    break;
                                case "hex":
                                    // Gives upper-case pairs separated by spaces, such as "0A FF",
                                    // in lBytes order, which has been reversed for BigEndian.
                                    lItem.SetItem("value", ByteArrayToHexString(lBytes));
                                    break;
                                case "byte":
                                    lItem.SetItem("value", (int)lBytes[0]);
                                    break;
                                case "int":
                                case "long":
                                    // lBytes[0] is taken as the most significant byte. Example:
                                    // stored 0x01 0x02 gives 258 for LittleEndian, while BigEndian
                                    // reverses first and gives 513. Four bytes always give a
                                    // signed 32-bit result whatever "signed" says, since 0x80 in
                                    // the top byte shifts into the sign bit. Lengths outside 1 to
                                    // 4 set no value and leave the old one.
                                    if (lLen == 1)
                                    {
                                        //get byte value
                                        if (lSigned )
                                        {
                                            lItem.SetItem("value", (int)(sbyte)lBytes[0]);
                                        }
                                        else
                                        {
                                            lItem.SetItem("value", (int)(lBytes[0]));
                                        }
                                    }
                                    else if (lLen == 2)
                                    {
                                        //get short value
                                        if (lSigned )
                                        {
                                            // The short cast sign-extends bit 15: 0xFF 0xFE gives
                                            // 65534 unsigned and -2 signed.
                                            lItem.SetItem("value", (int)(short)((lBytes[0] << 8) + (lBytes[1])));
                                        }
                                        else
                                        {
                                            lItem.SetItem("value", ((lBytes[0] << 8) + (lBytes[1])));
                                        }
                                    }
                                    else if (lLen == 3)
                                    {
                                        //get 3 byte number value
                                        if (lSigned)
                                        {
                                            // Three bytes are read as middle, low, high, the order
                                            // that GetBytes(int, 3) writes; example: 0x34 0x56
                                            // 0x12 gives 0x123456. The signed form takes its sign
                                            // from the high byte through the sbyte cast.
                                            lItem.SetItem("value", ((int)((sbyte)lBytes[2]) << 16) + (lBytes[0] << 8) + (lBytes[1]));
                                        }
                                        else
                                        {
                                            lItem.SetItem("value", (lBytes[2] << 16) + (lBytes[0] << 8) + (lBytes[1]));
                                        }
                                    }
                                    else if (lLen == 4)
                                    {
                                        //get int value
                                        lItem.SetItem("value", (lBytes[0] << 24) + (lBytes[1] << 16) + (lBytes[2] << 8) + lBytes[3]);
                                    }

                                    break;
                                case "bcd":
                                    // Two digits per byte, upper nibble first. LittleEndian reads
                                    // the bytes first to last and BigEndian last to first.
                                    lItem.SetItem("value", BCDToString(lBytes, lBytes.Length, mByteOrder));
                                    break;
                                case "float":
                                    // Needs a length of at least 4, else indexing lBytes throws
                                    // and parsing fails; only the first four bytes are read. For
                                    // LittleEndian the bytes are reversed before BitConverter,
                                    // which on a little-endian host makes the first stored byte
                                    // the most significant: 0x3F 0x80 0x00 0x00 gives 1.
                                    lBinary = new byte[4];
                                    if (mByteOrder == ByteOrder.BigEndian)
                                    {
                                        lBinary[0] = lBytes[0];
                                        lBinary[1] = lBytes[1];
                                        lBinary[2] = lBytes[2];
                                        lBinary[3] = lBytes[3];
                                    }
                                    else
                                    {
                                        lBinary[0] = lBytes[3];
                                        lBinary[1] = lBytes[2];
                                        lBinary[2] = lBytes[1];
                                        lBinary[3] = lBytes[0];
                                    }

                                    lFloat = BitConverter.ToSingle(lBinary, 0);
                                    // Up to four decimals with no trailing zeros: 1.5 shows as
                                    // "1.5" and 1 as "1".
                                    lItem.SetItem("value", lFloat.ToString("0.####"));
                                    break;
                                case "double":
                                    // Needs at least 8 bytes; the byte handling mirrors the float
                                    // case.
                                    lBinary = new byte[8];
                                    // Like float, double skips the reversal above.
                                    if (mByteOrder == ByteOrder.BigEndian)
                                    {
                                        lBinary[0] = lBytes[0];
                                        lBinary[1] = lBytes[1];
                                        lBinary[2] = lBytes[2];
                                        lBinary[3] = lBytes[3];
                                        lBinary[4] = lBytes[4];
                                        lBinary[5] = lBytes[5];
                                        lBinary[6] = lBytes[6];
                                        lBinary[7] = lBytes[7];
                                    }
                                    else
                                    {
                                        lBinary[0] = lBytes[7];
                                        lBinary[1] = lBytes[6];
                                        lBinary[2] = lBytes[5];
                                        lBinary[3] = lBytes[4];
                                        lBinary[4] = lBytes[3];
                                        lBinary[5] = lBytes[2];
                                        lBinary[6] = lBytes[1];
                                        lBinary[7] = lBytes[0];

                                    }

                                    lDouble = BitConverter.ToDouble(lBinary, 0);
                                    lItem.SetItem("value", lDouble.ToString("0.####"));
                                    break;
                            }
                        }
                        else
                        {
                            // Thrown so the catch below records the message in LastError and the
                            // result stays false.
                            throw new Exception("Not enough data provided to parse field " + lItem.GetItemString("name"));
                        }

                        // The next field starts right after this one unless it has its own
                        // absoluteoffset.
                        lLoc += lLen;
                    }

                    lRet = true;
                }
                catch (Exception ex)
                {
                    LastError = "DataHolder ParseData: " + ex.Message;
                }
            }
            else
                LastError = "No template fields available";

            return lRet;
        }
        /// <summary>
        /// Converts a string to a byte array
        /// </summary>
        /// <param name="aData">The string data to convert</param>
        /// <returns>A byte array of the string</returns>
        public byte[] GetBytes(string aData)
        {
            // Each char keeps its low 8 bits, so chars 0 to 255 map one to one. A null aData gives
            // null, since the exception from aData.Length is swallowed.
            byte[] lRet = null;

            int i = 0;
            try
            {
                lRet = new byte[aData.Length];
                for (i = 0; i < aData.Length; i++ )
                    lRet[i] = (byte)aData[i];
            }
            catch (Exception) { }

            return lRet;
        }

        private string BCDToString(byte[] aBytes, int aLength, ByteOrder aOrder)
        {
            string lOut = string.Empty;

            // BigEndian starts at the last byte and steps back, and the loop condition stops at
            // either end. Example: {0x12, 0x34} gives "1234" for LittleEndian and "3412" for
            // BigEndian.
            int lIdx = aOrder == ByteOrder.BigEndian ? aBytes.Length-1 : 0;
            int lStep = aOrder == ByteOrder.BigEndian ? -1 : 1;

            for (int i = lIdx; i >= 0 && i < aBytes.Length; i += lStep)
            {
                byte lB = aBytes[i];

                lOut += GetBCDChar(lB >> 4,aLength);
                lOut += GetBCDChar(lB & 0x0f, aLength);
            }

            return lOut;
        }

        private char GetBCDChar(int aValue,int aTotalLength)
        {
            // Nibbles 10, 12 and 15 show as '0'; 11, 13 and 14 are the sign and point codes that
            // GetBCDByte writes; 0 to 9 become their digit chars by adding 48.
            switch (aValue)
            {
                case 10:
                case 12:
                case 15:
                    return '0';
            }

            if (aValue == 11)
                return '+';

            if (aValue == 14)
                return '.';

            if(aValue == 13)
                return '-';

            int lOut = aValue + 48;
            return ((char)lOut);
        }

        /// <summary>
        /// Packs the data to a given RFID type
        /// </summary>
        /// <param name="aRFIDType">The type of the tag</param>
        /// <returns>The string equivalent of the data</returns>
        public string PackData(string aRFIDType)
        {
            // Builds the image from DataOffset on, so its first char stands for tag position
            // DataOffset, matching index 0 in ParseData.
            string lOut = "";
            StringBuilder lBuild = new StringBuilder();
            LastError = string.Empty;
            mRFIDType =  aRFIDType;

            // lLoc tracks the tag position of the next char to append.
            int lLoc = mOffset;

            try
            {
                foreach (DataItem lItem in Data)
                {
                    string lCode = lItem.GetItemString("code").ToLower();
                    int lLen = lItem.GetItemInt("length");
                    int lAbs = lItem.GetItemInt("absoluteoffset");

                    //add padding as needed
                    if (lAbs > 0)
                    {
                        if (lAbs < lLoc)
                        {
                        }
                        else
                        {
                            // Fills the gap up to an absolute position with '\0'; example: lLoc 4
                            // and absoluteoffset 8 add four '\0' chars.
                            lBuild.Append(new string('\0',(lAbs - lLoc)));


                            //move along
                            lLoc = lAbs;

                        }
                    }

                    // Cases that end in continue append their text and advance lLoc themselves;
                    // cases that end in break leave lRetStr for the shared append below.
                    byte[] lBytes = null;
                    string lRetStr = string.Empty;

                    switch (lCode)
                    {
                        case "ascii":
                            // Padded with '\0' or cut to exactly lLen chars; ParseData turns '\0'
                            // back into spaces and trims them.
                            lRetStr = lItem.GetItemString("value");

                            if(lRetStr.Length < lLen)
                                lRetStr = lRetStr.PadRight(lLen, '\0');
                            else if (lRetStr.Length > lLen)
                                lRetStr = lRetStr.Substring(0, lLen);
                            break;
                        case "binary":
                            byte lBin = 0;
                            try
                            {
                                // An unparseable value packs as 0. The byte is padded to lLen like
                                // byte, where ParseData reads it back.
                                lBin = Convert.ToByte(lItem.GetItemString("value"), 2);
                            }
                            catch (Exception) { }

                            // A length of 0 makes lBytes[0] throw, which ends packing through the
                            // outer catch.
                            lBytes = new byte[lLen];
                            lBytes[0] = lBin;
                            lBuild.Append(GetBytesString(lBytes, lLen));
                            //move along
                            lLoc += lLen;
                            continue;
                        case "hex":
                            string lVal = string.Empty;
                            try
                            {
                                // Accepts forms such as "0x12, 0x34" or "12 34", both reducing to
                                // "1234". An odd digit count or a bad digit throws inside this try,
                                // and the field packs as lLen zero bytes.
                                lVal = lItem.GetItemString("value").Replace(" ", "");
                                lVal = lVal.Replace("0x", "");
                                lVal = lVal.Replace(",", "");

                                lBytes = HexStringToByteArray(lVal);
                                lRetStr = GetBytesString(lBytes, lLen);

                                if (lRetStr.Length < lLen)
                                    lRetStr = lRetStr.PadRight(lLen, '\0');
                                else if (lRetStr.Length > lLen)
                                    lRetStr = lRetStr.Substring(0, lLen);

                                lBuild.Append(lRetStr);
                            }
                            catch (Exception) { lBuild.Append(new string('\0', lLen)); }
                            //move along
                            lLoc += lLen;
                            continue;
                        case "byte":
                            // The cast keeps the low 8 bits. Example: 300 packs as 44. The rest of
                            // the field is '\0'; for BigEndian the byte comes last.
                            byte lByte = (byte)(lItem.GetItemInt("value"));
                            lBytes = new byte[lLen];
                            lBytes[0] = lByte;
                            lBuild.Append(GetBytesString(lBytes, lLen));
                            //move along
                            lLoc += lLen;
                            continue;
                        case "int":
                        case "long":
                            // GetBytes writes lengths 1 to 4, and any other length gives lLen zero
                            // bytes. Example: 0x1234 with length 2 gives 0x12 0x34, which
                            // GetBytesString reverses for BigEndian.
                            lBytes = GetBytes(lItem.GetItemInt("value"), lLen);
                            lRetStr = GetBytesString(lBytes, lLen);
                            if (lRetStr.Length < lLen)
                                lRetStr = lRetStr.PadRight(lLen, '\0');
                            else if (lRetStr.Length > lLen)
                                lRetStr = lRetStr.Substring(0, lLen);
                            break;
                        case "float":
                            float lFlt = 0;
                            try
                            {
                                // A value that cannot be converted packs as 0.
                                lFlt = Convert.ToSingle(lItem.GetItem("value"));
                            }
                            catch (Exception) { }

                            lBytes = BitConverter.GetBytes(lFlt);
                            // BitConverter follows the host byte order, so on a little-endian host
                            // this reversal puts the most significant byte first. That is the
                            // order ParseData's float case reads for LittleEndian, and
                            // GetBytesString reverses again for BigEndian.
                            lBytes = lBytes.Reverse().ToArray();                            
                            lRetStr = GetBytesString(lBytes, lLen);

                            // A length below 4 keeps only the first bytes; a length above 4 fills
                            // the rest with '\0'.
                            if (lRetStr.Length < lLen)
                                lRetStr = lRetStr.PadRight(lLen, '\0');
                            else if (lRetStr.Length > lLen)
                                lRetStr = lRetStr.Substring(0, lLen);

                            lBuild.Append(lRetStr);

                            lLoc += lLen;
                            continue;

                        case "double":
                            double lDbl = 0;
                            try
                            {
                                lDbl = Convert.ToDouble(lItem.GetItem("value"));
                            }
                            catch (Exception) { }

                            lBytes = BitConverter.GetBytes(lDbl);
                            // Same handling as float, over eight bytes.
                            lBytes = lBytes.Reverse().ToArray();                            
                            lRetStr = GetBytesString(lBytes, lLen);

                            if (lRetStr.Length < lLen)
                                lRetStr = lRetStr.PadRight(lLen, '\0');
                            else if (lRetStr.Length > lLen)
                                lRetStr = lRetStr.Substring(0, lLen);

                            lBuild.Append(lRetStr);

                            lLoc += lLen;
                            continue;

                        case "bcd":
                            // StringToBCD fills from the last byte; reversed, the first digits come
                            // first, as ParseData reads them.
                            lBytes = StringToBCD(lItem.GetItemString("value"), lLen, mByteOrder).Reverse().ToArray();
                            // Example: "1234" with length 3 gives 00 34 12 from StringToBCD,
                            // reversed to 12 34 00, which ParseData reads back as "123400".
                            lRetStr = GetBytesString(lBytes, lLen);

                            if (lRetStr.Length < lLen)
                                lRetStr = lRetStr.PadRight(lLen, '\0');
                            else if (lRetStr.Length > lLen)
                                lRetStr = lRetStr.Substring(0, lLen);

                            lBuild.Append(lRetStr);

                            lLoc += lLen;
                            continue;

                        default:
                            // An unknown code still takes lLen '\0' chars, so later fields keep
                            // their positions.
                            lRetStr = new string('\0', lLen);
                            break;
                    }

                    lBuild.Append(lRetStr);

                    //move along
                    lLoc += lLen;
                }
            }
            catch (Exception ex)
            {
                // An exception not caught inside a case discards everything built so far, so the
                // result is empty rather than partial.
                LastError = "Error packing data: " + ex.Message;
                lBuild = new StringBuilder();
            }

            lOut = lBuild.ToString();

            // The debug text always describes the string returned, which is empty after an error.
            CreateRawDebug(lOut);

            return lOut;
        }

        private byte[] HexStringToByteArray(String hex)
        {
            // Reads two hex digits per byte in either case: "1A2B" gives 0x1A 0x2B. An odd length
            // or a non-hex digit throws, and PackData's hex case catches it.
            int numChars = hex.Length;
            byte[] bytes = new byte[numChars / 2];
            for (int i = 0; i < numChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
               
            return bytes;
        }

        private string ByteArrayToHexString(byte[] aBytes)
        {
            string lRet = string.Empty;

            foreach (byte b in aBytes)
            {
                if(lRet.Length > 0)
                    lRet += " ";

                // Each byte becomes two upper-case digits, so {0x0A, 0xFF} gives "0A FF"; an empty
                // array gives an empty string.
                lRet += Convert.ToString(b,16).PadLeft(2,'0');
                lRet = lRet.ToUpper();
            }

            return lRet;
        }

        private byte[] GetBytes(int aValue, int aLength)
        {
            // Takes the low bytes of aValue, and negative values keep their two's complement bits.
            // Lengths outside 1 to 4 return aLength zero bytes.
            byte[] lRet = new byte[aLength];

            if (aLength == 1)
                lRet[0] = (byte)(aValue & 0x000000ff);
            else if (aLength == 2)
            {
                lRet[0] = (byte)((aValue >> 8) & 0x000000ff);
                lRet[1] = (byte)(aValue & 0x000000ff);
            }
            else if (aLength == 3)
            {
                // Length 3 writes middle, low, high to match ParseData; example: 0x123456 gives
                // 0x34 0x56 0x12.
                lRet[0] = (byte)((aValue >> 8) & 0x000000ff);
                lRet[1] = (byte)(aValue & 0x000000ff);
                lRet[2] = (byte)((aValue >> 16) & 0x000000ff);
            }
            else if (aLength == 4)
            {
                lRet[0] = (byte)((aValue >> 24) & 0x000000ff);
                lRet[1] = (byte)((aValue >> 16) & 0x000000ff);
                lRet[2] = (byte)((aValue >> 8) & 0x000000ff);
                lRet[3] = (byte)(aValue & 0x000000ff);
            }

            return lRet;
        }

        private string GetBytesString(byte[] aData, int aOutLength)
        {
            string lRet = string.Empty;

            // Reversal comes before truncation to aOutLength, so for BigEndian a longer array
            // keeps its last bytes. Each byte becomes one char from 0 to 255, the form that
            // GetBytes(string) reads back.
            if (mByteOrder == ByteOrder.BigEndian)
                aData = aData.Reverse().ToArray();

            StringBuilder lBuild = new StringBuilder();

            for (int i = 0; i < aData.Length && i < aOutLength; i++)
                lBuild.Append((char)aData[i]);
            
            lRet = lBuild.ToString();

            return lRet;
        }

        /// <summary>
        /// Converts a string to a BCD byte array
        /// </summary>
        /// <param name="aData">The data to convert</param>
        /// <param name="aLength">The max length of the output</param>
        /// <returns>A byte array of the BCD data</returns>
        public byte[] StringToBCD(string aData, int aLength, ByteOrder aOrder)
        {
            byte[] lRet = new byte[aLength];

            for (int i = 0; i < aLength; i++)
                lRet[i] = 0;

            if (aData != null)
            {
                // Fills from the last byte back, two digits per byte, with the first digit in the
                // upper nibble. Digits beyond 2 * aLength are dropped, and a null aData gives all
                // zeros. Example: "123" with length 2 sets lRet[1] to 0x12, then the 3 lands as
                // 0x30 in lRet[0].
                int lByteIdx = aLength - 1;
                int lBStep = -1;
                int lIdx = 0;
                byte lCollect = 0;
                byte lWeight = 0x10;

                for (int i = 0; i < aData.Length && lByteIdx >= 0; i++)
                {
                    char lC = aData[i];
                    if (lIdx == 0)
                    {
                        //upper nibble
                        lCollect = (byte)(GetBCDByte(lC) * lWeight);
                        lIdx = 1;
                    }
                    else
                    {
                        //lower nibble
                        lCollect += GetBCDByte(lC);
                        lRet[lByteIdx] = lCollect;

                        lByteIdx += lBStep;
                        lIdx = 0;
                    }
                }

                // An odd count leaves the last digit as an upper nibble.
                if (lIdx == 1 && lByteIdx >= 0)
                    lRet[lByteIdx] = lCollect;
            }

            return lRet;
        }

        private byte GetBCDByte(char aValue)
        {
            byte lRet = (byte)aValue;

            if (aValue == '+')
                return 0x0B;
            if (aValue == '-')
                return 0x0D;
            if (aValue == '.')
                return 0x0E;

            // Any char that is not a digit ends above 9 in the byte arithmetic and becomes 0: 'A'
            // gives 17 and then 0, and ' ' wraps to 240 and then 0.
            lRet -= 48;

            if (lRet > 9)
                lRet = 0;

            return lRet;
        }

        public string CreateRawDebug(string aData)
        {
            // One line per char's low byte in lowercase hex without padding, so char 10 gives
            // "0xa"; the text is also kept in mDebugData.
            byte[] lData = GetBytes(aData);
            int lIdx;

            StringBuilder lBuild = new StringBuilder();
            for (lIdx = 0; lIdx < lData.Length; lIdx++)
            {
                lBuild.AppendLine(string.Format("0x{0:x}", lData[lIdx]));                
            }

            mDebugData = lBuild.ToString();

            return mDebugData;
        }


    }
}
