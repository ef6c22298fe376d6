using System;
using System.Text;

using Symbol.RFID3;

namespace RFID_U
{
    /// <summary>
    /// Decorator class for a TagData object so as to be able to 
    /// present an accurate object count with the item
    /// </summary>
    public class TagDataHolder
    {
        /// <summary>
        /// TagData instance this object holds
        /// </summary>
        private TagData TagInfo { get; set; }

        public string TagID { get; set; }

        /// <summary>
        /// How many items are in this grouping
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Memory bank tag data
        /// </summary>
        private string Mode { get; set; }

        /// <summary>
        /// An empty holder has no TagData and a Count of 0. The other constructor always starts at
        /// 1.
        /// </summary>
        public TagDataHolder()
        {
            this.TagInfo = null;
            this.TagID = string.Empty;
            this.Mode = "TID";
            this.Count = 0;
        }

        // constructor
        public TagDataHolder(TagData aInfo, string aMode)
        {
            // Count starts at 1 even for a null aInfo, in which case TagID stays unset.
            this.TagInfo = aInfo;

            this.Mode = aMode;

            if (this.TagInfo != null)
            {
                switch (this.Mode)
                {
                    case "TID":
                        break;
                    case "EPC":
                        break;
                    case "RES":
                        break;
                    case "User":
                        break;
                }

                this.TagID = aInfo.TagID;
            }

            this.Count = 1;
        }

        /// <summary>
        /// Decodes hex bank data into one char per byte, padded with '\0' to the hex length.
        /// Example: "4142" gives "AB\0\0". With no data it returns an empty string.
        /// </summary>
        public string Data
        {
            get
            {
                string rsVal = string.Empty;
                if (this.TagInfo != null)
                {
                    if (this.TagInfo.MemoryBankData != null)
                    {
                        rsVal = this.TagInfo.MemoryBankData;
                    }
                }

                int dataLength = rsVal.Length;
                string b = string.Empty;
                StringBuilder mybuf = new StringBuilder();

                for (int i = 0; i < dataLength; i += 2)
                {
                    String temp = new string(rsVal.ToCharArray(), i, 2);
                    b = b + Convert.ToChar(Convert.ToByte(temp,16));
                }
                rsVal = b.PadRight(dataLength, '\0');

                return rsVal;
            }

            set
            {
            }
        }

        /// <summary>
        /// Get by TagInfo
        /// </summary>
        public TagData TagData
        {
            get
            {
                return this.TagInfo;
            }
            set
            {
                this.TagInfo = value;
            }
        }

        /// <summary>
        /// Return the user the string version of the holder
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Uses TagID, which only the constructor sets from TagData. Assigning TagData later
            // does not change it.
            if (this.TagInfo != null)
            {

                return this.TagID;
            }
            else
                return base.ToString();
        }

    }
}
